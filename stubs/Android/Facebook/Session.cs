// Stand-in for Xamarin.Facebook.Session of the Facebook SDK (Xamarin binding). There is no Facebook login here: no
// session is opened, so ActiveSession stays null until a caller sets one, and a session has no login activity whose
// result it would take (OnActivityResult answers false).
using Android.App;
using Android.Content;

namespace Xamarin.Facebook
{
	public class Session : Java.Lang.Object
	{
		public interface IStatusCallback : Android.Runtime.IJavaObject
		{
			void Call(Session session, SessionState state, Java.Lang.Exception exception);
		}

		static Session s_active;

		public static Session ActiveSession
		{
			get { return s_active; }
			set { s_active = value; }
		}

		SessionState m_state = SessionState.Created;

		public SessionState State
		{
			get { return m_state; }
		}

		public bool IsOpened
		{
			get { return m_state.IsOpened; }
		}

		public bool OnActivityResult(Activity currentActivity, int requestCode, int resultCode, Intent data)
		{
			return false;
		}
	}
}
