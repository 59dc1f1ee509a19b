// Stands in for the game server's quests and missions (game.messages.quest, game.messages.mission): its own tables
// of them (the server-hosted "quest", "mission" and "missionschedule" tables the client asks for a row at a time with
// RxGameData_RequestMessage, answered as JSON of column to cell), the hero's quests and the mission slots.
// When the hero enters a map, each quest of the table is sent with its state (RxQuest_QuestStateChanged); a quest in
// progress whose map the hero has entered is thereby done (a kill quest: once a monster of its targets dies there,
// RxSimulation_ActorTriggeredQuest names the actor): it is sent complete and its reward items (gold) go to the
// balance. Then the completed missions and the mission slots (RxMission_SlotStateUpdateMessage): a mission is available
// until accepted; an accepted one whose quests are all complete waits for its claim (STATE_PENDING_COMPLETION). A mission operation (RxMission_OperationRequest)
// accepts a mission in a slot, completes it (its reward items given: gold to the balance, items to the bag; the completed list sent again) or plays a bounty or a dungeon (Dungeons.cs)
// (scheduled: RxMission_MissionScheduleUpdate; played only on a map the stand-in has, the spawner.csv of the map's folder as
// levels.csv names it; a bounty's quest is given once it is played, its reward at its claim); one the player
// can't do is answered with its failing result and nothing changes. The console's debug operations: advance (a slot's mission
// accepted, its quests done), advance-to (the main line of slot 0 moved to a main mission: unlock_shop, then main_090_beat_b01m03b,
// whose completion the event currency display needs; the missions before it completed) and unlock (a completed mission offered again). The pet raid's mission (pet_raid, a bounty on the pet raid
// map, slot 6) is played from the raid panel's attack (OP_ACTIVATE_BOUNTY: Pets.cs starts the raid; it stays available); its
// schedule row holds the raid's play cost (raid energy). While the arena event runs, its mission (type arena)
// stands in slot 7; the arena panel's play activates it (OP_ACTIVATE_BOUNTY); its quest is given on entering the arena; its
// claim offers it again. With it the deathmatch's mission (type deathmatch, slot 8, the last) is under way from the start;
// the PvP panel's play (OP_ACCEPT) pays its PvP energy; its timer quest is given on entering the deathmatch map. The tournament's
// champion's missions (bounties of subType tournament: Normal in slot 9, scheduled under the tournament event while the arena event
// runs, Heroic and Champion in slots 10 and 11) share the champion's quest; a claim records `<mission>_complete` (the next difficulty's
// unlock) and offers the mission again.
// A town NPC (a spawner.csv row with an npcScript) stands where the map's layout.xml puts it; the hero's interaction with
// it (the hero's attack with the interact ability) has it play its script's interaction response (npcscripts.xml) and
// gives the talk quest that targets it, whose start conversation the client plays; the conversation's end
// (RxQuest_TalkTaskCompletedMessage) completes that quest.
using System.Collections.Generic;
using System.IO;
using System.Linq;
using System.Text.Json;
using game.messages.mission;
using game.messages.quest;
using game.messages.simulation;
using System.Xml.Linq;

namespace Server.Game
{
	public sealed partial class Player
	{
		/// <summary>The state of each quest the player has (RxQuest_QuestStateChanged.STATE_*), by quest id.</summary>
		public readonly Dictionary<string, uint> Quests = new Dictionary<string, uint>();
		/// <summary>The missions the player has completed (claimed).</summary>
		public readonly List<string> CompletedMissions = new List<string>();
		/// <summary>The mission accepted in each slot (null: not accepted): the client's mission slots, and the arena event's.</summary>
		public readonly string[] MissionSlots = new string[Game.Quests.Missions.Max(m => m.Slot) + 1];
		/// <summary>The main line's mission in slot 0 (the console's `mission advanceto` moves it).</summary>
		public string MainMission = "unlock_shop";

		/// <summary>Whether the mission is under way in its slot: accepted there, or an achievement or a deathmatch (need no accept;
		/// a deathmatch's accept is its play).</summary>
		public bool Accepted(string id, int slot)
		{
			string type = Game.Quests.Missions.First(m => m.Id == id).Row["type"];
			return MissionSlots[slot] == id || type == "achievement" || type == "deathmatch";
		}
	}

