/*
 * Adds GET and POST fields, files and a multipart boundary to the download settings.
 */
using System.Collections.Specialized;
using Ozeki;
using System.Collections.Generic;

namespace Ozeki {
	public class OzHttpUploadFilesParams : OzHttpDownloadParams {
		public NameValueCollection GetParameters;
		public NameValueCollection PostParameters;
		public List<OzHttpClientFileToUpload> FilesToUpload;
		public string Boundary;

		/// <summary>
		/// The list starts empty, so callers can add files directly.
		/// </summary>
		public OzHttpUploadFilesParams() {
			FilesToUpload = new List<OzHttpClientFileToUpload>();
		}
	}
}
