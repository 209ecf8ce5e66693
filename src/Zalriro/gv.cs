/*
 * Holds the client's game state as one shared component reached through
 * UniqueComponent<gv>.Instance. That state covers player data, owned cats and baits, gifts,
 * stages, playable missions, event data and a server-anchored clock. Each server response type has
 * its own apply method that copies the response into these fields, either by clearing and
 * refilling a list or by replacing it with a new one. initialize creates the empty collections.
 * login is the only shown method that sets My, LimitedCatFoodInfo, the commercial list and Now, so
 * it must run before anything reads them. Nested classes turn response parameters into client
 * models, and PlayerPrefs keys record ad display and a per-event score flag.
 */
using UnityEngine;
using System;
using System.Collections.Generic;
using System.Collections.ObjectModel;
using System.Linq;
using Velrono.Unity.Utils;
using Zalriro.Helper;
using System.Diagnostics;
using UniRx;
using System.Security.Cryptography;
using Newtonsoft.Json;

namespace Zalriro {
	/// <summary>
	/// Several members read state through UniqueComponent&lt;gv&gt;.Instance instead of this, so
	/// they assume the single registered instance is the one being changed.
	/// </summary>
	public class gv : UniqueComponent<gv>{

		/// <summary>
		/// Now can only be read after the setter has run once, because nowTimer stays null until
		/// then. For example, if login sets Now to 12:00:00 and the Stopwatch then counts 90
		/// seconds, Now returns 12:01:30.
		/// </summary>
		public DateTime Now {
			get {
				// Server time is advanced locally by elapsed Stopwatch ticks instead of the device
				// clock, so changing the device time does not move Now.
				return lastServerTime.Add(nowTimer.Elapsed);
			}
			// Setting Now re-anchors the clock. The given time becomes the new base and the
			// Stopwatch restarts from zero, reusing the existing Stopwatch when there is one.
			set{
				lastServerTime = value;

				nowTimer = nowTimer ?? new System.Diagnostics.Stopwatch();
				nowTimer.Reset();
				nowTimer.Start();
			}
		}

		/// <summary>
		/// Base value for Now, meaningful only together with the elapsed time of nowTimer.
		/// </summary>
		DateTime lastServerTime;
		Stopwatch nowTimer;

		/// <summary>
		/// APIで使用するセッションID
		/// </summary>
		/// <value>The session identifier.</value>
		public string SessionId{get;set;}
		/// <summary>
		/// 現在選択している楽曲ID
		/// </summary>
		/// <value>The current music identifier.</value>
		public string CurrentMusicId{get;set;}
		/// <summary>
		/// 1回復にかかる時間(秒)
		/// </summary>
		/// <value>The one recover time.</value>
		public int OneRecoverTime{get;private set;}

		/// <summary>
		/// 現在の難易度
		/// </summary>
		/// <value>The current music difficulity.</value>
		public MusicScore.Difficulity CurrentMusicDifficulity{get;set;}

		/// <summary>
		/// 現在使用しているエサの種類
		/// </summary>
		/// <value>The current type of the bait.</value>
		ReactiveProperty<BaitType> SelectBaitType{get;set;} = new ReactiveProperty<BaitType>();
		/// <summary>
		/// 猫ふ〜どの期間限定情報
		/// </summary>
		/// <value>The limit cat food info.</value>
		public LimitedCatFood LimitedCatFoodInfo{get;private set;}
		/// <summary>
		/// Exposes the private ReactiveProperty as a plain BaitType, so callers get and set values
		/// while writes still pass through the reactive property to its subscribers.
		/// </summary>
		public BaitType CurrentBaitType{
			get{
				return SelectBaitType.Value;
			}
			set{
				SelectBaitType.Value = value;
			}
		}

		/// <summary>
		/// 所持しているねこ
		/// </summary>
		/// <value>The user cats.</value>
		public Dictionary<string, int> UserCats{get;private set;}

		/// <summary>
		/// 所持しているエサ
		/// </summary>
		/// <value>The user baites.</value>
		public ReactiveDictionary<BaitType, int> UserBaites{get;private set;}

		/// <summary>
		/// エサショップで使用するレートテーブル一覧。猫ふーど購入時は空
		/// </summary>
		/// <value>The rate tables.</value>
		public List<RateTable> RateTables{get;private set;}



		/// <summary>
		/// ランダム出力に使用するクラス
		/// </summary>
		/// <value>The item selector.</value>
		public ItemSelector ItemSelector{get;private set;}
		/// <summary>
		/// ステージ解放状況管理クラス
		/// </summary>
		/// <value>The stage selector.</value>
		public StageSelector StageSelector{get;private set;}
		public bool IsEventRanking{get;set;}

		/// <summary>
		/// 招待報酬リスト
		/// </summary>
		/// <value>The invite reward info parameters.</value>
		public LoginResponse.InviteRewardInfoParam[] InviteRewardInfoParams{set;get;}

		/// <summary>
		/// login and applyMissionResult replace this collection rather than clearing it. A
		/// collection obtained from ReleasedStages before those calls keeps the old stages, so read
		/// the property again afterwards.
		/// </summary>
		ReactiveCollection<UserStageInfo> releasedStagesPropertyField;
		/// <summary>
		/// 解放されたステージ一覧（ランダム含む実ステージ数）
		/// </summary>
		/// <value>The released stages.</value>
		public IReadOnlyReactiveCollection<UserStageInfo> ReleasedStages{get{return releasedStagesPropertyField;}}