	/// <summary>The server's quest and mission tables.</summary>
	public static class Quests
	{
		/// <summary>The quests: the map where the hero does each one (entering it, or for a kill quest killing a monster of
		/// its spawnerTargets there), and its row of the "quest" table.</summary>
		public static readonly (string Id, string Map, Dictionary<string, string> Row)[] Table =
		{
			("visit_dungeon", "b01m001", new Dictionary<string, string> { { "type", RxQuest_StateRecord.TASK_TYPE_STRING_PROXIMITY_LOCATION }, { "quantity", "1" },
				{ "descriptionTextId", "quest_visit_dungeon_description" }, { "rewardItems", "100 gold" }, { "knightRewardItems", "" }, { "category", "main" }, { "spawnerTargets", "" }, { "entityTargets", "" },
				{ "startDialogSequence", "" }, { "preReqQuests", "" }, { "events", "" }, { "counterType", "" }, { "hintText", "" }, { "failText", "" }, { "disableQuestVfx", "0" }, { "enableContinue", "0" } }),
			("kill_grunt", "b01m001", new Dictionary<string, string> { { "type", RxQuest_StateRecord.TASK_TYPE_STRING_KILL }, { "quantity", "1" },
				{ "descriptionTextId", "quest_kill_grunt_description" }, { "rewardItems", "100 gold" }, { "knightRewardItems", "" }, { "category", "main" }, { "spawnerTargets", "Grunt" }, { "entityTargets", "" },
				{ "startDialogSequence", "" }, { "preReqQuests", "" }, { "events", "" }, { "counterType", "" }, { "hintText", "" }, { "failText", "" }, { "disableQuestVfx", "0" }, { "enableContinue", "0" } }),
			("visit_town", "b01mhub", new Dictionary<string, string> { { "type", RxQuest_StateRecord.TASK_TYPE_STRING_PROXIMITY_LOCATION }, { "quantity", "1" },
				{ "descriptionTextId", "quest_visit_town_description" }, { "rewardItems", "" }, { "knightRewardItems", "" }, { "category", "achievement" }, { "spawnerTargets", "" }, { "entityTargets", "" },
				{ "startDialogSequence", "" }, { "preReqQuests", "" }, { "events", "" }, { "counterType", "" }, { "hintText", "" }, { "failText", "" }, { "disableQuestVfx", "0" }, { "enableContinue", "0" } }),
			("talk_knight", "b01mhub", new Dictionary<string, string> { { "type", RxQuest_StateRecord.TASK_TYPE_STRING_TALK }, { "quantity", "1" },
				{ "descriptionTextId", "quest_talk_knight_description" }, { "rewardItems", "10 gold" }, { "knightRewardItems", "" }, { "category", "side" }, { "spawnerTargets", "" }, { "entityTargets", "Knight" },
				{ "startDialogSequence", "talk_knight_1" }, { "associatedMap", "b01mhub" }, { "preReqQuests", "" }, { "events", "" }, { "counterType", "" }, { "hintText", "" }, { "failText", "" }, { "disableQuestVfx", "0" }, { "enableContinue", "0" } }),
			("win_arena", "arena001", new Dictionary<string, string> { { "type", RxQuest_StateRecord.TASK_TYPE_STRING_KILL }, { "quantity", "1" },
				{ "descriptionTextId", "quest_win_arena_description" }, { "rewardItems", "" }, { "knightRewardItems", "" }, { "category", "side" }, { "spawnerTargets", "Grunt" }, { "entityTargets", "" },
				{ "startDialogSequence", "win_arena_1" }, { "associatedMap", "arena001" }, { "preReqQuests", "" }, { "events", "" }, { "counterType", "" }, { "hintText", "" }, { "failText", "" }, { "disableQuestVfx", "0" }, { "enableContinue", "0" } }),
			BountyQuest("hunt_grunt", "b01m001"),
			BountyQuest("raid_ruins", "b01m003"),
			BountyQuest("champion_grunt", "b01m001"),
			("deathmatch_timer", "pvp_deathmatch001", new Dictionary<string, string> { { "type", RxQuest_StateRecord.TASK_TYPE_STRING_TIMER }, { "quantity", "60" },
				{ "descriptionTextId", "quest_deathmatch_timer_description" }, { "rewardItems", "" }, { "knightRewardItems", "" }, { "category", "side" }, { "spawnerTargets", "" }, { "entityTargets", "" },
				{ "startDialogSequence", "deathmatch_timer_1" }, { "associatedMap", "pvp_deathmatch001" }, { "preReqQuests", "" }, { "events", "" }, { "counterType", "" }, { "hintText", "" }, { "failText", "" }, { "disableQuestVfx", "0" }, { "enableContinue", "0" } }),
			DailyAchievements.Quest("daily_kill_grunt", "b01m001", "Grunt"),
			DailyAchievements.Quest("daily_visit_ruins", "b01m003", ""),
			BountyQuest("clear_crypt", "d01m001"),
			BountyQuest("crypt_bonus", "d01m001"),
			BountyQuest("hunt_lair", "b01m004"),
		};

