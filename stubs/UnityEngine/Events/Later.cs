// Stand-in engine's own helper (not a Unity API): runs an action once at the next Engine.Updating
// (after the Update calls of this frame, or of the next when called between frames), for the
// outside services whose answers arrive later than the call.
using System;

namespace UnityEngine.Events {
	internal static class Later {
		public static void Soon(Action action) {
			Action once = null;
			once = () => {
				Engine.Updating -= once;
				action();
			};
			Engine.Updating += once;
		}
	}
}
