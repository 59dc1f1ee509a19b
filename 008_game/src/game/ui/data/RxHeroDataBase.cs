using game.messages.platform;

namespace game.ui.data
{
	/// <summary>
	/// Hero class numbers, as the player class constants the server uses.
	/// </summary>
	public class RxHeroDataBase : _root.Object
	{
		public const uint CLS_KNIGHT = RxPlatform_PlayerClassConstants.PLAYER_CLASS_KNIGHT;
		public const uint CLS_ARCHER = RxPlatform_PlayerClassConstants.PLAYER_CLASS_ARCHER;
		public const uint CLS_WIZARD = RxPlatform_PlayerClassConstants.PLAYER_CLASS_WIZARD;

		public RxHeroDataBase()
		{
		}
	}
}
