// Stands in for the game server's daily log-in bonus (game.messages.dailyloginbonus): the player's calendar of
// dailyloginbonus.csv's first reward set (RxDailyLoginBonusManager.BONUS_DAY_COUNT days from the player's first request
// of the run, day 1 being that UTC day, on the player's clock: Console.cs's Now). A request is answered with the calendar's state; a collection of the next reward
// gives that day's items (column day<N>Items) and answers with the new state, and one the calendar doesn't allow (today's
// reward already collected, a stale count, the calendar over) with RxDailyLoginBonus_CollectFailure and its error code.
using System;
using System.Linq;
using game.dailyloginbonus;
using game.messages.dailyloginbonus;

namespace Server.Game
{
	public sealed partial class Player
	{
		/// <summary>The daily log-in calendar's first UTC day (days since 1970), -1 before the first request.</summary>
		public long DailyLoginStartDay = -1;
		/// <summary>Rewards collected, and the calendar day (1 the first) of the last collection, 0 for none.</summary>
		public int DailyLoginCollected, DailyLoginLastCollectionDay;
	}

	internal sealed partial class GameSession
	{
		private const double DayMilliseconds = 24 * 60 * 60 * 1000.0;

		[System.Runtime.CompilerServices.ModuleInitializer]
		internal static void RegisterDailyLogin()
		{
			On<RxDailyLoginBonus_RequestMessage>((session, request) =>
			{
				session.SendDailyLoginState();
				return string.Empty;
			});
			On<RxDailyLoginBonus_CollectRewardMessage>((session, request) =>
			{
				Player player = session.Player;
				int today = session.DailyLoginToday();
				uint error = request.calenderId != 1 || request.numCollected != player.DailyLoginCollected ? RxDailyLoginBonus_Constants.ERROR_TYPE_INVALID_COLLECTION_COUNT
					: today > (int)RxDailyLoginBonusManager.BONUS_DAY_COUNT ? RxDailyLoginBonus_Constants.ERROR_TYPE_CALENDAR_EXPIRED
					: player.DailyLoginLastCollectionDay >= today ? RxDailyLoginBonus_Constants.ERROR_TYPE_NO_COLLECTION_PENDING
					: RxDailyLoginBonus_Constants.ERROR_TYPE_NO_ERROR;
				if (error != RxDailyLoginBonus_Constants.ERROR_TYPE_NO_ERROR)
				{
					session.Send(new RxDailyLoginBonus_CollectFailure { failureCode = (int)error }, "failureCode=" + error);
				}
				else
				{
					string items = Tables.Rows("dailyloginbonus.csv")[0]["day" + (player.DailyLoginCollected + 1) + "Items"];
					session.GiveItems(items);
					player.DailyLoginCollected++;
					player.DailyLoginLastCollectionDay = today;
					session.SendBalances();
					session.SendDailyLoginState();
				}
				return "calenderId=" + request.calenderId + " numCollected=" + request.numCollected;
			});
		}

		/// <summary>Today's day of the player's calendar (1 its first), starting the calendar today if it has not started.</summary>
		private int DailyLoginToday()
		{
			long day = (long)Math.Floor(Now() / DayMilliseconds);
			if (Player.DailyLoginStartDay < 0)
				Player.DailyLoginStartDay = day;
			return (int)(day - Player.DailyLoginStartDay) + 1;
		}

		private void SendDailyLoginState()
		{
			int today = DailyLoginToday();
			var state = new RxDailyLoginBonus_RecordStateMessage
			{
				rewardSetId = Tables.Rows("dailyloginbonus.csv")[0]["id"],
				calendarId = 1,
				numCollected = Player.DailyLoginCollected,
				lastCollectionDay = Player.DailyLoginLastCollectionDay,
				lastLoginDay = today,
				expirationTime = (Player.DailyLoginStartDay + RxDailyLoginBonusManager.BONUS_DAY_COUNT) * DayMilliseconds,
			};
			Send(state, "rewardSetId=" + state.rewardSetId + " numCollected=" + state.numCollected + " lastCollectionDay=" + state.lastCollectionDay + " lastLoginDay=" + today);
		}
	}
}
