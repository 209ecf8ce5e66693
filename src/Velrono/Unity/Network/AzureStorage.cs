/*
 * Uploads a local file to Azure Blob Storage as a block blob through a Shared Key signed PUT.
 * UploadBlob builds the string to sign, createAuthorizationHeader signs it with HMAC-SHA256, and
 * the request is then sent and its response awaited synchronously, blocking the caller.
 */
using System;
using System.IO;
using System.Net;
using System.Security.Cryptography;
using System.Text;

namespace Velrono.Unity.Network {
	public class AzureStorage {

		public AzureStorage() {
		}

//-----------------------------------------------------------------------------
// Methods
//-----------------------------------------------------------------------------

		private static string now() {
			return DateTime.UtcNow.ToString("R", System.Globalization.CultureInfo.InvariantCulture);
		}

		//--------------------------------------------------------------------->>
		// static public void UploadBlob(AzureStorageConstants constants, string path)
		//---------------------------------------------------------------------<<
		//
		//---------
		// target
		//---------
		// constants	~	azure storage constants.
		// path			~	path of the file.
		//

		static public void UploadBlob(AzureStorageConstants constants, string path) {
			// アップロードに必要な情報の取り出し
			string container = Path.GetFileName( Path.GetDirectoryName(path) );
			// The container is the name of the file's parent folder, so a path ending in
			// images/a.png uploads to container images as blob a.png.
			string name      = Path.GetFileName(path);

			string verb = "PUT";
			string resource = string.Format("{0}/{1}", container, name);
			string version = "2012-02-12";
			// The date is captured once so the signed x-ms-date and the header sent below carry
			// the identical value; differing values would fail signature verification.
			string date = now();

			byte[] file_bytes = File.ReadAllBytes(path);
			int content_length = file_bytes.Length;
			
			// Empty slots between the newlines stand for standard headers this request does not
			// send. The x-ms headers listed here must match those set on the request exactly, in
			// this sorted order.
			String stringToSign = string.Format(
				"{0}\n\n\n{1}\n\n\n\n\n\n\n\n\n{2}\n{3}",
				verb,
				content_length,
				string.Format("x-ms-blob-type:{0}\nx-ms-date:{1}\nx-ms-version:{2}", "BlockBlob", date, version),
				string.Format("/{0}/{1}", constants.Account, resource));
			string auth_header = createAuthorizationHeader(constants, stringToSign);
			
			Uri url = new Uri(constants.BlobEndPoint + "/" + resource);

			HttpWebRequest request = (HttpWebRequest)WebRequest.Create (url);
			request.Method = verb;
			request.Headers["x-ms-blob-type"] = "BlockBlob";
			request.Headers["x-ms-date"] = date;
			request.Headers["x-ms-version"] = version;
			request.Headers["Authorization"] = auth_header;
			request.ContentLength = content_length;
			
			using (Stream stream = request.GetRequestStream()) {
				stream.Write(file_bytes, 0, content_length);
			}
			
			using (HttpWebResponse httpWebResponse = (HttpWebResponse)request.GetResponse()) {
			}
		}

		private static string createAuthorizationHeader(AzureStorageConstants constants, string canonicalizedString) {
			string signature = string.Empty;
			// The key is decoded from Base64, so Convert.FromBase64String throws FormatException
			// if PrimaryAccessKey is not valid Base64.
			using (HMACSHA256 hmacSha256 = new HMACSHA256(Convert.FromBase64String(constants.PrimaryAccessKey))) {
				byte[] dataToHmac = System.Text.Encoding.GetEncoding("UTF-8").GetBytes(canonicalizedString);
				signature = Convert.ToBase64String(hmacSha256.ComputeHash(dataToHmac));
			}
			
			string authorizationHeader = string.Format(System.Globalization.CultureInfo.InvariantCulture,
				"{0} {1}:{2}",
				constants.Scheme,
				constants.Account,
				signature);
			
			return authorizationHeader;
		}


	}


}
