// Stand-in for Nex8Tracking's Tracker (the Nex8 tracking SDK, not available here): sends nothing;
// prints the start and end of a tracking session.
namespace Nex8Tracking {
	public class Tracker {
		public enum Mode { Release }

		public static Tracker Instance { get; } = new Tracker();

		public void Initialize(string sdkKey) {}
		public void OpenedApp() {}
		public void SetTrackingMode(Mode mode) {}
		public void StartSession() { System.Console.WriteLine("Nex8: session start"); }
		public void EndSession() { System.Console.WriteLine("Nex8: session end"); }
	}
}
