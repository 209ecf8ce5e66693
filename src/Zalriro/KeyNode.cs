/*
 * Base for a rhythm note that travels from its spawn position to a target and reports timing
 * through one reactive state. Awake captures the prefab scale and creates the state in Ready, and
 * start arms the note into Progress. Update then calls updateProgress or updateWaiting each frame
 * until a subclass's press or release, or a passed deadline, ends it. Completion and judgement are
 * observables over that state, and reset returns the note to Ready for reuse.
 */
using UnityEngine;
using Velrono.Unity;
using UniRx;
using System;

namespace Zalriro
{
    public abstract class KeyNode : MyMonoBehaviour
    {
        public int Id { get; private set; }

        public int TargetId { get; private set; }

        protected Vector3 TargetPosition { get; private set; }

        protected Vector3 StartPosition { get; private set; }

        protected Vector3 StartScale { get; private set; }


        public enum State
        {
            Ready,
            Progress,
            Waiting,
            Missed,
            Complete
        }

        /// <summary>
        /// Missed counts as completed, so completion observers also fire on a miss.
        /// </summary>
        public static bool isCompleted(State state)
        {
            return state == State.Complete || state == State.Missed;
        }

        public bool Completed
        {
            get
            {
                return isCompleted(CurrentState.Value);
            }
        }

        public bool Stopped
        {
            get
            {
                // Ready also counts as stopped, so a note that was reset or never started is idle.
                return Completed || CurrentState.Value == State.Ready;
            }
        }

        public bool Missed
        {
            get
            {
                return CurrentState.Value == State.Missed;
            }
        }

        protected readonly Vector3 Min_Scale = new Vector3(0.6f, 0.6f, 1.0f);


        protected float StartTime { get; private set; }

        protected float ElapsedTimeFromStart { get; private set; }

        protected float JustTime { get; private set; }

        protected ReactiveProperty<State> CurrentState { get; private set; }

        protected virtual float MissTime
        {
            get
            {
                return JustTime + GameController.getMissThreshold();
            }
        }

        public abstract MusicNote.NoteType NoteType { get; }

        protected float TermTime { get; set; }

        protected float DiffTime { get; private set; }


        protected KeyNode()
        {
        }


        private void Start()
        {
            initialize();
        }

        protected virtual void initialize()
        {
        }


        public abstract void press(float pressTime);

        public abstract void release(float releaseTime);


        /// <summary>
        /// Must run after Awake, since it writes CurrentState, and after the note is placed, since
        /// it samples transform.position as the start. TermTime is the time left to the note:
        /// note.Time 10 at musicTime 8 gives 2.
        /// </summary>
        public virtual void start(int id, MusicNote note, int targetId, Vector3 targetPosition, float musicTime)
        {
            Id = id;
            TargetId = targetId;
            CurrentState.Value = State.Progress;
            TargetPosition = targetPosition;
            StartTime = musicTime;
            JustTime = note.Time;
            ElapsedTimeFromStart = 0.0f;
            StartPosition = transform.position;
            DiffTime = 1.0f;
            TermTime = note.Time - StartTime;

            transform.localScale = Min_Scale;
        }

        /// <summary>
        /// True within the miss threshold before the just time and at every moment after it; with
        /// JustTime 10 and a threshold of 0.2, judging opens past 9.8.
        /// </summary>
        public bool canJudge(float musicTime)
        {
            return JustTime - musicTime < GameController.getMissThreshold();
        }

        public abstract IObservable<float> onJudgeAsObservable();


        public IObservable<State> onUpdateCurrentStateAsObservable()
        {
            return CurrentState;
        }

        /// <summary>
        /// A ReactiveProperty hands new subscribers its current value, so an already finished note
        /// fires at once.
        /// </summary>
        public IObservable<Unit> onCompleteAsObservable()
        {
            return onUpdateCurrentStateAsObservable().Where(isCompleted).AsUnitObservable();
        }

        protected void complete()
        {
            CurrentState.Value = State.Complete;
        }

        public void reset()
        {
            CurrentState.Value = State.Ready;
        }

        protected virtual void updateProgress()
        {
            TermTime -= Time.deltaTime;
            ElapsedTimeFromStart += Time.deltaTime;

            // DiffTime is 1, so t stays at 1 until a second remains; the note then travels and
            // grows from Min_Scale over that last second, sitting halfway at TermTime 0.5.
            float t = Mathf.Clamp01(TermTime / DiffTime);
            transform.position = Vector3.Lerp(TargetPosition, StartPosition, t);
            transform.localScale = Vector3.Lerp(StartScale, Min_Scale, t);

            if (StartTime + ElapsedTimeFromStart >= MissTime)
            {
                CurrentState.Value = State.Missed;
            }
        }


        protected virtual void updateWaiting()
        {
            ElapsedTimeFromStart += Time.deltaTime;

            if (StartTime + ElapsedTimeFromStart >= MissTime)
            {
                CurrentState.Value = State.Missed;
            }
        }


        /// <summary>
        /// Runs before start, so StartScale holds the prefab scale before start shrinks the note to
        /// Min_Scale.
        /// </summary>
        private void Awake()
        {
            StartScale = transform.localScale;
            CurrentState = new ReactiveProperty<State>(State.Ready);
        }

        private void Update()
        {
            if (CurrentState.Value == State.Progress)
            {
                updateProgress();
            }
            else if (CurrentState.Value == State.Waiting)
            {
                updateWaiting();
            }
        }
    }
}
