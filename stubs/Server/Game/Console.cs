// Stands in for the game server's answers to the command console's debug messages (RxGameCommandConsole): the
// experience added by "addplayerexperience" goes to the player's state and back to the client in an
// RxPlayerStateMessage, as the player-state request is answered; the level ("setplayerlevel") and promotions
// ("promote") go back in the class status and a level-up message (the level also in the hero's xpEvent), the wings' levels ("setwinglevel", "resetwing") in
// the wings' state; "killcharacter" sends the hero's health update at none, "invinciblecharacter" and "infinitemana"
// toggle the player's flags; "debugGrantPet" gives the battlepets.csv row of that id (or of the debug panel's <packageName>_NN), "inv debuggrant" and "inv fill"
// the item (as the store gives; refused when the bag is full), "store grantmoney" the currency to the balance;
// "resetDailyLogin" starts the calendar again, "resetannounce" forgets the panels shown; "resetcharacter" gives the
// player a fresh state at the next login; "debugtimeoffset" moves the player's clock (Now: the daily log-in calendar's
// day, the apprentice's quest times) for the run; "awardApprenticeXP" adds to the apprentice's experience and
// "apprenticeQuestReset" makes its quests again (Apprentice.cs), each answered with the apprentice's state. The debug panel's
// other messages: "store clearhistory" forgets the credited in-app orders, "mission advance"/"advanceto" complete missions
// (DebugAdvanceMissions), "quest completeall" completes each quest in progress, "inv sort" sorts the bag by item name, the
// pet hub's buildings are reset to level 1 or raised to their top level, the pets back to their groups' first rows.
// The debug permissions go at login to the account Settings.DebugAccount names (GameServer.cs).
using game.messages.dailyloginbonus;
using game.messages.inventory;
using game.messages.login;
using game.messages.mission;
using game.messages.quest;
using game.messages.simulation;
using game.messages.store;
using System.Collections.Generic;
using System.Linq;

namespace Server.Game
{
	public sealed partial class Player
	{
		/// <summary>The knight's promotions, as the console sets them (its level is the hero's, Combat.cs's HeroLevel).</summary>
		public uint Promotions;
		/// <summary>The wings' levels: milestone, power (stat) and appearance (skin).</summary>
		public int WingMilestoneLevel = 1, WingPowerLevel, WingAppearanceLevel = 1;
		public bool Invincible, InfiniteMana;
		/// <summary>Set by "resetcharacter": the next login starts a fresh player.</summary>
		public bool ResetAtLogin;
		/// <summary>The debug time offset, in minutes.</summary>
		public int TimeOffsetMinutes;
	}

	internal sealed partial class GameSession
	{
		/// <summary>The gukey granted the debug panel and console permissions at login (Settings.DebugAccount), or null.</summary>
		public static string DebugAccount;

