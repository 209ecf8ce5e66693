/*
 * Instantiates prefabs, given directly or loaded from a Resources path, with a chosen name, parent
 * and active state. It also offers two name-based ways to keep one instance per prefab: unique
 * reuses an existing object with that name, and uniqueWithDestroy removes it and makes a fresh
 * one.
 */
using UnityEngine;
using Velrono.Unity.Extensions;

namespace Velrono.Unity.Utils {
	public class PrefabFactory {

		public PrefabFactory() {
		}

		public static GameObject clone(GameObject prefab, string name = null, GameObject parent = null, bool active = true, bool worldPositionStays = true) {
			Debug.Log("[PrefabFactory::clone] Prefab: " + prefab.name + ", Name: " + name + ", Active: " + active + ", World Position Stays: " + worldPositionStays);
			GameObject clone = GameObject.Instantiate(prefab) as GameObject;
			// Without a name, the clone takes the prefab's name instead of Unity's default with a
			// (Clone) suffix. This is what lets the Find calls in unique and uniqueWithDestroy
			// match it later.
			clone.name = (name == null) ? prefab.name : name;
			clone.transform.SetParent((parent == null) ? null : parent.transform, worldPositionStays);
			clone.SetActive(active);
			return clone;
		}

		public static GameObject clone(string path, string name = null, GameObject parent = null, bool active = true, bool worldPositionStays = true) {
			return clone(Resources.Load(path) as GameObject, name, parent, active, worldPositionStays);
		}

		public static GameObject unique(GameObject prefab, GameObject parent = null, bool active = true, bool worldPositionStays = true) {
			Debug.Log("[PrefabFactory::unique] Prefab: " + (prefab.name ?? "null"));

			// Uniqueness rests on names alone. GameObject.Find matches any active object with that
			// name and skips inactive ones, so an inactive copy leads to a second clone.
			GameObject unique = GameObject.Find(prefab.name);
			if (unique == null) {
				unique = clone(prefab, null, parent, active, worldPositionStays);
			}
			else {
				Debug.Log("[PrefabFactory::unique] Found: " + prefab.name);
			}
			return unique;
		}

		public static GameObject unique(string path, GameObject parent = null, bool active = true) {
			return unique(Resources.Load(path) as GameObject, parent, active);
		}

		public static GameObject uniqueWithDestroy(GameObject prefab, GameObject parent = null, bool active = true) {
			Debug.Log("[PrefabFactory::uniqueWithDestroy] Prefab: " + prefab.name);
			
			GameObject found = GameObject.Find(prefab.name);
			if (found != null) {
				Debug.Log("[PrefabFactory::uniqueWithDestroy] Found: " + prefab.name);
				found.Suicide();
			}

			return clone(prefab, null, parent, active);
		}

		public static GameObject uniqueWithDestroy(string path, GameObject parent = null, bool active = true) {
			return uniqueWithDestroy(Resources.Load(path) as GameObject, parent, active);
		}


	}


}
