
/*
 * Sends one inventory's contents for a player: a signed one-byte player index, a variable-length
 * inventory type, and the inventory entries as a variable-length uint array. ToBinary and
 * FromBinary follow that order.
 */
using engine.network;
using flash.utils;
using _root;

namespace game.messages.inventory
{
	// Fixed Size RxInventory_InventoryUpdateMessage = False
	// typedef    RxInventory_InventoryUpdateMessage
	
		public partial class RxInventory_InventoryUpdateMessage : RxNetMessageBase
		{
		
		/// <summary>
		/// Written with Write_int8 as one byte. That byte is the fixed 1 added in GetBinarySize.
		/// </summary>
		public int playerIndex;
		public uint	inventoryType;
		
		/// <summary>
		/// Read_uintv_array fills this vector in place, so the initializer keeps it non-null for
		/// decoding.
		/// </summary>
		public Vector<uint> inventory = new Vector<uint>();
		
		public const int messageId = 23993;
		public override int GetBinarySize( double __referenceDate )
		{
			return (RxNetMessageBase.GetSize_uintv( inventoryType ) + RxNetMessageBase.GetSize_uintv_array( this.inventory )) + 1;
		}
		public override int GetId() { return messageId; }
		public const bool fixedSize = false;
		public override bool IsFixedSize() { return fixedSize; }
	
		public override bool IsCompressed() { return false; }
	
		
		public override void ToBinary( ByteArray __data, double __referenceDate )
		{
			RxNetMessageBase.Write_int8( __data, playerIndex);
			RxNetMessageBase.Write_uintv( __data, inventoryType);
			RxNetMessageBase.Write_uintv_array( __data, this.inventory);
		}
		
		public override void FromBinary( ByteArray __data, double __referenceDate )
		{
			playerIndex = RxNetMessageBase.Read_int8( __data );
			inventoryType = RxNetMessageBase.Read_uintv( __data );
			RxNetMessageBase.Read_uintv_array( __data, this.inventory );
		}
		
		public RxInventory_InventoryUpdateMessage():base()
		{
		}
	}
}
