using System.Collections;
using Velrono.Unity.Network;
using Velrono.Unity.Utils;

namespace Zalriro
{
	public class ChallengeMissionRequest : HttpRequest
    {
		public ChallengeMissionRequest (string v1,int v2,int v3,int v4,string v5) : base(GameConfig.Game_Server_Url + "/ChallengeMission")
		{
			Body ["SessionId"] = UniqueComponent<gv>.Instance.SessionId;
			// StageId is a string while the other selectors are ints.
			Body ["Data"] = new Hashtable
			{
				{"MissionId", v1},
				{"Difficulty", v2},
				{"BaitType", v3},
				{"FeatherToyType", v4},
				{"StageId", v5},
			};
        }
    }
}