		/// <summary>
		/// login and applyMissionResult replace this list wholesale. UserPlayableMission wraps
		/// whichever list is current at the moment it is read.
		/// </summary>
		List<PlayableMission> playableMissionPropertyField;
		/// <summary>
		/// Client copy of one mission entry; both constructors copy the same three fields, one from
		/// the login response type and one from the mission-result response type.
		/// </summary>
		public class PlayableMission{
			public PlayableMission(LoginResponse.PlayableMissionParam playableMission){
				MissionId = playableMission.MissionId;
				Difficulty = playableMission.Difficulty;
				NeedStamina = playableMission.NeedStamina;
			}

			public PlayableMission(UploadMissionResultResponse.PlayableMissionParam playableMission){
				MissionId = playableMission.MissionId;
				Difficulty = playableMission.Difficulty;
				NeedStamina = playableMission.NeedStamina;
			}

			public string MissionId{get;set;}
			public int Difficulty{get;set;}
			public int NeedStamina{get;set;}
		}

		/// <summary>
		/// プレイ可能な楽曲一覧
		/// </summary>
		/// <value>The user playable mission.</value>
		public ReadOnlyCollection<PlayableMission> UserPlayableMission{
			get{ 
				return playableMissionPropertyField.AsReadOnly();
			}
		}
			
		/// <summary>
		/// Returns the highest Difficulty among entries with this MissionId; entries with
		/// difficulties 1, 2 and 4 give 4. Max throws InvalidOperationException when no entry
		/// matches, so the id must be present in UserPlayableMission.
		/// </summary>
		public int getUserPlayableMissionMaxDifficulty(string id){
			return UniqueComponent<gv>.Instance.UserPlayableMission.Where(x => x.MissionId == id).Max(x => x.Difficulty);
		}

		/// <summary>
		/// applyEventInfo(LoginResponse) clears and refills this list in place, so a wrapper taken
		/// from EventInfoList earlier still shows the current contents.
		/// </summary>
		List<EventInfo> myEventInfoList;

		/// <summary>
		/// 参加可能なイベント情報一覧
		/// </summary>
		/// <value>The event info list.</value>
		public ReadOnlyCollection<EventInfo> EventInfoList{
			get{
				return myEventInfoList.AsReadOnly();
			}
		}
		/// <summary>
		/// Returns the first event, in server order, whose view window strictly contains Now, or
		/// null when none does. Now must already be set.
		/// </summary>
		public EventInfo getEventBeingHeld(){
			return EventInfoList.FirstOrDefault(info => info.StartViewDate < Now && Now < info.EndViewDate);
		}

		/// <summary>
		/// The login overload of applyEventInfo rebuilds this list. The mission-result overload
		/// swaps out single entries.
		/// </summary>
		List<UserEventInfo> myUserEventInfoList;
		/// <summary>
		/// 参加済みのイベント応募情報一覧
		/// </summary>
		/// <value>The user event info list.</value>
		public ReadOnlyCollection<UserEventInfo> UserEventInfoList{
			get{
				return myUserEventInfoList.AsReadOnly();
			}
		}

		List<EventPickUpReward> myEventPickUpRewardInfoList;
		/// <summary>
		/// イベントのピックアップ報酬一覧
		/// </summary>
		/// <value>The event pick up reward info list.</value>
		public ReadOnlyCollection<EventPickUpReward> EventPickUpRewardInfoList{
			get{
				return myEventPickUpRewardInfoList.AsReadOnly();
			}
		}

		List<EventReward> myEventRewardList;
		public ReadOnlyCollection<EventReward> EventRewardList{
			get{
				return myEventRewardList.AsReadOnly();
			}
		}

		/// <summary>
		/// Keeps only the rewards for one event and sorts them ascending by the score their
		/// condition reports, so ranking and achievement rewards end up in one ordered sequence.
		/// The Where runs when the result is enumerated, so it sees the list contents at that
		/// moment.
		/// </summary>
		public IEnumerable<EventReward> getEventRewardList(string id){
			return EventRewardList.Where(reward => reward.EventId == id).OrderBy(x => x.Condition.getScore());
		}


		List<CommercialEvent> myCommercialList;
		/// <summary>
		/// 広告情報
		/// </summary>
		/// <value>The commercial list.</value>
		public ReadOnlyCollection<CommercialEvent> CommercialList{
			get{
				return myCommercialList.AsReadOnly();
			}
		}

		/// <summary>
		/// 開催中のランキングイベントの情報
		/// </summary>
		/// <value>The ranking event result.</value>
		public LoginResponse.RankingEventResultParam RankingEventResult{get;set;}

		/// <summary>
		/// プレイヤー自身のデータ
		/// </summary>
		/// <value>The m y data.</value>
		public MyData My{get;private set;}
		/// <summary>
		/// Player profile and resources. login builds a new instance each time, while the later
		/// apply methods change single fields on it.
		/// </summary>
		public class MyData{
			public MyData(){
			}
			public long Id{get;set;}
			public string Name{get;set;}
			public int Stamina{get;set;}
			public int MaxStamina{get;set;}
			public DateTime LastRecoverTime{get;set;}
			public int UserCatFood{get;set;}
			public bool IsGuest{get;set;}
			public TutorialExecuter.Type TutorialProgress{get;set;}
			public bool IsShowReviewPopup{get;set;}
			public string InviteCode{get;set;}
		}

		/// <summary>
		/// login and receiveReviewReward assign new lists, while the other apply methods clear and
		/// refill the same list. A ReadOnlyCollection taken earlier from UserGiftList follows only
		/// the clear-and-refill updates.
		/// </summary>
		public List<UserGift> myUserGiftList;
		/// <summary>
		/// プレゼント一覧
		/// </summary>
		/// <value>The user gift list.</value>
		public ReadOnlyCollection<UserGift> UserGiftList{
			get{
				return myUserGiftList.AsReadOnly();
			}
		}

		public string NextMainMenuName{get;set;}

