// Stand-in for Android.Views.ViewTreeObserver of Mono.Android (Xamarin.Android): keeps the global-layout listeners
// of a view tree and calls them when a layout pass is dispatched.
using System.Collections.Generic;
using Android.Runtime;

namespace Android.Views
{
	public sealed class ViewTreeObserver : Java.Lang.Object
	{
		public interface IOnGlobalLayoutListener : IJavaObject
		{
			void OnGlobalLayout();
		}

		readonly List<IOnGlobalLayoutListener> m_layoutListeners = new List<IOnGlobalLayoutListener>();
	}
}
