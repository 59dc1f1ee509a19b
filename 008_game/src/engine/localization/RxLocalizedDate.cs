using _root;
using game.localization;

namespace engine.localization
{
	/// <summary>
	/// Turns spans of time into localized text. Units are numbered 0 seconds, 1 minutes, 2 hours
	/// and 3 days. Unit names come from the string table (time_format_second_letter and the like,
	/// taking the number as their parameter); a missing string falls back to English.
	///
	/// Format codes of ConvertSecondsToString and GetDateString:
	/// 100 clock "1:05:09"; 101 largest unit only, short ("1h"); 102 two largest units, short
	/// ("1h 5m"); 103 largest unit only, long ("1 hour"); 104 two largest units, long ("1 hour 5
	/// minutes"); 105 always two units, short ("1h 0m").
	/// </summary>
	public class RxLocalizedDate : _root.Object
	{
		/// <summary>
		/// Presets of SecondsFormattedWithPreset.
		/// </summary>
		public class DateTime_FormatPreset : _root.Object
		{
			/// <summary>
			/// Largest unit only, short: "5m".
			/// </summary>
			public const int SHORT = 10;
			/// <summary>
			/// Two largest units, short: "5m 30s".
			/// </summary>
			public const int MEDIUM = 11;
			/// <summary>
			/// Three largest units, short: "1h 5m 30s".
			/// </summary>
			public const int LONG = 12;
			/// <summary>
			/// Clock without leading hours: "5:30", "1:05:30".
			/// </summary>
			public const int SIMPLE_COUNTDOWN = 13;

			public DateTime_FormatPreset() : base()
			{
			}
		}

		/// <summary>
		/// Preset of SecondsFormattedWithPreset: clock with hours always shown, "00:05:30".
		/// </summary>
		public const int TIME_COLON_FORMAT = 14;

		public const int FORMAT_CLOCK = 100;
		public const int FORMAT_ONE_UNIT_SHORT = 101;
		public const int FORMAT_TWO_UNITS_SHORT = 102;
		public const int FORMAT_ONE_UNIT_LONG = 103;
		public const int FORMAT_TWO_UNITS_LONG = 104;
		public const int FORMAT_TWO_UNITS_SHORT_PADDED = 105;

		private const int UNIT_SECONDS = 0;
		private const int UNIT_DAYS = 3;

		private static readonly double[] s_unitSeconds = { 1, 60, 3600, 86400 };
		private static readonly string[] s_shortIds = { "time_format_second_letter", "time_format_minute_letter", "time_format_hour_letter", "time_format_day_letter" };
		private static readonly string[] s_shortEnglish = { "s", "m", "h", "d" };
		private static readonly string[] s_longIds = { "time_format_seconds", "time_format_minutes", "time_format_hours", "time_format_days" };
		private static readonly string[] s_longIdsSingular = { "time_format_second", "time_format_minute", "time_format_hour", "time_format_day" };
		private static readonly string[] s_longEnglish = { "second", "minute", "hour", "day" };

		public RxLocalizedDate() : base()
		{
		}

		/// <summary>
		/// Seconds in one of the format codes. Negative spans count as 0 unless allowNegative is
		/// true, when the text gets a leading '-'.
		/// </summary>
		public static string ConvertSecondsToString(double seconds, int format = FORMAT_TWO_UNITS_SHORT, bool allowNegative = false)
		{
			string sign = string.Empty;
			if (double.IsNaN(seconds))
			{
				seconds = 0;
			}
			if (seconds < 0)
			{
				if (allowNegative)
				{
					sign = "-";
					seconds = -seconds;
				}
				else
				{
					seconds = 0;
				}
			}
			switch (format)
			{
				case FORMAT_CLOCK:
					return sign + FormatClock(seconds, false);
				case FORMAT_ONE_UNIT_SHORT:
					return sign + FormatDuration(seconds, 1, 1, true, UNIT_SECONDS, UNIT_DAYS);
				case FORMAT_ONE_UNIT_LONG:
					return sign + FormatDuration(seconds, 1, 1, false, UNIT_SECONDS, UNIT_DAYS);
				case FORMAT_TWO_UNITS_LONG:
					return sign + FormatDuration(seconds, 2, 1, false, UNIT_SECONDS, UNIT_DAYS);
				case FORMAT_TWO_UNITS_SHORT_PADDED:
					return sign + FormatDuration(seconds, 2, 2, true, UNIT_SECONDS, UNIT_DAYS);
				default:
					return sign + FormatDuration(seconds, 2, 1, true, UNIT_SECONDS, UNIT_DAYS);
			}
		}

		/// <summary>
		/// The time from now until date (both in milliseconds) in one of the format codes.
		/// </summary>
		public static string GetDateString(double date, double now, int format = FORMAT_TWO_UNITS_SHORT, bool allowNegative = false)
		{
			return ConvertSecondsToString((date - now) / 1000.0, format, allowNegative);
		}

		/// <summary>
		/// True when the two spans read differently in the format, so a label only needs to be
		/// rewritten then.
		/// </summary>
		public static bool TimeStringWillChange(double previousSeconds, double seconds, int format)
		{
			return ConvertSecondsToString(previousSeconds, format) != ConvertSecondsToString(seconds, format);
		}

