using System;
using System.Collections.Generic;
using Android.App;
using Xamarin.Facebook;
using Xamarin.Facebook.Model;
using _root;
using Array = _root.Array;

namespace ANE
{
	/// <summary>
	/// Android implementation registered as the shared Facebook instance (Init), on the Facebook SDK's
	/// active session. Session changes and Graph results come back through FacebookCallbacks under the
	/// name of the call that started them, and go to the callback that call was given.
	/// </summary>
	public class Facebook_Droid : Facebook
	{
		public static void Init()
		{
			Facebook.s_instance = new Facebook_Droid ();
		}

		private string m_appId;
		private bool m_logEnabled;
		private Dictionary<string, Delegate> m_callbacks = new Dictionary<string, Delegate> ();

		// Null until init gives one: the app carries no Facebook application id of its own.
		public override string appID {
			get { return m_appId; }
		}

		public override bool logEnabled {
			get { return m_logEnabled; }
			set { m_logEnabled = value; }
		}

		public override bool isSessionOpen {
			get { return Session.ActiveSession != null && Session.ActiveSession.IsOpened; }
		}

		// The SDK's token expiry is not kept: an open session counts as unexpired until it closes.
		public override double expirationTimestamp {
			get { return isSessionOpen ? double.MaxValue : 0; }
		}

		public override bool isSupported {
			get { return true; }
		}

		public override void init (string appId)
		{
			m_appId = appId;
		}

		public override void openSessionWithReadPermissions (Array permissions, Delegate callback, bool systemFlow = true)
		{
			m_callbacks ["open"] = callback;
			Session.OpenActiveSession ((Activity)NativeActivity.GetInstance (), true, ToList (permissions), new FacebookCallbacks (this, "open"));
		}

		public override void Call (string name, Session session, SessionState state, Java.Lang.Exception exception)
		{
			Delegate callback;
			if (!state.IsOpened && !state.IsClosed || !m_callbacks.TryGetValue (name, out callback)) {
				return;
			}
			m_callbacks.Remove (name);
			if (name == "publish") {
				callback.InvokeAction2 (state.IsOpened ? session.AccessToken : null, exception != null ? exception.Message : null);
			} else {
				callback.InvokeAction3 (state.IsOpened, false, exception != null ? exception.Message : null);
			}
		}

		public override void requestWithGraphPath (string graphPath, _root.Object parameters, string httpMethod = "GET", Delegate callback = null)
		{
			if (!isSessionOpen) {
				callback?.InvokeAction1 (new _Object { { "error", "Facebook session is not open" } });
				return;
			}
			m_callbacks [graphPath] = callback;
			if (graphPath == "me/friends") {
				Request.NewMyFriendsRequest (Session.ActiveSession, new FacebookCallbacks (this, graphPath)).ExecuteAsync ();
			} else {
				Request.NewMeRequest (Session.ActiveSession, new FacebookCallbacks (this, graphPath)).ExecuteAsync ();
			}
		}

		public override void RequestCompletionHandler (string name, IGraphUser user, IList<IGraphUser> users, Response response)
		{
			Delegate callback;
			if (!m_callbacks.TryGetValue (name, out callback)) {
				return;
			}
			m_callbacks.Remove (name);
			if (response.Error != null) {
				callback?.InvokeAction1 (new _Object { { "error", response.Error.ErrorMessage } });
			} else if (users != null) {
				var data = new Array ();
				foreach (IGraphUser friend in users) {
					data.push (ToObject (friend));
				}
				callback?.InvokeAction1 (new _Object { { "data", data } });
			} else {
				callback?.InvokeAction1 (ToObject (user));
			}
		}

		public override void RequestWritePermissions (Array permissionsRaw, Action<string, string> callback)
		{
			if (!isSessionOpen) {
				callback (null, "Facebook session is not open");
				return;
			}
			m_callbacks ["publish"] = callback;
			Session.ActiveSession.RequestNewPublishPermissions (new Session.NewPermissionsRequest ((Activity)NativeActivity.GetInstance (), ToList (permissionsRaw)).SetCallback (new FacebookCallbacks (this, "publish")));
		}

		public override Array GetPermissions ()
		{
			var permissions = new Array ();
			if (Session.ActiveSession != null) {
				foreach (string permission in Session.ActiveSession.Permissions) {
					permissions.push (permission);
				}
			}
			return permissions;
		}

		public override void dialog (string method, object parameters = null, Delegate callback = null, bool allowNativeUI = true)
		{
			// Dialogs are shown by the Facebook app, which this device does not have.
			callback?.InvokeAction1 (new _Object { { "error", "Facebook dialog " + method + " is not available" } });
		}

		public override void publishInstall (string appId)
		{
			Settings.PublishInstallAsync (Application.Context, appId);
		}

		// The SDK version the app binds (sessions, Graph user requests, install publishing) has no app event logging.
		public override void trackEvent (string eventName)
		{
		}

		public override void trackEvent (string eventName, object parameters)
		{
		}

		public override void trackPurchase (double amount, string currency)
		{
		}

		public override void closeSessionAndClearTokenInformation ()
		{
			if (Session.ActiveSession != null) {
				Session.ActiveSession.CloseAndClearTokenInformation ();
			}
		}

		private static List<string> ToList (Array values)
		{
			var list = new List<string> ();
			for (int i = 0; values != null && i < values.length; i++) {
				list.Add (values [i] as string);
			}
			return list;
		}

		private static _Object ToObject (IGraphUser user)
		{
			return user == null ? null : new _Object { { "id", user.Id }, { "name", user.Name } };
		}
	}
}
