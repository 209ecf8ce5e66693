// Stand-in for UniRx's UnityEvent and UI component extensions (UniRx asset, not available here).
using System;
using UnityEngine.Events;
using UnityEngine.UI;

namespace UniRx {
	public static class UnityUIExtensions {
		public static IObservable<Unit> AsObservable(this UnityEvent unityEvent) {
			return Observable.Create<Unit>(observer => {
				UnityAction call = () => observer.OnNext(Unit.Default);
				unityEvent.AddListener(call);
				return Disposable.Create(() => unityEvent.RemoveListener(call));
			});
		}

		public static IObservable<T> AsObservable<T>(this UnityEvent<T> unityEvent) {
			return Observable.Create<T>(observer => {
				UnityAction<T> call = observer.OnNext;
				unityEvent.AddListener(call);
				return Disposable.Create(() => unityEvent.RemoveListener(call));
			});
		}

		public static IObservable<Unit> OnClickAsObservable(this Button button) { return button.onClick.AsObservable(); }

		// Emits the slider's current value first, then each change.
		public static IObservable<float> OnValueChangedAsObservable(this Slider slider) {
			return Observable.Create<float>(observer => {
				observer.OnNext(slider.value);
				return slider.onValueChanged.AsObservable().Subscribe(observer);
			});
		}

		public static IDisposable SubscribeToText(this IObservable<string> source, Text text) {
			return source.Subscribe(x => text.text = x);
		}
	}
}
