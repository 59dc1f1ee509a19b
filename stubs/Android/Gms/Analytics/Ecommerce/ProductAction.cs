// Stand-in for Android.Gms.Analytics.Ecommerce.ProductAction of Google Play services (Xamarin binding): what was
// done with the products of a hit ("&pa"), with its transaction id ("&ti").
using System.Collections.Generic;

namespace Android.Gms.Analytics.Ecommerce
{
	public class ProductAction : Java.Lang.Object
	{
		public const string ActionPurchase = "purchase";

		internal readonly Dictionary<string, string> Parameters = new Dictionary<string, string>();

		public ProductAction(string action)
		{
			Parameters["&pa"] = action;
		}

		public ProductAction SetTransactionId(string value)
		{
			Parameters["&ti"] = value;
			return this;
		}
	}
}
