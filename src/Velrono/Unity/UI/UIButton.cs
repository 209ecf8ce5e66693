/*
 * Base for button components. On Start it subscribes to the button's clicks and calls the
 * subclass's onClick, and the subscription ends when the component is destroyed.
 */
using System;
using UniRx;
using UniRx.Triggers;
using UnityEngine;
using UnityEngine.EventSystems;
using UnityEngine.UI;

namespace Velrono.Unity.UI {
	public abstract class UIButton : UIComponent<Button> {

		protected UIButton()
			: base() {}

		private void Start() {
			Self
				.OnClickAsObservable()
				.Subscribe(_ => {
					onClick();
				})
				.AddTo(this);
		}

		public abstract void onClick();

	}


}
