/*
 * Runs the result screen after a play. Start copies the owned cats, then either calls showResult
 * or goes straight to retry, the main menu or the food shop, depending on GameModel's NextMode.
 * showResult chains observables so that each step starts only after the previous one emits: the
 * optional lucky chance lottery and rewarded ad, the upload, applying the response, then in order
 * the hiscore, new cat, obtained cat list, bait, beat gauge, stage level up, RMC event score and
 * difficulty unlock steps. BeforeInfo and the UserCats copy hold values read before the response
 * is applied, and later steps compare against them. Back and Retry are wired and the menu buttons
 * are enabled only after the whole chain emits.
 */
using System;
using System.Collections.Generic;
using System.Linq;
using Velrono;
using Velrono.Unity.Utils;
using Velrono.Unity;
using Velrono.Unity.Extensions;
using Zalriro.Helper;
using Zalriro;
using UniRx;
using UniRx.Triggers;
using UnityEngine;
using UnityEngine.UI;

namespace Zalriro {
	public partial class GameResult : MyMonoBehaviour {

		/// <summary>
		/// Indexed by the server's ScoreRank in drawResult, together with RarityFrames and
		/// RaritySymbols, so all three arrays need an entry for every rank the server can return.
		/// </summary>
		[SerializeField]
		GameObject[] RankObjs;
		[SerializeField]
		Text ScoreText;
		[SerializeField]
		Text Sugosugi;
		[SerializeField]
		Text Azayaka;
		[SerializeField]
		Text Bimyou;
		[SerializeField]
		Text Cppai;
		[SerializeField]
		Text MaxComboText;
		[SerializeField]
		Button Back;
		[SerializeField]
		Button Retry;
		[SerializeField]
		UnityEngine.Sprite[] RarityFrames;
		[SerializeField]
		UnityEngine.UI.Image RarityFrame;
		/// <summary>
		/// A null entry for a rank hides the RaritySymbol image for that rank instead of showing an
		/// empty sprite.
		/// </summary>
		[SerializeField]
		UnityEngine.Sprite[] RaritySymbols;
		[SerializeField]
		UnityEngine.UI.Image RaritySymbol;



		/// <summary>
		/// Slots for one page of cats. The page loops index Nodes[0] to Nodes[5] (Page_Cat_Max), so
		/// the list needs at least six entries.
		/// </summary>
		[SerializeField]
		private List<ResultCatNode> Nodes;

		/// <summary>
		/// 獲得ねこリスト画面で使用するボタンが押されたことを判定するSubject
		/// </summary>
		[SerializeField]
		private Button BackButtonToGetCats;

		/// <summary>
		/// 獲得ねこリスト画面
		/// </summary>
		[SerializeField]
		private GameObject GetCatsWindow;


		/// <summary>
		/// 獲得ねこリスト画面で使用する１つ前のページへ移動するボタンが押されたときのSubject
		/// </summary>
		[SerializeField]
		private Button LeftButton;


		/// <summary>
		/// 獲得ねこリスト画面で使用する１つ後のページへ移動するボタンが押されたときのSubject
		/// </summary>
		[SerializeField]
		private Button RightButton;

		/// <summary>
		/// 画面下部のページ番号のラベル
		/// </summary>
		[SerializeField]
		private Text Pagination;

		/// <summary>
		/// 初めて獲得したねこの演出時に表示するエフェクト
		/// </summary>
		[SerializeField]
		private GameObject GetNewCatEffect;

		/// <summary>
		///  初めて獲得したねこの演出ウィンドゥ
		/// </summary>
		[SerializeField]
		private GameObject NewCatWindow;

		/// <summary>
		/// 初めて獲得したねこの演出アニメーション
		/// </summary>
		[SerializeField]
		private Animation NewCatAnimation;

		/// <summary>
		/// 初めて獲得したねこの演出で表示するNewCatイメージ
		/// </summary>
		[SerializeField]
		Image NewCat;

		/// <summary>
		/// 獲得びーと演出ウィンドウ
		/// </summary>
		[SerializeField]
		private GameObject GetBaitWindow;

		/// <summary>
		/// 獲得びーと演出に使用する獲得数
		/// </summary>
		[SerializeField]
		private Text GetBaitsCount;

		/// <summary>
		/// バックグラウンドの画像
		/// </summary>
		[SerializeField]
		private Image Background;


		/// <summary>
		/// ハイスコア更新ウィンドウ
		/// </summary>
		[SerializeField]
		private GameObject HiscoreWindow;

		/// <summary>
		/// 運試しウィンドウ
		/// </summary>
		[SerializeField]
		private GameObject LuckyChanceWindow;

		/// <summary>
		/// 運試しウィンドウの戻るボタン
		/// </summary>
		[SerializeField]
		private Button BackButtonLuckyChance;

		/// <summary>
		/// 運試しウィンドウの挑戦ボタン
		/// </summary>
		[SerializeField]
		private Button PlayLuckyChance;

		/// <summary>
		/// 運試しウィンドウのにゃんこNode表示
		/// </summary>
		[SerializeField]
		private ResultCatNode[] LuckyChanceCats;

		/// <summary>
		/// 9話クリア済後の難度アンロックが発生したときに表示するウィンドウ
		/// </summary>
		[SerializeField]
		private GameObject BeatGaugeUpPopUp;

		/// <summary>
		/// Played and awaited in executeBeatGaugeUpPopupSequence whenever a gauge segment ends
		/// exactly at its max.
		/// </summary>
		[SerializeField]
		private Animator LevelUp;

		[SerializeField]
		private Slider BeatGauge;
		[SerializeField]
		private Text BeatGaugeText;

		/// <summary>
		/// Both executers are started in showResult right after the upload response has been
		/// applied.
		/// </summary>
		[SerializeField]
		private TutorialExecuter ForceTutorialPhase1;
		[SerializeField]
		private TutorialExecuter ForceTutorialPhase2;

