// Stands in for the PlayScript runtime (flash API): flash.globalization.NumberFormatter,
// number formatting by locale (via .NET cultures).
using System;
using System.Globalization;

namespace flash.globalization
{
	public static class LocaleID
	{
		public const string DEFAULT = "i-default";
	}

	public class NumberFormatter
	{
		private readonly CultureInfo m_culture;
		private readonly string m_requestedLocaleIDName;

		public NumberFormatter(string requestedLocaleIDName)
		{
			m_requestedLocaleIDName = requestedLocaleIDName;
			try
			{
				m_culture = string.IsNullOrEmpty(requestedLocaleIDName) || requestedLocaleIDName == LocaleID.DEFAULT
					? CultureInfo.CurrentCulture
					: CultureInfo.GetCultureInfo(requestedLocaleIDName.Replace('_', '-'));
			}
			catch (CultureNotFoundException)
			{
				m_culture = CultureInfo.InvariantCulture;
			}
			fractionalDigits = m_culture.NumberFormat.NumberDecimalDigits;
			useGrouping = true;
		}

		public string requestedLocaleIDName
		{
			get { return m_requestedLocaleIDName; }
		}

		public string actualLocaleIDName
		{
			get { return m_culture.Name; }
		}

		public int fractionalDigits { get; set; }

		public bool useGrouping { get; set; }

		public bool trailingZeros { get; set; }

		public string decimalSeparator
		{
			get { return m_culture.NumberFormat.NumberDecimalSeparator; }
		}

		public string groupingSeparator
		{
			get { return m_culture.NumberFormat.NumberGroupSeparator; }
		}

		public string formatNumber(double value)
		{
			string format = (useGrouping ? "#,##0." : "0.") + new string(trailingZeros ? '0' : '#', Math.Max(0, fractionalDigits));
			return value.ToString(format.TrimEnd('.'), m_culture);
		}

		public string formatInt(int value)
		{
			return formatNumber(value);
		}

		public string formatUint(uint value)
		{
			return formatNumber(value);
		}
	}
}
