/*
 * On Awake, ensures one instance of each listed prefab exists through PrefabFactory.unique; every
 * entry must be a GameObject.
 */
using System;
using System.Collections.Generic;
using UnityEngine;

namespace Velrono.Unity.Utils {
	[RequireComponent(typeof(DestroyOnStart))]
	public class UniqueObjectLoader : MyMonoBehaviour {
		[SerializeField] public List<UnityEngine.Object> Objects;

		private void Awake() {
			Objects.ForEach(x => PrefabFactory.unique(x as GameObject));
		}
	}


}
