/*
 * Checks the Velrono networking, crypto and Unity helpers against a Loopback HTTP listener. It
 * covers request forms and response parsing, both plain and AES-encrypted, error codes, the
 * HttpClient listener callbacks and a SharedKey-signed blob upload redirected from its public
 * host. It also checks asset downloads that retry on failure. Answer is a response template whose
 * {0} is replaced by a result code.
 */
using System;
using System.Collections;
using System.Collections.Generic;
using System.IO;
using System.Linq;
using System.Net;
using System.Reflection;
using System.Security.Cryptography;
using System.Text;
using MiniJSON;
using UniRx;
using UnityEngine;
using Velrono;
using Velrono.Extensions;
using Velrono.Unity;
using Velrono.Unity.Cryptography;
using Velrono.Unity.Extensions;
using Velrono.Unity.Network;
using Xunit;

namespace Zalriro.Tests {
	public class VelronoTests {
		/// <summary>
		/// {0} is filled with Replace, since the JSON braces would break a format string.
		/// Result.Value 7 is read back as a long (7L).
		/// </summary>
		const string Answer = "{\"Version\":\"1.0.7.91\",\"Supported\":\"1.0.0.0\",\"ResultCode\":{0},\"ServerTime\":\"2026-12-14 10:00:00\",\"SessionId\":\"S1\",\"Result\":{\"Value\":7}}";

		/// <summary>
		/// Engine is reset for each test, so no frame, object or error carries over.
		/// </summary>
		public VelronoTests() { Engine.Reset(); }

		/// <summary>
		/// The listener is closed once the WWW has been constructed.
		/// </summary>
		static WWW fetch(string body) {
			using (var server = new Loopback((request, _) => (200, body)))
				return new WWW(server.Url + "/x", null, null);
		}

		[Fact]
		public void RequestFormCarriesBodyAndResponseReadsParam() {
			var request = new HttpRequest("http://127.0.0.1/api/Test");
			request.Body["Data"] = "cat";
			// The form is "param=" followed by the URL-escaped JSON body, so Substring(6) strips
			// the prefix. AppVersion is added to the body as well as to the URL query.
			string form = Encoding.UTF8.GetString(request.Form.data);
			Assert.StartsWith("param=", form);
			var sent = (Dictionary<string, object>)Json.Deserialize(Uri.UnescapeDataString(form.Substring(6)));
			Assert.Equal("cat", sent["Data"]);
			Assert.Equal("1.0.7.91", sent["AppVersion"]);
			Assert.Equal("http://127.0.0.1/api/Test?AppVersion=1.0.7.91", request.Url);

			var plain = new SuccessResponse(fetch("{\"Param\":" + Answer.Replace("{0}", "0") + "}"));
			Assert.Equal(7L, plain.Result["Value"]);
			Assert.Equal("S1", plain.SessionId);

			// AES with a 16-character key, which is 128 bits, in CBC mode with PKCS7 padding.
			var constants = new CryptoObjectConstants { Type = CryptoObjectConstants.CryptoType.AES, KeySize = 128, BlockSize = 128, Padding = PaddingMode.PKCS7, Mode = CipherMode.CBC, EncKey = "0123456789abcdef", DecKey = "0123456789abcdef" };
			// The private static context is set by reflection so Cipher.StaticContext uses this
			// key. The finally block resets it to null so later tests read plain responses.
			FieldInfo context = typeof(Cipher).GetField("staticContextProperty", BindingFlags.NonPublic | BindingFlags.Static);
			context.SetValue(null, new AesCryptoObject(constants));
			try {
				string secret = Cipher.StaticContext.encrypto(Answer.Replace("{0}", "0"));
				Assert.DoesNotContain("Value", secret);
				// An encrypted Param arrives as a JSON string rather than an object, and it
				// decrypts to the same Value.
				Assert.Equal(7L, new SuccessResponse(fetch("{\"Param\":\"" + secret + "\"}")).Result["Value"]);
			} finally {
				context.SetValue(null, null);
			}

			// A nonzero result code raises a VelronoException carrying that code; a null Param
			// raises InternalServerErrorException.
			var refused = Assert.ThrowsAny<VelronoException>(() => new SuccessResponse(fetch("{\"Param\":" + Answer.Replace("{0}", ((int)ErrorCode.Not_Found_Serial_Code).ToString()) + "}")));
			Assert.Equal(ErrorCode.Not_Found_Serial_Code, refused.Code);
			Assert.Throws<InternalServerErrorException>(() => new SuccessResponse(fetch("{\"Param\":null}")));
		}

