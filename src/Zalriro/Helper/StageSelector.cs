/*
 * Tracks which released stage is selected and exposes the selection as reactive streams. The
 * selected index is merged with every change of the released-stage collection, so the selection is
 * rebuilt at the same index when the list is replaced. An index past the end yields a null
 * Selection, which counts as invalid. Valid selections are throttled for 0.05 seconds before their
 * background sprite is loaded, so rapid changes load only the last one.
 */
namespace Zalriro.Helper
{
	using Velrono.Unity.Utils;
	using System;
	using System.Linq;
	using UniRx;
	using UnityEngine;

	public class StageSelection
	{
		public StageSelection(int index, UserStageInfo selection)
		{
			this.Index = index;
			this.Selection = selection;
		}

		public int Index { get; private set; }
		public UserStageInfo Selection { get; private set; }
	}

	public class StageSelector
	{
		private CompositeDisposable Disposable { get; set; }
		private ReactiveProperty<int> SelectStageIndex { get; set; }

		public ReadOnlyReactiveProperty<StageSelection> SelectStage { get; private set; }
		public ReadOnlyReactiveProperty<Sprite> SelectStageBackground { get; private set; }

		public StageSelector()
		{
			this.Disposable = new CompositeDisposable();
			this.SelectStageIndex = new ReactiveProperty<int>();
			this.SelectStage = SelectStageIndex.Merge(
				onUpdateReleasedStagesAsObservable().Select(_ => this.SelectStageIndex.Value)
			).Select(index =>
					new StageSelection(index, UniqueComponent<gv>.Instance.ReleasedStages.ElementAtOrDefault(index))
			).ToReadOnlyReactiveProperty().AddTo(this.Disposable);
			this.SelectStageBackground = onChangeSelectionAsObservable()
					.Throttle(TimeSpan.FromSeconds(0.05f))
					.SelectMany(x => StageLoader.load(x.Selection.StageId)).ToReadOnlyReactiveProperty().AddTo(this.Disposable);
		}

		~StageSelector()
		{
			Disposable.Dispose();
		}

		/// <summary>
		/// リリースされているステージ情報の取得を待ちます
		/// </summary>
		public IObservable<IReadOnlyReactiveCollection<UserStageInfo>> onActiveReleasedStagesAsync()
		{
			return this.onUpdateReleasedStagesAsObservable().Take(1);
		}

		/// <summary>
		/// リリースされている情報を通知します
		/// </summary>
		public IObservable<IReadOnlyReactiveCollection<UserStageInfo>> onUpdateReleasedStagesAsObservable()
		{
			// ObserveEveryValueChanged compares the collection reference each frame, so only
			// replacing ReleasedStages re-emits. Empty collections are filtered out.
			return UniqueComponent<gv>.Instance.ObserveEveryValueChanged(x => x.ReleasedStages)
					.Where(x => x.Count > 0);
		}

		/// <summary>
		/// 無効な選択情報に切り替わったことを通知します
		/// </summary>
		public IObservable<Unit> onChangeInvalidSelectionAsObservable()
		{
			return this.SelectStage.Where(x => x.Selection == null).AsUnitObservable();
		}

		/// <summary>
		/// 選択情報に切り替わったことを通知します
		/// </summary>
		public IObservable<StageSelection> onChangeSelectionAsObservable()
		{
			return this.SelectStage.Where(x => x.Selection != null);
		}

		/// <summary>
		/// 現在の選択状態を変更する
		/// </summary>
		public void set(int value)
		{
			this.setCore(value, false);
		}

		/// <summary>
		/// 現在の選択状態を変更する
		/// </summary>
		public void add(int diff)
		{
			// A zero diff forces a notification even though the index is unchanged, which re-emits
			// the current selection.
			this.setCore(this.SelectStageIndex.Value + diff, diff == 0);
		}

		private void setCore(int value, bool isForce)
		{
			// The index is clamped to the released range: with five stages, 7 becomes 4 and -2
			// becomes 0.
			var actualValue = Mathf.Clamp(value, 0, UniqueComponent<gv>.Instance.ReleasedStages.Count - 1);

			if (!isForce)
				this.SelectStageIndex.Value = actualValue;
			else
				this.SelectStageIndex.SetValueAndForceNotify(actualValue);
		}
	}
}