		/// <summary>The missions: each one's slot, the quests it holds, its row of the "mission" table. unlock_shop is the
		/// clientvars' shopButtonUnlockMission (and the vendors' achievements unlockMissionNew); an achievement
		/// (type achievement: the achievements panel's) is in progress from the start, needing no accept; enter_dungeon's go-to
		/// button opens the map panel (gotoPanel), the town's way to the dungeon; find_bounties' the bounty board.</summary>
		public static readonly (string Id, int Slot, string[] QuestIds, Dictionary<string, string> Row)[] Missions =
		{
			("unlock_shop", 0, new[] { "visit_dungeon" }, new Dictionary<string, string> { { "type", "mission" }, { "taskType", "quest" },
				{ "taskArgument", "visit_dungeon" }, { "taskCountTarget", "1" }, { "uiTitle", "mission_unlock_shop_title" },
				{ "uiDescription", "mission_unlock_shop_description" }, { "uiIcon", "" }, { "rewardItems", "50 gold" }, { "knightRewardItems", "" },
				{ "tutorial", "newgame" }, { "uiIntroDialogSequence", "unlock_shop_intro_1" }, { "uiCompleteDialogSequence", "" }, { "uiObjectives", "" }, { "uiBonusObjectives", "" }, { "uiTaskLabel", "" },
				{ "gotoPanel", "" }, { "group", "main" }, { "subType", "" }, { "prereqMissions", "" }, { "followingMission", "" }, { "mapsUnlockedAtStart", "" },
				{ "autoShowMissionUI", "0" }, { "hideMissionSummaryDialog", "0" }, { "groupOrder", "0" }, { "prereqPlayerLevel", "0" }, { "shareable", "0" } }),
			("first_steps", 1, new[] { "visit_town" }, new Dictionary<string, string> { { "type", "achievement" }, { "taskType", "quest" },
				{ "taskArgument", "visit_town" }, { "taskCountTarget", "1" }, { "uiTitle", "mission_first_steps_title" },
				{ "uiDescription", "mission_first_steps_description" }, { "uiIcon", "" }, { "rewardItems", "20 gold" }, { "knightRewardItems", "" },
				{ "tutorial", "" }, { "uiIntroDialogSequence", "" }, { "uiCompleteDialogSequence", "" }, { "uiObjectives", "" }, { "uiBonusObjectives", "" }, { "uiTaskLabel", "" },
				{ "gotoPanel", "" }, { "group", "" }, { "subType", "" }, { "prereqMissions", "" }, { "followingMission", "" }, { "mapsUnlockedAtStart", "" },
				{ "autoShowMissionUI", "0" }, { "hideMissionSummaryDialog", "0" }, { "groupOrder", "0" }, { "prereqPlayerLevel", "0" }, { "shareable", "0" }, { "prereqMaxTimeSinceInstall", "-1" } }),
			("enter_dungeon", 2, new[] { "visit_dungeon" }, new Dictionary<string, string> { { "type", "achievement" }, { "taskType", "quest" },
				{ "taskArgument", "visit_dungeon" }, { "taskCountTarget", "1" }, { "uiTitle", "mission_enter_dungeon_title" },
				{ "uiDescription", "mission_enter_dungeon_description" }, { "uiIcon", "" }, { "rewardItems", "20 gold" }, { "knightRewardItems", "" },
				{ "tutorial", "" }, { "uiIntroDialogSequence", "" }, { "uiCompleteDialogSequence", "" }, { "uiObjectives", "" }, { "uiBonusObjectives", "" }, { "uiTaskLabel", "" },
				{ "gotoPanel", "map" }, { "group", "" }, { "subType", "" }, { "prereqMissions", "" }, { "followingMission", "" }, { "mapsUnlockedAtStart", "" },
				{ "autoShowMissionUI", "0" }, { "hideMissionSummaryDialog", "0" }, { "groupOrder", "0" }, { "prereqPlayerLevel", "0" }, { "shareable", "0" }, { "prereqMaxTimeSinceInstall", "-1" } }),
			("arena_event", 7, new[] { "win_arena" }, new Dictionary<string, string> { { "type", "arena" }, { "taskType", "quest" },
				{ "taskArgument", "win_arena" }, { "taskCountTarget", "1" }, { "uiTitle", "arena_event_title" },
				{ "uiDescription", "arena_event_description" }, { "uiIcon", "" }, { "rewardItems", "" }, { "knightRewardItems", "" },
				{ "tutorial", "" }, { "uiIntroDialogSequence", "" }, { "uiCompleteDialogSequence", "" }, { "uiObjectives", "" }, { "uiBonusObjectives", "" }, { "uiTaskLabel", "" },
				{ "gotoPanel", "" }, { "group", "" }, { "subType", "" }, { "prereqMissions", "" }, { "followingMission", "" }, { "mapsUnlockedAtStart", "arena001" },
				{ "autoShowMissionUI", "0" }, { "hideMissionSummaryDialog", "0" }, { "groupOrder", "0" }, { "prereqPlayerLevel", "0" }, { "prereqPlayerPowerScore", "0" }, { "shareable", "0" }, { "prereqMaxTimeSinceInstall", "-1" } }),
			("find_bounties", 3, new[] { "hunt_grunt", "raid_ruins" }, new Dictionary<string, string> { { "type", "achievement" }, { "taskType", "quest" },
				{ "taskArgument", "hunt_grunt" }, { "taskCountTarget", "2" }, { "uiTitle", "mission_find_bounties_title" },
				{ "uiDescription", "mission_find_bounties_description" }, { "uiIcon", "" }, { "rewardItems", "20 gold" }, { "knightRewardItems", "" },
				{ "tutorial", "" }, { "uiIntroDialogSequence", "" }, { "uiCompleteDialogSequence", "" }, { "uiObjectives", "" }, { "uiBonusObjectives", "" }, { "uiTaskLabel", "" },
				{ "gotoPanel", "bounty" }, { "group", "" }, { "subType", "" }, { "prereqMissions", "" }, { "followingMission", "" }, { "mapsUnlockedAtStart", "" },
				{ "autoShowMissionUI", "0" }, { "hideMissionSummaryDialog", "0" }, { "groupOrder", "0" }, { "prereqPlayerLevel", "0" }, { "shareable", "0" }, { "prereqMaxTimeSinceInstall", "-1" } }),
			Bounty("bounty_grunt", 4, "b01m001", "hunt_grunt", 1),
			Bounty("bounty_ruins", 5, "b01m003", "raid_ruins", 2),
			("pet_raid", 6, new string[0], new Dictionary<string, string> { { "type", "bounty" }, { "taskType", "" },
				{ "taskArgument", "" }, { "taskCountTarget", "0" }, { "uiTitle", "mission_pet_raid_title" },
				{ "uiDescription", "mission_pet_raid_description" }, { "uiIcon", "" }, { "rewardItems", "" }, { "knightRewardItems", "" },
				{ "tutorial", "" }, { "uiIntroDialogSequence", "" }, { "uiCompleteDialogSequence", "" }, { "uiObjectives", "" }, { "uiBonusObjectives", "" }, { "uiTaskLabel", "" },
				{ "gotoPanel", "" }, { "group", "" }, { "subType", "" }, { "prereqMissions", "" }, { "followingMission", "" }, { "mapsUnlockedAtStart", "petraid001" },
				{ "autoShowMissionUI", "0" }, { "hideMissionSummaryDialog", "0" }, { "groupOrder", "0" }, { "prereqPlayerLevel", "0" }, { "prereqPlayerPowerScore", "0" }, { "shareable", "0" }, { "prereqMaxTimeSinceInstall", "-1" } }),
			("pvp_deathmatch", 8, new[] { "deathmatch_timer" }, new Dictionary<string, string> { { "type", "deathmatch" }, { "taskType", "quest" },
				{ "taskArgument", "deathmatch_timer" }, { "taskCountTarget", "1" }, { "uiTitle", "deathmatch_event_title" },
				{ "uiDescription", "deathmatch_event_description" }, { "uiIcon", "" }, { "rewardItems", "100 gold" }, { "knightRewardItems", "" },
				{ "tutorial", "" }, { "uiIntroDialogSequence", "" }, { "uiCompleteDialogSequence", "" }, { "uiObjectives", "" }, { "uiBonusObjectives", "" }, { "uiTaskLabel", "" },
				{ "gotoPanel", "" }, { "group", "" }, { "subType", "" }, { "prereqMissions", "" }, { "followingMission", "" }, { "mapsUnlockedAtStart", "pvp_deathmatch001" },
				{ "autoShowMissionUI", "0" }, { "hideMissionSummaryDialog", "0" }, { "groupOrder", "0" }, { "prereqPlayerLevel", "0" }, { "prereqPlayerPowerScore", "0" }, { "shareable", "0" }, { "prereqMaxTimeSinceInstall", "-1" } }),
			Tournament("champion_grunt_easy", 9, "b01m001"),
			Tournament("champion_grunt_medium", 10, "b01m001"),
			Tournament("champion_grunt_hard", 11, "b01m001"),
			("main_090_beat_b01m03b", 0, new string[0], new Dictionary<string, string> { { "type", "mission" }, { "taskType", "" },
				{ "taskArgument", "" }, { "taskCountTarget", "0" }, { "uiTitle", "mission_main_090_beat_b01m03b_title" },
				{ "uiDescription", "mission_main_090_beat_b01m03b_description" }, { "uiIcon", "" }, { "rewardItems", "50 gold" }, { "knightRewardItems", "" },
				{ "tutorial", "" }, { "uiIntroDialogSequence", "" }, { "uiCompleteDialogSequence", "" }, { "uiObjectives", "" }, { "uiBonusObjectives", "" }, { "uiTaskLabel", "" },
				{ "gotoPanel", "" }, { "group", "main" }, { "subType", "" }, { "prereqMissions", "unlock_shop" }, { "followingMission", "" }, { "mapsUnlockedAtStart", "" },
				{ "autoShowMissionUI", "0" }, { "hideMissionSummaryDialog", "0" }, { "groupOrder", "0" }, { "prereqPlayerLevel", "0" }, { "shareable", "0" } }),
			DailyAchievements.Mission("daily_slayer", 12, new[] { "daily_kill_grunt" }, "30 gold"),
			DailyAchievements.Mission("daily_explorer", 13, new[] { "visit_town", "daily_visit_ruins" }, "30 gold"),
			Dungeons.Dungeon("crypt_1", 14, "crypt", "d01m001", "40 gold"),
			Dungeons.Achievement("find_dungeons", 15, "clear_crypt"),
			Dungeons.MapBounty("bounty_lair", 16, "b01m004", "hunt_lair"),
		};

