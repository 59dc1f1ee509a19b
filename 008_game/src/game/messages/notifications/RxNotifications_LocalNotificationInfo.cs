/*
 * Describes one local notification entry: a recurrence byte, a CSV row byte, a list of key/value
 * parameters and a fire date. It has no id or fixed-size overrides. It appears as an element of
 * the notifications list in RxNotifications_LocalNotificationUpdate, which sizes, writes and reads
 * it through the object-array helpers.
 */
using engine.network;
using flash.utils;
using _root;

namespace game.messages.notifications
{
	public class RxNotifications_LocalNotificationInfo : RxNetMessageBase
	{
		public double fireDateInMs = double.NaN;
		/// <summary>
		/// FromBinary reads into this same vector instance rather than assigning a new one.
		/// </summary>
		public Vector<RxNotifications_LocalNotificationParam> @params = new Vector<RxNotifications_LocalNotificationParam>(0u);
		public uint csvRow;
		public uint recurrence;
		public const bool fixedSize = false;

		public RxNotifications_LocalNotificationInfo()
		{
		}

		public override int GetBinarySize(double __referenceDate)
		{
			// The 2 covers the recurrence and csvRow bytes; the params array and the date add
			// their own variable sizes.
			return 2 + GetSize_RxDate(this.fireDateInMs, __referenceDate) + GetSize_object_array(this.@params, typeof(RxNotifications_LocalNotificationParam), __referenceDate);
		}

		public override void ToBinary(ByteArray __data, double __referenceDate)
		{
			// Wire order is recurrence, csvRow, params, then the date; FromBinary follows it.
			Write_uint8(__data, this.recurrence);
			Write_uint8(__data, this.csvRow);
			Write_object_array(__data, this.@params, typeof(RxNotifications_LocalNotificationParam), __referenceDate);
			Write_RxDate(__data, this.fireDateInMs, __referenceDate);
		}

		public override void FromBinary(ByteArray __data, double __referenceDate)
		{
			this.recurrence = Read_uint8(__data);
			this.csvRow = Read_uint8(__data);
			Read_object_array(__data, this.@params, typeof(RxNotifications_LocalNotificationParam), __referenceDate);
			this.fireDateInMs = Read_RxDate(__data, __referenceDate);
		}
	}
}
