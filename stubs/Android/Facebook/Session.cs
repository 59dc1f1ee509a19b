// Stand-in for Xamarin.Facebook.Session of the Facebook SDK (Xamarin binding). There is no Facebook login here: no
// session is opened (opening one fails its login, asking for more permissions fails too), so a session has no token,
// and no login activity whose result it would take (OnActivityResult answers false).
using System.Collections.Generic;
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

		/// <summary>Opens a session with the given read permissions as the active session: the login fails here.</summary>
		public static Session OpenActiveSession(Activity activity, bool allowLoginUI, IList<string> permissions, IStatusCallback callback)
		{
			var session = new Session();
			s_active = session;
			session.m_state = SessionState.ClosedLoginFailed;
			callback.Call(session, session.m_state, new Java.Lang.Exception("Log in attempt failed: no Facebook login on this device"));
			return session;
		}

		public class NewPermissionsRequest : Java.Lang.Object
		{
			internal IStatusCallback m_callback;

			public NewPermissionsRequest(Activity activity, IList<string> permissions)
			{
			}

			public NewPermissionsRequest SetCallback(IStatusCallback callback)
			{
				m_callback = callback;
				return this;
			}
		}

		SessionState m_state = SessionState.Created;
		readonly List<string> m_permissions = new List<string>();

		public IList<string> Permissions
		{
			get { return m_permissions; }
		}

		public string AccessToken
		{
			get { return null; }
		}

		public void RequestNewPublishPermissions(NewPermissionsRequest request)
		{
			if (request.m_callback != null)
				request.m_callback.Call(this, m_state, new Java.Lang.Exception("Permission request failed: no Facebook login on this device"));
		}

		public void CloseAndClearTokenInformation()
		{
			m_state = SessionState.Closed;
			m_permissions.Clear();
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