		/// <summary>
		/// Seconds in one of the DateTime_FormatPreset presets or TIME_COLON_FORMAT.
		/// </summary>
		public static string SecondsFormattedWithPreset(double seconds, int preset = DateTime_FormatPreset.MEDIUM)
		{
			if (double.IsNaN(seconds) || seconds < 0)
			{
				seconds = 0;
			}
			switch (preset)
			{
				case DateTime_FormatPreset.SHORT:
					return FormatDuration(seconds, 1, 1, true, UNIT_SECONDS, UNIT_DAYS);
				case DateTime_FormatPreset.LONG:
					return FormatDuration(seconds, 3, 1, true, UNIT_SECONDS, UNIT_DAYS);
				case DateTime_FormatPreset.SIMPLE_COUNTDOWN:
					return FormatClock(seconds, false);
				case TIME_COLON_FORMAT:
					return FormatClock(seconds, true);
				default:
					return FormatDuration(seconds, 2, 1, true, UNIT_SECONDS, UNIT_DAYS);
			}
		}

		/// <summary>
		/// Seconds as unit counts. Counting starts at the largest non-zero unit (at most
		/// largestUnit, which then takes the whole rest, such as "50h" when hours are the largest)
		/// and covers maxUnits units from there, going no lower than smallestUnit. Units after the
		/// first are left out when zero, unless needed to reach minUnits: with maxUnits 2 and
		/// minUnits 2, one hour is "1h 0m". abbreviated chooses "5m" over "5 minutes".
		/// </summary>
		public static string SecondsToLocalizedTimeString(double seconds, int maxUnits = 2, int minUnits = 1, bool abbreviated = true, int smallestUnit = UNIT_SECONDS, int largestUnit = UNIT_DAYS)
		{
			if (double.IsNaN(seconds) || seconds < 0)
			{
				seconds = 0;
			}
			return FormatDuration(seconds, maxUnits, minUnits, abbreviated, smallestUnit, largestUnit);
		}

		private static string FormatDuration(double seconds, int maxUnits, int minUnits, bool abbreviated, int smallestUnit, int largestUnit)
		{
			smallestUnit = (int)Math.max(UNIT_SECONDS, Math.min(smallestUnit, UNIT_DAYS));
			largestUnit = (int)Math.max(smallestUnit, Math.min(largestUnit, UNIT_DAYS));
			if (maxUnits < 1)
			{
				maxUnits = 1;
			}
			if (minUnits > maxUnits)
			{
				minUnits = maxUnits;
			}

			double remaining = Math.floor(seconds);
			double[] counts = new double[UNIT_DAYS + 1];
			for (int unit = largestUnit; unit >= smallestUnit; unit--)
			{
				counts[unit] = Math.floor(remaining / s_unitSeconds[unit]);
				remaining -= counts[unit] * s_unitSeconds[unit];
			}

			int first = smallestUnit;
			for (int unit = largestUnit; unit >= smallestUnit; unit--)
			{
				if (counts[unit] > 0)
				{
					first = unit;
					break;
				}
			}

			// Only the maxUnits units from the first one down are considered, so one day and five
			// minutes with two units reads "1d", not "1d 5m".
			string text = string.Empty;
			int last = (int)Math.max(smallestUnit, first - maxUnits + 1);
			for (int unit = first; unit >= last; unit--)
			{
				int position = first - unit;
				if (position > 0 && counts[unit] == 0 && position >= minUnits)
				{
					continue;
				}
				string part = FormatUnit(counts[unit], unit, abbreviated);
				text = text.Length == 0 ? part : text + " " + part;
			}
			return text;
		}

		private static string FormatUnit(double count, int unit, bool abbreviated)
		{
			string number = PlayScript.DynamicRuntime.PSConverter.ToString(count);
			Array @params = Array_fn.Array();
			@params.push(number);
			if (abbreviated)
			{
				if (RxLocalizationManager.StringIdExists(s_shortIds[unit]))
				{
					return RxLocalizationManager.GetStringByName(s_shortIds[unit], @params);
				}
				return number + s_shortEnglish[unit];
			}
			string id = count == 1 ? s_longIdsSingular[unit] : s_longIds[unit];
			if (RxLocalizationManager.StringIdExists(id))
			{
				return RxLocalizationManager.GetStringByName(id, @params);
			}
			return number + " " + s_longEnglish[unit] + (count == 1 ? string.Empty : "s");
		}

		private static string FormatClock(double seconds, bool alwaysShowHours)
		{
			double total = Math.floor(seconds);
			double hours = Math.floor(total / 3600);
			double minutes = Math.floor((total - hours * 3600) / 60);
			double secs = total - hours * 3600 - minutes * 60;
			string mm = (minutes < 10 ? "0" : string.Empty) + PlayScript.DynamicRuntime.PSConverter.ToString(minutes);
			string ss = (secs < 10 ? "0" : string.Empty) + PlayScript.DynamicRuntime.PSConverter.ToString(secs);
			if (hours > 0 || alwaysShowHours)
			{
				string hh = (alwaysShowHours && hours < 10 ? "0" : string.Empty) + PlayScript.DynamicRuntime.PSConverter.ToString(hours);
				return hh + ":" + mm + ":" + ss;
			}
			return PlayScript.DynamicRuntime.PSConverter.ToString(minutes) + ":" + ss;
		}
	}
}
