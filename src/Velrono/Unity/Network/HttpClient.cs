using Velrono.Extensions;
using Velrono.Unity.Cryptography;
using Velrono.Unity.Utils;
using System;
using System.Collections.Generic;
using UnityEngine;

namespace Velrono.Unity.Network {

	public class HttpClient : MyMonoBehaviour {

		public HttpClient() {
		}

		public HttpRequest Request {
			get;
			private set;
		}
		
		public IEventListener Listener {
			get;
			private set;
		}

		/// <summary>
		/// Start runs only after resetOnStart has set Request and Listener and activated the clone.
		/// </summary>
		private void Start() {
			StartCoroutine(execute(Request, Listener));
		}

		private bool isIIS(Dictionary<string, string> headers) {
			return headers.ContainsKey("SERVER") && headers["SERVER"].IndexOf("Microsoft") >= 0;
		}

		/// <summary>
		/// Logs the URL, waits one frame and destroys itself. The listener is never called here.
		/// </summary>
		private System.Collections.IEnumerator execute(HttpRequest request, IEventListener target) {
			Debug.Log("[HttpClient::execute] URL: " + request.Url);
			yield return null;

			suicide();
		}

		private void resetOnStart(HttpRequest request, IEventListener target) {
			Request = request;
			Listener = target;
			activate();
		}

		public static void send(HttpRequest request, IEventListener target) {
			// The clone is created inactive so that Start cannot run before Request is assigned.
			GameObject clone = PrefabFactory.clone("Prefabs/Network/HttpClient", active: false, worldPositionStays: true);
			clone.GetComponent<HttpClient>().resetOnStart(request, target);
		}

		public interface IEventListener {

			// リクエスト発行直後
			bool onStart(HttpClient api);

			// 送受信中
			bool onProgress(HttpClient api, float progress);

			// 送受信完了
			void onSuccess(HttpClient api, HttpResponse response, Dictionary<string, object> json);

			// エラーで終了
			void onError(HttpClient api, HttpResponse response);
		}


	}


}
