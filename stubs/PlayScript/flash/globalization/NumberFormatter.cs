// Stands in for the PlayScript runtime (flash API): flash.globalization.NumberFormatter, number
// formatting for a locale (its culture's settings).
using System.Globalization;

namespace flash.globalization
{
	public class NumberFormatter
	{
		private readonly CultureInfo m_culture;

		public NumberFormatter(string requestedLocaleIDName)
		{
			try
			{
				m_culture = string.IsNullOrEmpty(requestedLocaleIDName) || requestedLocaleIDName == "i-default"
					? CultureInfo.CurrentCulture
					: CultureInfo.GetCultureInfo(requestedLocaleIDName.Replace('_', '-'));
			}
			catch (CultureNotFoundException)
			{
				m_culture = CultureInfo.InvariantCulture;
			}
			fractionalDigits = m_culture.NumberFormat.NumberDecimalDigits;
		}

		/// <summary>Digits after the decimal separator.</summary>
		public int fractionalDigits { get; set; }

		/// <summary>The number with the locale's group and decimal separators and fractionalDigits digits.</summary>
		public string formatNumber(double value)
		{
			return value.ToString("N" + fractionalDigits, m_culture);
		}
	}
}
