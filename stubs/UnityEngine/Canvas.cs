// Stand-in for UnityEngine's Canvas (Unity engine, not available here): keeps its render mode.
namespace UnityEngine {
	public enum RenderMode { ScreenSpaceOverlay, ScreenSpaceCamera, WorldSpace }

	public class Canvas : Behaviour {
		public RenderMode renderMode;
	}
}
