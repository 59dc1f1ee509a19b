// Stands in for the PlayScript runtime: the ActionScript builtin Date over System.DateTime (milliseconds since
// 1970-01-01 UTC, local-time accessors, Date.parse).
using System;
using System.Globalization;
using PlayScript.DynamicRuntime;

namespace _root
{
	public class Date : Object
	{
		private static readonly DateTime s_epoch = new DateTime(1970, 1, 1, 0, 0, 0, DateTimeKind.Utc);
		private double m_time;

		/// <summary>new Date(): now.</summary>
		public Date()
		{
			m_time = Now();
		}

		/// <summary>new Date(milliseconds) or new Date(string).</summary>
		public Date(object value)
		{
			if (value is string) m_time = parse((string)value);
			else if (value is Date) m_time = ((Date)value).m_time;
			else m_time = PSConverter.ToNumber(value);
		}

		public Date(double millisecondsOrYear)
		{
			m_time = millisecondsOrYear;
		}

		/// <summary>new Date(year, month, day, hours, minutes, seconds, ms) in local time.</summary>
		public Date(double year, double month, double date = 1, double hour = 0, double minute = 0, double second = 0, double millisecond = 0)
		{
			m_time = FromLocal(year, month, date, hour, minute, second, millisecond);
		}

		internal static double Now()
		{
			return System.Math.Floor((DateTime.UtcNow - s_epoch).TotalMilliseconds);
		}

		private static double FromParts(double year, double month, double date, double hour, double minute, double second, double ms)
		{
			if (double.IsNaN(year) || double.IsNaN(month) || double.IsNaN(date) || double.IsNaN(hour) || double.IsNaN(minute) || double.IsNaN(second) || double.IsNaN(ms)) return double.NaN;
			int y = (int)year;
			if (y >= 0 && y <= 99) y += 1900;
			var d = new DateTime(1970, 1, 1, 0, 0, 0, DateTimeKind.Unspecified);
			try
			{
				d = d.AddYears(y - 1970).AddMonths((int)month).AddDays(date - 1).AddHours(hour).AddMinutes(minute).AddSeconds(second).AddMilliseconds(ms);
			}
			catch (ArgumentOutOfRangeException)
			{
				// Dates outside the years 1 to 9999 that DateTime can hold come out NaN here,
				// while ActionScript's Date reaches about 8.64e15 milliseconds either side of
				// 1970.
				return double.NaN;
			}
			return (d - new DateTime(1970, 1, 1)).TotalMilliseconds;
		}

		private static double FromLocal(double year, double month, double date, double hour, double minute, double second, double ms)
		{
			double t = FromParts(year, month, date, hour, minute, second, ms);
			if (double.IsNaN(t)) return t;
			var local = new DateTime(1970, 1, 1, 0, 0, 0, DateTimeKind.Local).AddMilliseconds(t);
			return (local.ToUniversalTime() - s_epoch).TotalMilliseconds;
		}

		/// <summary>Date.parse: milliseconds since the epoch for a date string, NaN if it cannot be read.</summary>
		public static double parse(string date)
		{
			if (date == null) return double.NaN;
			DateTimeOffset dto;
			string s = date.Trim();
			// ActionScript format: "Mon Jan 1 00:00:00 GMT-0800 2001" and "Mon Jan 1 2001"
			string[] formats =
			{
				"ddd MMM d HH:mm:ss 'GMT'zzz yyyy", "ddd MMM d yyyy HH:mm:ss 'GMT'zzz", "ddd MMM d HH:mm:ss yyyy", "ddd MMM d yyyy",
				"MM/dd/yyyy HH:mm:ss", "MM/dd/yyyy", "yyyy/MM/dd HH:mm:ss", "yyyy/MM/dd", "ddd, dd MMM yyyy HH:mm:ss 'GMT'",
			};
			string norm = System.Text.RegularExpressions.Regex.Replace(s, @"(GMT|UTC)([+-])(\d\d)(\d\d)", "$1$2$3:$4");
			if (DateTimeOffset.TryParseExact(norm, formats, CultureInfo.InvariantCulture, DateTimeStyles.AssumeLocal | DateTimeStyles.AllowWhiteSpaces, out dto))
			{
				return (dto.UtcDateTime - s_epoch).TotalMilliseconds;
			}
			// Strings that match none of the forms above go to .NET's own invariant-culture
			// parser, so .NET, not ActionScript's Date.parse, decides which further strings give a
			// time.
			if (DateTimeOffset.TryParse(s, CultureInfo.InvariantCulture, DateTimeStyles.AssumeLocal, out dto))
			{
				return (dto.UtcDateTime - s_epoch).TotalMilliseconds;
			}
			return double.NaN;
		}

		private DateTime Utc { get { return s_epoch.AddMilliseconds(m_time); } }
		private DateTime Local { get { return Utc.ToLocalTime(); } }
		private bool Valid { get { return !double.IsNaN(m_time) && System.Math.Abs(m_time) <= 8.64e15; } }

		public double getTime() { return m_time; }
		public double setTime(double ms) { m_time = ms; return m_time; }
		public double time { get { return m_time; } set { m_time = value; } }
		public override object valueOf() { return m_time; }

		/// <summary>
		/// Of the local-time getters, only date, day and timezoneOffset exist in this stub;
		/// ActionScript's Date also has fullYear, month, hours, minutes, seconds, milliseconds and
		/// their UTC forms.
		/// </summary>
		public double getDate() { return Valid ? Local.Day : double.NaN; }
		public double getDay() { return Valid ? (int)Local.DayOfWeek : double.NaN; }
		public double getTimezoneOffset() { return Valid ? -TimeZoneInfo.Local.GetUtcOffset(Utc).TotalMinutes : double.NaN; }

		public double date { get { return getDate(); } set { setDate(value); } }
		public double day { get { return getDay(); } }
		public double timezoneOffset { get { return getTimezoneOffset(); } }

		private double SetLocal(double y, double mo, double d, double h, double mi, double s, double ms)
		{
			m_time = FromLocal(y, mo, d, h, mi, s, ms);
			return m_time;
		}

		public double setDate(double day)
		{
			var l = Local;
			return SetLocal(l.Year, l.Month - 1, day, l.Hour, l.Minute, l.Second, l.Millisecond);
		}

		private static string Offset(DateTime utc)
		{
			var off = TimeZoneInfo.Local.GetUtcOffset(utc);
			return "GMT" + (off < TimeSpan.Zero ? "-" : "+") + System.Math.Abs(off.Hours).ToString("00") + System.Math.Abs(off.Minutes).ToString("00");
		}

		/// <summary>"Mon Jan 1 00:00:00 GMT-0800 2001", as ActionScript writes it.</summary>
		public override string toString()
		{
			if (!Valid) return "Invalid Date";
			var l = Local;
			return l.ToString("ddd MMM d HH:mm:ss ", CultureInfo.InvariantCulture) + Offset(Utc) + " " + l.Year;
		}

		public override string toLocaleString()
		{
			return Valid ? Local.ToString("ddd MMM d yyyy hh:mm:ss tt", CultureInfo.InvariantCulture) : "Invalid Date";
		}

		public string toJSON(object key = null)
		{
			return Valid ? Utc.ToString("yyyy-MM-dd'T'HH:mm:ss.fff'Z'", CultureInfo.InvariantCulture) : null;
		}
	}
}
