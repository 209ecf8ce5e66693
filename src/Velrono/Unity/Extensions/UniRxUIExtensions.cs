/*
 * Exposes a button's clicks as a UniRx stream that completes after the first click.
 */
using System;
using UniRx;
using UnityEngine;
using UnityEngine.UI;

namespace Velrono.Unity.Extensions {

	public static class UniRxUIExtensions {

		public static IObservable<Unit> OnOneClickAsObservable(this Button button) {
			return button.onClick.AsObservable().First();
		}


	}


}
