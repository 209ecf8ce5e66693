/*
 * Wraps a failed WWW request, keeping its response headers and error text.
 */
using UnityEngine;

namespace Velrono.Unity.Network {

	public class ErrorResponse : HttpResponse {
		public ErrorResponse(WWW www) : base(www.responseHeaders) {
			Error = www.error;
			Debug.Log ("[ErrorResponse] Error: " + Error);
		}
    }


}
