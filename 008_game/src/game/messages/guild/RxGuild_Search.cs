/*
 * Describes a guild leaderboard search: search type, guild key, offset, leaderboard id, page size
 * and leaderboard entity type. The size is the two variable-length uints and the leaderboard id
 * string plus 21 fixed bytes. ToBinary and FromBinary share one field order.
 * RxGuild_SearchResponse embeds one of these as its query field.
 */
namespace game.messages.guild
{
	using RxNetMessageBase = engine.network.RxNetMessageBase;
	using ByteArray = flash.utils.ByteArray;



	public class RxGuild_Search : RxNetMessageBase
	{
        /// <summary>
        /// Sent as a single byte, so only 1 byte is counted for it in the size.
        /// </summary>
        public uint pageSize;

        public int offset;

        /// <summary>
        /// Sent with the RxGukey helpers rather than as a string, and counted as 16 fixed bytes.
        /// </summary>
        public string searchGuildGukey;

        /// <summary>
        /// uint marked variable length.
        /// </summary>
		public uint type;

		/// <summary>
		/// The only string in this message, so the only field whose size depends on its text.
		/// </summary>
		public string searchLeaderboardId;

        /// <summary>
        /// uint marked variable length.
        /// </summary>
		public uint searchLeaderboardEntityType;

        /// <summary>
        /// This message's ID.
        /// </summary>
		public const int messageId = 62847;

        /// <summary>
        /// Specifies whether this message is of fixed binary size.
        /// </summary>
		public const bool fixedSize = false;

		public RxGuild_Search()
		{
		}

		public override int GetBinarySize(double __referenceDate)
		{
			// 21 = 16 for the guild key + 4 for offset + 1 for pageSize.
			return GetSize_uintv(type) + GetSize_String(searchLeaderboardId) + GetSize_uintv(searchLeaderboardEntityType) + 21;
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
			// FromBinary reads these six fields in this exact order.
			Write_uintv(__data, type);
			Write_RxGukey(__data, searchGuildGukey);
			Write_int32(__data, offset);
			Write_String(__data, searchLeaderboardId);
			Write_uint8(__data, pageSize);
			Write_uintv(__data, searchLeaderboardEntityType);
		}

        public override void FromBinary(ByteArray __data, double __referenceDate)
        {
			type = Read_uintv(__data);
			searchGuildGukey = Read_RxGukey(__data);
			offset = Read_int32(__data);
			searchLeaderboardId = Read_String(__data);
			pageSize = Read_uint8(__data);
			searchLeaderboardEntityType = Read_uintv(__data);
		}
	}
}
