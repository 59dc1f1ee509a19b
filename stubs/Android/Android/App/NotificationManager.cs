// Stand-in for Android.App.NotificationManager of Mono.Android (Xamarin.Android). There is no status bar here: it
// keeps the notifications posted, by id (a new one with the same id replaces the old), and writes each to the log.
using System.Collections.Generic;

namespace Android.App
{
	public class NotificationManager : Java.Lang.Object
	{
		readonly Dictionary<int, Notification> m_active = new Dictionary<int, Notification>();

		/// <summary>The notifications now shown, by id.</summary>
		public IDictionary<int, Notification> ActiveNotifications
		{
			get { lock (m_active) { return new Dictionary<int, Notification>(m_active); } }
		}

		public void Notify(int id, Notification notification)
		{
			lock (m_active)
			{
				m_active[id] = notification;
			}
			Android.Util.Log.Info("NotificationManager", "notify " + id + ": " + notification.ContentTitle + " - " + notification.ContentText);
		}

		public void Cancel(int id)
		{
			lock (m_active)
			{
				m_active.Remove(id);
			}
		}

		public void CancelAll()
		{
			lock (m_active)
			{
				m_active.Clear();
			}
		}
	}
}
