/*
 * Holds the HTTP client settings, a proxy part and an HTTPS part, each filled with defaults when
 * the outer object is built. The proxy part turns itself into a .NET web proxy on demand, or into
 * null when no proxy should be used.
 */
using Ozeki;
using System.Net;

namespace Ozeki {
	public class OzConf_HttpClient {
		public OzConf_Proxy Proxy { get; set; }
		public OzConf_HttpsClient HttpsClient { get; set; }

		private bool CanLogMessagingEvents;
		private bool CanLogMessageDetails;

		/// <summary>
		/// Both parts are created here, so Proxy and HttpsClient are non-null until a caller
		/// replaces them.
		/// </summary>
		public OzConf_HttpClient() {
			Proxy = new OzConf_Proxy();
			HttpsClient = new OzConf_HttpsClient();
			CanLogMessagingEvents = true;
			CanLogMessageDetails = true;
		}
	}


	public class OzConf_HttpsClient {
		private const string TABPAGE_ADVANCED = "Advanced";
		private const string GROUPBOX_HTTPS = "HTTPS security";
		private const string GROUPBOX_CLIENT_CERTIFICATE = "Client certificate";

		public bool SSLAcceptAllCertificates { get; set; }
		public OzSslProtocolVersion SSLVersion { get; set; }
		public string CertificatePath { get; set; }
		public string CertificatePassword { get; set; }

		public OzConf_HttpsClient() {
			SSLVersion = OzSslProtocolVersion.Tls12; // default
		}
	}

	public class OzConf_Proxy {
		private const string TABPAGE_ADVANCED = "Advanced";
		private const string GROUPBOX_PROXY_SERVER = "HTTP Proxy";

		public bool IsProxyEnabled { get; set; }

		public string ProxyHost { get; set; }
		public int ProxyPort { get; set; }
		public string ProxyUsername { get; set; }
		public string ProxyPassword { get; set; }

		/// <summary>
		/// A new proxy config stays unused until IsProxyEnabled is set and ProxyHost is filled,
		/// even though the port already holds 8080.
		/// </summary>
		public OzConf_Proxy() {
			IsProxyEnabled = false; // disabled by default
			ProxyPort = 8080;
		}

		/// <summary>
		/// Returns null when the proxy is disabled or has no host, which callers can pass on as "no
		/// proxy". Otherwise it builds a proxy at host and port that skips local addresses and
		/// always carries credentials, even when the username and password are null.
		/// </summary>
		public IWebProxy ToWebProxy() {
			if(!IsProxyEnabled) return null;
			if(string.IsNullOrEmpty(ProxyHost)) return null;
			System.Net.NetworkCredential pc = new System.Net.NetworkCredential(ProxyUsername, ProxyPassword);
			WebProxy proxy = new WebProxy(ProxyHost, ProxyPort);
			proxy.BypassProxyOnLocal = true;
			proxy.Credentials = pc;
			return proxy;
		}
	}
}
