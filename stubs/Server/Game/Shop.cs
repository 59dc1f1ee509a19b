// Stands in for the game server: the mission state the shop's unlock reads. The client opens the shop from the HUD only
// once the mission its client variable shopButtonUnlockMission names (clientvars.xml, the same file the client reads)
// is in the player's completed missions (RxMissionManager.IsShopUnlocked); the player of this stand-in has completed
// it, and the server says so when the hero enters a map (RxMission_CompletedMissionsUpdate, one page).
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
				string mission = (string)XDocument.Load(System.IO.Path.Combine(Tables.Folder, "clientvars.xml")).Root.Elements("var")
					.Select(v => v.Attribute("shopButtonUnlockMission")).FirstOrDefault(a => a != null);
				if (mission == null)
					return;
				var update = new RxMission_CompletedMissionsUpdate { pageIndex = 0, numPages = 1 };
				update.completedMissions.push(mission);
				session.Send(update, "completedMissions=" + mission + " (the shop's unlock)");
			};
		}
	}
}
