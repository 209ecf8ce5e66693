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
	    public GetRankingDataRequest(string v1, string v2, int v3, int v4)
	        : base(GameConfig.Game_Server_Url + "/GetRankingData")
	    {
	        Body["SessionId"] = Velrono.Unity.Utils.UniqueComponent<gv>.Instance.SessionId;
			// All four keys are always sent; the server decides how to treat an empty mission or
			// event id.
			Body["Data"] = new Hashtable{
						{"MissionId", v1},
						{"EventId", v2},
						{"StartIndex", v3},
						{"SortType", v4},
					};

	    }

	}
}
