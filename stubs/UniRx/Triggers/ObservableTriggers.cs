// Stand-in for UniRx.Triggers (UniRx asset, not available here): a hidden component on the GameObject
// turns the messages that the engine sends it into streams.
using System;
using UnityEngine;
using Rx = System.Reactive.Linq.Observable;

namespace UniRx.Triggers {
	internal sealed class ObservableTrigger : MonoBehaviour {
		internal readonly Subject<Unit> update = new Subject<Unit>(), lateUpdate = new Subject<Unit>();
		internal readonly Subject<Unit> enable = new Subject<Unit>(), disable = new Subject<Unit>(), destroy = new Subject<Unit>();

		void Update() { update.OnNext(Unit.Default); }
		void LateUpdate() { lateUpdate.OnNext(Unit.Default); }
		void OnEnable() { enable.OnNext(Unit.Default); }
		void OnDisable() { disable.OnNext(Unit.Default); }

		void OnDestroy() {
			destroy.OnNext(Unit.Default);
			foreach (var s in new[] { update, lateUpdate, enable, disable, destroy }) s.OnCompleted();
		}

		internal static ObservableTrigger On(GameObject gameObject) {
			return gameObject.GetComponent<ObservableTrigger>() ?? gameObject.AddComponent<ObservableTrigger>();
		}
	}

	public static class ObservableTriggerExtensions {
		/// <summary>
		/// A null component throws in this stub, whereas UniRx's UpdateAsObservable returns an
		/// empty stream for it.
		/// </summary>
		public static IObservable<Unit> UpdateAsObservable(this Component component) { return ObservableTrigger.On(component.gameObject).update; }
		public static IObservable<Unit> LateUpdateAsObservable(this GameObject gameObject) { return ObservableTrigger.On(gameObject).lateUpdate; }
		public static IObservable<Unit> OnEnableAsObservable(this Component component) { return component.gameObject.OnEnableAsObservable(); }
		public static IObservable<Unit> OnEnableAsObservable(this GameObject gameObject) { return ObservableTrigger.On(gameObject).enable; }
		public static IObservable<Unit> OnDisableAsObservable(this GameObject gameObject) { return ObservableTrigger.On(gameObject).disable; }

		public static IObservable<Unit> OnDestroyAsObservable(this Component component) { return component.gameObject.OnDestroyAsObservable(); }

		// An object already destroyed answers at once.
		public static IObservable<Unit> OnDestroyAsObservable(this GameObject gameObject) {
			if (gameObject == null) return Rx.Return(Unit.Default);
			return ObservableTrigger.On(gameObject).destroy;
		}
	}
}
