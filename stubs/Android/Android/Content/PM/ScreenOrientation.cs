// Stand-in for Android.Content.PM.ScreenOrientation of Mono.Android (Xamarin.Android).
namespace Android.Content.PM
{
	public enum ScreenOrientation
	{
		Unspecified = -1,
		Landscape = 0,
		Portrait = 1,
		User = 2,
		Behind = 3,
		Sensor = 4,
		Nosensor = 5,
	}
}
