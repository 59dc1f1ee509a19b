// Stand-in for IInAppBillingService, Google Play's in-app billing service (com.android.vending.billing, version 3)
// as the Xamarin.InAppBilling component exposes it. See InAppBillingServiceStandIn for the one used here.
using Android.OS;

namespace Xamarin.InAppBilling
{
	public interface IInAppBillingService
	{
		Bundle GetSkuDetails(int apiVersion, string packageName, string type, Bundle skusBundle);
		Bundle GetPurchases(int apiVersion, string packageName, string type, string continuationToken);
		int ConsumePurchase(int apiVersion, string packageName, string purchaseToken);
	}
}
