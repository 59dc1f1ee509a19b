/*
 * Debug request naming a template loadout and a level. The level goes first as one byte, then the
 * name string, and FromBinary reads them back in that order. GetBinarySize adds that one byte to
 * the string's encoded size.
 */
using System;
using String = System.String;
using engine.network;
using flash.utils;
using _root;

namespace game.messages.inventory
{
	// Fixed Size RxInventory_DebugSetLoadout = False
	// typedef    RxInventory_DebugSetLoadout
	
		// Debug Message
		public partial class RxInventory_DebugSetLoadout : RxNetMessageBase
		{
		
		/// <summary>
		/// Defaults to 1 and is sent as one byte, so only 0 to 255 fit.
		/// </summary>
		public uint	level = 1;
		public String	templateLoadoutName;
		
		public const int messageId = 61222;
		public override int GetBinarySize( double __referenceDate )
		{
			return RxNetMessageBase.GetSize_String( templateLoadoutName ) + 1;
		}
		public override int GetId() { return messageId; }
		public const bool fixedSize = false;
		public override bool IsFixedSize() { return fixedSize; }
	
		public override bool IsCompressed() { return false; }
	
		
		public override void ToBinary( ByteArray __data, double __referenceDate )
		{
			RxNetMessageBase.Write_uint8( __data, level);
			RxNetMessageBase.Write_String( __data, templateLoadoutName);
		}
		
		public override void FromBinary( ByteArray __data, double __referenceDate )
		{
			level = RxNetMessageBase.Read_uint8( __data );
			templateLoadoutName = RxNetMessageBase.Read_String( __data );
		}
		
		public RxInventory_DebugSetLoadout():base()
		{
		}
	}
}
