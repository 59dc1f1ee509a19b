/*
 * Re-exports the server's player class numbers from RxPlatform_PlayerClassConstants as uint
 * constants with shorter names.
 */
using game.messages.platform;

namespace game.asset
{
	/// <summary>
	/// Player class numbers shared with the server (RxPlatform_PlayerClassConstants).
	/// </summary>
	public class RxGlobalConsts : _root.Object
	{
		/// <summary>
		/// These are consts, so their values are fixed at compile time; code using them needs a
		/// rebuild if the message numbers change.
		/// </summary>
		public const uint KNIGHT_CLASS = RxPlatform_PlayerClassConstants.PLAYER_CLASS_KNIGHT;
		public const uint ARCHER_CLASS = RxPlatform_PlayerClassConstants.PLAYER_CLASS_ARCHER;
		public const uint WIZARD_CLASS = RxPlatform_PlayerClassConstants.PLAYER_CLASS_WIZARD;
		public const uint PLAYER_CLASS_INVALID = RxPlatform_PlayerClassConstants.PLAYER_CLASS_INVALID;

		public RxGlobalConsts()
		{
		}
	}
}
