// Stands in for the game server: the dungeons. A dungeon is a mission of type dungeon in its own slot (Quests.cs holds it): its
// subType names its dungeon (dungeon.csv, the dungeon panel's group), its task is its map's clear (taskType completeMap: the
// client counts its map as one with a mission under way while the mission holds its slot), it is scheduled as the bounties are
// (the dungeon panel lists the schedule's dungeons) and played, not accepted: the client's accept of an available mission is
// refused for a dungeon, which stays available (its prompt on its map offers only an available one) until its play
// (OP_ACTIVATE_BOUNTY, from the dungeon panel or from that prompt). Its quests, the grunt's kill on its map and its bonus
// objective (uiBonusObjectives), are given once it is played, on its map (at once when it is played there); the kill leaves it
// waiting for its claim, whose reward the town's dungeon reward panel collects. The achievement find_dungeons (the achievements
// panel's events category) waits for the dungeon's quest; its go-to button opens the dungeon panel (gotoPanel dungeon).
// A bounty map (levels.csv type bounty, b01m004) holds a bounty of its own (bounty_lair), off the board. On entering a map of
// type dungeon or bounty, after the mission slots, the server tells the client that its bounties were granted
// (RxMission_BountiesGranted): there the client offers the map's available bounty or dungeon, or, with none available and none
// under way, shows that the map can't be played.
using System.Collections.Generic;
using System.Linq;
using game.messages.mission;
using game.messages.quest;

namespace Server.Game
{
	public static class Dungeons
	{
		/// <summary>A dungeon of a dungeon.csv group on a map: played from the dungeon panel (not on the bounty board), its quests the
		/// grunt's kill there and its bonus objective.</summary>
		public static (string, int, string[], Dictionary<string, string>) Dungeon(string id, int slot, string dungeon, string map, string rewardItems)
		{
			var mission = Quests.Bounty(id, slot, map, "clear_" + dungeon, 1);
			mission.Item3 = new[] { "clear_" + dungeon, dungeon + "_bonus" };
			mission.Item4["type"] = "dungeon";
			mission.Item4["subType"] = dungeon;
			mission.Item4["bountyBoardCategory"] = "";
			mission.Item4["taskType"] = "completeMap";
			mission.Item4["taskArgument"] = map;
			mission.Item4["uiObjectives"] = "mission_" + id + "_objectives";
			mission.Item4["uiBonusObjectives"] = dungeon + "_bonus";
			mission.Item4["rewardItems"] = rewardItems;
			return mission;
		}

		/// <summary>A bounty on a bounty map (levels.csv type bounty): not on the bounty board (no bountyBoardCategory) nor scheduled,
		/// offered by its prompt on entering its map.</summary>
		public static (string, int, string[], Dictionary<string, string>) MapBounty(string id, int slot, string map, string questId)
		{
			var mission = Quests.Bounty(id, slot, map, questId, 3);
			mission.Item4["bountyBoardCategory"] = "";
			return mission;
		}

		/// <summary>The achievement of the events category whose go-to button opens the dungeon panel: it waits for the dungeon's clear.</summary>
		public static (string, int, string[], Dictionary<string, string>) Achievement(string id, int slot, string questId)
		{
			return (id, slot, new[] { questId }, new Dictionary<string, string> { { "type", "achievement" }, { "taskType", "quest" },
				{ "taskArgument", questId }, { "taskCountTarget", "1" }, { "uiTitle", "mission_" + id + "_title" },
				{ "uiDescription", "mission_" + id + "_description" }, { "uiIcon", "" }, { "rewardItems", "20 gold" }, { "knightRewardItems", "" },
				{ "tutorial", "" }, { "uiIntroDialogSequence", "" }, { "uiCompleteDialogSequence", "" }, { "uiObjectives", "" }, { "uiBonusObjectives", "" }, { "uiTaskLabel", "" },
				{ "gotoPanel", "dungeon" }, { "group", "" }, { "subType", "achievements_02_events" }, { "prereqMissions", "" }, { "followingMission", "" }, { "mapsUnlockedAtStart", "" },
				{ "autoShowMissionUI", "0" }, { "hideMissionSummaryDialog", "0" }, { "groupOrder", "0" }, { "prereqPlayerLevel", "0" }, { "shareable", "0" }, { "prereqMaxTimeSinceInstall", "-1" } });
		}
	}

	internal sealed partial class GameSession
	{
		/// <summary>A mission played on the map the hero stands on (its prompt's play there): its quests of that map given at once.</summary>
		private void GiveQuestsOnMap(string[] questIds)
		{
			foreach (var quest in Quests.Table.Where(q => questIds.Contains(q.Id) && q.Map == Player.Map && !Player.Quests.ContainsKey(q.Id)))
			{
				Player.Quests[quest.Id] = RxQuest_QuestStateChanged.STATE_IN_PROGRESS;
				SendQuest(quest.Id, RxQuest_QuestStateChanged.STATE_IN_PROGRESS, quest.Row);
			}
		}

		/// <summary>On a map of type dungeon or bounty: the bounties granted, after the mission slots.</summary>
		private void SendBountiesGranted()
		{
			string type = Tables.Rows("levels.csv").Find(row => row["identifier"] == Player.Map)?["type"];
			if (type == "dungeon" || type == "bounty")
				Send(new RxMission_BountiesGranted(), "(entering " + type + " map " + Player.Map + ")");
		}
	}
}
