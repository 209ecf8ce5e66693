/*
 * Wraps the UploadMissionResult server call. The request sends a finished mission's score,
 * judgement counts, life, difficulty and cats, and the response returns the updated player state.
 * The request puts sixteen arguments into one Data hashtable. The response constructor reads every
 * result field in a single pass, building arrays of nested Param wrappers and casting scalars
 * immediately. Each wrapper keeps its raw dictionary and casts a field only when that property is
 * read, so a bad value inside a list entry surfaces later, at the read site.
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
	public class UploadMissionResultRequest : HttpRequest
	{
		/// <summary>
		/// Arguments map to body keys by position, missionId to MissionId through isLuckyChance to
		/// IsLuckyChance, so reordering the parameters silently changes which value the server gets.
		/// </summary>
		public UploadMissionResultRequest(string missionId, string stageId, int score, int maxCombo, int perfectCount, int greatCount, int goodCount, int badCount, int missCount, int life, int difficulty, int totalNoteCount, string[] catIds, int[] catCounts, bool isUpload, bool isLuckyChance)
			:
		base(GameConfig.Game_Server_Url + "/UploadMissionResult")
		{
        	Body["SessionId"] = UniqueComponent<gv>.Instance.SessionId;
			Body["Data"] = new Hashtable
			{
				{"MissionId", missionId},
				{"StageId", stageId},
				{"Score", score},
				{"MaxCombo", maxCombo},
				{"PerfectCount", perfectCount},
				{"GreatCount", greatCount},
				{"GoodCount", goodCount},
				{"BadCount", badCount},
				{"MissCount", missCount},
				{"Life", life},
				{"Difficulty", difficulty},
				{"TotalNoteCount", totalNoteCount},
				{"CatIds", catIds},
				{"CatCounts", catCounts},
				{"IsUpload", isUpload},
				{"IsLuckyChance", isLuckyChance},
			};
		}
	}
	public class UploadMissionResultResponse : SuccessResponse
	{
		/// <summary>
		/// This MyDataParam holds only Stamina and LastRecoverTime. The RecoverStamina response's
		/// version also has CatFood, and the two types are distinct.
		/// </summary>
		public class MyDataParam
		{
			public MyDataParam() { }
			public Dictionary<string, object> Data { private get; set; }
			public int Stamina { get { return (int)(long)Data["Stamina"]; } }
			public System.DateTime LastRecoverTime { get { return ((string)Data["LastRecoverTime"]).ToDateTime(); } }
		}
		public class UserCatsParam
		{
			public UserCatsParam() { }
			public Dictionary<string, object> Data { private get; set; }
			public string Id { get { return (string)Data["Id"]; } }
			public int Count { get { return (int)(long)Data["Count"]; } }
		}
		/// <summary>
		/// LuckyChanceCatParam has the same Id and Count shape as UserCatsParam but is a separate
		/// type, so the two arrays cannot be mixed without converting them.
		/// </summary>
		public class LuckyChanceCatParam
		{
			public LuckyChanceCatParam() { }
			public Dictionary<string, object> Data { private get; set; }
			public string Id { get { return (string)Data["Id"]; } }
			public int Count { get { return (int)(long)Data["Count"]; } }
		}
		/// <summary>
		/// The result key UserBaites must match the server's spelling exactly. ReceiveGiftResponse
		/// reads its bait list under UserBaits instead.
		/// </summary>
		public class UserBaitesParam
		{
			public UserBaitesParam() { }
			public Dictionary<string, object> Data { private get; set; }
			public int Type { get { return (int)(long)Data["Type"]; } }
			public int Count { get { return (int)(long)Data["Count"]; } }
		}
		public class PlayableMissionParam
		{
			public PlayableMissionParam() { }
			public Dictionary<string, object> Data { private get; set; }
			public string MissionId { get { return (string)Data["MissionId"]; } }
			public int Difficulty { get { return (int)(long)Data["Difficulty"]; } }
			public int NeedStamina { get { return (int)(long)Data["NeedStamina"]; } }
		}
		public class GiftParam
		{
			public GiftParam() { }
			public Dictionary<string, object> Data { private get; set; }
			public long Id { get { return (long)Data["Id"]; } }
			public string CatId { get { return (string)Data["CatId"]; } }
			public string Name { get { return (string)Data["Name"]; } }
			public int Count { get { return (int)(long)Data["Count"]; } }
			public int Type { get { return (int)(long)Data["Type"]; } }
			public string Reason { get { return (string)Data["Reason"]; } }
			public string SenderName { get { return (string)Data["SenderName"]; } }
			public System.DateTime GetDate { get { return ((string)Data["GetDate"]).ToDateTime(); } }
			public System.DateTime LimitDate { get { return ((string)Data["LimitDate"]).ToDateTime(); } }
		}
		/// <summary>
		/// Unlike the other wrappers, StageInfoParam returns LimitDate as the raw string without
		/// parsing it, and EncunterableCatIds is a single string rather than a list.
		/// </summary>
		public class StageInfoParam
		{
			public StageInfoParam() { }
			public Dictionary<string, object> Data { private get; set; }
			public string Id { get { return (string)Data["Id"]; } }
			public int Category { get { return (int)(long)Data["Category"]; } }
			/// <summary>
			/// The beat gauge values stay long with no narrowing, while BeatLevel is narrowed to
			/// int.
			/// </summary>
			public long CurrentBeatGauge { get { return (long)Data["CurrentBeatGauge"]; } }
			public long MaxBeatGauge { get { return (long)Data["MaxBeatGauge"]; } }
			public int BeatLevel { get { return (int)(long)Data["BeatLevel"]; } }
			public string EncunterableCatIds { get { return (string)Data["EncunterableCatIds"]; } }
			public string RareCatId { get { return (string)Data["RareCatId"]; } }
			public string LimitDate { get { return (string)Data["LimitDate"]; } }
		}
		/// <summary>
		/// UserEventInfoParam is a single object, not a list. Score, Rank and BeatLevel are each
		/// unboxed as long and then narrowed to int.
		/// </summary>
		public class UserEventInfoParam
		{
			public UserEventInfoParam() { }
			public Dictionary<string, object> Data { private get; set; }
			public string EventId { get { return (string)Data["EventId"]; } }
			public int Score { get { return (int)(long)Data["Score"]; } }
			public int Rank { get { return (int)(long)Data["Rank"]; } }
			public int BeatLevel { get { return (int)(long)Data["BeatLevel"]; } }
		}
		/// <summary>
		/// Key strings such as IsResevedGift must match the server exactly. A value of the wrong
		/// type makes its cast throw and aborts the whole construction.
		/// </summary>
		public UploadMissionResultResponse(WWW www) : base(www)
		{
			// MyData and UserEventInfo are cast to dictionaries here as single objects. The other
			// Param fields are lists built through ToList.
			MyData = new MyDataParam { Data = (Dictionary<string, object>)Result["MyData"] };
			UserCats = Result.ToList(@"UserCats").Select(x => new UserCatsParam{Data = (Dictionary<string,object>)x}).ToArray();
			LuckyChanceCat = Result.ToList(@"LuckyChanceCat").Select(x => new LuckyChanceCatParam{Data = (Dictionary<string,object>)x}).ToArray();
			UserBaites = Result.ToList(@"UserBaites").Select(x => new UserBaitesParam{Data = (Dictionary<string,object>)x}).ToArray();
			PlayableMission = Result.ToList(@"PlayableMission").Select(x => new PlayableMissionParam{Data = (Dictionary<string,object>)x}).ToArray();
			GetBaitCount = (int)(long)Result["GetBaitCount"];
			ScoreRank = (int)(long)Result["ScoreRank"];
			Gift = Result.ToList(@"Gift").Select(x => new GiftParam{Data = (Dictionary<string,object>)x}).ToArray();
			// Booleans are unboxed directly as bool, so the server must send true or false; a
			// numeric 0 or 1 would throw InvalidCastException.
			IsHighscore = (bool)Result["IsHighscore"];
			StageProgressState = (int)(long)Result["StageProgressState"];
			IsResevedGift = (bool)Result["IsResevedGift"];
			StageInfo = Result.ToList(@"StageInfo").Select(x => new StageInfoParam{Data = (Dictionary<string,object>)x}).ToArray();
			UserEventInfo = new UserEventInfoParam { Data = (Dictionary<string, object>)Result["UserEventInfo"] };
			TutorialStep = (int)(long)Result["TutorialStep"];
			// EventMissionIds is kept as one string, and no splitting happens here.
			EventMissionIds = (string)Result["EventMissionIds"];
			IsShowReviewPopup = (bool)Result["IsShowReviewPopup"];
		}
		public MyDataParam MyData { get; set; }
		public UserCatsParam[] UserCats { get; set; }
		public LuckyChanceCatParam[] LuckyChanceCat { get; set; }
		public UserBaitesParam[] UserBaites { get; set; }
		public PlayableMissionParam[] PlayableMission { get; set; }
		public int GetBaitCount { get; set; }
		public int ScoreRank { get; set; }
		public GiftParam[] Gift { get; set; }
		public bool IsHighscore { get; set; }
		public int StageProgressState { get; set; }
		public bool IsResevedGift { get; set; }
		public StageInfoParam[] StageInfo { get; set; }
		public UserEventInfoParam UserEventInfo { get; set; }
		public int TutorialStep { get; set; }
		public string EventMissionIds { get; set; }
		public bool IsShowReviewPopup { get; set; }
	}
}
