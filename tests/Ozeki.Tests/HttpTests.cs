/*
 * Tests of the HTTP helpers: turning proxy settings into a WebProxy, request parameter headers,
 * logs and success ranges, the server certificate callback, and the replaceable request executor.
 * The executor test serves one request from an HttpListener on a free loopback port and reads the
 * reply through OzWebRequestExecutor.Instance. It then swaps that static instance for a do-nothing
 * executor and restores it in a finally block, so later tests see the default again.
 */
using System;
using System.IO;
using System.Net;
using System.Net.Security;
using System.Net.Sockets;
using System.Text;
using System.Threading.Tasks;

namespace Ozeki.Tests {

	public class HttpTests {

		[Fact]
		public void ProxyIsBuiltOnlyWhenEnabledWithAHost() {
			OzConf_Proxy conf = new OzConf_HttpClient().Proxy;
			conf.ProxyHost = "proxy.example";
			Assert.Null(conf.ToWebProxy());
			conf.IsProxyEnabled = true;
			conf.ProxyHost = "";
			Assert.Null(conf.ToWebProxy());

			conf.ProxyHost = "proxy.example";
			conf.ProxyPort = 3128;
			conf.ProxyUsername = "user";
			conf.ProxyPassword = "secret";
			WebProxy proxy = Assert.IsType<WebProxy>(conf.ToWebProxy());
			Assert.Equal(new Uri("http://proxy.example:3128/"), proxy.Address);
			Assert.True(proxy.BypassProxyOnLocal);
			NetworkCredential credential = proxy.Credentials.GetCredential(proxy.Address, "Basic");
			Assert.Equal("user", credential.UserName);
			Assert.Equal("secret", credential.Password);
		}

		[Fact]
		public void RequestParamsKeepOneContentTypeAndReadTheResponse() {
			OzHttpUploadFilesParams request = new OzHttpUploadFilesParams();
			Assert.Equal("", request.ToString());
			request.Url = "http://127.0.0.1/upload";
			Assert.Equal("http://127.0.0.1/upload", request.ToString());

			// Each setter replaces the earlier content type, so after three calls a single header
			// entry remains.
			request.SetContentTypeToJSON();
			Assert.Equal("application/json", request.RequestHeaders["Content-Type"]);
			request.SetContentTypeToForm();
			Assert.Equal("application/x-www-form-urlencoded", request.RequestHeaders["Content-Type"]);
			request.SetContentType("text/plain");
			Assert.Equal("text/plain", Assert.Single(request.RequestHeaders).Value);

			request.LogRequest = "request;";
			request.LogResponse = "response;";
			// Log is the request log followed by the response log.
			Assert.Equal("request;response;", request.Log);
			// The codes just outside and at both ends of 200 to 299 pin both bounds of the success
			// range.
			foreach(int code in new[] { 199, 200, 299, 300 }) {
				request.ResponseStatusCode = (HttpStatusCode)code;
				Assert.Equal(code >= 200 && code <= 299, request.IsSuccessResponseStatusCode);
			}
		}

		[Fact]
		public void CertificateWithErrorsIsAcceptedOnlyWhenAskedTo() {
			foreach(bool acceptAll in new[] { false, true }) {
				HttpWebRequest request = WebRequest.CreateHttp("https://localhost/");
				OzServerCertValidation.SetServerValidation(request, acceptAll);
				RemoteCertificateValidationCallback callback = request.ServerCertificateValidationCallback;
				// Null certificate and chain are enough because the result here depends only on
				// the policy errors passed in. No errors is accepted in both modes; a name
				// mismatch only when acceptAll is true.
				Assert.True(callback(request, null, null, SslPolicyErrors.None));
				Assert.Equal(acceptAll, callback(request, null, null, SslPolicyErrors.RemoteCertificateNameMismatch));
			}
		}

		/// <summary>
		/// Minimal executor, used only to see that SetInstance replaces the static executor.
		/// </summary>
		private class FixedExecutor : IOzWebRequestExecutor {
			public WebResponse ExecuteRequest(WebRequest request) {
				return null;
			}

			public void ManageRequestTimeout(WebClientEx client) {
			}
		}

		[Fact]
		public void ExecutorReturnsTheServersResponseAndCanBeReplaced() {
			// Binding port 0 lets the OS pick a free port. The probe is stopped so the
			// HttpListener can take that port.
			TcpListener probe = new TcpListener(IPAddress.Loopback, 0);
			probe.Start();
			string url = "http://127.0.0.1:" + ((IPEndPoint)probe.LocalEndpoint).Port + "/";
			probe.Stop();
			using(HttpListener listener = new HttpListener()) {
				listener.Prefixes.Add(url);
				listener.Start();
				Task serve = Task.Run(() => {
					HttpListenerContext context = listener.GetContext();
					byte[] body = Encoding.UTF8.GetBytes("served " + context.Request.Url.AbsolutePath);
					context.Response.StatusCode = 202;
					context.Response.OutputStream.Write(body, 0, body.Length);
					context.Response.Close();
				});
				using(HttpWebResponse response = (HttpWebResponse)OzWebRequestExecutor.Instance.ExecuteRequest(WebRequest.Create(url + "path"))) {
					Assert.Equal(HttpStatusCode.Accepted, response.StatusCode);
					Assert.Equal("served /path", new StreamReader(response.GetResponseStream()).ReadToEnd());
				}
				// Waiting only after the response has been read lets an exception on the serving
				// task fail the test.
				serve.Wait();
			}

			// Only checks that the default executor accepts a fresh client without throwing.
			OzWebRequestExecutor.Instance.ManageRequestTimeout(new WebClientEx());
			FixedExecutor replacement = new FixedExecutor();
			OzWebRequestExecutor.SetInstance(replacement);
			try {
				Assert.Same(replacement, OzWebRequestExecutor.Instance);
			} finally {
				// Passing null brings back a default executor, as the asserts below show. Doing it
				// in finally keeps the replacement from reaching other tests through the static.
				OzWebRequestExecutor.SetInstance(null);
			}
			Assert.NotNull(OzWebRequestExecutor.Instance);
			Assert.IsNotType<FixedExecutor>(OzWebRequestExecutor.Instance);
		}
	}
}
