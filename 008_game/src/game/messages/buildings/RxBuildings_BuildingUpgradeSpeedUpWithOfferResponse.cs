/*
 * Message 33369 whose whole payload is a result code, written as a variable-length unsigned value.
 * The message size therefore changes with that value.
 */
using flash.utils;
using engine.network;

namespace game.messages.buildings
{
	public class RxBuildings_BuildingUpgradeSpeedUpWithOfferResponse : RxNetMessageBase
	{
		public const int messageId = 33369;
		public const bool fixedSize = false;

		public uint result;

		public RxBuildings_BuildingUpgradeSpeedUpWithOfferResponse()
		{
		}

		public override int GetBinarySize(double __referenceDate)
		{
			return RxNetMessageBase.GetSize_uintv(result);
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
			RxNetMessageBase.Write_uintv(__data, result);
		}

		public override void FromBinary(ByteArray __data, double __referenceDate)
		{
			// FromBinary reads only this one value, mirroring ToBinary.
			result = RxNetMessageBase.Read_uintv(__data);
		}
	}
}
