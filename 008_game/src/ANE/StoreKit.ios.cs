namespace ANE
{
	// The StoreKit types that the iOS half of ANE.cs names. That half is reached only on iOS.

	public class SKPaymentQueue
	{
		public static bool canMakePayments {
			get { return false; }
		}
	}

	public class SKProductsRequestDelegate
	{
	}
}
