/*
 * Request message for item fusion listing base item keys and input item keys, with an operation
 * byte and UI telemetry. Both key lists use the variable-length uintv array form, so the size is
 * their two sizes plus telemetry plus 1.
 */
using PlayScript;

namespace game.messages.crafting
{
	public class RxCrafting_ItemFusionRequest : engine.network.RxNetMessageBase
	{
		public const uint MAX_FUSION_INGREDIENTS = 4u;

		public uint operation;

		public _root.Vector<uint> baseItemGukeys = new _root.Vector<uint>(0u, false);

		public _root.Vector<uint> inputItemGukeys = new _root.Vector<uint>(0u, false);

		public game.messages.telemetry.RxTelemetry_UIInfo telemetryInfo = new game.messages.telemetry.RxTelemetry_UIInfo();

		public const int messageId = 6599;

		public const bool fixedSize = false;

		public RxCrafting_ItemFusionRequest()
		{
		}

		public override int GetBinarySize(double __referenceDate)
		{
			return engine.network.RxNetMessageBase.GetSize_uintv_array(this.baseItemGukeys) + engine.network.RxNetMessageBase.GetSize_uintv_array(this.inputItemGukeys) + this.telemetryInfo.GetBinarySize(__referenceDate) + 1;
		}

		public override int GetId()
		{
			return RxCrafting_ItemFusionRequest.messageId;
		}

		public override bool IsFixedSize()
		{
			return RxCrafting_ItemFusionRequest.fixedSize;
		}

		public override bool IsCompressed()
		{
			return false;
		}

		public override void ToBinary(flash.utils.ByteArray __data, double __referenceDate)
		{
			// Order is operation, input keys, base keys, then telemetry. Swapping the two key
			// lists here without doing the same in FromBinary would silently exchange base and
			// input items, since both have the same encoding.
			engine.network.RxNetMessageBase.Write_uint8(__data, this.operation);
			engine.network.RxNetMessageBase.Write_uintv_array(__data, this.inputItemGukeys);
			engine.network.RxNetMessageBase.Write_uintv_array(__data, this.baseItemGukeys);
			this.telemetryInfo.ToBinary(__data, __referenceDate);
		}

		public override void FromBinary(flash.utils.ByteArray __data, double __referenceDate)
		{
			this.operation = engine.network.RxNetMessageBase.Read_uint8(__data);
			engine.network.RxNetMessageBase.Read_uintv_array(__data, this.inputItemGukeys);
			engine.network.RxNetMessageBase.Read_uintv_array(__data, this.baseItemGukeys);
			this.telemetryInfo.FromBinary(__data, __referenceDate);
		}
	}
}
