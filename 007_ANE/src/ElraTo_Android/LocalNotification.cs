/*
 * Turns a broadcast carrying notification extras into a system notification that reopens the app's
 * main activity when tapped. The broadcast must supply a componentName parcelable naming that
 * activity. Title, message, type and data are copied onto the launch intent, and the integer id
 * serves as both the pending intent's request code and the notification id. The service does
 * nothing beyond its base class and refuses binding.
 */
using System;
using Android.App;
using Android.Content;
using Android.Graphics;
using Android.OS;
using Android.Runtime;
using Android.Views;
using Android.Widget;

namespace ElraTo_Android
{
	[BroadcastReceiver]
	public class LocalNotificationReceiver : BroadcastReceiver
	{
		public LocalNotificationReceiver ()
		{
		}

		public override void OnReceive (Context context, Intent intent)
		{
			string[] keys = {"title", "message", "type", "data"};

			var launchIntent = Intent.MakeMainActivity ((ComponentName) intent.GetParcelableExtra ("componentName"));
			// ClearTop together with SingleTop brings an existing activity instance to the front
			// instead of stacking a new one.
			launchIntent.AddFlags (ActivityFlags.SingleTop | ActivityFlags.ClearTop);

			// pass parameters to the activity:
			foreach (string key in keys) {
				string value = intent.GetStringExtra (key);
				launchIntent.PutExtra (key, value);
			}

			// UpdateCurrent with the notification id as request code means a newer notification's
			// extras replace those of an earlier pending one with the same id still waiting.
			var pendingIntent = PendingIntent.GetActivity (context, intent.GetIntExtra ("id", 0), launchIntent, PendingIntentFlags.UpdateCurrent |  PendingIntentFlags.OneShot);

			var builder = new Notification.Builder (context);
			builder.SetContentTitle (intent.GetStringExtra ("title"));
			builder.SetContentText (intent.GetStringExtra ("message"));
			builder.SetSmallIcon (Resource.Drawable.ic_launcher);
			builder.SetContentIntent (pendingIntent);

			Notification notification = builder.Build ();
			// AutoCancel removes the notification once it is tapped.
			notification.Flags |= NotificationFlags.AutoCancel;

			// show notification:
			var notificationManager = (NotificationManager) context.GetSystemService (Context.NotificationService);
			// A missing id falls back to 0, and posting with an id that is already shown replaces
			// that notification.
			notificationManager.Notify (intent.GetIntExtra ("id", 0), notification);
		}
	}

	[Service]
	public class LocalNotificationService : Service
	{
		public LocalNotificationService ()
		{
		}

		public override Android.OS.IBinder OnBind (Android.Content.Intent intent)
		{
			return null;
		}

		public override void OnCreate ()
		{
			base.OnCreate ();
		}

		public override void OnStart (Intent intent, int startId)
		{
			base.OnStart (intent, startId);
		}

		public override void OnDestroy ()
		{
			base.OnDestroy ();
		}
	}
}