		/// <summary>
		/// 図鑑のページ数
		/// </summary>
		private int Pages {
			// Current page of the obtained cat list, starting at 1. showCatsWindow polls it with
			// ObserveEveryValueChanged and redraws the page on every change.
			get;
			set;
		}

		private int DictionaryPages {
			get;
			set;
		}

		/// <summary>
		/// プレイ前のユーザーが所持していたねこ
		/// </summary>
		/// <value>The user cats.</value>
		private Dictionary<string, int> UserCats {
			// Filled in Start with a copy of the owned cats taken before any result is applied.
			// showNewGetCat treats any id missing here as newly obtained.
			get;
			set;
		}

		/// <summary>
		/// 獲得したびーと数
		/// </summary>
		int GetBaitCount { get; set; }

		/// <summary>
		/// 新しいミッションが解放されたか
		/// </summary>
		/// <value><c>true</c> if unlock new mission; otherwise, <c>false</c>.</value>
		private bool UnlockNewMission {
			get;
			set;
		}

		/// <summary>
		/// ハイスコア更新演出で使用されたか
		/// </summary>
		/// <value><c>true</c> if used high score window; otherwise, <c>false</c>.</value>
		private bool IsHiscore {
			get;
			set;
		}


		/// <summary>
		/// プレイ前の状態を示すクラス
		/// </summary>
		private class BeforeInfo {
			/// <summary>
			/// プレイ前の難度制覇を解除
			/// </summary>
			/// <value>The max difficulty.</value>
			public int MaxDifficulty { get; set; }

			/// <summary>
			/// プレイしたミッション
			/// </summary>
			/// <value>The mission.</value>
			public gv.PlayableMission Mission { get; set; }

			/// <summary>
			/// プレイしたステージ
			/// </summary>
			/// <value>The stage.</value>
			public UserStageInfo Stage { get; set; }
		}

		#region Result

		/// <summary>
		/// リザルト画面の描画
		/// </summary>
		/// <param name="result">Result.</param>
		/// <param name="maxRankPoint">Max rank point.</param>
		/// <param name="rank">Rank.</param>
		void drawResult(GameModel.ResultData result, int maxRankPoint, int rank) {
			// Only the object for this rank is activated; objects of other ranks are left as they
			// are. The same rank picks the frame and the symbol sprite.
			RankObjs[rank].SetActive(true);
			RarityFrame.gameObject.SetActive(true);
			RarityFrame.sprite = RarityFrames[rank];
			var sprite = RaritySymbols[rank];
			RaritySymbol.gameObject.SetActive(sprite != null);
			RaritySymbol.sprite = sprite;

			ScoreText.text = result.Score.ToString("<size=56>#,0</size>てん");
			// Counts use the "#,0" format, so 1234 shows as "1,234".
			Sugosugi.text = result.PerfectCount.ToString("#,0");
			Azayaka.text = result.GreatCount.ToString("#,0");
			Bimyou.text = result.GoodCount.ToString("#,0");
			Cppai.text = result.MissCount.ToString("#,0");
			// The composite format groups the combo the same way, so 1500 shows as "1,500" in the
			// larger yellow text.
			MaxComboText.text = string.Format("最大 <size=48><color=yellow>{0:#,0}</color></size> こんぼ", result.MaxCombo);

		}

		/// <summary>
		/// The difficulty indexes a three-entry array, so only 0, 1 and 2 are accepted; any other
		/// value throws IndexOutOfRangeException.
		/// </summary>
		string getDifficultyString(int difficulty) {
			return new [] {
				"い〜じ〜",
				"の〜まる",
				"は〜ど",
			}[difficulty];
		}

		/// <summary>
		/// リザルト画面で難度アンロックの判定をしてダイアログを表示する
		/// </summary>
		/// <returns>The release music info.</returns>
		/// <param name="beforeMaxDifficulty">Before max difficulty.</param>
		IObservable<Unit> showReleaseMusicInfo(int beforeMaxDifficulty) {
			// The current max playable difficulty for the music is compared with the one captured
			// in BeforeInfo before the upload. A difference means a difficulty was unlocked, and
			// the music name is loaded for the dialog. Otherwise the method emits a single Unit at
			// once.
			int difficulty = UniqueComponent<gv>.Instance.getUserPlayableMissionMaxDifficulty(UniqueComponent<gv>.Instance.CurrentMusicId);
			var unlockDifficulty = difficulty != beforeMaxDifficulty;
			if (unlockDifficulty) {
				return MusicInfoLoader.load(UniqueComponent<gv>.Instance.CurrentMusicId).SelectMany(
					(MusicInfo musicInfo) => {
						return UniqueComponent<MessageBox>.Instance.ConfirmAsObservable("難度アンロック", "<color=yellow>" + musicInfo.Name + "</color>\nの\n<color=yellow>" + getDifficultyString(difficulty) + "</color>\nがアンロックされたよ\n\n難度アンロック報酬がギフトからもらえるよ");
					}
				);
			}
			return Observable.ReturnUnit();
		}


