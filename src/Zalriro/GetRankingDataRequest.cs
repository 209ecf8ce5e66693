/*
 * Builds a GetRankingData call body holding the session id plus mission id, event id, start index
 * and sort type, all copied into the body as given with no range or null checks here.
 */
using UnityEngine;
using System.Collections;
using Velrono.Unity.Network;
using Velrono.Unity.Utils;
/// <summary>
/// ランキング情報を取得するリクエスト
/// </summary>
namespace Zalriro
{
	public class GetRankingDataRequest : HttpRequest
	{
	    public GetRankingDataRequest(string missionId, string eventId, int startIndex, int sortType)
	        : base(GameConfig.Game_Server_Url + "/GetRankingData")
	    {
	        Body["SessionId"] = Velrono.Unity.Utils.UniqueComponent<gv>.Instance.SessionId;
			Body["Data"] = new Hashtable{
						{"MissionId", missionId},
						{"EventId", eventId},
						{"StartIndex", startIndex},
						{"SortType", sortType},
					};

	    }

	}
}
