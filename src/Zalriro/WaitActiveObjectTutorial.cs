/*
 * A tutorial step whose coroutine completes the first time the serialized StartedObject reports
 * IsStarted as true, or ends early when the cancellation token fires.
 */
using System.Collections;
using System.Collections.Generic;
using System.Linq;
using UniRx;
using UniRx.Triggers;
using UnityEngine;
using UnityEngine.UI;

namespace Zalriro
{
    public class WaitActiveObjectTutorial : TutorialBehaviour
    {
        /// <summary>
        /// 待つ対象のオブジェクト
        /// </summary>
        [SerializeField]
        private StartedObject Target;

        public override IEnumerator createCoroutine(UniRx.CancellationToken cancel)
        {
            yield return this.ObserveEveryValueChanged(x => x.Target.IsStarted).Where(x => x).Take(1).StartAsCoroutine(cancel);
        }
    }
}
