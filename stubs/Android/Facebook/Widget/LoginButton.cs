// Stand-in for Xamarin.Facebook.Widget.LoginButton of the Facebook SDK (Xamarin binding). The app imports the
// Xamarin.Facebook.Widget namespace and uses nothing in it; this is that namespace's login button, which shows
// nothing here.
using Android.Content;

namespace Xamarin.Facebook.Widget
{
	public class LoginButton : Android.Widget.TextView
	{
		public LoginButton(Context context) : base(context)
		{
		}
	}
}
