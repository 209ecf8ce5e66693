/*
 * Turns the server result into typed fields: an eager CatFood count and a UserBaites array whose
 * entries keep their raw dictionaries and read Type and Count on demand.
 */
using System;
using Velrono.Extensions;
using Velrono.Unity.Network;
using UnityEngine;
using System.Collections.Generic;
using System.Linq;

namespace Zalriro 
{
	public class BuyBaitResponse : SuccessResponse
	{
		public BuyBaitResponse (WWW www) : base(www)
		{
			// Each wrapper reads its key on every access, so a missing or mistyped Type or Count
			// fails only when that property is read.
			UserBaites = Result.ToList("UserBaites").Select (x => new UserBaitesParam(){ Data = (Dictionary<string, object>)x }).ToArray();
		  	// Unboxing needs the value stored as a long; a boxed int or double here throws
		  	// InvalidCastException before the int narrowing.
		  	CatFood = (int)(long)Result["CatFood"];
		}

        /** レスポンスのプロパティ群 */
        public UserBaitesParam[] UserBaites {get; set;}
        public int CatFood {get; set;}

        /** apiのレスポンスに入っているプロパティたちのデータモデル */
        public class UserBaitesParam
        {
			public Dictionary<string, object> Data { private get; set; }
            public int Type {get {return (int)(long)Data["Type"];}}
            public int Count {get {return (int)(long)Data["Count"];}}
        }
	}
}
