// Stand-in for Xamarin.InAppBilling.Product of the Xamarin.InAppBilling component: a store product, as its SKU
// details describe it.
namespace Xamarin.InAppBilling
{
	public class Product
	{
		public string ProductId { get; set; }
	}
}
