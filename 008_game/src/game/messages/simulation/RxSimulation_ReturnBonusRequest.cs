//
//  RxSimulation_ReturnBonusRequest.cs
//
//  This is a C# implementation of the ActionScript RxSimulation_ReturnBonusRequest class.
//

using System;
using _global = _root.__global;
using flash.utils;
using _root;
using game.messages.telemetry;

namespace game.messages.simulation
{
	/**
	 * Triggers an attempt to change the state of the return bonus. If no flags are specified, an empty
	 * update will be sent.
	 */
	public class RxSimulation_ReturnBonusRequest : engine.network.RxNetMessageBase
	{
		/// <summary>
		/// Returned by GetId to identify this message type.
		/// </summary>
		public const int messageId = 11832;
		/// <summary>
		/// operation is sent as one byte. The OP_ constants below, 0 through 4, are the values
		/// defined for it.
		/// </summary>
		public UInt32 operation;
		/// <summary>
		/// expectedPrice goes out as a signed 32-bit integer.
		/// </summary>
		public Int32 expectedPrice;
		public const UInt32 OP_DEBUG_FORCE_COOLDOWN = 4;
		public const UInt32 OP_PURCHASE_SPEED_UP = 1;
		public const UInt32 OP_ENABLE = 0;
		public const UInt32 OP_DEBUG_FORCE_DISABLED = 2;
		public const UInt32 OP_DEBUG_FORCE_ACTIVE = 3;
		/// <summary>
		/// telemetryInfo is created with the message and serialized inline after operation. Its own
		/// size, ToBinary and FromBinary therefore become part of this message's layout.
		/// </summary>
		public RxTelemetry_UIInfo telemetryInfo = new RxTelemetry_UIInfo();
		
		public const bool fixedSize = false;
		
		public RxSimulation_ReturnBonusRequest()
		{
		}
		
		/// <summary>
		/// The total is the nested telemetry size, computed with the same reference date, plus 5
		/// bytes: expectedPrice 4 and operation 1.
		/// </summary>
		public override Int32 GetBinarySize(Double __referenceDate)
		{
			Int32 __test;
			__test = this.telemetryInfo.GetBinarySize(__referenceDate);
			__test += 5;
			return __test;
		}
		
		public override Int32 GetId()
		{
			return RxSimulation_ReturnBonusRequest.messageId;
		}
		
		public override Boolean IsFixedSize()
		{
			return false;
		}
		
		public override Boolean IsCompressed()
		{
			return false;
		}
		
		/// <summary>
		/// Writes expectedPrice, operation, then the telemetry block. FromBinary reads them in that
		/// order into the existing telemetryInfo object.
		/// </summary>
		public override void ToBinary(ByteArray __data, Double __referenceDate)
		{
			Write_int32(__data, this.expectedPrice);
			Write_uint8(__data, this.operation);
			this.telemetryInfo.ToBinary(__data, __referenceDate);
		}
		
		public override void FromBinary(ByteArray __data, Double __referenceDate)
		{
			this.expectedPrice = Read_int32(__data);
			this.operation = Read_uint8(__data);
			this.telemetryInfo.FromBinary(__data, __referenceDate);
		}
		
	}
}
