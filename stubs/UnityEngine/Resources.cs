// Stand-in for UnityEngine's Resources, ScriptableObject and assets (Unity engine, not available here).
// Resources.Load reads <Engine.ResourcesRoot>/<path>.json; art (Sprite, AudioClip) is a blank placeholder.
namespace UnityEngine {
	public class ScriptableObject : Object {}

	public class TextAsset : Object {
		public string text { get; internal set; }
	}

	public class Sprite : Object {}

	public class AudioClip : Object {
		public float length { get; internal set; }
	}

	public class AsyncOperation : YieldInstruction {
		public bool isDone { get { return true; } }
	}

	public class ResourceRequest : AsyncOperation {
		public Object asset { get; internal set; }
	}

	public static class Resources {
		public static Object Load(string path) { return Prefabs.Load(path, typeof(Object)); }
		public static T Load<T>(string path) where T : Object { return Prefabs.Load(path, typeof(T)) as T; }
		public static ResourceRequest LoadAsync<T>(string path) where T : Object { return new ResourceRequest { asset = Load<T>(path) }; }
	}
}
