// Stand-in for Android.App.AlarmManager of Mono.Android (Xamarin.Android). It keeps the alarms it is given, one
// per PendingIntent as Android does (setting an alarm again for the same PendingIntent replaces it; PendingIntents
// match by kind, request code and intent filter), cancels them by the same match, and sends those that are due
// when DeliverDue is called (the device's alarm clock is whoever calls it, e.g. the host).
using System;
using System.Collections.Generic;

namespace Android.App
{
	public class AlarmManager : Java.Lang.Object
	{
		/// <summary>One alarm as set: its clock, trigger time in that clock's milliseconds, and what it sends.</summary>
		public sealed class Alarm
		{
			public AlarmType Type { get; internal set; }
			public long TriggerAtMillis { get; internal set; }
			public PendingIntent Operation { get; internal set; }
		}

		readonly List<Alarm> m_alarms = new List<Alarm>();

		/// <summary>The alarms now set, in the order they were set.</summary>
		public IList<Alarm> Alarms
		{
			get { lock (m_alarms) { return m_alarms.ToArray(); } }
		}

		public void Set(AlarmType type, long triggerAtMillis, PendingIntent operation)
		{
			if (operation == null)
				throw new ArgumentNullException("operation");
			lock (m_alarms)
			{
				m_alarms.RemoveAll(a => a.Operation.Matches(operation));
				m_alarms.Add(new Alarm { Type = type, TriggerAtMillis = triggerAtMillis, Operation = operation });
			}
		}

		public void Cancel(PendingIntent operation)
		{
			if (operation == null)
				throw new ArgumentNullException("operation");
			lock (m_alarms)
			{
				m_alarms.RemoveAll(a => a.Operation.Matches(operation));
			}
		}

		/// <summary>
		/// Sends and removes every alarm whose time has come: RTC alarms against the wall clock in milliseconds since
		/// the epoch, elapsed-realtime alarms against milliseconds since the process started. Returns how many were sent.
		/// </summary>
		public int DeliverDue()
		{
			long now = DateTimeOffset.UtcNow.ToUnixTimeMilliseconds();
			long elapsed = (long)(DateTime.Now - System.Diagnostics.Process.GetCurrentProcess().StartTime).TotalMilliseconds;
			var due = new List<Alarm>();
			lock (m_alarms)
			{
				foreach (var a in m_alarms)
				{
					bool rtc = a.Type == AlarmType.Rtc || a.Type == AlarmType.RtcWakeup;
					if (a.TriggerAtMillis <= (rtc ? now : elapsed))
						due.Add(a);
				}
				foreach (var a in due)
					m_alarms.Remove(a);
			}
			foreach (var a in due)
				a.Operation.Send();
			return due.Count;
		}
	}
}
