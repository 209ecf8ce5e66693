/*
 * Runs one play of the rhythm game scene. It pools notes, cats and effects, fetches a challenge
 * mission from the server, loads that mission's cats and music, and then spawns notes from the
 * score as song time reaches each one. Lane touches go through pointDown and pointUp to the
 * earliest live note on that lane. Each note's judge event grades the timing offset against
 * thresholds widened by difficulty, plays effects and reports the result to GameModel. Spawned
 * cats are added to AppearCatIds, and that count over the mission's cat total drives ClimaxRate.
 * Once every note is spawned, no barrage note is active and the cat count reaches zero, cat totals
 * are recorded and the scene moves to the result.
 */
using UnityEngine;
using System;
using System.Collections;
using System.Collections.Generic;
using System.Linq;
using Velrono;
using Velrono.Unity;
using Velrono.Unity.Utils;
using UnityEngine.UI;
using UniRx;
using UniRx.Triggers;
using Zalriro.Helper;
using Exception = System.Exception;

namespace Zalriro
{
	/// <summary>
	/// ゲームを進行するクラス.
	/// </summary>
	public partial class GameController : UniqueComponent<GameController>, IClimaxRateProvider, IPauseProvider, IWaitPointProvider
	{
		/// <summary>
		/// ノートが出現するまでの時間.(単位はstep)
		/// </summary>
		public const float Default_Note_Create_Time = 1f;

		/// <summary>
		/// 猫を加入させる時のゲージ増減値.
		/// </summary>
		private const int Cat_Modify_Gauge_Value = 5;
		
		/// <summary>
		/// ボーナスのエフェクトを生成する時のカウント.
		/// </summary>
		private const int Bonus_Effect_Count = 10;
		
		/// <summary>
		/// ボーナスのエフェクトを生成する時の間隔.
		/// </summary>
		private const float Bonus_Effect_Delay = 0.1f;
		
		/// <summary>
		/// レギュラー入りの猫が現れる間隔.
		/// </summary>
		private const int Regular_Interval = 50;
		
		/// <summary>
		/// 終点.
		/// </summary>
		[SerializeField]
		private GameObject[] TapPoints;

		/// <summary>
		/// スタート.
		/// </summary>
		[SerializeField]
		private GameObject[] Spawns;

		/// <summary>
		/// スコアを表示するテキスト.
		/// </summary>
		[SerializeField]
		private Text ScoreText;
		
		/// <summary>
		/// キーノードの親.
		/// </summary>
		[SerializeField]
		private GameObject KeyNodeParent;
		
		/// <summary>
		/// 猫の親.
		/// </summary>
		[SerializeField]
		private GameObject CatParent;
		
		/// <summary>
		/// イートエフェクトの親.
		/// </summary>
		[SerializeField]
		private GameObject EffectParent;

		/// <summary>
		/// レア猫エフェクトの親.
		/// </summary>
		[SerializeField]
		private GameObject RareCatEffectParent;
		
		/// <summary>
		/// 猫の出現地点.
		/// </summary>
		[SerializeField]
		private GameObject CatSpawnParent;
		
		/// <summary>
		/// 猫の待機地点.
		/// </summary>
		[SerializeField]
		private GameObject CatWaitPointParent;
		
		/// <summary>
		/// 弾幕レイヤー.
		/// </summary>
		[SerializeField]
		private GameObject BarragePad;

		/// <summary>
		/// BGMのAudioSorce.
		/// </summary>
		[SerializeField]
		private AudioSource Bgm;

		/// <summary>
		/// ポーズボタン.
		/// </summary>
		[SerializeField]
		private Button PauseButton;
		
		/// <summary>
		/// ポーズメニューの親.
		/// </summary>
		[SerializeField]
		private GameObject PauseMenuParent;
		
		/// <summary>
		/// [よそ見する]ボタン.
		/// </summary>
		[SerializeField]
		private Button MainMenuButton;
		
		/// <summary>
		/// [取り組み直す]ボタン.
		/// </summary>
		[SerializeField]
		private Button RetryButton;
		
		/// <summary>
		/// [続ける]ボタン.
		/// </summary>
		[SerializeField]
		private Button ResumeButton;

		/// <summary>
		/// 新規猫カットイン.
		/// </summary>
		[SerializeField]
		private GameObject NewCatCutIn;

