/*
 * Keeps its GameObject active while show calls outnumber hide calls; reset must run first because
 * it creates the counter.
 */
using UnityEngine;

namespace Velrono.Unity.Utils {

	public class RefCountableGameObject : MyMonoBehaviour {
		private RefCountableObject RefCount;
		
		public RefCountableGameObject() {}

		public void reset() {
			Debug.Log("[RefCountableGameObject::reset]");
			deactivate();
			RefCount = new RefCountableObject();
		}
		
		public void show() {
			RefCount.addRef(() => {
				activate();
			});
		}
		
		public void hide() {
			RefCount.release(() => {
				reset();
			});
		}

	}


}
