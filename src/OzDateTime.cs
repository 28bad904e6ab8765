/*
 * Caches the current local time, UTC time, their string forms and Unix seconds, and refreshes them
 * at most once every 800 ms under a lock, so frequent readers avoid calling DateTime.Now each
 * time. Every cached getter first calls Update, which returns at once while the cache is fresh.
 * The rest are stateless helpers for weeks, day names, e-mail dates, MySQL-style strings and Unix
 * time, all built on the one epoch and format constants.
 */
using System;
using System.Globalization;

namespace Ozeki {
	/// <summary>
	/// 	<para>An alternative for DateTime.Now, which gets extremely slow</para>
	/// </summary>
	public static class OzDateTime {

		/// <summary>
		/// Static field initializers run before this body, so lastUpdate is moved back past the
		/// interval here; the Update call then always sees the cache as stale and fills every
		/// cached field before first use.
		/// </summary>
		static OzDateTime() {
			lastUpdate = Environment.TickCount - UPDATE_INTERVAL - 1;
			Update();
		}

		#region NOW

		private static object syncObj = new object();

		private static DateTime dateTime;
		private static DateTime utcNow;
		private static volatile string dateTimeString;
		private const int UPDATE_INTERVAL = 800;
		private static volatile int lastUpdate = Environment.TickCount;

		public static int LastUpdate {
			get { return lastUpdate; }
		}

		/// <summary>
		/// Uses double-checked locking: the unlocked test skips the lock while fresh, and the test
		/// is repeated inside because another thread may have refreshed meanwhile. A negative
		/// difference (TickCount wrapped past int.MaxValue) counts as stale, so the cache still
		/// refreshes after wraparound.
		/// </summary>
		private static void Update() {
			int now = Environment.TickCount;

			if((now - lastUpdate <= UPDATE_INTERVAL) && now - lastUpdate >= 0) return;

			lock(syncObj) {
				if((now - lastUpdate <= UPDATE_INTERVAL) && now - lastUpdate >= 0) return;

				lastUpdate = now;
				dateTime = DateTime.Now;
				utcNow = DateTime.UtcNow;
				dateTimeString = dateTime.ToString(CultureInfo.InvariantCulture);
				dateTimeMySQLString = dateTime.ToString(MySQLFormat);

				// Both counts come from fresh clock reads, and the local one counts local
				// wall-clock seconds since the epoch, so UnixNow differs from UnixNowUtc by the
				// UTC offset.
				totalSeconds = (int)DateTimeToUnix(DateTime.Now);
				totalSecondsUtc = (int)DateTimeToUnix(DateTime.UtcNow);
			}
		}

		public static DateTime UtcNow {
			get {
				Update();
				return utcNow;
			}
		}

		public static DateTime Now {
			get {
				Update();
				return dateTime;
			}
		}

		public static string NowString {
			get {
				Update();
				return dateTimeString;
			}
		}

		public static TimeSpan UtcTimeZoneOffset {
			get { return TimeZone.CurrentTimeZone.GetUtcOffset(Now); }
		}

		private static volatile int totalSeconds;

		public static long UnixNow {
			get {
				Update();
				return totalSeconds;
			}
		}

		private static volatile int totalSecondsUtc;

		public static long UnixNowUtc {
			get {
				Update();
				return totalSecondsUtc;
			}
		}

		/// <summary>
		/// Spaces, dots, slashes and backslashes become underscores and colons become dashes;
		/// dashes are outside the regex range ".-/", so "yyyy-MM-dd HH:mm:ss" turns into
		/// "yyyy-MM-dd_HH-mm-ss".
		/// </summary>
		public static string NowStringAsFileName {
			get {
				Update();
				return System.Text.RegularExpressions.Regex.Replace(dateTimeMySQLString, @"[ .-/\\\\]", "_").Replace(":", "-");
			}
		}

		/// <summary>
		/// Integer division rounds the tick count up to a multiple of d: with d of 15 minutes,
		/// 10:07 gives 10:15 and 10:15 stays 10:15. A zero span makes the division throw.
		/// </summary>
		public static DateTime RoundUp(DateTime dt, TimeSpan d) {
			return new DateTime((dt.Ticks + d.Ticks - 1) / d.Ticks * d.Ticks, dt.Kind);
		}

		/// <summary>
		/// Unparsable text gives the local current time, MinValue is returned unconverted, and any
		/// other value is read as UTC and converted to local time.
		/// </summary>
		public static DateTime FromUtcString(string str) {
			DateTime dt;
			if(!DateTime.TryParse(str, out dt)) return DateTime.Now;
			if(dt == DateTime.MinValue) return DateTime.MinValue;
			return DateTime.SpecifyKind(dt, DateTimeKind.Utc).ToLocalTime();
		}

		public static string ToUtcString(DateTime dt) {
			if(dt == DateTime.MinValue) return dt.ToString(MySQLFormat);
			return dt.ToUniversalTime().ToString(MySQLFormat);
		}