		/// <summary>
		/// Excellentアニメーション.
		/// </summary>
		[SerializeField]
		private GameObject Excellent;

		/// <summary>
		/// FullComboアニメーション.
		/// </summary>
		[SerializeField]
		private GameObject FullCombo;

		/// <summary>
		/// ComboCountアニメーション.
		/// </summary>
		[SerializeField]
		private GameObject ComboCountAnim;

		/// <summary>
		/// コンボカウンタ.
		/// </summary>
		[SerializeField]
		private SpriteNumber ComboCount;
		
		/// <summary>
		/// 背景イメージ.
		/// </summary>
		[SerializeField]
		private Image Background;

		/// <summary>
		/// チュートリアル管理クラス.
		/// </summary>
		[SerializeField]
		private TutorialExecuter Tutorial;

		/// <summary>
		/// 曲の完了フラグ.
		/// </summary>
		private bool MusicCompleted { get; set; } = false;

		/// <summary>
		/// リソースから読み込んだ猫の情報.
		/// </summary>
		private Dictionary<string, CatInfo> CatInfos { get; set; }

		/// <summary>
		/// 生成したキーノードのオブジェクトプール.
		/// </summary>
		private ObjectPool<KeyNode> KeyNodePool { get; set; } = null;
		
		/// <summary>
		/// 生成した猫のオブジェクトプール.
		/// </summary>
		private ObjectPool<CatController> CatPool { get; set; } = null;

		/// <summary>
		/// 生成したエフェクトのオブジェクトプール.
		/// </summary>
		private ObjectPool<EffectAnimator> RareCatEffectPool { get; set; } = null;
		
		/// <summary>
		/// 生成したエフェクトのオブジェクトプール.
		/// </summary>
		private ObjectPool<MonoBehaviour> EffectPool { get; set; } = null;

		/// <summary>
		/// 猫の待機地点のリスト.
		/// </summary>
		private List<GameObject> CatWaitPoints { get; set; } = null;
		
		/// <summary>
		/// 猫の出現地点のリスト.
		/// </summary>
		private List<GameObject> CatSpawnPoints { get; set; } = null;
		
		/// <summary>
		/// タップ時の音(SE).
		/// </summary>
		private AudioSource TapSound { get; set; } = null;

		/// <summary>
		/// タップ音の有効フラグ.
		/// </summary>
		private bool IsSoundTapSe { get; set; } = false;

		/// <summary>
		/// ゲームが始まっているかどうか.
		/// </summary>
		private bool IsStart => Bgm != null;

		/// <summary>
		/// ポーズフラグ.
		/// </summary>
		private ReactiveProperty<bool> IsPause { get; set; } = null;
		
		/// <summary>
		/// クライマックスレート.
		/// </summary>
		public ReadOnlyReactiveProperty<float> ClimaxRate { get; private set; }

		/// <summary>
		/// 登場した猫のIdリスト.
		/// </summary>
		private ReactiveCollection<string> AppearCatIds { get; set; } = null;

		/// <summary>
		/// 最大登場猫数.
		/// </summary>
		private int MaxCatCount { get; set; } = 0;
		
		/// <summary>
		/// 初期のキャットカウント.
		/// </summary>
		private ReadOnlyReactiveProperty<int> CatCount { get; set; } = null;

		/// <summary>
		/// 新規の猫カウント.
		/// </summary>
		private ReadOnlyReactiveProperty<int> NewCatCount { get; set; } = null;
		
		/// <summary>
		/// 猫を加入させる為に必要なゲージ.
		/// </summary>
		private int CatAppearanceFrequency { get; set; } = 0;
	
		/// <summary>
		/// 現在の曲の拍位置.
		/// </summary>
		public double MusicTime => Music.MusicalTime * Music.MusicTimeUnit - GameSettings.CalibrationTime / 100f;

		/// <summary>
		/// コンボ演出を表示したかフラグ.
		/// </summary>
		private bool ComboEffectCompleted { get; set; } = false;
		
		/// <summary>
		/// Excellentアニメーション.
		/// </summary>
		private Animation ExcellentAnimation { get; set; } = null;

		/// <summary>
		/// FullComboアニメーション.
		/// </summary>
		private Animation FullComboAnimation { get; set; } = null;

