/*
 * A tutorial step that reports completion to the server through WebAPI.updateTutorialStep under
 * the loading overlay, then returns to the title. The error callback only sets a flag. After the
 * request ends, a cancelled run stops without touching the overlay. A failure shows the generic
 * error box, and dismissing it also leads to the title.
 */
using System;
using UnityEngine;

using UniRx;

using Velrono.Unity.Extensions;
using Velrono.Unity.Utils;

namespace Zalriro
{
    public class SendCompleteStepTutorial : TutorialBehaviour
    {
        #region Public functions

        public override System.Collections.IEnumerator createCoroutine(CancellationToken cancel)
        {
            var isError = false;

            UniqueComponent<NowLoading>.Instance.show();

            yield return WebAPI.updateTutorialStep()
                .StartAsCoroutine(
                    error =>
                        {
                            isError = true;
                        },
                    cancel);

            if (cancel.IsCancellationRequested)
            {
                yield break;
            }

            if (isError)
            {
                ErrorHelper.defaultTitleBackError(new Exception());
            }
            else
            {
                UniqueComponent<NowLoading>.Instance.hide();
                SceneCoordinator.Instance.toTitleMenu();
            }
        }

        #endregion
    }
}
