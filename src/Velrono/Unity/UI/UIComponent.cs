/*
 * Keeps a typed UI component reference; Awake overwrites any serialized value with
 * GetComponent<T>() from the same GameObject.
 */
using UnityEngine;
using UnityEngine.EventSystems;

namespace Velrono.Unity.UI {
	public class UIComponent<T> : MyMonoBehaviour where T : UIBehaviour {
		[SerializeField] private T self;

		public T Self {
			get {
				return self;
			}
			set {
				self = value;
			}
		}

		private void Awake() {
			Self = GetComponent<T>();
		}

	}

}
