// Stand-in for Android.Views.InputMethods.InputMethodManager of Mono.Android (Xamarin.Android). There is no soft
// keyboard here; it keeps whether one is shown and for which view, as the real one reports.
namespace Android.Views.InputMethods
{
	public class InputMethodManager : Java.Lang.Object
	{
		View m_servedView;
		bool m_shown;

		public bool ShowSoftInput(View view, ShowFlags flags)
		{
			if (view == null || view.Visibility != ViewStates.Visible)
				return false;
			m_servedView = view;
			m_shown = true;
			return true;
		}

		public bool HideSoftInputFromWindow(Android.OS.IBinder windowToken, HideSoftInputFlags flags)
		{
			if (!m_shown || windowToken == null || m_servedView == null || m_servedView.WindowToken != windowToken)
				return false;
			m_shown = false;
			return true;
		}
	}
}
