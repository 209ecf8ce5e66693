/*
 * Runs the main menu screen. It connects the navigation buttons to MenuController and keeps the
 * stage name, beat level, gauge, cat slots, background and remaining-time text in step with the
 * selected stage. Start builds three lookup properties keyed by stage id (stage info,
 * encounterable cats, rare cats) from gv's released-stage stream. A new selection waits until all
 * three have a value and then reaches onChangeStage, which reads them by id. One frame after
 * Start, a pending invite reward screen opens, then ranking, commercial and review popups run in
 * sequence.
 */
using System;
using UnityEngine;
using UnityEngine.UI;
using UniRx;
using System.Collections.Generic;
using System.Linq;
using Velrono;
using Velrono.Unity;
using Velrono.Unity.Utils;
using Zalriro.Helper;

namespace Zalriro
{
    /// <summary>
    /// Subscriptions made in Start are bound to this component with AddTo or TakeUntilDestroy, so
    /// they end when it is destroyed.
    /// </summary>
    public class MainMenu : Velrono.Unity.MyMonoBehaviour
    {
        /// <summary>
        /// A Normal stage whose beat level is at or above this shows MAX instead of a number; event
        /// stages always show the number.
        /// </summary>
        private const int Max_Beat_Level = 9;
        /// <summary>
        /// The ranking popup needs Rank strictly greater than this, so any value of -1 or below
        /// skips it.
        /// </summary>
        private const int Ranking_Not_Play = -1;

        /// <summary>
        /// Indexes into EventBannerList: slot 0 is used while the event runs and slot 1 between
        /// EndDate and EndViewDate, so the list needs at least two sprites.
        /// </summary>
        private const int Event_Start_Index = 0;
        private const int Event_End_Index = 1;

        /// <summary>
        /// The pick-up ticket button stays visible only while no released stage has reached this
        /// beat level.
        /// </summary>
        private const int Display_Ticket_Level = 5;

        [SerializeField]
        private GameObject LimitTimeParent;
        [SerializeField]
        private Text LimitTimeText;
        [SerializeField]
        private Text BeatLevel;
        [SerializeField]
        private Text BeatGaugeText;
        [SerializeField]
        private Slider BeatGauge;
        /// <summary>
        /// One node per slot; slots beyond the stage's encounterable cat count show the secret
        /// state.
        /// </summary>
        [SerializeField]
        private DictionaryCatNode[] EncounterableCats;
        [SerializeField]
        private Button DictionaryButton;
        [SerializeField]
        private Button MusicSelectButton;
        [SerializeField]
        private Button OptionsButton;
        [SerializeField]
        private Button GiftButton;
        [SerializeField]
        private Button EventBannerButton;
        [SerializeField]
        private Image EventBanner;
        [SerializeField]
        private Sprite[] EventBannerList;
        [SerializeField]
        private Button ShopSelectButton;
        [SerializeField]
        private Button LeftButton;
        [SerializeField]
        private Button RightButton;
        [SerializeField]
        private Text StageName;
        [SerializeField]
        private Image Background;
        [SerializeField]
        private MenuCatController MenuCatControllerScript;
        [SerializeField]
        private Button PickUpTikect;
        [SerializeField]
        private DictionaryCatNode RareCat;

        /// <summary>
        /// Index of the last released Normal stage; for example, three Normal stages give 2 and
        /// none gives -1.
        /// </summary>
        private int NewStageIndex { get; set; }

        /// <summary>
        /// Each lookup is keyed by stage id and has no loaded value until its stream first emits,
        /// which is why selection handling waits on completeLoadAsync.
        /// </summary>
        private ReadOnlyReactiveProperty<Dictionary<string, StageInfo>> StageInfos { get; set; }
        private ReadOnlyReactiveProperty<Dictionary<string, List<CatInfo>>> EncounterableCatInfos { get; set; }
        private ReadOnlyReactiveProperty<Dictionary<string, CatInfo>> EncounterableRareCatInfos { get; set; }

        private void changeActivateInteractable(bool isActive)
        {
        }

        private void changeSelectStageIndex(int diff)
        {
            // diff is -1 or +1 from the arrow buttons and 0 from OnEnable; StageSelector decides
            // how the index moves.
            UniqueComponent<gv>.Instance.StageSelector.add(diff);
        }

