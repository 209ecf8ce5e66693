/*
 * Base for tutorial steps: each step supplies a cancellable coroutine, and setSkipButton passes
 * the negation of CanSkip to TutorialObjects.
 */
using System.Collections;
using Velrono.Unity;
using Velrono.Unity.Utils;
using UniRx;
using UnityEngine;

namespace Zalriro
{
	public abstract class TutorialBehaviour : MyMonoBehaviour
	{
        [SerializeField]
		private bool CanSkip;
        
        [SerializeField]
		private TutorialObjects.Pivot SkipButtonPivot;

		public abstract IEnumerator createCoroutine(CancellationToken cancel);

        public void setSkipButton()
        {
            TutorialObjects.Instance.setSkipButton(!CanSkip);
        }
	}
}
