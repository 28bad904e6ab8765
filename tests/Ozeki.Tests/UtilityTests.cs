/*
 * Tests of the OzDateTime and OzGZIP helpers: current-time values and their string forms, Unix and
 * UTC conversions, week-day arithmetic, rounding, GZIP round trips, header detection and directory
 * creation. Values read from the clock are compared through Close with two seconds of slack. The
 * rest build on a fixed Monday, so week and rounding results do not depend on the day the tests
 * run.
 */
using System;
using System.Globalization;
using System.IO;
using System.Text;

namespace Ozeki.Tests {

	public class UtilityTests {

		/// <summary>
		/// Fixed Monday at midnight, the base for the Unix, week and rounding tests.
		/// </summary>
		private static readonly DateTime Monday = new DateTime(2026, 12, 7);

		private static void Close(DateTime expected, DateTime actual) {
			// Two seconds either way absorbs the time between reading the helper and reading
			// DateTime.
			Assert.InRange((actual - expected).TotalSeconds, -2, 2);
		}

		[Fact]
		public void CachedNowFollowsTheClock() {
			Close(DateTime.Now, OzDateTime.Now);
			Close(DateTime.UtcNow, OzDateTime.UtcNow);
			Close(DateTime.Now, DateTime.Parse(OzDateTime.NowString, CultureInfo.InvariantCulture));
			// The MySQL-format strings parse back with MySQLFormat and land within the slack of
			// local or UTC now.
			Close(DateTime.Now, DateTime.ParseExact(OzDateTime.NowMySQLString, OzDateTime.MySQLFormat, null));
			Close(DateTime.UtcNow, DateTime.ParseExact(OzDateTime.UtcNowMySQLString, OzDateTime.MySQLFormat, null));
			Close(DateTime.Today, DateTime.ParseExact(OzDateTime.TodayMySQLString, "yyyy-MM-dd", null));
			Assert.Matches(@"^\d{4}-\d\d-\d\d_\d\d-\d\d-\d\d$", OzDateTime.NowStringAsFileName);
			Assert.InRange(OzDateTime.UnixNow - OzDateTime.DateTimeToUnix(DateTime.Now), -2, 2);
			Assert.InRange(OzDateTime.UnixNowUtc - OzDateTime.DateTimeToUnix(DateTime.UtcNow), -2, 2);
		}

		[Fact]
		public void UnixAndUtcConversionsGoBothWays() {
			Assert.Equal(1796601600, OzDateTime.DateTimeToUnix(Monday));
			// Fractional Unix seconds are kept: 1796601601.5 is 1.5 s past Monday's value, so it
			// maps to Monday plus 1.5 s.
			Assert.Equal(Monday.AddSeconds(1.5), OzDateTime.UnixToDateTime(1796601601.5));
			Assert.True(OzDateTime.UnixToDateTime("1796601600", out DateTime parsed));
			Assert.Equal(Monday, parsed);
			// The string overload reports a failed parse through its bool instead of throwing.
			Assert.False(OzDateTime.UnixToDateTime("no number", out parsed));

			DateTime local = Monday.AddHours(13.5);
			// ToUtcString converts local time to UTC before formatting, and FromUtcString converts
			// it back to the same local time.
			Assert.Equal(local.ToUniversalTime().ToString(OzDateTime.MySQLFormat), OzDateTime.ToUtcString(local));
			Assert.Equal(local, OzDateTime.FromUtcString(OzDateTime.ToUtcString(local)));
			// DateTime.MinValue survives the round trip unchanged.
			Assert.Equal(DateTime.MinValue, OzDateTime.FromUtcString(OzDateTime.ToUtcString(DateTime.MinValue)));
			// An unparsable string yields roughly the current time rather than an error.
			Close(DateTime.Now, OzDateTime.FromUtcString("no date"));
		}

