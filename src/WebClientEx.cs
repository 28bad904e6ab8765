namespace System.Net {
	/// <summary>
	/// Web client used by the HTTP download parameters and managed by the web request executor's timeout handling.
	/// </summary>
	public class WebClientEx : WebClient {
	}
}
