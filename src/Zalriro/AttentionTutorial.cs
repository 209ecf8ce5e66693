/*
 * Runs one tutorial step: it shows a message window at the chosen pivot, highlights the Target
 * graphics, waits for a click on the window, then hides both again. All display state lives in the
 * shared TutorialObjects.Instance.
 */
using System.Collections.Generic;
using System.Collections;
using System.Diagnostics;
using UnityEngine;
using UnityEngine.SceneManagement;


using Debug = UnityEngine.Debug;
using Object = UnityEngine.Object;
using UnityEngine.UI;
using Velrono.Unity.Utils;
using UniRx;
using Velrono;

namespace Zalriro
{
    public class AttentionTutorial : TutorialBehaviour
    {
        //--------------------
        // アサイン編集可能項目
        //--------------------

        [SerializeField]
        TutorialObjects.Pivot Pivot;

        [Multiline]
        [SerializeField]
        string Message;

        [SerializeField]
        Graphic[] Target;


        //===ここから===


        public override IEnumerator createCoroutine(CancellationToken cancel)
        {
            // Content is set before the window and points are activated, so they appear with this
            // step's text and targets.
            TutorialObjects.Instance.setMessageWindow(Message,Pivot);
            TutorialObjects.Instance.setAttentionPoint(Target);

            TutorialObjects.Instance.activeMessageWindow(true);
            TutorialObjects.Instance.activeAttentionPoint(true,Target.Length);

            // Suspends the coroutine until onClickMessageWindowAsync yields, with cancel passed
            // through to the wait.
            yield return Observable.StartAsCoroutine(TutorialObjects.Instance.onClickMessageWindowAsync(), cancel);

            TutorialObjects.Instance.activeMessageWindow(false);
            TutorialObjects.Instance.activeAttentionPoint(false,Target.Length);

        }

    }
}
