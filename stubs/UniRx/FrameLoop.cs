// Stand-in for UniRx's main-thread scheduling (UniRx asset, not available here): the time-based operators
// run on one virtual clock that each frame moves on by Time.deltaTime, and the frame streams step on
// Engine.Updating. A clock from before an Engine.Reset (the frame count went back) is dropped with its work.
using System;
using System.Collections;
using System.Reactive.Concurrency;
using UnityEngine;

namespace UniRx {
	internal static class FrameLoop {
		static HistoricalScheduler clock;
		static Action updating;
		static int lastFrame;

		static FrameLoop() { Engine.Updating += Tick; }

		static void Check() {
			if (clock == null || Time.frameCount < lastFrame) {
				clock = new HistoricalScheduler();
				updating = null;
			}
			lastFrame = Time.frameCount;
		}

		internal static IScheduler Clock {
			get {
				Check();
				return clock;
			}
		}

		internal static IDisposable OnUpdate(Action action) {
			Check();
			bool live = true;
			Action step = () => { if (live) action(); };
			updating += step;
			return Disposable.Create(() => {
				live = false;
				updating -= step;
			});
		}

		static void Tick() {
			Check();
			try {
				if (Time.deltaTime > 0f) clock.AdvanceBy(TimeSpan.FromTicks((long)Math.Round(Time.deltaTime * (double)TimeSpan.TicksPerSecond)));
			} catch (Exception ex) {
				clock.Stop();
				Engine.Fail(ex);
			}
			if (updating == null) return;
			foreach (Action step in updating.GetInvocationList()) {
				try { step(); } catch (Exception ex) { Engine.Fail(ex); }
			}
		}
	}

	// The hidden object that runs UniRx's coroutines, kept across scene loads as MainThreadDispatcher is.
	internal sealed class CoroutineHost : MonoBehaviour {
		static CoroutineHost host;

		internal static Coroutine Run(IEnumerator routine) {
			if (host == null) {
				var go = new GameObject("UniRx");
				DontDestroyOnLoad(go);
				host = go.AddComponent<CoroutineHost>();
			}
			return host.StartCoroutine(routine);
		}
	}
}
