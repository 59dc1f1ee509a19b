/*
 * A key/value string pair used as an element of a notification's params list. Its size is the sum
 * of the two encoded strings, and the key is always written and read before the value.
 */
using engine.network;
using flash.utils;

namespace game.messages.notifications
{
	public class RxNotifications_LocalNotificationParam : RxNetMessageBase
	{
		public string key;
		public string value;
		public const bool fixedSize = false;

		public RxNotifications_LocalNotificationParam()
		{
		}

		public override int GetBinarySize(double __referenceDate)
		{
			return GetSize_String(this.key) + GetSize_String(this.value);
		}

		public override void ToBinary(ByteArray __data, double __referenceDate)
		{
			Write_String(__data, this.key);
			Write_String(__data, this.value);
		}

		public override void FromBinary(ByteArray __data, double __referenceDate)
		{
			this.key = Read_String(__data);
			this.value = Read_String(__data);
		}
	}
}
