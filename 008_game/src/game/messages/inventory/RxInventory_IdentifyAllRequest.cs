
/*
 * Asks to identify a list of items at the price the client expects, with UI telemetry attached.
 * The body is the int32 expectedPrice, then the nested telemetry record written by its own
 * ToBinary, then the items as a variable-length uint array. FromBinary reads these parts in the
 * same order.
 */
using engine.network;
using flash.utils;
using _root;

namespace game.messages.inventory
{
	// Fixed Size RxInventory_IdentifyAllRequest = False
	// typedef    RxInventory_IdentifyAllRequest
	
		public partial class RxInventory_IdentifyAllRequest : RxNetMessageBase
		{
		
		/// <summary>
		/// Read_uintv_array fills this vector instead of returning one, so it must stay non-null.
		/// The initializer ensures that.
		/// </summary>
		public Vector<uint> items = new Vector<uint>();
		public int expectedPrice;
		public game.messages.telemetry.RxTelemetry_UIInfo telemetryInfo = new game.messages.telemetry.RxTelemetry_UIInfo();
		
		public const int messageId = 33897;
		public override int GetBinarySize( double __referenceDate )
		{
			// The trailing 4 is the fixed int32 expectedPrice. The nested telemetry message
			// reports its own size.
			return (RxNetMessageBase.GetSize_uintv_array( items ) + telemetryInfo.GetBinarySize(__referenceDate)) + 4;
		}
		public override int GetId() { return messageId; }
		public const bool fixedSize = false;
		public override bool IsFixedSize() { return fixedSize; }
	
		public override bool IsCompressed() { return false; }
	
		
		public override void ToBinary( ByteArray __data, double __referenceDate )
		{
			RxNetMessageBase.Write_int32( __data, expectedPrice);
			telemetryInfo.ToBinary(__data, __referenceDate);
			RxNetMessageBase.Write_uintv_array( __data, items);
		}
		
		public override void FromBinary( ByteArray __data, double __referenceDate )
		{
			expectedPrice = RxNetMessageBase.Read_int32( __data );
			telemetryInfo.FromBinary(__data, __referenceDate);
			RxNetMessageBase.Read_uintv_array( __data, items );
		}
		
		public RxInventory_IdentifyAllRequest():base()
		{
		}
	}
}
