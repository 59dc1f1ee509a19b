// Stand-in for Android.OS.Binder of Mono.Android (Xamarin.Android): a local Binder object; an activity's window
// token is one.
namespace Android.OS
{
	public class Binder : Java.Lang.Object, IBinder
	{
	}
}
