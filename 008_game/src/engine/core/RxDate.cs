using System;
using System.Globalization;
using _root;

namespace engine.core
{
	/// <summary>
	/// Dates are plain numbers of milliseconds since 1970-01-01 UTC, as the server sends them. NaN
	/// means "no date". These helpers read the clock, compare dates and turn them into text.
	/// </summary>
	public class RxDate : _root.Object
	{
		private static readonly DateTime s_epoch = new DateTime(1970, 1, 1, 0, 0, 0, DateTimeKind.Utc);
		private static readonly string[] s_days = { "Sun", "Mon", "Tue", "Wed", "Thu", "Fri", "Sat" };
		private static readonly string[] s_months = { "Jan", "Feb", "Mar", "Apr", "May", "Jun", "Jul", "Aug", "Sep", "Oct", "Nov", "Dec" };

		/// <summary>
		/// Set from the debug console to test time-based features; added to Now(true) only.
		/// </summary>
		private static double s_debugTimeOffset = 0;

		public RxDate() : base()
		{
		}

		/// <summary>
		/// The current time. Game logic compared with server dates passes true (the default), which
		/// adds the debug time offset; timing of requests and network traffic passes false to get
		/// the plain clock.
		/// </summary>
		public static double Now(bool useDebugOffset = true)
		{
			double now = (double)DateTimeOffset.UtcNow.ToUnixTimeMilliseconds();
			if (useDebugOffset)
			{
				now += s_debugTimeOffset;
			}
			return now;
		}

		/// <summary>
		/// Offset in milliseconds.
		/// </summary>
		public static void SetDebugTimeOffset(double offset)
		{
			s_debugTimeOffset = offset;
		}

		public static double GetDebugTimeOffset()
		{
			return s_debugTimeOffset;
		}

		/// <summary>
		/// A date is valid when it is a positive number; NaN (no date from the server) and zero are
		/// not.
		/// </summary>
		public static bool IsValid(double date)
		{
			return !double.IsNaN(date) && !double.IsInfinity(date) && date > 0;
		}

		public static bool IsAAfterB(double a, double b)
		{
			return a > b;
		}

		public static bool IsABeforeB(double a, double b)
		{
			return a < b;
		}

		/// <summary>
		/// Whole seconds from a to b, cut toward zero; negative when b is before a, 0 when either
		/// is not a date.
		/// </summary>
		public static int GetSecondsFromAUntilB(double a, double b)
		{
			return PlayScript.DynamicRuntime.PSConverter.ToInt((b - a) / 1000.0);
		}

		/// <summary>
		/// UTC date and time as "2015-03-04 20:05:09". Not a date gives "n/a".
		/// </summary>
		public static string ToCompactString(double date)
		{
			if (double.IsNaN(date) || double.IsInfinity(date))
			{
				return "n/a";
			}
			return ToDateTime(date).ToString("yyyy-MM-dd HH:mm:ss", CultureInfo.InvariantCulture);
		}

		/// <summary>
		/// A span of milliseconds as hours, minutes, seconds and milliseconds, "26:03:09.250"; the
		/// hours are not wrapped at a day.
		/// </summary>
		public static string ToTimeString(double milliseconds)
		{
			if (double.IsNaN(milliseconds) || double.IsInfinity(milliseconds))
			{
				return "n/a";
			}
			string sign = milliseconds < 0 ? "-" : "";
			long ms = (long)System.Math.Abs(milliseconds);
			long hours = ms / 3600000;
			long minutes = (ms / 60000) % 60;
			long seconds = (ms / 1000) % 60;
			long rest = ms % 1000;
			return sign + hours.ToString("00", CultureInfo.InvariantCulture) + ":" + minutes.ToString("00", CultureInfo.InvariantCulture) + ":" +
				seconds.ToString("00", CultureInfo.InvariantCulture) + "." + rest.ToString("000", CultureInfo.InvariantCulture);
		}

