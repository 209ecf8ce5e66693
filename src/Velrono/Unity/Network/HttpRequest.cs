/*
 * Builds an outgoing request with the app version attached, a form-urlencoded content type, and a
 * JSON body that is sent as one transformed form field named param.
 */
using Velrono.Unity.Utils;
using Velrono.Unity.Cryptography;
using MiniJSON;
using System.Collections.Generic;
using UnityEngine;

namespace Velrono.Unity.Network {

	public class HttpRequest {

		public HttpRequest(string url) {
			// The app version is sent twice: in the query string here and as the AppVersion body
			// entry below.
			url = url + "?AppVersion=" + GameConfig.Version;
			Debug.Log ("[HttpRequest] URL: " + url);
			Url = url;
			Headers = new Dictionary<string, string>();
			Headers.Add("Content-Type", "application/x-www-form-urlencoded");
			Body = new Dictionary<string, object>();
			Body.Add("AppVersion", GameConfig.Version);
		}
		
		public string Url {
			get;
			private set;
		}
		
		public Dictionary<string, string> Headers {
			get;
			set;
		}
		
		public Dictionary<string, object> Body {
			get;
			set;
		}
		
		public WWWForm Form {
			get {
				// Every read serializes Body again, so edits made after construction are included.
				var plainText = Json.Serialize(Body);
				Debug.Log("[WebAPI::Form] JSON: " + plainText);
				var sendText = Cipher.StaticContext.encrypto(plainText);
				Debug.Log("[WebAPI::Form] Send Text: " + sendText);
				var form = new WWWForm();
				form.AddField("param", sendText);
				return form;
			}
		}


	}


}
