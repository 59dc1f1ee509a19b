// Stands in for the game server's special events (game.messages.specialevents) and the panel times it keeps
// (game.messages.persist). The server's schedule holds, when --special-event forge_event (enchanting_event) names it, the forge
// (enchanting) event, running from an hour ago for a day; its announcement (announcement_id the event's, the showpaneltimes.csv
// row the client's timed dialogs show in the town) sends the player to the forge (announcedialog_id inventory, context forge;
// the enchanting table: context enchanting; the promotion event, --special-event promotion_event, to the class
// promotion panel: announcedialog_id classPromo; champions_event to the event champions panel, event_champions; runes_event to the
// skill detail view of the knight's skill, skillsDetail, context the JSON it reads `{"skillName":"knightSlam"}`; currency_event, no
// announcement row, names its eventCurrency special_event_currency, an item of item.csv). When the hero enters a map the player's panel
// times (RxPersist_ShowPanelTimes: when each timed dialog was last shown, kept from RxPersist_PanelShown) and the schedule
// (RxSpecialEvents_EventScheduleUpdate) are sent; while the event runs, each kill is scored for it
// (RxSimulation_HeroAwardedEventScore: the kill's experience).
// With --special-event guild_event the schedule holds guild_event and its guild board weeklyGuildScoreSum (type guild, the
// guild panel's ranking tab and its leaderboard button), whose entries are the run's guilds, each scoring what its members
// have contributed (their guild skill XP), highest first (RxGuild_Search of guild entities: a page, or a guild's place).
// The player's finished boards (the leaderboard panel's rewards tab): with the arena event last week's arena board, ended
// as this week's started, with the player's place by the arena scores of the run; with the guild event its guild's last week's
// guild board (sent on entering a map and on joining a guild), with the guild's place; each until its reward
// (leaderboardrewards.csv by the place) is collected (RxSpecialEvents_CollectLeaderboardReward). The debug panel's Toggle Leaderboard Rewards
// (RxSpecialEvents_DebugCollectInProgressLeaderboards) collects the boards in progress: with the arena event, this week's
// arena board's reward for the player's place now.
using System;
using System.Collections.Generic;
using System.Linq;
using game.messages.guild;
using game.messages.persist;
using game.messages.specialevents;

namespace Server.Game
{
	public sealed partial class Player
	{
		/// <summary>The player's timed dialogs and toasters shown, with their count and last date.</summary>
		/// <summary>The finished boards whose reward the player has collected.</summary>
		public readonly HashSet<string> LeaderboardRewardsCollected = new HashSet<string>();
		public readonly RxPersist_ShowPanelTimes PanelTimes = new RxPersist_ShowPanelTimes { creationDate = DateTimeOffset.UtcNow.ToUnixTimeMilliseconds(), lastResetDate = DateTimeOffset.UtcNow.ToUnixTimeMilliseconds() };
	}

	internal sealed partial class GameSession
	{
		/// <summary>The special event the schedule runs (Settings.SpecialEvent): the forge or the enchanting event, or none.</summary>
		public static string SpecialEvent;
		public const string GuildLeaderboardId = "weeklyGuildScoreSum";

		/// <summary>The run's guilds on the guild board: each scores its members' contributions, highest first.</summary>
		private static List<(Guild Guild, int Score)> GuildLeaderboard()
		{
			lock (Guild.All)
				return Guild.All.Select(g => (g, g.SkillXps.Values.Sum())).OrderByDescending(e => e.Item2).ThenBy(e => e.g.Id, StringComparer.Ordinal).ToList();
		}

