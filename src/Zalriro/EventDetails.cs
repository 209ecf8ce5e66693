/*
 * Fills the event detail screen from the shared gv state and wires its buttons to menu navigation.
 * Start first runs initEventInfo, which picks the first event whose isNowEvent is true and sets
 * the banner and join-button state through changeEventEndState. It then writes the period, score,
 * next-reward and rank texts, and starts loading the event's music so IsRmc can be set once every
 * load has finished. The click handlers read IsRmc and gv at click time. So the ranking button
 * opens the external URL only after the music loads have completed and found an rmc track; before
 * that it takes the in-game path.
 */
using System;
using System.Collections.Generic;
using System.Linq;
using Velrono.Unity;
using Velrono.Unity.Utils;
using UniRx;
using UnityEngine;
using UnityEngine.UI;
using Velrono.Unity.Extensions;

namespace Zalriro
{
    /// <summary>
    /// イベント詳細画面
    /// </summary>
    public class EventDetails : MyMonoBehaviour
    {
        /// <summary>
        /// イベント期間外ランキング
        /// </summary>
        private const int Not_Event_Ranking = -1;

        /// <summary>
        /// イベント開始インデックス
        /// </summary>
        private const int Event_Start_Index = 0;

        /// <summary>
        /// イベント終了インデックス
        /// </summary>
        private const int Event_End_Index = 1;


        [SerializeField]
        private Button EventRankings;
        [SerializeField]
        private Button RewardDetails;
        [SerializeField]
        private Button RewardPickup;
        [SerializeField]
        private Button HowToPlay;
        [SerializeField]
        private Button ToEventButton;
        [SerializeField]
        private Button BackButton;

        [SerializeField]
        private Text EventLimit;
        [SerializeField]
        private Text PreparedProgram;
        [SerializeField]
        private Text EventScore;
        [SerializeField]
        private Text NextReward;
        [SerializeField]
        private Text NowRanking;

        [SerializeField]
        private Image EventBanner;

        /// <summary>
        /// Indexed by Event_Start_Index and Event_End_Index, so it needs at least two sprites:
        /// entry 0 is shown before the event starts and entry 1 once the end view applies.
        /// </summary>
        [SerializeField]
        private Sprite[] EventBannerList;

        /// <summary>
        /// イベントの楽曲リスト
        /// </summary>
        private List<MusicInfo> EventMusicList { get; set; }

        /// <summary>
        /// rmcの楽曲であるか否か
        /// </summary>
        private bool IsRmc { get; set; }

        // Use this for initialization
        private void Start()
        {
            // An early return inside initEventInfo (no current event) only leaves that method, so
            // every subscription below is still made.
            initEventInfo();

            // ランキング表示
            this.EventRankings
                .onClickAndSoundPlayAsObservable("Button")
                .Subscribe(_ => {                    
                    // IsRmc stays false until all music loads started in initEventInfo have
                    // completed, so a click before then goes to the in-game ranking.
                    if (IsRmc)
                    {
                        Application.OpenURL(GameConfig.Round1_App_URL_Scheme_Name);
                    }
                    else
                    {
                        // The flag is written to the shared gv instance before toRanking runs, so
                        // it is already set when the ranking screen opens.
                        UniqueComponent<gv>.Instance.IsEventRanking = true;
                    
                        UniqueComponent<MenuController>.Instance.toRanking();
                    }
                })
                .AddTo(this);

            // 報酬一覧
            this.RewardDetails
                .onClickAndSoundPlayAsObservable("Button")
                .Subscribe(_ => UniqueComponent<MenuController>.Instance.toRewardDetails())
                .AddTo(this);

            // 報酬明細
            this.RewardPickup
                .onClickAndSoundPlayAsObservable("Button")
                .Subscribe(_ => UniqueComponent<MenuController>.Instance.toRewardPickup())
                .AddTo(this);

            // ルール
            this.HowToPlay
                .onClickAndSoundPlayAsObservable("Button")
                .Subscribe(_ => UniqueComponent<MenuController>.Instance.toHowToPlay())
                .AddTo(this);

            // イベントに参加
            this.ToEventButton
                .onClickAndSoundPlayAsObservable("Button")
                .Subscribe(_ => {
                    // Counts the released stages before the first Event or Guerrilla stage, which
                    // is that stage's index; e.g. categories Normal, Normal, Event give 2. With no
                    // such stage the count equals the list length.
                    int stageIndex = UniqueComponent<gv>.Instance.ReleasedStages
                        .TakeWhile(x => x.Category != UserStageInfo.StageCategory.Event && 
                            x.Category != UserStageInfo.StageCategory.Guerrilla)
                        .Count();

                    UniqueComponent<gv>.Instance.StageSelector.set(stageIndex);
                    UniqueComponent<MenuController>.Instance.toMusicSelect();

                })
                .AddTo(this);

            // 戻る
            this.BackButton
                .onClickAndSoundPlayAsObservable("Cancel")
                .Subscribe(_ => UniqueComponent<MenuController>.Instance.popActiveMenu())
                .AddTo(this);
        }