		/// <summary>
		/// ComboCountアニメーション.
		/// </summary>
		private Animation ComboCountAnimation { get; set; } = null;

		/// <summary>
		/// 今のコンボ演出ナンバー.
		/// </summary>
		private int NowComboEffect { get; set; } = 0;

		/// <summary>
		/// パーフェクトの時間.
		/// </summary>
		public static float getPerfectThreshold()
		{
			// getDeicision never reads this value; Perfect is simply any offset below the great
			// threshold.
			return 0;
		}

		/// <summary>
		/// グレイトの時間.
		/// </summary>
		public static float getGreatThreshold()
		{
			// On Normal this is 0.017 + 0.034 = 0.051 seconds of offset.
			return 0.017f + getAddRangeJudgeThreshold();
		}

		/// <summary>
		/// グッドの時間.
		/// </summary>
		public static float getGoodThreshold()
		{
			return 0.083f + getAddRangeJudgeThreshold();
		}

		/// <summary>
		/// ミスの時間.
		/// </summary>
		public static float getMissThreshold()
		{
			return 0.25f + getAddRangeJudgeThreshold();
		}

		/// <summary>
		/// 判定範囲拡張の為に足す値.
		/// </summary>
		public static float getAddRangeJudgeThreshold()
		{
			// The same extra margin is added to the great, good and miss windows. On Easy, for
			// example, they become 0.357, 0.423 and 0.59.
			switch(UniqueComponent<GameModel>.Instance.Score.Diffculity)
			{
				case MusicScore.Difficulity.Hard:
					return 0;

				case MusicScore.Difficulity.Normal:
					return 0.034f;

				case MusicScore.Difficulity.Easy:
					return 0.34f;
			}

			// Any difficulty outside the three cases adds no margin, the same as Hard.
			return 0;
		}

		/// <summary>
		/// クライマックス発動の為の演出が出る割合.
		/// </summary>
		public static float[] getCountRatiosOnClimax()
		{
			// Each array holds the cat-count fractions at which the climax rate steps up. Harder
			// difficulties reach each step with fewer cats.
			switch(UniqueComponent<GameModel>.Instance.Score.Diffculity)
			{
				case MusicScore.Difficulity.Easy:
					return new float[]{0.25f, 0.50f};

				case MusicScore.Difficulity.Normal:
					return new float[]{0.20f, 0.40f};

				case MusicScore.Difficulity.Hard:
					return new float[]{0.15f, 0.30f};
			}

			// With this fallback, the rate stays 0 until every expected cat is present.
			return new float[]{ 1f, 1f };
		}

		/// <summary>
		/// クライマックスレートを取得する.
		/// </summary>
		/// <param name="catCountRate">猫の出現割合.</param>
		/// <returns>クライマックスレート.</returns>
		public static float getClimaxRate(float catCountRate)
		{
			// Returns the share of thresholds already reached. For example, on Normal a cat
			// fraction of 0.3 passes only 0.20, giving 1 / 2 = 0.5, and 0.4 or more gives 1.
			return (float)getCountRatiosOnClimax().Count( x => x <= catCountRate ) / getCountRatiosOnClimax().Count();
		}

		/// <summary>
		/// 判定結果を取得する.
		/// </summary>
		private TapPoint.Result getDeicision(float time)
		{
			// The sign is dropped, so early and late taps are graded alike.
			var delta = Mathf.Abs(time);

			// Checks run from the widest window to the narrowest, so each branch means the offset
			// lies outside every narrower window. For example, on Normal an offset of 0.1 is below
			// 0.117 but not below 0.051, so it is Great.
			if(delta >= GameController.getMissThreshold())
			{
				return TapPoint.Result.Miss;
			}

			if(delta >= GameController.getGoodThreshold())
			{
				return TapPoint.Result.Good;
			}

			if(delta >= GameController.getGreatThreshold())
			{
				return TapPoint.Result.Great;
			}

			return TapPoint.Result.Perfect;
		}

