// Stand-in for UnityEngine's AndroidJavaClass (Unity engine, not available here): the device's side of
// com.ccs.url_scheme.UrlSchemeActivity, which holds the URL scheme that opened the app (none here).
using System;

namespace UnityEngine {
	public class AndroidJavaClass : IDisposable {
		static string urlScheme;
		readonly string className;

		public AndroidJavaClass(string className) { this.className = className; }

		public T CallStatic<T>(string methodName, params object[] args) { return (T)Call(methodName); }

		public void CallStatic(string methodName, params object[] args) { Call(methodName); }

		public void Dispose() {}

		object Call(string methodName) {
			if (className == "com.ccs.url_scheme.UrlSchemeActivity") {
				if (methodName == "getUrlScheme") return urlScheme;
				if (methodName == "deleteUrlScheme") { urlScheme = null; return null; }
			}
			throw new InvalidOperationException("No Java method " + className + "." + methodName);
		}
	}
}
