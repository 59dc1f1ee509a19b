// Stands in for the game server's schedule of a player's local notifications: they are the rows of the client's
// notification table (cdn/localnotifications.csv), each due at once (the stand-in runs no game rule that would set
// them later): two seconds on, as a message's dates go in whole seconds from its arrival and 0 means none. Sent
// after the join, once the client listens for them (RxSimulation.BeginLoading), and whenever the client asks
// (RxNotifications_RequestLocalNotificationUpdate, on resume).
using System;
using System.Runtime.CompilerServices;
using game.messages.notifications;

namespace Server.Game
{
	internal sealed partial class GameSession
	{
		[ModuleInitializer]
		internal static void RegisterNotifications()
		{
			On<RxNotifications_RequestLocalNotificationUpdate>((session, request) =>
			{
				session.SendLocalNotifications();
				return string.Empty;
			});
		}

		internal void SendLocalNotifications()
		{
			int rows = Tables.Rows("localnotifications.csv").Count;
			var update = new RxNotifications_LocalNotificationUpdate();
			double due = DateTimeOffset.UtcNow.ToUnixTimeMilliseconds() + 2000;
			for (uint row = 1; row <= rows; row++)
				update.notifications.push(new RxNotifications_LocalNotificationInfo { csvRow = row, fireDateInMs = due });
			Send(update, "notifications=" + rows + " (due in 2 s)");
		}
	}
}
