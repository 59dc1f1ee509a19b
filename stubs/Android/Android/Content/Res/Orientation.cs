// Stand-in for Android.Content.Res.Orientation of Mono.Android (Xamarin.Android).
namespace Android.Content.Res
{
	public enum Orientation
	{
		Undefined = 0,
		Portrait = 1,
		Landscape = 2,
		Square = 3,
	}
}
