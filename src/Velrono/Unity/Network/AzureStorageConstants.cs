/*
 * Stores Azure storage account settings as a ScriptableObject asset and derives the service
 * endpoint URLs from the account name.
 */
using System;
using System.Collections;
using System.Collections.Generic;
using UnityEngine;


namespace Velrono.Unity.Network {
	public class AzureStorageConstants : ScriptableObject {

		public enum SharedKeyAuthorizationScheme {
			SharedKey,
			SharedKeyList,
		}

		/// <summary>
		/// When unset, Scheme is SharedKey, the first enum value; its name is written verbatim into
		/// the Authorization header.
		/// </summary>
		[SerializeField] public SharedKeyAuthorizationScheme Scheme;
		[SerializeField] public string Account = "MyAccount";
		[SerializeField] public string PrimaryAccessKey = "Primary Access Key";

//-----------------------------------------------------------------------------
// End points
//-----------------------------------------------------------------------------

		private const string Blob  = "blob";
		private const string Table = "Table";
		private const string Queue = "queue";

		public string BlobEndPoint {
			get {
				return makeEndPoint(Blob);
			}
		}

		public string TableEndPoint {
			get {
				return makeEndPoint(Table);
			}
		}

		public string QueueEndPoint {
			get {
				return makeEndPoint(Queue);
			}
		}

		private string makeEndPoint(string target) {
			return "https://" + Account + "." + target.ToLower() + ".core.windows.net";
		}

	}


}
