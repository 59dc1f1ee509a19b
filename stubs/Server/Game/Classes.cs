// Stands in for the game server's player classes and titles (RxSimulation_PlayerClassStatus and the requests that change
// it). The player's class status: the class the hero plays (a knight at first), the classes played, each class's level
// (the hero's level and experience, Combat.cs's, are the current class's: a switch keeps them for the class it leaves and
// takes those of the class it enters, 1 and none at first), the knight's promotions (Promotion.cs), and each class's titles:
// the titles its promotions earned (the promotionclasses.csv rows of the class up to its promotion level) less those
// removed as expired, and the one chosen (`label_no_title`, the client's word for none, at first).
// RxSimulation_PlayerClassOperationRequest (RxHeroLocal.SwitchToClass: the console's "class switch", the class selection
// panel) switches the hero to the class, or (its debug operation) marks the class played, answered with the class status
// and the hero's experience; the first switch completes the select-class mission tut_talkTo_tavern (the panel's); RxSimulation_SetActiveTitleRequest (the update avatar dialog's title) chooses one of the
// current class's titles, RxSimulation_RemoveExpiredTitleRequest (a title whose classtitles.csv expiringDate passed, as
// the title dropdown counts it down) removes it, each answered with the class status.
using System.Collections.Generic;
using System.Linq;
using game.messages.simulation;

namespace Server.Game
{
	public sealed partial class Player
	{
		/// <summary>The class the hero plays (RxPlatform_PlayerClassConstants: 0 knight, 1 archer, 2 wizard).</summary>
		public uint PlayerClass = GameMessages.ClassKnight;
		/// <summary>The classes played, a bit a class.</summary>
		public uint UnlockedClasses = 1u << (int)GameMessages.ClassKnight;
		/// <summary>The level and experience of each class but the current one (whose are HeroLevel and Experience).</summary>
		public readonly Dictionary<uint, (int Level, int Experience)> ClassProgress = new Dictionary<uint, (int, int)>();
		/// <summary>The title each class shows.</summary>
		public readonly string[] ActiveTitles = { NoTitle, NoTitle, NoTitle };
		/// <summary>The titles removed as expired.</summary>
		public readonly HashSet<string> RemovedTitles = new HashSet<string>();

		/// <summary>What the client sends and shows for no title.</summary>
		public const string NoTitle = "label_no_title";
		/// <summary>The classes' names in the promotion tables (promotionclasses.csv's ids), by class.</summary>
		public static readonly string[] ClassIds = { "classKnight", "classArcher", "classWizard" };

		/// <summary>The titles a class's promotions earned, less the removed ones.</summary>
		public List<string> Titles(uint playerClass)
		{
			uint promotions = playerClass == GameMessages.ClassKnight ? Promotions : 0;
			return Tables.Rows("promotionclasses.csv").Where(row => row["id"].StartsWith(ClassIds[playerClass]) && int.Parse(row["id"].Substring(ClassIds[playerClass].Length)) <= promotions)
				.Select(row => row["title"]).Where(title => title != "" && !RemovedTitles.Contains(title)).ToList();
		}
	}

