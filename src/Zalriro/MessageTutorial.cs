/*
 * A tutorial step that puts a configured message in the shared tutorial message window at the
 * chosen pivot, waits until the window is clicked, and then hides it again. The text and pivot are
 * set before the window is activated.
 */
using UnityEngine;
using System.Collections;
using System.Collections.Generic;

using Velrono.Unity;
using Velrono.Unity.Utils;

using UniRx;

namespace Zalriro
{
    public class MessageTutorial : TutorialBehaviour
    {
		[SerializeField] TutorialObjects.Pivot Pivot;
        [SerializeField, Multiline] string Message;

        #region Public functions

        public override IEnumerator createCoroutine(CancellationToken cancel)
        {
            UniqueComponent<TutorialObjects>.Instance.setMessageWindow(Message, Pivot);
			UniqueComponent<TutorialObjects>.Instance.activeMessageWindow(true);

			yield return UniqueComponent<TutorialObjects>.Instance.onClickMessageWindowAsync().StartAsCoroutine(cancel);

			UniqueComponent<TutorialObjects>.Instance.activeMessageWindow(false);
        }

        #endregion
    }
}
