namespace game.ui3d.guilds.controls
{
	/// <summary>
	/// Guild member grades; the values are the server's RxGuild_Grade (the leader is its OWNER).
	/// </summary>
	public enum RxGuildGrade
	{
		MEMBER = game.messages.guild.RxGuild_Grade.MEMBER,
		OFFICER = game.messages.guild.RxGuild_Grade.OFFICER,
		LEADER = game.messages.guild.RxGuild_Grade.OWNER
	}
}
