/*
 * Request message for item evolution with an operation byte, a list of base item keys and UI
 * telemetry. The size is the key array plus the telemetry block plus 1 byte for operation.
 * ToBinary writes operation, telemetry, then keys, and FromBinary reads them back in that same
 * order.
 */
using PlayScript;

namespace game.messages.crafting
{
	public class RxCrafting_ItemEvolutionRequest : engine.network.RxNetMessageBase
	{
		public uint operation;

		/// <summary>
		/// Starts empty; Read_uintv_array fills this vector in place rather than assigning a new
		/// one.
		/// </summary>
		public _root.Vector<uint> baseItemGukeys = new _root.Vector<uint>(0u, false);

		public game.messages.telemetry.RxTelemetry_UIInfo telemetryInfo = new game.messages.telemetry.RxTelemetry_UIInfo();

		public const int messageId = 19627;

		public const bool fixedSize = false;

		public RxCrafting_ItemEvolutionRequest()
		{
		}

		public override int GetBinarySize(double __referenceDate)
		{
			return engine.network.RxNetMessageBase.GetSize_uintv_array(this.baseItemGukeys) + this.telemetryInfo.GetBinarySize(__referenceDate) + 1;
		}

		public override int GetId()
		{
			return RxCrafting_ItemEvolutionRequest.messageId;
		}

		public override bool IsFixedSize()
		{
			return RxCrafting_ItemEvolutionRequest.fixedSize;
		}

		public override bool IsCompressed()
		{
			return false;
		}

		public override void ToBinary(flash.utils.ByteArray __data, double __referenceDate)
		{
			engine.network.RxNetMessageBase.Write_uint8(__data, this.operation);
			this.telemetryInfo.ToBinary(__data, __referenceDate);
			engine.network.RxNetMessageBase.Write_uintv_array(__data, this.baseItemGukeys);
		}

		public override void FromBinary(flash.utils.ByteArray __data, double __referenceDate)
		{
			this.operation = engine.network.RxNetMessageBase.Read_uint8(__data);
			this.telemetryInfo.FromBinary(__data, __referenceDate);
			engine.network.RxNetMessageBase.Read_uintv_array(__data, this.baseItemGukeys);
		}
	}
}