        private void onReleasedStagesInitialized(IReadOnlyReactiveCollection<UserStageInfo> releasedStages)
        {
            // Only Normal stages are counted, so event stages never raise the index.
            this.NewStageIndex = releasedStages.Where(x => x.Category == UserStageInfo.StageCategory.Normal).Count() - 1;

            changeActivateInteractable(true);
        }

        private void onChangeStage(UserStageInfo stageInfo)
        {
            // The current cats are asked to leave before the new stage's cats are requested.
            MenuCatControllerScript.requestCatLeave();
            MenuCatControllerScript.requestShowStageCats();
            
            // The dictionary indexer throws KeyNotFoundException for a stage id that StageInfos
            // lacks, so this relies on the loaded set covering every selectable stage.
            this.StageName.text = StageInfos.Value[stageInfo.StageId].Name;
            // The time-limit panel shows for any non-Normal stage; its text comes from the
            // countdown stream set up in Start.
            this.LimitTimeParent.SetActive(stageInfo.Category != UserStageInfo.StageCategory.Normal);
            
            if(stageInfo.Category == UserStageInfo.StageCategory.Event || stageInfo.BeatLevel < Max_Beat_Level)
            {
                this.BeatLevel.text = string.Format("び〜とレベル {0}", stageInfo.BeatLevel);
            }
            else
            {
                this.BeatLevel.text = "び〜とレベル MAX";
            }
            // The cast makes this float division; with integer division any partial gauge would be
            // 0. For example, 30 of 120 gives 0.25, which the BeatGauge handler shows as 25.00%.
            this.BeatGauge.value = (float)stageInfo.CurrentBeatGauge / stageInfo.MaxBeatGauge;

            // For example, with 5 slots and 3 encounterable cats, slots 0 to 2 show those cats and
            // slots 3 and 4 are secret; cats beyond the slot count are not shown.
            int encounterableCount = EncounterableCatInfos.Value[stageInfo.StageId].Count;
            for (int ii = 0; ii < EncounterableCats.Length; ++ii)
            {
				// Every slot is made active on each stage change, whether it then shows a cat or
				// the secret state.
				EncounterableCats[ii].gameObject.SetActive(true);

                if (ii < encounterableCount)
                {
                    EncounterableCats[ii].initializeForStageSelect(EncounterableCatInfos.Value[stageInfo.StageId][ii].Id);
                }
                else
                {
                    EncounterableCats[ii].initializeSecret();
                }
            }
            // The rare cat is set from the stage's RareCatId directly rather than from
            // EncounterableRareCatInfos.
            RareCat.initializeForStageSelect(stageInfo.RareCatId);
        }

        private IObservable<Unit[]> completeLoadAsync()
        {
            // Take(1) completes each property after its first or current value, so WhenAll can
            // emit once all three have loaded.
            return Observable.WhenAll(
                EncounterableCatInfos.Take(1).AsUnitObservable(),
                EncounterableRareCatInfos.Take(1).AsUnitObservable(),
                StageInfos.Take(1).AsUnitObservable()
                );
        }

        private void changeBannerState()
        {
            // Only the first event whose isNowEvent is true is considered.
            var eventInfo = UniqueComponent<gv>.Instance.EventInfoList.FirstOrDefault(x => x.isNowEvent());

            if (eventInfo != null)
            {
                // The comparisons are strict, so at exactly StartDate, EndDate or EndViewDate
                // neither branch runs. The sprite then stays as it was, while the button is still
                // shown.
                if (eventInfo.StartDate < UniqueComponent<gv>.Instance.Now && UniqueComponent<gv>.Instance.Now < eventInfo.EndDate)
                {
                    EventBanner.sprite = EventBannerList[Event_Start_Index];
                }
                else if (eventInfo.EndDate < UniqueComponent<gv>.Instance.Now && UniqueComponent<gv>.Instance.Now < eventInfo.EndViewDate)
                {
                    EventBanner.sprite = EventBannerList[Event_End_Index];
                }
            }

            EventBannerButton.gameObject.SetActive(eventInfo != null);
        }

