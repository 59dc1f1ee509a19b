namespace game.messages.guild
{
	/// <summary>
	/// Guild membership limits. GUILD_MEMBER_CAPACITY_CURRENT_MAX is the largest member capacity a
	/// guild can have now; it is the capacity a guild is given before the server reports its own,
	/// and a reported capacity above it is logged as invalid.
	/// </summary>
	public class RxGuildMemberManager : _root.Object
	{
		public const uint GUILD_MEMBER_CAPACITY_CURRENT_MAX = 50;

		public RxGuildMemberManager()
		{
		}
	}
}
