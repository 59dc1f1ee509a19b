/*
 * Sends a single unsigned action code as message 60268. The code uses the variable-length uint
 * helpers, so its size comes from GetSize_uintv for the value rather than from a fixed count.
 */
using PlayScript;
using System.Runtime.CompilerServices;
using engine.network;
using flash.utils;
namespace game.messages.guild{
	public class RxGuild_Action : RxNetMessageBase
	{
		public const int messageId = 60268;
		public const bool fixedSize = false;

		public uint action;

		public RxGuild_Action() { }

		public override int GetBinarySize(double __referenceDate)
		{
			return 0
				+ RxNetMessageBase.GetSize_uintv(action)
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
			// Write_uintv and Read_uintv must stay paired so the reader consumes exactly the bytes
			// the writer produced.
			RxNetMessageBase.Write_uintv(__data, action);
		}

		public override void FromBinary(ByteArray __data, double __referenceDate)
		{
			action = RxNetMessageBase.Read_uintv(__data);
		}
	}
}