        private IObservable<Unit> showCommercialAsync()
        {
            // Only the first commercial is considered; if it is not due for display, no other
            // commercial is tried.
            if (UniqueComponent<gv>.Instance.IsTutorialEnd() && UniqueComponent<gv>.Instance.CommercialList.Count() > 0)
            {
                var commercial = UniqueComponent<gv>.Instance.CommercialList.FirstOrDefault();

                if (commercial != null && UniqueComponent<gv>.Instance.isDisplayCommercial(commercial.Id))
                {
                    // The commercial is marked as shown only when the confirm dialog emits.
                    return UniqueComponent<MessageBox>.Instance.ConfirmAsObservable(commercial.Title, commercial.Description)
                        .Do(x => UniqueComponent<gv>.Instance.updateShowCommercialKey(commercial.Id, true));
                }

                return Observable.ReturnUnit();
            }

            return Observable.ReturnUnit();
        }

        private IObservable<Unit> showReviewPopupAsync()
        {	
			// Skipped when IsExam is set or My.IsShowReviewPopup is false.
			if(!UniqueComponent<gv>.Instance.IsExam && UniqueComponent<gv>.Instance.My.IsShowReviewPopup)
			{
                return UniqueComponent<MessageBox>.Instance.YesNoAsObservable("レビューキャンペーン", "ねこび〜と♪のレビューを書いて\nプレミアムまたたび50個をもらっちゃおう\nねこを大量にあつめる大チャンス！\n\n下のボタンから行けるストア画面で\nレビューを書くとまたたびがもらえるよ\nギフトをチェックしてみてね\n\n※既にレビュー済みのかたは\nお手数だけどもう一度書いてみてね")
                    .ProcessWaiting(selected =>
                    {
                        // The store page opens on Yes before the server is told the choice; that
                        // call is delayed one frame by Alarm.nextFrame.
                        if (selected == MessageBox.Selected.Yes)
                        {
                            Application.OpenURL(GameConfig.Review_Url);
                        }

                        return Alarm.nextFrame()
                            .SelectMany(_ =>
                            {
                                // The server response is paired with the choice so the next step
                                // can both apply the reward and decide on the thank-you dialog.
                                return WebAPI.sendReviewIntention(selected == MessageBox.Selected.Yes)
                                    .Select(response => new { response = response, selected = selected });
                            });
                    })
                    .SelectMany(x =>
                    {
                        // The response is applied for either answer; only Yes adds the thank-you
                        // dialog.
                        UniqueComponent<gv>.Instance.receiveReviewReward(x.response);

                        if (x.selected == MessageBox.Selected.Yes)
                        {
                            return UniqueComponent<MessageBox>.Instance.ConfirmAsObservable("レビューキャンペーン", "レビューを書いてくれたお礼を送ったよ\nギフトをチェックしてね");
                        }

                        return Observable.ReturnUnit();
                    });
			}

              return Observable.ReturnUnit();
        }

        void OnEnable()
        {
            // Runs on every enable, so the banner follows the current time rather than the time of
            // the first load.
            changeBannerState();
            changeSelectStageIndex(0);
        }

