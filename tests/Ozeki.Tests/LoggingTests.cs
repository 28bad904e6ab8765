/*
 * Tests of OzLogger and its messages: how a written line is formatted, how multi-line text is
 * split, how repeats are held and counted, reset, the source registry, parsing a line back, and
 * progress-monitor logging. Each test creates its own source and subscribes to OzLogger.OnLogWrite
 * only around the logging it checks. Most tests do this through Lines, which also cuts off the
 * timestamp so expected lines compare exactly.
 */
using System;
using System.Collections.Generic;
using System.Linq;
using System.Threading;

namespace Ozeki.Tests {

	public class LoggingTests {

		// OzLogger's event is static: each test reads only the lines of its own log source.
		private static List<string> Lines(OzLogSource source, Action action) {
			List<string> lines = new List<string>();
			EventHandler<OzLoggerEventArgs> handler = (sender, e) => {
				// The lock is needed because the parallel repeat test raises the event from four
				// threads at once.
				lock(lines) {
					if(e.LogMessage.LogSource == source) lines.Add(e.LogMessage.ToString());
				}
			};
			OzLogger.OnLogWrite += handler;
			try {
				action();
			} finally {
				// Unsubscribing in finally keeps a failing action from leaving the handler on the
				// static event.
				OzLogger.OnLogWrite -= handler;
			}
			// DateFormat.Length + 1 skips the timestamp and the space after it, so each line
			// starts at the level.
			return lines.Select(l => l.Substring(OzLogMessage.DateFormat.Length + 1)).ToList(); // without the timestamp
		}

		[Fact]
		public void LogReachesSubscribersAsFormattedLine() {
			OzLogSource source = OzLogSource.Create("Logger Job");
			string line = null;
			EventHandler<OzLoggerEventArgs> handler = (sender, e) => {
				// The sender of OnLogWrite is the log source, so comparing it drops lines from
				// other tests.
				if(sender == source) line = e.LogMessage.ToString();
			};
			OzLogger.OnLogWrite += handler;
			OzLogger.Log(source, LogLevel.Information, "text");
			OzLogger.OnLogWrite -= handler;
			// The space in the source name is written as an underscore, and Information is written
			// as INFO.
			Assert.Matches(@"^\d{4}-\d\d-\d\d \d\d:\d\d:\d\d\.\d{3} INFO Logger_Job: text$", line);
		}

		[Fact]
		public void LogSplitsLinesAndPrefixesAllButTheFirst() {
			OzLogSource source = OzLogSource.Create("Logger Lines");
			List<string> lines = Lines(source, () => {
				// Expected here: empty lines are dropped, both \r\n and \n split lines, and the
				// prefix goes on every line but the first.
				OzLogger.Log(source, LogLevel.Warning, "pre", "one\r\n\r\ntwo\nthree");
				// With the extra false argument the first line gets the prefix too.
				OzLogger.Log(source, LogLevel.Information, "pre", "four\nfive", false);
				// A source listed twice still yields one line, as the expected list shows.
				OzLogger.Log(new[] { source, source }, LogLevel.Error, "six");
				OzLogger.Log(source, new OzLogMessage(LogLevel.Debug, "seven"));
			});
			Assert.Equal(new[] {
				"WARN Logger_Lines: one", "WARN Logger_Lines: pre two", "WARN Logger_Lines: pre three",
				"INFO Logger_Lines: pre four", "INFO Logger_Lines: pre five",
				"ERRO Logger_Lines: six", "DEBU Logger_Lines: seven" }, lines);
		}

