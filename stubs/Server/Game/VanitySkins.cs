// Stands in for the game server's vanity skins (game.vanityskin): a skin is an item of item.csv named
// special_unlockVanitySkin_..., sold in the shop's vanity aisle (Store.cs). Its purchase unlocks it for the player, and the
// hero wears the skin bought; the swap request (RxSimulation_PlayerVanitySkinOperationRequest operation 0) wears an
// unlocked skin, or none for "". The player's skin status (RxSimulation_PlayerVanitySkinStatus: the unlocked skins and the
// one worn) is sent when the hero enters a map and after each change.
using System.Collections.Generic;
using game.messages.simulation;

namespace Server.Game
{
	public sealed partial class Player
	{
		public readonly List<string> UnlockedVanitySkins = new List<string>();
		/// <summary>The skin the hero wears, or "".</summary>
		public string VanitySkin = "";
	}

	internal sealed partial class GameSession
	{
		[System.Runtime.CompilerServices.ModuleInitializer]
		internal static void RegisterVanitySkins()
		{
			HeroEntered += session => session.SendVanitySkinStatus();

			On<RxSimulation_PlayerVanitySkinOperationRequest>((session, request) =>
			{
				string skin = request.vanitySkinName ?? "";
				bool worn = request.operation == RxSimulation_PlayerVanitySkinOperationRequest.OPERATION_SWITCH_TO_SKIN
					&& (skin == "" || session.Player.UnlockedVanitySkins.Contains(skin));
				if (worn)
					session.Player.VanitySkin = skin;
				session.SendVanitySkinStatus();
				return "operation=" + request.operation + " vanitySkinName=" + skin + (worn ? " worn" : " refused");
			});
		}

		/// <summary>A skin bought: unlocked, and the hero wears it.</summary>
		private void UnlockVanitySkin(string skin)
		{
			if (!Player.UnlockedVanitySkins.Contains(skin))
				Player.UnlockedVanitySkins.Add(skin);
			Player.VanitySkin = skin;
			SendVanitySkinStatus();
		}

		private void SendVanitySkinStatus()
		{
			var status = new RxSimulation_PlayerVanitySkinStatus { playerIndex = 0, currentVanitySkinName = Player.VanitySkin };
			foreach (string skin in Player.UnlockedVanitySkins)
				status.unlockedVanitySkinNames.push(skin);
			Send(status, "playerIndex=0 unlocked=" + string.Join(",", Player.UnlockedVanitySkins) + " current=" + Player.VanitySkin);
		}
	}
}
