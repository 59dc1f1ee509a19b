/*
 * Sends a debug raid damage amount as fixed-size message 45735. Its body is exactly one signed
 * int32, matching binarySize 4, so negative amounts are also encodable.
 */
using PlayScript;
using System.Runtime.CompilerServices;
using engine.network;
using flash.utils;
namespace game.messages.guild{
	public class RxGuild_DEBUG_AddRaidDamageMessage : RxNetMessageBase
	{
		public const int messageId = 45735;
		public const int binarySize = 4;
		public const bool fixedSize = true;

		public int amount;

		public RxGuild_DEBUG_AddRaidDamageMessage() { }

		public override int GetBinarySize(double __referenceDate)
		{
			// Returns the constant rather than measuring. That holds only while ToBinary writes
			// the single 4-byte int32.
			return binarySize;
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
			RxNetMessageBase.Write_int32(__data, amount);
		}

		public override void FromBinary(ByteArray __data, double __referenceDate)
		{
			amount = RxNetMessageBase.Read_int32(__data);
		}
	}
}
