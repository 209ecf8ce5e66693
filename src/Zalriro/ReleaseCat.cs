/*
 * Wraps the ReleaseCat server call. The request names one cat id. The response returns the release
 * conditions, the user's cat counts and the current food. The lists are built eagerly in the
 * constructor, but each entry's fields are cast only when they are read.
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
	public class ReleaseCatRequest : HttpRequest
	{
		public ReleaseCatRequest(string catId)
			:
		base(GameConfig.Game_Server_Url + "/ReleaseCat")
		{
        	Body["SessionId"] = UniqueComponent<gv>.Instance.SessionId;
			Body["Data"] = new Hashtable
			{
				{"CatId", catId},
			};
		}
	}
	public class ReleaseCatResponse : SuccessResponse
	{
		/// <summary>
		/// Each getter looks up its own key, so reading a property whose key an entry lacks throws
		/// from the dictionary indexer.
		/// </summary>
		public class CatReleaseConditionsParam
		{
			public CatReleaseConditionsParam() { }
			public Dictionary<string, object> Data { private get; set; }
			public string Id { get { return (string)Data["Id"]; } }
			public int Type { get { return (int)(long)Data["Type"]; } }
			public int Value { get { return (int)(long)Data["Value"]; } }
			public string StringValue { get { return (string)Data["StringValue"]; } }
			/// <summary>
			/// RequireValue, like Value and Type, arrives as a boxed long and is narrowed to int.
			/// </summary>
			public int RequireValue { get { return (int)(long)Data["RequireValue"]; } }
		}
		public class UserCatsParam
		{
			public UserCatsParam() { }
			public Dictionary<string, object> Data { private get; set; }
			public string Id { get { return (string)Data["Id"]; } }
			public int Count { get { return (int)(long)Data["Count"]; } }
		}
		public ReleaseCatResponse(WWW www) : base(www)
		{
			CatReleaseConditions = Result.ToList(@"CatReleaseConditions").Select(x => new CatReleaseConditionsParam{Data = (Dictionary<string,object>)x}).ToArray();
			UserCats = Result.ToList(@"UserCats").Select(x => new UserCatsParam{Data = (Dictionary<string,object>)x}).ToArray();
			// CatFood is the only scalar in this response. It is unboxed as long and then narrowed
			// to int.
			CatFood = (int)(long)Result["CatFood"];
		}
		public CatReleaseConditionsParam[] CatReleaseConditions { get; set; }
		public UserCatsParam[] UserCats { get; set; }
		public int CatFood { get; set; }
	}
}
