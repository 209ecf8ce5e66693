using System.Linq;
using UniRx;
using UniRx.Triggers;
using UnityEngine;
using Velrono.Unity.Utils;

namespace Zalriro
{
	public partial class GameController
	{
		/// <summary>
		/// Wires the scene, then starts the song. A cat joins each time the gauge reaches
		/// CatAppearanceFrequency, which then rises by Cat_Modify_Gauge_Value. Once every note has
		/// been judged, Excellent (all Perfect) or FullCombo (no break) plays, and then the cats
		/// leave, which lets the end watcher go to the result.
		/// </summary>
		private void Start()
		{
			var data = UniqueComponent<GameModel>.Instance.Data;

			Background.sprite = UniqueComponent<gv>.Instance.StageSelector.SelectStageBackground.Value;

			// ポーズ
			IsPause.Subscribe(onPauseStateChanged).AddTo(this);
			PauseButton.onClickAndSoundPlayAsObservable().Subscribe(_ => IsPause.Value = true).AddTo(this);
			ResumeButton.onClickAndSoundPlayAsObservable().Subscribe(_ => IsPause.Value = false).AddTo(this);
			RetryButton.onClickAndSoundPlayAsObservable().Do(disableButton).Subscribe(retry).AddTo(this);
			MainMenuButton.onClickAndSoundPlayAsObservable().Do(disableButton).Subscribe(mainMenu).AddTo(this);

			// スコアとコンボ
			this.ObserveEveryValueChanged(_ => data.Score).Subscribe(x => ScoreText.text = x.ToString("#,0")).AddTo(this);
			this.ObserveEveryValueChanged(_ => data.Combo).Subscribe(x => ComboCount.Value = x).AddTo(this);
			this.ObserveEveryValueChanged(_ => data.Combo / Regular_Interval).Subscribe(x =>
			{
				if (x > NowComboEffect)
				{
					showRegularIntervalComboEffect();
				}
				NowComboEffect = x;
			}).AddTo(this);

			// 猫の加入
			Observable.EveryUpdate().Where(_ => IsStart && !ComboEffectCompleted && data.Gauge >= CatAppearanceFrequency).Subscribe(_ =>
			{
				if (createCatAtRandomPoint() != null)
				{
					CatAppearanceFrequency += Cat_Modify_Gauge_Value;
				}
			}).AddTo(this);
			NewCatCount.Subscribe(x => NewCatCutIn.SetActive(x > 0)).AddTo(this);

			// 曲の終わり
			Observable.EveryUpdate().Where(_ => MusicCompleted && KeyNodePool.find(x => x.gameObject.activeSelf) == null).First().Subscribe(_ =>
			{
				var total = UniqueComponent<GameModel>.Instance.Score.getTotalNoteCount();
				if (data.PerfectCount == total)
				{
					showTotalComboEffect(ExcellentAnimation);
				}
				else if (data.MaxCombo == total)
				{
					showTotalComboEffect(FullComboAnimation);
				}
				else
				{
					ComboEffectCompleted = true;
				}
			}).AddTo(this);
			this.ObserveEveryValueChanged(_ => ComboEffectCompleted).Where(x => x).Subscribe(_ =>
			{
				foreach (var cat in CatPool.findAll(x => x.gameObject.activeSelf).ToList())
				{
					cat.gameObject.OnDisableAsObservable().First().Subscribe(__ => changeCatCount(cat.TypeId, -1)).AddTo(this);
					cat.requestLeave(CatSpawnPoints[Random.Range(0, CatSpawnPoints.Count)]);
				}
			}).AddTo(this);

			Tutorial.startCheckTutorial();

			playMusic();
		}
	}
}