		/// <summary>
		/// True only at Main_Complete. Any other progress value, including the Main_3 set by
		/// skipTutorial, counts as not finished.
		/// </summary>
		public bool IsTutorialEnd(){
			return My.TutorialProgress == TutorialExecuter.Type.Main_Complete;
		}

		/// <summary>
		/// Sets progress to Main_3 and zeroes the local cat food count; nothing is sent to the
		/// server here.
		/// </summary>
		public void skipTutorial(){
			My.TutorialProgress = TutorialExecuter.Type.Main_3;
			updateCatFood (0);
		}


		/// <summary>
		/// Time-limited cat food. The three factories copy the same three fields from the login,
		/// gift-receive and stamina-recovery response types.
		/// </summary>
		public class LimitedCatFood{
			public LimitedCatFood(){
			}

			public string EventId{get;set;}
			public DateTime LimitDate{get;set;}
			public int Count{get;set;}

			public static LimitedCatFood createLimitedCatFood(LoginResponse.LimitedCatFoodParam param){
				return new LimitedCatFood(){
					EventId = param.EventId,
					LimitDate = param.LimitDate,
					Count = param.Count
				};
			}

			public static LimitedCatFood createLimitedCatFood(ReceiveGiftResponse.LimitedCatFoodParam param){
				return new LimitedCatFood(){
					EventId = param.EventId,
					LimitDate = param.LimitDate,
					Count = param.Count
				};
			}

			public static LimitedCatFood createLimitedCatFood(RecoverStaminaResponse.LimitedCatFoodParam param){
				return new LimitedCatFood(){
					EventId = param.EventId,
					LimitDate = param.LimitDate,
					Count = param.Count
				};
			}
		}



		/// <summary>
		/// 広告情報
		/// </summary>
		public class CommercialEvent{
			public CommercialEvent(){
			}

			public string Id{get;set;}
			public string Title{get;set;}
			public string Description{get;set;}
		}

		/// <summary>
		/// These numbers must match the bait Type values in responses, because the apply methods
		/// cast those values straight to this enum. They differ from ItemType, where
		/// Normal_Feather_Toy is 6 instead of 4, so one enum can't be cast into the other.
		/// </summary>
		public enum BaitType{
			None  = 0,//通常はあり得ない。念のため用意
			Free = 1,
			Event = 2,
			Purchase = 3,
			Normal_Feather_Toy = 4,
			Great_Feather_Toy = 5,
			Premium_Feather_Toy = 6,
		}

		/// <summary>
		/// Gift entry. Every factory copies the same nine fields and maps the response's SenderName
		/// to SendUserName.
		/// </summary>
		public class UserGift {
			public UserGift(){
			}
			public long Id{set;get;}
			public string CatId{ set; get;}
			public string Name{ set; get;}
			public int Count{ set; get;}
			public int Type{ set; get;}
			public string Reason{ set; get;}
			public string SendUserName{set;get;}
			public DateTime GetDate{set;get;}
			public DateTime LimitDate{set;get;}
			public static UserGift createUserGift(LoginResponse.GiftParam param){
				return new UserGift () {
					Id = param.Id,
					CatId = param.CatId,
					Name = param.Name,
					Count = param.Count,
					Type = param.Type,
					Reason = param.Reason,
					SendUserName = param.SenderName,
					GetDate = param.GetDate,
					LimitDate = param.LimitDate,
				};
			}

			public static UserGift createUserGift(ReceiveGiftResponse.GiftParam param){
				return new UserGift () {
					Id = param.Id,
					CatId = param.CatId,
					Name = param.Name,
					Count = param.Count,
					Type = param.Type,
					Reason = param.Reason,
					SendUserName = param.SenderName,
					GetDate = param.GetDate,
					LimitDate = param.LimitDate,
				};
			}

			public static UserGift createUserGift(UploadMissionResultResponse.GiftParam param){
				return new UserGift () {
					Id = param.Id,
					CatId = param.CatId,
					Name = param.Name,
					Count = param.Count,
					Type = param.Type,
					Reason = param.Reason,
					SendUserName = param.SenderName,
					GetDate = param.GetDate,
					LimitDate = param.LimitDate,
				};
			}

			public static UserGift createUserGift(CompleteRewardCodeResponse.GiftParam param){
				return new UserGift () {
					Id = param.Id,
					CatId = param.CatId,
					Name = param.Name,
					Count = param.Count,
					Type = param.Type,
					Reason = param.Reason,
					SendUserName = param.SenderName,
					GetDate = param.GetDate,
					LimitDate = param.LimitDate,
				};
			}

			public static UserGift createUserGift(DrawGachaResponse.GiftParam param){
				return new UserGift () {
					Id = param.Id,
					CatId = param.CatId,
					Name = param.Name,
					Count = param.Count,
					Type = param.Type,
					Reason = param.Reason,
					SendUserName = param.SenderName,
					GetDate = param.GetDate,
					LimitDate = param.LimitDate,
				};
			}

			public static UserGift createUserGift(SendReviewIntentionResponse.GiftParam param){
				return new UserGift () {
					Id = param.Id,
					CatId = param.CatId,
					Name = param.Name,
					Count = param.Count,
					Type = param.Type,
					Reason = param.Reason,
					SendUserName = param.SenderName,
					GetDate = param.GetDate,
					LimitDate = param.LimitDate,
				};
			}
		}

		/// <summary>
		/// Values rise by one in declaration order, from None at 0 and D at 1 up to SSPP at 18, so
		/// integer comparison follows this order.
		/// </summary>
		public enum CatRare{
			None = 0,
			D   = 1,
			DP  = 2,
			DPP = 3,
			C   = 4,
			CP  = 5,
			CPP = 6,
			B   = 7,
			BP  = 8,
			BPP = 9,
			A   = 10,
			AP  = 11,
			APP = 12,
			S   = 13,
			SP  = 14,
			SPP = 15,
			SS  = 16,
			SSP = 17,
			SSPP = 18,
		}


