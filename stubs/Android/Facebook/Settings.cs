// Stand-in for Xamarin.Facebook.Settings of the Facebook SDK (Xamarin binding): publishing the app's install to
// Facebook. There is no Facebook server here, so nothing is sent.
using Android.Content;

namespace Xamarin.Facebook
{
	public sealed class Settings : Java.Lang.Object
	{
		public static void PublishInstallAsync(Context context, string applicationId)
		{
		}
	}
}
