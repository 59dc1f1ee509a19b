/*
 * Request message for a fusion operation that names base items and input items. Each group is
 * given by a key vector and a socket-index vector, alongside UI telemetry and an operation byte.
 * GetBinarySize adds the two key arrays, the two index arrays and the telemetry size to 1 byte for
 * operation.
 */
using PlayScript;

namespace game.messages.crafting
{
	public class RxCrafting_FusionRequest : engine.network.RxNetMessageBase
	{
		public const uint MAX_FUSION_INGREDIENTS = 4u;

		public uint operation;

		public _root.Vector<uint> baseItemGukeys = new _root.Vector<uint>(0u, false);

		/// <summary>
		/// Socket indices are sent as uint8 arrays, so each entry has room for 0 to 255 only. Keys
		/// use the variable-length uintv array form.
		/// </summary>
		public _root.Vector<uint> baseItemSocketIndices = new _root.Vector<uint>(0u, false);

		public _root.Vector<uint> inputItemGukeys = new _root.Vector<uint>(0u, false);

		public _root.Vector<uint> inputItemSocketIndices = new _root.Vector<uint>(0u, false);

		public game.messages.telemetry.RxTelemetry_UIInfo telemetryInfo = new game.messages.telemetry.RxTelemetry_UIInfo();

		public const int messageId = 58832;

		public const bool fixedSize = false;

		public RxCrafting_FusionRequest()
		{
		}

		public override int GetBinarySize(double __referenceDate)
		{
			return engine.network.RxNetMessageBase.GetSize_uintv_array(this.baseItemGukeys) + engine.network.RxNetMessageBase.GetSize_uint8_array(this.baseItemSocketIndices) + engine.network.RxNetMessageBase.GetSize_uintv_array(this.inputItemGukeys) + engine.network.RxNetMessageBase.GetSize_uint8_array(this.inputItemSocketIndices) + this.telemetryInfo.GetBinarySize(__referenceDate) + 1;
		}

		public override int GetId()
		{
			return RxCrafting_FusionRequest.messageId;
		}

		public override bool IsFixedSize()
		{
			return RxCrafting_FusionRequest.fixedSize;
		}

		public override bool IsCompressed()
		{
			return false;
		}

		public override void ToBinary(flash.utils.ByteArray __data, double __referenceDate)
		{
			// Wire order is input keys, telemetry, operation, base keys, input socket indices,
			// then base socket indices, and FromBinary mirrors it step for step. The two key lists
			// share one encoding, as do the two index lists. Swapping a pair on only one side
			// would exchange base and input data with no error.
			engine.network.RxNetMessageBase.Write_uintv_array(__data, this.inputItemGukeys);
			this.telemetryInfo.ToBinary(__data, __referenceDate);
			engine.network.RxNetMessageBase.Write_uint8(__data, this.operation);
			engine.network.RxNetMessageBase.Write_uintv_array(__data, this.baseItemGukeys);
			engine.network.RxNetMessageBase.Write_uint8_array(__data, this.inputItemSocketIndices);
			engine.network.RxNetMessageBase.Write_uint8_array(__data, this.baseItemSocketIndices);
		}

		public override void FromBinary(flash.utils.ByteArray __data, double __referenceDate)
		{
			engine.network.RxNetMessageBase.Read_uintv_array(__data, this.inputItemGukeys);
			this.telemetryInfo.FromBinary(__data, __referenceDate);
			this.operation = engine.network.RxNetMessageBase.Read_uint8(__data);
			engine.network.RxNetMessageBase.Read_uintv_array(__data, this.baseItemGukeys);
			engine.network.RxNetMessageBase.Read_uint8_array(__data, this.inputItemSocketIndices);
			engine.network.RxNetMessageBase.Read_uint8_array(__data, this.baseItemSocketIndices);
		}
	}
}
