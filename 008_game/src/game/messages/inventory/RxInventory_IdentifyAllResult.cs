
/*
 * Reports the outcome of an identify-all request as a single byte code. The message therefore has
 * a fixed size of one byte and needs no size calculation per instance.
 */
using engine.network;
using flash.utils;
using _root;

namespace game.messages.inventory
{
	// Fixed Size RxInventory_IdentifyAllResult = True
	// typedef    RxInventory_IdentifyAllResult
	
		public partial class RxInventory_IdentifyAllResult : RxNetMessageBase
		{
		
			/// <summary>
			/// Codes stored in result, listed out of numeric order. The defined values run from 0
			/// to 4, with 0 for success and each other value naming a specific reason the request
			/// was not carried out.
			/// </summary>
			public const uint RESULT_FAILURE_PURCHASE_FAILED = 3;
			public const uint RESULT_SUCCESS = 0;
			public const uint RESULT_FAILURE_INSUFFICIENT_FUNDS = 2;
			public const uint RESULT_FAILURE_PRICE_MISMATCH = 1;
			public const uint RESULT_INVALID_ITEM = 4;

		public uint	result;
		
		public const int messageId = 10274;
		public const int binarySize = 1;
		
		public override int GetBinarySize( double __referenceDate )
		{
			return binarySize/*1*/;
		}
		public override int GetId() { return messageId; }
		public const bool fixedSize = true;
		public override bool IsFixedSize() { return fixedSize; }
	
		public override bool IsCompressed() { return false; }
	
		
		public override void ToBinary( ByteArray __data, double __referenceDate )
		{
			RxNetMessageBase.Write_uint8( __data, result);
		}
		
		public override void FromBinary( ByteArray __data, double __referenceDate )
		{
			result = RxNetMessageBase.Read_uint8( __data );
		}
		
		public RxInventory_IdentifyAllResult():base()
		{
		}
	}
}