        /// <summary>
        /// Builds the next-reward text for Achievement events: it takes this event's non-final
        /// rewards sorted by score, picks the next one, then names every reward that shares its
        /// score.
        /// </summary>
        private string getRewardMessage(gv.UserEventInfo userEventInfo, gv.EventInfo nowEventInfo)
        {
            var buf = string.Empty;
            var rewards = UniqueComponent<gv>.Instance.EventRewardList
                .Where(x => x.EventId == nowEventInfo.EventId && !x.Condition.isLastReward())
                .OrderBy(x => x.Condition.getScore())
                .ToList();

            // With BeatLevel 0 the lowest-score reward is taken without checking isAchievement;
            // otherwise it is the first reward that isAchievement rejects for the current level.
            var nextReward = rewards.FirstOrDefault(); 
            if (userEventInfo.BeatLevel != 0)
            {
                nextReward = rewards.FirstOrDefault(info => !info.Condition.isAchievement(userEventInfo.BeatLevel));
            }
                    
            if (nextReward != null)
            {
                // Rewards tied at the next score are shown together; e.g. rewards B and C at that
                // score are joined as B, と, a line break, then C.
                var list = rewards
                    .Where(x => x.Condition.getScore() == nextReward.Condition.getScore())
                    .Select(y => y.Name)
                    .ToArray();
                buf = string.Join("と\n", list);
            }

            // When nothing is left, lists this event's final rewards.
            return nextReward != null ?
                string.Format("つぎのレベルで<color=cyan>{0}</color>をプレゼント！",buf) :
                string.Format("ゲージを最大まで上げると{0}をプレゼント！",
                  string.Join("と\n",
                      UniqueComponent<gv>.Instance.EventRewardList
                          .Where(x => x.EventId == nowEventInfo.EventId && x.Condition.isLastReward())
                          .Select(x => x.Name).ToArray()));
        }

        /// <summary>
        /// Before both the start and end dates it shows the start banner and enables joining.
        /// Otherwise, once isEventEndViewDate is true, it shows the end banner and disables
        /// joining. In any other case the banner and button keep their current state.
        /// </summary>
        private void changeEventEndState(gv.EventInfo nowEventInfo)
        {
            if (UniqueComponent<gv>.Instance.Now < nowEventInfo.StartDate &&
                UniqueComponent<gv>.Instance.Now < nowEventInfo.EndDate)
            {
                this.EventBanner.sprite = EventBannerList[Event_Start_Index];
                this.ToEventButton.interactable = true;
            }
            else if(nowEventInfo.isEventEndViewDate())
            {
                this.EventBanner.sprite = EventBannerList[Event_End_Index];
                this.ToEventButton.interactable = false;
            }
        }