		/// <summary>
		/// イベント情報
		/// </summary>
		public class EventInfo{
			public EventInfo(){
			}

			public string EventId{get;set;}
			public int Type{get;set;}
			public string[] EventMissionIds{get;set;}
			public DateTime StartDate{get;set;}
			public DateTime EndDate{get;set;}
			public DateTime StartViewDate{get;set;}
			public DateTime EndViewDate{get;set;}

			/// <summary>
			/// EventMissionIds comes from splitting a comma-separated string, so "M1,M2" gives two
			/// ids and an empty string gives one empty id.
			/// </summary>
			public static EventInfo createEventInfo(LoginResponse.EventInfoParam param){
				return new EventInfo(){
					EventId = param.EventId, 
					Type = param.Type, 
					EventMissionIds = param.EventMissionIds.Split(','),
					StartDate = param.StartDate,
					EndDate = param.EndDate,
					StartViewDate = param.ViewStartDate,
					EndViewDate = param.ViewEndDate
				};
			}

			/// <summary>
			/// True while Now lies strictly inside the view window. At exactly StartViewDate or
			/// EndViewDate it is false.
			/// </summary>
			public bool isNowEvent(){
				return (StartViewDate < UniqueComponent<gv>.Instance.Now) && (UniqueComponent<gv>.Instance.Now < EndViewDate);
			}

			/// <summary>
			/// True after EndDate and before EndViewDate, the span in which the event has ended but
			/// is still shown. Both bounds are strict.
			/// </summary>
			public bool isEventEndViewDate(){
				return (EndDate < UniqueComponent<gv>.Instance.Now) && (UniqueComponent<gv>.Instance.Now < EndViewDate);
			}


		}

		/// <summary>
		/// ユーザのイベント情報
		/// </summary>
		public class UserEventInfo{
			public UserEventInfo(){
			}
			public string EventId{get;set;}
			public int Score{get;set;}
			public int Rank{get;set;}
			public int BeatLevel{get;set;}

			public static UserEventInfo createUserEventInfo(LoginResponse.UserEventInfoParam param){
				return new UserEventInfo(){
					EventId = param.EventId,
					Score = param.Score,
					Rank = param.Rank,
					BeatLevel = param.BeatLevel
				};
			}

			public static UserEventInfo createUserEventInfo(UploadMissionResultResponse.UserEventInfoParam param){
				return new UserEventInfo(){
					EventId = param.EventId,
					Score = param.Score,
					Rank = param.Rank,
					BeatLevel = param.BeatLevel
				};
			}
		}

		/// <summary>
		/// イベントのピックアップ報酬情報
		/// </summary>
		public class EventPickUpReward{
			public EventPickUpReward(){
			}

			public string EventId{get;set;}
			public string ItemId{get;set;}
			public int Type{get;set;}
			public string Name{get;set;}
			public int Count{get;set;}

			public static EventPickUpReward createEventPickUpReward(LoginResponse.EventPickUpRewardInfoParam param){
				return new EventPickUpReward(){
					EventId = param.EventId,
					ItemId = param.ItemId,
					Type = param.Type,
					Name = param.Name,
					Count = param.Count,
				};
			}
		}

		/// <summary>
		/// One reward row. Condition marks its kind: an achievement condition holds a required beat
		/// level, and a ranking condition holds a rank range.
		/// </summary>
		public class EventReward{
			public EventReward(){
			}
			public string EventId{get;set;}
			public string ItemId{get;set;}
			public int Type{get;set;}
			public string Name{get;set;}
			public int Count{get;set;}
			public IRewardCondition Condition{get;set;}

			/// <summary>
			/// IsLastReward false separates these ordinary achievement rewards from the ones built
			/// by the LastEventAchievementRewardInfoParam overload.
			/// </summary>
			public static EventReward createReward(LoginResponse.EventAchievementRewardInfoParam param){
				return new EventReward () {
					EventId = param.EventId,
					ItemId = param.ItemId,
					Type = param.Type,
					Name = param.Name,
					Count = param.Count,
					Condition = new AchievementRewardCondition (){ RequireLevel = param.BeatLevel, IsLastReward = false }
				};
			}

			public static EventReward createReward(LoginResponse.LastEventAchievementRewardInfoParam param){
				return new EventReward () {
					EventId = param.EventId,
					ItemId = param.ItemId,
					Type = param.Type,
					Name = param.Name,
					Count = param.Count,
					Condition = new AchievementRewardCondition (){ RequireLevel = param.BeatLevel, IsLastReward = true }
				};
			}

			/// <summary>
			/// The rank range is taken from FromRank and ToRank exactly as the response gives them.
			/// </summary>
			public static EventReward createReward(LoginResponse.RankingEventRewardInfoParam param){
				return new EventReward () {
					EventId = param.EventId,
					ItemId = param.ItemId,
					Type = param.Type,
					Name = param.Name,
					Count = param.Count,
					Condition = new RankingRewaedCondition (){ FromRank = param.FromRank, ToRank = param.ToRank }
				};
			}
		}

		public enum EventType{
			Ranking = 0,
			Achievement = 1,
		}

		/// <summary>
		/// アイテム種別
		/// テーブルでの管理はDB_Itemsにて行う
		/// </summary>
		public enum ItemType{
			CatFood = 0,
			FreeBait = 1,
			EventBait = 2,
			PurchaseBait = 3,
			Cat = 4,
			Limited_Cat_Food = 5,
			Normal_Feather_Toy = 6,
			Great_Feather_Toy = 7,
			Premium_Feather_Toy = 8,
		}

