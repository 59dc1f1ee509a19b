/*
 * Requests a contribution for one offer, sending offerId as the only field of variable-size
 * message 21497. Both directions use the string helpers of RxNetMessageBase.
 */
using PlayScript;
using System.Runtime.CompilerServices;
using engine.network;
using flash.utils;
namespace game.messages.guild{
	public class RxGuild_ContributionRequest : RxNetMessageBase
	{
		public const int messageId = 21497;
		public const bool fixedSize = false;

		public string offerId;

		public RxGuild_ContributionRequest() { }

		/// <summary>
		/// The size is the encoded string size alone, so it grows with the length of offerId.
		/// </summary>
		public override int GetBinarySize(double __referenceDate)
		{
			return 0
				+ RxNetMessageBase.GetSize_String(offerId)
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
			RxNetMessageBase.Write_String(__data, offerId);
		}

		public override void FromBinary(ByteArray __data, double __referenceDate)
		{
			offerId = RxNetMessageBase.Read_String(__data);
		}
	}
}