		/// <summary>The scheduled bounties (the bounty board's list, category event) and dungeons (the dungeon panel's list): each
		/// one's schedule row of the "missionschedule" table.</summary>
		public static readonly string[] Scheduled = { "bounty_grunt", "bounty_ruins", "crypt_1" };
		/// <summary>The play cost of a mission's schedule row, by mission (the pet raid's raid energy: the raid panel's attack price).</summary>
		public static readonly Dictionary<string, string> PlayCosts = new Dictionary<string, string> { { "pet_raid", "1 petRaidEnergy" } };

		/// <summary>The events' missions, scheduled while the arena event runs (the schedule id is the event's): each one's event,
		/// mission and play cost (the deathmatch's in PvP energy).</summary>
		public static readonly (string EventId, string MissionId, string PlayCost)[] EventMissions =
			{ ("arena_event", "arena_event", ""), ("deathmatch_event", "pvp_deathmatch", "10 pvpEnergy"), ("tournament_event", "champion_grunt_easy", "10 metaEventEnergy") };

		/// <summary>The scheduled missions now (by schedule id): the bounties, and while the arena event runs the events' (the
		/// arena's play needs its mission scheduled: the client's IsArenaMissionActive; the PvP panel finds its mission by the
		/// deathmatch event's schedule).</summary>
		public static string[] ScheduledNow()
		{
			return GameSession.SpecialEvent == "arena_event" ? Scheduled.Concat(EventMissions.Select(e => e.EventId)).ToArray() : Scheduled;
		}

		/// <summary>A bounty on a map: in its own slot, played from the bounty board (no accept), its quest the grunt's kill there.</summary>
		internal static (string, int, string[], Dictionary<string, string>) Bounty(string id, int slot, string map, string questId, int sortOrder)
		{
			return (id, slot, new[] { questId }, new Dictionary<string, string> { { "type", "bounty" }, { "taskType", "quest" },
				{ "taskArgument", questId }, { "taskCountTarget", "1" }, { "uiTitle", "mission_" + id + "_title" },
				{ "uiDescription", "mission_" + id + "_description" }, { "uiIcon", "" }, { "rewardItems", "30 gold" }, { "knightRewardItems", "" },
				{ "tutorial", "" }, { "uiIntroDialogSequence", "" }, { "uiCompleteDialogSequence", "" }, { "uiObjectives", "" }, { "uiBonusObjectives", "" }, { "uiTaskLabel", "" },
				{ "gotoPanel", "" }, { "group", "" }, { "subType", "bounty" }, { "bountyBoardCategory", "event" }, { "bountySortOrder", sortOrder.ToString() }, { "prereqMissions", "" }, { "followingMission", "" },
				{ "mapsUnlockedAtStart", map }, { "autoShowMissionUI", "0" }, { "hideMissionSummaryDialog", "0" }, { "groupOrder", "0" }, { "prereqPlayerLevel", "0" }, { "prereqPlayerPowerScore", "0" }, { "shareable", "0" },
				{ "prereqMaxTimeSinceInstall", "-1" }, { "bountyTag", "" }, { "elementalTypeIcon", "" }, { "elementalWeaknessIcon", "" }, { "scalingGoldMultiplier", "1" }, { "scalingXpMultiplier", "1" },
				{ "replayCost", "" }, { "taskCompleteCost", "" }, { "elementalTypeTextId", "" }, { "elementalWeaknessTextId", "" } });
		}