		/// <summary>
		/// 初期状態に追加できた猫一覧
		/// </summary>
		/// <returns>The dictionary cat identifiers.</returns>
		public string[] getDictionaryCatIds(){
			// Builds a new array on every call with 69 fixed cat ids, CT0010001 through CT0010069,
			// so callers may change the result freely.
			return new string[]{
				"CT0010001",
				"CT0010002",
				"CT0010003",
				"CT0010004",
				"CT0010005",
				"CT0010006",
				"CT0010007",
				"CT0010008",
				"CT0010009",
				"CT0010010",
				"CT0010011",
				"CT0010012",
				"CT0010013",
				"CT0010014",
				"CT0010015",
				"CT0010016",
				"CT0010017",
				"CT0010018",
				"CT0010019",
				"CT0010020",
				"CT0010021",
				"CT0010022",
				"CT0010023",
				"CT0010024",
				"CT0010025",
				"CT0010026",
				"CT0010027",
				"CT0010028",
				"CT0010029",
				"CT0010030",
				"CT0010031",
				"CT0010032",
				"CT0010033",
				"CT0010034",
				"CT0010035",
				"CT0010036",
				"CT0010037",
				"CT0010038",
				"CT0010039",
				"CT0010040",
				"CT0010041",
				"CT0010042",
				"CT0010043",
				"CT0010044",
				"CT0010045",
				"CT0010046",
				"CT0010047",
				"CT0010048",
				"CT0010049",
				"CT0010050",
				"CT0010051",
				"CT0010052",
				"CT0010053",
				"CT0010054",
				"CT0010055",
				"CT0010056",
				"CT0010057",
				"CT0010058",
				"CT0010059",
				"CT0010060",
				"CT0010061",
				"CT0010062",
				"CT0010063",
				"CT0010064",
				"CT0010065",
				"CT0010066",
				"CT0010067",
				"CT0010068",
				"CT0010069",
			};
		}

		/// <summary>
		/// 規約に同意しているか
		/// </summary>
		/// <value><c>true</c> if this instance is exam; otherwise, <c>false</c>.</value>
		public bool IsExam{get;private set;}


		//====================================================================
		//
		// Privates & Protecteds
		//
		//====================================================================


		protected override void initialize ()
		{
			// Calls the base first, then creates every collection empty so the apply methods can
			// Clear and Add on them. My, LimitedCatFoodInfo and the commercial list are not
			// created here and stay null until login.
			base.initialize ();

			UserCats = new Dictionary<string, int> ();
			UserBaites = new ReactiveDictionary<BaitType, int> ();
			RateTables = new List<RateTable> ();
			myUserGiftList = new List<UserGift> ();
			releasedStagesPropertyField = new ReactiveCollection<UserStageInfo>();
			playableMissionPropertyField = new List<PlayableMission>();

			ItemSelector = new ItemSelector ();
			StageSelector = new Zalriro.Helper.StageSelector();

			myEventInfoList = new List<EventInfo>();
			myUserEventInfoList = new List<UserEventInfo>();
			myEventPickUpRewardInfoList = new List<EventPickUpReward>();
			myEventRewardList = new List<EventReward>();
		}
			
		/// <summary>
		/// ゲームデータを初期状態にリセットする処理
		/// </summary>
		public void reset ()
		{
			// Clears only owned cats and baits; player data, gifts, events, stages and missions
			// are kept.
			UserCats.Clear ();
			UserBaites.Clear ();
		}

		/// <summary>
		/// Dereferences My, so it works only after login has built MyData.
		/// </summary>
		void updateCatFood (int catFood)
		{
			My.UserCatFood = catFood;
		}

		/// <summary>
		/// The player name becomes ReplacedName from the response, not a value passed in by the
		/// caller.
		/// </summary>
		public void editUserName(EditUserNameResponse response){
			My.Name = response.ReplacedName;
		}

		/// <summary>
		/// ログイン時の情報を保持する
		/// IsExam = true で規約に同意しているとする
		/// </summary>
		/// <param name="response">Response.</param>
		public void login (LoginResponse response)
		{
			// 規約への同意をしているかをチェックする
			UniqueComponent<gv>.Instance.IsExam = response.IsExam;

			// UserCat
			UserCats.Clear ();
			// Dictionary.Add throws ArgumentException if the response lists the same cat Id twice.
			// The dictionary was just cleared, so only duplicates inside the response matter.
			foreach(var cat in response.UserCats){
				UserCats.Add(cat.Id, cat.Count);
			}

			// UserBaites
			UserBaites.Replace (response.UserBaites, x => (BaitType)x.Type, x => x.Count);

			// RateTables

			RateTables = response.BaitShopItems.OrderBy (x => x.Type).ThenBy (x => x.Bait).Select (x => new RateTable () {
				RateId = x.Id,
				CatFood = x.CatFood,
				Type = (RateTable.BaitType)x.Type,
				Bait = x.Bait
			}).ToList ();

			// UserGift
			myUserGiftList.Clear ();
			foreach(var element in response.Gift){
				myUserGiftList.Add(UserGift.createUserGift(element));
			}
			// Unlike applyMissionResult and others, the list is sorted newest first by GetDate
			// here.
			myUserGiftList = myUserGiftList.OrderByDescending (x => x.GetDate).ToList();

			// Event lists are rebuilt before Now is updated. applyEventInfo does not read Now, but
			// checks such as getEventBeingHeld should run only after login returns.
			applyEventInfo(response);

			// Re-anchors the clock to this response's server time; every later comparison against
			// Now uses it.
			Now = response.ServerTime;
			OneRecoverTime = response.OneRecoverTime;

			// MyData
			My = new MyData () {
				Id = response.MyData.Id,
				Name = response.MyData.Name,
				Stamina = response.MyData.Stamina,
				MaxStamina = response.MyData.MaxStamina,
				LastRecoverTime = response.MyData.LastRecoverTime,
				IsGuest = response.MyData.IsGuest,
				TutorialProgress = (TutorialExecuter.Type)response.TutorialStep,
				IsShowReviewPopup = response.IsShowReviewPopup,
				InviteCode = response.MyData.InviteCode,
			};

			// UserCatFood
			UniqueComponent<gv>.Instance.My.UserCatFood = response.MyData.CatFood;

			//LimitedCatFood
			LimitedCatFoodInfo = LimitedCatFood.createLimitedCatFood (response.LimitedCatFood);

			RankingEventResult = response.RankingEventResult;

			// The commercial list does not come from the response. It is always a single
			// hard-coded entry with Id "1", which updateLoginCommercialKeyAll and the display-key
			// methods then use.
			myCommercialList = new List<CommercialEvent> (){
				new CommercialEvent(){
					Id = "1",
					Title = "ラウンドワンコラボイベント",
					Description = "ラウンドワンコラボイベント開催中！\n"
						+ "限定ねこを手に入れよう！\n\n"
						+ "※イベントに参加している場合\n"
						+ "「ランキング」ボタンを押すと\n"
						+ "ラウンドワンアプリが起動するよ\n\n"
						+ "※ラウンドワンアプリがインストール\nされていない場合、起動しないよ",
				},

			};

			// Both collections are new objects on each login; see their fields for what that means
			// for code holding the old ones.
			releasedStagesPropertyField = response.StageInfo.Select(a =>new UserStageInfo(a)).ToReactiveCollection ();
			playableMissionPropertyField = response.PlayableMission.Select(a => new PlayableMission(a)).ToList();
			InviteRewardInfoParams = response.InviteRewardInfo;
		}

