/*
 * Unpacks the server result into typed fields: MyData, Cats and UserBaites wrap raw dictionaries,
 * while BaitType, BaitCount and CatAppearanceFrequency are read at once in the constructor. Every
 * integer must arrive boxed as a long, since each is unboxed as long before narrowing to int. The
 * wrapper classes read and convert their keys only when a property is accessed, so a bad nested
 * entry surfaces at that access rather than while the response is built.
 */
using System;
using Velrono.Extensions;
using Velrono.Unity.Network;
using UnityEngine;
using System.Collections.Generic;
using System.Linq;

namespace Zalriro 
{
	public class ChallengeMissionResponse : SuccessResponse
	{
		public ChallengeMissionResponse (WWW www) : base(www)
		{
			MyData = new MyDataParam();
			// The value must be a Dictionary<string, object>; any other type makes this cast throw
			// InvalidCastException during construction.
			MyData.Data = (Dictionary<string, object>)Result["MyData"];
			// ToArray runs the Select immediately, so a list element that is not a dictionary
			// fails here, not later.
			Cats = Result.ToList("Cats").Select (x => new CatsParam(){ Data = (Dictionary<string, object>)x }).ToArray();
		  	BaitType = (int)(long)Result["BaitType"];
		  	BaitCount = (int)(long)Result["BaitCount"];
			UserBaites = Result.ToList("UserBaites").Select (x => new UserBaitesParam(){ Data = (Dictionary<string, object>)x }).ToArray();
		  	CatAppearanceFrequency = (int)(long)Result["CatAppearanceFrequency"];
		}

        /** レスポンスのプロパティ群 */
        public MyDataParam MyData {get; set;}
        public CatsParam[] Cats {get; set;}
        public int BaitType {get; set;}
        public int BaitCount {get; set;}
        public UserBaitesParam[] UserBaites {get; set;}
        public int CatAppearanceFrequency {get; set;}

        /** apiのレスポンスに入っているプロパティたちのデータモデル */
        public class MyDataParam
        {
			public Dictionary<string, object> Data { private get; set; }
            public int Stamina {get {return (int)(long)Data["Stamina"];}}
            /// <summary>
            /// The string is converted through ToDateTime anew on each read, so repeated reads
            /// repeat the parsing.
            /// </summary>
            public DateTime LastRecoverTime {get {return ((string)Data["LastRecoverTime"]).ToDateTime();}}
        }
        /** apiのレスポンスに入っているプロパティたちのデータモデル */
        public class CatsParam
        {
			public Dictionary<string, object> Data { private get; set; }
            public string Id {get {return (string)Data["Id"];}}
            /// <summary>
            /// Count, like every int here, throws on access if the server sent a non-long number.
            /// </summary>
            public int Count {get {return (int)(long)Data["Count"];}}
        }
        /** apiのレスポンスに入っているプロパティたちのデータモデル */
        public class UserBaitesParam
        {
			public Dictionary<string, object> Data { private get; set; }
            public int Type {get {return (int)(long)Data["Type"];}}
            public int Count {get {return (int)(long)Data["Count"];}}
        }
	}
}
