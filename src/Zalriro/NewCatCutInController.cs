/*
 * Blinks the cut-in object by flipping its active state on every tick of an alarm at Interval
 * seconds, for as long as this component lives.
 */
using UnityEngine;
using Velrono.Unity;
using UniRx;

namespace Zalriro
{
    public class NewCatCutInController : MyMonoBehaviour
    {
        [SerializeField]
        private GameObject NewCatCutIn;

        [SerializeField]
        private float Interval = 0.3f;

        void Start()
        {
            Alarm.interval(Interval).Subscribe(_ =>
            {
                NewCatCutIn.SetActive(!NewCatCutIn.activeSelf);
            }).AddTo(this);
        }
    }
}
