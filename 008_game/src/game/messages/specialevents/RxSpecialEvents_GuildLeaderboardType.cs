/*
 * Defines two string constants for guild leaderboard types and overrides nothing from its message
 * base class.
 */
namespace game.messages.specialevents
{
	public class RxSpecialEvents_GuildLeaderboardType : engine.network.RxNetMessageBase
	{
		public    RxSpecialEvents_GuildLeaderboardType()
		{
		}

		public const string JEWEL_CRAFTING = "jewel_crafting";
		public const string GUILD_SCORE = "guild_score";
	}
}
