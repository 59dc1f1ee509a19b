using System;
using System.Globalization;

namespace engine
{
	/// <summary>
	/// Formats a price for a store locale, such as "en-us", and an ISO currency code, such as
	/// "EUR": the locale gives the number pattern, the currency its symbol. An unknown locale
	/// throws, so callers can retry with a default locale.
	/// </summary>
	public class RxCurrencyFormatter_ios
	{
		public static string FormatCurrency(double price, string locale, string currency)
		{
			NumberFormatInfo format = (NumberFormatInfo)CultureInfo.GetCultureInfo(locale).NumberFormat.Clone();
			format.CurrencySymbol = CurrencySymbol(currency);
			return price.ToString("C", format);
		}

		private static string CurrencySymbol(string currency)
		{
			foreach (CultureInfo culture in CultureInfo.GetCultures(CultureTypes.SpecificCultures))
			{
				RegionInfo region = new RegionInfo(culture.Name);
				if (region.ISOCurrencySymbol == currency)
					return region.CurrencySymbol;
			}
			return currency;
		}
	}
}
