/*
 * Wraps the ReceiveGift server call. The request sends the session id and an array of gift ids,
 * and the response turns the returned gifts, food counts, baits and cats into typed wrappers.
 * Lists are built eagerly in the constructor. Each nested Param class keeps its raw dictionary and
 * casts a field only when that property is read, so a wrong type inside an entry surfaces at that
 * later read rather than while the response is built.
 */
using UnityEngine;
using System.Collections;
using Velrono.Unity.Network;
using Velrono.Unity.Utils;
using System.Collections.Generic;
using Velrono.Extensions;
using System.Linq;

namespace Zalriro
{
	public class ReceiveGiftRequest : HttpRequest
	{
		public ReceiveGiftRequest(long[] giftIds)
			:
		base(GameConfig.Game_Server_Url + "/ReceiveGift")
		{
        	Body["SessionId"] = UniqueComponent<gv>.Instance.SessionId;
			Body["Data"] = new Hashtable
			{
				{"GiftIds", giftIds},
			};
		}
	}
	public class ReceiveGiftResponse : SuccessResponse
	{
		public class GiftParam
		{
			public GiftParam() { }
			/// <summary>
			/// Data can be set from outside but read only by the wrapper's own properties.
			/// </summary>
			public Dictionary<string, object> Data { private get; set; }
			public long Id { get { return (long)Data["Id"]; } }
			public string CatId { get { return (string)Data["CatId"]; } }
			public string Name { get { return (string)Data["Name"]; } }
			/// <summary>
			/// The boxed number must be unboxed as long before it is narrowed; casting the object
			/// straight to int would throw InvalidCastException.
			/// </summary>
			public int Count { get { return (int)(long)Data["Count"]; } }
			public int Type { get { return (int)(long)Data["Type"]; } }
			public string Reason { get { return (string)Data["Reason"]; } }
			public string SenderName { get { return (string)Data["SenderName"]; } }
			/// <summary>
			/// The date is parsed again from its string each time the property is read.
			/// </summary>
			public System.DateTime GetDate { get { return ((string)Data["GetDate"]).ToDateTime(); } }
			public System.DateTime LimitDate { get { return ((string)Data["LimitDate"]).ToDateTime(); } }
		}
		public class LimitedCatFoodParam
		{
			public LimitedCatFoodParam() { }
			public Dictionary<string, object> Data { private get; set; }
			public int Count { get { return (int)(long)Data["Count"]; } }
			public string EventId { get { return (string)Data["EventId"]; } }
			public System.DateTime LimitDate { get { return ((string)Data["LimitDate"]).ToDateTime(); } }
		}
		public class UserBaitsParam
		{
			public UserBaitsParam() { }
			public Dictionary<string, object> Data { private get; set; }
			public int Count { get { return (int)(long)Data["Count"]; } }
			public int Type { get { return (int)(long)Data["Type"]; } }
		}
		public class UserCatsParam
		{
			public UserCatsParam() { }
			public Dictionary<string, object> Data { private get; set; }
			public string Id { get { return (string)Data["Id"]; } }
			public int Count { get { return (int)(long)Data["Count"]; } }
		}
		public ReceiveGiftResponse(WWW www) : base(www)
		{
			// Each list element is cast to a dictionary here, and ToArray forces the Select to run
			// immediately.
			Gift = Result.ToList(@"Gift").Select(x => new GiftParam{Data = (Dictionary<string,object>)x}).ToArray();
			CatFood = (int)(long)Result["CatFood"];
			// LimitedCatFood is a single object rather than a list, so only its outer dictionary
			// cast happens now.
			LimitedCatFood = new LimitedCatFoodParam { Data = (Dictionary<string, object>)Result["LimitedCatFood"] };
			UserBaits = Result.ToList(@"UserBaits").Select(x => new UserBaitsParam{Data = (Dictionary<string,object>)x}).ToArray();
			UserCats = Result.ToList(@"UserCats").Select(x => new UserCatsParam{Data = (Dictionary<string,object>)x}).ToArray();
			// A failing cast anywhere in this constructor aborts it, so callers never receive a
			// partly filled response.
			ExpiredGiftCount = (int)(long)Result["ExpiredGiftCount"];
		}
		public GiftParam[] Gift { get; set; }
		public int CatFood { get; set; }
		public LimitedCatFoodParam LimitedCatFood { get; set; }
		public UserBaitsParam[] UserBaits { get; set; }
		public UserCatsParam[] UserCats { get; set; }
		public int ExpiredGiftCount { get; set; }
	}
}
