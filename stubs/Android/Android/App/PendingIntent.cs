// Stand-in for Android.App.PendingIntent of Mono.Android (Xamarin.Android). As on Android, asking twice for a
// PendingIntent of the same kind, request code and intent (compared by Intent.FilterEquals: action, data, type,
// component, categories; extras do not count) gives the same token back; UpdateCurrent replaces the kept intent's
// extras, CancelCurrent drops the old token first, NoCreate answers null when there is none. Send delivers the
// intent within the process: a broadcast goes to a new instance of the receiver class the intent names, an
// activity intent goes as a new intent to the running activity of that class.
using System;
using System.Collections.Generic;
using Android.Content;

namespace Android.App
{
	public sealed class PendingIntent : Java.Lang.Object
	{
		enum Kind
		{
			Activity,
			Broadcast,
		}

		static readonly List<PendingIntent> s_live = new List<PendingIntent>();

		readonly Kind m_kind;
		readonly int m_requestCode;
		readonly Context m_context;
		readonly PendingIntentFlags m_flags;
		Intent m_intent;
		bool m_canceled;

		PendingIntent(Kind kind, Context context, int requestCode, Intent intent, PendingIntentFlags flags)
		{
			m_kind = kind;
			m_context = context;
			m_requestCode = requestCode;
			m_intent = new Intent(intent);
			m_flags = flags;
		}

		public static PendingIntent GetActivity(Context context, int requestCode, Intent intent, PendingIntentFlags flags)
		{
			return Get(Kind.Activity, context, requestCode, intent, flags);
		}

		public static PendingIntent GetBroadcast(Context context, int requestCode, Intent intent, PendingIntentFlags flags)
		{
			return Get(Kind.Broadcast, context, requestCode, intent, flags);
		}

		static PendingIntent Get(Kind kind, Context context, int requestCode, Intent intent, PendingIntentFlags flags)
		{
			if (intent == null)
				throw new ArgumentNullException("intent");
			lock (s_live)
			{
				var existing = s_live.Find(p => p.m_kind == kind && p.m_requestCode == requestCode && p.m_intent.FilterEquals(intent));
				if (existing != null)
				{
					if ((flags & PendingIntentFlags.CancelCurrent) != 0)
					{
						existing.m_canceled = true;
						s_live.Remove(existing);
					}
					else
					{
						if ((flags & PendingIntentFlags.UpdateCurrent) != 0)
							existing.m_intent.ReplaceExtras(intent.Extras);
						return existing;
					}
				}
				if ((flags & PendingIntentFlags.NoCreate) != 0)
					return null;
				var created = new PendingIntent(kind, context, requestCode, intent, flags);
				s_live.Add(created);
				return created;
			}
		}

		/// <summary>Same token, or one that would be handed out for the same kind, request code and intent filter.</summary>
		internal bool Matches(PendingIntent other)
		{
			return ReferenceEquals(this, other)
				|| (other != null && m_kind == other.m_kind && m_requestCode == other.m_requestCode && m_intent.FilterEquals(other.m_intent));
		}

		public void Cancel()
		{
			lock (s_live)
			{
				m_canceled = true;
				s_live.Remove(this);
			}
		}

		public void Send()
		{
			Intent intent;
			lock (s_live)
			{
				if (m_canceled)
					throw new CanceledException();
				intent = new Intent(m_intent);
				if ((m_flags & PendingIntentFlags.OneShot) != 0)
				{
					m_canceled = true;
					s_live.Remove(this);
				}
			}
			var component = intent.Component;
			Type target = component != null ? component.ComponentType : null;
			if (m_kind == Kind.Broadcast)
			{
				if (target != null && typeof(BroadcastReceiver).IsAssignableFrom(target))
				{
					var receiver = (BroadcastReceiver)Activator.CreateInstance(target);
					receiver.OnReceive(m_context, intent);
				}
			}
			else
			{
				Activity.DeliverNewIntent(target, intent);
			}
		}

		public class CanceledException : Exception
		{
			public CanceledException() : base("PendingIntent was canceled")
			{
			}
		}
	}
}
