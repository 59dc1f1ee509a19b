// Stands in for the game server's answers to the command console's debug messages (RxGameCommandConsole): the
// experience added by "addplayerexperience" goes to the player's state and back to the client in an
// RxPlayerStateMessage, as the player-state request is answered; an item granted by "inv debuggrant" or "inv fill"
// (RxInventory_DebugGrantItem) goes to the bag as Store.cs's Give gives it. The debug permissions go at login to the account
// Settings.DebugAccount names (GameServer.cs).
using game.messages.inventory;
using game.messages.simulation;

namespace Server.Game
{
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

			On<RxInventory_DebugGrantItem>((session, request) =>
				"item=" + request.item + " quantity=" + request.quantity + (session.Give(request.item, (uint)request.quantity) ? "" : " refused: the bag is full"));
		}
	}
}