		/// <summary>
		/// 運試し抽選を行ってダイアログを表示する
		/// </summary>
		/// <returns>The confirm reward ads observable.</returns>
		/// <param name="occurrenced">If set to <c>true</c> occurrenced.</param>
		IObservable<bool> showConfirmRewardAdsObservable(bool occurrenced) {
			// On a lottery hit the window scales in and waits for a button. Play scales it out and
			// shows a rewarded ad, emitting true only when the ad result is ShowResult.Finished.
			// Back scales it out and emits false. Both subscriptions are tied to this component's
			// lifetime by AddTo. On no hit, false is emitted at once.
			if (occurrenced) {
				return Observable.Create<bool>(
					observer => {
						LuckyChanceWindow.gameObject.SetActive(true);
						LuckyChanceWindow.SetScale(2.0f, 0.0f, 1.0f);
						LuckyChanceWindow.ScaleTo(1.0f, 1.0f, 0.3f, null, true);
						PlayLuckyChance.onClickAndSoundPlayAsObservable("Button").ScaleToAsObservable(LuckyChanceWindow, 2.0f, 0.0f, 0.3f).Subscribe(_=>{
							Zalriro.Helper.UnityAdsHelper.showRewardedAd(
								(result) => {
									observer.OnNext(result == UnityEngine.Advertisements.ShowResult.Finished);
								}
							);
						}).AddTo(this);

						BackButtonLuckyChance.onClickAndSoundPlayAsObservable("Cancel").ScaleToAsObservable(LuckyChanceWindow, 2.0f, 0.0f, 0.3f).Subscribe(_=>{
							observer.OnNext(false);
						}).AddTo(this);
						return Disposable.Create(() => {
						});
					}
				);
			}
			return Observable.Return(false);
		}

		/// <summary>
		/// 獲得びーと演出を発生させる
		/// </summary>
		/// <returns>The get bait count.</returns>
		IObservable<Unit> showGetBaitCount() {
			// The window is shown only when bait was gained, but the tap sound plays in both
			// cases.
			GetBaitWindow.SetActive(GetBaitCount > 0);

			SoundPlayer.playMenuSFX("Tap", loop: false).Play();

			if (GetBaitCount > 0) {
				GetBaitWindow.SetScale(2.0f, 0.0f, 1.0f);
				GetBaitWindow.ScaleTo(1.0f, 1.0f, 0.3f, null, true);
				GetBaitsCount.text = "x" + GetBaitCount;
				// After a 3 second hold the window scales out and is deactivated, then a single
				// Unit is emitted and the stream completes.
				return Observable.Create<Unit>(
					observer => {
						Alarm.timer(3.0f).ScaleToAsObservable(GetBaitWindow, 2.0f, 0.0f, 0.3f).Subscribe((_) => {
							GetBaitWindow.SetActive(false);
							observer.OnNext(Unit.Default);
							observer.OnCompleted();
						}).AddTo(this);
						return Disposable.Create(() => {
						});
					}
				);
			}
			return Observable.ReturnUnit();
		}

		/// <summary>
		/// Cast from response.StageProgressState, so the declaration order fixes the values: None
		/// is 0, LevelUp is 1, Unlock is 2.
		/// </summary>
		enum StageState {
			/// <summary>
			/// ゲージ上がらず
			/// </summary>
			None,
			/// <summary>
			/// レベルアップ
			/// </summary>
			LevelUp,
			/// <summary>
			/// 解放
			/// </summary>
			Unlock,
		}

		/// <summary>
		/// Builds gauge segments as (start, end, max). None gives one segment on the same stage.
		/// LevelUp and Unlock first fill the old gauge to its max, then run from 0 to the new value
		/// against the new max. For example, 80/100 before and 30/120 after gives (80,100,100) then
		/// (0,30,120). Any other state gives an empty array and no animation. First throws if the
		/// stage id is not among ReleasedStages.
		/// </summary>
		Tuple<long, long, long>[] getBeatGaugeBeforeAfterMaxArray(UploadMissionResultResponse response, BeforeInfo before) {
			switch ((StageState)response.StageProgressState) {
			case StageState.None: {
					var afterStage = UniqueComponent<gv>.Instance.ReleasedStages.First(x => x.StageId == before.Stage.StageId);
					return new Tuple<long, long, long>[]{
						new Tuple<long, long, long>(before.Stage.CurrentBeatGauge, afterStage.CurrentBeatGauge, before.Stage.MaxBeatGauge),
					};
				}
			case StageState.LevelUp:
			case StageState.Unlock: {
					var afterStage = UniqueComponent<gv>.Instance.ReleasedStages.First(x => x.StageId == before.Stage.StageId);
					return new Tuple<long, long, long>[]{
						new Tuple<long, long, long>(before.Stage.CurrentBeatGauge, before.Stage.MaxBeatGauge, before.Stage.MaxBeatGauge),
						new Tuple<long, long, long>(0, afterStage.CurrentBeatGauge, afterStage.MaxBeatGauge),
					};
				}
			}
			return new Tuple<long, long, long>[0];
		}

		const float Delay_Of_Next_Animation = 1.0f;

		/// <summary>
		/// Interpolates linearly over Delay_Of_Next_Animation seconds, advancing by Time.deltaTime
		/// each frame and flooring. For example, 80 to 100 at 0.5 s shows 90. The last frame in the
		/// loop can stop short of the end value, so after the loop the exact end value is set,
		/// unless cancellation was requested.
		/// </summary>
		System.Collections.IEnumerator playBeatGaugeUpAnimation(long currentBeatGauge, long afterBeatGauge, long maxBeatGauge, bool isEvent, CancellationToken cancel) {

			float time = 0;

			var diffGauge = afterBeatGauge - currentBeatGauge;
			while (time < Delay_Of_Next_Animation) {
				if (cancel.IsCancellationRequested) {
					yield break;
				}

				updateBeatGauge(currentBeatGauge + (long)Mathf.Floor(diffGauge * (time / Delay_Of_Next_Animation)), maxBeatGauge, isEvent);

				yield return null;

				time += Time.deltaTime;
			}

			if (cancel.IsCancellationRequested) {
				yield break;
			}

			updateBeatGauge(afterBeatGauge, maxBeatGauge, isEvent);
		}


