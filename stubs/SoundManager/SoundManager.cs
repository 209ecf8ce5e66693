// Stand-in for SoundManager (the SoundManagerPro asset, not available here): plays each sound
// effect on a free AudioSource of one persistent object; a named effect has no clip here, so it
// plays silence.
using System.Linq;
using UnityEngine;

public static class SoundManager {
	static GameObject host;

	public static AudioSource PlayCappedSFX(string clipName, string cappedID) {
		return Play(null, cappedID);
	}

	public static AudioSource PlayCappedSFX(AudioClip clip, string cappedID) {
		return Play(clip, cappedID);
	}

	static AudioSource Play(AudioClip clip, string cappedID) {
		if (!host) {
			host = new GameObject("SoundManager");
			Object.DontDestroyOnLoad(host);
		}
		var source = host.GetComponents<AudioSource>().FirstOrDefault(s => !s.isPlaying) ?? host.AddComponent<AudioSource>();
		source.clip = clip;
		source.loop = false;
		source.pitch = 1f;
		source.Play();
		return source;
	}
}
