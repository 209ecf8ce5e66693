/*
 * Holds the fields shared by success and error responses. The header dictionary is supplied at
 * construction, and subclasses fill the other values through protected setters.
 */
using Velrono.Extensions;
using System.Collections.Generic;
using System;
using UnityEngine;

namespace Velrono.Unity.Network {

	public class HttpResponse {
		public HttpResponse(Dictionary<string, string> headers) {
			Headers = headers;
		}
		
		public Version Version {
			get;
			protected set;
		}
		
		public Version SupportedVersion {
			get;
			protected set;
		}
		
		public ErrorCode ResultCode {
			get;
			protected set;
		}
		
		public DateTime ServerTime {
			get;
			protected set;
		}
		
		public string SessionId {
			get;
			protected set;
		}
		
		public Dictionary<string, object> Result {
			get;
			protected set;
		}
		
		public string Error {
			get;
			protected set;
		}
		
		public Dictionary<string, string> Headers {
			get;
			protected set;
		}

		public string Status {
			// These header properties index the dictionary directly with uppercase keys, so a
			// missing header throws KeyNotFoundException instead of returning null.
			get { return Headers["STATUS"]; }
		}
		
		public string CacheControl {
			get { return Headers["CACHE-CONTROL"]; }
		}
		
		public string ContentType {
			get { return Headers["CONTENT-TYPE"]; }
		}
		
		public string Expires {
			get { return Headers["EXPIRES"]; }
		}
		
		public string ContentLength {
			get { return Headers["CONTENT-LENGTH"]; }
		}
		
		public bool isError() {
			// True for ErrorResponse and for anything derived from it.
			return this is ErrorResponse;
		}


    }


}
