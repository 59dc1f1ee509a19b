/*
 * Sends a single string, items, as a debug request. The body is only that string, so GetBinarySize
 * equals the string's encoded size, and ToBinary and FromBinary each handle just that field.
 */
using System;
using String = System.String;
using engine.network;
using flash.utils;
using _root;

namespace game.messages.inventory
{
	// Fixed Size RxInventory_DebugCreatePlatformGrant = False
	// typedef    RxInventory_DebugCreatePlatformGrant
	
		// Debug Message
		public partial class RxInventory_DebugCreatePlatformGrant : RxNetMessageBase
		{
		
		/// <summary>
		/// Its content is not parsed or checked here; it is written and read exactly as it is.
		/// </summary>
		public String	items;
		
		public const int messageId = 4004;
		public override int GetBinarySize( double __referenceDate )
		{
			return RxNetMessageBase.GetSize_String( items );
		}
		public override int GetId() { return messageId; }
		public const bool fixedSize = false;
		public override bool IsFixedSize() { return fixedSize; }
	
		public override bool IsCompressed() { return false; }
	
		
		public override void ToBinary( ByteArray __data, double __referenceDate )
		{
			RxNetMessageBase.Write_String( __data, items);
		}
		
		public override void FromBinary( ByteArray __data, double __referenceDate )
		{
			items = RxNetMessageBase.Read_String( __data );
		}
		
		public RxInventory_DebugCreatePlatformGrant():base()
		{
		}
	}
}
