//
//  RxSimulation_QueueStopInfiniteOverridePartVFX.cs
//
//  This is a C# implementation of the ActionScript RxSimulation_QueueStopInfiniteOverridePartVFX class.
//

using System;
using _global = _root.__global;
using flash.utils;
using _root;
using String = System.String;

namespace game.messages.simulation
{
	/**
	 * Tells the scene to hide the specified vfx on the specified actor.
	 */
	public class RxSimulation_QueueStopInfiniteOverridePartVFX : engine.network.RxNetMessageBase
	{
		/// <summary>
		/// Returned by GetId to identify this message type.
		/// </summary>
		public const int messageId = 55900;
		public String vfxName;
		public String partName;
		public Int32 targetActorId;
		public Int32 originActorId;
		/// <summary>
		/// abilityId is held as UInt32 but encoded as uint16.
		/// </summary>
		public UInt32 abilityId;
		public String eventUniqueId;
		
		public const bool fixedSize = false;
		
		public RxSimulation_QueueStopInfiniteOverridePartVFX()
		{
		}
		
		/// <summary>
		/// The three strings are measured by GetSize_String. The fixed 10 bytes are abilityId 2,
		/// targetActorId 4 and originActorId 4.
		/// </summary>
		public override Int32 GetBinarySize(Double __referenceDate)
		{
			Int32 __test;
			__test = GetSize_String(this.vfxName);
			__test += GetSize_String(this.partName);
			__test += GetSize_String(this.eventUniqueId);
			__test += 10;
			return __test;
		}
		
		public override Int32 GetId()
		{
			return RxSimulation_QueueStopInfiniteOverridePartVFX.messageId;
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
		/// eventUniqueId goes first and the two names go last. FromBinary reads purely by position,
		/// so the two orders must match exactly.
		/// </summary>
		public override void ToBinary(ByteArray __data, Double __referenceDate)
		{
			Write_String(__data, this.eventUniqueId);
			Write_uint16(__data, this.abilityId);
			Write_int32(__data, this.targetActorId);
			Write_int32(__data, this.originActorId);
			Write_String(__data, this.vfxName);
			Write_String(__data, this.partName);
		}
		
		/// <summary>
		/// Reads back in ToBinary's order; changing one order without the other shifts every
		/// following field.
		/// </summary>
		public override void FromBinary(ByteArray __data, Double __referenceDate)
		{
			this.eventUniqueId = Read_String(__data);
			this.abilityId = Read_uint16(__data);
			this.targetActorId = Read_int32(__data);
			this.originActorId = Read_int32(__data);
			this.vfxName = Read_String(__data);
			this.partName = Read_String(__data);
		}
		
	}
}