		/// <summary>
		/// エサ購入時
		/// </summary>
		/// <param name="response">Response.</param>
		public void buyBait (BuyBaitResponse response)
		{
			// Bait counts and cat food are taken from the response as absolute values, not added
			// to the current ones.
			UserBaites.Replace (response.UserBaites, x => (BaitType)x.Type, x => x.Count);
			updateCatFood (response.CatFood);
		}

		/// <summary>
		/// ミッションチャレンジ開始時
		/// </summary>
		/// <param name="response">Response.</param>
		public void challengeMission (ChallengeMissionResponse response)
		{
			// At challenge start only stamina, last recovery time and baits change; cats and cat
			// food stay as they are.
			My.Stamina = response.MyData.Stamina;
			My.LastRecoverTime = response.MyData.LastRecoverTime;

			UserBaites.Replace (response.UserBaites, x => (BaitType)x.Type, x => x.Count);
		}

		/// <summary>
		/// ミッション終了時（アップロード成功時にレスポンスで反映）
		/// </summary>
		/// <param name="response">Response.</param>
		public void applyMissionResult (UploadMissionResultResponse response)
		{
			// スタミナ
			My.Stamina = response.MyData.Stamina;
			My.LastRecoverTime = response.MyData.LastRecoverTime;
			// チュートリアル状態
			My.TutorialProgress = (TutorialExecuter.Type)response.TutorialStep;

			My.IsShowReviewPopup = response.IsShowReviewPopup;

			//　ねこ
			UserCats.Clear ();
			// Same duplicate-Id rule as in login: a cat Id repeated in the response throws
			// ArgumentException.
			foreach(var cat in response.UserCats){
				UserCats.Add(cat.Id, cat.Count);
			}

			// エサ
			UserBaites.Replace (response.UserBaites, x => (BaitType)x.Type, x => x.Count);

			// 解放曲
			playableMissionPropertyField = response.PlayableMission.Select(a => new PlayableMission(a)).ToList();

			// プレゼント
			myUserGiftList.Clear ();
			// Unlike login, the refilled gift list keeps the server's order and is not sorted by
			// GetDate.
			foreach(var element in response.Gift){
				myUserGiftList.Add(UserGift.createUserGift(element));
			}

			// A new collection replaces the old one, as in login.
			releasedStagesPropertyField = response.StageInfo.Select (a => new UserStageInfo (a)).ToReactiveCollection ();
		}

		/// <summary>
		/// プレゼント受け取り
		/// </summary>
		/// <param name="response">Response.</param>
		public void applyReceiveGift (ReceiveGiftResponse response)
		{
			// Cats, gifts, baits and cat food are all replaced from this response, and
			// LimitedCatFoodInfo becomes a new object.
			UserCats.Clear ();
			foreach(var cat in response.UserCats){
				UserCats.Add(cat.Id, cat.Count);
			}
			myUserGiftList.Clear ();
			foreach(var element in response.Gift){
				myUserGiftList.Add(UserGift.createUserGift(element));
			}

			// This response names the field UserBaits, while the other responses use UserBaites.
			UserBaites.Replace (response.UserBaits, x => (BaitType)x.Type, x => x.Count);

			My.UserCatFood = response.CatFood;

			LimitedCatFoodInfo = LimitedCatFood.createLimitedCatFood(response.LimitedCatFood);
		}

		/// <summary>
		/// 友達紹介の招待コードを初回入力時
		/// </summary>
		/// <param name="response">Response.</param>
		public void applyInputCode(CompleteRewardCodeResponse response){
			// Only the gift list is refreshed from this response.
			myUserGiftList.Clear ();
			foreach(var element in response.Gift){
				myUserGiftList.Add(UserGift.createUserGift(element));
			}
		}
			
