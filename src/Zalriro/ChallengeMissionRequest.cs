/*
 * Packs a mission attempt (mission id, difficulty, bait type, feather toy type, stage id) into
 * Data for /ChallengeMission, with the SessionId taken from gv at construction.
 */
using System.Collections;
using Velrono.Unity.Network;
using Velrono.Unity.Utils;

namespace Zalriro
{
	public class ChallengeMissionRequest : HttpRequest
    {
		public ChallengeMissionRequest (string missionId,int difficulty,int baitType,int featherToyType,string stageId) : base(GameConfig.Game_Server_Url + "/ChallengeMission")
		{
			Body ["SessionId"] = UniqueComponent<gv>.Instance.SessionId;
			Body ["Data"] = new Hashtable
			{
				{"MissionId", missionId},
				{"Difficulty", difficulty},
				{"BaitType", baitType},
				{"FeatherToyType", featherToyType},
				{"StageId", stageId},
			};
        }
    }
}
