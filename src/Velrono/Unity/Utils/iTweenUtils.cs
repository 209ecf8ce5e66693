using UnityEngine;

namespace Velrono.Unity.Utils {
	public static class iTweenUtils {

		public delegate void CompleteHandler();

		/// <summary>
		/// Scales target to (width, height) over time seconds with iTween; handler runs once when
		/// the tween ends, not when it is stopped.
		/// </summary>
		public static void ScaleTo(GameObject target, float width, float height, float time, CompleteHandler handler, bool isIgnoreTimescale) {
			var args = iTween.Hash("x", width, "y", height, "time", time, "ignoretimescale", isIgnoreTimescale);
			if (handler != null) {
				// The handler travels with its own tween, so tweens running at once each call back
				// their own.
				if (target.GetComponent<CompleteReceiver>() == null) {
					target.AddComponent<CompleteReceiver>();
				}
				args["oncomplete"] = "onTweenComplete";
				args["oncompletetarget"] = target;
				args["oncompleteparams"] = handler;
			}
			iTween.ScaleTo(target, args);
		}

		class CompleteReceiver : MonoBehaviour {
			void onTweenComplete(object handler) {
				((CompleteHandler)handler)();
			}
		}
	}
}
