using System;
using System.Linq;
using Android.App;
using Android.Content;
using device;
using Xunit;

namespace Elrato.Tests.App
{
	public class PushNotificationTests
	{
		// A push message (GCM) becomes a notification; tapping it brings the app to the front with the message's
		// data (MainActivity.OnNewIntent, type "push"), which the game gets as NOTIFICATION_RECIEVED. While the app
		// is not running in front the data is also kept as the launch notification.
		[Fact]
		public void PushMessage_TappedNotification_ReachesTheGame()
		{
			var activity = TheApp.Create();
			var notifications = (NotificationManager)activity.GetSystemService(Context.NotificationService);
			var push = PushNotificationManager.SharedManager;
			flash.utils.Dictionary received = null;
			var onPush = new Action<flash.events.Event>(e => received = ((PushNotificationEvent)e).data);
			push.addEventListener(PushNotificationEvent.NOTIFICATION_RECIEVED, onPush);
			try
			{
				var message = new Intent(Gcm.Client.GcmServiceBase.ActionReceive);
				message.PutExtra("data", "{\"alert\":\"Your energy is full\",\"kind\":\"energy\"}");
				new GcmBroadcastReceiver().OnReceive(activity, message);
				Assert.Equal(1, ((AlarmManager)activity.GetSystemService(Context.AlarmService)).DeliverDue());

				Notification shown = notifications.ActiveNotifications.Values.Single(n => n.ContentText == "Your energy is full");
				Assert.Equal("ElraTo", shown.ContentTitle);
				shown.ContentIntent.Send();
				Assert.Equal("energy", (string)received["kind"]);
				Assert.Same(received, push.LaunchNotification);

				TheApp.Instrumentation.CallActivityOnResume(activity);
				push.LaunchNotification = null;
				var intent = new Intent();
				intent.PutExtra("type", "push");
				intent.PutExtra("data", "{\"kind\":\"chest\"}");
				TheApp.Instrumentation.CallActivityOnNewIntent(activity, intent);
				Assert.Equal("chest", (string)received["kind"]);
				Assert.Null(push.LaunchNotification);
				// Not paused again: past 45 minutes of this test process's runtime, the game ends the process on a
				// suspend (RxMainMobile.OnSuspend), as it ends the app on a device.
			}
			finally
			{
				push.removeEventListener(PushNotificationEvent.NOTIFICATION_RECIEVED, onPush);
				push.LaunchNotification = null;
				notifications.CancelAll();
				TheApp.Destroy(activity);
			}
		}
	}
}