	internal sealed partial class GameSession
	{
		[System.Runtime.CompilerServices.ModuleInitializer]
		internal static void RegisterClasses()
		{
			On<RxSimulation_PlayerClassOperationRequest>((session, request) =>
			{
				var player = session.Player;
				if (request.playerClass >= Player.ClassIds.Length)
					return "operation=" + request.operation + " playerClass=" + request.playerClass + " refused: no such class";
				player.UnlockedClasses |= 1u << (int)request.playerClass;
				if (request.operation == RxSimulation_PlayerClassOperationRequest.OPERATION_SWITCH_TO_CLASS && request.playerClass != player.PlayerClass)
				{
					player.ClassProgress[player.PlayerClass] = (player.HeroLevel, player.Experience);
					(player.HeroLevel, player.Experience) = player.ClassProgress.GetValueOrDefault(request.playerClass, (1, 0));
					player.PlayerClass = request.playerClass;
					if (!player.CompletedMissions.Contains(SelectClassMission))
						session.CompleteSelectClassMission();
				}
				session.SendClassStatus();
				session.Send(new RxPlayerStateMessage { playerIndex = PlayerIndex, experience = player.Experience }, "playerIndex=" + PlayerIndex + " experience=" + player.Experience);
				session.SendHeroXp();
				session.SendAbilities();
				return "operation=" + request.operation + " playerClass=" + Player.ClassIds[request.playerClass];
			});

			On<RxSimulation_SetActiveTitleRequest>((session, request) =>
			{
				var player = session.Player;
				if (request.title != Player.NoTitle && !player.Titles(player.PlayerClass).Contains(request.title))
					return "title=" + request.title + " refused: not a title of " + Player.ClassIds[player.PlayerClass];
				player.ActiveTitles[player.PlayerClass] = request.title;
				session.SendClassStatus();
				return "title=" + request.title;
			});

			On<RxSimulation_RemoveExpiredTitleRequest>((session, request) =>
			{
				var player = session.Player;
				var row = Tables.Rows("classtitles.csv").Find(r => r["id"] == request.title);
				if (row == null || !System.DateTime.TryParse(row["expiringDate"], System.Globalization.CultureInfo.InvariantCulture, System.Globalization.DateTimeStyles.AdjustToUniversal, out System.DateTime expiry)
					|| expiry > System.DateTimeOffset.FromUnixTimeMilliseconds((long)session.Now()).UtcDateTime)
					return "title=" + request.title + " refused: not expired";
				player.RemovedTitles.Add(request.title);
				for (int i = 0; i < player.ActiveTitles.Length; i++)
					if (player.ActiveTitles[i] == request.title)
						player.ActiveTitles[i] = Player.NoTitle;
				session.SendClassStatus();
				return "title=" + request.title + " removed";
			});
		}

		/// <summary>The select-class mission (RxClassSelectionPanel.IsSelectClassMissionComplete): until it is complete the class
		/// selection panel opens modal with no class chosen; the first class switch completes it.</summary>
		private const string SelectClassMission = "tut_talkTo_tavern";

		private void CompleteSelectClassMission()
		{
			Player.CompletedMissions.Add(SelectClassMission);
			var update = new game.messages.mission.RxMission_CompletedMissionsUpdate { pageIndex = 0, numPages = 1 };
			foreach (string mission in Player.CompletedMissions)
				update.completedMissions.push(mission);
			Send(update, "completedMissions=" + string.Join(",", Player.CompletedMissions) + " (the select-class mission)");
		}

		/// <summary>The player's class status (to the hero of playerIndex: the player's own, or a hero the client asks about).</summary>
		private void SendClassStatus(int playerIndex = PlayerIndex)
		{
			var status = new RxSimulation_PlayerClassStatus { playerIndex = playerIndex, currentClass = Player.PlayerClass, unlockedClassFlags = Player.UnlockedClasses };
			for (uint playerClass = 0; playerClass < Player.ClassIds.Length; playerClass++)
			{
				status.classLevels.push(playerClass == Player.PlayerClass ? (uint)Player.HeroLevel : (uint)Player.ClassProgress.GetValueOrDefault(playerClass, (Level: 1, Experience: 0)).Level);
				status.characterTypes.push(0);
				status.promotionLevels.push(playerClass == GameMessages.ClassKnight ? Player.Promotions : 0);
				status.promotionMaxLevels.push(playerClass == GameMessages.ClassKnight ? MaxPromotion : 0);
				status.activeTitles.push(Player.ActiveTitles[playerClass]);
			}
			foreach (string title in Player.Titles(0)) status.knightTitles.push(title);
			foreach (string title in Player.Titles(1)) status.archerTitles.push(title);
			foreach (string title in Player.Titles(2)) status.wizardTitles.push(title);
			Send(status, "playerIndex=" + playerIndex + " currentClass=" + Player.ClassIds[Player.PlayerClass].Substring(5).ToLowerInvariant() + " level=" + Player.HeroLevel
				+ " promotions=" + Player.Promotions + " titles=" + string.Join(",", Player.Titles(Player.PlayerClass)) + " activeTitle=" + Player.ActiveTitles[Player.PlayerClass]);
		}
	}
}
