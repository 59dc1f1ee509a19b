// Stand-in for Android.Views.IViewParent of Mono.Android (Xamarin.Android): what a view hangs in.
using Android.Runtime;

namespace Android.Views
{
	public interface IViewParent : IJavaObject
	{
	}
}
