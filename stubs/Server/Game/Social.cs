// The game-server stand-in's social side (game.messages.party): on entering a map the hero joins the map's town,
// which is the town chat room the client joins on its chat server (stubs/jabber).
using game.messages.party;

namespace Server.Game
{
	internal sealed partial class GameSession
	{
		[System.Runtime.CompilerServices.ModuleInitializer]
		internal static void RegisterSocial()
		{
			HeroEntered += session =>
			{
				if (session.Player.Map == "none")
					return;
				var joined = new RxParty_PlayerJoined { name = session.Player.Gukey, playerIndex = 0, map = session.Player.Map, partyKey = "", leader = "", townKey = "town-" + session.Player.Map };
				session.Send(joined, "name=" + joined.name + " playerIndex=0 townKey=" + joined.townKey);
			};
		}
	}
}
