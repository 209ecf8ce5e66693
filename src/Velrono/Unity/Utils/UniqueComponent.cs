/*
 * Publishes the most recently awakened component of type T through a static Instance, one per
 * closed generic type, then runs the initialize hook. Instance is cleared when any such object is
 * destroyed.
 */
using System;
using UnityEngine;
using UniRx;
using UniRx.Triggers;

namespace Velrono.Unity.Utils {

    public class UniqueComponent<T> : MyMonoBehaviour where T : Component {

        public static T Instance { get; set; }

		private void Awake() {
			Instance = GetComponent<T>();

            initialize();

			this.gameObject.OnDestroyAsObservable()
				.Subscribe(_ => {
                    Debug.LogWarning("Destroy Unique Component: Name: " + Name);
                    Instance = null;
				})
				.AddTo(this);
		}

        protected virtual void initialize() {
        }


    }


}
