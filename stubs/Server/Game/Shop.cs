// Stands in for the game server: the mission state the shop's, the daily log-in bonus's and the apprentice's unlocks read.
// The client opens the shop (the daily log-in bonus, the apprentice) from the HUD only once the mission its client variable
// shopButtonUnlockMission (dailyLoginButtonUnlockMission, apprenticeButtonUnlockMission) names (clientvars.xml, the same
// file the client reads) is in the player's completed missions (RxMissionManager.IsShopUnlocked, IsDailyLoginBonusUnlocked,
// IsApprenticeUnlocked; the pet summon button's petSummonButtonUnlockMission_new, IsPetSummonButtonUnlocked), the forge's
// fusion and evolution once tut_item_enchanting is (RxForgeModeSelectView); the player of this stand-in has completed them,
// and the server says so when the hero enters a map (RxMission_CompletedMissionsUpdate, one page, with the player's other completed missions).
using System.Linq;
using System.Xml.Linq;
using game.messages.mission;

namespace Server.Game
{
	internal sealed partial class GameSession
	{
		[System.Runtime.CompilerServices.ModuleInitializer]
		internal static void RegisterShop()
		{
			HeroEntered += session =>
			{
				string[] missions = XDocument.Load(System.IO.Path.Combine(Tables.Folder, "clientvars.xml")).Root.Elements("var")
					.Select(v => (string)(v.Attribute("shopButtonUnlockMission") ?? v.Attribute("dailyLoginButtonUnlockMission") ?? v.Attribute("apprenticeButtonUnlockMission") ?? v.Attribute("petSummonButtonUnlockMission_new")))
					.Where(a => a != null).Append("tut_item_enchanting").ToArray();
				if (missions.Length == 0)
					return;
				// One list carries them with the missions the player completed (Quests.cs sends the same list): a page 0 replaces
				// the client's whole list.
				foreach (string mission in missions.Where(m => !session.Player.CompletedMissions.Contains(m)))
					session.Player.CompletedMissions.Add(mission);
				var update = new RxMission_CompletedMissionsUpdate { pageIndex = 0, numPages = 1 };
				foreach (string mission in session.Player.CompletedMissions)
					update.completedMissions.push(mission);
				session.Send(update, "completedMissions=" + string.Join(",", session.Player.CompletedMissions) + " (with the shop's and the daily log-in bonus's unlocks)");
			};
		}
	}
}
