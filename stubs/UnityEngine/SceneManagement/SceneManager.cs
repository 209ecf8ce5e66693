// Stand-in for UnityEngine.SceneManagement's SceneManager and Scene (Unity engine, not available here).
// A scene is built by Engine.SceneLoader at the end of the frame in which LoadScene is called.
namespace UnityEngine.SceneManagement {
	public struct Scene {
		readonly string sceneName;

		internal Scene(string name) { sceneName = name; }

		public string name { get { return sceneName; } }
	}

	public static class SceneManager {
		internal static Scene active;

		public static Scene GetActiveScene() { return active; }

		public static void LoadScene(string sceneName) { Engine.QueueScene(sceneName); }
	}
}
