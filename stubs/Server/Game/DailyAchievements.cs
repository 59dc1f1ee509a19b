// Stands in for the game server's daily achievements: achievements of the achievements panel's daily category (their
// mission rows' subType achievements_03_daily, which RxHudButtonController.RefreshDailyAchievementsButton counts and
// OnDailyAchievementsButtonClicked opens the panel on). Quests.cs holds them as the other achievements, a slot each after
// the others, under way from the start (no accept): daily_slayer's quest is the grunt's kill on b01m001, daily_explorer's
// are the town's visit (done on entering it) and the ruins' (b01m003); a claim gives the reward and empties the slot.
using System.Collections.Generic;
using game.messages.quest;

namespace Server.Game
{
	public static class DailyAchievements
	{
		/// <summary>The daily category: the mission rows' subType.</summary>
		public const string Category = "achievements_03_daily";

		/// <summary>A daily achievement in its slot: its quests, each one task (taskCountTarget: the panel's progress bar shows
		/// the quests done of them when there are more than one), its reward items.</summary>
		public static (string, int, string[], Dictionary<string, string>) Mission(string id, int slot, string[] questIds, string rewardItems)
		{
			return (id, slot, questIds, new Dictionary<string, string> { { "type", "achievement" }, { "taskType", "quest" },
				{ "taskArgument", questIds[0] }, { "taskCountTarget", questIds.Length.ToString() }, { "uiTitle", "mission_" + id + "_title" },
				{ "uiDescription", "mission_" + id + "_description" }, { "uiIcon", "" }, { "rewardItems", rewardItems }, { "knightRewardItems", "" },
				{ "tutorial", "" }, { "uiIntroDialogSequence", "" }, { "uiCompleteDialogSequence", "" }, { "uiObjectives", "" }, { "uiBonusObjectives", "" }, { "uiTaskLabel", "" },
				{ "gotoPanel", "" }, { "group", "" }, { "subType", Category }, { "prereqMissions", "" }, { "followingMission", "" }, { "mapsUnlockedAtStart", "" },
				{ "autoShowMissionUI", "0" }, { "hideMissionSummaryDialog", "0" }, { "groupOrder", "0" }, { "prereqPlayerLevel", "0" }, { "shareable", "0" }, { "prereqMaxTimeSinceInstall", "-1" } });
		}

		/// <summary>A daily achievement's quest on a map: a kill of its spawnerTargets there, or (no targets) its visit.</summary>
		public static (string, string, Dictionary<string, string>) Quest(string id, string map, string spawnerTargets)
		{
			return (id, map, new Dictionary<string, string> { { "type", spawnerTargets == "" ? RxQuest_StateRecord.TASK_TYPE_STRING_PROXIMITY_LOCATION : RxQuest_StateRecord.TASK_TYPE_STRING_KILL },
				{ "quantity", "1" }, { "descriptionTextId", "quest_" + id + "_description" }, { "rewardItems", "" }, { "knightRewardItems", "" }, { "category", "achievement" },
				{ "spawnerTargets", spawnerTargets }, { "entityTargets", "" }, { "startDialogSequence", "" }, { "preReqQuests", "" }, { "events", "" },
				{ "counterType", "" }, { "hintText", "" }, { "failText", "" }, { "disableQuestVfx", "0" }, { "enableContinue", "0" } });
		}
	}
}
