// Stand-in for UnityEngine's AudioSource (Unity engine, not available here): plays silence, its time
// running with the frames until the clip's length.
namespace UnityEngine {
	public class AudioSource : Behaviour {
		bool playing, paused;

		public AudioClip clip;
		public bool loop;
		public float pitch = 1f;
		public float time;

		public bool isPlaying { get { return playing && !paused; } }

		public void Play() {
			time = 0f;
			paused = false;
			playing = clip != null;
		}

		public void Stop() {
			playing = paused = false;
			time = 0f;
		}

		public void Pause() { paused = true; }
		public void UnPause() { paused = false; }

		void Update() {
			if (!isPlaying) return;
			time += Time.unscaledDeltaTime * pitch;
			if (time < clip.length) return;
			if (loop && clip.length > 0f) time %= clip.length;
			else Stop();
		}
	}
}