		[Fact]
		public void RepeatedMessagesAreHeldAndCounted() {
			OzLogSource source = OzLogSource.Create("Logger Repeat");
			List<string> lines = Lines(source, () => {
				OzLogger.Log(source, LogLevel.Information, "a");
				OzLogger.Log(source, LogLevel.Information, "a");
				OzLogger.Log(source, LogLevel.Information, "b");
				OzLogger.Log(source, LogLevel.Information, "b");
				OzLogger.Log(source, LogLevel.Information, "b");
				OzLogger.Log(source, LogLevel.Information, "c");
			});
			// Trace: the first a passes and the second is held. When b arrives it flushes the held
			// a as a plain line, because it was held once and so gets no count, then passes. The
			// next two b are held until c flushes them as "b (2 times)".
			Assert.Equal(new[] {
				"INFO Logger_Repeat: a", "INFO Logger_Repeat: a", "INFO Logger_Repeat: b",
				"INFO Logger_Repeat: b (2 times)", "INFO Logger_Repeat: c" }, lines);

			// Threads logging to one source at once lose no repeat and pass nothing twice.
			List<string> parallel = Lines(source, () => {
				// The barrier starts all four threads together, so the held count is updated
				// concurrently.
				Barrier start = new Barrier(4);
				List<Thread> threads = Enumerable.Range(0, 4).Select(t => new Thread(() => {
					start.SignalAndWait();
					for(int i = 0; i < 10000; i++) OzLogger.Log(source, LogLevel.Information, "d");
				})).ToList();
				threads.ForEach(t => t.Start());
				threads.ForEach(t => t.Join());
				OzLogger.Log(source, LogLevel.Information, "e");
			});
			// 4 threads × 10000 = 40000 d messages. The first passes, and the other 39999 are
			// counted and flushed by e.
			Assert.Equal(new[] { "INFO Logger_Repeat: d", "INFO Logger_Repeat: d (39999 times)", "INFO Logger_Repeat: e" }, parallel);
		}

		[Fact]
		public void ResetDropsHeldMessageAndEmptyOrSourcelessLogsNothing() {
			OzLogSource source = OzLogSource.Create("Logger Reset");
			object resetSender = null;
			EventHandler onReset = (sender, e) => {
				if(sender == source) resetSender = sender;
			};
			int sourceless = 0;
			EventHandler<OzLoggerEventArgs> onWrite = (sender, e) => {
				if(e.LogMessage.LogMessage == "no source for Logger Reset") sourceless++;
			};
			OzLogger.OnReset += onReset;
			OzLogger.OnLogWrite += onWrite;
			List<string> lines = Lines(source, () => {
				OzLogger.Log(source, LogLevel.Information, "held");
				OzLogger.Log(source, LogLevel.Information, "held");
				// Reset drops the held second "held", so no flushed copy appears before "after".
				// It also raises OnReset with the source as sender.
				OzLogger.Reset(source);
				OzLogger.Log(source, LogLevel.Information, "after");
				// An empty message and a null source produce no line. onWrite counts the
				// null-source text to show it never reaches subscribers.
				OzLogger.Log(source, LogLevel.Information, "");
				OzLogger.Log((OzLogSource)null, LogLevel.Information, "no source for Logger Reset");
			});
			OzLogger.OnReset -= onReset;
			OzLogger.OnLogWrite -= onWrite;
			Assert.Same(source, resetSender);
			Assert.Equal(new[] { "INFO Logger_Reset: held", "INFO Logger_Reset: after" }, lines);
			Assert.Equal(0, sourceless);
		}

		[Fact]
		public void RegistryKeepsOneSourcePerName() {
			// The backslash is stored as a forward slash, and Create with the same name returns
			// the same instance.
			OzLogSource source = OzLogSource.Create(@"Registry\Job");
			Assert.Equal("Registry/Job", source.Name);
			Assert.Same(source, OzLogSource.Create("Registry/Job"));
			Assert.Equal("DefaultLog", OzLogSource.Create("").Name);
			Assert.Contains("Registry/Job", OzLogSource.List());
			Assert.True(OzLogSource.Exists("Registry/Job", out OzLogSource found));
			Assert.Same(source, found);
			Assert.False(OzLogSource.Exists("", out found));
			Assert.Equal("Ozeki", OzLogSource.Default.Name);
			Assert.Equal("Program", OzLogger.DefaultLogSource.Name);

			// After Unregister the name is free, so Create builds a new source.
			OzLogSource.Unregister(source);
			Assert.False(OzLogSource.Exists("Registry/Job", out found));
			Assert.Null(found);
			Assert.NotSame(source, OzLogSource.Create("Registry/Job"));
		}

