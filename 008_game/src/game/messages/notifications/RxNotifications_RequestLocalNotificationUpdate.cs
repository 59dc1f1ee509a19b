/*
 * Empty fixed-size message with id 47041: GetBinarySize is 0 and both serialization methods do
 * nothing, so the message carries nothing beyond its id.
 */
using engine.network;
using flash.utils;

namespace game.messages.notifications
{
	public class RxNotifications_RequestLocalNotificationUpdate : RxNetMessageBase
	{
		public const int messageId = 47041;
		public const int binarySize = 0;
		public const bool fixedSize = true;

		public RxNotifications_RequestLocalNotificationUpdate()
		{
		}

		public override int GetBinarySize(double __referenceDate)
		{
			return 0;
		}

		public override int GetId()
		{
			return 47041;
		}

		public override bool IsFixedSize()
		{
			return true;
		}

		public override bool IsCompressed()
		{
			return false;
		}

		/// <summary>
		/// No body; any field added here must also be added to GetBinarySize and FromBinary.
		/// </summary>
		public override void ToBinary(ByteArray __data, double __referenceDate)
		{
		}

		public override void FromBinary(ByteArray __data, double __referenceDate)
		{
		}
	}
}
