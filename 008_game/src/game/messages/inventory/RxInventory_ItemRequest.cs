/*
 * Sends an action on one inventory item, identified by id, with a quantity, a flag byte and nested
 * UI telemetry, under message id 4323. Fields go on the wire as quantity, id, telemetry, flags,
 * action. FromBinary reads them back in that exact order.
 */
namespace game.messages.inventory
{
	public class RxInventory_ItemRequest : engine.network.RxNetMessageBase
	{
		/// <summary>
		/// Defaults to 1, so a request built without setting it asks for a single unit. It is sent
		/// as a 16-bit value.
		/// </summary>
		public System.UInt32 quantity = 1;
		public System.UInt32 action = 0;
		public System.UInt32 id = 0;
		public game.messages.telemetry.RxTelemetry_UIInfo telemetryInfo = new game.messages.telemetry.RxTelemetry_UIInfo();
		public System.UInt32 flags = 0;
		public const System.Int32 messageId = 4323;
		public const System.Boolean fixedSize = false;
		/// <summary>
		/// The three comparison constants are distinct single bits (1, 2, 4), so they fit together
		/// in the one-byte flags field.
		/// </summary>
		public const System.UInt32 FLAG_COMPARISON_INFERIOR = 4;
		public const System.UInt32 FLAG_COMPARISON_SUPERIOR = 1;
		public const System.UInt32 FLAG_COMPARISON_SIMILAR = 2;
		
		public RxInventory_ItemRequest()
		: base()
		{
		}
		
		public override System.Int32 GetBinarySize(System.Double __referenceDate)
		{
			// The constant 3 counts the fixed-width parts: 2 bytes for the uint16 quantity plus 1
			// byte for the uint8 flags. action and id are variable-length, and telemetry reports
			// its own size.
			return (((engine.network.RxNetMessageBase.GetSize_uintv(action) + engine.network.RxNetMessageBase.GetSize_uintv(id) + telemetryInfo.GetBinarySize((__referenceDate)))) + 3);
		}
		
		public override System.Int32 GetId()
		{
			return RxInventory_ItemRequest.messageId;
		}
		
		public override System.Boolean IsFixedSize()
		{
			return RxInventory_ItemRequest.fixedSize;
		}
		
		public override System.Boolean IsCompressed()
		{
			return false;
		}
		
		public override void ToBinary(flash.utils.ByteArray __data, System.Double __referenceDate)
		{
			engine.network.RxNetMessageBase.Write_uint16(__data, this.quantity);
			engine.network.RxNetMessageBase.Write_uintv(__data, this.id);
			this.telemetryInfo.ToBinary(__data, __referenceDate);
			engine.network.RxNetMessageBase.Write_uint8(__data, this.flags);
			engine.network.RxNetMessageBase.Write_uintv(__data, this.action);
		}
		
		public override void FromBinary(flash.utils.ByteArray __data, System.Double __referenceDate)
		{
			this.quantity = engine.network.RxNetMessageBase.Read_uint16(__data);
			this.id = engine.network.RxNetMessageBase.Read_uintv(__data);
			this.telemetryInfo.FromBinary(__data, __referenceDate);
			this.flags = engine.network.RxNetMessageBase.Read_uint8(__data);
			this.action = engine.network.RxNetMessageBase.Read_uintv(__data);
		}
		
		
	}
	
}