		/// <summary>
		/// ログイン時のイベント情報反映
		/// </summary>
		/// <param name="response">Response.</param>
		public void applyEventInfo(LoginResponse response){
			// Every list is cleared first, so events missing from the response disappear on the
			// client.
			myEventInfoList.Clear ();
			foreach(var param in response.EventInfo){
				myEventInfoList.Add (EventInfo.createEventInfo (param));
			}

			myUserEventInfoList.Clear ();
			foreach(var param in response.UserEventInfo){
				myUserEventInfoList.Add (UserEventInfo.createUserEventInfo (param));
			}

			myEventPickUpRewardInfoList.Clear ();
			foreach(var param in response.EventPickUpRewardInfo){
				myEventPickUpRewardInfoList.Add (EventPickUpReward.createEventPickUpReward (param));
			}
				
			// One list holds all three reward kinds, in the order ranking, achievement, then last
			// achievement. getEventRewardList sorts them again per event.
			myEventRewardList.Clear ();
			foreach (var param in response.RankingEventRewardInfo) {
				myEventRewardList.Add (EventReward.createReward (param));
			}
			foreach (var param in response.EventAchievementRewardInfo) {
				myEventRewardList.Add (EventReward.createReward (param));
			}
			foreach (var param in response.LastEventAchievementRewardInfo) {
				myEventRewardList.Add (EventReward.createReward (param));
			}
		}

		/// <summary>
		/// ミッションリザルト後のイベント情報反映
		/// </summary>
		/// <param name="response">Response.</param>
		public void applyEventInfo(UploadMissionResultResponse response){
			// Works as an upsert by EventId: the old entry for this event is removed and the new
			// one is appended at the end, so list order can change after each mission.
			myUserEventInfoList.RemoveAll (x => x.EventId == response.UserEventInfo.EventId);
			myUserEventInfoList.Add (UserEventInfo.createUserEventInfo (response.UserEventInfo));
		}

		/// <summary>
		/// 「評価にチャレンジ」をクリックした際に反映される処理
		/// </summary>
		/// <param name="response">Response.</param>
		public void receiveReviewReward(SendReviewIntentionResponse response){
			// Replaces the whole gift list with a new list sorted newest first, as login does.
			myUserGiftList = response.Gift.Select(x => UserGift.createUserGift(x)).OrderByDescending (x => x.GetDate).ToList();
		}

		/// <summary>
		/// スタミナ回復時
		/// </summary>
		/// <param name="response">Response.</param>
		public void recoverStamina(RecoverStaminaResponse response){
			// Stamina, normal cat food and limited cat food all come from the response, so
			// whichever food the server used up is reflected here.
			My.Stamina = response.MyData.Stamina;
			My.LastRecoverTime = response.MyData.LastRecoverTime;
			updateCatFood (response.MyData.CatFood);

			LimitedCatFoodInfo = LimitedCatFood.createLimitedCatFood (response.LimitedCatFood);
		}

		/// <summary>
		/// アイテム購入時
		/// </summary>
		/// <param name="response">Response.</param>
		public void buyItemResult(BuyItemResponse response){
			// Only the cat food count is updated from this response.
			updateCatFood (response.CatFood);
		}
			
		/// <summary>
		/// ガチャ時
		/// </summary>
		/// <param name="response">Response.</param>
		public void drawGacha(DrawGachaResponse response){
			// Only the gift list is refreshed from this response.
			myUserGiftList.Clear ();
			foreach(var element in response.Gift){
				myUserGiftList.Add(UserGift.createUserGift (element));
			}
		}

		/// <summary>
		/// 解放済みステージ一覧の取得
		/// </summary>
		/// <returns>The active released stages async.</returns>
		public IObservable<IReadOnlyReactiveCollection<UserStageInfo>> onActiveReleasedStagesAsync(){
			// Delegates to StageSelector and does not read the ReleasedStages field.
			return StageSelector.onActiveReleasedStagesAsync ();
		}

		/// <summary>
		/// ステージ選択時
		/// </summary>
		/// <returns>The select stage as observable.</returns>
		public IObservable<UserStageInfo> onSelectStageAsObservable(){
			// Reduces each selection-change event to its Selection value.
			return StageSelector.onChangeSelectionAsObservable ().Select (x => x.Selection);
		}

		/// <summary>
		/// プレイボタンを押した時に使用する
		/// </summary>
		/// <param name="selectedMusicId">Selected music identifier.</param>
		/// <param name="difficulity">Difficulity.</param>
		/// <param name="recoverStaminaHandler">Recover stamina handler.</param>
		/// <param name="buyCatFoodHandler">Buy cat food handler.</param>
		/// <param name="playMusic">Play music.</param>
		public void requestStartMusic(string selectedMusicId, MusicScore.Difficulity difficulity, MessageBox.EventHandler recoverStaminaHandler, MessageBox.EventHandler buyCatFoodHandler, Action playMusic){
			// 現在の難易度を保存
			UniqueComponent<gv>.Instance.CurrentMusicDifficulity = difficulity;

			// 現在のミッションIDを保存
			UniqueComponent<gv>.Instance.CurrentMusicId = selectedMusicId;

			// 選択した難易度の必要スタミナを求める
			var playableMissionParam = UniqueComponent<gv>.Instance.UserPlayableMission.Where(x => (x.MissionId == selectedMusicId && x.Difficulty == (int)difficulity)).FirstOrDefault();

			// The recovery prompt needs stamina below NeedStamina plus at least one food source,
			// normal or limited. The lookup above must find a mission with this id and difficulty,
			// because NeedStamina is read from it, and LimitedCatFoodInfo must be set. Example:
			// Stamina 3, NeedStamina 5, limited Count 2 and cat food 0 opens the recovery prompt.
			if ((UniqueComponent<gv>.Instance.My.Stamina < playableMissionParam.NeedStamina && UniqueComponent<gv>.Instance.My.UserCatFood > 0) ||
				(UniqueComponent<gv>.Instance.My.Stamina < playableMissionParam.NeedStamina && UniqueComponent<gv>.Instance.LimitedCatFoodInfo.Count > 0))
			{
				// Limited food is named and counted whenever its Count is at least 1, even if
				// normal food is also held. In the example the message shows the limited food
				// dropping from 2 to 1; with Count 0 and cat food 4 it names normal food and shows
				// 3.
				var catFoodName = UniqueComponent<gv>.Instance.LimitedCatFoodInfo.Count >= 1 ? "限定きゃっとふ〜ど" : "きゃっとふ〜ど";
				var remainingFood = UniqueComponent<gv>.Instance.LimitedCatFoodInfo.Count >= 1 ? UniqueComponent<gv>.Instance.LimitedCatFoodInfo.Count - 1 : UniqueComponent<gv>.Instance.My.UserCatFood - 1;
				UniqueComponent<MessageBox>.Instance.yesNo("スタミナ不足", "スタミナが不足してるよ。\n"+catFoodName+"で回復する？\n\n"+
					"回復すると"+catFoodName+"が\n<color=yellow>"+remainingFood+ "</color>こになるよ",
					recoverStaminaHandler);
			}
			else if (UniqueComponent<gv>.Instance.My.Stamina < playableMissionParam.NeedStamina && UniqueComponent<gv>.Instance.My.UserCatFood == 0) {
				// Reached when stamina is short, no limited food is held and cat food is exactly
				// 0; it offers a purchase through buyCatFoodHandler.
				UniqueComponent<MessageBox>.Instance.yesNo("スタミナ不足", "スタミナが不足してるよ。\nきゃっとふ〜どを購入する？", buyCatFoodHandler);
			}
			else{
				// Reached when stamina is at least NeedStamina, or in any case the two branches
				// above do not cover.
				playMusic ();
			}
		}

