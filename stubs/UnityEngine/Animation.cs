// Stand-in for UnityEngine's Animation and Animator (Unity engine, not available here): nothing moves;
// a clip or state only takes its length in (scaled) time.
namespace UnityEngine {
	public class AnimationClip : Object {
		public float length { get; internal set; }
	}

	public class Animation : Behaviour {
		public AnimationClip clip;
		public bool playAutomatically = true;
		float elapsed = -1f;

		public bool isPlaying { get { return elapsed >= 0f; } }

		public bool Play() {
			if (clip == null) return false;
			elapsed = 0f;
			return true;
		}

		public bool Play(string animation) { return Play(); }

		void OnEnable() {
			if (playAutomatically) Play();
		}

		void OnDisable() { elapsed = -1f; }

		void Update() {
			if (elapsed < 0f) return;
			elapsed += Time.deltaTime;
			if (elapsed >= clip.length) elapsed = -1f;
		}
	}

	public struct AnimatorStateInfo {
		public float normalizedTime { get; internal set; }
		internal string name;

		public bool IsName(string name) { return this.name == name; }
	}

	public class Animator : Behaviour {
		[SerializeField] float stateLength = 1f;
		float elapsed;
		string state;

		// A trigger enters the state of its name.
		public void SetTrigger(string name) { state = name; elapsed = 0f; }

		public AnimatorStateInfo GetCurrentAnimatorStateInfo(int layerIndex) {
			return new AnimatorStateInfo { name = state, normalizedTime = stateLength > 0f ? elapsed / stateLength : 1f };
		}

		void OnEnable() { elapsed = 0f; }

		void Update() { elapsed += Time.deltaTime; }
	}
}