		/// <summary>
		/// Runs the segments in order. Each one animates, then plays the LevelUp animator if it
		/// ended at its max. On cancellation the observer completes without emitting, so nothing
		/// chained after it runs. Only a full run emits one Unit before completing.
		/// </summary>
		System.Collections.IEnumerator executeBeatGaugeUpPopupSequence(IObserver<Unit> observer, Tuple<long, long, long>[] beforeAfterMaxArray, BeforeInfo before, CancellationToken cancel) {

			foreach (var beforeAfterMax in beforeAfterMaxArray) {
				if (cancel.IsCancellationRequested) {
					observer.OnCompleted();
					yield break;
				}

				var current = beforeAfterMax.Item1;
				var after = beforeAfterMax.Item2;
				var max = beforeAfterMax.Item3;

				yield return StartCoroutine(playBeatGaugeUpAnimation(current, after, max, before.Stage.Category == UserStageInfo.StageCategory.Event, cancel));

				if (cancel.IsCancellationRequested) {
					observer.OnCompleted();
					yield break;
				}

				if (after == max) {
					yield return LevelUp.PlayAnimatorAsObservable(true).StartAsCoroutine(cancel);
				}
			}

			if (cancel.IsCancellationRequested) {
				observer.OnCompleted();
				yield break;
			}

			observer.OnNext(Unit.Default);
			observer.OnCompleted();
		}


		/// <summary>
		/// Event stages show raw counts, such as "30/120". Other stages show a percentage with two
		/// decimals, so 30/120 gives "25.00%". The slider gets the same ratio in both cases.
		/// </summary>
		void updateBeatGauge(long current, long max, bool isEvent) {
			if (isEvent) {
				BeatGaugeText.text = string.Format("{0}/{1}", current, max);
				BeatGauge.value = current / (float)max;
			} else {
				var value = current / (float)max;
				BeatGaugeText.text = string.Format("{0:0.00}%", value * 100);
				BeatGauge.value = value;
			}
		}

		/// <summary>
		/// 9話クリア状態で難度アンロックにて発生するの達成度ゲージ表示演出を行う
		/// </summary>
		/// <returns>The beat gauge up pop up.</returns>
		/// <param name="response">Response.</param>
		/// <param name="before">Before.</param>
		IObservable<Unit> showBeatGaugeUpPopUp(UploadMissionResultResponse response, BeforeInfo before) {


			// The popup is reset to its starting scale, shown with the gauge at its before value,
			// and then scaled in. FromCoroutine supplies a token that is cancelled when the
			// subscription is disposed. After the sequence there is a 2 second hold, then the
			// popup scales out and is deactivated.
			BeatGaugeUpPopUp.SetScale(2.0f, 0.0f, 1.0f);
			BeatGaugeUpPopUp.SetActive(true);

			updateBeatGauge(before.Stage.CurrentBeatGauge, before.Stage.MaxBeatGauge, before.Stage.Category == UserStageInfo.StageCategory.Event);

			var beforeAfterMaxArray = getBeatGaugeBeforeAfterMaxArray(response, before);

			return BeatGaugeUpPopUp.ScaleToAsObservable(1.0f, 1.0f, 0.3f).SelectMany(
				_ => {
					return Observable.FromCoroutine<Unit>(
						(observer, cancel) => executeBeatGaugeUpPopupSequence(observer, beforeAfterMaxArray, before, cancel)
					);
				}
			).SelectMany(_ => {
				return Alarm.timer(2.0f);
			}).SelectMany(
				_ => Observable.ReturnUnit()
			).ScaleToAsObservable(BeatGaugeUpPopUp, 2.0f, 0.0f, 0.3f).Do(_ => BeatGaugeUpPopUp.SetActive(false));
		}

		/// <summary>
		/// びーとレベルアップ発生、すて〜じ解放、にゃんこあるばむ更新時のダイアログを表示する
		/// </summary>
		/// <returns>The stage level up popup.</returns>
		/// <param name="response">Response.</param>
		IObservable<Unit> showStageLevelUpPopup(UploadMissionResultResponse response, BeforeInfo before) {
			// Defer delays reading the response and the selected stage until subscription, which
			// happens after the earlier popups have finished. The gift message wording depends on
			// whether the currently selected stage has the same category as the stage captured in
			// BeforeInfo.
			return Observable.Defer(() => {
				string giftMessage = string.Empty;
				if (response.IsResevedGift) {
					giftMessage = UniqueComponent<gv>.Instance.StageSelector.SelectStage.Value.Selection.Category == before.Stage.Category ? "\nレベルアップボーナスが付与されました" : "\n達成度報酬をぎふとへ付与したよ";
				}

				switch ((StageState)response.StageProgressState) {
				case StageState.None:
					return Observable.ReturnUnit();
				case StageState.LevelUp:
					//lvアップ
					return UniqueComponent<MessageBox>.Instance.ConfirmAsObservable("び〜とレベルアップ", "スタミナが全回復しました" + giftMessage);
				case StageState.Unlock:
					return UniqueComponent<MessageBox>.Instance.ConfirmAsObservable("び〜とレベルアップ", "次のすて〜じが開放されました\nスタミナが全回復しました" + giftMessage);
				}

				return Observable.ReturnUnit();
			});
		}


		/// <summary>
		/// ハイスコア更新演出を行う
		/// </summary>
		/// <returns>The hiscore.</returns>
		IObservable<Unit> showHiscore() {
			// With a high score the window stays up for 3 seconds, then is hidden before emitting.
			// Without one, a single Unit is emitted at once.
			if (IsHiscore) {
				HiscoreWindow.SetActive(true);

				SoundPlayer.playMenuSFX("Tap", loop: false).Play();

				return Observable.Create<Unit>(
					observer => {
						Alarm.timer(3.0f).Subscribe((_) => {
							HiscoreWindow.SetActive(false);
							observer.OnNext(Unit.Default);
							observer.OnCompleted();
						}).AddTo(this);

						return Disposable.Create(() => {
						});
					}
				);
			}
			return Observable.ReturnUnit();
		}

