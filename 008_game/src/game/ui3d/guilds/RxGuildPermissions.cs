namespace game.ui3d.guilds
{
	/// <summary>
	/// Guild invite permissions as the guild panels use them; the values are the server's
	/// RxGuild_InvitePermissions (PUBLIC, REQUEST_ONLY, PRIVATE).
	/// </summary>
	public enum RxGuildPermissions
	{
		OPEN = game.messages.guild.RxGuild_InvitePermissions.PUBLIC,
		REQUEST = game.messages.guild.RxGuild_InvitePermissions.REQUEST_ONLY,
		CLOSED = game.messages.guild.RxGuild_InvitePermissions.PRIVATE
	}
}
