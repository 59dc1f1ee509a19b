// Stand-in for Android.Views.KeyEvent of Mono.Android (Xamarin.Android): a key press or release.
namespace Android.Views
{
	public class KeyEvent : Java.Lang.Object
	{
		readonly KeyEventActions m_action;
		readonly Keycode m_code;

		public KeyEvent(KeyEventActions action, Keycode code)
		{
			m_action = action;
			m_code = code;
		}
	}
}
