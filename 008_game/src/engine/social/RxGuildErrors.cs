using _root;

namespace engine.social
{
	/// <summary>
	/// Why creating a guild failed: the result codes the server sends in RxGuild_CreateResponse,
	/// with the values of game.messages.guild.RxGuild_CreateResult.
	/// </summary>
	public class RxGuildErrors : _root.Object
	{
		public const uint ERR_UNSPECIFIED = (uint)game.messages.guild.RxGuild_CreateResult.FAIL_UNKOWN;
		public const uint ERR_NOT_ENOUGH_DIAMONDS = (uint)game.messages.guild.RxGuild_CreateResult.FAIL_MONEY;
		public const uint ERR_ALREADY_IN_GUILD = (uint)game.messages.guild.RxGuild_CreateResult.FAIL_OWNER;
		/// <summary>
		/// Guild creation is still locked for the player (shown as the "locked" message).
		/// </summary>
		public const uint ERR_NOT_ENOUGH_COINS = (uint)game.messages.guild.RxGuild_CreateResult.FAIL_LOCKED;
		public const uint ERR_INVALID_NAME = (uint)game.messages.guild.RxGuild_CreateResult.FAIL_NAME;
		public const uint ERR_NAME_IN_USE = (uint)game.messages.guild.RxGuild_CreateResult.FAIL_NAME_TAKEN;
		public const uint ERR_MESSAGE_OF_THE_DAY = (uint)game.messages.guild.RxGuild_CreateResult.FAIL_MOTD;
		public const uint ERR_MOTTO = (uint)game.messages.guild.RxGuild_CreateResult.FAIL_MOTTO;
		public const uint INTERNAL_ERR_NETWORK_ERROR = (uint)game.messages.guild.RxGuild_CreateResult.FAIL_CONNECTION;

		public RxGuildErrors() : base()
		{
		}
	}
}
