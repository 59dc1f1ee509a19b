/*
 * Reports guild raid energy and the time it refills, sent as an encoded date followed by an int32.
 * Every method passes its reference date to the date helpers, so the size and the bytes only agree
 * when all three calls get the same reference date.
 */
namespace game.messages.guild
{
	using RxNetMessageBase = engine.network.RxNetMessageBase;
	using ByteArray = flash.utils.ByteArray;



    public class RxGuild_RaidEnergyUpdate : RxNetMessageBase
    {
        /// <summary>
        /// NaN until it is set or read.
        /// </summary>
        public double refillAt = double.NaN;

        public int guildRaidEnergy;

        public const int messageId = 11798;

        public const bool fixedSize = false;

        public RxGuild_RaidEnergyUpdate()
        {
        }

        public override int GetBinarySize(double __referenceDate)
        {
            // The size of the encoded refillAt date, plus 4 bytes for the int32 guildRaidEnergy.
            return GetSize_RxDate(refillAt, __referenceDate) + 4;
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
            Write_RxDate(__data, refillAt, __referenceDate);
            Write_int32(__data, guildRaidEnergy);
        }

        public override void FromBinary(ByteArray __data, double __referenceDate)
        {
            refillAt = Read_RxDate(__data, __referenceDate);
            guildRaidEnergy = Read_int32(__data);
        }
    }
}