		/// <summary>The player's finished boards with a reward to collect, ended as this week's started: last week's arena board (with the
		/// arena event), or its guild's last week's guild board (type 1, with the guild event), its place the guild's.</summary>
		private RxSpecialEvents_UpdateClientLeaderboardData FinishedBoards()
		{
			var update = new RxSpecialEvents_UpdateClientLeaderboardData();
			double ended = DateTimeOffset.UtcNow.ToUnixTimeMilliseconds() - 3600000;
			if (SpecialEvent == "guild_event" && Player.Guild != null && !Player.LeaderboardRewardsCollected.Contains(GuildLeaderboardId))
				update.data.push(new RxSpecialEvents_ClientLeaderboardData
				{
					participatingData = new RxSpecialEvents_ParticipatingLeaderboardData { name = GuildLeaderboardId, endDate = ended, type = RxSpecialEvents_LeaderboardType.GUILD, rank = GuildLeaderboard().FindIndex(e => e.Guild == Player.Guild) + 1 },
					expiresAt = ended + 7 * 86400000.0, rewardId = "guild_event", leaderboardImage = "", announceheader_id = "guild_event_title"
				});
			if (SpecialEvent == "arena_event" && !Player.LeaderboardRewardsCollected.Contains(ArenaLeaderboardId))
				update.data.push(new RxSpecialEvents_ClientLeaderboardData
				{
					participatingData = new RxSpecialEvents_ParticipatingLeaderboardData { name = ArenaLeaderboardId, endDate = ended, type = RxSpecialEvents_LeaderboardType.SOLO, rank = Player.Leaderboard(ArenaLeaderboardId).IndexOf(Player) + 1 },
					expiresAt = ended + 7 * 86400000.0, rewardId = "arena_event", leaderboardImage = "", announceheader_id = "arena_event_title"
				});
			return update;
		}

		/// <summary>With the guild event, the player's finished boards (its guild's last week's board): on entering a map and on joining a guild.</summary>
		private void SendGuildBoards()
		{
			if (SpecialEvent != "guild_event")
				return;
			var finished = FinishedBoards();
			Send(finished, "participating=" + finished.data.length + " (last week's guild board ended)");
		}

		/// <summary>leaderboardrewards.csv's reward of a row for a place: the first tier (rankN) that holds it, else the participation reward.</summary>
		private static string LeaderboardReward(string rewardId, int place)
		{
			Dictionary<string, string> row = Tables.Rows("leaderboardrewards.csv").First(r => r["id"] == rewardId);
			for (int tier = 1; tier <= 12; tier++)
				if (row["rank" + tier] != "" && place <= int.Parse(row["rank" + tier]))
					return row["reward" + tier];
			return row["participationReward"];
		}

		/// <summary>Gives the items of a reward cell ("2 potion,sword_good": a count before an item, else one).</summary>
		private void GiveItems(string items)
		{
			foreach (string item in items.Split(',', StringSplitOptions.RemoveEmptyEntries | StringSplitOptions.TrimEntries))
			{
				string[] parts = item.Split(' ');
				Give(parts[^1], parts.Length > 1 ? uint.Parse(parts[0]) : 1);
			}
		}

