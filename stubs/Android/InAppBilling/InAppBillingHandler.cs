// Stand-in for Xamarin.InAppBilling.InAppBillingHandler of the Xamarin.InAppBilling component: buys products from
// the connected billing service and reports through its events. With no store here a purchase is not made (the
// service answers BILLING_UNAVAILABLE through BuyProductError) unless a test's own call lets it through; a purchase
// made comes back as the store's purchase screen returns it, in the activity's result for request 1001 (which the app
// hands to HandleActivityResult).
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
		Purchase m_purchase;
		const int PurchaseRequestCode = 1001;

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
			m_purchase = purchase;
			var result = new Intent();
			result.PutExtra("RESPONSE_CODE", response);
			result.PutExtra("INAPP_PURCHASE_DATA", data);
			result.PutExtra("INAPP_DATA_SIGNATURE", signature);
			m_activity.DeliverResult(PurchaseRequestCode, Result.Ok, result);
		}

		/// <summary>Takes the result of the store's purchase screen (request 1001) and reports the purchase it holds.</summary>
		public void HandleActivityResult(int requestCode, Result resultCode, Intent data)
		{
			if (requestCode != PurchaseRequestCode || data == null || m_purchase == null)
				return;
			Bundle extras = data.Extras;
			var purchased = OnProductPurchased;
			if (purchased != null)
				purchased(extras.GetInt("RESPONSE_CODE"), m_purchase, extras.GetString("INAPP_PURCHASE_DATA"), extras.GetString("INAPP_DATA_SIGNATURE"));
			m_purchase = null;
		}
	}
}