		/// <summary>
		/// Numbers Monday 1 through Sunday 7, unlike DayOfWeek where Sunday is 0; the trailing 0 is
		/// never reached for a valid DayOfWeek.
		/// </summary>
		public static int DayNumber(DateTime today) {
			DayOfWeek dw = today.DayOfWeek;
			if(dw == DayOfWeek.Sunday) return 7;
			if(dw == DayOfWeek.Saturday) return 6;
			if(dw == DayOfWeek.Friday) return 5;
			if(dw == DayOfWeek.Thursday) return 4;
			if(dw == DayOfWeek.Wednesday) return 3;
			if(dw == DayOfWeek.Tuesday) return 2;
			if(dw == DayOfWeek.Monday) return 1;
			return 0;
		}

		/// <summary>
		/// Accepts both numbering schemes, so 0 and 7 both give "Sunday"; any other number gives an
		/// empty string.
		/// </summary>
		public static string DayString(int dayNumber) {
			switch(dayNumber) {
				case 0:
					return "Sunday";

				case 1:
					return "Monday";

				case 2:
					return "Tuesday";

				case 3:
					return "Wednesday";

				case 4:
					return "Thursday";

				case 5:
					return "Friday";

				case 6:
					return "Saturday";

				case 7:
					return "Sunday";
			}
			return "";
		}

		/// <summary>
		/// A Wednesday afternoon has number 3, so it steps back 2 days and the time part is
		/// dropped, giving Monday at midnight.
		/// </summary>
		public static DateTime MondayOfThisWeek(DateTime today) {
			int number = DayNumber(today);
			DateTime monday = today.AddDays(-1 * (number - 1));
			DateTime result = new DateTime(monday.Year, monday.Month, monday.Day);
			return result;
		}

		/// <summary>
		/// Steps forward 7 minus the day number, so a Sunday stays put; the time is dropped to
		/// midnight.
		/// </summary>
		public static DateTime SundayOfThisWeek(DateTime today) {
			int number = DayNumber(today);
			DateTime sunday = today.AddDays(7 - number);
			DateTime result = new DateTime(sunday.Year, sunday.Month, sunday.Day);
			return result;
		}

		public static bool IsSameWeek(DateTime date1, DateTime date2) {
			DateTime monday1 = MondayOfThisWeek(date1);
			DateTime monday2 = MondayOfThisWeek(date2);
			if(monday1 == monday2) return true;
			return false;
		}

		public static string[] Days = new string[] { "Sun", "Mon", "Tue", "Wed", "Thu", "Fri", "Sat" };
		public static string[] Months = new string[] { "Jan", "Feb", "Mar", "Apr", "May", "Jun", "Jul", "Aug", "Sep", "Oct", "Nov", "Dec" };

		/// <summary>
		/// Days is indexed by DayOfWeek with Sunday at 0. The "zz" specifier yields a signed hour
		/// offset such as "+02", and the appended "00" makes it "+0200".
		/// </summary>
		public static string ToEmailDate(DateTime date) {
			string day = Days[(int)date.DayOfWeek];
			string month = Months[date.Month - 1];
			string result = day + date.ToString(", d ") + month + " " + date.ToString("yyyy HH:mm:ss zz") + "00";
			return result;
		}

		#endregion NOW

		#region MySQL

		public const string MySQLFormat = "yyyy-MM-dd HH:mm:ss";
		public const string MySQLFormatShort = "yy-MM-dd HH:mm";
		private static volatile string dateTimeMySQLString;

		public static string NowMySQLString {
			get {
				Update();
				return dateTimeMySQLString;
			}
		}

		public static string TodayMySQLString {
			get {
				Update();
				return dateTime.ToString("yyyy-MM-dd");
			}
		}

		public static string UtcNowMySQLString {
			get {
				Update();
				return utcNow.ToString(MySQLFormat);
			}
		}

		#endregion MySQL

		#region UnixTime

		/// <summary>
		/// On a parse failure dt still gets a value, the cached local time, and false is returned.
		/// </summary>
		public static bool UnixToDateTime(string unixt, out DateTime dt) {
			double value;
			if(!double.TryParse(unixt, out value)) {
				dt = Now;
				return false;
			}
			dt = UnixToDateTime(value);
			return true;
		}

		public static DateTime UnixToDateTime(double unixt) {
			DateTime dt = epoch;
			dt = dt.AddSeconds(unixt);
			return dt;
		}

		public const string MySQLFormatExact = "yyyy-MM-dd HH:mm:ss.fff";

		/// <summary>
		/// Has Unspecified kind, so conversions to and from Unix seconds take the DateTime's clock
		/// reading as-is and apply no time-zone shift.
		/// </summary>
		public static DateTime epoch = new DateTime(1970, 1, 1, 0, 0, 0, 0);

		public static long DateTimeToUnix(DateTime dt) {
			return (long)(dt - epoch).TotalSeconds;
		}

		#endregion UnixTime
	}
}
