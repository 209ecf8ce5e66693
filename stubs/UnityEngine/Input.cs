// Stand-in for UnityEngine's Input, KeyCode and GUI (Unity engine, not available here).
// The player feeds them: Input.Press(key) for the next frame, Input.mousePosition, GUI.Pressed for a GUI button's label;
// GUI.Drawn holds the labels of the GUI buttons drawn since the player last cleared it.
using System.Collections.Generic;

namespace UnityEngine {
	public enum KeyCode { Z }

	public static class Input {
		static readonly HashSet<KeyCode> down = new HashSet<KeyCode>();

		public static Vector3 mousePosition { get; set; }
		public static bool multiTouchEnabled { get; set; }

		public static bool GetKeyDown(KeyCode key) { return down.Contains(key); }

		public static void Press(KeyCode key) { down.Add(key); }

		internal static void EndFrame() { down.Clear(); }

		internal static void Reset() {
			EndFrame();
			mousePosition = Vector3.zero;
		}
	}

	public static class GUI {
		public static string Pressed;
		public static readonly HashSet<string> Drawn = new HashSet<string>();

		public static bool Button(Rect position, string text) {
			Drawn.Add(text);
			if (Pressed == null || Pressed != text) return false;
			Pressed = null;
			return true;
		}
	}
}
