/*
 * Carries a single unsigned response code, encoded as a variable-length integer. Size, writing and
 * reading all go through the uintv helpers, so the message length changes with the value.
 */
namespace game.messages.guild
{
	using RxNetMessageBase = engine.network.RxNetMessageBase;
	using ByteArray = flash.utils.ByteArray;



	public class RxGuild_PurchaseXpResponse : RxNetMessageBase
	{

        public const int messageId = 60680;

        public const bool fixedSize = false;

        public uint response;

		public RxGuild_PurchaseXpResponse()
		{
		}

		public override int GetBinarySize(double __referenceDate)
		{
			// The size follows the value because the uintv encoding has variable length, which is
			// why IsFixedSize returns false.
			return GetSize_uintv(response);
		}

		public override int GetId()
		{
			return messageId;
		}

		public override bool IsFixedSize()
		{
			return false;
		}

		public override bool IsCompressed()
		{
			return false;
		}

        public override void ToBinary(ByteArray __data, double __referenceDate)
        {
			Write_uintv(__data, response);
		}

        public override void FromBinary(ByteArray __data, double __referenceDate)
        {
			response = Read_uintv(__data);
		}
	}
}
