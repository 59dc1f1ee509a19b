/*
 * Sends a debug raid reward for a raid id string and a place as variable-size message 29442.
 */
using PlayScript;
using System.Runtime.CompilerServices;
using engine.network;
using flash.utils;
namespace game.messages.guild{
	public class RxGuild_DEBUG_AddRaidRewardMessage : RxNetMessageBase
	{
		public const int messageId = 29442;
		public const bool fixedSize = false;

		public string raidId;
		public int place;

		public RxGuild_DEBUG_AddRaidRewardMessage() { }

		public override int GetBinarySize(double __referenceDate)
		{
			// The size is the string's encoded size plus 4 for place, which is written as an
			// int32.
			return 0
				+ RxNetMessageBase.GetSize_String(raidId)
				+ 4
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
			// raidId goes first and place second, and FromBinary reads them in the same order.
			RxNetMessageBase.Write_String(__data, raidId);
			RxNetMessageBase.Write_int32(__data, place);
		}

		public override void FromBinary(ByteArray __data, double __referenceDate)
		{
			raidId = RxNetMessageBase.Read_String(__data);
			place = RxNetMessageBase.Read_int32(__data);
		}
	}
}
