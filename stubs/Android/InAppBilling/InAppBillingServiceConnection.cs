// Stand-in for Xamarin.InAppBilling.InAppBillingServiceConnection of the Xamarin.InAppBilling component: binds to
// the billing service, here the in-process InAppBillingServiceStandIn (which answers unpaid), and says so through
// OnConnected / OnDisconnected.
using Android.App;

namespace Xamarin.InAppBilling
{
	public delegate void OnConnectedDelegate();
	public delegate void OnDisconnectedDelegate();
	public delegate void OnInAppBillingErrorDelegate(InAppBillingErrorType error, string message);

	public class InAppBillingServiceConnection
	{
		readonly Activity m_activity;
		readonly string m_publicKey;

		public InAppBillingServiceConnection(Activity activity, string publicKey)
		{
			m_activity = activity;
			m_publicKey = publicKey;
		}

		public event OnConnectedDelegate OnConnected;
		public event OnDisconnectedDelegate OnDisconnected;
		public event OnInAppBillingErrorDelegate OnInAppBillingError;

		public bool Connected { get; private set; }

		public IInAppBillingService Service { get; private set; }

		public InAppBillingHandler BillingHandler { get; private set; }

		/// <summary>
		/// Unlike the component, which binds Google Play's billing service and reports later, this
		/// takes InAppBillingServiceStandIn.Current at once and raises OnConnected before
		/// returning.
		/// </summary>
		public void Connect()
		{
			Service = InAppBillingServiceStandIn.Current;
			BillingHandler = new InAppBillingHandler(m_activity, InAppBillingServiceStandIn.Current);
			Connected = true;
			var handler = OnConnected;
			if (handler != null)
				handler();
		}

		public void Disconnect()
		{
			if (!Connected)
				return;
			Connected = false;
			Service = null;
			BillingHandler = null;
			var handler = OnDisconnected;
			if (handler != null)
				handler();
		}
	}
}
