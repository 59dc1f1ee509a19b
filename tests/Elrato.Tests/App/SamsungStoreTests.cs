using System;
using _root;
using Com.Samsung.Android.Sdk.Iap.Lib.Helper;
using engine.mobile;
using engine.samsung;
using Xunit;

namespace Elrato.Tests.App
{
	public class SamsungStoreTests
	{
		// The Samsung store the app registers (engine.samsung.RxInAppPurchasing_SamsungImpl) on Samsung's in-app purchase
		// service, which answers unpaid: its catalog (the store console's products) prices the game's offer, and buying it
		// fails (1, not cancelled 4).
		[Fact]
		public void CatalogPricesTheOffer_BuyFails()
		{
			var store = new Store();
			Vector<RxInAppPurchasingOffer> catalog = null;
			var offers = new Vector<RxInAppPurchasingOffer>();
			offers.push(new RxInAppPurchasingOffer("gems_small", "gems", "en-us", "USD", 4.99, 4.99, 499, 0, 0));
			store.LoadCatalog(offers, new Action<Vector<RxInAppPurchasingOffer>>(items => catalog = items));
			Assert.Equal(1u, catalog.length);
			Assert.Equal(4.99, catalog[0].price);

			uint? result = null;
			store.Buy("gems_small", new Action<uint>(r => result = r));
			Assert.Equal(RxInAppPurchasing.kBuyResult_Failure, result);
		}

		sealed class Store : RxInAppPurchasing_SamsungImpl
		{
			public Store()
			{
				m_samsungIAPHelper = SamsungIapHelper.GetInstance(null, SAMSUNG_IAP_MODE);
			}

			public void LoadCatalog(Vector<RxInAppPurchasingOffer> offers, Delegate callback)
			{
				DoLoadCatalog(offers, callback);
			}
		}
	}
}