		/// <summary>
		/// チャレンジミッションで取得した猫たちの読み込みを一つのObservableにまとめる.
		/// </summary>
		/// <returns>チャレンジミッションで取得した猫たちの読み込みを一つのObservable.</returns>
		/// <param name="cats">取得猫.</param>
		private IObservable<Unit> createAllCatLoadAsObservable(ChallengeMissionResponse.CatsParam[] cats)
		{
			// For each mission cat, loads its controller and clones Count copies into CatPool
			// under CatParent. Only then does it load the CatInfo and store it by Id.
			// Dictionary.Add throws if the same Id appears twice.
			var stream = cats.Select( x => CatInfoLoader.loadCatController(x.Id).Do( y => CatPool.clone(y.gameObject, x.Count, CatParent) ).SelectMany( _ => CatInfoLoader.load(x.Id) ).Do( y => CatInfos.Add(y.Id, y) ) );

			// Completes only after every cat's load chain has finished, so CatPool and CatInfos
			// are full before the music request that follows in playMusic.
			return Observable.WhenAll(stream).AsUnitObservable();
		}
		
		/// <summary>
		/// 待機地点を取得する.
		/// </summary>
		public GameObject getWaitPoint()
		{
			// Random.Range with int arguments excludes the upper bound, so every wait point can be
			// picked. CatWaitPoints needs at least one entry.
			int index = UnityEngine.Random.Range(0, CatWaitPoints.Count);

			return CatWaitPoints[index];
		}
		
		/// <summary>
		/// クライマックスレートを取得する.
		/// </summary>
		public float getClimaxRate()
		{
			return ClimaxRate.Value;
		}
		
		/// <summary>
		/// ポーズ中か判定する.
		/// </summary>
		public bool isPause()
		{
			return IsPause.Value;
		}

		/// <summary>
		/// 猫の数を変化させる.
		/// </summary>
		private void changeCatCount(string catId, int diff)
		{
			// Adds or removes the id abs(diff) times, and each change raises a collection event
			// that updates CatCount, NewCatCount and ClimaxRate. Remove takes one matching entry
			// per call, and a diff of 0 does nothing.
			for(int i = 0; i < Mathf.Abs(diff); i++)
			{
				if(diff > 0)
				{
					AppearCatIds.Add(catId);
				}
				else
				{
					AppearCatIds.Remove(catId);
				}
			}
		}

		/// <summary>
		/// ランダムな出現地点に猫を生成する.
		/// </summary>
		public CatController createCatAtRandomPoint()
		{
			// Only inactive pooled cats are candidates, because an active one is already on stage.
			var enabledCats = CatPool.findAll().Where(x => !x.gameObject.activeSelf);
			// A free cat of the stage's selected rare type is taken first. Otherwise a random free
			// cat is picked. When none are free, Range(0, 0) yields 0, ElementAtOrDefault returns
			// null, and no cat is spawned.
			var cat = enabledCats.FirstOrDefault(x => x.TypeId == gv.Instance.StageSelector.SelectStage.Value.Selection.RareCatId) ?? enabledCats.ElementAtOrDefault(UnityEngine.Random.Range(0, enabledCats.Count()));

			if(cat != null)
			{
				var spawnPoint = CatSpawnPoints[UnityEngine.Random.Range(0, CatSpawnPoints.Count)];

				// The controller serves as the cat's wait-point, climax-rate and pause provider.
				cat.initializeCat(spawnPoint, this, this, this);

				// Placed before SetActive, so the cat starts its active life at the spawn point.
				cat.transform.position = spawnPoint.transform.position;

				cat.gameObject.SetActive(true);

				// Rare values of S or more get the pooled rare effect. The pool holds
				// Bonus_Effect_Count effects.
				if(CatInfos[cat.TypeId].Rare >= (int)gv.CatRare.S)
				{
					var effect = RareCatEffectPool.findEnabled(x => !x.IsUsing);

					effect.IsUsing = true;

					effect.gameObject.SetActive(true);

					effect.Parent = cat.gameObject;
					
					effect.play();
					// Handed back when its cat leaves.
					cat.gameObject.OnDisableAsObservable().First().Subscribe(_ => { effect.stop(); effect.IsUsing = false; effect.gameObject.SetActive(false); }).AddTo(this);
				}

				// Counting happens only after a cat has actually been activated, so the climax
				// gauge follows cats on stage.
				changeCatCount(cat.TypeId, 1);
			}

			// Null when no pooled cat was free.
			return cat;
		}

