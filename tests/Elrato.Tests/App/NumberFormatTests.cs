/*
 * Checks RxLocalizationManager's number formatting under a pinned en-US culture and its
 * place-suffix ids, putting the caller's culture back afterwards.
 */
using System.Globalization;
using game.localization;
using Xunit;

namespace Elrato.Tests.App
{
	public class NumberFormatTests
	{
		// Numbers as the UI shows them: shorthand K/M/B by size (negative too), and place suffixes, where 11, 12
		// and 13 (also in 111, 112 ...) take the general suffix.
		[Fact]
		public void Shorthand_And_PlaceSuffixes()
		{
			CultureInfo culture = CultureInfo.CurrentCulture;
			// The expected decimal points and thousands separators are en-US ones, so the culture
			// is pinned; the finally restores it even when an assert fails.
			CultureInfo.CurrentCulture = CultureInfo.GetCultureInfo("en-US");
			try
			{
				Assert.Equal("1.5K", RxLocalizationManager.FormatNumber(1500, 1, true));
				Assert.Equal("-2.5M", RxLocalizationManager.FormatNumber(-2500000, 1, true));
				Assert.Equal("3B", RxLocalizationManager.FormatNumber(3e9, 0, true));
				Assert.Equal("999", RxLocalizationManager.FormatNumber(999, 0, true));
				Assert.Equal("1,234", RxLocalizationManager.FormatNumber(1234));
			}
			finally
			{
				CultureInfo.CurrentCulture = culture;
			}

			// Paired by index with places: 112 takes general like 12, while 21, 102 and 123 follow
			// their last digit.
			string[] expected = { "first", "second", "third", "general", "general", "general", "general", "first", "second", "general", "third" };
			uint[] places = { 1, 2, 3, 4, 11, 12, 13, 21, 102, 112, 123 };
			for (int i = 0; i < places.Length; i++)
				Assert.Equal(expected[i] + "_place_suffix", RxLocalizationManager.GetSuffixIdForPlace(places[i]));
		}
	}
}
