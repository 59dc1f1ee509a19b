/*
 * Reports the current raid state: the embedded raid description, the start, expiry, completion and
 * next-ready dates, damage done, boss health, play eligibility with its message, and raid
 * currency. The nested raidInfo is written inline between raidCurrency and expiresAt through its
 * own ToBinary and FromBinary, and its own GetBinarySize adds its size. The four dates and the
 * nested raid all use the reference date passed to each method.
 */
namespace game.messages.guild
{
	using RxNetMessageBase = engine.network.RxNetMessageBase;
	using ByteArray = flash.utils.ByteArray;



    public class RxGuild_RaidStateMessage : RxNetMessageBase
	{
        /// <summary>
        /// Created along with the message, so the nested calls below always have an instance, and
        /// FromBinary overwrites its fields in place.
        /// </summary>
        public RxGuild_RaidData raidInfo = new RxGuild_RaidData();

        public double startedAt = double.NaN;

        public double expiresAt = double.NaN;

        public double completedAt = double.NaN;

        public double nextRaidReadyAt = double.NaN;

        /// <summary>
        /// totalDamage and totalBossHealth start as NaN and are sent as plain doubles.
        /// </summary>
        public double totalDamage = double.NaN;

        public uint playEligibility;

        public string eligibilityMsg;

        public int raidCurrency;

        /// <summary>
        /// This field is separate from raidInfo.totalBossHealth, and both are sent.
        /// </summary>
        public double totalBossHealth = double.NaN;

        public const int messageId = 55451;

        public const bool fixedSize = false;

		public RxGuild_RaidStateMessage()
		{
		}

		public override int GetBinarySize(double __referenceDate)
		{
			// Fixed part 21 = totalDamage and totalBossHealth as doubles (16) + raidCurrency as
			// int32 (4) + playEligibility as one byte (1).
			return raidInfo.GetBinarySize(__referenceDate) + GetSize_RxDate(startedAt, __referenceDate) + GetSize_RxDate(expiresAt, __referenceDate) + GetSize_RxDate(completedAt, __referenceDate) + GetSize_RxDate(nextRaidReadyAt, __referenceDate) + GetSize_String(eligibilityMsg) + 21;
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
        /// FromBinary mirrors this order exactly. Because raidInfo's bytes sit in the middle, any
        /// layout change in RxGuild_RaidData shifts every field after it.
        /// </summary>
        public override void ToBinary(ByteArray __data, double __referenceDate)
        {
			Write_RxDate(__data, completedAt, __referenceDate);
			Write_int32(__data, raidCurrency);
			raidInfo.ToBinary(__data, __referenceDate);
			Write_RxDate(__data, expiresAt, __referenceDate);
			Write_RxDate(__data, startedAt, __referenceDate);
			Write_RxDate(__data, nextRaidReadyAt, __referenceDate);
			Write_double(__data, totalDamage);
			Write_uint8(__data, playEligibility);
			Write_String(__data, eligibilityMsg);
			Write_double(__data, totalBossHealth);
		}

        public override void FromBinary(ByteArray __data, double __referenceDate)
        {
			completedAt = Read_RxDate(__data, __referenceDate);
			raidCurrency = Read_int32(__data);
			raidInfo.FromBinary(__data, __referenceDate);
			expiresAt = Read_RxDate(__data, __referenceDate);
			startedAt = Read_RxDate(__data, __referenceDate);
			nextRaidReadyAt = Read_RxDate(__data, __referenceDate);
			totalDamage = Read_double(__data);
			playEligibility = Read_uint8(__data);
			eligibilityMsg = Read_String(__data);
			totalBossHealth = Read_double(__data);
		}
	}
}