		/// <summary>
		/// ボーナス演出を表示する.
		/// </summary>
		private void showBonusEffect(TapPoint.Result result)
		{
			var catEffectName = result.ToString();

			// Fires ten times at 0.1-second intervals, so the burst lasts about one second.
			Alarm.interval(Bonus_Effect_Delay).Take(Bonus_Effect_Count).Subscribe(_ =>
			{
				// Picks a pooled effect whose object name matches the result's enum name, such as
				// Perfect.
				var effect = EffectPool.findEnabled(x => x.name == catEffectName);
				// Any wait point may be chosen, as in getWaitPoint.
				var index = UnityEngine.Random.Range(0, CatWaitPoints.Count);
				
				effect.transform.position = CatWaitPoints[index].transform.position;
				effect.gameObject.SetActive(true);
			}).AddTo(this);
		}

		/// <summary>
		/// 総合コンボのエフェクトを表示する.
		/// </summary>
		private void showTotalComboEffect(Animation animation)
		{
			// 2秒演出を流す.
			Alarm.timer(2f).Select(_ => Unit.Default).Concat(EtcHelper.PlayAnimationAsObservable(animation)).Finally(() => ComboEffectCompleted = true).Subscribe().AddTo(this);
		}

		/// <summary>
		/// コンボカウントのエフェクトを表示する.
		/// </summary>
		private void showRegularIntervalComboEffect()
		{
			// The object is switched off before each play of the combo count animation.
			ComboCountAnimation.gameObject.SetActive(false);

			EtcHelper.PlayAnimationAsObservable(ComboCountAnimation).Subscribe().AddTo(this);
		}

		/// <summary>
		/// インスタンスを初期化する.
		/// </summary>
		protected override void initialize()
		{
			base.initialize();

			// 音譜生成
			KeyNodePool = new ObjectPool<KeyNode>();
			// There are 30 normal, 30 long and 1 barrage note in the pool. A single barrage note
			// means only one barrage can be on screen at a time.
			KeyNodePool.create("Prefabs/NormalNote", 30, KeyNodeParent);
			KeyNodePool.create("Prefabs/LongNote", 30, KeyNodeParent);
			KeyNodePool.create("Prefabs/BarrageNote", 1, KeyNodeParent);
			// Must follow pool creation, because it subscribes once to each note present in the
			// pool now.
			initializeNotes();

			// 猫
			CatInfos = new Dictionary<string, CatInfo>();
			// Left empty here; playMusic fills it once the mission's cats are known.
			CatPool = new ObjectPool<CatController>();

			// 猫の待機地点
			CatWaitPoints = new List<GameObject>();
			foreach(Transform point in CatWaitPointParent.transform)
			{
				CatWaitPoints.Add(point.gameObject);
			}
			
			// レア猫エフェクト生成
			RareCatEffectPool = new ObjectPool<EffectAnimator>();
			// Sized to Bonus_Effect_Count.
			RareCatEffectPool.create("Prefabs/RareCatEffect", Bonus_Effect_Count, RareCatEffectParent);
			
			// 猫の出現地点
			CatSpawnPoints = new List<GameObject>();
			foreach(Transform point in CatSpawnParent.transform)
			{
				CatSpawnPoints.Add(point.gameObject);
			}
			
			// エフェクト生成
			EffectPool = new ObjectPool<MonoBehaviour>();
			// Thirty effects per grade, named so showBonusEffect and the judge handler can look
			// them up by result name.
			EffectPool.create("Prefabs/Perfect", 30, EffectParent);
			EffectPool.create("Prefabs/Great", 30, EffectParent);
			EffectPool.create("Prefabs/Good", 30, EffectParent);

			// タップ時の音
			TapSound = GetComponent<AudioSource>();

			// ポーズ
			IsPause = new ReactiveProperty<bool>();

			// クライマックスゲージ
			AppearCatIds = new ReactiveCollection<string>();
			// Starts at 0 and then follows the number of entries in AppearCatIds.
			CatCount = AppearCatIds.ObserveCountChanged().ToReadOnlyReactiveProperty().AddTo(this);
			
			// Each add or remove of an id the player does not own yields that id's current number
			// of entries. For example, adding an unowned id twice gives 1 and then 2. Ids already
			// owned leave the value unchanged.
			NewCatCount = AppearCatIds.ObserveAdd().Select( x => x.Value ).Merge(AppearCatIds.ObserveRemove().Select( x => x.Value )).Where( x => !gv.Instance.UserCats.ContainsKey(x) ).Select( id => AppearCatIds.Count(catId => catId == id) ).ToReadOnlyReactiveProperty().AddTo(this);

			// Recomputed when the cat count changes, and once MaxCatCount turns positive, which is
			// checked every frame. For example, on Hard with 4 of 20 cats, 0.2 passes only 0.15,
			// giving 0.5.
			ClimaxRate = CatCount.Merge(this.ObserveEveryValueChanged(_ => MaxCatCount).Where(x => x > 0).Select(_ => CatCount.Value)).Select(_ => (float)CatCount.Value / MaxCatCount).Select( x => getClimaxRate(x) ).ToReadOnlyReactiveProperty().AddTo(this);

			// 演出アニメーション
			ExcellentAnimation = Excellent.GetComponent<Animation>();
			FullComboAnimation = FullCombo.GetComponent<Animation>();
			ComboCountAnimation = ComboCountAnim.GetComponent<Animation>();

			// Checked every frame until the first frame where every note is spawned, the barrage
			// note is inactive and the cat count is zero. Only that frame is acted on.
			Observable.EveryUpdate().Where(_ => KeyNodePool.find( x => x.NoteType == MusicNote.NoteType.Barrage && x.gameObject.activeSelf ) == null)
				.Where(_ => MusicCompleted).Where(_ => CatCount.Value <= 0).First().Subscribe( _ =>
			{
				Alarm.timer(2f).Subscribe( x =>
				{
					// Passing true includes inactive cats, so the tally covers every pooled cat.
					var cats = CatParent.GetComponentsInChildren<CatController>(true);

					var catsByType = cats.GroupBy( cat => cat.TypeId );

					foreach(var type in catsByType)
					{
						// This equals the size of the group, which is the number of pooled cats of
						// that type.
						var count = cats.Count(cat => cat.TypeId == type.Key);
						
						UniqueComponent<GameModel>.Instance.Data.addCatPhase(type.Key, count);
					}

					// Set before the transition so the next scene knows this run ended normally.
					UniqueComponent<GameModel>.Instance.NextMode = GameModel.TransitionMode.Result;

					SceneCoordinator.Instance.toResult("Transitions/SMFadeTransition");
				}).AddTo(this);
			}).AddTo(this);
		}

