/*
 * Debug request for an item grant: an item string, two one-byte values identify and spawn, and a
 * signed 32-bit quantity. The wire order is item, identify, spawn, quantity in both ToBinary and
 * FromBinary.
 */
using System;
using String = System.String;
using engine.network;
using flash.utils;
using _root;

namespace game.messages.inventory
{
	// Fixed Size RxInventory_DebugGrantItem = False
	// typedef    RxInventory_DebugGrantItem
	
		// Debug Message
		public partial class RxInventory_DebugGrantItem : RxNetMessageBase
		{
		
			/// <summary>
			/// Equals int.MaxValue, the largest value the int quantity field can hold.
			/// </summary>
			public const int MAX_QUANTITY = int.MaxValue;

		public String	item;
		public uint	identify;
		/// <summary>
		/// Defaults to 1, so a message sent without setting quantity asks for one.
		/// </summary>
		public int quantity = 1;
		public uint	spawn;
		
		public const int messageId = 21278;
		public override int GetBinarySize( double __referenceDate )
		{
			// The 6 is one byte each for identify and spawn plus four for quantity, so an item
			// string of encoded size 10 gives 16.
			return RxNetMessageBase.GetSize_String( item ) + 6;
		}
		public override int GetId() { return messageId; }
		public const bool fixedSize = false;
		public override bool IsFixedSize() { return fixedSize; }
	
		public override bool IsCompressed() { return false; }
	
		
		public override void ToBinary( ByteArray __data, double __referenceDate )
		{
			RxNetMessageBase.Write_String( __data, item);
			RxNetMessageBase.Write_uint8( __data, identify);
			RxNetMessageBase.Write_uint8( __data, spawn);
			RxNetMessageBase.Write_int32( __data, quantity);
		}
		
		public override void FromBinary( ByteArray __data, double __referenceDate )
		{
			item = RxNetMessageBase.Read_String( __data );
			identify = RxNetMessageBase.Read_uint8( __data );
			spawn = RxNetMessageBase.Read_uint8( __data );
			quantity = RxNetMessageBase.Read_int32( __data );
		}
		
		public RxInventory_DebugGrantItem():base()
		{
		}
	}
}