		void applyMissionResult(UploadMissionResultResponse response, GameModel.ResultData result) {
			// GetBaitCount must be set here because showGetBaitCount reads it later in the chain.
			GetBaitCount = response.GetBaitCount;

			// The total note count is passed as maxRankPoint, and the server's ScoreRank picks the
			// rank visuals.
			drawResult(result, UniqueComponent<GameModel>.Instance.Score.getTotalNoteCount(), response.ScoreRank);

			gv.Instance.applyMissionResult(response);
			gv.Instance.applyEventInfo(response);

			IsHiscore = response.IsHighscore;
		}

		/// <summary>
		/// Cat ids and counts are sent as two arrays built from the same enumeration of
		/// result.CatCount, so index i of each refers to the same cat. showResult always passes
		/// uploaded as false.
		/// </summary>
		IObservable<UploadMissionResultResponse> uploadMissionResult(GameModel.ResultData result, bool uploaded, bool luckychance) {
			return WebAPI.uploadMissionResult(
				UniqueComponent<gv>.Instance.CurrentMusicId,
				UniqueComponent<gv>.Instance.StageSelector.SelectStage.Value.Selection.StageId,
				(int)result.Score,
				result.MaxCombo,
				result.PerfectCount,
				result.GreatCount,
				result.GoodCount,
				result.BadCount,
				result.MissCount,
				0,
				(int)UniqueComponent<gv>.Instance.CurrentMusicDifficulity,
				UniqueComponent<GameModel>.Instance.Score.getTotalNoteCount(),
				result.CatCount.Select(x => x.Key).ToArray(),
				result.CatCount.Select(x => x.Value).ToArray(),
				uploaded,
				luckychance
			);
		}

		IObservable<Unit> confirmSendRound1ScoreAsObservable(UploadMissionResultResponse response) {
			// Skipped unless the response carries a non-empty event id and the played music has
			// IsRmc set.
			if (response.UserEventInfo.EventId == null || response.UserEventInfo.EventId == string.Empty || UniqueComponent<GameModel>.Instance.Music.IsRmc == false) {
				return Observable.ReturnUnit();
			}

			var result = 0;
			var error_msg = string.Empty;
			var url_scheme = UniqueComponent<gv>.Instance.getUrlScheme();
			// A stored URL scheme triggers registration with RMCManager, deletion of the scheme
			// and a fresh rmc_app_init. IsParticipateRmc becomes true only when that init returns
			// 10.
			if (url_scheme != string.Empty) {
				result = RMCManager.getInstance().rmc_app_regist(url_scheme);
				error_msg = RMCManager.getInstance().rmc_get_message();
				UniqueComponent<gv>.Instance.deleteUrlScheme();
				//ユーザーが途中でアプリをダウンロードしに行って戻ってきた
				result = RMCManager.getInstance().rmc_app_init(GameConfig.Round1_Server_Url, GameConfig.Rmc_AppId, GameConfig.Version.ToString(), GameConfig.URL_Scheme_Name + "://");
				error_msg = RMCManager.getInstance().rmc_get_message();
				UniqueComponent<gv>.Instance.IsParticipateRmc = (result == 10);
			}




			// The first time for an event, a yes/no dialog asks about joining. Yes enables
			// per-event sending, and also opens the store URL when IsParticipateRmc is false. The
			// next step checks the flag again, so a just-confirmed Yes sends the score in the same
			// run.
			return Observable.ReturnUnit().SelectMany(
				_ => {
					//ラウンドワンスコア送信が初めての場合
					if (UniqueComponent<gv>.Instance.isEnableSendToRoundoneEveryMission(response.UserEventInfo.EventId) == false) {
						return (UniqueComponent<MessageBox>.Instance.YesNoAsObservable("ラウンドワンコラボイベント", "ラウンドワンコラボイベントに参加する？\n参加するとあとは自動で\nスコアが送信されるよ")).SelectMany(
							selected => {
								//参加する
								if (selected == MessageBox.Selected.Yes) {
									UniqueComponent<gv>.Instance.setEnableSendScoreToRoundoneEveryMission(response.UserEventInfo.EventId);

									//未インストール
									if (UniqueComponent<gv>.Instance.IsParticipateRmc == false) {
										Application.OpenURL(GameConfig.Round1_Store_URL_Scheme_Name);
									}
								}

								return Observable.ReturnUnit();
							}
						).AsUnitObservable();
					} else {
						return Observable.ReturnUnit();
					}
				}
			).SelectMany(
				_ => {
					if (UniqueComponent<gv>.Instance.isEnableSendToRoundoneEveryMission(response.UserEventInfo.EventId)) {
						return sendRound1ScoreAsObservable(response);
					} else {
						//これ以外は何もなし
						return Observable.ReturnUnit();
					}
				}
			);
		}

		/// <summary>
		/// The score call is synchronous and runs between showing and hiding the loading indicator
		/// and click guard. Results 0 and 10 continue silently; any other code shows an error
		/// dialog before continuing.
		/// </summary>
		IObservable<Unit> sendRound1ScoreAsObservable(UploadMissionResultResponse response) {
			//ラウンド１スコア送信する
			UniqueComponent<NowLoading>.Instance.show();
			UniqueComponent<CommonUI>.Instance.enableClickGuard();
			int result = RMCManager.getInstance().rmc_app_score(GameConfig.Round1_Server_Url, GameConfig.Rmc_AppId, response.UserEventInfo.Score.ToString());
			var error_msg = RMCManager.getInstance().rmc_get_message();
			UniqueComponent<NowLoading>.Instance.hide();
			UniqueComponent<CommonUI>.Instance.disableClickGuard();
			return Observable.Return(result).SelectMany(
				(result_of_score) => {
					switch (result_of_score) {
					case 0:
						//送信成功
						return Observable.ReturnUnit();
					case 10:
						//送信アプリのバージョンが古い
						return Observable.ReturnUnit();
					default:
						//その他のエラー
						return UniqueComponent<MessageBox>.Instance.ConfirmAsObservable("スコア送信エラー", "ラウンドワンコラボイベントの\nスコア送信に失敗したよ\n通信環境や参加条件などを確認してね\nイベントの参加条件は\nラウンドワンアプリから確認してね").AsUnitObservable();
					}
				}
			).AsUnitObservable();
		}

