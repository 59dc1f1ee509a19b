/*
 * Message 34869 wrapping one building-state payload. Sizing, writing and reading all delegate
 * straight to that payload, and the message adds no bytes of its own.
 */
using flash.utils;
using engine.network;

namespace game.messages.buildings
{
	public class RxBuildings_BuildingStateMessage : RxNetMessageBase
	{
		public const int messageId = 34869;
		public const bool fixedSize = false;

		/// <summary>
		/// Must stay non-null, since FromBinary decodes into this instance rather than creating
		/// one.
		/// </summary>
		public RxBuildings_BuildingState buildingState = new RxBuildings_BuildingState();

		public RxBuildings_BuildingStateMessage()
		{
		}

		public override int GetBinarySize(double __referenceDate)
		{
			return buildingState.GetBinarySize(__referenceDate);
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
			buildingState.ToBinary(__data, __referenceDate);
		}

		public override void FromBinary(ByteArray __data, double __referenceDate)
		{
			buildingState.FromBinary(__data, __referenceDate);
		}
	}
}