		[Fact]
		public void WeekDaysAndRounding() {
			DateTime sunday = Monday.AddDays(6).AddHours(15);
			// Days count Monday as 1 and Sunday as 7. DayString accepts both 0 and 7 for Sunday
			// and gives an empty string out of range.
			Assert.Equal(1, OzDateTime.DayNumber(Monday));
			Assert.Equal(7, OzDateTime.DayNumber(sunday));
			Assert.Equal("Sunday", OzDateTime.DayString(0));
			Assert.Equal("Sunday", OzDateTime.DayString(7));
			Assert.Equal("Wednesday", OzDateTime.DayString(3));
			Assert.Equal("", OzDateTime.DayString(8));
			// From Sunday 15:00, MondayOfThisWeek goes back to Monday midnight. From Monday 10:00,
			// SundayOfThisWeek returns Sunday's date with no time part.
			Assert.Equal(Monday, OzDateTime.MondayOfThisWeek(sunday));
			Assert.Equal(sunday.Date, OzDateTime.SundayOfThisWeek(Monday.AddHours(10)));
			Assert.True(OzDateTime.IsSameWeek(Monday, sunday));
			// A Sunday and the following Monday fall in different weeks.
			Assert.False(OzDateTime.IsSameWeek(sunday, sunday.AddDays(1)));
			// The zone offset depends on the machine, so the pattern accepts either sign. Adding
			// 13.75 hours formats as 13:45:00.
			Assert.Matches(@"^Mon, 7 Dec 2026 13:45:00 [+-]\d\d00$", OzDateTime.ToEmailDate(Monday.AddHours(13.75)));
			// RoundUp moves 00:01 to the next 15-minute mark, 00:15, and leaves a time already on
			// a mark unchanged.
			Assert.Equal(Monday.AddMinutes(15), OzDateTime.RoundUp(Monday.AddMinutes(1), TimeSpan.FromMinutes(15)));
			Assert.Equal(Monday.AddMinutes(15), OzDateTime.RoundUp(Monday.AddMinutes(15), TimeSpan.FromMinutes(15)));
		}

		[Fact]
		public void GzipRoundTrips() {
			// The accented letters check that the text encoding survives compression.
			string text = "hello hello hello, árvíztűrő";
			Assert.Equal(text, OzGZIP.DecompressToBase64(OzGZIP.CompressToBase64(text)));
			Assert.Equal(text, OzGZIP.DecompressToString(OzGZIP.CompressToBytes(text)));
			// CompressToString gives Base64 of the compressed bytes of the text in the given
			// encoding, here UTF-16.
			Assert.Equal(Encoding.Unicode.GetBytes(text), OzGZIP.DecompressToBytes(Convert.FromBase64String(OzGZIP.CompressToString(text, Encoding.Unicode))));
			byte[] raw = Encoding.UTF8.GetBytes(text);
			Assert.Equal(raw, OzGZIP.DecompressToBytes(OzGZIP.CompressToBytes(raw)));

			MemoryStream compressed = new MemoryStream();
			Assert.True(OzGZIP.CompressToStream(compressed, raw, true));
			// Writing leaves the stream at its end, so it is rewound before decompressing.
			compressed.Position = 0;
			Assert.Equal(raw, OzGZIP.DecompressToStream(compressed).ToArray());

			string dir = Path.Combine(Path.GetTempPath(), "OzGZIP-" + Guid.NewGuid().ToString("N"));
			string file = Path.Combine(dir, "sub", "text.txt");
			try {
				// The sub folder does not exist yet, so success shows that DecompressToFile
				// creates missing directories.
				Assert.True(OzGZIP.DecompressToFile(new MemoryStream(OzGZIP.CompressToBytes(raw)), file));
				Assert.Equal(text, File.ReadAllText(file));
			} finally {
				// The recursive delete removes the temp folder even when an assert failed.
				Directory.Delete(dir, true);
			}
		}

		[Fact]
		public void IsGzipKnowsTheHeader() {
			Assert.True(OzGZIP.IsGZIP(OzGZIP.CompressToBytes("hello hello hello")));
			// Two 11-byte arrays that differ in one byte are both accepted. The same bytes cut to
			// 10 are rejected, so length counts.
			Assert.True(OzGZIP.IsGZIP(new byte[] { 0x1f, 0x8b, 0x08, 0, 0, 0, 0, 0, 0x4, 0, 1 }));
			Assert.True(OzGZIP.IsGZIP(new byte[] { 0x1f, 0x8b, 0x08, 0, 0, 0, 0, 0, 0x2, 0, 1 }));
			Assert.False(OzGZIP.IsGZIP(Encoding.UTF8.GetBytes("plain text, not compressed")));
			Assert.False(OzGZIP.IsGZIP(new byte[] { 0x1f, 0x8b, 0x08, 0, 0, 0, 0, 0, 0x4, 0 }));
		}

		[Fact]
		public void CreateDirRefusesAnEmptyNameAndLogsIt() {
			string logged = null;
			EventHandler<OzLoggerEventArgs> handler = (sender, e) => {
				if(sender == OzLogger.DefaultLogSource) logged = e.LogMessage.LogMessage;
			};
			OzLogger.OnLogWrite += handler;
			// An empty name fails, returns the reason through message, and logs the same text to
			// OzLogger.DefaultLogSource.
			bool created = OzGZIP.CreateDir("", out string message);
			OzLogger.OnLogWrite -= handler;
			Assert.False(created);
			Assert.Equal("Cannot create directory, directory name cannot NULL", message);
			Assert.Equal(message, logged);
			// An existing directory counts as success for CreateDirIfNe.
			Assert.True(OzGZIP.CreateDirIfNe(Path.GetTempPath(), out message));
		}
	}
}