		/// <summary>
		/// 音楽演奏を開始する.
		/// </summary>
		private void playMusic()
		{
			UniqueComponent<NowLoading>.Instance.show();

			// The chain calls the mission API with the music, difficulty, chosen items and stage.
			// It then records the taken items, stores the response in gv, keeps the gauge
			// requirement, and sums the cat counts into MaxCatCount (for example, counts 3 and 2
			// give 5). Finally it loads the cats and requests the music, which yields the player
			// prefab.
			WebAPI.challengeMission(UniqueComponent<gv>.Instance.CurrentMusicId, (int)UniqueComponent<gv>.Instance.CurrentMusicDifficulity, UniqueComponent<gv>.Instance.ItemSelector.SelectCatmint.Value.Id, UniqueComponent<gv>.Instance.ItemSelector.SelectFeatherToy.Value.Id, UniqueComponent<gv>.Instance.StageSelector.SelectStage.Value.Selection.StageId).Do(_ => UniqueComponent<GameModel>.Instance.setTakeItem(UniqueComponent<gv>.Instance.ItemSelector.SelectCatmint.Value, UniqueComponent<gv>.Instance.ItemSelector.SelectFeatherToy.Value)).Do(response => UniqueComponent<gv>.Instance.challengeMission(response)).SelectMany(response => { CatAppearanceFrequency = response.CatAppearanceFrequency; MaxCatCount = response.Cats.Sum(x => x.Count); return createAllCatLoadAsObservable(response.Cats); }).SelectMany(_ => UniqueComponent<GameModel>.Instance.requestLoadMusicInfo(UniqueComponent<gv>.Instance.CurrentMusicId, UniqueComponent<gv>.Instance.CurrentMusicDifficulity)).Subscribe(
			musicPlayerPrefab =>
			{
				UniqueComponent<NowLoading>.Instance.hide();

				// The gauge starts at the mission's cat appearance frequency.
				UniqueComponent<GameModel>.Instance.Data.Gauge = CatAppearanceFrequency;
				
				var sound = PrefabFactory.clone(musicPlayerPrefab, "MusicPlayer");

				// Assigning Bgm makes IsStart true, so OnApplicationPause can raise the pause flag
				// from here on.
				Bgm = sound.GetComponent<AudioSource>();

				Bgm.Play();

				// Notes are only spawned after the music source exists and has been told to play.
				StartCoroutine(createNodeCoroutine());
			},
			e =>
			{
				// Any failure in the chain clears gv before the error is handed to ErrorHelper.
				UniqueComponent<gv>.Instance.reset();

				ErrorHelper.defaultTitleBackError(e);
			}).AddTo(this);
		}

