/*
 * Message carrying a daily login bonus record: a reward set id, a calendar id, a collected count,
 * the last collection and login days, and an expiration time. Its size is the string plus the date
 * encoding plus 16 bytes for the four int32 fields.
 */
using PlayScript;

namespace game.messages.dailyloginbonus
{
	public class RxDailyLoginBonus_RecordStateMessage : engine.network.RxNetMessageBase
	{
		public string rewardSetId;

		public int calendarId;

		public int numCollected;

		public int lastCollectionDay;

		/// <summary>
		/// Stays NaN until assigned or read by FromBinary.
		/// </summary>
		public double expirationTime = double.NaN;

		public int lastLoginDay;

		public const int messageId = 16996;

		public const bool fixedSize = false;

		public RxDailyLoginBonus_RecordStateMessage()
		{
		}

		public override int GetBinarySize(double __referenceDate)
		{
			// GetSize_RxDate takes __referenceDate, as do Write_RxDate and Read_RxDate, so pass
			// the same reference date to GetBinarySize and ToBinary.
			return engine.network.RxNetMessageBase.GetSize_String(this.rewardSetId) + engine.network.RxNetMessageBase.GetSize_RxDate(this.expirationTime, __referenceDate) + 16;
		}

		public override int GetId()
		{
			return RxDailyLoginBonus_RecordStateMessage.messageId;
		}

		public override bool IsFixedSize()
		{
			return RxDailyLoginBonus_RecordStateMessage.fixedSize;
		}

		public override bool IsCompressed()
		{
			return false;
		}

		public override void ToBinary(flash.utils.ByteArray __data, double __referenceDate)
		{
			// Order is last collection day, expiration time, last login day, calendar id, reward
			// set id, then collected count; FromBinary reads the same sequence.
			engine.network.RxNetMessageBase.Write_int32(__data, this.lastCollectionDay);
			engine.network.RxNetMessageBase.Write_RxDate(__data, this.expirationTime, __referenceDate);
			engine.network.RxNetMessageBase.Write_int32(__data, this.lastLoginDay);
			engine.network.RxNetMessageBase.Write_int32(__data, this.calendarId);
			engine.network.RxNetMessageBase.Write_String(__data, this.rewardSetId);
			engine.network.RxNetMessageBase.Write_int32(__data, this.numCollected);
		}

		public override void FromBinary(flash.utils.ByteArray __data, double __referenceDate)
		{
			this.lastCollectionDay = engine.network.RxNetMessageBase.Read_int32(__data);
			this.expirationTime = engine.network.RxNetMessageBase.Read_RxDate(__data, __referenceDate);
			this.lastLoginDay = engine.network.RxNetMessageBase.Read_int32(__data);
			this.calendarId = engine.network.RxNetMessageBase.Read_int32(__data);
			this.rewardSetId = engine.network.RxNetMessageBase.Read_String(__data);
			this.numCollected = engine.network.RxNetMessageBase.Read_int32(__data);
		}
	}
}
