/*
 * Sends a debug reset of raid state as fixed-size message 33180 with no body. binarySize is 0 and
 * both serialization methods do nothing.
 */
using PlayScript;
using System.Runtime.CompilerServices;
using engine.network;
using flash.utils;
namespace game.messages.guild{
	public class RxGuild_DEBUG_ResetRaidStateMessage : RxNetMessageBase
	{
		public const int messageId = 33180;
		public const int binarySize = 0;
		public const bool fixedSize = true;

		public RxGuild_DEBUG_ResetRaidStateMessage() { }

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

		/// <summary>
		/// Writes nothing, matching binarySize 0. Adding a field here means changing binarySize and
		/// fixedSize too.
		/// </summary>
		public override void ToBinary(ByteArray __data, double __referenceDate)
		{
		}

		public override void FromBinary(ByteArray __data, double __referenceDate)
		{
		}
	}
}
