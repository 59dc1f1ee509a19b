using System.Threading;
using Android.Content;
using Android.Net;
using Xunit;

namespace Elrato.Tests.App
{
	public class WifiReceiverTests
	{
		// broadcast.WifiReceiver takes the connectivity broadcasts: connected at start, not connected after a
		// disconnect or a broadcast without network info, and connected again only 2 s after a reconnect.
		[Fact]
		public void ConnectedOnlyAfterTheSettlingDelay()
		{
			var wifi = new broadcast.WifiReceiver();
			Assert.True(wifi.IsConnected());

			wifi.OnReceive(Android.App.Application.Context, Broadcast(new NetworkInfo(false)));
			Assert.False(wifi.IsConnected());

			wifi.OnReceive(Android.App.Application.Context, Broadcast(new NetworkInfo(true)));
			Assert.False(wifi.IsConnected());
			Thread.Sleep(2100);
			Assert.True(wifi.IsConnected());

			wifi.OnReceive(Android.App.Application.Context, Broadcast(null));
			Assert.False(wifi.IsConnected());
		}

		static Intent Broadcast(NetworkInfo info)
		{
			var intent = new Intent(ConnectivityManager.ConnectivityAction);
			if (info != null)
				intent.PutExtra(ConnectivityManager.ExtraNetworkInfo, info);
			return intent;
		}
	}
}
