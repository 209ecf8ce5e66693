/*
 * Wraps the RecoverStamina server call. The request sends the session id and an item type. The
 * response exposes the player's stamina, food and last recovery time, together with the
 * limited-food details. Both nested objects defer their field casts until each property is read.
 */
using UnityEngine;
using System.Collections;
using Velrono.Unity.Network;
using Velrono.Unity.Utils;
using System.Collections.Generic;
using Velrono.Extensions;

namespace Zalriro
{
	public class RecoverStaminaRequest : HttpRequest
	{
		public RecoverStaminaRequest(int itemType)
			:
		base(GameConfig.Game_Server_Url + "/RecoverStamina")
		{
        	Body["SessionId"] = UniqueComponent<gv>.Instance.SessionId;
			Body["Data"] = new Hashtable
			{
				{"ItemType", itemType},
			};
		}
	}
	public class RecoverStaminaResponse : SuccessResponse
	{
		public class MyDataParam
		{
			public MyDataParam() { }
			public Dictionary<string, object> Data { private get; set; }
			public int Stamina { get { return (int)(long)Data["Stamina"]; } }
			public int CatFood { get { return (int)(long)Data["CatFood"]; } }
			/// <summary>
			/// LastRecoverTime is parsed again from its string on every read.
			/// </summary>
			public System.DateTime LastRecoverTime { get { return ((string)Data["LastRecoverTime"]).ToDateTime(); } }
		}
		public class LimitedCatFoodParam
		{
			public LimitedCatFoodParam() { }
			public Dictionary<string, object> Data { private get; set; }
			public int Count { get { return (int)(long)Data["Count"]; } }
			public string EventId { get { return (string)Data["EventId"]; } }
			public System.DateTime LimitDate { get { return ((string)Data["LimitDate"]).ToDateTime(); } }
		}
		public RecoverStaminaResponse(WWW www) : base(www)
		{
			// Both objects are cast to dictionaries up front. A wrong outer shape therefore fails
			// here, while a bad field fails only when it is read.
			MyData = new MyDataParam { Data = (Dictionary<string, object>)Result["MyData"] };
			LimitedCatFood = new LimitedCatFoodParam { Data = (Dictionary<string, object>)Result["LimitedCatFood"] };
		}
		public MyDataParam MyData { get; set; }
		public LimitedCatFoodParam LimitedCatFood { get; set; }
	}
}
