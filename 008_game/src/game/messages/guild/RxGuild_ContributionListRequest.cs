/*
 * Requests the contribution list as message 30555 with an empty body. binarySize is 0, the message
 * is marked fixed-size, and ToBinary and FromBinary write and read nothing.
 */
using PlayScript;
using System.Runtime.CompilerServices;
using engine.network;
using flash.utils;
namespace game.messages.guild{
	public class RxGuild_ContributionListRequest : RxNetMessageBase
	{
		public const int messageId = 30555;
		public const int binarySize = 0;
		public const bool fixedSize = true;

		public RxGuild_ContributionListRequest() { }

		public override int GetBinarySize(double __referenceDate)
		{
			// Returns the constant 0 without looking at any field, since the message has none.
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
		}

		public override void FromBinary(ByteArray __data, double __referenceDate)
		{
		}
	}
}
