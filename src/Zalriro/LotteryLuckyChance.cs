/*
 * Wraps the LotteryLuckyChance server call. The request posts the session id and a stage id, and
 * the response reads back whether a lottery happened and which cat ids it returned.
 */
using UnityEngine;
using System.Collections;
using Velrono.Unity.Network;
using Velrono.Unity.Utils;
using Velrono.Extensions;
using System.Linq;

namespace Zalriro
{
	public class LotteryLuckyChanceRequest : HttpRequest
	{
		public LotteryLuckyChanceRequest(string stageId)
			:
		base(GameConfig.Game_Server_Url + "/LotteryLuckyChance")
		{
        	Body["SessionId"] = UniqueComponent<gv>.Instance.SessionId;
			Body["Data"] = new Hashtable
			{
				{"StageId", stageId},
			};
		}
	}
	public class LotteryLuckyChanceResponse : SuccessResponse
	{
		public LotteryLuckyChanceResponse(WWW www) : base(www)
		{
			IsLottery = (bool)Result["IsLottery"];
			// Each CatIds element is cast to string while ToArray runs, so a non-string element
			// makes the constructor throw.
			CatIds = Result.ToList(@"CatIds").Select(x => (string)x).ToArray();
		}
		public bool IsLottery { get; set; }
		public string[] CatIds { get; set; }
	}
}