		/// <summary>
		/// キーノードのイベントを初期化する.
		/// </summary>
		private void initializeNotes()
		{
			foreach(var note in KeyNodePool.findAll())
			{
				// The handlers below use this local for the note they belong to.
				var upValueNote = note;

				if(note.NoteType == MusicNote.NoteType.Barrage)
				{
					// Only the barrage note reacts to state changes. The barrage pad is shown
					// while it waits and hidden once it completes.
					note.onUpdateCurrentStateAsObservable().Where(x => x == KeyNode.State.Waiting || KeyNode.isCompleted(x))
						.Select(x => x == KeyNode.State.Waiting).Subscribe(isWaiting =>
					{
						BarragePad.SetActive(isWaiting);

						if(isWaiting)
						{
							UniqueComponent<GameModel>.Instance.requestInformation(GameModel.InformationType.Barrage);
						}
						else
						{
							UniqueComponent<GameModel>.Instance.resetInformation();
						}
					}).AddTo(this);
				}

				note.onJudgeAsObservable().Subscribe( judgeTime =>
				{
					TapPoint.Result result = getDeicision(judgeTime);

					// TargetId indexes the lane's tap point, so TapPoints must be ordered by lane
					// id.
					var point = TapPoints[upValueNote.TargetId].GetComponent<TapPoint>();

					point.complete(result);

					if(result != TapPoint.Result.Miss)
					{
						// ボーナス演出
						if(upValueNote.NoteType == MusicNote.NoteType.Barrage)
						{
							// A successful barrage hit also starts the ten-effect Perfect burst,
							// whatever its own grade.
							showBonusEffect(TapPoint.Result.Perfect);
						}

						// The hit effect appears where the note was when it was judged.
						var effect = EffectPool.findEnabled( x => x.name == result.ToString() );

						effect.transform.position = upValueNote.transform.position;
						effect.gameObject.SetActive(true);
					}

					// Outside the tutorial, and for every note that is not a long note, each
					// judgement is reported once.
					if(UniqueComponent<gv>.Instance.IsTutorialEnd() || upValueNote.NoteType != MusicNote.NoteType.Long)
					{
						UniqueComponent<GameModel>.Instance.tap(result, upValueNote.NoteType);
					}
					else
					{
						// During the tutorial, a long note still held reports once, and one not
						// held reports the same result twice.
						if(((LongNote)upValueNote).IsPressed)
						{
							// 長押し判定
							UniqueComponent<GameModel>.Instance.tap(result, upValueNote.NoteType);
						}
						else
						{
							// Miss(長押し成功分)+長押し失敗分
							UniqueComponent<GameModel>.Instance.tap(result, upValueNote.NoteType);
							UniqueComponent<GameModel>.Instance.tap(result, upValueNote.NoteType);
						}
					}
				}).AddTo(this);

				note.onCompleteAsObservable().Subscribe( _ =>
				{
					// Resetting and then deactivating returns the note to the pool for reuse by
					// createNode.
					upValueNote.reset();
					upValueNote.gameObject.SetActive(false);
				}).AddTo(this);
			}
		}

		/// <summary>
		/// アプリがポーズされた時の処理.
		/// </summary>
		private void OnApplicationPause(bool isPause)
		{
			if(isPause && IsStart)
			{
				// Only entering pause is handled here; leaving it is left to the pause menu's
				// buttons. Before the music exists, nothing happens.
				IsPause.Value = true;
			}
		}
		
