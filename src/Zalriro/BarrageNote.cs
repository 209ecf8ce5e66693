/*
 * Implements a barrage note that must be pressed a set number of times before its window closes.
 * start takes the required press count and the window length from the MusicNote. Each press lowers
 * the count and shows the off sprite, and each release restores the on sprite. Once the state is
 * completed, judgement reports a miss threshold if presses remain and a perfect threshold
 * otherwise. The label shows the remaining count whenever it changes.
 */
namespace Zalriro
{
	using Velrono.Unity.Utils;
	using System;
	using UniRx;
	using UnityEngine;
	using UnityEngine.UI;

	public class BarrageNote : KeyNode
	{
		[SerializeField]
		private Text BarrageText;
		[SerializeField]
		private Image Note;
		[SerializeField]
		private Sprite OnNote;
		[SerializeField]
		private Sprite OffNote;

		public override MusicNote.NoteType NoteType
		{
			get { return MusicNote.NoteType.Barrage; }
		}

		private float BarrageTermTime { get; set; }

		protected override float MissTime
		{
			get
			{
				// The window ends BarrageTermTime after the just time: a just time of 10 and a
				// term of 2 give a miss time of 12.
				return this.JustTime + this.BarrageTermTime;
			}
		}

		private int TermCount { get; set; }

		public override void start(int id, MusicNote note, int targetId, Vector3 targetPosition, float musicTime)
		{
			base.start(id, note, targetId, targetPosition, musicTime);

			this.Note.sprite = this.OnNote;
			this.TermCount = note.Count;
			this.BarrageTermTime = note.PressTime;
		}

		public override void press(float pressTime)
		{
			// The count is decremented before the test, so a Count of 3 completes on the third
			// press.
			if (--TermCount <= 0)
				this.complete();
			this.Note.sprite = this.OffNote;
		}

		public override void release(float releaseTime)
		{
			this.Note.sprite = this.OnNote;
		}

		public override IObservable<float> onJudgeAsObservable()
		{
			return this.onUpdateCurrentStateAsObservable()
					.Where(KeyNode.isCompleted)
					.Select(x => TermCount > 0 ? GameController.getMissThreshold() : GameController.getPerfectThreshold());
		}

		protected override void updateProgress()
		{
			base.updateProgress();

			if (this.TermTime <= 0)
				this.CurrentState.Value = KeyNode.State.Waiting;
		}

		protected override void initialize()
		{
			base.initialize();

			this.gameObject.ObserveEveryValueChanged(_ => this.TermCount).Subscribe(a =>
			{
				this.BarrageText.text = a.ToString();
			}).AddTo(this);
		}
	}
}
