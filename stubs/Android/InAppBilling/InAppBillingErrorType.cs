// Stand-in for Xamarin.InAppBilling.InAppBillingErrorType of the Xamarin.InAppBilling component.
namespace Xamarin.InAppBilling
{
	public enum InAppBillingErrorType
	{
		UnknownError,
		BillingNotSupported,
		SubscriptionsNotSupported,
		SecurityCheckFailed,
		UserCanceled,
		ServiceNotConnected,
	}
}
