namespace game.messages.guild
{
	using RxNetMessageBase = engine.network.RxNetMessageBase;
	using ByteArray = flash.utils.ByteArray;



	/// <summary>
	/// Client sends this to request an invite to a guild. </summary>
	public class RxGuild_RequestInvite : RxNetMessageBase
	{
        /// <summary>
        /// uint marked variable length.
        /// The origin of the request.
        /// </summary>
		public uint origin;

		/// <summary>
		/// Written as a gukey, which the size calculation counts as a fixed 16 bytes.
		/// </summary>
		public string guild;

        /// <summary>
        /// This message's ID.
        /// </summary>
		public const int messageId = 34590;

        /// <summary>
        /// Specifies whether this message is of fixed binary size.
        /// </summary>
		public const bool fixedSize = false;

		public RxGuild_RequestInvite()
		{
		}

		/// <summary>
		/// The 16 bytes are the guild gukey. Only origin varies in size.
		/// </summary>
		public override int GetBinarySize(double __referenceDate)
		{
			return GetSize_uintv(origin) + 16;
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

        /// <summary>
        /// The gukey comes first and origin second. FromBinary reads them in the same order.
        /// </summary>
        public override void ToBinary(ByteArray __data, double __referenceDate)
        {
            Write_RxGukey(__data, this.guild);
			Write_uintv(__data, origin);
		}

        public override void FromBinary(ByteArray __data, double __referenceDate)
        {
            this.guild = Read_RxGukey(__data);
			origin = Read_uintv(__data);
		}
	}
}
