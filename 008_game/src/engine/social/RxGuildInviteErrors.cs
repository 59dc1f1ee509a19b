using _root;

namespace engine.social
{
	/// <summary>
	/// Why a guild invite or join failed: the error codes the server sends in RxGuild_InviteError,
	/// with the values of game.messages.guild.RxGuild_InviteErrorType.
	/// </summary>
	public class RxGuildInviteErrors : _root.Object
	{
		/// <summary>
		/// The player asking to join is already in a guild.
		/// </summary>
		public const int ERR_PLAYER_ALREADY_IN_GUILD = game.messages.guild.RxGuild_InviteErrorType.NO_JOIN_IN_GUILD;
		/// <summary>
		/// The inviting guild is full.
		/// </summary>
		public const int ERR_INVITE_UNAUTHORIZED = game.messages.guild.RxGuild_InviteErrorType.NO_JOIN_FULL;
		public const int ERR_GUILD_NOT_OPEN_FOR_INVITE = game.messages.guild.RxGuild_InviteErrorType.NO_JOIN_OTHER;
		public const int ERR_INVITE_NOT_GUILD_MEMBER = game.messages.guild.RxGuild_InviteErrorType.NO_INVITE_GUILDLESS;
		public const int ERR_INVITE_CLOSED = game.messages.guild.RxGuild_InviteErrorType.NO_INVITE_CLOSED;
		public const int ERR_GUILD_FULL = game.messages.guild.RxGuild_InviteErrorType.NO_INVITE_FULL;
		public const int ERR_JOIN_INVITE_REQUIRED = game.messages.guild.RxGuild_InviteErrorType.NO_INVITE_NEEDED;
		/// <summary>
		/// The invited player is already in a guild.
		/// </summary>
		public const int ERR_ALREADY_IN_GUILD = game.messages.guild.RxGuild_InviteErrorType.NO_INVITE_IN_GUILD;
		public const int ERR_INVITE_NO_PLAYER_DATA = game.messages.guild.RxGuild_InviteErrorType.NO_INVITE_PLAYERLESS;
		public const int ERR_INVITE_UNSPECIFIED = game.messages.guild.RxGuild_InviteErrorType.NO_INVITE_OTHER;
		public const int ERR_INVITE_RESPONSE_FAILED = game.messages.guild.RxGuild_InviteErrorType.SOME_INVITES_FAILED;
		public const int ERR_NOT_ALLOWED = game.messages.guild.RxGuild_InviteErrorType.NOT_ALLOWED;
		public const int ERR_INVITE_BAD_REQUEST = game.messages.guild.RxGuild_InviteErrorType.BAD_REQUEST;

		public RxGuildInviteErrors() : base()
		{
		}
	}
}