		/// <summary>A bounty's quest: the grunt's kill on the bounty's map (given once the bounty is played; its reward is the bounty's).</summary>
		internal static (string, string, Dictionary<string, string>) BountyQuest(string id, string map)
		{
			return (id, map, new Dictionary<string, string> { { "type", RxQuest_StateRecord.TASK_TYPE_STRING_KILL }, { "quantity", "1" },
				{ "descriptionTextId", "quest_" + id + "_description" }, { "rewardItems", "" }, { "knightRewardItems", "" }, { "category", "side" }, { "spawnerTargets", "Grunt" }, { "entityTargets", "" },
				{ "startDialogSequence", "" }, { "associatedMap", map }, { "preReqQuests", "" }, { "events", "" }, { "counterType", "" }, { "hintText", "" }, { "failText", "" }, { "disableQuestVfx", "0" }, { "enableContinue", "0" } });
		}

		/// <summary>A champion of the tournament (tournamentconfig.csv's map1 and the difficulty's suffix): a bounty of subType tournament
		/// on a map, not on the bounty board, rewarded with the difficulty's lockbox the panel shows (lockbox_ and the mission).</summary>
		private static (string, int, string[], Dictionary<string, string>) Tournament(string id, int slot, string map)
		{
			var mission = Bounty(id, slot, map, "champion_grunt", 3);
			mission.Item4["subType"] = "tournament";
			mission.Item4["bountyBoardCategory"] = "";
			mission.Item4["rewardItems"] = "30 gold,lockbox_" + id;
			return mission;
		}

		/// <summary>The JSON of the row a game-data request asks for (an empty cell as null, as the client's CSV reads one), or ""
		/// for one the server has not.</summary>
		public static string Row(string nameSpace, string name)
		{
			Dictionary<string, string> row = nameSpace == "quest" ? Table.FirstOrDefault(q => q.Id == name).Row
				: nameSpace == "mission" ? Missions.FirstOrDefault(m => m.Id == name).Row
				: nameSpace == "missionschedule" && (ScheduledNow().Contains(name) || PlayCosts.ContainsKey(name)) ? new Dictionary<string, string> { { "missionId", EventMissions.FirstOrDefault(e => e.EventId == name).MissionId ?? name },
					{ "playCost", EventMissions.FirstOrDefault(e => e.EventId == name).PlayCost ?? PlayCosts.GetValueOrDefault(name, "") }, { "playCostOffer", "" }, { "rewardItems", "" }, { "knightRewardItems", "" }, { "endTime", "" } } : null;
			return row == null ? string.Empty : JsonSerializer.Serialize(row.ToDictionary(cell => cell.Key, cell => cell.Value == "" ? null : cell.Value));
		}

		/// <summary>The gold of a reward list ("100 gold,...": count item).</summary>
		public static int Gold(string rewardItems)
		{
			return rewardItems.Split(',').Where(item => item.EndsWith(" gold")).Sum(item => int.Parse(item.Substring(0, item.IndexOf(' '))));
		}
	}

