/*
 * Message 58464 whose entire payload is one building instance id string, sized, written and read
 * with the base-class string helpers.
 */
using flash.utils;
using engine.network;

namespace game.messages.buildings
{
	public class RxBuildings_CancelBuildingUpgradeMessage : RxNetMessageBase
	{
		public const int messageId = 58464;
		public const bool fixedSize = false;

		/// <summary>
		/// The message length follows GetSize_String for this value, so it varies with the id.
		/// </summary>
		public string instanceId;

		public RxBuildings_CancelBuildingUpgradeMessage()
		{
		}

		public override int GetBinarySize(double __referenceDate)
		{
			return RxNetMessageBase.GetSize_String(instanceId);
		}

		public override int GetId()
		{
			return messageId;
		}

		public override bool IsFixedSize()
		{
			return fixedSize;
		}

		public override bool IsCompressed()
		{
			return false;
		}

		public override void ToBinary(ByteArray __data, double __referenceDate)
		{
			RxNetMessageBase.Write_String(__data, instanceId);
		}

		public override void FromBinary(ByteArray __data, double __referenceDate)
		{
			instanceId = RxNetMessageBase.Read_String(__data);
		}
	}
}
