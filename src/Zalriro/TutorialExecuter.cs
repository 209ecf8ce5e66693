/*
 * Runs a list of tutorial steps once, at the first true value of IsStartCheckTutorial, if the
 * player's saved progress equals TutorialType. Otherwise it finishes at once. Steps run one after
 * another, with TutorialObjects activated before them and deactivated after. In both cases,
 * completion sets IsTutorialEnd to true, which other components wait on.
 */
using System;
using System.Collections;
using System.Collections.Generic;
using System.Linq;
using Velrono;
using Velrono.Unity;
using Velrono.Unity.Utils;
using UniRx;
using UnityEngine;
using Debug = UnityEngine.Debug;

namespace Zalriro
{
	public class TutorialExecuter : MyMonoBehaviour
	{
		/// <summary>
		/// Compared with the player's TutorialProgress: Main_Complete is 0, and the others follow
		/// as 1, 2 and 3.
		/// </summary>
		public enum Type
		{
			Main_Complete = 0,
			Main_1,
			Main_2,
        	Main_3,
        }

		private IDisposable Subscription { get; set; }

        [SerializeField]
        private Type TutorialType;

        [SerializeField]
        private List<TutorialBehaviour> Sequence;

        [SerializeField]
        private BoolReactiveProperty IsStartCheckTutorial;

        /// <summary>
        /// Created in Awake so that other components can read IsTutorialEnd in their Start.
        /// </summary>
        private ReactiveProperty<bool> isTutorialEndPropertyField;

		public IReadOnlyReactiveProperty<bool> IsTutorialEnd { get { return isTutorialEndPropertyField; } }

		public void startCheckTutorial()
		{
			IsStartCheckTutorial.Value = true;
		}

        public void skip()
        {
			// Disposing cancels the running sequence, and the completion handler that sets
			// IsTutorialEnd no longer runs.
			Subscription.Dispose();
            gv.Instance.skipTutorial();
            
			SceneCoordinator.Instance.toMainMenu();
        }

        private IEnumerator executeSequence(IObserver<UniRx.Unit> observer, CancellationToken cancel)
        {
			foreach (var behaviour in Sequence)
            {
				// Checked before each step; on cancellation it still sends one value and
				// completes, just as a normal finish does.
				if (cancel.IsCancellationRequested)
				{
					observer.OnNext(UniRx.Unit.Default);
					observer.OnCompleted();
					yield break;
				}
                
                // Each step updates the skip button before its coroutine starts.
                behaviour.setSkipButton();
				// Waiting on the wrapped coroutine makes the steps strictly sequential, and each
				// step receives the same token.
				yield return Observable.ToObservable(behaviour.createCoroutine(cancel))
                    .StartAsCoroutine(cancel);
			}
			
			if (cancel.IsCancellationRequested)
			{
				observer.OnNext(UniRx.Unit.Default);
				observer.OnCompleted();
				yield break;
			}
			
			observer.OnNext(UniRx.Unit.Default);
			observer.OnCompleted();
        }

		private void Awake()
		{
			isTutorialEndPropertyField = new ReactiveProperty<bool>();
		}

		void Start()
		{
			// Take(1) means only the first true starts the check, and progress is read at that
			// moment rather than at Start. Values are ignored, and only completion sets
			// IsTutorialEnd.
			Subscription = IsStartCheckTutorial.Where(x => x)
			                                   .Take(1)
			                                   .Select(_ => gv.Instance.My.TutorialProgress)
			                                   .SelectMany(progress =>
			                                               {
			                                               	// Only the matching executer runs; e.g. with
			                                               	// progress Main_2, others emit one unit and finish.
			                                               	if (TutorialType == progress)
			                                               	{
																TutorialObjects.Instance.activateTutorial(this);
																return Observable.FromCoroutine<UniRx.Unit>((observer, cancel) => executeSequence(observer, cancel))
			                                               		                 .Do(_ =>
			                                               		                 	{
					                                               		                 // Runs on the single value the sequence emits,
					                                               		                 // whether it finished or was cancelled.
					                                               		                 TutorialObjects.Instance.deactivateTutorial();
			                                               		                 	});
			                                               	}
			                                               	else
			                                               	{
			                                               		return UniRx.Observable.ReturnUnit();
			                                               	}
			                                               })
			                                             .Subscribe(_=>{}, () => isTutorialEndPropertyField.Value = true)
			                                             .AddTo(this);
		}
	}
}
