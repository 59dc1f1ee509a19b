// Stand-in for Android.OS.Environment of Mono.Android (Xamarin.Android): the device's storage places. The app only
// names the class (an alias in 009_root's push notifications); it reads none of them.
namespace Android.OS
{
	public class Environment : Java.Lang.Object
	{
	}
}