	internal sealed partial class GameSession
	{
		[System.Runtime.CompilerServices.ModuleInitializer]
		internal static void RegisterQuests()
		{
			HeroEntered += session =>
			{
				foreach (var quest in Quests.Table)
				{
					Player player = session.Player;
					uint state;
					if (!player.Quests.TryGetValue(quest.Id, out state))
					{
						var bounties = Quests.Missions.Where(m => (m.Row["subType"] == "bounty" || m.Row["subType"] == "tournament" || m.Row["type"] == "dungeon") && m.QuestIds.Contains(quest.Id)).ToList();
						if (quest.Row["type"] == RxQuest_StateRecord.TASK_TYPE_STRING_TALK || quest.Map != player.Map && (Arena(quest.Map) || Deathmatch(quest.Map))
							|| bounties.Count > 0 && !bounties.Any(m => player.MissionSlots[m.Slot] == m.Id))
							continue; // given by its NPC, on entering its arena or deathmatch (the match's), or once its bounty (a champion's difficulty, a dungeon) is played
						state = player.Quests[quest.Id] = RxQuest_QuestStateChanged.STATE_IN_PROGRESS;
					}
					if (state == RxQuest_QuestStateChanged.STATE_IN_PROGRESS && player.Map == quest.Map && quest.Row["type"] != RxQuest_StateRecord.TASK_TYPE_STRING_KILL
						&& quest.Row["type"] != RxQuest_StateRecord.TASK_TYPE_STRING_TIMER)
						session.CompleteQuest(quest.Id, quest.Row);
					else
						session.SendQuest(quest.Id, state, quest.Row);
				}
				// The mission schedule (the timed bounty and event missions): the bounties and the running event's missions, each its
				// own schedule (the schedule id is a bounty's own id, an event mission's its event's), from an hour ago for a day.
				var schedule = new RxMission_MissionScheduleUpdate();
				double now = System.DateTimeOffset.UtcNow.ToUnixTimeMilliseconds();
				string[] scheduled = Quests.ScheduledNow();
				for (int i = 0; i < scheduled.Length; i++)
					schedule.missions.push(new RxMission_MissionScheduleData { missionId = Quests.EventMissions.FirstOrDefault(e => e.EventId == scheduled[i]).MissionId ?? scheduled[i],
						missionRow = i + 1, scheduleId = scheduled[i], hasStartDate = 1, startDate = now - 3600000, hasEndDate = 1, endDate = now + 86400000,
						eventId = Quests.Scheduled.Contains(scheduled[i]) ? "" : scheduled[i] });
				session.Send(schedule, "missions=" + string.Join(",", scheduled));
				session.SendMissions();
				session.SendBountiesGranted();
				session.CreateNpcs();
			};
			// A monster's death on a kill quest's map (the spawner of one of its targets) completes it: the server tells
			// which actor triggered it, then the quest's state and its reward.
			MonsterKilled += (session, actorId) =>
			{
				string spawner = Tables.Rows("maps/" + session.Player.Map + "/spawner.csv").Where(row => row["team"] == "enemy").ElementAt(actorId - FirstMonsterId)["name"];
				foreach (var quest in Quests.Table.Where(q => q.Map == session.Player.Map && q.Row["type"] == RxQuest_StateRecord.TASK_TYPE_STRING_KILL
					&& q.Row["spawnerTargets"].Split(',').Contains(spawner) && session.Player.Quests.GetValueOrDefault(q.Id) == RxQuest_QuestStateChanged.STATE_IN_PROGRESS))
				{
					session.Send(new RxSimulation_ActorTriggeredQuest { actorId = actorId, questId = quest.Id }, "actorId=" + actorId + " questId=" + quest.Id);
					session.CompleteQuest(quest.Id, quest.Row);
					session.SendMissions();
				}
			};

			// The hero's interaction with an NPC: it plays its script's response; the talk quest on it is given.
			On<RxSimulation_PlayerInputMessage>((session, input) =>
			{
				var npc = session.Npcs().ElementAtOrDefault(input.actorId - FirstNpcId);
				if (npc == null || input.actorId < FirstNpcId || input.buttonName != RxSimulation_PlayerInputMessage.BUTTON_ATTACK)
					return "";
				string sequence = XElement.Load(Path.Combine(Tables.Folder, "npcscripts.xml")).Elements("npcscript").First(script => (string)script.Attribute("name") == npc["npcScript"])
					.Elements("interactionResponse").Select(response => (string)response.Attribute("sequence")).First();
				session.Send(new RxSimulation_ActorStateMessage { actorId = input.actorId, action = RxSimulation_ActorStateAction.playSeq, sequence = sequence,
					targetId = HeroActorId, abilityId = -1, node0 = NoNode, node1 = NoNode, allowMovement = 1, level = 1, speed = 1, simTime = 0 },
					"actorId=" + input.actorId + " playSeq " + sequence + " (npcScript " + npc["npcScript"] + ")");
				foreach (var quest in Quests.Table.Where(q => q.Row["type"] == RxQuest_StateRecord.TASK_TYPE_STRING_TALK && q.Row["entityTargets"].Split(',').Contains(npc["name"])
					&& !session.Player.Quests.ContainsKey(q.Id)))
				{
					session.Player.Quests[quest.Id] = RxQuest_QuestStateChanged.STATE_IN_PROGRESS;
					session.SendQuest(quest.Id, RxQuest_QuestStateChanged.STATE_IN_PROGRESS, quest.Row);
				}
				return "npc " + npc["name"];
			});
			On<RxQuest_TalkTaskCompletedMessage>((session, message) =>
			{
				var quest = Quests.Table.FirstOrDefault(q => q.Id == message.questId && q.Row["type"] == RxQuest_StateRecord.TASK_TYPE_STRING_TALK);
				if (quest.Id != null && session.Player.Quests.GetValueOrDefault(quest.Id) == RxQuest_QuestStateChanged.STATE_IN_PROGRESS)
					session.CompleteQuest(quest.Id, quest.Row);
				return "questId=" + message.questId;
			});

			// A tutorial's start and end (the client's tutorial runner): nothing to answer.
			On<game.messages.progression.RxProgression_TutorialEventMessage>((session, message) => "tutorialId=" + message.tutorialId + " event=" + message.@event);

			On<RxMission_OperationRequest>((session, request) =>
			{
				Player player = session.Player;
				// The console's advance-to and unlock name a mission (slot 0), the other operations a slot (slot 0: the main line's mission).
				bool byId = request.operation == RxMission_OperationRequest.OP_DEBUG_ADVANCE_TO || request.operation == RxMission_OperationRequest.OP_UNLOCK_COMPLETED_MISSION;
				var mission = Quests.Missions.FirstOrDefault(m => byId ? m.Id == request.missionId
					: (m.Id == request.missionId || string.IsNullOrEmpty(request.missionId)) && m.Slot == request.slot && (m.Slot != 0 || m.Id == player.MainMission));
				// The debug panel's advance-to "all" and "allmain" name no mission: Console.cs completes them all, or the main line's.
				bool all = request.operation == RxMission_OperationRequest.OP_DEBUG_ADVANCE_TO && (request.missionId == "all" || request.missionId == "allmain");
				uint result = all ? session.DebugAdvanceMissions(request)
					: mission.Id == null ? RxMission_MissionOperationResult.INVALID_MISSION
					: request.operation == RxMission_OperationRequest.OP_DEBUG_ADVANCE_TO ? (mission.Row["group"] == "main" ? RxMission_MissionOperationResult.SUCCESS : RxMission_MissionOperationResult.INVALID_MISSION)
					: request.operation == RxMission_OperationRequest.OP_UNLOCK_COMPLETED_MISSION ? (player.CompletedMissions.Contains(mission.Id) ? RxMission_MissionOperationResult.SUCCESS : RxMission_MissionOperationResult.ALREADY_UNLOCKED)
					: player.CompletedMissions.Contains(mission.Id) ? RxMission_MissionOperationResult.ALREADY_COMPLETED
					: request.operation == RxMission_OperationRequest.OP_DEBUG_ADVANCE ? RxMission_MissionOperationResult.SUCCESS
					: request.operation == RxMission_OperationRequest.OP_ACCEPT && mission.Row["type"] == "deathmatch" ? (player.Balances[RxSimulation_CurrencyUpdateMessage.CURRENCY_PVP_ENERGY] < PvPPlayCost ? RxMission_MissionOperationResult.INSUFFICIENT_FUNDS : RxMission_MissionOperationResult.SUCCESS)
					: request.operation == RxMission_OperationRequest.OP_ACCEPT && mission.Row["type"] == "dungeon" ? RxMission_MissionOperationResult.INVALID_MISSION // played, not accepted
					: request.operation == RxMission_OperationRequest.OP_ACCEPT ? (player.MissionSlots[mission.Slot] != null ? RxMission_MissionOperationResult.ALREADY_ACTIVE : RxMission_MissionOperationResult.SUCCESS)
					: request.operation == RxMission_OperationRequest.OP_COMPLETE ? (player.Accepted(mission.Id, mission.Slot) && session.MissionState(mission.QuestIds) == RxMission_SlotStateUpdateMessage.STATE_PENDING_COMPLETION ? RxMission_MissionOperationResult.SUCCESS : RxMission_MissionOperationResult.PREREQS_NOT_MET)
					: request.operation == RxMission_OperationRequest.OP_ACTIVATE_BOUNTY ? (mission.Row["type"] == "arena" ? (!player.Accepted(mission.Id, mission.Slot) ? RxMission_MissionOperationResult.PREREQS_NOT_MET
							: player.Balances[RxSimulation_CurrencyUpdateMessage.CURRENCY_ARENA] < ArenaPlayCost ? RxMission_MissionOperationResult.INSUFFICIENT_FUNDS : RxMission_MissionOperationResult.SUCCESS)
						: mission.Row["type"] != "bounty" && mission.Row["type"] != "dungeon" ? RxMission_MissionOperationResult.INVALID_MISSION
						: mission.Row["subType"] == "tournament" && player.Balances[RxSimulation_CurrencyUpdateMessage.CURRENCY_META_EVENT] < TournamentPlayCost ? RxMission_MissionOperationResult.INSUFFICIENT_FUNDS
						: PetRaidMap(mission.Row["mapsUnlockedAtStart"]) ? session.StartPetRaid(Quests.PlayCosts[mission.Id])
						: !File.Exists(Path.Combine(Tables.Folder, "maps", Tables.MapFolder(mission.Row["mapsUnlockedAtStart"]), "spawner.csv")) ? RxMission_MissionOperationResult.MISSION_UNAVAILABLE
						: player.MissionSlots[mission.Slot] != null ? RxMission_MissionOperationResult.ALREADY_ACTIVE : RxMission_MissionOperationResult.SUCCESS)
					: RxMission_MissionOperationResult.UNKNOWN_ERROR;
				if (result == RxMission_MissionOperationResult.SUCCESS && (request.operation == RxMission_OperationRequest.OP_ACCEPT || request.operation == RxMission_OperationRequest.OP_ACTIVATE_BOUNTY) && !PetRaidMap(mission.Row["mapsUnlockedAtStart"]))
					player.MissionSlots[mission.Slot] = mission.Id;
				if (result == RxMission_MissionOperationResult.SUCCESS && request.operation == RxMission_OperationRequest.OP_ACTIVATE_BOUNTY)
					session.GiveQuestsOnMap(mission.QuestIds);
				// The deathmatch's play (the PvP panel's accept) costs its PvP energy, an arena match's its arena energy, a tournament
				// champion's play its meta event energy.
				if (result == RxMission_MissionOperationResult.SUCCESS && request.operation == RxMission_OperationRequest.OP_ACCEPT && mission.Row["type"] == "deathmatch")
					session.SpendEventEnergy(RxSimulation_CurrencyUpdateMessage.CURRENCY_PVP_ENERGY, "pvpEnergy", PvPPlayCost, "a deathmatch's play");
				if (result == RxMission_MissionOperationResult.SUCCESS && request.operation == RxMission_OperationRequest.OP_ACTIVATE_BOUNTY && mission.Row["type"] == "arena")
					session.SpendEventEnergy(RxSimulation_CurrencyUpdateMessage.CURRENCY_ARENA, "arenaEnergy", ArenaPlayCost, "an arena match's play");
				if (result == RxMission_MissionOperationResult.SUCCESS && request.operation == RxMission_OperationRequest.OP_ACTIVATE_BOUNTY && mission.Row["subType"] == "tournament")
					session.SpendEventEnergy(RxSimulation_CurrencyUpdateMessage.CURRENCY_META_EVENT, "metaEventEnergy", TournamentPlayCost, "a champion's play");
				// The console's advance: the slot's mission accepted and its quests done (pending completion); its advance-to: no mission
				// accepted, the main line at the mission, those before it (its prereqMissions in turn) completed; its unlock: a completed
				// mission offered again, its quests given again.
				if (result == RxMission_MissionOperationResult.SUCCESS && request.operation == RxMission_OperationRequest.OP_DEBUG_ADVANCE)
				{
					player.MissionSlots[mission.Slot] = mission.Id;
					foreach (var quest in Quests.Table.Where(q => mission.QuestIds.Contains(q.Id) && player.Quests.GetValueOrDefault(q.Id) != RxQuest_QuestStateChanged.STATE_COMPLETE))
						session.CompleteQuest(quest.Id, quest.Row);
				}
				if (result == RxMission_MissionOperationResult.SUCCESS && request.operation == RxMission_OperationRequest.OP_DEBUG_ADVANCE_TO && !all)
				{
					System.Array.Clear(player.MissionSlots, 0, player.MissionSlots.Length);
					player.MainMission = mission.Id;
					player.CompletedMissions.RemoveAll(id => Quests.Missions.Any(m => m.Id == id && m.Row["group"] == "main"));
					for (string prereq = mission.Row["prereqMissions"]; prereq != ""; prereq = Quests.Missions.First(m => m.Id == prereq).Row["prereqMissions"])
						player.CompletedMissions.Add(prereq);
				}
				if (result == RxMission_MissionOperationResult.SUCCESS && request.operation == RxMission_OperationRequest.OP_UNLOCK_COMPLETED_MISSION)
				{
					player.CompletedMissions.Remove(mission.Id);
					foreach (string id in mission.QuestIds)
						player.Quests.Remove(id);
				}
				if (result == RxMission_MissionOperationResult.SUCCESS && request.operation == RxMission_OperationRequest.OP_COMPLETE)
				{
					// The arena event's, the deathmatch's and a champion's missions are offered again for the next match (their quests given
					// again there); a champion's claim is recorded as `<mission>_complete`, which unlocks the next difficulty.
					if (mission.Row["type"] == "arena" || mission.Row["type"] == "deathmatch" || mission.Row["subType"] == "tournament")
						foreach (string id in mission.QuestIds)
							player.Quests.Remove(id);
					else
						player.CompletedMissions.Add(mission.Id);
					if (mission.Row["subType"] == "tournament" && !player.CompletedMissions.Contains(mission.Id + "_complete"))
						player.CompletedMissions.Add(mission.Id + "_complete");
					player.MissionSlots[mission.Slot] = null;
					session.GiveItems(mission.Row["rewardItems"]);
					session.SendBalances();
				}
				session.Send(new RxMission_OperationResult { operation = request.operation, missionId = mission.Id ?? request.missionId, slot = request.slot, result = result },
					"missionId=" + (mission.Id ?? request.missionId) + " slot=" + request.slot + " result=" + result);
				session.SendMissions();
				return "operation=" + request.operation + " missionId=" + request.missionId + " slot=" + request.slot;
			});
		}

