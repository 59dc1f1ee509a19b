namespace game.messages.guild
{
	using RxNetMessageBase = engine.network.RxNetMessageBase;
	using ByteArray = flash.utils.ByteArray;



	/// <summary>
	/// Request the guild's raid rewards </summary>
	public class RxGuild_RaidRewardsRequest : RxNetMessageBase
	{

        /// <summary>
        /// This message's ID.
        /// </summary>
		public const int messageId = 41269;

        /// <summary>
        /// Size of this message in bytes if it is of fixed size.
        /// </summary>
		public const int binarySize = 0;

        /// <summary>
        /// Specifies whether this message is of fixed binary size.
        /// </summary>
		public const bool fixedSize = true;

		/// <summary>
		/// Carries no fields; the message ID alone asks for the raid rewards.
		/// </summary>
		public RxGuild_RaidRewardsRequest()
		{
		}

		/// <summary>
		/// Always zero bytes. This must match the empty ToBinary and FromBinary bodies and
		/// binarySize.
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

        public override void ToBinary(ByteArray __data, double __referenceDate)
        {
		}

        public override void FromBinary(ByteArray __data, double __referenceDate)
        {
		}
	}
}
