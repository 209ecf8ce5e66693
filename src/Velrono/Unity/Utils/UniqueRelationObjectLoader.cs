/*
 * On Awake, ensures each listed prefab has one instance, and ties those instances to this object's
 * lifetime.
 */
using Velrono.Unity.Extensions;
using System;
using System.Collections.Generic;
using UniRx;
using UniRx.Triggers;
using UnityEngine;

namespace Velrono.Unity.Utils {
	public class UniqueRelationObjectLoader : MyMonoBehaviour {
		[SerializeField] public List<UnityEngine.Object> prefabs;
		public List<GameObject> Objects {
			get;
			set;
		}

		public UniqueRelationObjectLoader() {
        }

        private void Awake() {
			Objects = new List<GameObject>();
			foreach (UnityEngine.Object prefab in prefabs) {
				Objects.Add(PrefabFactory.unique(prefab as GameObject));
			}

			IDisposable subscriptions = null;
			// Destroying this object calls Suicide on every listed instance, including ones that
			// already existed and were only found by name. The subscription then disposes itself.
			subscriptions = this.gameObject.OnDestroyAsObservable().Subscribe(_ => {
				foreach (var uiobj in Objects) {
					GameObjectExtensions.Suicide(uiobj);
				}
				subscriptions.Dispose();
			});
        }


    }


}
