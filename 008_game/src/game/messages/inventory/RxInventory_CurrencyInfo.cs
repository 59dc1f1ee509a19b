/*
 * Pairs a currency string with a price as a serializable message body. The price is written as a
 * variable-length unsigned value, so its byte count grows with its size.
 */
using System;
using String = System.String;
using engine.network;
using flash.utils;
using _root;

namespace game.messages.inventory
{
	// Fixed Size RxInventory_CurrencyInfo = False
	// typedef    RxInventory_CurrencyInfo
	
		public partial class RxInventory_CurrencyInfo : RxNetMessageBase
		{
		
		public String	currencyPaid;
		public uint	pricePaid;
		
		public override int GetBinarySize( double __referenceDate )
		{
			// Both parts are variable-length, so the size depends on the current values of both
			// fields.
			return RxNetMessageBase.GetSize_String( currencyPaid ) + RxNetMessageBase.GetSize_uintv( pricePaid );
		}
	
		
		
		public override void ToBinary( ByteArray __data, double __referenceDate )
		{
			RxNetMessageBase.Write_String( __data, currencyPaid);
			RxNetMessageBase.Write_uintv( __data, pricePaid);
		}
		
		public override void FromBinary( ByteArray __data, double __referenceDate )
		{
			currencyPaid = RxNetMessageBase.Read_String( __data );
			pricePaid = RxNetMessageBase.Read_uintv( __data );
		}
		
		public RxInventory_CurrencyInfo():base()
		{
		}
	}
}
