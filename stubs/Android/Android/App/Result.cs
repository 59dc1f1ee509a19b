// Stand-in for Android.App.Result of Mono.Android (Xamarin.Android): an activity's result code.
namespace Android.App
{
	public enum Result
	{
		Canceled = 0,
		FirstUser = 1,
		Ok = -1,
	}
}
