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
// player who has played the arena nearest the hero on the arena board, else the hero's own data under a new key) on the
// map's Opponent spawner; it scores its player's best match (RxSimulation_ArenaScoreMessage). Each kill scores for the
// hero (its score on the arena board too); the last one (or the hero leaving the arena) ends the match: the higher score
// wins (a crown, arena rank 1, the winner's gold and lockbox of the tuning variables), a tie (rank 0) or a loss (rank 2,
// a crown lost above arenaCrownSafetyThreshold) gets the consolation gold and lockbox; the match's party is left; the
// arena quest is done (Quests.cs) and the mission waits for its claim, after which it is offered again.
// A deathmatch (PvP): with the arena event the schedule also holds deathmatch_event (tagged deathmatchActive, naming its
// mission, Quests.cs); the PvP panel's matchmaking (mode deathmatch) finds the match on the map it asks for (a levels.csv row
// of type deathmatch), where the opponent joins the match's party; on entering it the ready time (RxPvP_ReadyTimeSync), then
// the start (RxPvP_StartMatch); the client's ready (RxPvP_ReadyForMatch) brings in the opponent and counts the match's
// timer quest a second at a time.
// A tournament: with the arena event the schedule also holds tournament_event (its leaderboard weeklyPlayerTournamentSum of type
// tournament, tagged "tournament:champion_tournament", tournamentconfig.csv's row) and its champion's mission (Quests.cs); the jewel
// view's claim (RxTournament_ClaimReward) takes the level-5 jewel of each of the row's maps at that quality and gives the row's two
// rewards of the quality and a completion currency (RxTournament_TurnInUpdate: the turn-ins counted). The player's finished boards
// (RxSpecialEvents_UpdateClientLeaderboardData, the leaderboard panel's rewards tab) are none: the boards run for the week.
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
		/// <summary>The player's best score in an arena match: what it scores as another player's opponent.</summary>
		public int ArenaBest;
		/// <summary>The opponent of the player's match, chosen as it is found (the match runs on the session the map's change opens):
		/// the stand-in's player it stands in for (null: the player's own data), and its key.</summary>
		public Player Opponent;
		public string OpponentGukey;
		/// <summary>The tournament's jewel claims by quality (superior to relic).</summary>
		public readonly int[] TournamentTurnIns = new int[5];

		/// <summary>The stand-in's players on a leaderboard: each player of the run, highest score first.</summary>
		public static List<Player> Leaderboard(string leaderboardId)
		{
			return s_players.Values.OrderByDescending(p => p.LeaderboardScores.GetValueOrDefault(leaderboardId)).ThenBy(p => p.Gukey, StringComparer.Ordinal).ToList();
		}
	}

	internal sealed partial class GameSession
	{
		public const string ArenaLeaderboardId = "weeklyPlayerArenaSum", EventLeaderboardId = "weeklyPlayerEventSum", TournamentLeaderboardId = "weeklyPlayerTournamentSum";
		/// <summary>The letters of the jewel qualities in the jewels' names (RxTournament_JewelQualities: superior to relic).</summary>
		private static readonly string[] JewelQualities = { "s", "e", "l", "a", "r" };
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

		/// <summary>The PvP energy a deathmatch's play costs (its schedule's playCost).</summary>
		private static readonly int PvPPlayCost = int.Parse(Quests.EventMissions.First(e => e.MissionId == "pvp_deathmatch").PlayCost.Split(' ')[0]);

		/// <summary>Whether the map is a deathmatch's (its levels.csv type, the client's IsPVPMap).</summary>
		private static bool Deathmatch(string map)
		{
			return Tables.Rows("levels.csv").Find(row => row["identifier"] == map)?["type"] == "deathmatch";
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
				if (Deathmatch(session.Player.Map))
				{
					double entered = DateTimeOffset.UtcNow.ToUnixTimeMilliseconds();
					session.Send(new RxPvP_ReadyTimeSync { enterTime = entered }, "enterTime=" + entered + " (the deathmatch)");
					System.Threading.Tasks.Task.Delay(ArenaMatchReadySeconds * 1000).ContinueWith(t => session.Send(new RxPvP_StartMatch { force = 1, rumPlayerGukey = session.Player.Gukey },
						"force=1 rumPlayerGukey=" + session.Player.Gukey + " (the deathmatch's ready timer of " + ArenaMatchReadySeconds + " s has run)"));
				}
				if (SpecialEvent != "arena_event")
					return;
				var update = new RxSpecialEvents_EventScheduleUpdate();
				AddLeaderboardEvent(update, "arena_event", "arena", ArenaLeaderboardId, "", "", "arenaActive:arena_event");
				AddLeaderboardEvent(update, "hunt_event", "event", EventLeaderboardId, "leaderboard_faq_title", "leaderboard_faq_description", "");
				AddLeaderboardEvent(update, "deathmatch_event", null, null, "", "", "deathmatchActive:pvp_deathmatch");
				AddLeaderboardEvent(update, "tournament_event", "tournament", TournamentLeaderboardId, "", "", "tournament:champion_tournament");
				session.Send(update, "events=arena_event,hunt_event leaderboards=" + ArenaLeaderboardId + " (arena)," + EventLeaderboardId + " (event); deathmatch_event (deathmatchActive:pvp_deathmatch); tournament_event " +
					TournamentLeaderboardId + " (tournament:champion_tournament)");
				// The player's finished boards with a reward to collect (the leaderboard panel's rewards tab): the events' boards run for the week.
				session.Send(new RxSpecialEvents_UpdateClientLeaderboardData(), "participating=0 (no board of the player has ended)");
			};
			On<RxParty_FindMatch>((session, find) =>
			{
				string map = find.desiredMaps.length > 0 ? Tables.Rows("levels.csv")[(int)find.desiredMaps[0] - 1]["identifier"] : null;
				bool deathmatch = find.mode == RxParty_MatchMode.DEATHMATCH;
				if (map == null || !(find.mode == RxParty_MatchMode.ARENA && Arena(map) || deathmatch && Deathmatch(map)))
					return "";
				// The match's party (the client's matchmaking ends as the player joins one), left when the match ends; the
				// opponent, chosen now, joins a deathmatch's party (its portrait in the match-ready dialog).
				string partyKey = (deathmatch ? "deathmatch-" : "arena-") + Guid.NewGuid().ToString("N");
				session.SendMatchParty(partyKey);
				session.ChooseOpponent();
				if (deathmatch)
					session.Send(new RxParty_PlayerJoined { name = session.Player.OpponentGukey, playerIndex = OpponentPlayerIndex, map = map, partyKey = partyKey, leader = session.Player.Gukey, townKey = "" },
						"name=" + session.Player.OpponentGukey + " playerIndex=" + OpponentPlayerIndex + " partyKey=" + partyKey + " (the opponent)");
				session.Player.Map = map;
				session.Send(new RxProgression_NextServer { server = "default", port = (uint)((System.Net.IPEndPoint)session.m_client.Client.LocalEndPoint).Port },
					"server=default (this one), the " + (deathmatch ? "deathmatch" : "arena match") + " on " + map);
				return (deathmatch ? "deathmatch" : "arena match") + " found on " + map;
			});
			On<RxArena_ReadyForMatch>((session, ready) =>
			{
				session.SendOpponent();
				// The opponent scores its player's best match (the hero's own when it stands in with the hero's data).
				session.m_arenaScore = 0;
				session.m_arenaOpponentScore = (session.Player.Opponent ?? session.Player).ArenaBest;
				if (session.m_arenaOpponentScore > 0)
					session.Send(new RxSimulation_ArenaScoreMessage { actorId = OpponentActorId, targetActorId = OpponentActorId, scoreValue = session.m_arenaOpponentScore.Value },
						"actorId=" + OpponentActorId + " scoreValue=" + session.m_arenaOpponentScore + " (the opponent's best match)");
				return "the match starts";
			});
			// The deathmatch starts: the opponent comes in, and its timer quest counts the match's seconds.
			On<RxPvP_ReadyForMatch>((session, ready) =>
			{
				session.SendOpponent();
				string map = session.Player.Map;
				var quest = Quests.Table.First(q => q.Map == map);
				System.Threading.Tasks.Task.Run(async () =>
				{
					for (int second = 1; second <= int.Parse(quest.Row["quantity"]) && session.Player.Map == map; second++)
					{
						await System.Threading.Tasks.Task.Delay(1000);
						session.Send(new game.messages.quest.RxQuest_QuestStateChanged { questId = quest.Id, state = game.messages.quest.RxQuest_QuestStateChanged.STATE_IN_PROGRESS, taskProgess = second },
							"questId=" + quest.Id + " taskProgess=" + second + " (the deathmatch's timer)");
					}
				});
				return "the deathmatch starts";
			});
			// A monster's kill in an arena scores for the hero; the last one ends the match, which the higher score wins.
			MonsterKilled += (session, actorId) =>
			{
				Player player = session.Player;
				if (!Arena(player.Map))
					return;
				session.Send(new RxSimulation_ArenaScoreMessage { actorId = HeroActorId, targetActorId = actorId, scoreValue = KillScore },
					"actorId=" + HeroActorId + " targetActorId=" + actorId + " scoreValue=" + KillScore);
				session.m_arenaScore += KillScore;
				player.LeaderboardScores[ArenaLeaderboardId] = player.LeaderboardScores.GetValueOrDefault(ArenaLeaderboardId) + KillScore;
				if (player.Monsters.Count == 0)
					session.EndArenaMatch();
			};
			// The hero leaving the arena before its end (its town button) ends the match with the scores it has; the arena quest
			// is done (played), so its mission waits for its claim.
			On<RxProgression_SetMapName>((session, request) =>
			{
				if (session.m_arenaOpponentScore == null)
					return "";
				session.EndArenaMatch();
				var quest = Quests.Table.First(q => Arena(q.Map));
				if (session.Player.Quests.GetValueOrDefault(quest.Id) == game.messages.quest.RxQuest_QuestStateChanged.STATE_IN_PROGRESS)
					session.CompleteQuest(quest.Id, quest.Row);
				return "the arena match left";
			});
			// The tournament's jewels of a quality claimed (the jewel view's claim): each of tournamentconfig.csv's maps needs its level-5
			// jewel, which is taken; the row's two rewards of that quality and a completion currency are given, the turn-in counted.
			On<RxTournament_ClaimReward>((session, claim) =>
			{
				string quality = JewelQualities[(int)claim.jewelQuality];
				Dictionary<string, string> config = Tables.Rows("tournamentconfig.csv").First(row => row["id"] == "champion_tournament");
				List<string> jewels = Enumerable.Range(1, 13).Select(i => config.GetValueOrDefault("map" + i, "")).Where(map => map != "").Select(map => "attribute_shard_" + map + "_" + quality + "_5").ToList();
				if (jewels.Any(jewel => session.Count(jewel) == 0))
					return "jewelQuality=" + claim.jewelQuality + " (not all jewels complete)";
				foreach (string jewel in jewels)
					session.Take(session.Player.Items.Values.First(i => i.summaryInfo.originalName == jewel && Array.IndexOf(session.Player.Bag, i.gukey) >= 0).gukey);
				string rewards = config["jewelReward1_" + quality] + "," + config["jewelReward2_" + quality];
				foreach (string reward in rewards.Split(','))
					session.Give(reward, 1);
				session.Give("tournamentCompletionCurrency", 1);
				session.SendBalances();
				int[] turnIns = session.Player.TournamentTurnIns;
				turnIns[claim.jewelQuality]++;
				session.Send(new RxTournament_TurnInUpdate { numberOfSuperiorTurnIns = turnIns[0], numberOfEpicTurnIns = turnIns[1], numberOfLegendaryTurnIns = turnIns[2], numberOfArtifactTurnIns = turnIns[3], numberOfRelicTurnIns = turnIns[4] },
					"turnIns=" + string.Join(",", turnIns));
				return "jewelQuality=" + claim.jewelQuality + " jewels=" + string.Join(",", jewels) + " rewards=" + rewards;
			});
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

		/// <summary>The opponent: the other player who has played the arena nearest the hero on the arena board, else the hero's
		/// own data under a new key.</summary>
		private void ChooseOpponent()
		{
			Player.Opponent = Player.Leaderboard(ArenaLeaderboardId).Where(p => p != Player && p.LeaderboardScores.ContainsKey(ArenaLeaderboardId))
				.OrderBy(p => Math.Abs(p.LeaderboardScores.GetValueOrDefault(ArenaLeaderboardId) - Player.LeaderboardScores.GetValueOrDefault(ArenaLeaderboardId))).FirstOrDefault();
			Player.OpponentGukey = Player.Opponent?.Gukey ?? Guid.NewGuid().ToString("N");
		}

		/// <summary>The opponent hero comes in on the map's Opponent spawner.</summary>
		private void SendOpponent()
		{
			var entity = System.Xml.Linq.XElement.Load(System.IO.Path.Combine(Tables.Folder, "maps", Player.Map, "layout.xml")).Elements("entity")
				.First(e => (string)e.Attribute("spawner") == "Opponent");
			Send(new RxSimulation_CreateActorMessage
			{
				actorId = OpponentActorId, actorType = GameMessages.ActorTypeHero, playerGukey = Player.OpponentGukey, playerIndex = OpponentPlayerIndex,
				entitySpawner = "Opponent", entityId = "Opponent", entityItem = string.Empty, abilityName = string.Empty, className = string.Empty,
				targetId = -1, ownerId = -1, level = 1, health = HeroHealthMax, healthMax = HeroHealthMax, entityX = (double)entity.Attribute("x"),
				entityY = (double)entity.Attribute("y"), spawnNode = -1, clickable = 1,
			}, "actorId=" + OpponentActorId + " the opponent: playerGukey=" + Player.OpponentGukey + " playerIndex=" + OpponentPlayerIndex);
		}

		/// <summary>The score of the running arena match: the hero's, and the opponent's (null: no match runs).</summary>
		private int m_arenaScore;
		private int? m_arenaOpponentScore;

		/// <summary>The arena match ends: the higher score wins (a crown, rank 1, the winner's gold and lockbox); a tie (rank 0)
		/// or a loss (rank 2, a crown lost above the tuning variables' arenaCrownSafetyThreshold) gets the consolation gold and
		/// lockbox. The match's party is left.</summary>
		private void EndArenaMatch()
		{
			int opponentScore = m_arenaOpponentScore.Value;
			m_arenaOpponentScore = null;
			Player.ArenaBest = Math.Max(Player.ArenaBest, m_arenaScore);
			var tuning = new RxGameData_ServerTuningVariables();
			uint rank = m_arenaScore > opponentScore ? 1u : m_arenaScore < opponentScore ? 2u : 0u;
			string result = rank == 1 ? "won" : rank == 2 ? "lost" : "tied";
			SendMatchParty("");
			if (rank == 1)
				Player.Crowns++;
			else if (rank == 2 && Player.Crowns > tuning.arenaCrownSafetyThreshold)
				Player.Crowns--;
			Send(new RxArena_CrownUpdate { numberOfCrowns = Player.Crowns }, "numberOfCrowns=" + Player.Crowns + " (the match " + result + " " + m_arenaScore + ":" + opponentScore + ")");
			Send(new RxArena_LastArenaRankUpdate { arenaRank = rank }, "arenaRank=" + rank);
			Player.Balances[RxSimulation_CurrencyUpdateMessage.CURRENCY_GOLD] += rank == 1 ? tuning.arenaWinnerGoldAmount : tuning.arenaConsolationGoldAmount;
			Give(rank == 1 ? "lockbox_arena_winner" : "lockbox_arena_consolation", 1);
			SendBalances();
		}

		/// <summary>The player joins a match's party (its key), or leaves it ("").</summary>
		private void SendMatchParty(string partyKey)
		{
			Send(new RxParty_PlayerJoined { name = Player.Gukey, playerIndex = PlayerIndex, map = Player.Map, partyKey = partyKey, leader = partyKey == "" ? "" : Player.Gukey, townKey = "" },
				"name=" + Player.Gukey + " partyKey=" + partyKey + (partyKey == "" ? " (the match's party left)" : " (the match's party)"));
		}

		/// <summary>An event of the schedule, from an hour ago for a week, with its player leaderboard of a type (its target action the same);
		/// tags as the client reads them ("arenaActive:arena_event": the arena's event, whose value names its arena mission); with no
		/// leaderboard id, the event alone.</summary>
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
			if (leaderboardId == null)
				return;
			update.leaderboards.push(new RxSpecialEvent_LeaderboardData
			{
				eventId = eventId, isLeaderboardEventActive = 1, leaderboardType = type, targetAction = type, leaderboardMissions = "",
				leaderboardBonusObjectives = "", leaderboardScoreMultStat = "", leaderboardDescription = eventId + "_description", leaderboardImage = "",
				leaderboardTitle = eventId + "_title", platformLeaderboardId = leaderboardId, activity = "", testGroup = ""
			});
		}
	}
}
