// Stands in for the game server's apprentice (offline progression, game.messages.login's RxOfflineProgression_*): the
// player's apprentice quests are the rows of offlineprogression.csv, the first one available and the others not yet,
// sent with the apprentice's level and experience (RxOfflineProgression_QuestState) when the hero enters a map. Starting
// an available quest puts it in progress from now; finishing one whose durationMinutes have passed completes it, gives
// its reward item (rewardItem, "count name" or "name") and adds its xpValue to the apprentice's experience, a level up
// (RxOfflineProgression_ApprenticeLevelUp) at every ApprenticeXPToLevel; a quest made available (the client asks once none
// is available or in progress) is so. Each answer is the whole state again; a request the state doesn't allow changes
// nothing. Its clock is moved by the console's time offset (Console.cs's Now). The console's awardApprenticeXP adds
// experience, apprenticeQuestReset makes the quests again from the start.
using System;
using System.Collections.Generic;
using System.Linq;
using game.messages.mission;

namespace Server.Game
{
	public sealed partial class Player
	{
		/// <summary>Each apprentice quest's state ("available", "unavailable", "inprogress", "complete") and the time it was
		/// started (milliseconds since 1970), in offlineprogression.csv's order; empty before the first map.</summary>
		public readonly List<(string Id, string State, double Started)> ApprenticeQuests = new List<(string, string, double)>();
		public int ApprenticeLevel = 1, ApprenticeXP;
		public double ApprenticeQuestsMade;
	}

	internal sealed partial class GameSession
	{
		/// <summary>The apprentice's experience for a level (the server tuning variable apprenticeXPToLevel, Pets.cs).</summary>
		public const int ApprenticeXPToLevel = 100;

		[System.Runtime.CompilerServices.ModuleInitializer]
		internal static void RegisterApprentice()
		{
			HeroEntered += session =>
			{
				if (session.Player.ApprenticeQuests.Count == 0)
					session.MakeApprenticeQuests();
				session.SendApprenticeQuests();
			};
			On<RxOfflineProgression_StartQuest>((session, request) =>
			{
				session.SetApprenticeQuest(request.questId, "available", "inprogress");
				return "questId=" + request.questId;
			});
			On<RxOfflineProgression_MakeAvailableRequest>((session, request) =>
			{
				session.SetApprenticeQuest(request.questId, "unavailable", "available");
				return "questId=" + request.questId;
			});
			On<RxOfflineProgression_FinishQuest>((session, request) =>
			{
				Player player = session.Player;
				var row = Tables.Rows("offlineprogression.csv").Find(r => r["id"] == request.questId);
				var quest = player.ApprenticeQuests.FirstOrDefault(q => q.Id == request.questId);
				bool done = row != null && quest.State == "inprogress" && session.Now() >= quest.Started + int.Parse(row["durationMinutes"]) * 60000.0;
				if (done)
				{
					string[] reward = row["rewardItem"].Split(' ');
					session.Give(reward[reward.Length - 1], reward.Length > 1 ? uint.Parse(reward[0]) : 1);
					session.AddApprenticeXP(int.Parse(row["xpValue"]));
				}
				session.SetApprenticeQuest(request.questId, "inprogress", "complete", done);
				return "questId=" + request.questId;
			});
		}

		/// <summary>The quests of offlineprogression.csv from the start: the first available, the others not yet.</summary>
		private void MakeApprenticeQuests()
		{
			Player.ApprenticeQuests.Clear();
			foreach (var row in Tables.Rows("offlineprogression.csv"))
				Player.ApprenticeQuests.Add((row["id"], Player.ApprenticeQuests.Count == 0 ? "available" : "unavailable", double.NaN));
			Player.ApprenticeQuestsMade = Now();
		}

		/// <summary>Adds to the apprentice's experience, with a level up at every ApprenticeXPToLevel.</summary>
		private void AddApprenticeXP(int xp)
		{
			for (Player.ApprenticeXP += xp; Player.ApprenticeXP >= ApprenticeXPToLevel; Player.ApprenticeXP -= ApprenticeXPToLevel)
				Send(new RxOfflineProgression_ApprenticeLevelUp { newLevel = ++Player.ApprenticeLevel }, "newLevel=" + Player.ApprenticeLevel);
		}

		/// <summary>Moves the quest from one state to the next (only from that state) and sends the whole state.</summary>
		private void SetApprenticeQuest(string id, string from, string to, bool allowed = true)
		{
			int index = Player.ApprenticeQuests.FindIndex(q => q.Id == id && q.State == from);
			if (index >= 0 && allowed)
				// A quest starts a second before its answer: a date goes as whole seconds from the time of sending, and 0 reads as none.
				Player.ApprenticeQuests[index] = (id, to, to == "inprogress" ? Math.Floor(Now() / 1000) * 1000 - 1000 : Player.ApprenticeQuests[index].Started);
			SendApprenticeQuests();
		}

		private void SendApprenticeQuests()
		{
			var state = new RxOfflineProgression_QuestState { squireLevel = Player.ApprenticeLevel, squireXP = Player.ApprenticeXP, questsLastUpdated = Player.ApprenticeQuestsMade };
			foreach (var quest in Player.ApprenticeQuests)
				state.slots.push(new RxOfflineProgression_SlotState { questId = quest.Id, state = quest.State, questInteractionDate = quest.Started });
			Send(state, "level=" + Player.ApprenticeLevel + " xp=" + Player.ApprenticeXP + " quests=" + string.Join(",", Player.ApprenticeQuests.Select(q => q.Id + ":" + q.State)));
		}
	}
}
