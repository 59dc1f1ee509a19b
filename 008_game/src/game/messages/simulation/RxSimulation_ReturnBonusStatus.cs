//
//  RxSimulation_ReturnBonusStatus.cs
//
//  This is a C# implementation of the ActionScript RxSimulation_ReturnBonusStatus class.
//

using System;
using _global = _root.__global;
using flash.utils;
using _root;

namespace game.messages.simulation
{
	public class RxSimulation_ReturnBonusStatus : engine.network.RxNetMessageBase
	{
		/// <summary>
		/// Returned by GetId to identify this message type.
		/// </summary>
		public const int messageId = 23583;
		/// <summary>
		/// lastGrantDate stays NaN until it is assigned or decoded.
		/// </summary>
		public double lastGrantDate = double.NaN;
		/// <summary>
		/// flags is one byte on the wire. FLAG_ENABLED is the value 1 within it.
		/// </summary>
		public UInt32 flags;
		public Int32 durationInSeconds;
		public const UInt32 FLAG_ENABLED = 1;
		
		public const bool fixedSize = false;
		
		public RxSimulation_ReturnBonusStatus()
		{
		}
		
		/// <summary>
		/// The date's size comes from GetSize_RxDate with the same reference date that Write_RxDate
		/// uses, so both calls must get the same reference. The extra 5 bytes are flags 1 and
		/// durationInSeconds 4.
		/// </summary>
		public override Int32 GetBinarySize(Double __referenceDate)
		{
			Int32 __test;
			__test = GetSize_RxDate(this.lastGrantDate, __referenceDate);
			__test += 5;
			return __test;
		}
		
		public override Int32 GetId()
		{
			return RxSimulation_ReturnBonusStatus.messageId;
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
		/// Writes flags, durationInSeconds, then the date. FromBinary reads them in the same order
		/// with the same reference date.
		/// </summary>
		public override void ToBinary(ByteArray __data, Double __referenceDate)
		{
			Write_uint8(__data, this.flags);
			Write_int32(__data, this.durationInSeconds);
			Write_RxDate(__data, this.lastGrantDate, __referenceDate);
		}
		
		public override void FromBinary(ByteArray __data, Double __referenceDate)
		{
			this.flags = Read_uint8(__data);
			this.durationInSeconds = Read_int32(__data);
			this.lastGrantDate = Read_RxDate(__data, __referenceDate);
		}
		
	}
}
