namespace game.messages.guild
{
	using RxNetMessageBase = engine.network.RxNetMessageBase;



	/// <summary>
	/// Request to enter a raid </summary>
	public class RxGuild_PlayRaidRequest : RxNetMessageBase
	{

        /// <summary>
        /// This message's ID.
        /// </summary>
        public const int messageId = 17865;

        /// <summary>
        /// Size of this message in bytes if it is of fixed size.
        /// </summary>
        public const int binarySize = 0;

        /// <summary>
        /// Specifies whether this message is of fixed binary size.
        /// </summary>
        public const bool fixedSize = true;

		/// <summary>
		/// Carries no fields, so the message ID alone identifies the request to enter a raid.
		/// </summary>
		public RxGuild_PlayRaidRequest()
		{
		}

		/// <summary>
		/// Always zero bytes. This must match the empty ToBinary and FromBinary bodies and the
		/// binarySize constant.
		/// </summary>
		public override int GetBinarySize(double __referenceDate)
		{
			return 0;
		}

		public override int GetId()
		{
			return messageId;
		}

		public override bool IsFixedSize()
		{
			return true;
		}

		public override bool IsCompressed()
		{
			return false;
		}

        public override void ToBinary(flash.utils.ByteArray __data, double __referenceDate)
        {
        	}

        public override void FromBinary(flash.utils.ByteArray __data, double __referenceDate)
        {
        	}
	}
}
