// Stand-in for Android.Views.MetaKeyStates of Mono.Android (Xamarin.Android): the meta keys held with an event.
namespace Android.Views
{
	public enum MetaKeyStates
	{
		None = 0,
	}
}
