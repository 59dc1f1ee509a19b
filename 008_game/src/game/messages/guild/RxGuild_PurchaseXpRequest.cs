namespace game.messages.guild
{
	using RxNetMessageBase = engine.network.RxNetMessageBase;
	using ByteArray = flash.utils.ByteArray;



	/// <summary>
	/// Buys guild experience. Sent as two fixed int32 fields.
	/// </summary>
	public class RxGuild_PurchaseXpRequest : RxNetMessageBase
	{
        public int cost;

        public int xpAmount;

        /// <summary>
        /// This message's ID.
        /// </summary>
        public const int messageId = 6409;

        /// <summary>
        /// Size of this message in bytes if it is of fixed size.
        /// </summary>
        public const int binarySize = 8;

        /// <summary>
        /// Specifies whether this message is of fixed binary size.
        /// </summary>
        public const bool fixedSize = true;

		public RxGuild_PurchaseXpRequest()
		{
		}

		/// <summary>
		/// 8 bytes: two int32 fields of 4 bytes each. Change this and binarySize together if a
		/// field is added.
		/// </summary>
		public override int GetBinarySize(double __referenceDate)
		{
			return 8;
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

        /// <summary>
        /// FromBinary must read fields in this same order, xpAmount before cost.
        /// </summary>
        public override void ToBinary(ByteArray __data, double __referenceDate)
        {
			Write_int32(__data, xpAmount);
			Write_int32(__data, cost);
		}

        public override void FromBinary(ByteArray __data, double __referenceDate)
        {
			xpAmount = Read_int32(__data);
			cost = Read_int32(__data);
		}
	}
}