		/// <summary>A monster of the player's map has died: its actor id, which Combat.cs gives the map's spawners in their
		/// order from FirstMonsterId on (Combat.cs raises it).</summary>
		public static event System.Action<GameSession, int> MonsterKilled;

		/// <summary>NPC actor ids come before the pet hub entrance's (90) and the buildings' (Buildings.cs, 91 on).</summary>
		private const int FirstNpcId = 80;

		/// <summary>The NPCs of the player's map: its spawner rows with an npcScript.</summary>
		private List<Dictionary<string, string>> Npcs()
		{
			return Player.Map == null || Player.Map == "none" ? new List<Dictionary<string, string>>()
				: Tables.Rows("maps/" + Player.Map + "/spawner.csv").Where(row => !string.IsNullOrEmpty(row["npcScript"])).ToList();
		}

		/// <summary>Each NPC of the map, neutral, where the map's layout.xml places its spawner.</summary>
		private void CreateNpcs()
		{
			var npcs = Npcs();
			for (int i = 0; i < npcs.Count; i++)
				SendSpawnerActor(FirstNpcId + i, (uint)RxSimulation_ActorType.noncombat, npcs[i]["name"], 1, (uint)RxSimulation_ActorTeam.neutral,
					"spawner=" + npcs[i]["name"] + " npcScript=" + npcs[i]["npcScript"]);
		}

