/*
 * A single-tap note: any press records its time and completes the note whatever its state, and
 * release does nothing.
 */
using System;
using UnityEngine;
using UniRx;

namespace Zalriro
{
    public class NormalNote : KeyNode
    {
        [SerializeField]
        private GameObject Normal;

        [SerializeField]
        private GameObject Synchro;

        public override MusicNote.NoteType NoteType
        {
            get
            {
                return MusicNote.NoteType.Normal;
            }
        }

        protected float PressTime { get; private set; }


        public override void start(int id, MusicNote note, int targetId, Vector3 targetPosition, float musicTime)
        {
            base.start(id, note, targetId, targetPosition, musicTime);

            PressTime = 0.0f;
        }

        public override void press(float pressTime)
        {
            PressTime = pressTime;
            complete();
        }

        public override void release(float releaseTime)
        {
        }

        public override IObservable<float> onJudgeAsObservable()
        {
            return onUpdateCurrentStateAsObservable().Where(isCompleted).Select(x => {
                // A positive value means late, so JustTime 10 pressed at 10.05 gives 0.05. A
                // missed note keeps the PressTime of 0 set in start, so it reports -JustTime.
                return PressTime - JustTime;
            });
        }
    }
}
