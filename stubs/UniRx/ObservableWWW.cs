// Stand-in for UniRx's ObservableWWW (UniRx asset, not available here): runs the stand-in WWW in a
// coroutine and emits it once done, or fails with WWWErrorException when its error is set.
using System;
using System.Collections;
using System.Collections.Generic;
using UnityEngine;

namespace UniRx {
	public class WWWErrorException : Exception {
		public WWWErrorException(WWW www) : base(www.error) { WWW = www; }

		public WWW WWW { get; private set; }
	}

	public static class ObservableWWW {
		public static IObservable<WWW> PostWWW(string url, WWWForm content, Dictionary<string, string> headers) {
			return Fetch(() => new WWW(url, content.data, headers));
		}

		public static IObservable<AssetBundle> LoadFromCacheOrDownload(string url, Hash128 hash128, uint crc) {
			return Fetch(() => WWW.LoadFromCacheOrDownload(url, hash128, crc)).Select(www => www.assetBundle);
		}

		static IObservable<WWW> Fetch(Func<WWW> start) {
			return Observable.FromCoroutine<WWW>((observer, cancel) => Wait(start(), observer));
		}

		static IEnumerator Wait(WWW www, IObserver<WWW> observer) {
			yield return www;
			if (!string.IsNullOrEmpty(www.error)) {
				observer.OnError(new WWWErrorException(www));
				yield break;
			}
			observer.OnNext(www);
			observer.OnCompleted();
		}
	}
}
