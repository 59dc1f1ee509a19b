using game.messages.platform;

namespace game.inventory
{
	/// <summary>
	/// Item class restrictions, numbered as the player classes. NO_CLASS shares the value of an
	/// invalid player class, so an item of no class matches no hero.
	/// </summary>
	public class RxClass : _root.Object
	{
		public const uint WARRIOR = RxPlatform_PlayerClassConstants.PLAYER_CLASS_KNIGHT;
		public const uint RANGER = RxPlatform_PlayerClassConstants.PLAYER_CLASS_ARCHER;
		public const uint MAGE = RxPlatform_PlayerClassConstants.PLAYER_CLASS_WIZARD;
		public const uint NO_CLASS = RxPlatform_PlayerClassConstants.PLAYER_CLASS_INVALID;

		public RxClass()
		{
		}
	}
}
