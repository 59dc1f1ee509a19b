/*
 * Keeps the scheduled local notifications in a queue that is read lazily from a JSON array in one
 * preference and schedules or cancels each through the native activity by a numeric id.
 * QueueNotification adds to the queue and schedules, the cancel methods cancel natively and then
 * drop entries, and queue changes reach the preference only through SaveQueuedNotifications.
 */
using System;
using engine.core;
using flash.net;
using game.core;
using _root;
using Array = _root.Array;

namespace engine.localization
{
	/// <summary>
	/// The local notification manager the game creates (RxLocalNotificationManager.CreateInstance). Its platform calls
	/// go to the application's activity (PlayScriptActivity.ScheduleNotification and CancelNotification), which sets
	/// each notification as an alarm under its androidId. The queue is kept in the preferences, so that a later
	/// session cancels or replaces what an earlier one scheduled.
	/// </summary>
	public class RxLocalNotificationManager_iOS : RxLocalNotificationManager
	{
		private const string kQueuePreference = "localNotifications";

		private Vector<RxDeviceNotification> m_queued;

		private Vector<RxDeviceNotification> GetQueue()
		{
			// Loaded once per instance. With no saved preference the queue starts empty, and each
			// saved array element is read as a string and parsed by
			// RxDeviceNotification.parseJSON.
			if (m_queued == null)
			{
				m_queued = new Vector<RxDeviceNotification>();
				string saved = SharedObject.readPreference(kQueuePreference);
				if (saved != null)
				{
					foreach (object json in (Array)JSON.parse(saved))
						m_queued.push(RxDeviceNotification.parseJSON((string)json));
				}
			}
			return m_queued;
		}

		private static playscript.android.PlayScriptActivity GetActivity()
		{
			return (playscript.android.PlayScriptActivity)NativeActivity.GetInstance();
		}

		protected override void QueueNotification(RxDeviceNotification notification)
		{
			Vector<RxDeviceNotification> queue = GetQueue();
			// The new id is one past the highest queued id. For example, queued ids 1 and 4 give
			// 5, and an empty queue gives 1.
			int androidId = 1;
			foreach (RxDeviceNotification queued in queue)
			{
				if (queued.androidId >= androidId)
					androidId = queued.androidId + 1;
			}
			notification.androidId = androidId;
			queue.push(notification);

			// The data come back as launch parameters ("localNotification_" + name) when the notification starts the app.
			long fireDateMs = (long)(notification.fireDateInSecs * 1000.0);
			((dynamic)notification.extraParams).fireDateMs = fireDateMs;
			GetActivity().ScheduleNotification(androidId, fireDateMs, notification.title, notification.message, "local", JSON.stringify(notification.extraParams));
		}

		public override void CancelNotification(string id)
		{
			Vector<RxDeviceNotification> queue = GetQueue();
			// The loop walks backwards so that splice does not shift entries not yet visited.
			// Every entry with a matching id is cancelled and removed, duplicates included.
			for (int i = (int)queue.length - 1; i >= 0; i--)
			{
				RxDeviceNotification queued = queue[(uint)i];
				if (queued.id == id)
				{
					Cancel(queued);
					queue.splice(i, 1);
				}
			}
		}

		public override void CancelAllNotifications()
		{
			Vector<RxDeviceNotification> queue = GetQueue();
			foreach (RxDeviceNotification queued in queue)
				Cancel(queued);
			queue.length = 0;
		}

		private static void Cancel(RxDeviceNotification notification)
		{
			// Recomputes the fire time from fireDateInSecs the same way QueueNotification does, so
			// the native call gets the values used when scheduling.
			GetActivity().CancelNotification(notification.androidId, (long)(notification.fireDateInSecs * 1000.0), notification.title, notification.message);
		}

		public override Vector<RxDeviceNotification> GetQueuedNotifications(Array typeFilter = null)
		{
			// A null filter keeps every entry. The result is a new vector, so changing it leaves
			// the queue as it is.
			var result = new Vector<RxDeviceNotification>();
			foreach (RxDeviceNotification queued in GetQueue())
			{
				if (typeFilter == null || typeFilter.indexOf(queued.type) >= 0)
					result.push(queued);
			}
			return result;
		}

		public override void PrintLocalNotifications(Array typeFilter)
		{
			foreach (RxDeviceNotification queued in GetQueuedNotifications(typeFilter))
				RxLog.Info("Local notification " + queued.id + " (" + queued.type + "): " + queued.title + " - " + queued.message, Object_fn.Object(new string[] { "fireDateInSecs", "androidId" }, new object[] { queued.fireDateInSecs, queued.androidId }));
		}

		protected override void SaveQueuedNotifications()
		{
			var saved = new Array();
			foreach (RxDeviceNotification queued in GetQueue())
				saved.push(queued.toJSON());
			SharedObject.writePreference(kQueuePreference, JSON.stringify(saved));
		}
	}
}
