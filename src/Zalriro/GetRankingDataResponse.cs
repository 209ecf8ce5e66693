/*
 * Wraps a successful GetRankingData reply: each Ranker element becomes a RankerParam and the
 * single MyData object becomes a MyDataParam. The wrappers only hold the raw dictionaries; their
 * getters convert fields each time they are read.
 */
using System.Collections.Generic;
using System.Linq;
using UnityEngine;
using Velrono.Unity.Network;
using Velrono.Extensions;
/// <summary>
/// ランキング情報を取得する
/// </summary>
namespace Zalriro
{
	public class GetRankingDataResponse : SuccessResponse
	{
	    public GetRankingDataResponse(WWW www)
	        : base(www)
	    {
			Ranker = Result.ToList("Ranker").Select(x => new RankerParam(){Data = (Dictionary<string, object>)x}).ToArray();
			MyData = new MyDataParam();
			// The cast throws InvalidCastException if MyData is not a dictionary; a null value
			// passes the cast, and the failure then appears as NullReferenceException on the first
			// getter read.
			MyData.Data = (Dictionary<string, object>)Result["MyData"];
	    }
		public RankerParam[] Ranker { get; set; }
		public MyDataParam MyData { get; set; }
		public class RankerParam
		{
	        public RankerParam()
	        {
	        }
			public Dictionary<string, object> Data { private get ; set ; }
			public long Id { get { return (long)Data["Id"] ; } }
			public string Name { get { return (string)Data["Name"] ; } }
			/// <summary>
			/// Numbers are stored as boxed longs; in an unchecked context a value above
			/// int.MaxValue, such as 2147483648, narrows to -2147483648.
			/// </summary>
			public int Score { get { return (int)(long)Data["Score"] ; } }
			public int MaxCombo { get { return (int)(long)Data["MaxCombo"] ; } }
			public int PerfectCount { get { return (int)(long)Data["PerfectCount"] ; } }
			public int GreatCount { get { return (int)(long)Data["GreatCount"] ; } }
			public int GoodCount { get { return (int)(long)Data["GoodCount"] ; } }
			public int BadCount { get { return (int)(long)Data["BadCount"] ; } }
			public int MissCount { get { return (int)(long)Data["MissCount"] ; } }
		}
		public class MyDataParam
		{
	        public MyDataParam()
	        {
	        }
			public Dictionary<string, object> Data { private get ; set ; }
			public int Rank { get { return (int)(long)Data["Rank"] ; } }
			public int Score { get { return (int)(long)Data["Score"] ; } }
		}
	}
}
