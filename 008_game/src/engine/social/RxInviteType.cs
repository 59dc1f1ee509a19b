/*
 * Integer codes for the invite kinds: friend, guild-to-player and player-to-guild.
 */
using _global = PlayScript;
using _root;
namespace engine.social{
	public class RxInviteType:_root.Object {
		public const int FRIEND = 0;

		public const int GUILD_TO_PLAYER = 1;

		public const int PLAYER_TO_GUILD = 2;
	}
}
