// Stand-in for Android.Provider.Settings of Mono.Android (Xamarin.Android). The app imports the Android.Provider
// namespace (008_game's Platform101XP listener) and uses nothing in it; this is that namespace's settings class.
namespace Android.Provider
{
	public sealed class Settings : Java.Lang.Object
	{
	}
}
