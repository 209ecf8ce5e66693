// Stand-in for UnityEngine's Time (Unity engine, not available here): a fixed step of 1/60 s per frame.
namespace UnityEngine {
	public static class Time {
		const float Step = 1f / 60f;
		static double scaled;

		public static float timeScale = 1f;
		public static int frameCount { get; private set; }
		public static float deltaTime { get { return Step * timeScale; } }
		public static float unscaledDeltaTime { get { return Step; } }
		public static float time { get { return (float)scaled; } }

		internal static void Advance() {
			frameCount++;
			scaled += deltaTime;
		}

		internal static void Reset() {
			scaled = 0;
			frameCount = 0;
			timeScale = 1f;
		}
	}
}