		/// <summary>The quest done: complete, its reward's gold to the balance.</summary>
		private void CompleteQuest(string id, Dictionary<string, string> row)
		{
			Player.Quests[id] = RxQuest_QuestStateChanged.STATE_COMPLETE;
			Player.Balances[RxSimulation_CurrencyUpdateMessage.CURRENCY_GOLD] += Quests.Gold(row["rewardItems"]);
			SendBalances();
			SendQuest(id, RxQuest_QuestStateChanged.STATE_COMPLETE, row);
		}

		private void SendQuest(string id, uint state, Dictionary<string, string> row)
		{
			Send(new RxQuest_QuestStateChanged { questId = id, state = state, taskProgess = state == RxQuest_QuestStateChanged.STATE_COMPLETE ? 1 : 0 },
				"questId=" + id + " state=" + state + (state == RxQuest_QuestStateChanged.STATE_COMPLETE ? " (complete, reward " + row["rewardItems"] + ")" : " (in progress)"));
		}

		/// <summary>A mission's slot state from its quests: pending completion once all are complete, else in progress.</summary>
		private uint MissionState(string[] questIds)
		{
			uint state;
			return questIds.All(id => Player.Quests.TryGetValue(id, out state) && state == RxQuest_QuestStateChanged.STATE_COMPLETE)
				? RxMission_SlotStateUpdateMessage.STATE_PENDING_COMPLETION : RxMission_SlotStateUpdateMessage.STATE_IN_PROGRESS;
		}

		/// <summary>The completed missions, then each mission slot: its mission while not completed (available until accepted),
		/// else empty. The events' missions hold their slots only while the arena event runs, else those slots are sent empty
		/// (the daily achievements' slots come after them): the client fills a slot it was not sent with a mission id null, which
		/// matches an unset mission launch parameter such as forgeTutorialMission.</summary>
		private void SendMissions()
		{
			var completed = new RxMission_CompletedMissionsUpdate { pageIndex = 0, numPages = 1 };
			foreach (string id in Player.CompletedMissions)
				completed.completedMissions.push(id);
			Send(completed, "completedMissions=" + string.Join(",", Player.CompletedMissions));
			foreach (var mission in Quests.Missions.Where(m => m.Slot != 0 || m.Id == Player.MainMission))
			{
				var slot = new RxMission_SlotStateUpdateMessage { slot = mission.Slot, scheduleId = Quests.Scheduled.Contains(mission.Id) || Quests.PlayCosts.ContainsKey(mission.Id) ? mission.Id : "", flags = RxMission_SlotStateUpdateMessage.FLAG_INITIAL_UPDATE };
				if (!Player.CompletedMissions.Contains(mission.Id) && (mission.Row["type"] != "arena" && mission.Row["type"] != "deathmatch" && mission.Row["subType"] != "tournament" || SpecialEvent == "arena_event"))
				{
					slot.missionId = mission.Id;
					slot.state = Player.Accepted(mission.Id, mission.Slot) ? MissionState(mission.QuestIds) : RxMission_SlotStateUpdateMessage.STATE_AVAILABLE;
					foreach (string id in mission.QuestIds.Where(id => Player.Quests.GetValueOrDefault(id) == RxQuest_QuestStateChanged.STATE_COMPLETE))
						slot.completedQuestIds.push(id);
					slot.taskCount = slot.completedQuestIds.length;
				}
				Send(slot, "slot=" + mission.Slot + " missionId=" + slot.missionId + " state=" + slot.state);
			}
		}
	}
}
