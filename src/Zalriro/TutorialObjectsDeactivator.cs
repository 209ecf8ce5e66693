/*
 * Waits until every listed executer reports that its tutorial has ended, then deactivates the
 * shared tutorial objects.
 */
using System;
using System.Collections.Generic;
using System.Linq;
using Velrono.Unity;
using Velrono.Unity.Utils;
using UniRx;

namespace Zalriro
{
	public class TutorialObjectsDeactivator : MyMonoBehaviour
	{
		[UnityEngine.SerializeField]
		private List<TutorialExecuter> Executors;

		void Start()
		{
			// Take(1) completes each stream at its first true, so WhenAll can finish.
			Executors.Select(x => x.IsTutorialEnd.Where(y => y).Take(1))
			         .WhenAll()
			         .Subscribe(_ => { TutorialObjects.Instance.deactivate(); })
			         .AddTo(this);
		}
	}
}