        /// <summary>
        /// リストに指定したMusicInfoを追加する
        /// </summary>
        /// <param name="list">MusicInfoリスト</param>
        /// <param name="id">MusicInfoのId</param>
        /// <returns>MusicInfo読み込みObservable</returns>
        private IObservable<Unit> loadMusicInfoAsObservable(List<MusicInfo> list, string id)
        {
            // Do appends each loaded MusicInfo to the list as a side effect, and the value is then
            // dropped to Unit so callers can wait on many loads with WhenAll. The list order
            // follows the order in which the loads emit.
            return MusicInfoLoader
                .load(id)
                .Do(    // 追加処理
                    a => list.Add(a)
                )
                .AsUnitObservable();
        }

        /// <summary>
        /// 各データを設定
        /// </summary>
        private void initEventInfo()
        {
            // A new list per call, so it holds only the current event's music.
            EventMusicList = new List<MusicInfo>();

            // Every line below dereferences nowEventInfo, so with no event current the screen
            // keeps its prefab's texts.
            gv.EventInfo nowEventInfo = UniqueComponent<gv>.Instance.EventInfoList.FirstOrDefault(info => info.isNowEvent());

            // 現在のイベントの結果表示状態を変更
            if (nowEventInfo != null)
            {
                changeEventEndState(nowEventInfo);
            }
            else
            {
                return;
            }

            // イベント期間
            EventLimit.text = string.Format("<color=lime>期間:</color>{0:00}月{1:00}日 {2:00}:{3:00} 〜 {4:00}月{5:00}日 {6:00}:{7:00}",
                nowEventInfo.StartDate.Month, nowEventInfo.StartDate.Day,
                nowEventInfo.StartDate.Hour, nowEventInfo.StartDate.Minute,
                nowEventInfo.EndDate.Month, nowEventInfo.EndDate.Day,
                nowEventInfo.EndDate.Hour, nowEventInfo.EndDate.Minute);

            // The ids loaded as music here come from EventMissionIds.
            string[] eventMusicIds = nowEventInfo.EventMissionIds;
            // WhenAll emits once after every load has completed; only then is IsRmc set, to true
            // if any loaded track is rmc. AddTo(this) drops the wait if the screen is destroyed
            // first.
            Observable.WhenAll(eventMusicIds.Select(id =>
                loadMusicInfoAsObservable(this.EventMusicList, id)))
                .Subscribe(a => {
                    IsRmc = this.EventMusicList.Any(x => x.IsRmc);
                })
                .AddTo(this);

            // This event's user record; its Score, BeatLevel and Rank feed the texts below.
            gv.UserEventInfo userEvent = UniqueComponent<gv>.Instance.UserEventInfoList
                .FirstOrDefault(info => info.EventId == nowEventInfo.EventId);

            //イベントのスコア
            EventScore.text = nowEventInfo.Type == (int)gv.EventType.Ranking ?
                 "<color=lime>現在のイベントスコア:</color>\n<color=yellow><size=40>" + userEvent.Score + "</size></color>てん" :
                 "<color=lime>現在のび〜とれべる:</color>\n<color=yellow><size=40>" + userEvent.BeatLevel + "</size></color>";

            // The next-reward text appears only for Achievement events and the rank text only for
            // Ranking events, so these two toggles choose which label is visible.
            NextReward.gameObject.SetActive(nowEventInfo.Type == (int)gv.EventType.Achievement);
            if (nowEventInfo.Type == (int)gv.EventType.Achievement)
            {
                NextReward.text = getRewardMessage(userEvent, nowEventInfo);
            }

            NowRanking.gameObject.SetActive(nowEventInfo.Type == (int)gv.EventType.Ranking);
            // Rank is zero-based: Rank 0 shows 1位, and Not_Event_Ranking (-1) shows the
            // not-participating label. The text is written even when the label is hidden.
            NowRanking.text = string.Format("<color=lime>現在の順位:</color>\n<size=40>{0}</size>",
                userEvent.Rank == Not_Event_Ranking ? "みさんか" : (userEvent.Rank + 1) + "位");
        }
    }
}
