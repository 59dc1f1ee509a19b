/*
 * Asks to collect a raid reward identified by a leaderboard id string, sent as variable-size
 * message 9650. Its size is just that string's encoded size.
 */
using PlayScript;
using System.Runtime.CompilerServices;
using engine.network;
using flash.utils;
namespace game.messages.guild{
	public class RxGuild_CollectRaidRewardRequest : RxNetMessageBase
	{
		public const int messageId = 9650;
		public const bool fixedSize = false;

		public string raidLeaderboardId;

		public RxGuild_CollectRaidRewardRequest() { }

		public override int GetBinarySize(double __referenceDate)
		{
			return 0
				+ RxNetMessageBase.GetSize_String(raidLeaderboardId)
				;
		}

		public override int GetId()
		{
			return (int)messageId;
		}

		public override bool IsFixedSize()
		{
			return (bool)fixedSize;
		}

		public override bool IsCompressed()
		{
			return false;
		}

		public override void ToBinary(ByteArray __data, double __referenceDate)
		{
			// This is the only field, so ToBinary and FromBinary agree on order by default. Adding
			// a field means updating GetBinarySize, ToBinary and FromBinary together.
			RxNetMessageBase.Write_String(__data, raidLeaderboardId);
		}

		public override void FromBinary(ByteArray __data, double __referenceDate)
		{
			raidLeaderboardId = RxNetMessageBase.Read_String(__data);
		}
	}
}