		/// <summary>
		/// Local time in the form of an ActionScript Date: "Wed Mar 4 12:05:09 GMT-0800 2015".
		/// </summary>
		public static string toString(double date)
		{
			if (double.IsNaN(date) || double.IsInfinity(date))
			{
				return "Invalid Date";
			}
			DateTime utc = ToDateTime(date);
			DateTime local = utc.ToLocalTime();
			TimeSpan offset = TimeZoneInfo.Local.GetUtcOffset(utc);
			string offsetText = (offset < TimeSpan.Zero ? "-" : "+") + System.Math.Abs(offset.Hours).ToString("00", CultureInfo.InvariantCulture) +
				System.Math.Abs(offset.Minutes).ToString("00", CultureInfo.InvariantCulture);
			return s_days[(int)local.DayOfWeek] + " " + s_months[local.Month - 1] + " " + local.Day + " " +
				local.ToString("HH:mm:ss", CultureInfo.InvariantCulture) + " GMT" + offsetText + " " + local.Year;
		}

		/// <summary>
		/// UTC time in the form of an ActionScript Date: "Wed Mar 4 20:05:09 2015 UTC".
		/// </summary>
		public static string toUTCString(double date)
		{
			if (double.IsNaN(date) || double.IsInfinity(date))
			{
				return "Invalid Date";
			}
			DateTime utc = ToDateTime(date);
			return s_days[(int)utc.DayOfWeek] + " " + s_months[utc.Month - 1] + " " + utc.Day + " " +
				utc.ToString("HH:mm:ss", CultureInfo.InvariantCulture) + " " + utc.Year + " UTC";
		}

		/// <summary>
		/// Reads a date written in a data table or a server row: "2015-03-04", "2015-03-04 20:05",
		/// "2015-03-04 20:05:09" (or with 'T', or with '/' between the date parts), optionally
		/// followed by "Z" or an offset such as "+01:00", which then wins. A string of digits only
		/// is already a number of milliseconds. Without an offset the text is read as UTC when isUTC
		/// is true and as local time otherwise. Text that is not a date gives NaN.
		/// </summary>
		public static double ToMillisecondsSinceEpoch(string dateString, bool isUTC)
		{
			if (dateString == null)
			{
				return double.NaN;
			}
			string text = dateString.Trim();
			if (text.Length == 0)
			{
				return double.NaN;
			}

			bool digitsOnly = true;
			foreach (char c in text)
			{
				if (!char.IsDigit(c))
				{
					digitsOnly = false;
					break;
				}
			}
			if (digitsOnly && text.Length > 8)
			{
				return double.Parse(text, CultureInfo.InvariantCulture);
			}

			text = text.Replace('/', '-');
			string[] formats =
			{
				"yyyy-M-d", "yyyy-M-d H:m", "yyyy-M-d H:m:s", "yyyy-M-d H:m:s.FFF",
				"yyyy-M-d'T'H:m", "yyyy-M-d'T'H:m:s", "yyyy-M-d'T'H:m:s.FFF",
				"yyyy-M-d H:m:sK", "yyyy-M-d H:m:s.FFFK", "yyyy-M-d'T'H:m:sK", "yyyy-M-d'T'H:m:s.FFFK", "yyyy-M-d H:mK", "yyyy-M-d'T'H:mK"
			};
			DateTimeStyles styles = DateTimeStyles.AllowWhiteSpaces | (isUTC ? DateTimeStyles.AssumeUniversal : DateTimeStyles.AssumeLocal);
			DateTimeOffset parsed;
			if (DateTimeOffset.TryParseExact(text, formats, CultureInfo.InvariantCulture, styles, out parsed))
			{
				return (double)parsed.ToUnixTimeMilliseconds();
			}
			return double.NaN;
		}

		/// <summary>
		/// ToMillisecondsSinceEpoch for text written in UTC, which is what the data tables use.
		/// </summary>
		public static double ToMillisecondsSinceEpochUTC(string dateString, bool isUTC = true)
		{
			return ToMillisecondsSinceEpoch(dateString, isUTC);
		}

		private static DateTime ToDateTime(double date)
		{
			return s_epoch.AddMilliseconds(date);
		}
	}
}
