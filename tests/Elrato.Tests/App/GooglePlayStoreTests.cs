using System;
using System.Diagnostics;
using System.Threading;
using ANE;
using Xamarin.InAppBilling;
using Xunit;

namespace Elrato.Tests.App
{
	public class GooglePlayStoreTests
	{
		// The store MainActivity registers (ANE.RxGooglePlayStoreImpl), driven as the game drives it: its actions
		// finish on the frame loop's queue and its buy state moves on each frame's Update. Buying fails (1) with
		// no catalog and while billing answers unpaid; it succeeds (0) once the billing service sells.
		[Fact]
		public void Buy_FailsUnpaid_SucceedsWhenBillingSells()
		{
			var activity = TheApp.Create();
			RxGooglePlayStore store = RxGooglePlayStore.instance;
			Assert.IsType<RxGooglePlayStoreImpl>(store);
			store.SetPublicKey("public-key");
			store.SetFulfillCallback(purchase => { });
			try
			{
				Assert.Equal(1u, Buy(store, "gems_small"));

				InAppBillingServiceStandIn.Current.AddProduct("{\"productId\":\"gems_small\",\"price_amount_micros\":\"4990000\",\"price_currency_code\":\"USD\"}");
				_root.Array catalog = null;
				var ids = new _root.Array();
				ids.push("gems_small");
				store.LoadCatalog(ids, new Action<bool, _root.Array, object>((ok, items, context) => catalog = items), null);
				RunFrames(store, () => catalog != null);
				Assert.Equal(4.99, ((RxGooglePlayStore_Product)catalog[0]).PriceAmount);

				Assert.Equal(1u, Buy(store, "gems_small"));

				InAppBillingServiceStandIn.Current.PurchasesSucceed = true;
				Assert.Equal(0u, Buy(store, "gems_small"));
			}
			finally
			{
				InAppBillingServiceStandIn.Current.Reset();
				store.SetPublicKey(null);
				store.SetFulfillCallback(null);
				typeof(RxGooglePlayStore).GetField("s_products", System.Reflection.BindingFlags.NonPublic | System.Reflection.BindingFlags.Static).SetValue(null, null);
				TheApp.Destroy(activity);
			}
		}

		static uint? Buy(RxGooglePlayStore store, string productId)
		{
			uint? result = null;
			store.Buy(productId, new Action<uint>(r => result = r));
			RunFrames(store, () => result != null);
			return result;
		}

		/// <summary>Frames of the game's loop for the store: queued actions, then the store's Update (RxInAppPurchasing_Android does it).</summary>
		static void RunFrames(RxGooglePlayStore store, Func<bool> done)
		{
			var clock = Stopwatch.StartNew();
			while (!done() && clock.Elapsed < TimeSpan.FromSeconds(10))
			{
				flash.desktop.NativeApplication.RunQueuedActions();
				store.Update();
				Thread.Sleep(1);
			}
		}
	}
}
