// Stands in for the game server's arena events and player leaderboards (game.messages.specialevents, game.messages.guild's
// RxGuild_Search). When --special-event arena_event names it, the schedule sent as the hero enters a map holds two events
// (from an hour ago for a week), each with its leaderboard: arena_event's weeklyPlayerArenaSum (type arena, leading to the
// arena panel; its rewards are leaderboardrewards.csv's row arena_event) and hunt_event's weeklyPlayerEventSum (type event,
// whose FAQ texts the generic leaderboard FAQ shows). A player leaderboard's entries are the stand-in's players, each
// with its score on that board (0 until it scores), highest first: a page of them (RxGuild_Search types 0, 1 and 6,
// from its offset) or one player's place (type 2, the query's offset is the rank from 1), answered with RxGuild_SearchResponse.
// An arena match (the arena event's mission, Quests.cs): the arena panel's matchmaking (RxParty_FindMatch of mode arena)
// finds the match on the map it asks for (a levels.csv row of type arena, whose monsters Combat.cs makes and fights): the
// player joins the match's party and is sent there; on entering it, the time the match's players entered
// (RxArena_ReadyTimeSync), and once the match-ready timer has run, the start (RxArena_StartMatch); the client's ready
// (RxArena_ReadyForMatch) brings in the opponent, a hero the stand-in makes from the player data it holds (its other
// player nearest the hero on the arena board, else the hero's own data under a new key) on the map's Opponent spawner.
// Each kill scores for the hero (RxSimulation_ArenaScoreMessage, its score on the arena board); the last one ends the
// match, won by the hero (a crown, arena rank 1, the match's party left, the winner's reward: the tuning variables'
// winner gold and the winner's lockbox); the arena quest is done (Quests.cs) and the mission waits for its claim.
using System;
using System.Collections.Generic;
using System.Linq;
using game.messages.gamedata;
using game.messages.guild;
using game.messages.mission;
using game.messages.party;
using game.messages.progression;
using game.messages.simulation;
using game.messages.specialevents;

namespace Server.Game
{
	public sealed partial class Player
	{
		/// <summary>The player's score on each player leaderboard (by its platform leaderboard id).</summary>
		public readonly Dictionary<string, int> LeaderboardScores = new Dictionary<string, int>();
		/// <summary>The arena matches the player has won (its crowns).</summary>
		public int Crowns;

		/// <summary>The stand-in's players on a leaderboard: each player of the run, highest score first.</summary>
		public static List<Player> Leaderboard(string leaderboardId)
		{
			return s_players.Values.OrderByDescending(p => p.LeaderboardScores.GetValueOrDefault(leaderboardId)).ThenBy(p => p.Gukey, StringComparer.Ordinal).ToList();
		}
	}

	internal sealed partial class GameSession
	{
		public const string ArenaLeaderboardId = "weeklyPlayerArenaSum", EventLeaderboardId = "weeklyPlayerEventSum";
		/// <summary>The opponent's actor id (before the monsters'), its player index in the match, and the score of a kill (no
		/// table holds it).</summary>
		private const int OpponentActorId = 2, OpponentPlayerIndex = 1, KillScore = 100;
		/// <summary>The seconds from entering an arena to the match's start (the tuning variables' arenaMatchReadyTimer).</summary>
		public const int ArenaMatchReadySeconds = 15;

		/// <summary>Whether the map is an arena (its levels.csv type).</summary>
		private static bool Arena(string map)
		{
			return Tables.Rows("levels.csv").Find(row => row["identifier"] == map)?["type"] == "arena";
		}

