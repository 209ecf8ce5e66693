/*
 * A hold note whose head behaves like the base note and whose tail trails it by the note's press
 * duration. Pressing in Progress moves it to Waiting. There the head stops moving, the tail keeps
 * closing in, and the miss deadline shifts to the tail time. Releasing, or the tail reaching the
 * target, completes the note.
 */
using System;
using UnityEngine;
using UniRx;

namespace Zalriro
{
    public class LongNote : KeyNode
    {
        public override MusicNote.NoteType NoteType
        {
            get
            {
                return MusicNote.NoteType.Long;
            }
        }

        public bool IsPressed { get; private set; }

        [SerializeField]
        private RectTransform HeadPoint;

        [SerializeField]
        private RectTransform TailPoint;

        [SerializeField]
        private LineRenderer Trail;

        private float PressTime { get; set; }

        private float ReleaseTime { get; set; }

        private float PressRemainingTime { get; set; }

        private float PressTermTime { get; set; }

        private Vector3 TailStartPoint { get; set; }

        private Vector3 TailStartScale { get; set; }


        protected override void initialize()
        {
            base.initialize();
        }

        public override void press(float pressTime)
        {
            // Presses outside Progress are ignored, so a second press or a press after a miss
            // changes nothing.
            if (CurrentState.Value == State.Progress)
            {
                IsPressed = true;
                PressTime = pressTime;

                CurrentState.Value = State.Waiting;
            }
        }

        public override void release(float releaseTime)
        {
            if (CurrentState.Value == State.Waiting)
            {
                ReleaseTime = releaseTime;

                complete();
            }
        }

        protected override float MissTime
        {
            get
            {
                // While the note is held, the deadline moves to the tail time plus the threshold;
                // otherwise the head deadline applies.
                return CurrentState.Value == State.Waiting ? JustTime + PressTermTime + GameController.getMissThreshold() : base.MissTime;
            }
        }


        public override void start(int id, MusicNote note, int targetId, Vector3 targetPosition, float musicTime)
        {
            base.start(id, note, targetId, targetPosition, musicTime);
            IsPressed = false;
            PressTermTime = note.PressTime;
            PressRemainingTime = PressTermTime;
            PressTime = 0.0f;
            ReleaseTime = 0.0f;

            // Dividing by 1 matches DiffTime, making the ratio the hold length in travel seconds.
            // A 0.5 hold with StartScale 1 and Min_Scale 0.6 gives a tail start scale of 0.8.
            float ratio = PressTermTime / 1.0f;
            TailPoint.transform.localPosition = Vector3.zero;
            TailStartScale = Vector3.one + (Min_Scale - StartScale) * ratio;
        }

        public override IObservable<float> onJudgeAsObservable()
        {
            return onUpdateCurrentStateAsObservable().Where(x => {
                return x == State.Waiting || isCompleted(x);
            }).Select(x => {
                // Waiting gives the press offset from the head time. Complete gives the release
                // offset from the tail time, which is JustTime plus PressTermTime.
                // Missed gives the press offset too, -JustTime when never pressed, as NormalNote.
                return x != State.Complete ? PressTime - JustTime : ReleaseTime - (JustTime + PressTermTime);
            });
        }

        protected override void updateProgress()
        {
            base.updateProgress();

            //　終点位置とスケール調整
            TailPoint.transform.position = Vector3.Lerp(TargetPosition, StartPosition, Mathf.Clamp01((PressRemainingTime + TermTime) / DiffTime));
            // The tail's factor is the head's remaining time plus the hold length, so it lags the
            // head by PressTermTime. For example, TermTime 0.2 with a 0.5 hold puts the tail 0.7
            // of the way back toward the start.
            TailPoint.transform.localScale = Vector3.Lerp(Vector3.one, TailStartScale, Mathf.Clamp01((PressRemainingTime + TermTime) / PressTermTime));

            // 線位置と太さ調整
            Trail.SetPosition(1, TailPoint.transform.localPosition);
            Trail.SetWidth(transform.lossyScale.x * HeadPoint.sizeDelta.x, TailPoint.transform.lossyScale.x * TailPoint.sizeDelta.x);
        }

        protected override void updateWaiting()
        {
            base.updateWaiting();
            // TermTime stops changing once the note is held, so from here only the remaining hold
            // time drives the tail.
            PressRemainingTime -= Time.deltaTime;


            //　終点位置とスケール調整
            TailPoint.transform.position = Vector3.Lerp(TargetPosition, StartPosition, Mathf.Clamp01((PressRemainingTime + TermTime) / DiffTime));
            TailPoint.transform.localScale = Vector3.Lerp(Vector3.one, TailStartScale, Mathf.Clamp01((PressRemainingTime + TermTime) / PressTermTime));

            // 線位置と太さ調整
            Trail.SetPosition(1, TailPoint.transform.localPosition);
            Trail.SetWidth(transform.lossyScale.x * HeadPoint.sizeDelta.x, TailPoint.transform.lossyScale.x * TailPoint.sizeDelta.x);

            // An early press leaves TermTime positive and lengthens the hold, while a late one
            // shortens it; PressTermTime 0.5 pressed at TermTime 0.1 completes 0.6 seconds later.
            // The recorded release is the exact tail time, so the judgement offset is zero.
            if (PressRemainingTime + TermTime <= 0)
            {
                ReleaseTime = JustTime + PressTermTime;
                complete();
            }
        }
    }
}
