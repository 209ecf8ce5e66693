/*
 * Drives the stage-selection panel. Start builds three reactive dictionaries keyed by stage id
 * from each list of released stages that the gv instance emits: cat info lists, rare cat info and
 * stage info. Each stage selection waits until all three dictionaries hold a value, and then
 * onChangeStage fills in the name, the New marker, the beat level, the gauge and the cat nodes. A
 * separate stream shows a countdown for stages outside the Normal category. The back button stays
 * non-interactable from Start until the released stages first arrive, and every subscription is
 * tied to this component through AddTo.
 */
using System;
using System.Linq;
using System.Collections.Generic;
using UnityEngine;
using UnityEngine.UI;
using UniRx;
using Velrono.Unity;
using Velrono.Unity.Utils;
using Zalriro.Helper;

namespace Zalriro
{
    public class StageSelect : UniqueComponent<StageSelect>
    {
        /// <summary>
        /// Beat levels below this show their number, and a level of 9 or more shows MAX instead.
        /// </summary>
        const int Max_Beat_Level = 9;

        [SerializeField] GameObject New;
        [SerializeField] GameObject LimitTimeParent;
        [SerializeField] Text LimitTimeText;
        [SerializeField] Text StageName;
        [SerializeField] Text BeatLevel;
        [SerializeField] Text BeatGaugeText;
        [SerializeField] Slider BeatGauge;
        [SerializeField] DictionaryCatNode[] EncounterableCats;
        [SerializeField] DictionaryCatNode RareCat;
        [SerializeField] Button BackButton;

        /// <summary>
        /// Index into the gv instance's ReleasedStages equal to the Normal-category count minus
        /// one; onChangeStage compares the entry at that index with the selected stage to decide
        /// the New marker.
        /// </summary>
        int NewStageIndex { get; set; }
        /// <summary>
        /// Each of these three dictionaries is keyed by stage id and rebuilt whenever the
        /// released-stage list is emitted, and it holds no value until its first load finishes.
        /// </summary>
        ReadOnlyReactiveProperty<Dictionary<string, List<CatInfo>>> EncounterableCatInfos { get; set; }
        ReadOnlyReactiveProperty<Dictionary<string, CatInfo>> EncounterableRareCatInfos { get; set; }
        ReadOnlyReactiveProperty<Dictionary<string, StageInfo>> StageInfos { get; set; }

        void changeActivateInteractable(bool isActive)
        {
            BackButton.interactable = isActive;
        }

        void changeSelectStageIndex(int diff)
        {
            UniqueComponent<gv>.Instance.StageSelector.add(diff);
        }

        void onReleasedStagesInitialized(IReadOnlyReactiveCollection<UserStageInfo> releasedStages)
        {
            // Example: released stages Normal, Normal, another category, Normal give a count of 3
            // and an index of 2.
            NewStageIndex = releasedStages.Where(x => x.Category == UserStageInfo.StageCategory.Normal).Count() - 1;

            // Re-enables the back button that Start disabled, once the released stages are known.
            changeActivateInteractable(true);
        }