		/// <summary>
		/// ノートを生成するコルーチン.
		/// </summary>
		private IEnumerator createNodeCoroutine()
		{
			int index = 0;

			// The score needs at least one note, since notes[0] is read without a length check.
			var notes = UniqueComponent<GameModel>.Instance.Score.Note;

			// 曲スタートを待つ
			while(!Music.IsPlaying)
			{
				yield return null;
			}

			while(true)
			{
				// A note is spawned Default_Note_Create_Time before its own time. For example, a
				// note at 12.0 appears once MusicTime passes 11.0.
				if((notes[index].Time - Default_Note_Create_Time) < MusicTime)
				{
					// There is no yield after a spawn, so every note already due is created in the
					// same frame.
					createNode(index, notes[index]);

					if(++index > notes.Length - 1)
					{
						break;
					}
				}
				else
				{
					// WaitForSeconds uses scaled time, so spawning stalls while Time.timeScale is
					// 0 during pause.
					yield return new WaitForSeconds(0.1f);
				}
			}

			// Completing the score is one of the three conditions the end-of-game watcher in
			// initialize waits for.
			MusicCompleted = true;
		}

		/// <summary>
		/// ノードをタップした時の処理.
		/// </summary>
		public void pointDown(int id)
		{
			float musicTime = (float)MusicTime;

			// Picks the earliest live note on this lane that is near enough to judge.
			KeyNode node = KeyNodePool.findAll(x => x.TargetId == id && !x.Stopped && x.canJudge(musicTime)).OrderBy(x => x.Id).FirstOrDefault();

			if(node != null)
			{
				node.press(musicTime);

				// The tap sound plays only when a note was actually pressed, not for empty
				// touches.
				if(GameSettings.TapSound)
				{
					TapSound.Play();
				}
			}
		}

		/// <summary>
		/// ノードから指を離した時の処理.
		/// </summary>
		public void pointUp(int id)
		{
			float musicTime = (float)MusicTime;
			
			// Unlike pointDown, there is no canJudge filter here. A held long note on the lane is
			// released even outside its judging window.
			var node = KeyNodePool.findAll(x => x.TargetId == id && !x.Stopped).OrderBy(x => x.Id).FirstOrDefault();

			if(node != null)
			{
				node.release(musicTime);
			}
		}

		/// <summary>
		/// ポーズ状態が変わった時.
		/// </summary>
		private void onPauseStateChanged(bool isPause)
		{
			if(isPause)
			{
				PauseMenuParent.SetActive(true);
				// Music and Time.timeScale are both frozen, so song time and scaled timers stop
				// together.
				Music.Pause();
				Time.timeScale = 0;
			}
			else
			{
				PauseMenuParent.SetActive(false);
				Music.Resume();
				// Undoes the freeze, letting WaitForSeconds in the note coroutine run again.
				Time.timeScale = 1;
			}
		}

		/// <summary>
		/// リトライ時の処理.
		/// </summary>
		private void retry(Unit u)
		{
			UniqueComponent<GameModel>.Instance.NextMode = GameModel.TransitionMode.Retry;
			// Time.timeScale is restored first, because a retry chosen from the pause menu would
			// otherwise leave the next scene frozen.
			Time.timeScale = 1;

			// Retry and main menu make the same toResult call, so only NextMode tells the next
			// scene which way to go.
			SceneCoordinator.Instance.toResult("Transitions/SMFadeTransition");
		}

		/// <summary>
		/// メインメニュー時の処理.
		/// </summary>
		private void mainMenu(Unit u)
		{
			UniqueComponent<GameModel>.Instance.NextMode = GameModel.TransitionMode.Main_Menu;
			// Time.timeScale is reset for the same reason as in retry.
			Time.timeScale = 1;

			SceneCoordinator.Instance.toResult("Transitions/SMFadeTransition");
		}

		/// <summary>
		/// ボタンを無効化する.
		/// </summary>
		private void disableButton(Unit u)
		{
			// After this, none of the four buttons respond.
			MainMenuButton.interactable = false;

			RetryButton.interactable = false;

			ResumeButton.interactable = false;

			PauseButton.interactable = false;
		}
	}
}
