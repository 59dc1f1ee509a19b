/*
 * Message 29190, carrying a list of local notification entries. GetBinarySize, ToBinary and
 * FromBinary each pass the whole list to the object-array helpers with element type
 * RxNotifications_LocalNotificationInfo. Each entry in turn sizes and serializes its own fields
 * and nested params.
 */
using engine.network;
using flash.utils;
using _root;

namespace game.messages.notifications
{
	public class RxNotifications_LocalNotificationUpdate : RxNetMessageBase
	{
		/// <summary>
		/// Starts empty; FromBinary fills this existing instance instead of assigning a new vector.
		/// </summary>
		public Vector<RxNotifications_LocalNotificationInfo> notifications = new Vector<RxNotifications_LocalNotificationInfo>(0u);
		public const int messageId = 29190;
		public const bool fixedSize = false;

		public RxNotifications_LocalNotificationUpdate()
		{
		}

		public override int GetBinarySize(double __referenceDate)
		{
			// The reference date is passed down so that each entry's fire date is sized against
			// the same date used for writing.
			return GetSize_object_array(this.notifications, typeof(RxNotifications_LocalNotificationInfo), __referenceDate);
		}

		public override int GetId()
		{
			return 29190;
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
			Write_object_array(__data, this.notifications, typeof(RxNotifications_LocalNotificationInfo), __referenceDate);
		}

		public override void FromBinary(ByteArray __data, double __referenceDate)
		{
			Read_object_array(__data, this.notifications, typeof(RxNotifications_LocalNotificationInfo), __referenceDate);
		}
	}
}
