/*
 * Blinks the Image on the same GameObject by flipping its enabled flag on each tick of
 * Alarm.interval(Interval); AddTo(this) disposes the subscription when this object is destroyed.
 */
using UnityEngine;
using UnityEngine.UI;

using Velrono;
using Velrono.Unity;
using Velrono.Unity.Utils;
using UniRx;



namespace Zalriro
{
    [RequireComponent(typeof(Image))]
    public class BlinkImageObject : MyMonoBehaviour
    {
        [SerializeField]
        float Interval = 0.5f;


        //===ここから===


        void Start()
        {
            var target = GetComponent<Image>();

            //根コルーチンで点滅管理
            Alarm.interval(Interval).Subscribe(_ =>
            {
                target.enabled = !target.enabled;
            }).AddTo(this);
        }


    }
}
