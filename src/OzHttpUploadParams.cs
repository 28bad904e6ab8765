/*
 * Adds one file path and its request fields.
 */
using System.Collections.Specialized;
using Ozeki;

namespace Ozeki {
	public class OzHttpUploadParams : OzHttpDownloadParams {
		public string FilePathToUpload;
		public NameValueCollection RequestParameters;
	}
}