		/// <summary>
		/// Defer makes the tutorial check run at subscription. Before the tutorial ends, false is
		/// emitted and no lottery request is made. Otherwise each returned cat id fills one
		/// LuckyChanceCats node, so the array must be at least as long as CatIds.
		/// </summary>
		IObservable<bool> lotteryAndConfirmLuckyChanceAsync() {
			return Observable.Defer(() => {
				if (UniqueComponent<gv>.Instance.IsTutorialEnd()) {
					UniqueComponent<NowLoading>.Instance.show();
					return WebAPI.lotteryLuckyChance(UniqueComponent<gv>.Instance.StageSelector.SelectStage.Value.Selection.StageId)
					.SelectMany(
						x => {
							UniqueComponent<NowLoading>.Instance.hide();

							for (int i = 0; i < x.CatIds.Length; i++) {
								LuckyChanceCats[i].initialize(UniqueComponent<gv>.Instance.UserCats, x.CatIds[i], 0);
							}

							return showConfirmRewardAdsObservable(x.IsLottery);
						}
					);
				}
				return Observable.Return(false);
			});
		}


		/// <summary>
		/// リザルト画面表示
		/// </summary>
		void showResult() {


			//リザルト情報を状態化する
			Background.sprite = UniqueComponent<gv>.Instance.StageSelector.SelectStageBackground.Value;
			// Retry is hidden until the tutorial has ended.
			Retry.gameObject.SetActive(gv.Instance.IsTutorialEnd());
			GameModel.ResultData result = UniqueComponent<GameModel>.Instance.createResultData();
			//Retryを押した時は呼ばれない
			//サーバーへ記録をアップロード

			lotteryAndConfirmLuckyChanceAsync(
			).SelectMany(x => {
				// The loading indicator stays up from the start of the upload until the response
				// arrives; the lottery result is forwarded as the luckychance flag.
				UniqueComponent<NowLoading>.Instance.show();
				return uploadMissionResult(result, false, x);

			}).Select(response => {
				UniqueComponent<NowLoading>.Instance.hide();

				//サーバーからアップロードに成功したらリザルトに使う情報を更新
				//成功しなかった場合は、UI上のリザルトに関すした部分は何も変わらず

				var beforeInfo = new BeforeInfo() {
					MaxDifficulty = UniqueComponent<gv>.Instance.UserPlayableMission.Where(x => x.MissionId == UniqueComponent<gv>.Instance.CurrentMusicId).Max(x => x.Difficulty),
					Mission = UniqueComponent<gv>.Instance.UserPlayableMission.First(x => x.MissionId == UniqueComponent<gv>.Instance.CurrentMusicId && x.Difficulty == (int)UniqueComponent<gv>.Instance.CurrentMusicDifficulity),
					Stage = UniqueComponent<gv>.Instance.StageSelector.SelectStage.Value.Selection
				};

				// BeforeInfo is built first, so its difficulty, mission and stage values are read
				// before the response is applied. Max and First throw if no mission matches the
				// current music.
				applyMissionResult(response, result);

				ForceTutorialPhase1.startCheckTutorial();
				ForceTutorialPhase2.startCheckTutorial();

				return new { beforeInfo = beforeInfo, response = response };
			}).SelectMany(x => {
				//ハイスコア更新演出
				return showHiscore().Select(_ => x);
			}).SelectMany(x => {
				//新規にゲットしたにゃんこの演出を行う
				return showNewGetCat(result, x.response).Select(_ => x);
			}).SelectMany(x => {
				//手に入れたにゃんこリスト表示
				return showCatsWindow(result, x.response).Select(_ => x);
			}).SelectMany(x => {
				//ミッションクリア時びーと獲得演出

				return showGetBaitCount().Select(_ => x);
			}).SelectMany(x => {
				//達成度ゲージ上昇演出
				return showBeatGaugeUpPopUp(x.response, x.beforeInfo).Select(_ => x);
			}).SelectMany(x => {
				//びーとLvUp時やすて〜じ解放時ダイアログ表示
				return showStageLevelUpPopup(x.response, x.beforeInfo).Select(_ => x);
			}).SelectMany(x => {
				return confirmSendRound1ScoreAsObservable(x.response).Select(_ => x);
			}).SelectMany(x => {
				//難度アンロック報酬付与ダイアログ
				return showReleaseMusicInfo(x.beforeInfo.MaxDifficulty).Select(_ => x);
			}).Do(
				_ => {
					// Re-enables the menu buttons that Start disabled, once the last popup has
					// emitted.
					changeStateMenuButton(true);
				}
			).Subscribe(
				x => {
					// Back and Retry get their handlers only after the whole chain succeeds. If an
					// error ends the chain, they stay unwired.
					Back.onClickAndSoundPlayAsObservable("Button").Subscribe(_ => toMainMenu()).AddTo(this);
					Retry.onClickAndSoundPlayAsObservable("Button").Subscribe(_ => retry()).AddTo(this);
				},
				(e) => {
					// An Event_Already_Finish error sends the player back to the title screen. Any
					// other error, including non-Velrono exceptions, returns to the main menu.
					Velrono.VelronoException velronoException = e as Velrono.VelronoException;
					if (velronoException != null) {
						switch (velronoException.Code) {
						case ErrorCode.Event_Already_Finish:
							ErrorHelper.defaultTitleBackError(e);
							break;
						default:
							ErrorHelper.defaultMainMenuBackError(e);
							break;
						}
					} else {
						ErrorHelper.defaultMainMenuBackError(e);
					}
				}
			).AddTo(this);
		}

