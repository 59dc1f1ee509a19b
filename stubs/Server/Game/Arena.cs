// Stands in for the game server's arena events and player leaderboards (game.messages.specialevents, game.messages.guild's
// RxGuild_Search). When --special-event arena_event names it, the schedule sent as the hero enters a map holds two events
// (from an hour ago for a week), each with its leaderboard: arena_event's weeklyPlayerArenaSum (type arena, leading to the
// arena panel; its rewards are leaderboardrewards.csv's row arena_event) and hunt_event's weeklyPlayerEventSum (type event,
// whose FAQ texts the generic leaderboard FAQ shows). A player leaderboard's entries are the stand-in's players, each
// with its score on that board (0 until it scores), highest first: a page of them (RxGuild_Search types 0, 1 and 6,
// from its offset) or one player's place (type 2, the query's offset is the rank from 1), answered with RxGuild_SearchResponse.
using System;
using System.Collections.Generic;
using System.Linq;
using game.messages.guild;
using game.messages.specialevents;

namespace Server.Game
{
	public sealed partial class Player
	{
		/// <summary>The player's score on each player leaderboard (by its platform leaderboard id).</summary>
		public readonly Dictionary<string, int> LeaderboardScores = new Dictionary<string, int>();

		/// <summary>The stand-in's players on a leaderboard: each player of the run, highest score first.</summary>
		public static List<Player> Leaderboard(string leaderboardId)
		{
			return s_players.Values.OrderByDescending(p => p.LeaderboardScores.GetValueOrDefault(leaderboardId)).ThenBy(p => p.Gukey, StringComparer.Ordinal).ToList();
		}
	}

	internal sealed partial class GameSession
	{
		public const string ArenaLeaderboardId = "weeklyPlayerArenaSum", EventLeaderboardId = "weeklyPlayerEventSum";

		[System.Runtime.CompilerServices.ModuleInitializer]
		internal static void RegisterArena()
		{
			HeroEntered += session =>
			{
				if (SpecialEvent != "arena_event")
					return;
				var update = new RxSpecialEvents_EventScheduleUpdate();
				AddLeaderboardEvent(update, "arena_event", "arena", ArenaLeaderboardId, "", "", "arenaActive:arena_event");
				AddLeaderboardEvent(update, "hunt_event", "event", EventLeaderboardId, "leaderboard_faq_title", "leaderboard_faq_description", "");
				session.Send(update, "events=arena_event,hunt_event leaderboards=" + ArenaLeaderboardId + " (arena)," + EventLeaderboardId + " (event)");
			};
			On<RxGuild_Search>((session, request) =>
			{
				if (request.searchLeaderboardEntityType != 1)
					return "";
				string asked = "leaderboard=" + request.searchLeaderboardId + " type=" + request.type + " offset=" + request.offset;
				List<Player> players = Player.Leaderboard(request.searchLeaderboardId);
				var response = new RxGuild_SearchResponse { query = request, totalResults = players.Count };
				IEnumerable<Player> results = players.Skip(Math.Max(request.offset, 0)).Take((int)request.pageSize);
				if (request.type == 2)
				{
					int place = players.FindIndex(p => p.Gukey == request.searchGuildGukey);
					request.offset = place + 1;
					results = players.Skip(place).Take(place < 0 ? 0 : 1);
				}
				var entries = new List<string>();
				foreach (Player player in results)
				{
					int score = player.LeaderboardScores.GetValueOrDefault(request.searchLeaderboardId);
					response.results.push(new RxGuild_LeaderboardRecord { guild = player.Gukey, isGuild = 0, score = score });
					entries.Add(player.Gukey + ":" + score);
				}
				session.Send(response, "leaderboard=" + request.searchLeaderboardId + " type=" + request.type + " offset=" + request.offset + " entries=" +
					string.Join(",", entries) + " of " + players.Count);
				return asked;
			});
		}

		/// <summary>An event of the schedule, from an hour ago for a week, with its player leaderboard of a type (its target action the same);
		/// tags as the client reads them ("arenaActive:arena_event": the arena's event, whose value names its arena mission).</summary>
		private static void AddLeaderboardEvent(RxSpecialEvents_EventScheduleUpdate update, string eventId, string type, string leaderboardId, string faqTitle, string faqDescription, string tags)
		{
			double now = DateTimeOffset.UtcNow.ToUnixTimeMilliseconds();
			update.events.push(new RxSpecialEvent_EventScheduleData
			{
				eventId = eventId, startDate = now - 3600000, endDate = now + 7 * 86400000.0, announcement_id = "",
				announceheader_id = eventId + "_title", announcedetail_id = eventId + "_description", announceimage = "",
				announceaccept_id = "", announceclose_id = "", announcedialog_id = "", announcedialog_context = "", eventTags = tags,
				notificationGroup = "", feature_dialog_bonusid = "", statusMessageId = "", gate_mission = "", eventCurrency = "",
				faqtitle = faqTitle, faqdescription = faqDescription, toasterIcon = "", toasterType = ""
			});
			update.leaderboards.push(new RxSpecialEvent_LeaderboardData
			{
				eventId = eventId, isLeaderboardEventActive = 1, leaderboardType = type, targetAction = type, leaderboardMissions = "",
				leaderboardBonusObjectives = "", leaderboardScoreMultStat = "", leaderboardDescription = eventId + "_description", leaderboardImage = "",
				leaderboardTitle = eventId + "_title", platformLeaderboardId = leaderboardId, activity = "", testGroup = ""
			});
		}
	}
}
