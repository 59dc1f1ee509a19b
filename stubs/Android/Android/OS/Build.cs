// Stand-in for Android.OS.Build of Mono.Android (Xamarin.Android): facts about the device build. The app only
// names the class (an alias in 009_root's push notifications); it reads none of them.
namespace Android.OS
{
	public class Build : Java.Lang.Object
	{
	}
}
