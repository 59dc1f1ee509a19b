// Stand-in for Xamarin.InAppBilling.Purchase of the Xamarin.InAppBilling component: a purchase, as its purchase
// data describes it.
namespace Xamarin.InAppBilling
{
	public class Purchase
	{
		public string OrderId { get; set; }
		public string PackageName { get; set; }
		public string ProductId { get; set; }
		public long PurchaseTime { get; set; }
		public int PurchaseState { get; set; }
		public string DeveloperPayload { get; set; }
		public string PurchaseToken { get; set; }
	}
}
