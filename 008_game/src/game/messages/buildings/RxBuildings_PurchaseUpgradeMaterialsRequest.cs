/*
 * Message 61141 naming a building by instance id along with a speed-up flag.
 */
using flash.utils;
using engine.network;

namespace game.messages.buildings
{
	public class RxBuildings_PurchaseUpgradeMaterialsRequest : RxNetMessageBase
	{
		public const int messageId = 61141;
		public const bool fixedSize = false;

		public string instanceId;
		public bool speedUp;

		public RxBuildings_PurchaseUpgradeMaterialsRequest()
		{
		}

		public override int GetBinarySize(double __referenceDate)
		{
			// The + 1 is the byte for the boolean speedUp; the string size varies.
			return RxNetMessageBase.GetSize_String(instanceId) + 1;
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
			// The flag goes out before the id, the reverse of declaration order. FromBinary reads
			// flag then id, so both methods must change together.
			RxNetMessageBase.Write_boolean(__data, speedUp);
			RxNetMessageBase.Write_String(__data, instanceId);
		}

		public override void FromBinary(ByteArray __data, double __referenceDate)
		{
			speedUp = RxNetMessageBase.Read_boolean(__data);
			instanceId = RxNetMessageBase.Read_String(__data);
		}
	}
}
