// Stand-in for Android.Widget.ToastLength of Mono.Android (Xamarin.Android).
namespace Android.Widget
{
	public enum ToastLength
	{
		Short = 0,
		Long = 1,
	}
}
