using System;
using System.Linq;
using Android.App;
using Android.Content;
using Xunit;

namespace Elrato.Tests.App
{
	public class LocalNotificationTests
	{
		// MainActivity keeps one alarm per notification id (the id is the PendingIntent's request code): scheduling
		// an id again moves its alarm, cancelling removes it, and when the alarm goes off ElraTo_Android's
		// LocalNotificationReceiver posts the notification under that id.
		[Fact]
		public void ScheduleReplaceCancelAndFire()
		{
			var activity = TheApp.Create();
			var alarms = (AlarmManager)activity.GetSystemService(Context.AlarmService);
			var notifications = (NotificationManager)activity.GetSystemService(Context.NotificationService);
			long now = DateTimeOffset.UtcNow.ToUnixTimeMilliseconds();
			try
			{
				activity.ScheduleNotification(71, now + 3600000, "Energy", "Your energy is full", "local", "{\"id\":\"71\"}");
				activity.ScheduleNotification(71, now - 1000, "Energy", "Your energy is full", "local", "{\"id\":\"71\"}");
				activity.ScheduleNotification(72, now - 1000, "Chest", "A chest is ready", "local", null);
				Assert.Equal(new[] { now - 1000, now - 1000 }, alarms.Alarms.Select(a => a.TriggerAtMillis));

				activity.CancelNotification(72, now - 1000, "Chest", "A chest is ready");
				Assert.Equal(1, alarms.DeliverDue());

				Notification shown = notifications.ActiveNotifications[71];
				Assert.Equal("Energy", shown.ContentTitle);
				Assert.Equal("Your energy is full", shown.ContentText);
			}
			finally
			{
				notifications.CancelAll();
				TheApp.Destroy(activity);
			}
		}

		// The game schedules an id again with its new text (RxLocalNotificationManager cancels, then schedules): the
		// notification shows the new text. Each posted notification opens the app with its own launch intent, so a tap
		// on one leaves the other's for its own tap.
		[Fact]
		public void RescheduledTextIsShown_AndEachNotificationTakesItsTap()
		{
			var activity = TheApp.Create();
			var alarms = (AlarmManager)activity.GetSystemService(Context.AlarmService);
			var notifications = (NotificationManager)activity.GetSystemService(Context.NotificationService);
			long now = DateTimeOffset.UtcNow.ToUnixTimeMilliseconds();
			try
			{
				activity.ScheduleNotification(73, now + 3600000, "Energy", "Your energy is half full", "local", null);
				activity.CancelNotification(73, now + 3600000, "Energy", "Your energy is half full");
				activity.ScheduleNotification(73, now - 1000, "Energy", "Your energy is full", "local", null);
				activity.ScheduleNotification(74, now - 1000, "Chest", "A chest is ready", "local", null);
				Assert.Equal(2, alarms.DeliverDue());

				Assert.Equal("Your energy is full", notifications.ActiveNotifications[73].ContentText);
				notifications.ActiveNotifications[73].ContentIntent.Send();
				notifications.ActiveNotifications[74].ContentIntent.Send();
			}
			finally
			{
				notifications.CancelAll();
				TheApp.Destroy(activity);
			}
		}

		// The game schedules the notifications the game server sends it (RxLocalNotificationManager, the rows of
		// localnotifications.csv) through the activity; when the user leaves the app, the due one is posted. A tap on the
		// posted notification starts the app with its launch intent; the app reads the notification's data as launch
		// parameters and reports the launch with its funnel telemetry.
		[Fact]
		public void GameSchedulesItsNotifications_TheDueOneIsPosted_AndItsTapStartsTheApp()
		{
			using (var run = HostRun.ToWelcomeScreen(null, 1800))
			{
				run.WaitForAny("notifications=1");
				run.WaitFor("NotificationManager: notify 1: Elrato - Your hero is waiting for you.", 60);
				run.Input("notification 1");
				string ready = run.WaitFor("game_load_40_welcome_screen_ready", 90);
				Assert.Contains("\"client_notification_message_id\":\"come_back|local_notification_come_back\"", ready);
				Assert.Contains("\"client_notification_method\":\"local\"", ready);
				Assert.Empty(run.Errors);
			}
		}
	}
}