		[System.Runtime.CompilerServices.ModuleInitializer]
		internal static void RegisterArena()
		{
			HeroEntered += session =>
			{
				if (Arena(session.Player.Map))
				{
					double entered = DateTimeOffset.UtcNow.ToUnixTimeMilliseconds();
					session.Send(new RxArena_ReadyTimeSync { enterTime = entered }, "enterTime=" + entered);
					System.Threading.Tasks.Task.Delay(ArenaMatchReadySeconds * 1000).ContinueWith(t =>
						session.Send(new RxArena_StartMatch { force = 1 }, "force=1 (the match-ready timer of " + ArenaMatchReadySeconds + " s has run)"));
				}
				if (SpecialEvent != "arena_event")
					return;
				var update = new RxSpecialEvents_EventScheduleUpdate();
				AddLeaderboardEvent(update, "arena_event", "arena", ArenaLeaderboardId, "", "", "arenaActive:arena_event");
				AddLeaderboardEvent(update, "hunt_event", "event", EventLeaderboardId, "leaderboard_faq_title", "leaderboard_faq_description", "");
				session.Send(update, "events=arena_event,hunt_event leaderboards=" + ArenaLeaderboardId + " (arena)," + EventLeaderboardId + " (event)");
			};
			On<RxParty_FindMatch>((session, find) =>
			{
				string map = find.mode == RxParty_MatchMode.ARENA && find.desiredMaps.length > 0 ? Tables.Rows("levels.csv")[(int)find.desiredMaps[0] - 1]["identifier"] : null;
				if (map == null || !Arena(map))
					return "";
				// The match's party (the client's matchmaking ends as the player joins one), left when the match ends.
				session.SendMatchParty("arena-" + Guid.NewGuid().ToString("N"));
				session.Player.Map = map;
				session.Send(new RxProgression_NextServer { server = "default", port = (uint)((System.Net.IPEndPoint)session.m_client.Client.LocalEndPoint).Port },
					"server=default (this one), the arena match on " + map);
				return "arena match found on " + map;
			});
			On<RxArena_ReadyForMatch>((session, ready) =>
			{
				Player player = session.Player;
				string opponent = Player.Leaderboard(ArenaLeaderboardId).Where(p => p != player)
					.OrderBy(p => Math.Abs(p.LeaderboardScores.GetValueOrDefault(ArenaLeaderboardId) - player.LeaderboardScores.GetValueOrDefault(ArenaLeaderboardId)))
					.Select(p => p.Gukey).FirstOrDefault() ?? Guid.NewGuid().ToString("N");
				var entity = System.Xml.Linq.XElement.Load(System.IO.Path.Combine(Tables.Folder, "maps", player.Map, "layout.xml")).Elements("entity")
					.First(e => (string)e.Attribute("spawner") == "Opponent");
				session.Send(new RxSimulation_CreateActorMessage
				{
					actorId = OpponentActorId, actorType = GameMessages.ActorTypeHero, playerGukey = opponent, playerIndex = OpponentPlayerIndex,
					entitySpawner = "Opponent", entityId = "Opponent", entityItem = string.Empty, abilityName = string.Empty, className = string.Empty,
					targetId = -1, ownerId = -1, level = 1, health = HeroHealthMax, healthMax = HeroHealthMax, entityX = (double)entity.Attribute("x"),
					entityY = (double)entity.Attribute("y"), spawnNode = -1, clickable = 1,
				}, "actorId=" + OpponentActorId + " the opponent: playerGukey=" + opponent + " playerIndex=" + OpponentPlayerIndex);
				return "the match starts";
			});
			// A monster's kill in an arena scores for the hero; the last one ends the match, which the higher score wins (the
			// opponent, standing in, scores nothing).
			MonsterKilled += (session, actorId) =>
			{
				Player player = session.Player;
				if (!Arena(player.Map))
					return;
				session.Send(new RxSimulation_ArenaScoreMessage { actorId = HeroActorId, targetActorId = actorId, scoreValue = KillScore },
					"actorId=" + HeroActorId + " targetActorId=" + actorId + " scoreValue=" + KillScore);
				player.LeaderboardScores[ArenaLeaderboardId] = player.LeaderboardScores.GetValueOrDefault(ArenaLeaderboardId) + KillScore;
				if (player.Monsters.Count > 0)
					return;
				session.SendMatchParty("");
				session.Send(new RxArena_CrownUpdate { numberOfCrowns = ++player.Crowns }, "numberOfCrowns=" + player.Crowns + " (the match won)");
				session.Send(new RxArena_LastArenaRankUpdate { arenaRank = 1 }, "arenaRank=1");
				int gold = new RxGameData_ServerTuningVariables().arenaWinnerGoldAmount;
				player.Balances[RxSimulation_CurrencyUpdateMessage.CURRENCY_GOLD] += gold;
				session.Give("lockbox_arena_winner", 1);
				session.SendBalances();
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

		/// <summary>The player joins a match's party (its key), or leaves it ("").</summary>
		private void SendMatchParty(string partyKey)
		{
			Send(new RxParty_PlayerJoined { name = Player.Gukey, playerIndex = PlayerIndex, map = Player.Map, partyKey = partyKey, leader = partyKey == "" ? "" : Player.Gukey, townKey = "" },
				"name=" + Player.Gukey + " partyKey=" + partyKey + (partyKey == "" ? " (the match's party left)" : " (the match's party)"));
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
