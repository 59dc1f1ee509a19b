namespace game.messages.guild
{
	using RxNetMessageBase = engine.network.RxNetMessageBase;
	using ByteArray = flash.utils.ByteArray;
	using _root;



	/// <summary>
	/// The response after the server send a recommendation response. </summary>
	public class RxGuild_RecommendationResponse : RxNetMessageBase
	{

        /// <summary>
        /// This message's ID.
        /// </summary>
		public const int messageId = 57811;

        /// <summary>
        /// Specifies whether this message is of fixed binary size.
        /// </summary>
		public const bool fixedSize = false;

        /// <summary>
        /// Names of recommended guilds, sent as a string array. Created empty so that decoding can
        /// fill it.
        /// </summary>
        public Vector<string> results = new Vector<string>(0);

		public RxGuild_RecommendationResponse()
		{
		}

		/// <summary>
		/// Size covers the array encoding of every string in results.
		/// </summary>
		public override int GetBinarySize(double __referenceDate)
		{
			return GetSize_String_array(results);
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
			Write_String_array(__data, results);
		}

        public override void FromBinary(ByteArray __data, double __referenceDate)
        {
			// Fills the existing vector, so results must be non-null before decoding.
			Read_String_array(__data, results);
		}
	}
}
