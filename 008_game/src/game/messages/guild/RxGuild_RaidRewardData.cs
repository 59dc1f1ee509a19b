/*
 * Describes one raid leaderboard reward: raid and leaderboard ids, image path, title id, a rewards
 * string, an expiry date and a placement. Its size is the five strings and the date plus 4 bytes
 * for the int32 place. ToBinary and FromBinary share one order that starts with raidTitleId and
 * ends with place. The raid rewards list message uses it as its element type.
 */
namespace game.messages.guild
{
	using RxNetMessageBase = engine.network.RxNetMessageBase;
	using ByteArray = flash.utils.ByteArray;



	public class RxGuild_RaidRewardData : RxNetMessageBase
	{
        /// <summary>
        /// The string fields in this class start null, not empty.
        /// </summary>
        public string raidId;

        public string leaderboardId;

        /// <summary>
        /// NaN until it is set or read.
        /// </summary>
        public double expiresAt = double.NaN;

        public int place;

        public string raidImagePath;

        public string raidTitleId;

        public string rewards;

        public const int messageId = 15823;

        public const bool fixedSize = false;

        public RxGuild_RaidRewardData()
        {
        }

        public override int GetBinarySize(double __referenceDate)
        {
            // place is the only fixed-size field, at 4 bytes. The size of the date depends on the
            // reference date as well as on expiresAt.
            return GetSize_String(raidId) + GetSize_String(leaderboardId) + GetSize_RxDate(expiresAt, __referenceDate) + GetSize_String(raidImagePath) + GetSize_String(raidTitleId) + GetSize_String(rewards) + 4;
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
        /// FromBinary reads in this exact order. Changing one method without the other misaligns
        /// every field after the change.
        /// </summary>
        public override void ToBinary(ByteArray __data, double __referenceDate)
        {
            Write_String(__data, raidTitleId);
            Write_String(__data, rewards);
            Write_String(__data, raidId);
            Write_RxDate(__data, expiresAt, __referenceDate);
            Write_String(__data, raidImagePath);
            Write_String(__data, leaderboardId);
            Write_int32(__data, place);
        }

        public override void FromBinary(ByteArray __data, double __referenceDate)
        {
            raidTitleId = Read_String(__data);
            rewards = Read_String(__data);
            raidId = Read_String(__data);
            expiresAt = Read_RxDate(__data, __referenceDate);
            raidImagePath = Read_String(__data);
            leaderboardId = Read_String(__data);
            place = Read_int32(__data);
        }
    }
}
