/*
 * Turns a successful DrawGacha reply into typed values: every Gift list element becomes a
 * GiftParam wrapper, and the bait and cat food amounts are converted to int once, in the
 * constructor.
 */
using System;
using System.Collections.Generic;
using System.Linq;
using UnityEngine;
using Velrono.Unity.Network;
using Velrono.Extensions;
/// <summary>
/// リワードを引くガチャレスポンス
/// </summary>
namespace Zalriro
{
	public class DrawGachaResponse : SuccessResponse
	{
	    public DrawGachaResponse(WWW www)
	        : base(www)
	    {
			Gift = Result.ToList("Gift").Select(x => new GiftParam(){Data = (Dictionary<string, object>)x}).ToArray();
			// The parsed number arrives boxed as long, so it is unboxed to long first and then
			// narrowed; unboxing straight to int would throw InvalidCastException.
			GetBait = (int)(long)Result["GetBait"];
			GetCatFood = (int)(long)Result["GetCatFood"];
	    }
		public GiftParam[] Gift { get; set; }
		public int GetBait { get; set; }
		public int GetCatFood { get; set; }
		public class GiftParam
		{
	        public GiftParam()
	        {
	        }
			/// <summary>
			/// Every getter below reads this dictionary on each access, so a missing key or wrong
			/// type shows up as an exception only when that property is read, not when the response
			/// is built.
			/// </summary>
			public Dictionary<string, object> Data { private get ; set ; }
			public long Id { get { return (long)Data["Id"] ; } }
			public string CatId { get { return (string)Data["CatId"] ; } }
			public string Name { get { return (string)Data["Name"] ; } }
			public int Count { get { return (int)(long)Data["Count"] ; } }
			public int Type { get { return (int)(long)Data["Type"] ; } }
			public string Reason { get { return (string)Data["Reason"] ; } }
			public string SenderName { get { return (string)Data["SenderName"] ; } }
			public DateTime GetDate { get { return ((string)Data["GetDate"]).ToDateTime() ; } }
			public DateTime LimitDate { get { return ((string)Data["LimitDate"]).ToDateTime() ; } }
		}
	}
}
