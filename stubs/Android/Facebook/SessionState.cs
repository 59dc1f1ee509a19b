// Stand-in for Xamarin.Facebook.SessionState of the Facebook SDK (Xamarin binding): the states of a session.
namespace Xamarin.Facebook
{
	public sealed class SessionState : Java.Lang.Object
	{
		/// <summary>
		/// Only three of the SDK's states exist here and none is opened, so IsOpened is always
		/// false.
		/// </summary>
		public static readonly SessionState Created = new SessionState("CREATED", false, false);
		public static readonly SessionState ClosedLoginFailed = new SessionState("CLOSED_LOGIN_FAILED", false, true);
		public static readonly SessionState Closed = new SessionState("CLOSED", false, true);

		readonly string m_name;

		SessionState(string name, bool opened, bool closed)
		{
			m_name = name;
			IsOpened = opened;
			IsClosed = closed;
		}

		public bool IsOpened { get; private set; }
		public bool IsClosed { get; private set; }

		public override string ToString()
		{
			return m_name;
		}
	}
}
