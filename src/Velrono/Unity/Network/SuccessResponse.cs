/*
 * Turns a successful HTTP reply into a typed response. parse unwraps the Param payload, the
 * constructor copies its fields into the HttpResponse properties, and any result code other than
 * SUCCEED is raised as an exception. HttpClient.execute catches that exception and reports the
 * reply through onError instead.
 */
using Velrono.Extensions;
using Velrono.Unity.Cryptography;
using System.Collections.Generic;
using System;
using UnityEngine;

namespace Velrono.Unity.Network {
	public class SuccessResponse : HttpResponse {
		public SuccessResponse(WWW www) : base(www.responseHeaders) {
			var json = parse (www.text);

			Version = json.ToString("Version").ToVersion();
			SupportedVersion = json.ToString("Supported").ToVersion();
			ResultCode = (ErrorCode)json.ToInt("ResultCode");
			ServerTime = json.ToString("ServerTime").ToDateTime();
			SessionId = json.ToString("SessionId");
			Result = json.ToJson("Result");

			Debug.Log (
				"[SuccessResponse] " +
				"Version: " + Version + ", " +
				"ResultCode: " + ResultCode + ", " +
				"Server Time: " + ServerTime + ", " +
				"Session Id" + SessionId);

			Debug.Log ("[SuccessResponse] JSON: " + www.text);

			if (ResultCode != ErrorCode.SUCCEED) {
				throw ExceptionFactory.create(ResultCode);
			}
		}

		private Dictionary<string, object> parse(string text) {
			Dictionary<string, object> json = text.ToJson();
			// A reply with no Param key throws KeyNotFoundException from the indexer, not this
			// exception.
			if (json == null || json["Param"] == null) {
				throw new InternalServerErrorException("invalid response format");
			}

			// A string payload is passed through Cipher.StaticContext.decrypto and parsed again,
			// while a nested object is taken as is.
			if (json["Param"] is string) {
				string result = Cipher.StaticContext.decrypto(json["Param"] as string);
				json = result.ToJson();
			}
			else if (json["Param"] is Dictionary<string, object>) {
				json = json.ToJson("Param");
			}
			else {
				json = null;
			}

			if (json == null) {
				throw new InternalServerErrorException("invalid result format");
			}

			return json;
		}

    }

}