		#endregion

		/// <summary>
		/// The fade flag only chooses the transition asset; Start passes false to get the plain
		/// one.
		/// </summary>
		void toMainMenu(bool isFade = true) { 
			UniqueComponent<GameModel>.Instance.suicide();
			SceneCoordinator.Instance.toMain(isFade ? "Transitions/SMFadeTransition" : "Transitions/SMPlainTransition");
		}

		void toFoodShop(bool isFade = true) {
			UniqueComponent<GameModel>.Instance.suicide();
			SceneCoordinator.Instance.toMain(isFade ? "Transitions/SMFadeTransition" : "Transitions/SMPlainTransition");
			// NextMainMenuName is set after the transition to the main scene has been requested.
			gv.Instance.NextMainMenuName = "FoodShop";
		}
		void retry(bool isFade = true) { 
			UniqueComponent<GameModel>.Instance.suicide();
			SceneCoordinator.Instance.toGame(isFade ? "Transitions/SMFadeTransition" : "Transitions/SMPlainTransition");
		}

		#region ねこ獲得リスト画面

		//　初めて獲得したにゃんこの演出で使う定数
		const float New_Cat_Get_Time = 4.5f;
		const int Page_Cat_Max = 6;

		//　図鑑で使う定数
		const int Max_Dictionary_PageCount = 10;


		/// <summary>
		/// Slot i shows entry pageBaseCount + i; slots past the end of the list are reset. For
		/// example, 8 cats on page 2 (base 6) fill slots 0 and 1 and reset slots 2 to 5.
		/// </summary>
		void changeCatNodeStatus(IList<KeyValuePair<string, int>> catCount, int pageBaseCount) {
			for (int i = 0; i < Page_Cat_Max; i++) {
				if (catCount.Count > pageBaseCount + i) {
					Nodes[i].initialize(UniqueComponent<gv>.Instance.UserCats, catCount[pageBaseCount + i].Key, catCount[pageBaseCount + i].Value);
				} else {
					Nodes[i].reset();
				}
			}
		}

		/// <summary>
		/// 獲得したねこ一覧画面でページ変更したときに呼ばれるメソッド
		/// </summary>
		/// <param name="result">Result.</param>
		/// <param name="maxPageCount">Max page count.</param>
		void onPageChanged(IList<KeyValuePair<string, int>> result, int maxPageCount) {
			// Page 1 uses base 0 and page 2 uses base 6, following (Pages - 1) * Page_Cat_Max.
			Pagination.text = string.Format("{0}/{1}", Pages, maxPageCount);
			changeCatNodeStatus(result, (Pages - 1) * Page_Cat_Max);
		}

		/// <summary>
		/// ねこ獲得リストを表示する
		/// </summary>
		/// <returns>The cats window.</returns>
		/// <param name="result">Result.</param>
		IObservable<Unit> showCatsWindow(GameModel.ResultData result, UploadMissionResultResponse response) {
			// Merges play and lucky chance cats. A played cat whose id matches a lucky chance cat
			// gets the lucky count added, and lucky chance cats not played are appended. For
			// example, played A×2 and B×1 with lucky B×3 and C×1 gives A2, B4, C1.
			if (result.CatCount.Count() != 0) {
				SoundPlayer.playMenuSFX("Tap", loop: false).Play();
				Pages = 1;


				var coreCatCount = result.CatCount.Select(cat => {
					var luckyCat = response.LuckyChanceCat.Where(x => x.Id == cat.Key).FirstOrDefault();
					var id = luckyCat != null ? luckyCat.Id : cat.Key;
					var count = luckyCat != null ? cat.Value + luckyCat.Count : cat.Value;

					return new KeyValuePair<string, int>(id, count);
				});
				var luckyChanceCatCount = response.LuckyChanceCat.Where(x => coreCatCount.Select(y => y.Key).Contains(x.Id) == false).Select(luckyCat => new KeyValuePair<string, int>(luckyCat.Id, luckyCat.Count));

				var getCats = coreCatCount.ToList();
				getCats.AddRange(luckyChanceCatCount);


				// The page count is ceil(count/6) over the listed cats, the appended lucky chance
				// cats included. For example, 7 cats give 2 pages.
				var maxPageCount = getCats.Count % Page_Cat_Max == 0 ? getCats.Count / Page_Cat_Max : getCats.Count / Page_Cat_Max + 1;

				// The page click handlers are subscribed only when there is more than one page.
				if (maxPageCount <= 1) {
					LeftButton.gameObject.SetActive(false);
					RightButton.gameObject.SetActive(false);
				} else {
					LeftButton.gameObject.SetActive(false);
					RightButton.gameObject.SetActive(false);
					LeftButton.onClickAndSoundPlayAsObservable("Cursor").Subscribe(_ => {
						// Clamps the page to 1 on the left and to maxPageCount on the right.
						Pages = Mathf.Max(Pages -= 1, 1);
					}).AddTo(this);
					RightButton.onClickAndSoundPlayAsObservable("Cursor").Subscribe(_ => {
						Pages = Mathf.Min(Pages += 1, maxPageCount);
					}).AddTo(this);
				}

				// ObserveEveryValueChanged also publishes the starting value, so page 1 is drawn
				// as soon as this is subscribed.
				this.ObserveEveryValueChanged(x => x.Pages).Subscribe(
					_ => {
						onPageChanged(getCats, maxPageCount);
					}
				).AddTo(this);

				Nodes.ForEach(node => node.setLockIcon(false));
				GetCatsWindow.SetActive(true);//画面の表示
				GetCatsWindow.SetScale(2.0f, 0.0f, 1.0f);

				// Scales in, holds for 2 seconds, scales out, then hides the window.
				return GetCatsWindow.ScaleToAsObservable(1.0f, 1.0f, 0.3f).Delay(TimeSpan.FromSeconds(2.0)).ScaleToAsObservable(GetCatsWindow, 2.0f, 0.0f, 0.3f).Do(
					(_) => GetCatsWindow.SetActive(false)
				).AsUnitObservable();
			}
			return Observable.ReturnUnit();
		}