        void onChangeStage(UserStageInfo stageInfo)
        {
            // StageInfos must already hold this stage id; selections reach this method only after
            // completeLoadAsync has emitted, so the dictionary is loaded first.
            StageName.text = StageInfos.Value[stageInfo.StageId].Name;

            bool isNew = (UniqueComponent<gv>.Instance.ReleasedStages[NewStageIndex].StageId == stageInfo.StageId);
            New.SetActive(isNew);

            // The countdown area is shown for every category other than Normal, matching the
            // filter on the limit-time stream in Start.
            LimitTimeParent.SetActive(stageInfo.Category != UserStageInfo.StageCategory.Normal);
            // Example: BeatLevel 8 shows "び〜とレベル 8", while 9 or higher shows "び〜とレベル MAX".
            if (Max_Beat_Level > stageInfo.BeatLevel)
            {
                BeatLevel.text = string.Format("び〜とレベル {0}", stageInfo.BeatLevel);
            }
            else
            {
                BeatLevel.text = "び〜とレベル MAX";
            }
            // The cast to float keeps the division fractional, so 30 of 120 gives 0.25.
            BeatGauge.value = (float)stageInfo.CurrentBeatGauge / stageInfo.MaxBeatGauge;

            int stageCatInfoCount = EncounterableCatInfos.Value[stageInfo.StageId].Count;
            // Nodes are filled in order from the stage's cat list: with 5 nodes and 3 cats, nodes
            // 0 to 2 are shown and initialized by cat id, and nodes 3 and 4 are hidden. Cats past
            // the node count are not displayed.
            for (int i = 0; i < EncounterableCats.Length; i++)
            {
                if (i < stageCatInfoCount)
                {
                    EncounterableCats[i].gameObject.SetActive(true);
                    EncounterableCats[i].initializeForStageSelect(EncounterableCatInfos.Value[stageInfo.StageId][i].Id);
                }
                else
                {
                    EncounterableCats[i].gameObject.SetActive(false);
                }
            }
            // The rare cat node is initialized from the selected stage's own RareCatId, whatever
            // the length of the cat list.
            RareCat.initializeForStageSelect(stageInfo.RareCatId);
        }

        /// <summary>
        /// ローディングに必要な情報のロード。全て完了するまで遷移を行われないようにする。
        /// </summary>
        /// <returns></returns>
        IObservable<Unit[]> completeLoadAsync()
        {
            // Take(1) makes each property complete after its first dictionary, so WhenAll emits a
            // single array once all three dictionaries exist and then completes.
            return
                Observable.WhenAll(
                    // 登場拾得ネコアセット辞書
                    EncounterableCatInfos.Take(1).AsUnitObservable(),

                    // 超レアネコアセット辞書
                    EncounterableRareCatInfos.Take(1).AsUnitObservable(),

                    // ステージ情報と演奏楽曲情報の辞書
                    StageInfos.Take(1).AsUnitObservable()
                    );
        }

