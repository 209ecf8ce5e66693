/*
 * Resets a ScrollRect's vertical position to InitialScrollY at Start and again each time the
 * object is re-enabled. The default of 1 is the top.
 */
using UnityEngine;
using UnityEngine.UI;

using UniRx;
using UniRx.Triggers;

using Velrono.Unity;

namespace Zalriro
{
	[RequireComponent(typeof(ScrollRect))]
	public class ScrollRectInitializer : MyMonoBehaviour {

		[SerializeField] float InitialScrollY = 1;

		void Start()
		{
			var scroll = this.GetComponent<ScrollRect>();
			scroll.verticalNormalizedPosition = InitialScrollY;
			this.gameObject.OnEnableAsObservable()
				.Subscribe(_ => {
					scroll.verticalNormalizedPosition = InitialScrollY;
				}).AddTo(this);
		}
	}
}
