/*
 * Gives game components a shared base with logged renaming and activation, plus shortcuts that
 * forward to GameObject extension methods on their own GameObject.
 */
using Velrono.Unity.Extensions;
using UnityEngine;

namespace Velrono.Unity {
	public class Behaviour : MonoBehaviour {
	}

	public class MyMonoBehaviour : Behaviour {
		public MyMonoBehaviour() {}

		public string Name {
			get {
				return gameObject.name;
			}
			set {
				Debug.Log("[MyMonoBehaviour::Name] name: " + value);
				gameObject.name = value;
			}
		}

		/// <summary>
		/// With the default true, activate() shows the object. deactivate is just activate(false),
		/// so both go through the same log line.
		/// </summary>
		public void activate(bool flag = true) {
			Debug.Log("[MyMonoBehaviour::activate] Name: " + Name + " = " + flag);
			gameObject.SetActive(flag);
		}

		public void deactivate() {
			activate(false);
		}

		public void invincible() {
			gameObject.Invincible();
		}

		public void suicide() {
			gameObject.Suicide();
		}

		public void suicide(float delay) {
			gameObject.Suicide(delay);
		}

		public void destroyAllChilds() {
			gameObject.DestroyAllChilds();
		}

	}


}
