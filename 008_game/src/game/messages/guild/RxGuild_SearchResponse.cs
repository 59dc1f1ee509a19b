/*
 * Returns a page of guild leaderboard records together with a total count and an RxGuild_Search
 * query. The wire order is totalResults, then the record array, then the nested query, and
 * FromBinary reads in that same order. The size is the query's own size plus the array size plus 4
 * bytes for totalResults.
 */
namespace game.messages.guild
{
	using RxNetMessageBase = engine.network.RxNetMessageBase;
	using ByteArray = flash.utils.ByteArray;
	using _root;
	using Class = _root.Class;

	public class RxGuild_SearchResponse : RxNetMessageBase
	{
        /// <summary>
        /// Created along with the message, so FromBinary can decode into it in place.
        /// </summary>
        public RxGuild_Search query = new RxGuild_Search();

        public Vector<RxGuild_LeaderboardRecord> results = new Vector<RxGuild_LeaderboardRecord>(0);

        public int totalResults;

        public const int messageId = 63893;

        public const bool fixedSize = false;

        public RxGuild_SearchResponse()
        {
        }

		public override int GetBinarySize(double __referenceDate)
		{
			// The 4 bytes are totalResults. The query and the array sizes come from their own
			// helpers, using the same reference date.
			return query.GetBinarySize(__referenceDate) + GetSize_object_array(results, typeof(RxGuild_LeaderboardRecord), __referenceDate) + 4;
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
			Write_int32(__data, totalResults);
			Write_object_array(__data, results, typeof(RxGuild_LeaderboardRecord), __referenceDate);
			// The nested query is written last, so its bytes follow the whole record array.
			query.ToBinary(__data, __referenceDate);
		}

        public override void FromBinary(ByteArray __data, double __referenceDate)
        {
			totalResults = Read_int32(__data);
			Read_object_array(__data, results, typeof(RxGuild_LeaderboardRecord), __referenceDate);
			query.FromBinary(__data, __referenceDate);
		}
	}
}