		[Fact]
		public void ToFloatReadsAJsonRealAndTripleDesInCbcDecryptsItsOwnOutput() {
			// ToFloat reads 1.5 both from a parsed JSON dictionary and from a Hashtable holding a
			// double.
			Assert.Equal(1.5f, ((Dictionary<string, object>)Json.Deserialize("{\"Rate\":1.5}")).ToFloat("Rate"));
			Assert.Equal(1.5f, new Hashtable { ["Rate"] = 1.5 }.ToFloat("Rate"));
			// A 24-character key gives 192 bits, the size Triple DES takes.
			var des = new TripleDesCryptoObject(new CryptoObjectConstants { KeySize = 192, Padding = PaddingMode.PKCS7, Mode = CipherMode.CBC, EncKey = "0123456789abcdefghijklmn", DecKey = "0123456789abcdefghijklmn" });
			Assert.Equal(Answer, des.decrypto(des.encrypto(Answer)));
		}

		[Fact]
		public void SetRotateionSetsTheAngleRatherThanAddingIt() {
			var cat = new GameObject("Cat");
			// Two calls with 30 degrees leave 30, not 60.
			cat.SetRotateion(new Vector3(0, 0, 30));
			cat.SetRotateion(new Vector3(0, 0, 30));
			Assert.Equal(30f, cat.transform.rotation.eulerAngles.z, 3);
		}

		/// <summary>
		/// Records each callback's name in order and returns true from onStart and onProgress. A
		/// failure is recorded with its error text.
		/// </summary>
		class Listener : HttpClient.IEventListener {
			public readonly List<string> Calls = new List<string>();
			public Dictionary<string, object> Json;
			public bool onStart(HttpClient api) { Calls.Add("start"); return true; }
			public bool onProgress(HttpClient api, float progress) { Calls.Add("progress"); return true; }
			public void onSuccess(HttpClient api, HttpResponse response, Dictionary<string, object> json) { Calls.Add("success"); Json = json; }
			public void onError(HttpClient api, HttpResponse response) { Calls.Add("error:" + response.Error); }
		}

		[Fact]
		public void HttpClientSendsAndCallsItsListener() {
			// Routes by path: /api/Fail answers 500 and every other path gets a success body.
			using (var server = new Loopback((request, body) => request.Url.AbsolutePath == "/api/Fail" ? (500, "") : (200, "{\"Param\":" + Answer.Replace("{0}", "0") + "}"))) {
				var ok = new Listener();
				HttpClient.send(new HttpRequest(server.Url + "/api/Ok"), ok);
				Engine.Run(0.1f);
				Assert.Equal(new[] { "start", "progress", "success" }, ok.Calls);
				Assert.Equal(7L, ok.Json["Value"]);
				Assert.StartsWith("param=", server.Requests[0].Body);

				var failed = new Listener();
				HttpClient.send(new HttpRequest(server.Url + "/api/Fail"), failed);
				Engine.Run(0.1f);
				Assert.Equal("error:500 Internal Server Error", failed.Calls.Last());
				// No HttpClient object is left in the scene after the calls.
				Assert.Null(GameObject.Find("HttpClient"));
			}
		}

