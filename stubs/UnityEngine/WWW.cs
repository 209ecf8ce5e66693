// Stand-in for UnityEngine's WWW, WWWForm, AssetBundle, Hash128 and Caching (Unity engine, not available here).
// A WWW does a real HTTP request (System.Net.Http) and is done as soon as it is made.
using System;
using System.Collections.Generic;
using System.Linq;
using System.Net.Http;
using System.Text;
using System.Threading.Tasks;

namespace UnityEngine {
	public class WWWForm {
		readonly List<KeyValuePair<string, string>> fields = new List<KeyValuePair<string, string>>();

		public void AddField(string fieldName, string value) { fields.Add(new KeyValuePair<string, string>(fieldName, value)); }

		public byte[] data {
			get { return Encoding.UTF8.GetBytes(string.Join("&", fields.Select(f => Uri.EscapeDataString(f.Key) + "=" + Uri.EscapeDataString(f.Value ?? "")))); }
		}
	}

	public class WWW : CustomYieldInstruction {
		static readonly System.Net.Http.HttpClient client = new System.Net.Http.HttpClient();
		static readonly Dictionary<string, AssetBundle> bundles = new Dictionary<string, AssetBundle>();

		public string text { get; private set; } = "";
		public string error { get; private set; }
		public bool isDone { get; private set; }
		public float progress { get { return isDone ? 1f : 0f; } }
		public Dictionary<string, string> responseHeaders { get; } = new Dictionary<string, string>();
		public AssetBundle assetBundle { get; private set; }
		public override bool keepWaiting { get { return !isDone; } }

		public WWW(string url, byte[] postData, Dictionary<string, string> headers) {
			var request = new HttpRequestMessage(postData == null ? HttpMethod.Get : HttpMethod.Post, url);
			if (postData != null) request.Content = new ByteArrayContent(postData);
			if (headers != null)
				foreach (var h in headers)
					if (!request.Headers.TryAddWithoutValidation(h.Key, h.Value) && request.Content != null)
						request.Content.Headers.TryAddWithoutValidation(h.Key, h.Value);
			try {
				// The request runs synchronously in the constructor, so it blocks until the
				// response arrives, unlike Unity's WWW, which completes over later frames.
				using (HttpResponseMessage response = client.Send(request)) {
					responseHeaders["STATUS"] = "HTTP/" + response.Version + " " + (int)response.StatusCode + " " + response.ReasonPhrase;
					foreach (var h in response.Headers.Concat(response.Content.Headers))
						responseHeaders[h.Key.ToUpperInvariant()] = string.Join(", ", h.Value);
					text = Encoding.UTF8.GetString(response.Content.ReadAsByteArrayAsync().GetAwaiter().GetResult());
					if (!response.IsSuccessStatusCode) error = (int)response.StatusCode + " " + response.ReasonPhrase;
				}
			} catch (Exception e) when (e is HttpRequestException || e is TaskCanceledException || e is InvalidOperationException) {
				error = e.Message;
			}
			isDone = true;
		}

		public static WWW LoadFromCacheOrDownload(string url, Hash128 hash, uint crc) {
			string key = url + "#" + hash;
			if (bundles.TryGetValue(key, out AssetBundle cached)) return new WWW(cached);
			var www = new WWW(url, null, null);
			// The bundle is empty and named by the URL; the downloaded bytes and crc are not used,
			// unlike Unity, which builds the bundle from the download.
			if (www.error == null) www.assetBundle = bundles[key] = new AssetBundle { name = url };
			return www;
		}

		WWW(AssetBundle bundle) {
			assetBundle = bundle;
			isDone = true;
		}

		internal static void CleanCache() { bundles.Clear(); }
	}

	public class AssetBundle : Object {
		public T LoadAsset<T>(string name) where T : Object { return (T)LoadAsset(name, typeof(T)); }
		public Object LoadAsset(string name, Type type) { return Prefabs.Load(name, type); }
		public void Unload(bool unloadAllLoadedObjects) {}
	}

	public struct Hash128 {}

	public static class Caching {
		public static bool CleanCache() { WWW.CleanCache(); return true; }
	}
}
