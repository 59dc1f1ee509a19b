// Stand-in for Xamarin.InAppBilling.InAppBillingHandler of the Xamarin.InAppBilling component: buys products from
// the connected billing service and reports through its events. With no store here a purchase is not made (the
// service answers BILLING_UNAVAILABLE through BuyProductError) unless a test's own call lets it through.
using Android.App;
using Android.Content;
using Android.OS;

namespace Xamarin.InAppBilling
{
	public delegate void BuyProductErrorDelegate(int responseCode, string sku);
	public delegate void OnProductPurchasedDelegate(int response, Purchase purchase, string purchaseData, string purchaseSignature);
	public delegate void OnProductPurchaseErrorDelegate(int responseCode, string sku);
	public delegate void InAppBillingProcessingErrorDelegate(string message);
	public delegate void OnGetProductsErrorDelegate(int responseCode, Bundle ownedItems);
	public delegate void OnInvalidOwnedItemsBundleReturnedDelegate(Bundle ownedItems);
	public delegate void OnPurchaseConsumedDelegate(string token);
	public delegate void OnPurchaseConsumedErrorDelegate(int responseCode, string token);
	public delegate void OnPurchaseFailedValidationDelegate(Purchase purchase, string purchaseData, string purchaseSignature);
	public delegate void OnUserCanceledDelegate();
	public delegate void QueryInventoryErrorDelegate(int responseCode, Bundle skuDetails);

	public class InAppBillingHandler
	{
		readonly Activity m_activity;
		readonly InAppBillingServiceStandIn m_service;

		internal InAppBillingHandler(Activity activity, InAppBillingServiceStandIn service)
		{
			m_activity = activity;
			m_service = service;
		}

		public event BuyProductErrorDelegate BuyProductError;
		public event OnProductPurchasedDelegate OnProductPurchased;
		public event OnProductPurchaseErrorDelegate OnProductPurchasedError;
		public event InAppBillingProcessingErrorDelegate InAppBillingProcesingError;
		public event OnGetProductsErrorDelegate OnGetProductsError;
		public event OnInvalidOwnedItemsBundleReturnedDelegate OnInvalidOwnedItemsBundleReturned;
		public event OnPurchaseConsumedDelegate OnPurchaseConsumed;
		public event OnPurchaseConsumedErrorDelegate OnPurchaseConsumedError;
		public event OnPurchaseFailedValidationDelegate OnPurchaseFailedValidation;
		public event OnUserCanceledDelegate OnUserCanceled;
		public event QueryInventoryErrorDelegate QueryInventoryError;

		public void BuyProduct(Product product)
		{
			Purchase purchase;
			string data, signature;
			int response = m_service.Buy(m_activity.PackageName, product.ProductId, out purchase, out data, out signature);
			if (response != InAppBillingServiceStandIn.ResultOk)
			{
				var handler = BuyProductError;
				if (handler != null)
					handler(response, product.ProductId);
				return;
			}
			var purchased = OnProductPurchased;
			if (purchased != null)
				purchased(response, purchase, data, signature);
		}

		/// <summary>Takes the result of the store's purchase activity; none is started here, so there is none to take.</summary>
		public void HandleActivityResult(int requestCode, Result resultCode, Intent data)
		{
		}
	}
}
