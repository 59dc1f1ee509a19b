// Stand-in for Android.Views.ViewTreeObserver of Mono.Android (Xamarin.Android): only its global-layout listener
// interface, which the app's LayoutListener implements.
using Android.Runtime;

namespace Android.Views
{
	public sealed class ViewTreeObserver : Java.Lang.Object
	{
		public interface IOnGlobalLayoutListener : IJavaObject
		{
			void OnGlobalLayout();
		}
	}
}