		[System.Runtime.CompilerServices.ModuleInitializer]
		internal static void RegisterSpecialEvents()
		{
			On<RxPersist_PanelShown>((session, request) =>
			{
				var times = session.Player.PanelTimes.panelTimes;
				RxPersist_ShowPanelTime time = null;
				for (int i = 0; i < times.length; i++)
					if (times[i].id == request.id && times[i].isHudToaster == request.isHudToaster)
						time = times[i];
				if (time == null)
					times.push(time = new RxPersist_ShowPanelTime { id = request.id, isHudToaster = request.isHudToaster });
				time.count++;
				time.lastShownDate = DateTimeOffset.UtcNow.ToUnixTimeMilliseconds();
				return "id=" + request.id + " isHudToaster=" + request.isHudToaster + " count=" + time.count;
			});

			// The guild board: a page of the run's guilds (types 0 and 1: this week and last, the same scores), or a guild's place (type 2).
			On<RxGuild_Search>((session, request) =>
			{
				if (request.searchLeaderboardEntityType != RxGuild_LeaderboardEntityType.LEADERBOARD_GUILD || request.searchLeaderboardId != GuildLeaderboardId || request.type > RxGuild_SearchType.SEARCH_GUILD_RANK)
					return "";
				string asked = "leaderboard=" + request.searchLeaderboardId + " type=" + request.type + " offset=" + request.offset;
				var guilds = GuildLeaderboard();
				var response = new RxGuild_SearchResponse { query = request, totalResults = guilds.Count };
				var results = guilds.Skip(Math.Max(request.offset, 0)).Take((int)request.pageSize);
				if (request.type == RxGuild_SearchType.SEARCH_GUILD_RANK)
				{
					int place = guilds.FindIndex(e => e.Guild.Id == request.searchGuildGukey);
					request.offset = place + 1;
					results = guilds.Skip(place).Take(place < 0 ? 0 : 1);
				}
				foreach (var (guild, score) in results)
					response.results.push(new RxGuild_LeaderboardRecord { guild = guild.Id, isGuild = 1, score = score });
				session.Send(response, "leaderboard=" + request.searchLeaderboardId + " type=" + request.type + " offset=" + request.offset + " entries=" + string.Join(",", results.Select(e => "\"" + e.Guild.Name + "\":" + e.Score)) + " of " + guilds.Count);
				return asked;
			});
			// A finished board's reward collected: its place's reward given, the board off the player's list.
			On<RxSpecialEvents_CollectLeaderboardReward>((session, request) =>
			{
				RxSpecialEvents_ClientLeaderboardData board = null;
				var boards = session.FinishedBoards();
				for (int i = 0; i < boards.data.length; i++)
					if (boards.data[i].participatingData.name == request.leaderboardName)
						board = boards.data[i];
				if (board == null)
					return "leaderboardName=" + request.leaderboardName + " (no reward to collect)";
				string reward = LeaderboardReward(board.rewardId, board.participatingData.rank);
				session.GiveItems(reward);
				session.SendBalances();
				session.Player.LeaderboardRewardsCollected.Add(request.leaderboardName);
				boards = session.FinishedBoards();
				session.Send(boards, "participating=" + boards.data.length);
				return "leaderboardName=" + request.leaderboardName + " rank=" + board.participatingData.rank + " reward=" + reward;
			});

			On<RxSpecialEvents_DebugCollectInProgressLeaderboards>((session, request) =>
			{
				if (SpecialEvent != "arena_event")
					return "no board in progress";
				int rank = Player.Leaderboard(ArenaLeaderboardId).IndexOf(session.Player) + 1;
				string reward = LeaderboardReward("arena_event", rank);
				session.GiveItems(reward);
				session.SendBalances();
				return "leaderboardName=" + ArenaLeaderboardId + " rank=" + rank + " reward=" + reward;
			});

			// While an event runs, a kill scores for it: the kill's experience, shown at the monster (RxSimulation_HeroAwardedEventScore).
			MonsterKilled += (session, actorId) =>
			{
				if (SpecialEvent != null)
					session.Send(new game.messages.simulation.RxSimulation_HeroAwardedEventScore { actorId = actorId, score = MonsterXp },
						"actorId=" + actorId + " score=" + MonsterXp + " (" + SpecialEvent + ")");
			};

			HeroEntered += session =>
			{
				session.Send(session.Player.PanelTimes, "panelTimes=" + session.Player.PanelTimes.panelTimes.length);
				if (SpecialEvent == "guild_event")
				{
					var schedule = new RxSpecialEvents_EventScheduleUpdate();
					AddLeaderboardEvent(schedule, "guild_event", "guild", GuildLeaderboardId, "", "", "");
					schedule.leaderboards[0].isGuildLeaderboard = 1;
					session.Send(schedule, "events=guild_event leaderboards=" + GuildLeaderboardId + " (guild)");
					session.SendGuildBoards();
				}
				string context = SpecialEvent == "forge_event" ? "forge" : SpecialEvent == "enchanting_event" ? "enchanting" : SpecialEvent == "promotion_event" ? "promotion"
					: SpecialEvent == "champions_event" ? "champions" : SpecialEvent == "currency_event" ? "currency" : SpecialEvent == "runes_event" ? "runes" : null;
				string dialog = context == "promotion" ? "classPromo" : context == "champions" ? "event_champions" : context == "runes" ? "skillsDetail" : "inventory";
				if (context == null)
					return;
				double now = DateTimeOffset.UtcNow.ToUnixTimeMilliseconds();
				var update = new RxSpecialEvents_EventScheduleUpdate();
				update.events.push(new RxSpecialEvent_EventScheduleData
				{
					eventId = SpecialEvent, startDate = now - 3600000, endDate = now + 86400000, announcement_id = SpecialEvent,
					announceheader_id = "special_event_" + context + "_title", announcedetail_id = "special_event_" + context + "_description", announceimage = "",
					announceaccept_id = "special_event_" + context + "_accept", announceclose_id = "special_event_close",
					announcedialog_id = dialog, announcedialog_context = dialog == "inventory" ? context : dialog == "skillsDetail" ? "{\"skillName\":\"knightSlam\"}" : "", eventTags = "", notificationGroup = "",
					feature_dialog_bonusid = "", statusMessageId = "", gate_mission = "", eventCurrency = context == "currency" ? "special_event_currency" : "", faqtitle = "", faqdescription = "",
					toasterIcon = "", toasterType = ""
				});
				session.Send(update, "events=" + SpecialEvent + " (" + dialog + "/" + context + ")");
			};
		}
	}
}