		/// <summary>
		/// An ad shows only when neither the today key nor the after-login key exists.
		/// updateShowCommercialKey writes those keys, and updateLoginCommercialKey removes the
		/// after-login one.
		/// </summary>
		public bool isDisplayCommercial(string commercialId){
			return !PlayerPrefs.HasKey (getIsNotDisplayCommercialTodayKey(commercialId)) && 
				!PlayerPrefs.HasKey (getIsDisplayCommercialAfterLoginKey (commercialId));
		}

		string getIsNotDisplayCommercialTodayKey(string commercialId){
			// The key embeds Now in the current culture's short date pattern, so it changes with
			// each day of server time and an earlier day's key stops matching.
			return "IsNotDisplayCommercialToday_"+ Now.ToString("d") + "_" + commercialId;
		}

		string getIsDisplayCommercialAfterLoginKey(string commercialId){
			return "IsDisplayCommercialAfterLogin_" + commercialId;
		}

		/// <summary>
		/// ログイン後の広告を有効にする
		/// </summary>
		/// <param name="commercialId">Commercial identifier.</param>
		public void updateLoginCommercialKey(string commercialId){
			// Deleting the after-login key makes the ad eligible again, unless the today key for
			// the current date is still set.
			var key = getIsDisplayCommercialAfterLoginKey (commercialId);
			if (PlayerPrefs.HasKey (key)) {
				PlayerPrefs.DeleteKey (key);
			}
		}

		/// <summary>
		/// Reads CommercialList, which only login fills, so this must run after login.
		/// </summary>
		public void updateLoginCommercialKeyAll(){
			foreach (var commercial in UniqueComponent<gv>.Instance.CommercialList) {
				UniqueComponent<gv>.Instance.updateLoginCommercialKey (commercial.Id);
			}
		}

		/// <summary>
		/// 広告情報更新
		/// </summary>
		public void updateShowCommercialKey(string commercialId, bool isNotDisplayToday){
			// The after-login key hides the ad until updateLoginCommercialKey removes it. The
			// today key, when requested, also hides it for the rest of that day by Now.
			PlayerPrefs.SetString (getIsDisplayCommercialAfterLoginKey (commercialId), "1");
			if (isNotDisplayToday) {
				PlayerPrefs.SetString (getIsNotDisplayCommercialTodayKey (commercialId), "1");
			}
		}

		public bool IsParticipateRmc{get;set;}

		/// <summary>
		/// ミッションごとにスコアデータを返すようにする
		/// </summary>
		public void setEnableSendScoreToRoundoneEveryMission(string eventId){
			// Stores the flag per event id as "1". The disable method writes "0" instead of
			// deleting the key.
			PlayerPrefs.SetString ("SendScoreToRoundoneEveryMission_" + eventId, "1");
		}

		public void setDisableSendScoreToRoundoneEveryMission(string eventId){
			PlayerPrefs.SetString ("SendScoreToRoundoneEveryMission_" + eventId, "0");
		}

		public bool isEnableSendToRoundoneEveryMission(string eventId){
			// True only when the key exists and holds "1"; a missing key or "0" gives false.
			return (PlayerPrefs.HasKey ("SendScoreToRoundoneEveryMission_" + eventId)) && (PlayerPrefs.GetString ("SendScoreToRoundoneEveryMission_" + eventId)) == "1";
		}

		public string getUrlScheme(){
			// Calls a static Java method through Unity's AndroidJavaClass. The using declaration
			// disposes the class handle when the method returns.
			using var activity = new AndroidJavaClass ("com.ccs.url_scheme.UrlSchemeActivity");
			var ret = activity.CallStatic<string> ("getUrlScheme");

			// A null from Java becomes an empty string, so callers only need to check for empty.
			return ret == null ? string.Empty : ret;
		}

		public void deleteUrlScheme(){
			// Calls the matching static Java method to clear the stored scheme, disposing the
			// handle at method end.
			using var activity = new AndroidJavaClass ("com.ccs.url_scheme.UrlSchemeActivity");
			activity.CallStatic ("deleteUrlScheme");
		}
	}
}
