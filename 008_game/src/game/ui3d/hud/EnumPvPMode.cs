using engine.social;

namespace game.ui3d.hud
{
	/// <summary>
	/// Values of RxPartyManager.GetPvPMode as the HUD tests them: player against monsters, or the
	/// player-against-player deathmatch that shows the PvP portraits.
	/// </summary>
	public class EnumPvPMode : _root.Object
	{
		public const int PVM_PvM = RxPartyManager.PVP_MODE_NONE;
		public const int PVM_PVP = RxPartyManager.PVP_MODE_DEATHMATCH;

		public EnumPvPMode()
		{
		}
	}
}
