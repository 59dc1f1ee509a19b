using ANE;
using engine.mobile;
using Xunit;

namespace Elrato.Tests.App
{
	public class StoreDataTests
	{
		// What Google Play sends, read into products and purchases: the price comes in millionths (as a string or
		// a number); details or purchase data without a productId, or that are not JSON, give nothing.
		[Fact]
		public void ProductsAndPurchases_ReadFromTheStoresJson()
		{
			Assert.Equal(1.99, RxGooglePlayStore_Product.New("{\"productId\":\"gems\",\"price_amount_micros\":1990000}").PriceAmount);
			Assert.Null(RxGooglePlayStore_Product.New("{\"price_amount_micros\":\"1990000\"}"));

			string data = "{\"orderId\":\"GPA.1\",\"productId\":\"gems\",\"purchaseState\":0,\"purchaseToken\":\"tok\"}";
			RxGooglePlayStore_Purchase purchase = RxGooglePlayStore_Purchase.New(data, "sig");
			Assert.Equal(("gems", "GPA.1", 0, "tok", data, "sig"),
				(purchase.ProductId, purchase.OrderId, purchase.PurchaseState, purchase.PurchaseToken, purchase.PurchaseData, purchase.DataSignature));
			Assert.Null(RxGooglePlayStore_Purchase.New("{\"orderId\":\"GPA.1\"}", "sig"));
			Assert.Null(RxGooglePlayStore_Purchase.New("not json", "sig"));
		}

		// An offer's price is shown in its store locale with its currency's symbol; a locale the device doesn't
		// know falls back to en-us; the game's own currency (KG) is shown as whole kreds.
		[Fact]
		public void OfferPrice_FormattedForLocaleAndCurrency()
		{
			Assert.Equal("4,99 €", Price(4.99, "fr-FR", "EUR").Replace('\u202F', ' ').Replace('\u00A0', ' '));
			Assert.Equal("£4.99", Price(4.99, "not a locale", "GBP"));
			Assert.Equal("K 12 KREDS", Price(12.9, "en-US", "KG"));
		}

		static string Price(double price, string locale, string currency)
		{
			return new RxInAppPurchasingOffer("gems", "item", locale, currency, price, price, 0, 0, 0).formattedPrice;
		}
	}
}
