/*
 * Pulses an object's scale with the music beat. Each new beat snaps it back to full size, every
 * other frame shrinks it by a fixed step, and making it inactive restores the default scale.
 */
using UnityEngine;
using UniRx;
using UniRx.Triggers;
using System;
using Velrono.Unity;

namespace Zalriro
{
    public class MusicBeatScaler : MyMonoBehaviour
    {
        private const float Default_Value = 1.0f;
        private const float Interval_Value = -0.01f;

        private float ScaleValue { get; set; }

        private bool IsBeatStarted { get; set; }

        public bool IsActive { get; set; }

        private void Start()
        {
            this.ObserveEveryValueChanged(x => x.IsActive).Where(x => !x).Subscribe(_ =>
            {
                ScaleValue = Default_Value;
                transform.localScale = Vector3.one;
            }).AddTo(this);

            // Completes, and sets IsBeatStarted for good, on the first frame that is both active
            // and past musical time zero.
            this.UpdateAsObservable().TakeWhile(_ => !IsActive || Music.MusicalTime <= 0f).Subscribe(_ => { }, () => IsBeatStarted = true).AddTo(this);
        }

        private void Update()
        {
            if (IsActive && IsBeatStarted && Music.IsPlaying)
            {
                if (Music.IsJustChangedBeat())
                {
                    ScaleValue = Default_Value;
                }
                else
                {
                    // The shrink is per frame, not per second, so 30 frames after a beat the scale
                    // is 0.7.
                    ScaleValue += Interval_Value;
                }

                transform.localScale = new Vector3(ScaleValue, ScaleValue, 1f);
            }
        }

    }
}
