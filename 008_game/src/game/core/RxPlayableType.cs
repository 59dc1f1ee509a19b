using game.messages.platform;

namespace game.core
{
	/// <summary>
	/// Playable hero types, numbered as the player class constants the server uses.
	/// </summary>
	public class RxPlayableType : _root.Object
	{
		public const int kArcher = (int)RxPlatform_PlayerClassConstants.PLAYER_CLASS_ARCHER;

		public RxPlayableType()
		{
		}
	}
}
