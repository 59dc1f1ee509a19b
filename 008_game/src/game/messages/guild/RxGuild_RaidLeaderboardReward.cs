/*
 * Declares a message type with only an empty constructor and no fields.
 */
namespace game.messages.guild
{
	using RxNetMessageBase = engine.network.RxNetMessageBase;
	using ByteArray = flash.utils.ByteArray;



	public class RxGuild_RaidLeaderboardReward : RxNetMessageBase
	{
		public RxGuild_RaidLeaderboardReward()
		{
		}
	}
}
