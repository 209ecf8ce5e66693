/*
 * Plays a short shrink each time the object is enabled. The scale drops by 0.1 per frame until it
 * reaches about half size, then the value-change watcher sets it back to one.
 */
using UnityEngine;
using Velrono.Unity;
using UniRx;

namespace Zalriro
{
    public class MusicDecision : MyMonoBehaviour
    {
        private const float Default_Value = 1.0f;
        private const float Interval_Value = -0.1f;

        private float ScaleValue { get; set; }

        public bool IsActive { get; set; }

        private void Start()
        {
            IsActive = true;
            this.ObserveEveryValueChanged(x => x.IsActive).Where(x => !x).Subscribe(_ =>
            {
                ScaleValue = Default_Value;
                transform.localScale = Vector3.one;
            }).AddTo(this);
        }

        private void OnEnable()
        {
            IsActive = true;
            ScaleValue = Default_Value;
        }

        private void Update()
        {
            if (IsActive)
            {

                ScaleValue += Interval_Value;
                // Starting from 1, this ends the shrink after about five frames; float rounding
                // decides whether it is the fifth or the sixth.
                if (ScaleValue <= 0.5f)
                {
                    IsActive = false;
                }

                transform.localScale = new Vector3(ScaleValue, ScaleValue, 1f);
            }
        }
    }
}
