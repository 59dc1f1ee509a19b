//
//  RxSimulation_QueueStopInfiniteVFX.cs
//
//  This is a C# implementation of the ActionScript RxSimulation_QueueStopInfiniteVFX class.
//

using System;
using _global = _root.__global;
using flash.utils;
using _root;
using String = System.String;

namespace game.messages.simulation
{
	/**
	 * Stops the given sequence or infinite vfx asset.
	 */
	public class RxSimulation_QueueStopInfiniteVFX : engine.network.RxNetMessageBase
	{
		/// <summary>
		/// Returned by GetId to identify this message type.
		/// </summary>
		public const int messageId = 18727;
		public String vfxName;
		public Int32 targetActorId;
		public Int32 originActorId;
		/// <summary>
		/// abilityId is held as UInt32 but encoded as uint16.
		/// </summary>
		public UInt32 abilityId;
		public String eventUniqueId;
		
		public const bool fixedSize = false;
		
		public RxSimulation_QueueStopInfiniteVFX()
		{
		}
		
		/// <summary>
		/// vfxName and eventUniqueId are measured by GetSize_String. The fixed 10 bytes are
		/// abilityId 2 plus the two int32 actor ids at 4 each.
		/// </summary>
		public override Int32 GetBinarySize(Double __referenceDate)
		{
			Int32 __test;
			__test = GetSize_String(this.vfxName);
			__test += GetSize_String(this.eventUniqueId);
			__test += 10;
			return __test;
		}
		
		public override Int32 GetId()
		{
			return RxSimulation_QueueStopInfiniteVFX.messageId;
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
		/// The order is originActorId, eventUniqueId, targetActorId, abilityId, then vfxName.
		/// FromBinary reads the same sequence.
		/// </summary>
		public override void ToBinary(ByteArray __data, Double __referenceDate)
		{
			Write_int32(__data, this.originActorId);
			Write_String(__data, this.eventUniqueId);
			Write_int32(__data, this.targetActorId);
			Write_uint16(__data, this.abilityId);
			Write_String(__data, this.vfxName);
		}
		
		/// <summary>
		/// Mirrors ToBinary; any change to one order must be made in the other.
		/// </summary>
		public override void FromBinary(ByteArray __data, Double __referenceDate)
		{
			this.originActorId = Read_int32(__data);
			this.eventUniqueId = Read_String(__data);
			this.targetActorId = Read_int32(__data);
			this.abilityId = Read_uint16(__data);
			this.vfxName = Read_String(__data);
		}
		
	}
}