		[Fact]
		public void ParseReadsBackALineThatToStringWrote() {
			// Parse reverses ToString: the underscore in the sender turns back into a space, and
			// INFO maps to Information.
			OzLogMessage message = new OzLogMessage().Parse("2016-08-09 12:17:04.741 INFO First_Prog: This is a line");
			Assert.Equal("2016-08-09 12:17:04.741", message.TimeStamp);
			Assert.Equal(LogLevel.Information, message.LogLevel);
			Assert.Equal("First Prog", message.LogSource.Name);
			Assert.Equal("This is a line", message.LogMessage);
			Assert.Equal("2016-08-09 12:17:04.741 INFO First_Prog: This is a line", message.ToString());
		}

		[Fact]
		public void ParseKnowsEachLevelAndRejectsWhatItCannotRead() {
			OzLogSource source = OzLogSource.Create("Parse Levels");
			foreach(LogLevel level in new[] { LogLevel.Error, LogLevel.Warning, LogLevel.Information, LogLevel.Debug, LogLevel.Trace }) {
				// A colon inside the text checks that Parse keeps the whole message after the
				// sender.
				OzLogMessage written = new OzLogMessage(source, level, "", "text: with colon");
				OzLogMessage parsed = new OzLogMessage().Parse(written.ToString());
				Assert.Equal(level, parsed.LogLevel);
				// Equals holds because the parsed message carries the written timestamp, level,
				// source and text.
				Assert.True(written.Equals(parsed));
			}
			// An unknown level, a line without a sender colon and an empty line all make Parse
			// return null.
			Assert.Null(new OzLogMessage().Parse("2016-08-09 12:17:04.741 NOTE First_Prog: text"));
			Assert.Null(new OzLogMessage().Parse("2016-08-09 12:17:04.741 INFO no sender here"));
			Assert.Null(new OzLogMessage().Parse(""));
		}

		[Fact]
		public void MessagesCompareAndFormat() {
			OzLogSource source = OzLogSource.Create("Format Job");
			OzLogMessage first = new OzLogMessage(source, LogLevel.Warning, "", "same");
			OzLogMessage second = new OzLogMessage().Parse("2000-01-01 00:00:00.000 WARN Format_Job: same");
			// EqualsMessage ignores the timestamp, which differs here, but not the level. Equals
			// does take the timestamp into account.
			Assert.True(first.EqualsMessage(second));
			Assert.False(first.Equals(second));
			Assert.False(first.EqualsMessage(new OzLogMessage(source, LogLevel.Error, "", "same")));

			OzLogMessage prefixed = new OzLogMessage(source, LogLevel.Information, "pre", "text");
			Assert.EndsWith(" INFO Format_Job: pre text", prefixed.ToString());
			// For the two-line text only the ending is checked: its last line carries the prefix.
			Assert.EndsWith(" INFO Format_Job: pre b", new OzLogMessage(source, LogLevel.Information, "pre", "a\nb").ToString());
			// Both formatters produce the same text as the message's own ToString.
			Assert.Equal(prefixed.ToString(), new OzLogFormatter().Format(prefixed));
			Assert.Equal(first.ToString(), new OzLogFormatter_PlainText().Format(first));
		}

		[Fact]
		public void ProgressMonitorLogsEachStep() {
			OzLogSource source = OzLogSource.Create("Progress Job");
			OzLogSource other = OzLogSource.Create("Progress Other");
			List<string> others = null;
			List<string> lines = Lines(source, () => {
				// Each monitor call logs one line. Started, progress and Completed are logged at
				// INFO, and Failed at WARN.
				IOzProgressMonitor monitor = new OzProgressMonitorWithEventLog(source, "Download");
				monitor.Started(null);
				monitor.ProgressUpdated_Download(50, 5, 10, null);
				monitor.Completed(null);
				monitor.Failed(null);
				// Lines nested on another source checks that an array naming the same source twice
				// logs Started once.
				others = Lines(other, () => new OzProgressMonitorWithEventLog(new[] { other, other }, "Upload").Started(null));
			});
			Assert.Equal(new[] {
				"INFO Progress_Job: Download started.", "INFO Progress_Job: Download progress: 50%",
				"INFO Progress_Job: Download completed.", "WARN Progress_Job: Download failed." }, lines);
			Assert.Equal(new[] { "INFO Progress_Other: Upload started." }, others);
		}
	}
}