		/// <summary>
		/// The sprite is set, and the window shown and animated, only after the cat info has
		/// loaded.
		/// </summary>
		IObservable<CatInfo> showNewCatAnimation(string catId) {
			return CatInfoLoader.load(catId).Do((CatInfo cat) => {
				NewCat.sprite = cat.Cat;
				NewCatWindow.SetActive(true);
				NewCatAnimation.Play();
			});
		}

		/// <summary>
		/// 図鑑に新規登録したねこの演出を行う
		/// </summary>
		/// <returns>The new get cat.</returns>
		/// <param name="result">Result.</param>
		/// <param name="mission">Mission.</param>
		IObservable<Unit> showNewGetCat(GameModel.ResultData result, UploadMissionResultResponse response) {
			// New cats are the union of played and lucky chance ids, minus the ids in the UserCats
			// copy, in sorted order.
			var luckyChanceCats = response.LuckyChanceCat.Select(x => x.Id).ToArray();
			var newCatStream = result.CatCount.Select(x => x.Key).ToArray();
			var newCats = newCatStream.Union(luckyChanceCats).Except(UserCats.Select(x => x.Key).ToArray()).OrderBy(x => x).ToList();
			if (newCats.Count > 0) {

				SoundPlayer.playMenuSFX("Tap", loop: false).Play();

				NewCatWindow.SetScale(2.0f, 0.0f, 1.0f);
				NewCatWindow.ScaleTo(1.0f, 1.0f, 0.3f, null, true);

				return Observable.Create<Unit>(
					observer => {
						// The first cat shows at once and each later one every New_Cat_Get_Time
						// seconds. Take(newCats.Count - 1) limits the interval ticks, and one more
						// wait follows before emitting. For example, 3 cats show at 0, 4.5 and 9 s
						// and emit at 13.5 s. With 1 cat, Take(0) completes at once, so it emits
						// at 4.5 s.
						int index = 0;
						showNewCatAnimation(newCats[index++]).Subscribe(_ => { }).AddTo(this);
						Alarm.interval(New_Cat_Get_Time).Take(newCats.Count - 1).Subscribe(
							_ => {
								showNewCatAnimation(newCats[index++]).Subscribe(
									cat => { }
								).AddTo(this);
							},
							() => {
								Alarm.timer(New_Cat_Get_Time).Subscribe(
									(_) => {
										observer.OnNext(Unit.Default);

										NewCatWindow.SetActive(false);
									}
								).AddTo(this);
							}
						).AddTo(this);

						return Disposable.Create(() => {
						});
					}
				);
			}
			return Observable.ReturnUnit();
		}

		/// <summary>
		/// ゲットしたねこがアンロックされるページ数取得
		/// </summary>
		/// <returns>The dictionary page.</returns>
		/// <param name="arrayIndex">Array index.</param>
		int getDictionaryPage(int arrayIndex) {
			// Maps a zero-based index to a one-based page of six: indices 0 to 5 give page 1, and
			// index 6 gives page 2.
			return (arrayIndex / Page_Cat_Max) + 1;
		}

		/// <summary>
		/// ゲットしたねこが登場するページが表示されたときに再生する演出処理
		/// </summary>
		/// <returns>The animation.</returns>
		/// <param name="pageBaseCount">Page base count.</param>
		/// <param name="newCatId">New cat identifier.</param>
		void showCatNodeDictionaryAnimation(int pageBaseCount, string newCatId) {
			// Checks the six dictionary ids starting at pageBaseCount. The slot holding newCatId
			// gets its cat info, opens, and has GetNewCatEffect moved to its position and
			// activated.
			var cats = UniqueComponent<gv>.Instance.getDictionaryCatIds();
			for (int i = 0; i < Page_Cat_Max; i++) {
				if (newCatId == cats[pageBaseCount + i]) {
					Nodes[i].setCatInfo(newCatId);

					Nodes[i].openDictionary();

					GetNewCatEffect.transform.position = Nodes[i].transform.position;
					GetNewCatEffect.gameObject.SetActive(true);
				}
			}
		}

		/// <summary>
		/// Fills the six slots starting at pageBaseCount from the dictionary ids against the
		/// UserCats copy, with a count of 0; the id list must reach pageBaseCount + 5.
		/// </summary>
		void initDictionary(int pageBaseCount) {
			var cats = UniqueComponent<gv>.Instance.getDictionaryCatIds();
			for (int i = 0; i < Page_Cat_Max; i++) {
				//すでにねこを登録している

				Nodes[i].initialize(UserCats, cats[pageBaseCount + i], 0);
			}
		}
		#endregion

		void Start() {
			// A new dictionary is filled entry by entry, so later changes to the source are not
			// seen here.
			UserCats = new Dictionary<string, int>();
			foreach (var cat in UniqueComponent<gv>.Instance.UserCats) {
				UserCats.Add(cat.Key, cat.Value);
			}

			switch(UniqueComponent<GameModel>.Instance.NextMode) {
			case GameModel.TransitionMode.Result:
				showResult();
				break;
			case GameModel.TransitionMode.Retry:
				retry(false);
				break;
			case GameModel.TransitionMode.Main_Menu:
				toMainMenu(false);
				break;
			case GameModel.TransitionMode.Food_Shop:
				toFoodShop(false);
				break;
			}

			// Runs after the NextMode branch; showResult's chain re-enables the menu buttons once
			// its last step emits.
			changeStateMenuButton(false);
		}
	}

}
