// Stand-in for Android.Preferences.PreferenceManager of Mono.Android (Xamarin.Android). The app imports the
// Android.Preferences namespace (008_game's Platform101XP listener) and uses nothing in it.
namespace Android.Preferences
{
	public class PreferenceManager : Java.Lang.Object
	{
	}
}
