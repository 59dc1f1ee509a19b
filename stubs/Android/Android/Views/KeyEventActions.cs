// Stand-in for Android.Views.KeyEventActions of Mono.Android (Xamarin.Android).
namespace Android.Views
{
	public enum KeyEventActions
	{
		Down = 0,
		Up = 1,
	}
}