		// Sends the blob service's requests to the loopback server, keeping their path.
		class Redirect : IWebRequestCreate {
			public string To;
			public Uri From;
			/// <summary>
			/// The original URI is kept in From, and only its path and query are carried over to
			/// the loopback URL.
			/// </summary>
			public WebRequest Create(Uri uri) { From = uri; return WebRequest.CreateHttp(To + uri.PathAndQuery); }
		}

		[Fact]
		public void UploadBlobSendsASignedBlob() {
			string key = Convert.ToBase64String(Encoding.UTF8.GetBytes("secret-key"));
			using (var server = new Loopback((request, body) => {
				var h = request.Headers;
				// Rebuilds the SharedKey string to sign: the verb, the standard header slots with
				// only the content length filled, the x-ms headers, then /acct and the path. The
				// listener answers 201 only when the Authorization header matches this
				// HMAC-SHA256, and 403 otherwise.
				string toSign = "PUT\n\n\n" + request.ContentLength64 + "\n\n\n\n\n\n\n\n\nx-ms-blob-type:" + h["x-ms-blob-type"] + "\nx-ms-date:" + h["x-ms-date"] + "\nx-ms-version:" + h["x-ms-version"] + "\n/acct" + request.Url.AbsolutePath;
				string signature = Convert.ToBase64String(new HMACSHA256(Convert.FromBase64String(key)).ComputeHash(Encoding.UTF8.GetBytes(toSign)));
				return h["Authorization"] == "SharedKey acct:" + signature ? (201, "") : (403, "");
			})) {
				string folder = Path.Combine(Path.GetTempPath(), "zalriro-" + Guid.NewGuid(), "photos");
				Directory.CreateDirectory(folder);
				File.WriteAllText(Path.Combine(folder, "a.png"), "blob!");
				var redirect = new Redirect { To = server.Url };
				// Requests for the blob host go through Redirect from here on.
				Assert.True(WebRequest.RegisterPrefix("https://acct.blob.core.windows.net/", redirect));
				// The file's parent folder becomes the container and its name the blob, giving
				// /photos/a.png.
				AzureStorage.UploadBlob(new AzureStorageConstants { Account = "acct", PrimaryAccessKey = key }, Path.Combine(folder, "a.png"));
				Assert.Equal("https://acct.blob.core.windows.net/photos/a.png", redirect.From.ToString());
				var (request, body) = server.Requests.Single();
				Assert.Equal("/photos/a.png", request.Url.AbsolutePath);
				Assert.Equal("blob!", body);
				// A different key fails the signature check, and the 403 surfaces as a
				// WebException.
				Assert.Throws<WebException>(() => AzureStorage.UploadBlob(
					new AzureStorageConstants { Account = "acct", PrimaryAccessKey = Convert.ToBase64String(new byte[8]) }, Path.Combine(folder, "a.png")));
			}
		}

		[Fact]
		public void AssetLoaderDownloadsByHashAndRetries() {
			int calls = 0, failures = 2;
			// The first `failures` requests get 503 and the rest get a body. With 2 failures the
			// third call succeeds; with 3 failures all three calls fail, and no fourth attempt is
			// made.
			using (var server = new Loopback((request, body) => ++calls <= failures ? (503, "") : (200, "bundle"))) {
				GameConfig.Asset_Server_Url = server.Url;
				AssetBundle bundle = Support.Await(AssetLoader.startCacheOrDownload("cats", new Hash128(), 42u));
				Assert.NotNull(bundle);
				Assert.Equal(3, calls);
				// The request path is the asset directory, the MD5 of the name plus .asset, and
				// the CRC as a query.
				Assert.Equal("/" + UnityEnv.AssetBundleDirectoryName + "/" + Cipher.md5("cats") + ".asset?crc=42", server.Requests[2].Request.Url.PathAndQuery);
				calls = 0;
				failures = 3;
				Assert.ThrowsAny<Exception>(() => Support.Await(AssetLoader.startCacheOrDownload("dogs", new Hash128(), 1u)));
				Assert.Equal(3, calls);
			}
		}
	}
}
