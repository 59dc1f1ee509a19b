// Stand-in for Android.Views.IWindowManager of Mono.Android (Xamarin.Android): the window manager an activity
// hands out, for its display.
using Android.Runtime;

namespace Android.Views
{
	public interface IWindowManager : IJavaObject
	{
		Display DefaultDisplay { get; }
	}

	sealed class WindowManagerImpl : Java.Lang.Object, IWindowManager
	{
		public Display DefaultDisplay
		{
			get { return Display.Default; }
		}
	}
}
