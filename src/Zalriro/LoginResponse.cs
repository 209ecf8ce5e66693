/*
 * Converts a successful Login reply into many typed properties: one wrapper per single object, an
 * array of wrappers per list, and plain int or bool values for the scalars. Wrappers keep the raw
 * dictionary and convert a field only when its property is read, while scalars and flags are
 * converted once inside the constructor. Conversions run in source order, so the first cast that
 * fails throws out of the constructor and no response object is produced. A bad field inside a
 * wrapper instead stays hidden until some caller reads that property.
 */
using System;
using System.Collections.Generic;
using System.Linq;
using UnityEngine;
using Velrono.Unity.Network;
using Velrono.Extensions;
/// <summary>
/// ログインレスポンス
/// </summary>
namespace Zalriro
{
	public class LoginResponse : SuccessResponse
	{
	    public LoginResponse(WWW www)
	        : base(www)
	    {
			// MyData, LimitedCatFood and RankingEventResult are single objects, so each gets one
			// wrapper whose Data is assigned right after creation instead of going through a
			// Select over a list.
			MyData = new MyDataParam();
			MyData.Data = (Dictionary<string, object>)Result["MyData"];
			// Every list uses the same steps: the sequence Result.ToList returns for the key is
			// walked, each element is cast to a string-keyed dictionary and wrapped, and ToArray
			// runs the query once here rather than on every later access. An element that is not a
			// dictionary throws InvalidCastException at this point.
			News = Result.ToList("News").Select(x => new NewsParam(){Data = (Dictionary<string, object>)x}).ToArray();
			UserCats = Result.ToList("UserCats").Select(x => new UserCatsParam(){Data = (Dictionary<string, object>)x}).ToArray();
			// Unboxed as long, then narrowed: a reply value of 300 becomes int 300, while a value
			// outside the int range is truncated in an unchecked context.
			OneRecoverTime = (int)(long)Result["OneRecoverTime"];
			LimitedCatFood = new LimitedCatFoodParam();
			LimitedCatFood.Data = (Dictionary<string, object>)Result["LimitedCatFood"];
			UserBaites = Result.ToList("UserBaites").Select(x => new UserBaitesParam(){Data = (Dictionary<string, object>)x}).ToArray();
			BaitShopItems = Result.ToList("BaitShopItems").Select(x => new BaitShopItemsParam(){Data = (Dictionary<string, object>)x}).ToArray();
			PlayableMission = Result.ToList("PlayableMission").Select(x => new PlayableMissionParam(){Data = (Dictionary<string, object>)x}).ToArray();
			Gift = Result.ToList("Gift").Select(x => new GiftParam(){Data = (Dictionary<string, object>)x}).ToArray();
			StageInfo = Result.ToList("StageInfo").Select(x => new StageInfoParam(){Data = (Dictionary<string, object>)x}).ToArray();
			EventInfo = Result.ToList("EventInfo").Select(x => new EventInfoParam(){Data = (Dictionary<string, object>)x}).ToArray();
			UserEventInfo = Result.ToList("UserEventInfo").Select(x => new UserEventInfoParam(){Data = (Dictionary<string, object>)x}).ToArray();
			EventPickUpRewardInfo = Result.ToList("EventPickUpRewardInfo").Select(x => new EventPickUpRewardInfoParam(){Data = (Dictionary<string, object>)x}).ToArray();
			EventAchievementRewardInfo = Result.ToList("EventAchievementRewardInfo").Select(x => new EventAchievementRewardInfoParam(){Data = (Dictionary<string, object>)x}).ToArray();
			LastEventAchievementRewardInfo = Result.ToList("LastEventAchievementRewardInfo").Select(x => new LastEventAchievementRewardInfoParam(){Data = (Dictionary<string, object>)x}).ToArray();
			RankingEventRewardInfo = Result.ToList("RankingEventRewardInfo").Select(x => new RankingEventRewardInfoParam(){Data = (Dictionary<string, object>)x}).ToArray();
			RankingEventResult = new RankingEventResultParam();
			RankingEventResult.Data = (Dictionary<string, object>)Result["RankingEventResult"];
			TutorialStep = (int)(long)Result["TutorialStep"];
			// Flags are unboxed straight to bool, so the reply must carry a real boolean; a
			// numeric 0 or 1 here would throw InvalidCastException.
			IsExam = (bool)Result["IsExam"];
			InviteRewardInfo = Result.ToList("InviteRewardInfo").Select(x => new InviteRewardInfoParam(){Data = (Dictionary<string, object>)x}).ToArray();
			// Last conversion in the constructor; it is reached only if every earlier cast and
			// list conversion succeeded.
			IsShowReviewPopup = (bool)Result["IsShowReviewPopup"];
	    }
		/// <summary>
		/// All properties have public setters, so callers can overwrite what the constructor filled
		/// in from the reply.
		/// </summary>
		public MyDataParam MyData { get; set; }
		public NewsParam[] News { get; set; }
		public UserCatsParam[] UserCats { get; set; }
		public int OneRecoverTime { get; set; }
		public LimitedCatFoodParam LimitedCatFood { get; set; }
		public UserBaitesParam[] UserBaites { get; set; }
		public BaitShopItemsParam[] BaitShopItems { get; set; }
		public PlayableMissionParam[] PlayableMission { get; set; }
		public GiftParam[] Gift { get; set; }
		public StageInfoParam[] StageInfo { get; set; }
		public EventInfoParam[] EventInfo { get; set; }
		public UserEventInfoParam[] UserEventInfo { get; set; }
		public EventPickUpRewardInfoParam[] EventPickUpRewardInfo { get; set; }
		public EventAchievementRewardInfoParam[] EventAchievementRewardInfo { get; set; }
		public LastEventAchievementRewardInfoParam[] LastEventAchievementRewardInfo { get; set; }
		public RankingEventRewardInfoParam[] RankingEventRewardInfo { get; set; }
		public RankingEventResultParam RankingEventResult { get; set; }
		public int TutorialStep { get; set; }
		public bool IsExam { get; set; }
		public InviteRewardInfoParam[] InviteRewardInfo { get; set; }
		public bool IsShowReviewPopup { get; set; }
		/// <summary>
		/// The Data setter must run before any getter; on a fresh instance Data is null and every
		/// getter throws NullReferenceException.
		/// </summary>
		public class MyDataParam
		{
	        public MyDataParam()
	        {
	        }
			/// <summary>
			/// The getter is private, so outside code can replace the dictionary but can read it
			/// only through the typed properties below.
			/// </summary>
			public Dictionary<string, object> Data { private get ; set ; }
			public long Id { get { return (long)Data["Id"] ; } }
			public string Name { get { return (string)Data["Name"] ; } }
			public bool DbCache { get { return (bool)Data["DbCache"] ; } }
			public int CatFood { get { return (int)(long)Data["CatFood"] ; } }
			public int Stamina { get { return (int)(long)Data["Stamina"] ; } }
			public int MaxStamina { get { return (int)(long)Data["MaxStamina"] ; } }
			/// <summary>
			/// The stored string is passed to the ToDateTime extension on every read, so its format
			/// must suit that extension's parsing.
			/// </summary>
			public DateTime LastRecoverTime { get { return ((string)Data["LastRecoverTime"]).ToDateTime() ; } }
			public bool IsGuest { get { return (bool)Data["IsGuest"] ; } }
			public string InviteCode { get { return (string)Data["InviteCode"] ; } }
		}
		/// <summary>
		/// Only Id is exposed; any other keys stay in Data and cannot be reached from outside,
		/// since its getter is private.
		/// </summary>
		public class NewsParam
		{
	        public NewsParam()
	        {
	        }
			public Dictionary<string, object> Data { private get ; set ; }
			public long Id { get { return (long)Data["Id"] ; } }
		}
		public class UserCatsParam
		{
	        public UserCatsParam()
	        {
	        }
			public Dictionary<string, object> Data { private get ; set ; }
			/// <summary>
			/// This Id is a string, not a long as in the gift and news wrappers, so it is cast
			/// directly with no widening step.
			/// </summary>
			public string Id { get { return (string)Data["Id"] ; } }
			public int Count { get { return (int)(long)Data["Count"] ; } }
		}
		/// <summary>
		/// Holds a single object rather than a list; Count is narrowed to int, and LimitDate is
		/// parsed on each read.
		/// </summary>
		public class LimitedCatFoodParam
		{
	        public LimitedCatFoodParam()
	        {
	        }
			public Dictionary<string, object> Data { private get ; set ; }
			public int Count { get { return (int)(long)Data["Count"] ; } }
			public string EventId { get { return (string)Data["EventId"] ; } }
			public DateTime LimitDate { get { return ((string)Data["LimitDate"]).ToDateTime() ; } }
		}
		public class UserBaitesParam
		{
	        public UserBaitesParam()
	        {
	        }
			public Dictionary<string, object> Data { private get ; set ; }
			/// <summary>
			/// Type and Count are both narrowed from boxed longs; a reply entry with Type 2 and
			/// Count 15 reads back as ints 2 and 15.
			/// </summary>
			public int Type { get { return (int)(long)Data["Type"] ; } }
			public int Count { get { return (int)(long)Data["Count"] ; } }
		}
		public class BaitShopItemsParam
		{
	        public BaitShopItemsParam()
	        {
	        }
			/// <summary>
			/// CatFood and Bait are returned as long without narrowing, so large amounts pass
			/// through intact, while Type is still narrowed to int.
			/// </summary>
			public Dictionary<string, object> Data { private get ; set ; }
			public string Id { get { return (string)Data["Id"] ; } }
			public long CatFood { get { return (long)Data["CatFood"] ; } }
			public int Type { get { return (int)(long)Data["Type"] ; } }
			public long Bait { get { return (long)Data["Bait"] ; } }
		}
		public class PlayableMissionParam
		{
	        public PlayableMissionParam()
	        {
	        }
			public Dictionary<string, object> Data { private get ; set ; }
			public string MissionId { get { return (string)Data["MissionId"] ; } }
			public int Difficulty { get { return (int)(long)Data["Difficulty"] ; } }
			/// <summary>
			/// Difficulty and NeedStamina are narrowed from boxed longs; a NeedStamina of 5 in the
			/// reply reads back as int 5.
			/// </summary>
			public int NeedStamina { get { return (int)(long)Data["NeedStamina"] ; } }
		}
		/// <summary>
		/// Has the same fields as the GiftParam nested in DrawGachaResponse, but it is a separate
		/// type, so an array of one cannot be assigned to a variable of the other.
		/// </summary>
		public class GiftParam
		{
	        public GiftParam()
	        {
	        }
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
		public class StageInfoParam
		{
	        public StageInfoParam()
	        {
	        }
			public Dictionary<string, object> Data { private get ; set ; }
			public string Id { get { return (string)Data["Id"] ; } }
			public int Category { get { return (int)(long)Data["Category"] ; } }
			/// <summary>
			/// Both gauge values keep the full long range, while BeatLevel below is narrowed to
			/// int.
			/// </summary>
			public long CurrentBeatGauge { get { return (long)Data["CurrentBeatGauge"] ; } }
			public long MaxBeatGauge { get { return (long)Data["MaxBeatGauge"] ; } }
			public int BeatLevel { get { return (int)(long)Data["BeatLevel"] ; } }
			/// <summary>
			/// Returned as one string exactly as sent; no splitting into separate ids happens here.
			/// </summary>
			public string EncunterableCatIds { get { return (string)Data["EncunterableCatIds"] ; } }
			public string RareCatId { get { return (string)Data["RareCatId"] ; } }
			/// <summary>
			/// Unlike the date getters in the other wrappers, this LimitDate is returned as the raw
			/// string with no ToDateTime conversion.
			/// </summary>
			public string LimitDate { get { return (string)Data["LimitDate"] ; } }
		}
		public class EventInfoParam
		{
	        public EventInfoParam()
	        {
	        }
			public Dictionary<string, object> Data { private get ; set ; }
			public string EventId { get { return (string)Data["EventId"] ; } }
			/// <summary>
			/// Several mission ids, if present, arrive as a single string and are returned unsplit.
			/// </summary>
			public string EventMissionIds { get { return (string)Data["EventMissionIds"] ; } }
			public int Type { get { return (int)(long)Data["Type"] ; } }
			public string StageId { get { return (string)Data["StageId"] ; } }
			/// <summary>
			/// Each of the four date getters parses its string again on every read, so repeated
			/// reads repeat the parse.
			/// </summary>
			public DateTime StartDate { get { return ((string)Data["StartDate"]).ToDateTime() ; } }
			public DateTime EndDate { get { return ((string)Data["EndDate"]).ToDateTime() ; } }
			public DateTime ViewStartDate { get { return ((string)Data["ViewStartDate"]).ToDateTime() ; } }
			public DateTime ViewEndDate { get { return ((string)Data["ViewEndDate"]).ToDateTime() ; } }
		}
		public class UserEventInfoParam
		{
	        public UserEventInfoParam()
	        {
	        }
			/// <summary>
			/// Score, Rank and BeatLevel are each narrowed from boxed longs when read.
			/// </summary>
			public Dictionary<string, object> Data { private get ; set ; }
			public string EventId { get { return (string)Data["EventId"] ; } }
			public int Score { get { return (int)(long)Data["Score"] ; } }
			public int Rank { get { return (int)(long)Data["Rank"] ; } }
			public int BeatLevel { get { return (int)(long)Data["BeatLevel"] ; } }
		}
		public class EventPickUpRewardInfoParam
		{
	        public EventPickUpRewardInfoParam()
	        {
	        }
			/// <summary>
			/// Same field set as the next two reward wrappers apart from BeatLevel; each is a
			/// distinct type, so values cannot be shared between their arrays.
			/// </summary>
			public Dictionary<string, object> Data { private get ; set ; }
			public string EventId { get { return (string)Data["EventId"] ; } }
			public string ItemId { get { return (string)Data["ItemId"] ; } }
			public int Type { get { return (int)(long)Data["Type"] ; } }
			public string Name { get { return (string)Data["Name"] ; } }
			public int Count { get { return (int)(long)Data["Count"] ; } }
		}
		public class EventAchievementRewardInfoParam
		{
	        public EventAchievementRewardInfoParam()
	        {
	        }
			public Dictionary<string, object> Data { private get ; set ; }
			public string EventId { get { return (string)Data["EventId"] ; } }
			public string ItemId { get { return (string)Data["ItemId"] ; } }
			public int Type { get { return (int)(long)Data["Type"] ; } }
			public string Name { get { return (string)Data["Name"] ; } }
			public int Count { get { return (int)(long)Data["Count"] ; } }
			public int BeatLevel { get { return (int)(long)Data["BeatLevel"] ; } }
		}
		public class LastEventAchievementRewardInfoParam
		{
	        public LastEventAchievementRewardInfoParam()
	        {
	        }
			/// <summary>
			/// Identical fields to EventAchievementRewardInfoParam, kept as a separate type filled
			/// from the LastEventAchievementRewardInfo list.
			/// </summary>
			public Dictionary<string, object> Data { private get ; set ; }
			public string EventId { get { return (string)Data["EventId"] ; } }
			public string ItemId { get { return (string)Data["ItemId"] ; } }
			public int Type { get { return (int)(long)Data["Type"] ; } }
			public string Name { get { return (string)Data["Name"] ; } }
			public int Count { get { return (int)(long)Data["Count"] ; } }
			public int BeatLevel { get { return (int)(long)Data["BeatLevel"] ; } }
		}
		public class RankingEventRewardInfoParam
		{
	        public RankingEventRewardInfoParam()
	        {
	        }
			public Dictionary<string, object> Data { private get ; set ; }
			public string EventId { get { return (string)Data["EventId"] ; } }
			public string ItemId { get { return (string)Data["ItemId"] ; } }
			public int Type { get { return (int)(long)Data["Type"] ; } }
			public string Name { get { return (string)Data["Name"] ; } }
			public int Count { get { return (int)(long)Data["Count"] ; } }
			/// <summary>
			/// FromRank and ToRank are narrowed on read; an entry with FromRank 1 and ToRank 10
			/// yields ints 1 and 10, and how that range is applied is left to the caller.
			/// </summary>
			public int FromRank { get { return (int)(long)Data["FromRank"] ; } }
			public int ToRank { get { return (int)(long)Data["ToRank"] ; } }
		}
		public class RankingEventResultParam
		{
	        public RankingEventResultParam()
	        {
	        }
			/// <summary>
			/// Filled from a single object, not a list; EventId, Score and Rank are read from it on
			/// demand.
			/// </summary>
			public Dictionary<string, object> Data { private get ; set ; }
			public string EventId { get { return (string)Data["EventId"] ; } }
			public int Score { get { return (int)(long)Data["Score"] ; } }
			public int Rank { get { return (int)(long)Data["Rank"] ; } }
		}
		public class InviteRewardInfoParam
		{
	        public InviteRewardInfoParam()
	        {
	        }
			/// <summary>
			/// Unlike the event reward wrappers, this one carries no EventId, only the item id,
			/// type, name and count.
			/// </summary>
			public Dictionary<string, object> Data { private get ; set ; }
			public string ItemId { get { return (string)Data["ItemId"] ; } }
			public int Type { get { return (int)(long)Data["Type"] ; } }
			public string Name { get { return (string)Data["Name"] ; } }
			public int Count { get { return (int)(long)Data["Count"] ; } }
		}
	}
}