        /// <summary>
        /// For each released-stage list, the first pipeline loads every stage's encounterable cats
        /// with CatInfoLoader, the second loads each stage's rare cat, and the third loads stage
        /// info with StageLoader. WhenAll waits for every load, ToDictionary keys the results by
        /// stage id and throws on a duplicate key, and TakeUntilDestroy ends the stream with this
        /// object. Selections then pass through ProcessWaiting on completeLoadAsync before reaching
        /// onChangeStage.
        /// </summary>
        void Start()
        {
            // Disabled first so the menu cannot be left before onReleasedStagesInitialized runs.
            this.changeActivateInteractable(false);

            /// 拾得ネコリスト
            /// 解放済みのステージのみ対象
            this.EncounterableCatInfos =
                UniqueComponent<gv>.Instance
                    .onActiveReleasedStagesAsync()
                        .SelectMany(releasedStages =>
                            Observable.WhenAll(
                                releasedStages
                                    .Select(x =>
                                        Observable.WhenAll(
                                            x.EncounterableCatIds
                                                .Select(catId => CatInfoLoader.load(catId)))
                                            .Select(assets => new { StageId = x.StageId, assets = assets })))
                        .Select(catInfos =>
                            catInfos
                                .ToDictionary(
                                    x => x.StageId,
                                    x => x.assets.ToList())))
                        .TakeUntilDestroy(this)
                .ToReadOnlyReactiveProperty()
                    .AddTo(this);

            /// 超レアネコリスト
            /// 解放済みのステージのみ対象
            this.EncounterableRareCatInfos =
                UniqueComponent<gv>.Instance
                    .onActiveReleasedStagesAsync()
                        .SelectMany(releasedStages =>
                            Observable.WhenAll(
                                releasedStages
                                    .Select(x =>
                                        CatInfoLoader.load(x.RareCatId)
                                            .Select(asset => new { StageId = x.StageId, asset = asset })))
                        .Select(rareCatInfos =>
                            rareCatInfos
                                .ToDictionary(
                                    x => x.StageId,
                                    x => x.asset)))
                        .TakeUntilDestroy(this)
                .ToReadOnlyReactiveProperty()
                    .AddTo(this);

            /// ステージ情報
            /// 解放済みのステージのみ対象
            this.StageInfos =
                UniqueComponent<gv>.Instance
                    .onActiveReleasedStagesAsync()
                        .SelectMany(releasedStages =>
                            Observable.WhenAll(
                                releasedStages
                                    .Select(x =>
                                        StageLoader.loadInfo(x.StageId)))
                        .Select(stageInfos =>
                            stageInfos
                                .ToDictionary(
                                    x => x.Id,
                                    x => x)))
                        .TakeUntilDestroy(this)
                .ToReadOnlyReactiveProperty()
                    .AddTo(this);

            /// ステージ変更情報
            UniqueComponent<gv>.Instance
                .onActiveReleasedStagesAsync()
                    .Subscribe(onReleasedStagesInitialized)
                        .AddTo(this);

            /// ステージが変更された
            UniqueComponent<gv>.Instance
                .onSelectStageAsObservable()
                    .ProcessWaiting(x =>
                        completeLoadAsync()
                            .Select(_ => x))
                    .Subscribe(onChangeStage)
                        .AddTo(this);

            // For stages outside the Normal category, ObserveEveryValueChanged rechecks the whole
            // seconds left until LimitTime each frame and emits only when that number changes.
            // TakeUntil on the selection stream, after Skip(1) drops its first value, lets a later
            // selection end this countdown, so the latest stage drives LimitTimeText.
            UniqueComponent<gv>.Instance
                .onSelectStageAsObservable()
                .Where(x => x.Category != UserStageInfo.StageCategory.Normal)
                .SelectMany(x =>
                    gameObject.ObserveEveryValueChanged(_ => (int)(x.LimitTime - UniqueComponent<gv>.Instance.Now).TotalSeconds)
                        .Select(diffSeconds =>
                        {
                            int days = 0;
                            int hours = 0;
                            int minutes = 0;
                            int seconds = 0;

                            // Zero or negative remaining time leaves every part at zero, which
                            // renders as 00:00:00.
                            if (diffSeconds > 0)
                            {
                                // Example: 90061 seconds gives 1 day, and only the day is shown;
                                // 3725 seconds gives 0 days, 1 hour, 2 minutes and 5 seconds.
                                days = (diffSeconds / 86400);
                                diffSeconds %= 86400;

                                hours = diffSeconds / 3600;
                                diffSeconds %= 3600;

                                minutes = diffSeconds / 60;
                                seconds = diffSeconds % 60;
                            }

                            // When any whole day is left, only the day count is shown; otherwise
                            // hours, minutes and seconds are shown with two digits each, for
                            // example 01:02:05.
                            return days == 0 ? String.Format("のこり\n{0:D2}:{1:D2}:{2:D2}", hours, minutes, seconds) :
                                               String.Format("のこり\n{0}日", days);
                        })
                        .TakeUntil(UniqueComponent<gv>.Instance
                                   .onSelectStageAsObservable().Skip(1)
                            )
                    )
                .SubscribeToText(LimitTimeText)
                .AddTo(this);

            // The slider value is a fraction from 0 to 1, so 0.25 is written as 25.00%.
            this.BeatGauge.OnValueChangedAsObservable()
                .Select(x => String.Format("{0:0.00}%", x * 100))
                .SubscribeToText(BeatGaugeText)
                .AddTo(this);

            // A click plays the Cancel sound and pops the active menu.
            this.BackButton
                .onClickAndSoundPlayAsObservable("Cancel")
                .Subscribe(_ => UniqueComponent<MenuController>.Instance.popActiveMenu())
                .AddTo(this);
        }
    }
}
