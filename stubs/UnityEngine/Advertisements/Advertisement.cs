// Stand-in for Unity Ads (UnityEngine.Advertisements, not available here): ready once initialized;
// Show ends on the next frame with ShowResult.Finished.
using System;
using UnityEngine.Events;

namespace UnityEngine.Advertisements {
	public enum ShowResult { Failed, Skipped, Finished }

	public class ShowOptions {
		public Action<ShowResult> resultCallback { get; set; }
	}

	public static class Advertisement {
		static bool initialized;

		public static bool isShowing { get; private set; }

		public static void Initialize(string gameId, bool testMode) {
			initialized = true;
		}

		public static bool IsReady(string placementId = null) {
			return initialized && !isShowing;
		}

		public static void Show(string placementId = null, ShowOptions options = null) {
			isShowing = true;
			Later.Soon(() => {
				isShowing = false;
				options?.resultCallback?.Invoke(ShowResult.Finished);
			});
		}
	}
}
