/*
 * Carries everything one HTTP request needs and, after it runs, what came back: the URL,
 * credentials, proxy and TLS options, headers and body going out, then the status, headers, body,
 * error text and log text coming in. Both header dictionaries are created lazily, and the
 * content-type helpers replace any existing entry instead of adding a second one.
 */
using System;
using System.Collections.Generic;
using System.Net;
using Ozeki;

namespace Ozeki {

	public class OzHttpDownloadParams {
		public string Url;
		public IOzProgressMonitor ProgressMonitor;
		public OzConf_HttpClient ProxyConfig;
		public string HttpBasicUsername;
		public string HttpBasicPassword;
		public string UserAgent;
		public Object StateObject;
		public bool Async;
		public bool ResponseEncodingIsInHttpHeader;
		public int TimeoutInSec;
		public System.Net.WebClientEx Client;
		public bool KeepAlive;
		public bool DisableCertificateValidation;

		/// <summary>
		/// Do not send "Expect 100-continue" header. 
		/// This could increase perforance but some software could cause errors 
		/// if "Expect 100-continue" header is missing from the request header.
		/// </summary>
		public bool DisableExpect100Continue;

		/// <summary>
		/// Disable ozekiGUID and ozekiINST headers.
		/// </summary>
		public bool DisableAttachOzekiHeaders;

		public HTTPRequestMethod RequestMethod;
		public string PostData;
		public OzSslProtocolVersion SecurityProtocol;

		/// <summary>
		/// Null until first read; setting RequestHeaders to null makes the next read create a fresh
		/// empty dictionary.
		/// </summary>
		private System.Collections.Generic.Dictionary<string, string> _requestHeaders = null;

		/// <summary>
		/// HTTP Headers Sent By the Client
		/// </summary>
		public System.Collections.Generic.Dictionary<string, string> RequestHeaders {
			get {
				return _requestHeaders ?? (_requestHeaders = new System.Collections.Generic.Dictionary<string, string>());
			}
			set {
				_requestHeaders = value;
			}
		}

		public const string RequestHeader_ContentType = "Content-Type";
		public const string RequestHeader_ContentType_Json = "application/json";
		public const string RequestHeader_ContentType_Form = "application/x-www-form-urlencoded";

		/// <summary>
		/// Removing before adding is needed because Dictionary.Add throws on a duplicate key. Keys
		/// in the lazily created dictionary compare case-sensitively, so only "Content-Type" with
		/// this exact casing is replaced.
		/// </summary>
		public void SetContentTypeToJSON() {
			if(RequestHeaders.ContainsKey(RequestHeader_ContentType)) RequestHeaders.Remove(RequestHeader_ContentType);
			RequestHeaders.Add(RequestHeader_ContentType, RequestHeader_ContentType_Json);
		}

		public void SetContentTypeToForm() {
			if(RequestHeaders.ContainsKey(RequestHeader_ContentType)) RequestHeaders.Remove(RequestHeader_ContentType);
			RequestHeaders.Add(RequestHeader_ContentType, RequestHeader_ContentType_Form);
		}

		public void SetContentType(string contentType) {
			if(RequestHeaders.ContainsKey(RequestHeader_ContentType)) RequestHeaders.Remove(RequestHeader_ContentType);
			RequestHeaders.Add(RequestHeader_ContentType, contentType);
		}

		public string ResponseUrl;
		public string ResponseString;
		public byte[] ResponseBytes;
		public string ResponseFilePath;
		private Dictionary<string, string> _responseHeaders = null;

		/// <summary>
		/// HTTP Headers Received by the Client
		/// </summary>
		public Dictionary<string, string> ResponseHeaders {
			get {
				return _responseHeaders ?? (_responseHeaders = new Dictionary<string, string>());
			}
			set {
				_responseHeaders = value;
			}
		}

		public HttpStatusCode ResponseStatusCode;
		/// <summary>
		/// The range is inclusive: 200 and 204 count as success, while 199 and any 3xx redirect do
		/// not.
		/// </summary>
		public bool IsSuccessResponseStatusCode {
			get {
				return (int)ResponseStatusCode >= 200 && (int)ResponseStatusCode <= 299;
			}
		}

		public string Error;
		public string LogRequest;
		public string LogResponse;
		/// <summary>
		/// String concatenation treats a null part as empty, so this never returns null.
		/// </summary>
		public string Log {
			get {
				return LogRequest + LogResponse;
			}
		}

		/// <summary>
		/// Requests get a one-hour timeout (3600 seconds) and keep-alive by default.
		/// </summary>
		public OzHttpDownloadParams() {
			TimeoutInSec = 3600;
			KeepAlive = true;
		}

		public override string ToString() {
			return Url ?? "";
		}
	}
}
