/*
 * Returns the result of a guild creation as message 23733, holding one unsigned code sent with the
 * variable-length uint helpers.
 */
using PlayScript;
using System.Runtime.CompilerServices;
using engine.network;
using flash.utils;
namespace game.messages.guild{
	public class RxGuild_CreateResponse : RxNetMessageBase
	{
		public const int messageId = 23733;
		public const bool fixedSize = false;

		/// <summary>
		/// Any uint is accepted here; nothing in this class checks its range.
		/// </summary>
		public uint result;

		public RxGuild_CreateResponse() { }

		public override int GetBinarySize(double __referenceDate)
		{
			return 0
				+ RxNetMessageBase.GetSize_uintv(result)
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
			RxNetMessageBase.Write_uintv(__data, result);
		}

		public override void FromBinary(ByteArray __data, double __referenceDate)
		{
			result = RxNetMessageBase.Read_uintv(__data);
		}
	}
}
