/*
 * Message 47145 wrapping one building entry. Its size, write and read all pass straight through to
 * that entry, with no extra bytes.
 */
using flash.utils;
using engine.network;

namespace game.messages.buildings
{
	public class RxBuildings_BuildingUpdatedMessage : RxNetMessageBase
	{
		public const int messageId = 47145;
		public const bool fixedSize = false;

		/// <summary>
		/// Must stay non-null, since FromBinary fills this existing object rather than creating a
		/// new one.
		/// </summary>
		public RxBuildings_Building buildingUpdated = new RxBuildings_Building();

		public RxBuildings_BuildingUpdatedMessage()
		{
		}

		public override int GetBinarySize(double __referenceDate)
		{
			return buildingUpdated.GetBinarySize(__referenceDate);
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
			buildingUpdated.ToBinary(__data, __referenceDate);
		}

		public override void FromBinary(ByteArray __data, double __referenceDate)
		{
			buildingUpdated.FromBinary(__data, __referenceDate);
		}
	}
}
