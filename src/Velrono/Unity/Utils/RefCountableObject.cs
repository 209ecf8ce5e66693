/*
 * Counts references and runs a callback only on the 0→1 and 1→0 edges.
 */
using UnityEngine;

namespace Velrono.Unity.Utils {
	public class RefCountableObject {
		
		public RefCountableObject() {
		}

		public delegate void EdgeFunction();

		public int RefCount { get; private set; }

		// 参照カウントを +1 する。参照カウントが 0 → 1 へ変化したら処理を実行する。
		public void addRef(EdgeFunction method) {
			Debug.Log("[RefCountable::addRef] RefCount: " + RefCount);
			// The switch sees the value before the increment. At 0 the method runs and the count
			// becomes 1; at 1 the count becomes 2 with no call.
			switch (RefCount++) {
				case 0:
					method();
					break;
			}
		}

		// 参照カウントを -1 する。参照カウントが 1 → 0 へ変化したら処理を実行する。
		public void release(EdgeFunction method) {
			Debug.Log("[RefCountable::release] RefCount: " + RefCount);
			if (RefCount == 0) {
				Debug.Log("[RefCountable::release] RefCount is zero");
			}
			if (RefCount > 0) {
				switch (--RefCount) {
					case 0:
						method();
						break;
				}
			}
		}

	}


}
