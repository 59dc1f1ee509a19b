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
// "apprenticeQuestReset" makes its quests again (Apprentice.cs), each answered with the apprentice's state. The debug permissions go at login to the account
// Settings.DebugAccount names (GameServer.cs).
using game.messages.dailyloginbonus;
using game.messages.inventory;
using game.messages.login;
using game.messages.simulation;
using game.messages.store;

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
				session.SendBalances();
				return "currency=" + request.currency + " amount=" + request.amount;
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

		/// <summary>The player's clock, milliseconds since 1970, moved by the console's time offset.</summary>
		private double Now()
		{
			return System.DateTimeOffset.UtcNow.ToUnixTimeMilliseconds() + Player.TimeOffsetMinutes * 60000.0;
		}

		/// <summary>The hero's health at creation (GameServer.cs's hero).</summary>
		private const double HeroHealth = 100;

		/// <summary>The class status as the player-state request sends it, with the console's level and promotions for the knight.</summary>
		private void SendClassStatus()
		{
			var status = new RxSimulation_PlayerClassStatus { playerIndex = PlayerIndex, currentClass = GameMessages.ClassKnight,
				unlockedClassFlags = 1u << (int)GameMessages.ClassKnight };
			for (uint playerClass = 0; playerClass < 3; playerClass++)
			{
				status.classLevels.push(playerClass == GameMessages.ClassKnight ? (uint)Player.HeroLevel : 1);
				status.characterTypes.push(0);
				status.promotionLevels.push(playerClass == GameMessages.ClassKnight ? Player.Promotions : 0);
				status.promotionMaxLevels.push(playerClass == GameMessages.ClassKnight ? MaxPromotion : 0);
			}
			Send(status, "playerIndex=" + PlayerIndex + " currentClass=knight level=" + Player.HeroLevel + " promotions=" + Player.Promotions);
		}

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