		[System.Runtime.CompilerServices.ModuleInitializer]
		internal static void RegisterConsole()
		{
			On<RxSimulation_DebugAddExperience>((session, request) =>
			{
				session.Player.Experience += request.experienceToAdd;
				session.Send(new RxPlayerStateMessage { playerIndex = PlayerIndex, experience = session.Player.Experience },
					"playerIndex=" + PlayerIndex + " experience=" + session.Player.Experience);
				return "experienceToAdd=" + request.experienceToAdd;
			});
			On<RxSimulation_DebugSetPlayerLevel>((session, request) =>
			{
				session.Player.HeroLevel = (int)request.level;
				session.SendClassStatus();
				session.Send(new RxSimulation_PlayerLevelUpMessage { playerIndex = PlayerIndex, newLevel = request.level },
					"playerIndex=" + PlayerIndex + " newLevel=" + request.level);
				session.SendHeroXp();
				return "level=" + request.level;
			});
			On<RxSimulation_DebugSetPromotions>((session, request) =>
			{
				session.Player.Promotions = request.promotions;
				session.SendClassStatus();
				return "promotions=" + request.promotions;
			});
			On<RxSimulation_DebugSetWingLevel>((session, request) =>
			{
				session.SendWings((int)request.wingMilestoneLevel, (int)request.wingPowerLevel, (int)request.wingApperanceLevel);
				return "wingMilestoneLevel=" + request.wingMilestoneLevel + " wingPowerLevel=" + request.wingPowerLevel + " wingApperanceLevel=" + request.wingApperanceLevel;
			});
			On<RxSimulation_DebugResetWings>((session, request) =>
			{
				session.SendWings(0, 0, 0);
				return "";
			});
			On<RxSimulation_DebugKillCharacter>((session, request) =>
			{
				var update = new RxSimulation_ActorHealthUpdateMessage { actorId = HeroActorId };
				update.healthState.stateId = ++session.m_healthStateId & RxSimulation_ActorHealthState.STATE_ID_MASK;
				update.healthState.health = 0;
				update.healthState.healthMax = HeroHealth;
				session.Send(update, "actorId=" + HeroActorId + " health=0/" + HeroHealth);
				return "";
			});
			On<RxSimulation_DebugInvincibleCharacter>((session, request) =>
			{
				session.Player.Invincible = !session.Player.Invincible;
				return "invincible=" + session.Player.Invincible;
			});
			On<RxSimulation_DebugInfiniteMana>((session, request) =>
			{
				session.Player.InfiniteMana = !session.Player.InfiniteMana;
				return "infiniteMana=" + session.Player.InfiniteMana;
			});
			On<RxSimulation_DebugGrantPet>((session, request) =>
			{
				var rows = Tables.Rows("battlepets.csv");
				// The debug panel's Grant Pet names a row by its packageName, and past an egg its level: <packageName>_NN.
				int index = rows.FindIndex(row => row["id"] == request.petId
					|| row["packageName"] + (row["petQuality"] == "egg" ? "" : "_" + int.Parse(row["level"]).ToString("00")) == request.petId);
				if (index < 0)
					return "petId=" + request.petId + " (no such pet)";
				session.Player.Pets[rows[index]["group"]] = index + 1;
				session.SendPets();
				return "petId=" + request.petId;
			});
			On<RxInventory_DebugGrantItem>((session, request) =>
			{
				bool given = session.Give(request.item, (uint)request.quantity);
				session.SendBalances();
				return "item=" + request.item + " quantity=" + request.quantity + (given ? "" : " refused: the bag is full");
			});
			On<RxStore_DebugGrantCurrency>((session, request) =>
			{
				if (request.currency >= session.Player.Balances.Length)
					return "currency=" + request.currency + " (no such balance)";
				session.Player.Balances[request.currency] += request.amount;
				session.SendBalances("currency=" + request.currency + " balance=" + session.Player.Balances[request.currency]);
				return "currency=" + request.currency + " amount=" + request.amount;
			});
			On<RxStore_DebugClearPurchaseHistory>((session, request) =>
			{
				session.Player.CreditedOrders.Clear();
				return "purchase history cleared";
			});
			On<RxQuest_DebugRequest>((session, request) =>
			{
				var quest = Quests.Table.FirstOrDefault(q => q.Id == request.questId);
				if (quest.Id == null || session.Player.Quests.GetValueOrDefault(quest.Id) != RxQuest_QuestStateChanged.STATE_IN_PROGRESS)
					return "questId=" + request.questId + " (not in progress)";
				// The stand-in counts no progress: an increment to the quest's quantity completes it.
				if (request.operation == RxQuest_DebugRequest.OP_INCREMENT_TASK && request.incrAmount >= int.Parse(quest.Row["quantity"]))
				{
					session.CompleteQuest(quest.Id, quest.Row);
					session.SendMissions();
				}
				return "questId=" + request.questId + " incrAmount=" + request.incrAmount;
			});
			On<game.messages.buildings.RxBuildings_ResetAllMessage>((session, request) =>
			{
				foreach (string id in session.Player.Buildings.Keys.ToList())
					session.Player.Buildings[id] = new game.messages.buildings.RxBuildings_BuildingRecord { level = 1, lastCollectionTime = System.DateTimeOffset.UtcNow.ToUnixTimeMilliseconds(),
						refineryState = { isRefinery = session.Player.Buildings[id].refineryState.isRefinery } };
				return session.SendAllBuildings();
			});
			On<game.messages.buildings.RxBuildings_DebugUpgradeAllBuildingsToMax>((session, request) =>
			{
				foreach (var record in session.Player.Buildings)
				{
					while (Stats(record.Key, record.Value.level + 1) != null)
						record.Value.level++;
					record.Value.upgradeStartTime = double.NaN;
				}
				return session.SendAllBuildings();
			});
			On<game.messages.battlepets.RxBattlePets_DebugClearAllPetState>((session, request) =>
			{
				// Each pet back to its group's first battlepets.csv row, as a fresh player's.
				var rows = Tables.Rows("battlepets.csv");
				foreach (string group in session.Player.Pets.Keys.ToList())
					session.Player.Pets[group] = rows.FindIndex(row => row["group"] == group) + 1;
				session.Player.ActivePet = null;
				session.SendPets();
				return "";
			});
			// The stand-in keeps no raid or ability cooldowns: there is nothing to reset.
			On<game.messages.petraiding.RxPetRaiding_ResetCooldowns>((session, request) => "no raid cooldowns");
			On<game.messages.abilities.RxAbilities_Debug_ResetCooldownMessage>((session, request) => "cooldownName=" + request.cooldownName + " (no cooldowns kept)");
			On<RxInventory_SortInventoryMessage>((session, request) =>
			{
				uint[] slots = session.Inventory(request.inventoryType);
				uint[] sorted = slots.Where(id => id != 0).OrderBy(id => session.Player.Items[id].summaryInfo.fullName).ThenBy(id => id).ToArray();
				for (int i = 0; i < slots.Length; i++)
					slots[i] = i < sorted.Length ? sorted[i] : 0;
				session.SendInventory(request.inventoryType);
				return "inventoryType=" + request.inventoryType;
			});
			On<RxDailyLoginBonus_DebugResetCalendar>((session, request) =>
			{
				session.Player.DailyLoginStartDay = -1;
				session.Player.DailyLoginCollected = session.Player.DailyLoginLastCollectionDay = 0;
				session.SendDailyLoginState();
				return "";
			});
			On<RxSimulation_DebugResetPanelsShown>((session, request) =>
			{
				session.Player.PanelTimes.panelTimes.length = 0;
				session.Send(session.Player.PanelTimes, "panelTimes=0");
				return "";
			});
			On<RxLogin_ResetCharacterMessage>((session, request) =>
			{
				session.Player.ResetAtLogin = true;
				return "the player starts fresh at the next login";
			});
			On<RxSimulation_DebugAddApprenticeXP>((session, request) =>
			{
				session.AddApprenticeXP(request.xpToAdd);
				session.SendApprenticeQuests();
				return "xpToAdd=" + request.xpToAdd;
			});
			On<RxSimulation_DebugResetApprenticeQuests>((session, request) =>
			{
				session.MakeApprenticeQuests();
				session.SendApprenticeQuests();
				return "";
			});
			On<RxSimulation_DebugTimeOffset>((session, request) =>
			{
				session.Player.TimeOffsetMinutes = request.timeOffsetInMinutes;
				return "timeOffsetInMinutes=" + request.timeOffsetInMinutes;
			});
		}

