//
//  RxSimulation_QueueStopInfiniteOverrideSound.cs
//
//  This is a C# implementation of the ActionScript RxSimulation_QueueStopInfiniteOverrideSound class.
//

using System;
using _global = _root.__global;
using flash.utils;
using _root;
using String = System.String;

namespace game.messages.simulation
{
	/**
	 * Tells the scene to hide the specified sound on the specified actor.
	 */
	public class RxSimulation_QueueStopInfiniteOverrideSound : engine.network.RxNetMessageBase
	{
		/// <summary>
		/// Returned by GetId to identify this message type.
		/// </summary>
		public const int messageId = 10;
		public String soundName;
		public String partName;
		public Int32 targetActorId;
		public Int32 originActorId;
		/// <summary>
		/// abilityId is held as UInt32 but encoded as uint16.
		/// </summary>
		public UInt32 abilityId;
		public String eventUniqueId;
		
		public const bool fixedSize = false;
		
		public RxSimulation_QueueStopInfiniteOverrideSound()
		{
		}
		
		/// <summary>
		/// soundName, partName and eventUniqueId add their measured string sizes. The fixed 10
		/// bytes are abilityId 2, targetActorId 4 and originActorId 4.
		/// </summary>
		public override Int32 GetBinarySize(Double __referenceDate)
		{
			Int32 __test;
			__test = GetSize_String(this.soundName);
			__test += GetSize_String(this.partName);
			__test += GetSize_String(this.eventUniqueId);
			__test += 10;
			return __test;
		}
		
		public override Int32 GetId()
		{
			return RxSimulation_QueueStopInfiniteOverrideSound.messageId;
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
		/// The fields match the part-VFX stop message, with soundName in place of vfxName, but the
		/// wire order differs: originActorId comes first and eventUniqueId last. FromBinary must
		/// follow this exact sequence.
		/// </summary>
		public override void ToBinary(ByteArray __data, Double __referenceDate)
		{
			Write_int32(__data, this.originActorId);
			Write_String(__data, this.soundName);
			Write_String(__data, this.partName);
			Write_uint16(__data, this.abilityId);
			Write_int32(__data, this.targetActorId);
			Write_String(__data, this.eventUniqueId);
		}
		
		/// <summary>
		/// Reads by position in ToBinary's order, so each value lands in the field that was written
		/// at that place.
		/// </summary>
		public override void FromBinary(ByteArray __data, Double __referenceDate)
		{
			this.originActorId = Read_int32(__data);
			this.soundName = Read_String(__data);
			this.partName = Read_String(__data);
			this.abilityId = Read_uint16(__data);
			this.targetActorId = Read_int32(__data);
			this.eventUniqueId = Read_String(__data);
		}
		
	}
}
