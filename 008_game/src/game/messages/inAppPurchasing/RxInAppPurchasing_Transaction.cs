/*
 * Carries the outcome of an in-app purchase as a network message: product and transaction
 * identifiers, the receipt with its signature, and a one-byte result code. ToBinary and FromBinary
 * walk the fields in the same order, which is receipt, productId, transactionId, result, signature
 * and not the declaration order. GetBinarySize adds the four string sizes to one byte for result.
 */
using System;
using String = System.String;
using engine.network;
using flash.utils;
using _root;

namespace game.messages.inAppPurchasing
{
	// Fixed Size RxInAppPurchasing_Transaction = False
	// typedef    RxInAppPurchasing_Transaction
	
		public partial class RxInAppPurchasing_Transaction : RxNetMessageBase
		{
		
			/// <summary>
			/// Values stored in result. Result goes on the wire as a single byte.
			/// </summary>
			public const uint RESULT_SUCCESS = 0;
			public const uint RESULT_FAILURE = 1;

		public String	productId;
		public String	transactionId;
		public String	receipt;
		public String	signature;
		public uint	result;
		
		public const int messageId = 65499;
		public override int GetBinarySize( double __referenceDate )
		{
			return ((( RxNetMessageBase.GetSize_String( productId ) + RxNetMessageBase.GetSize_String( transactionId ) ) + RxNetMessageBase.GetSize_String( receipt ) ) + RxNetMessageBase.GetSize_String( signature ) ) + 1;
		}
		public override int GetId() { return messageId; }
		public const bool fixedSize = false;
		public override bool IsFixedSize() { return fixedSize; }
	
		public override bool IsCompressed() { return false; }
	
		
		/// <summary>
		/// Any change to this order must be made in FromBinary too, or the reader will take bytes
		/// meant for another field.
		/// </summary>
		public override void ToBinary( ByteArray __data, double __referenceDate )
		{
			RxNetMessageBase.Write_String( __data, receipt);
			RxNetMessageBase.Write_String( __data, productId);
			RxNetMessageBase.Write_String( __data, transactionId);
			RxNetMessageBase.Write_uint8( __data, result);
			RxNetMessageBase.Write_String( __data, signature);
		}
		
		public override void FromBinary( ByteArray __data, double __referenceDate )
		{
			receipt = RxNetMessageBase.Read_String( __data );
			productId = RxNetMessageBase.Read_String( __data );
			transactionId = RxNetMessageBase.Read_String( __data );
			result = RxNetMessageBase.Read_uint8( __data );
			signature = RxNetMessageBase.Read_String( __data );
		}
		
		public RxInAppPurchasing_Transaction():base()
		{
		}
	}
}
