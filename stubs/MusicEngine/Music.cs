// Stand-in for MusicEngine's Music (an outside asset, not available here): the playing song is the
// enabled Music component; its musical time counts beats of Tempo (BPM) from the time of the
// AudioSource on the same object, which runs with the frames.
using System;
using UnityEngine;

public class Music : MonoBehaviour {
	public float Tempo = 120f;

	static Music current;

	AudioSource Source => GetComponent<AudioSource>();

	void OnEnable() {
		current = this;
	}

	void OnDisable() {
		if (current == this) current = null;
	}

	public static double MusicTimeUnit => current ? 60.0 / current.Tempo : 0.0;

	public static float MusicalTime => current ? (float)(current.Source.time / MusicTimeUnit) : 0f;

	public static bool IsPlaying => current && current.Source.isPlaying;

	// True when the last step of the source's time (one frame's worth) crossed a beat.
	public static bool IsJustChangedBeat() {
		if (!IsPlaying) return false;
		double t = current.Source.time, step = Time.unscaledDeltaTime * current.Source.pitch;
		return Math.Floor(t / MusicTimeUnit) != Math.Floor((t - step) / MusicTimeUnit);
	}

	public static void Pause() {
		if (current) current.Source.Pause();
	}

	public static void Resume() {
		if (current) current.Source.UnPause();
	}
}
