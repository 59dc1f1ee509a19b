// Stand-in for Android.Locations.Location of Mono.Android (Xamarin.Android). The app imports the Android.Locations
// namespace (008_game's Platform101XP listener) and uses nothing in it.
namespace Android.Locations
{
	public class Location : Java.Lang.Object
	{
	}
}
