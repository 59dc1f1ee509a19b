// Stand-in for Android.Gms.Analytics.Ecommerce.Product of Google Play services (Xamarin binding): a product of an
// ecommerce hit, kept as its measurement parameters ("nm" name, "pr" price).
using System.Collections.Generic;
using System.Globalization;

namespace Android.Gms.Analytics.Ecommerce
{
	public class Product : Java.Lang.Object
	{
		internal readonly Dictionary<string, string> Parameters = new Dictionary<string, string>();

		public Product SetName(string value)
		{
			Parameters["nm"] = value;
			return this;
		}

		public Product SetPrice(double value)
		{
			Parameters["pr"] = value.ToString(CultureInfo.InvariantCulture);
			return this;
		}
	}
}
