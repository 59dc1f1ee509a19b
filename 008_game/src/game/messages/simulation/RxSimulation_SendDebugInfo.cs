//
//  RxSimulation_SendDebugInfo.cs
//
//  This is a C# implementation of the ActionScript RxSimulation_SendDebugInfo class.
//

using System;
using _global = _root.__global;
using flash.utils;
using _root;
using String = System.String;

namespace game.messages.simulation
{
	public class RxSimulation_SendDebugInfo : engine.network.RxNetMessageBase
	{
		/// <summary>
		/// Returned by GetId to identify this message type.
		/// </summary>
		public const int messageId = 23744;
		public Int32 nodeId;
		public String debugInfo;
		public Int32 actorId;
		public Int32 targetActorId;
		/// <summary>
		/// The four coordinates start as NaN until they are assigned or decoded.
		/// </summary>
		public double zTarget = double.NaN;
		public double z = double.NaN;
		public double x = double.NaN;
		public double xTarget = double.NaN;
		
		public const bool fixedSize = false;
		
		public RxSimulation_SendDebugInfo()
		{
		}
		
		/// <summary>
		/// Only debugInfo varies in size. The fixed 28 bytes are nodeId, actorId and targetActorId
		/// at 4 each (12), plus zTarget, z, x and xTarget at 4 each (16).
		/// </summary>
		public override Int32 GetBinarySize(Double __referenceDate)
		{
			Int32 __test;
			__test = GetSize_String(this.debugInfo);
			__test += 28;
			return __test;
		}
		
		public override Int32 GetId()
		{
			return RxSimulation_SendDebugInfo.messageId;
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
		/// The fixed-width fields go first and the string last. The coordinates are doubles here,
		/// but they pass through the float helpers, which take four bytes each according to the
		/// size above.
		/// </summary>
		public override void ToBinary(ByteArray __data, Double __referenceDate)
		{
			Write_int32(__data, this.nodeId);
			Write_int32(__data, this.actorId);
			Write_int32(__data, this.targetActorId);
			Write_float(__data, this.zTarget);
			Write_float(__data, this.z);
			Write_float(__data, this.x);
			Write_float(__data, this.xTarget);
			Write_String(__data, this.debugInfo);
		}
		
		/// <summary>
		/// Reads back in ToBinary's exact order.
		/// </summary>
		public override void FromBinary(ByteArray __data, Double __referenceDate)
		{
			this.nodeId = Read_int32(__data);
			this.actorId = Read_int32(__data);
			this.targetActorId = Read_int32(__data);
			this.zTarget = Read_float(__data);
			this.z = Read_float(__data);
			this.x = Read_float(__data);
			this.xTarget = Read_float(__data);
			this.debugInfo = Read_String(__data);
		}
		
	}
}
