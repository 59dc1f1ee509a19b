/*
 * Request message for an item instant fusion holding base item keys, UI telemetry and an operation
 * byte. Unlike most sibling requests it sends the operation last: keys, telemetry, then operation,
 * with FromBinary reading them in that order.
 */
using PlayScript;

namespace game.messages.crafting
{
	public class RxCrafting_ItemInstantFusionRequest : engine.network.RxNetMessageBase
	{
		public const uint MAX_FUSION_INGREDIENTS = 4u;

		public uint operation;

		public _root.Vector<uint> baseItemGukeys = new _root.Vector<uint>(0u, false);

		public game.messages.telemetry.RxTelemetry_UIInfo telemetryInfo = new game.messages.telemetry.RxTelemetry_UIInfo();

		public const int messageId = 9401;

		public const bool fixedSize = false;

		public RxCrafting_ItemInstantFusionRequest()
		{
		}

		public override int GetBinarySize(double __referenceDate)
		{
			// The trailing 1 is the operation byte. The keys and telemetry are sized from their
			// current contents, so call this after filling them.
			return engine.network.RxNetMessageBase.GetSize_uintv_array(this.baseItemGukeys) + this.telemetryInfo.GetBinarySize(__referenceDate) + 1;
		}

		public override int GetId()
		{
			return RxCrafting_ItemInstantFusionRequest.messageId;
		}

		public override bool IsFixedSize()
		{
			return RxCrafting_ItemInstantFusionRequest.fixedSize;
		}

		public override bool IsCompressed()
		{
			return false;
		}

		public override void ToBinary(flash.utils.ByteArray __data, double __referenceDate)
		{
			engine.network.RxNetMessageBase.Write_uintv_array(__data, this.baseItemGukeys);
			this.telemetryInfo.ToBinary(__data, __referenceDate);
			engine.network.RxNetMessageBase.Write_uint8(__data, this.operation);
		}

		public override void FromBinary(flash.utils.ByteArray __data, double __referenceDate)
		{
			engine.network.RxNetMessageBase.Read_uintv_array(__data, this.baseItemGukeys);
			this.telemetryInfo.FromBinary(__data, __referenceDate);
			this.operation = engine.network.RxNetMessageBase.Read_uint8(__data);
		}
	}
}