        void Start()
        {
            // Starts on the newest Normal stage, using the same count-minus-one rule as
            // onReleasedStagesInitialized.
            int newStageIndex = UniqueComponent<gv>.Instance.ReleasedStages.Where(x => x.Category == UserStageInfo.StageCategory.Normal).Count() - 1;
            UniqueComponent<gv>.Instance.StageSelector.set(newStageIndex);
            UniqueComponent<gv>.Instance.StageSelector.SelectStageBackground.Subscribe(x =>
            {
                this.Background.sprite = x;
            }).AddTo(this);

            // Each button plays its sound name and hands navigation to MenuController; the arrow
            // buttons use a different sound from the rest.
            DictionaryButton.onClickAndSoundPlayAsObservable("Button")
                .Subscribe(_ =>
                {
                    UniqueComponent<MenuController>.Instance.toDictionary();
                })
                .AddTo(this);

            MusicSelectButton.onClickAndSoundPlayAsObservable("Button")
                 .Subscribe(_ =>
                 {
                     UniqueComponent<MenuController>.Instance.toMusicSelect();
                 })
                 .AddTo(this);

            OptionsButton.onClickAndSoundPlayAsObservable("Button")
                .Subscribe(_ =>
                {
                    UniqueComponent<MenuController>.Instance.toOptions();
                })
                .AddTo(this);

            GiftButton.onClickAndSoundPlayAsObservable("Button")
                .Subscribe(_ =>
                {
                    UniqueComponent<MenuController>.Instance.toGift();
                })
                .AddTo(this);

            EventBannerButton.onClickAndSoundPlayAsObservable("Button")
                .Subscribe(_  =>
                {
                    UniqueComponent<MenuController>.Instance.toEvent();
                })
                .AddTo(this);

            ShopSelectButton.onClickAndSoundPlayAsObservable("Button")
                .Subscribe(_  =>
                {
                    UniqueComponent<MenuController>.Instance.openShopSelectPopup();
                })
                .AddTo(this);

            LeftButton.onClickAndSoundPlayAsObservable("Cursor")
                .Subscribe(_ =>
                {
                    changeSelectStageIndex(-1);
                })
                .AddTo(this);

            RightButton.onClickAndSoundPlayAsObservable("Cursor")
                .Subscribe(_ =>
                {
                    changeSelectStageIndex(1);
                })
                .AddTo(this);

            // Stage info for every released stage loads in parallel, and each new released-stage
            // list reloads the whole set; duplicate stage ids would make ToDictionary throw.
            StageInfos =
                 UniqueComponent<gv>.Instance.onActiveReleasedStagesAsync()
                    .SelectMany(releasedStages =>
                    {
                        return Observable.WhenAll(
                            releasedStages.Select(x => StageLoader.loadInfo(x.StageId))
                        );
                    })
                    .Select(stageInfos => stageInfos.ToDictionary(x => x.Id, x => x))
                    .TakeUntilDestroy(this)
                    .ToReadOnlyReactiveProperty();


            // For example, 0.123456 becomes 1234.56, floors to 1234 and shows as 12.34%. Flooring
            // keeps a gauge that is not full from showing 100.00%.
            BeatGauge.OnValueChangedAsObservable()
                .Select(x =>
                {
                    var result = Mathf.Floor(x * 10000f);
                    return (result / 100.0f).ToString("f2") + "%";
                })
                .SubscribeToText(this.BeatGaugeText)
                .AddTo(this);

            // For each stage, all encounterable cat infos load in parallel; WhenAll keeps input
            // order, so each list follows EncounterableCatIds.
            this.EncounterableCatInfos =
                UniqueComponent<gv>.Instance.onActiveReleasedStagesAsync()
                    .SelectMany(releasedStages =>
                    {
                        return Observable.WhenAll(
                            releasedStages.Select(x =>
                            {
                                return Observable.WhenAll(
                                    x.EncounterableCatIds.Select(catId => CatInfoLoader.load(catId))
                                    )
                                    .Select(assets => new { StageId = x.StageId, assets = assets });
                            })
                        );
                    })
                    .Select(catInfos => catInfos.ToDictionary(x => x.StageId, x => x.assets.ToList()))
                    .TakeUntilDestroy(this)
                    .ToReadOnlyReactiveProperty()
                    .AddTo(this);

            // Loads one rare cat info per released stage, keyed by stage id like the other two
            // lookups.
            this.EncounterableRareCatInfos =
                UniqueComponent<gv>.Instance.onActiveReleasedStagesAsync()
                    .SelectMany(releasedStages =>
                    {
                        return Observable.WhenAll(
                            releasedStages.Select(x =>
                            {
                                return CatInfoLoader
                                    .load(x.RareCatId)
                                    .Select(asset => new { StageId = x.StageId, asset = asset });
                            })
                        );
                    })
                    .Select(rareCatInfos => rareCatInfos.ToDictionary(x => x.StageId, x => x.asset))
                    .TakeUntilDestroy(this)
                    .ToReadOnlyReactiveProperty()
                    .AddTo(this);

            // Receives every released-stage list, not only the first, and recomputes NewStageIndex
            // each time.
            UniqueComponent<gv>.Instance.onActiveReleasedStagesAsync()
                .Subscribe(onReleasedStagesInitialized)
                .AddTo(this);

            // Each selection waits for all three lookups to load before onChangeStage indexes them
            // by stage id.
            UniqueComponent<gv>.Instance.onSelectStageAsObservable()
                .ProcessWaiting(x => completeLoadAsync().Select(_ => x))
                .Subscribe(onChangeStage)
                .AddTo(this);

            // ステージ時間切れ判定
            UniqueComponent<gv>.Instance.onSelectStageAsObservable()
                .Where(x => x.Category != UserStageInfo.StageCategory.Normal)
                .SelectMany(x =>
                {
                    // Polls every frame but emits only when the whole-second count changes; the
                    // int cast truncates toward zero.
                    return this.gameObject.ObserveEveryValueChanged(_ => (int)(x.LimitTime - UniqueComponent<gv>.Instance.Now).TotalSeconds)
                        .Select(diffSeconds =>
                        {
                            int day = 0;
                            int hour = 0;
                            int minute = 0;
                            int second = 0;

                            // Zero or negative remaining time leaves every part at 0, so an
                            // expired stage shows 00:00:00.
                            if (diffSeconds > 0)
                            {
                                // For example, 93784 s gives 1 day with 7384 left, then 2 h with
                                // 184 left, then 3 min 4 s. Because day is not zero, only the day
                                // count is shown.
                                day = diffSeconds / (60 * 60 * 24);
                                diffSeconds %= (60 * 60 * 24);

                                hour = diffSeconds / (60 * 60);
                                diffSeconds %= (60 * 60);

                                minute = diffSeconds / 60;
                                second = diffSeconds % 60;
                            }

                            return day == 0 ? string.Format("のこり\n{0:D2}:{1:D2}:{2:D2}", hour, minute, second) : string.Format("のこり\n{0}日", day);
                        })
                        .TakeUntil(UniqueComponent<gv>.Instance.onSelectStageAsObservable().Skip(1))
                        ;
                })
                .SubscribeToText(this.LimitTimeText)
                .AddTo(this);

            // A rank of -1 means the player did not take part; ranks are zero-based, hence the +1
            // in the message.
            // It opens first of the popups below, so that none of them replaces it.
            IObservable<Unit> rankingResult = Observable.ReturnUnit();
            if(UniqueComponent<gv>.Instance.RankingEventResult != null && UniqueComponent<gv>.Instance.RankingEventResult.Rank > Ranking_Not_Play)
            {
                rankingResult = UniqueComponent<MessageBox>.Instance.ConfirmAsObservable("イベントランキング報酬",
                    string.Format("第{0}位にランクインしました。", UniqueComponent<gv>.Instance.RankingEventResult.Rank + 1));
                // Cleared once the dialog is set up, so a later Start does not build it again.
                UniqueComponent<gv>.Instance.RankingEventResult = null;
            }

            // Shown only while every released stage is below Display_Ticket_Level, including when
            // none is released.
            PickUpTikect.gameObject.SetActive(!UniqueComponent<gv>.Instance.ReleasedStages.Any(x => x.BeatLevel >= Display_Ticket_Level));

            PickUpTikect.onClickAndSoundPlayAsObservable("Button")
                .Subscribe(_ =>
                {
                    // Passes the placement name MainMenu to MenuController.
                    UniqueComponent<MenuController>.Instance.startTapjoyPlacement("MainMenu");
                })
                .AddTo(this);

            // The popups below start one frame after Start.
            Alarm.nextFrame()
                .Subscribe(_ =>
                {
                
                    if(UniqueComponent<gv>.Instance.IsTutorialEnd() && UniqueComponent<gv>.Instance.InviteRewardInfoParams != null && UniqueComponent<gv>.Instance.InviteRewardInfoParams.Length > 0)
                    {
                        UniqueComponent<MenuController>.Instance.toInviteReward();
                        // Cleared so the invite reward screen opens only once for these
                        // parameters.
                        UniqueComponent<gv>.Instance.InviteRewardInfoParams = null;
                    }

                    // Ranking, commercial and review popups run in sequence, each built only after
                    // the previous one emits. An error anywhere stops the chain and goes to
                    // ErrorHelper.
                    rankingResult.SelectMany(u => showCommercialAsync())
                        .SelectMany(u => showReviewPopupAsync())
                        .Subscribe(
                            u => {},
                            error => 
                            {
                                ErrorHelper.defaultTitleBackError(error, null);
                            }
                        )
                        .AddTo(this);
                })
                .AddTo(this);       
        }
    }
}
