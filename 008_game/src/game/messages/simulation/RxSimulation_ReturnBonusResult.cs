//
//  RxSimulation_ReturnBonusResult.cs
//
//  This is a C# implementation of the ActionScript RxSimulation_ReturnBonusResult class.
//

using System;
using _global = _root.__global;
using flash.utils;
using _root;

namespace game.messages.simulation
{
	/**
	 * Result of an attempt to modify the return bonus.
	 */
	public class RxSimulation_ReturnBonusResult : engine.network.RxNetMessageBase
	{
		/// <summary>
		/// Returned by GetId to identify this message type.
		/// </summary>
		public const int messageId = 45153;
		/// <summary>
		/// result holds one of the RESULT_ codes, 0 for success and 1 to 4 for failures, sent as
		/// one byte.
		/// </summary>
		public UInt32 result;
		/// <summary>
		/// originalOperation is also sent as one byte.
		/// </summary>
		public UInt32 originalOperation;
		public const UInt32 RESULT_FAILURE_PURCHASE_FAILED = 4;
		public const UInt32 RESULT_SUCCESS = 0;
		public const UInt32 RESULT_FAILURE_INVALID_OPERATION = 1;
		public const UInt32 RESULT_FAILURE_PRICE_MISMATCH = 2;
		public const UInt32 RESULT_FAILURE_INSUFFICIENT_FUNDS = 3;
		/// <summary>
		/// 2 bytes are result 1 plus originalOperation 1. GetBinarySize returns the same literal,
		/// so the two must change together.
		/// </summary>
		public const int binarySize = 2;
		public const bool fixedSize = true;
		
		public RxSimulation_ReturnBonusResult()
		{
		}
		
		public override Int32 GetBinarySize(Double __referenceDate)
		{
			return 2;
		}
		
		public override Int32 GetId()
		{
			return RxSimulation_ReturnBonusResult.messageId;
		}
		
		/// <summary>
		/// The message is fixed-size because both fields have fixed width and there are no strings
		/// or arrays.
		/// </summary>
		public override Boolean IsFixedSize()
		{
			return true;
		}
		
		public override Boolean IsCompressed()
		{
			return false;
		}
		
		/// <summary>
		/// Writes result, then originalOperation; FromBinary reads them in that order.
		/// </summary>
		public override void ToBinary(ByteArray __data, Double __referenceDate)
		{
			Write_uint8(__data, this.result);
			Write_uint8(__data, this.originalOperation);
		}
		
		public override void FromBinary(ByteArray __data, Double __referenceDate)
		{
			this.result = Read_uint8(__data);
			this.originalOperation = Read_uint8(__data);
		}
		
	}
}
