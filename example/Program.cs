/*
 * Exercises the Ozeki library in order. A log handler prints each log line and keeps the latest in
 * lastLine. Then come log, progress and GZIP calls, and the kept line is parsed back into its
 * fields. A web request runs only when a first command-line argument is given.
 */
using System;
using System.IO;
using System.Net;
using Ozeki;

// A caller of the Ozeki library: logging, progress, GZIP and, given a URL, a web request.
string lastLine = null;
// Subscribed before any logging so the later Log calls reach the console and update lastLine.
OzLogger.OnLogWrite += (sender, e) => {
	lastLine = e.LogMessage.ToString();
	Console.WriteLine(lastLine);
};

OzLogSource log = OzLogSource.Create("Example Program");
OzLogger.Log(log, LogLevel.Information, "Example started.");
OzLogger.Log(log, LogLevel.Warning, "A multi-line message:\nsecond line\nthird line");
OzLogger.Log(log, LogLevel.Information, "Repeated message");
OzLogger.Log(log, LogLevel.Information, "Repeated message");
OzLogger.Log(log, LogLevel.Information, "Repeated message");

IOzProgressMonitor monitor = new OzProgressMonitorWithEventLog(log, "Download");
monitor.Started(null);
// Four updates at 25, 50, 75 and 100 percent, each scaled to a 1000 total: for example, 50 sends
// 500 of 1000.
for(int percent = 25; percent <= 100; percent += 25) monitor.ProgressUpdated_Download(percent, percent * 10, 1000, null);
monitor.Completed(null);

string text = "Hello, Ozeki! Hello, Ozeki! Hello, Ozeki!";
string compressed = OzGZIP.CompressToBase64(text);
Console.WriteLine("Compressed:   " + compressed);
Console.WriteLine("Decompressed: " + OzGZIP.DecompressToBase64(compressed));

// Parses the most recent line the handler received.
OzLogMessage parsed = new OzLogMessage().Parse(lastLine);
Console.WriteLine("Parsed back:  time " + parsed.TimeStamp + ", level " + parsed.LogLevel + ", source '" + parsed.LogSource.Name + "', text '" + parsed.LogMessage + "'");

if(args.Length > 0) {
	// The cast expects an HTTP response; the using blocks dispose the response and the reader.
	using(HttpWebResponse response = (HttpWebResponse)OzWebRequestExecutor.Instance.ExecuteRequest(WebRequest.Create(args[0]))) {
		using(StreamReader reader = new StreamReader(response.GetResponseStream())) {
			Console.WriteLine("Response:     " + (int)response.StatusCode + " " + response.StatusCode + ", " + reader.ReadToEnd().Length + " characters");
		}
	}
}
