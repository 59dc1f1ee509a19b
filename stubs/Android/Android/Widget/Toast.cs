// Stand-in for Android.Widget.Toast of Mono.Android (Xamarin.Android): there is no screen, so a shown toast is a
// line in the log.
using Android.Content;
using Android.Views;

namespace Android.Widget
{
	public class Toast : Java.Lang.Object
	{
		readonly string m_text;

		Toast(string text, ToastLength duration)
		{
			m_text = text;
			Duration = duration;
		}

		public static Toast MakeText(Context context, string text, ToastLength duration)
		{
			return new Toast(text, duration);
		}

		public ToastLength Duration { get; set; }

		public GravityFlags Gravity { get; private set; }

		public void SetGravity(GravityFlags gravity, int xOffset, int yOffset)
		{
			Gravity = gravity;
		}

		public void Show()
		{
			Android.Util.Log.Info("Toast", m_text);
		}
	}
}
