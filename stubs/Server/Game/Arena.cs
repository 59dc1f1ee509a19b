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
// timer quest a second at a time. The hero's attacks on the opponent take their ability's damage off its health; its death is
// the hero's kill (RxSimulation_ArenaScoreMessage), and it comes back at full health after the PvP revive time. When it runs out (or the hero abandons the match, RxPvP_AbandonMatch: the opponent wins) the
// match ends: the timer quest done, the PvP rank, both players' statistics and level score (the score panel's) and, for a match
// run to its end, the level complete; leaving the match's party (RxParty_LeaveParty) leaves its map for the town, where the
// mission's rewards (RxMission_GetRewardRequest, the PvP rewards panel's) are its reward items. An arena match's end also
// sends both players' level score (the arena's score panel).
// A tournament: with the arena event the schedule also holds tournament_event (its leaderboard weeklyPlayerTournamentSum of type
// tournament, tagged "tournament:champion_tournament", tournamentconfig.csv's row) and its champion's mission (Quests.cs); the jewel
// view's claim (RxTournament_ClaimReward) takes the level-5 jewel of each of the row's maps at that quality and gives the row's two
// rewards of the quality and a completion currency (RxTournament_TurnInUpdate: the turn-ins counted). The schedule gives the player
// its meta event energy once, which a champion's play costs (Quests.cs). The player's finished boards
// (RxSpecialEvents_UpdateClientLeaderboardData, the leaderboard panel's rewards tab): SpecialEvents.cs.
// The event energies (arena, PvP, meta event): each grows by one every EnergyRegenMinutes (the tuning variables'
// arenaEnergyRegenMinutes; no variable names PvP's or the tournament's: the same) on the player's clock (the console's time
// offset moves it), from the player's first map with the arena event, up to its item.csv inventoryMax; sent with each one's
// regeneration (RxArena_, RxPvP_ and RxTournament_EnergyRegenUpdate: the panels' energy timers) on entering a map and after a
// play spends one (an arena match 10 arena energy, the client's price; Quests.cs).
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
		/// <summary>Whether the tournament's schedule has given the player its meta event energy.</summary>
		public bool TournamentEnergyGiven;
		/// <summary>When each event energy (by currency) last grew, on the player's clock (Now).</summary>
		public readonly Dictionary<int, double> EnergyGrownAt = new Dictionary<int, double>();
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
		/// <summary>The arena energy a match costs (the client's price, RxArenaView's play button).</summary>
		public const int ArenaPlayCost = 10;
		/// <summary>The minutes in which an event energy grows by one (the tuning variables' arenaEnergyRegenMinutes).</summary>
		public const int EnergyRegenMinutes = 10;
		/// <summary>The event energies: each one's currency and item.csv row.</summary>
		private static readonly (int Currency, string Item)[] EventEnergies = { (RxSimulation_CurrencyUpdateMessage.CURRENCY_ARENA, "arenaEnergy"),
			(RxSimulation_CurrencyUpdateMessage.CURRENCY_PVP_ENERGY, "pvpEnergy"), (RxSimulation_CurrencyUpdateMessage.CURRENCY_META_EVENT, "metaEventEnergy") };
		/// <summary>The meta event energy a tournament champion's play costs (its schedule's playCost; the client's play button asks for 10).</summary>
		private static readonly int TournamentPlayCost = int.Parse(Quests.EventMissions.First(e => e.EventId == "tournament_event").PlayCost.Split(' ')[0]);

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
					// The hero's abilities in the match (pvpabilities.csv's rows read in place of abilities.csv's).
					session.SendAbilities();
					System.Threading.Tasks.Task.Delay(ArenaMatchReadySeconds * 1000).ContinueWith(t => session.Send(new RxPvP_StartMatch { force = 1, rumPlayerGukey = session.Player.Gukey },
						"force=1 rumPlayerGukey=" + session.Player.Gukey + " (the deathmatch's ready timer of " + ArenaMatchReadySeconds + " s has run)"));
				}
				if (SpecialEvent != "arena_event")
					return;
				// The tournament's schedule gives the player its meta event energy in full once (item.csv's inventoryMax): a champion's play.
				if (!session.Player.TournamentEnergyGiven)
				{
					session.Player.TournamentEnergyGiven = true;
					session.Player.Balances[RxSimulation_CurrencyUpdateMessage.CURRENCY_META_EVENT] = Tables.InventoryMax("metaEventEnergy");
				}
				session.SendEventEnergies("entering " + session.Player.Map);
				var update = new RxSpecialEvents_EventScheduleUpdate();
				AddLeaderboardEvent(update, "arena_event", "arena", ArenaLeaderboardId, "", "", "arenaActive:arena_event");
				AddLeaderboardEvent(update, "hunt_event", "event", EventLeaderboardId, "leaderboard_faq_title", "leaderboard_faq_description", "");
				AddLeaderboardEvent(update, "deathmatch_event", null, null, "", "", "deathmatchActive:pvp_deathmatch");
				AddLeaderboardEvent(update, "tournament_event", "tournament", TournamentLeaderboardId, "", "", "tournament:champion_tournament");
				session.Send(update, "events=arena_event,hunt_event leaderboards=" + ArenaLeaderboardId + " (arena)," + EventLeaderboardId + " (event); deathmatch_event (deathmatchActive:pvp_deathmatch); tournament_event " +
					TournamentLeaderboardId + " (tournament:champion_tournament)");
				// The player's finished boards with a reward to collect (the leaderboard panel's rewards tab): last week's arena board (SpecialEvents.cs).
				var finished = session.FinishedBoards();
				session.Send(finished, "participating=" + finished.data.length + " (last week's arena board ended)");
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
				session.SendNextServer("the " + (deathmatch ? "deathmatch" : "arena match") + " on " + map);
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
				// The fight: the opponent at full health, no kills yet.
				session.m_opponentHealth = HeroHealthMax;
				session.m_deathmatchKills = new int[2];
				string map = session.Player.Map;
				var quest = Quests.Table.First(q => q.Map == map);
				session.m_deathmatchRunning = true;
				System.Threading.Tasks.Task.Run(async () =>
				{
					int seconds = int.Parse(quest.Row["quantity"]);
					for (int second = 1; second <= seconds && session.m_deathmatchRunning && session.Player.Map == map; second++)
					{
						await System.Threading.Tasks.Task.Delay(1000);
						session.Send(new game.messages.quest.RxQuest_QuestStateChanged { questId = quest.Id, state = game.messages.quest.RxQuest_QuestStateChanged.STATE_IN_PROGRESS, taskProgess = second },
							"questId=" + quest.Id + " taskProgess=" + second + " (the deathmatch's timer)");
					}
					if (session.m_deathmatchRunning && session.Player.Map == map)
						session.EndDeathmatch(false);
				});
				return "the deathmatch starts";
			});
			// The hero's attack on the deathmatch's opponent.
			On<RxSimulation_PlayerInputMessage>((session, input) =>
			{
				if (!session.m_deathmatchRunning || input.actorId != OpponentActorId || input.buttonName != RxSimulation_PlayerInputMessage.BUTTON_ATTACK)
					return "";
				session.AttackOpponent(input.abilityId);
				return "the deathmatch's opponent attacked";
			});
			// The hero leaves a running deathmatch (the town button's accept): the opponent wins it.
			On<RxPvP_AbandonMatch>((session, abandon) =>
			{
				if (!session.m_deathmatchRunning)
					return "";
				session.EndDeathmatch(true);
				return "the deathmatch abandoned";
			});
			// Leaving the deathmatch's party (its score panel's continue, or the town button) leaves its map for the town.
			On<game.messages.party.RxParty_LeaveParty>((session, leave) =>
			{
				if (!Deathmatch(session.Player.Map))
					return "";
				session.Player.Map = "b01mhub";
				session.SendNextServer("next map b01mhub (the deathmatch left)");
				return "the deathmatch's party left";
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
			// The rewards of a mission in a slot (the PvP rewards panel's): its reward items.
			On<RxMission_GetRewardRequest>((session, request) =>
			{
				var mission = Quests.Missions.First(m => m.Slot == request.missionRow);
				session.Send(new RxMission_GetRewardResponse { combinedRewards = mission.Row["rewardItems"] }, "combinedRewards=" + mission.Row["rewardItems"] + " (" + mission.Id + ")");
				return "missionRow=" + request.missionRow + " scheduleId=" + request.scheduleId;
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
				if (request.searchLeaderboardEntityType != RxGuild_LeaderboardEntityType.LEADERBOARD_PLAYER)
					return "";
				string asked = "leaderboard=" + request.searchLeaderboardId + " type=" + request.type + " offset=" + request.offset;
				List<Player> players = Player.Leaderboard(request.searchLeaderboardId);
				var response = new RxGuild_SearchResponse { query = request, totalResults = players.Count };
				IEnumerable<Player> results = players.Skip(Math.Max(request.offset, 0)).Take((int)request.pageSize);
				if (request.type == RxGuild_SearchType.SEARCH_GUILD_RANK)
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
				entityY = (double)entity.Attribute("y"), spawnNode = -1, entityAngle = 0, entitySpeed = 0, lifetimeRemaining = 0, maxLifetime = 0, clickable = 1,
			}, "actorId=" + OpponentActorId + " the opponent: playerGukey=" + Player.OpponentGukey + " playerIndex=" + OpponentPlayerIndex);
		}

		/// <summary>An event energy grown by one for each EnergyRegenMinutes since it last grew (its clock starts as it is first
		/// sent), up to its item.csv inventoryMax; at it or above (a grant may pass it) its clock starts again now.</summary>
		private void GrowEnergy(int currency, string item)
		{
			int max = Tables.InventoryMax(item), energy = Player.Balances[currency];
			double now = Now(), interval = EnergyRegenMinutes * 60000.0, grownAt = Player.EnergyGrownAt.GetValueOrDefault(currency, now);
			int grown = Math.Max(0, (int)((now - grownAt) / interval));
			Player.Balances[currency] = energy + grown >= max ? Math.Max(max, energy) : energy + grown;
			Player.EnergyGrownAt[currency] = energy + grown >= max ? now : grownAt + grown * interval;
		}

		/// <summary>A play's cost of an event energy spent (its clock started if it was full), then the energies sent.</summary>
		private void SpendEventEnergy(int currency, string item, int cost, string why)
		{
			GrowEnergy(currency, item);
			Player.Balances[currency] -= cost;
			SendEventEnergies(why);
		}

		/// <summary>The event energies grown, each one's regeneration (when it last grew, and the minutes to the next: the arena, PvP
		/// and tournament panels' energy timers) and the balances, logged with the energies and why they are sent.</summary>
		private void SendEventEnergies(string why)
		{
			foreach (var (currency, item) in EventEnergies)
				GrowEnergy(currency, item);
			double[] grownAt = EventEnergies.Select(e => Player.EnergyGrownAt[e.Currency]).ToArray();
			Send(new RxArena_EnergyRegenUpdate { lastRegenTime = grownAt[0], regenInterval = EnergyRegenMinutes }, "arenaEnergy lastRegenTime=" + grownAt[0] + " regenInterval=" + EnergyRegenMinutes);
			Send(new RxPvP_EnergyRegenUpdate { lastRegenTime = grownAt[1], regenInterval = EnergyRegenMinutes }, "pvpEnergy lastRegenTime=" + grownAt[1] + " regenInterval=" + EnergyRegenMinutes);
			Send(new RxTournament_EnergyRegenUpdate { lastRegenTime = grownAt[2], regenInterval = EnergyRegenMinutes }, "metaEventEnergy lastRegenTime=" + grownAt[2] + " regenInterval=" + EnergyRegenMinutes);
			SendBalances(string.Join(", ", EventEnergies.Select(e => e.Item + " " + Player.Balances[e.Currency] + " of " + Tables.InventoryMax(e.Item))) +
				", one more every " + EnergyRegenMinutes + " min (" + why + ")");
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
			SendMatchScore(new[] { rank == 2 ? 2u : 1u, rank == 1 ? 2u : 1u }, new[] { m_arenaScore, opponentScore }, " scores=" + m_arenaScore + ":" + opponentScore + " (the match's score panel)");
			Player.Balances[RxSimulation_CurrencyUpdateMessage.CURRENCY_GOLD] += rank == 1 ? tuning.arenaWinnerGoldAmount : tuning.arenaConsolationGoldAmount;
			Give(rank == 1 ? "lockbox_arena_winner" : "lockbox_arena_consolation", 1);
			SendBalances();
		}

		/// <summary>Whether the player's deathmatch runs (from its start to its end).</summary>
		private volatile bool m_deathmatchRunning;

		/// <summary>The deathmatch's opponent's health, and each player's kills of the other (the hero's, the opponent's).</summary>
		private double m_opponentHealth;
		private int[] m_deathmatchKills = new int[2];
		/// <summary>The seconds a dead hero of a deathmatch waits for its revive (the client's revive dialog's PVP_REVIVE_TIME).</summary>
		private const int PvPReviveSeconds = 5;

		/// <summary>The hero's attack on the deathmatch's opponent takes its ability's damage (abilities.csv, as a monster's) off the
		/// opponent's health, which the attack carries (a hero's health update does not kill it); at no health the kill scores for the
		/// hero (RxSimulation_ArenaScoreMessage: its combat text) and the opponent comes back at full health after the PvP revive time.</summary>
		private void AttackOpponent(uint abilityId)
		{
			if (m_opponentHealth <= 0)
				return;
			double damage = double.Parse(Tables.Rows("abilities.csv")[(int)abilityId - 1]["damage"]);
			m_opponentHealth = Math.Max(0, m_opponentHealth - damage);
			var attack = HeroAttack(OpponentActorId, abilityId, damage);
			attack.targetHealthStateAfterAttack.stateId = ++m_healthStateId & RxSimulation_ActorHealthState.STATE_ID_MASK;
			attack.targetHealthStateAfterAttack.health = m_opponentHealth;
			attack.targetHealthStateAfterAttack.healthMax = HeroHealthMax;
			Send(attack, "actorId=" + HeroActorId + " strikes actorId=" + OpponentActorId + " damage=" + damage + " health=" + m_opponentHealth + "/" + HeroHealthMax + " (the deathmatch's opponent)");
			if (m_opponentHealth > 0)
				return;
			m_deathmatchKills[0]++;
			Send(new RxSimulation_ArenaScoreMessage { actorId = HeroActorId, targetActorId = OpponentActorId, scoreValue = KillScore },
				"actorId=" + HeroActorId + " targetActorId=" + OpponentActorId + " scoreValue=" + KillScore + " (the deathmatch's opponent killed: kills " + string.Join(":", m_deathmatchKills) + ")");
			string map = Player.Map;
			System.Threading.Tasks.Task.Delay(PvPReviveSeconds * 1000).ContinueWith(t =>
			{
				lock (m_stream)
					if (m_deathmatchRunning && Player.Map == map)
					{
						m_opponentHealth = HeroHealthMax;
						SendHealth(OpponentActorId, HeroHealthMax, HeroHealthMax);
					}
			});
		}

		/// <summary>The deathmatch ends, its timer run out or abandoned by the hero (the opponent wins): each player's kills of the
		/// other score, and place by score; the timer quest is done, so its mission waits for its
		/// claim; the PvP rank, the players' statistics and level score (the score panel's), and on a finished match the level complete.</summary>
		private void EndDeathmatch(bool abandoned)
		{
			m_deathmatchRunning = false;
			var quest = Quests.Table.First(q => q.Map == Player.Map);
			CompleteQuest(quest.Id, quest.Row);
			SendMissions();
			int[] kills = m_deathmatchKills, indices = { PlayerIndex, OpponentPlayerIndex };
			uint[] places = abandoned ? new uint[] { 2, 1 } : kills.Select(k => (uint)(1 + kills.Count(other => other > k))).ToArray();
			Send(new game.messages.mission.RxPvP_LastPvPRankUpdate { pvpRank = places[0] }, "pvpRank=" + places[0] + (abandoned ? " (the deathmatch abandoned)" : " (the deathmatch's timer has run out)"));
			var statistics = new game.messages.statistics.RxStatistics_PlayerStatisticsUpdate();
			for (int i = 0; i < 2; i++)
			{
				var stats = new game.messages.statistics.RxStatistics_PlayerDataResults { playerIndex = indices[i] };
				stats.data.stats.push(new game.messages.statistics.RxStatistics_Statistic { name = "killsOpponentHero", value = kills[i] });
				stats.data.stats.push(new game.messages.statistics.RxStatistics_Statistic { name = "deaths", value = kills[1 - i] });
				statistics.results.push(stats);
			}
			Send(statistics, "killsOpponentHero=" + string.Join(":", kills) + " (the deathmatch's players)");
			SendMatchScore(places, kills.Select(k => k * KillScore).ToArray(), " places=" + string.Join(":", places) + " scores=" + string.Join(":", kills.Select(k => k * KillScore)));
			if (!abandoned)
				Send(new game.messages.quest.RxQuest_LevelComplete { status = game.messages.quest.RxQuest_LevelComplete.STATUS_SUCCESS, failedQuest = string.Empty },
					"map=" + Player.Map + " complete (the deathmatch's timer has run out)");
		}

		/// <summary>The match's level score, both players' (the end-of-match score panel's columns): the hero's place and score, then the opponent's.</summary>
		private void SendMatchScore(uint[] places, int[] scores, string fields)
		{
			var results = new game.messages.statistics.RxStatistics_LevelScoringResults { updatedLevelMastery = new RxProgression_LevelMasteryData { baseMapName = Player.Map } };
			int[] indices = { PlayerIndex, OpponentPlayerIndex };
			for (int i = 0; i < 2; i++)
			{
				var score = new game.messages.statistics.RxStatistics_PlayerLevelScore { playerIndex = indices[i], place = places[i], timePlayedMultiplier = 1 };
				score.scores.push((uint)scores[i]);
				results.playerScores.push(score);
			}
			Send(results, "map=" + Player.Map + fields);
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
