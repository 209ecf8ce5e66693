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
		/// POSTs the request's form with its headers, then tells the listener: onStart, onProgress
		/// each frame until done, and onSuccess with the response and its Result, or onError when
		/// the transport fails or the answer is not a success. A false from onStart or onProgress
		/// stops the call without a result. Destroys itself at the end.
		/// </summary>
		private System.Collections.IEnumerator execute(HttpRequest request, IEventListener target) {
			Debug.Log("[HttpClient::execute] URL: " + request.Url);
			var www = new WWW(request.Url, request.Form.data, request.Headers);

			var isContinue = target.onStart(this);
			while (isContinue) {
				isContinue = target.onProgress(this, www.progress);
				if (www.isDone) {
					break;
				}
				yield return null;
			}

			if (isContinue) {
				SuccessResponse response = null;
				if (string.IsNullOrEmpty(www.error)) {
					try {
						response = new SuccessResponse(www);
					}
					catch (Exception e) {
						Debug.LogWarning("[HttpClient::execute] " + e.Message);
					}
				}

				if (response != null) {
					target.onSuccess(this, response, response.Result);
				}
				else {
					target.onError(this, new ErrorResponse(www));
				}
			}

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
