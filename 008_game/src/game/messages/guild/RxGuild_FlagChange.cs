/*
 * Sends guild flags as fixed-size message 28813 with a one-byte body, so binarySize is 1.
 */
using PlayScript;
using System.Runtime.CompilerServices;
using engine.network;
using flash.utils;
namespace game.messages.guild{
	public class RxGuild_FlagChange : RxNetMessageBase
	{
		public const int messageId = 28813;
		public const int binarySize = 1;
		public const bool fixedSize = true;

		public uint flags;

		public RxGuild_FlagChange() { }

		public override int GetBinarySize(double __referenceDate)
		{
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
			// flags is a uint but travels through Write_uint8 as one byte, which is why binarySize
			// is 1. Read_uint8 brings it back as a uint.
			RxNetMessageBase.Write_uint8(__data, flags);
		}

		public override void FromBinary(ByteArray __data, double __referenceDate)
		{
			flags = RxNetMessageBase.Read_uint8(__data);
		}
	}
}
