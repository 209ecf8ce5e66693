/*
 * Converts the result of a reward-code completion into two arrays, Reward and Gift, each element
 * wrapping one raw dictionary. Wrapper properties read and convert their key on every access:
 * integers are unboxed as long, IsNew as bool, and the two Gift dates are parsed from strings.
 */
using System;
using Velrono.Extensions;
using Velrono.Unity.Network;
using UnityEngine;
using System.Collections.Generic;
using System.Linq;

namespace Zalriro 
{
	public class CompleteRewardCodeResponse : SuccessResponse
	{
		public CompleteRewardCodeResponse (WWW www) : base(www)
		{
			// ToArray forces the Select, so any list element that is not a Dictionary<string,
			// object> makes the cast throw during construction rather than later.
			Reward = Result.ToList("Reward").Select (x => new RewardParam(){ Data = (Dictionary<string, object>)x }).ToArray();
			Gift = Result.ToList("Gift").Select (x => new GiftParam(){ Data = (Dictionary<string, object>)x }).ToArray();
		}

        /** レスポンスのプロパティ群 */
        public RewardParam[] Reward {get; set;}
        public GiftParam[] Gift {get; set;}

        /** apiのレスポンスに入っているプロパティたちのデータモデル */
        public class RewardParam
        {
			public Dictionary<string, object> Data { private get; set; }
            public int Type {get {return (int)(long)Data["Type"];}}
            public string Name {get {return (string)Data["Name"];}}
            public string ItemId {get {return (string)Data["ItemId"];}}
            public int Count {get {return (int)(long)Data["Count"];}}
            /// <summary>
            /// The value must be a boxed bool; a null or any other type throws when IsNew is read.
            /// </summary>
            public bool IsNew {get {return (bool)Data["IsNew"];}}
        }
        /** apiのレスポンスに入っているプロパティたちのデータモデル */
        public class GiftParam
        {
			public Dictionary<string, object> Data { private get; set; }
            /// <summary>
            /// Id stays a long, unlike the other numeric fields, which are narrowed to int.
            /// </summary>
            public long Id {get {return (long)Data["Id"];}}
            public string CatId {get {return (string)Data["CatId"];}}
            public string Name {get {return (string)Data["Name"];}}
            public int Count {get {return (int)(long)Data["Count"];}}
            public int Type {get {return (int)(long)Data["Type"];}}
            public string Reason {get {return (string)Data["Reason"];}}
            public string SenderName {get {return (string)Data["SenderName"];}}
            /// <summary>
            /// Both dates go through ToDateTime on each read; a missing key or non-string value
            /// throws at that access.
            /// </summary>
            public DateTime GetDate {get {return ((string)Data["GetDate"]).ToDateTime();}}
            public DateTime LimitDate {get {return ((string)Data["LimitDate"]).ToDateTime();}}
        }
	}
}
