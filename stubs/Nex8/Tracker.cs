// Stand-in for Nex8Tracking's Tracker (the Nex8 tracking SDK, not available here): does nothing.
namespace Nex8Tracking {
	public class Tracker {
		public enum Mode { Release }

		public static Tracker Instance { get; } = new Tracker();

		public void Initialize(string sdkKey) {}
		public void OpenedApp() {}
		public void SetTrackingMode(Mode mode) {}
		public void StartSession() {}
		public void EndSession() {}
	}
}
