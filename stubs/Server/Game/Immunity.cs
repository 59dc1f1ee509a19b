// Stands in for the game server's player immunity (RxSimulation_PlayerImmunityRequest: the client asks for it while a
// panel stands over the fight, the end of level's score panel, a failed level's dialog, a conversation outside the town,
// and lets it go when the panel leaves): while immune the hero takes no strike (Combat.cs's StrikeBack).
using game.messages.simulation;

namespace Server.Game
{
	public sealed partial class Player
	{
		/// <summary>Whether the client asked for the hero's immunity.</summary>
		public bool Immune;
	}

	internal sealed partial class GameSession
	{
		[System.Runtime.CompilerServices.ModuleInitializer]
		internal static void RegisterImmunity()
		{
			On<RxSimulation_PlayerImmunityRequest>((session, request) =>
			{
				session.Player.Immune = (request.flags & 1u) != 0;
				return "immune=" + session.Player.Immune;
			});
		}
	}
}