		/// <summary>Every building at its level (the debug panel's pet hub resets), as on entering a map.</summary>
		private string SendAllBuildings()
		{
			foreach (string id in Player.Buildings.Keys)
				Send(new game.messages.buildings.RxBuildings_BuildingUpdatedMessage { buildingUpdated = Building(id) }, "instanceId=" + id + " level=" + Player.Buildings[id].level);
			return "buildings=" + string.Join(",", Player.Buildings.Select(b => b.Key + ":" + b.Value.level));
		}

		/// <summary>The missions' debug advance to "all" (the debug panel's Complete All Missions: every mission but the events') or
		/// "allmain" (Complete Main Missions: those of the main group): the completed missions cleared and these completed, each
		/// with its quests, with no reward.</summary>
		private uint DebugAdvanceMissions(RxMission_OperationRequest request)
		{
			var missions = Quests.Missions.Where(m => m.Row["type"] != "arena" && m.Row["type"] != "deathmatch" && m.Row["subType"] != "tournament").ToList();
			Player.CompletedMissions.RemoveAll(id => missions.Any(m => m.Id == id));
			if (request.missionId == "allmain")
				missions = missions.Where(m => m.Row["group"] == "main").ToList();
			if (missions.Count == 0)
				return RxMission_MissionOperationResult.INVALID_MISSION;
			foreach (var mission in missions)
			{
				foreach (var quest in Quests.Table.Where(q => mission.QuestIds.Contains(q.Id) && Player.Quests.GetValueOrDefault(q.Id) != RxQuest_QuestStateChanged.STATE_COMPLETE))
				{
					Player.Quests[quest.Id] = RxQuest_QuestStateChanged.STATE_COMPLETE;
					SendQuest(quest.Id, RxQuest_QuestStateChanged.STATE_COMPLETE, quest.Row);
				}
				Player.MissionSlots[mission.Slot] = null;
				Player.CompletedMissions.Add(mission.Id);
			}
			return RxMission_MissionOperationResult.SUCCESS;
		}

		/// <summary>The player's clock, milliseconds since 1970, moved by the console's time offset.</summary>
		private double Now()
		{
			return System.DateTimeOffset.UtcNow.ToUnixTimeMilliseconds() + Player.TimeOffsetMinutes * 60000.0;
		}

		/// <summary>The hero's health at creation (GameServer.cs's hero).</summary>
		private const double HeroHealth = 100;

		private void SendWings(int milestone, int power, int appearance)
		{
			Player.WingMilestoneLevel = milestone;
			Player.WingPowerLevel = power;
			Player.WingAppearanceLevel = appearance;
			Send(new RxSimulation_PlayerWingsStateMessage { wingMilestoneLevel = milestone, statLevel = power, skinLevel = appearance, statContributed = Player.WingStatContributed, skinContributed = Player.WingSkinContributed },
				"wingMilestoneLevel=" + milestone + " statLevel=" + power + " skinLevel=" + appearance + " statContributed=" + Player.WingStatContributed + " skinContributed=" + Player.WingSkinContributed);
		}
	}
}
