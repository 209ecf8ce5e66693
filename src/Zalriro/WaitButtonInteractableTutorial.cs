/*
 * A tutorial step whose coroutine watches the serialized Button and completes the first time
 * IsInteractable() returns true, or ends early when cancel is triggered.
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
    /// <summary>
    /// ボタンが押せるようになるまで待つチュートリアル
    /// </summary>
    public class WaitButtonInteractableTutorial : TutorialBehaviour
    {
        [SerializeField]
        private Button Target;

        public override IEnumerator createCoroutine(UniRx.CancellationToken cancel)
        {
            yield return this.ObserveEveryValueChanged(x => x.Target.IsInteractable()).Where(x => x).Take(1).StartAsCoroutine(cancel);
        }
    }
}
