/*
 * Request message for a socket operation naming base item keys, four separate input key lists, an
 * operation byte, a jewel-removal byte and UI telemetry. GetBinarySize adds the five key arrays
 * and the telemetry size to 2 bytes for the two one-byte fields.
 */
using PlayScript;

namespace game.messages.crafting
{
	public class RxCrafting_SocketRequest : engine.network.RxNetMessageBase
	{
		public uint operation;

		public _root.Vector<uint> baseItemGukeys = new _root.Vector<uint>(0u, false);

		public _root.Vector<uint> inputItemGukeys1 = new _root.Vector<uint>(0u, false);

		public _root.Vector<uint> inputItemGukeys2 = new _root.Vector<uint>(0u, false);

		public _root.Vector<uint> inputItemGukeys3 = new _root.Vector<uint>(0u, false);

		public _root.Vector<uint> inputItemGukeys4 = new _root.Vector<uint>(0u, false);

		public game.messages.telemetry.RxTelemetry_UIInfo telemetryInfo = new game.messages.telemetry.RxTelemetry_UIInfo();

		/// <summary>
		/// Sent as a single byte, so only values 0 to 255 have room on the wire.
		/// </summary>
		public uint shouldRemoveJewels;

		public const int messageId = 65363;

		public const bool fixedSize = false;

		public RxCrafting_SocketRequest()
		{
		}

		public override int GetBinarySize(double __referenceDate)
		{
			return engine.network.RxNetMessageBase.GetSize_uintv_array(this.baseItemGukeys) + engine.network.RxNetMessageBase.GetSize_uintv_array(this.inputItemGukeys1) + engine.network.RxNetMessageBase.GetSize_uintv_array(this.inputItemGukeys2) + engine.network.RxNetMessageBase.GetSize_uintv_array(this.inputItemGukeys3) + engine.network.RxNetMessageBase.GetSize_uintv_array(this.inputItemGukeys4) + this.telemetryInfo.GetBinarySize(__referenceDate) + 2;
		}

		public override int GetId()
		{
			return RxCrafting_SocketRequest.messageId;
		}

		public override bool IsFixedSize()
		{
			return RxCrafting_SocketRequest.fixedSize;
		}

		public override bool IsCompressed()
		{
			return false;
		}

		public override void ToBinary(flash.utils.ByteArray __data, double __referenceDate)
		{
			// Wire order is input lists 4, 3, 2, base keys, operation, telemetry,
			// shouldRemoveJewels, then input list 1. All five key lists share one encoding, so
			// FromBinary must read in exactly this order or items land in the wrong list with no
			// error.
			engine.network.RxNetMessageBase.Write_uintv_array(__data, this.inputItemGukeys4);
			engine.network.RxNetMessageBase.Write_uintv_array(__data, this.inputItemGukeys3);
			engine.network.RxNetMessageBase.Write_uintv_array(__data, this.inputItemGukeys2);
			engine.network.RxNetMessageBase.Write_uintv_array(__data, this.baseItemGukeys);
			engine.network.RxNetMessageBase.Write_uint8(__data, this.operation);
			this.telemetryInfo.ToBinary(__data, __referenceDate);
			engine.network.RxNetMessageBase.Write_uint8(__data, this.shouldRemoveJewels);
			engine.network.RxNetMessageBase.Write_uintv_array(__data, this.inputItemGukeys1);
		}

		public override void FromBinary(flash.utils.ByteArray __data, double __referenceDate)
		{
			engine.network.RxNetMessageBase.Read_uintv_array(__data, this.inputItemGukeys4);
			engine.network.RxNetMessageBase.Read_uintv_array(__data, this.inputItemGukeys3);
			engine.network.RxNetMessageBase.Read_uintv_array(__data, this.inputItemGukeys2);
			engine.network.RxNetMessageBase.Read_uintv_array(__data, this.baseItemGukeys);
			this.operation = engine.network.RxNetMessageBase.Read_uint8(__data);
			this.telemetryInfo.FromBinary(__data, __referenceDate);
			this.shouldRemoveJewels = engine.network.RxNetMessageBase.Read_uint8(__data);
			engine.network.RxNetMessageBase.Read_uintv_array(__data, this.inputItemGukeys1);
		}
	}
}
