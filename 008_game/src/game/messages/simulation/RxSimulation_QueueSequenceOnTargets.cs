//
//  RxSimulation_QueueSequenceOnTargets.cs
//
//  This is a C# implementation of the ActionScript RxSimulation_QueueSequenceOnTargets class.
//

using System;
using _global = _root.__global;
using flash.utils;
using _root;
using String = System.String;

namespace game.messages.simulation
{
	/**
	 * Plays the sequence given by the sequence name.
	 */
	public class RxSimulation_QueueSequenceOnTargets : engine.network.RxNetMessageBase
	{
		/// <summary>
		/// Returned by GetId to identify this message type.
		/// </summary>
		public const int messageId = 49404;
		public String seqName;
		/// <summary>
		/// actorIds starts empty and is handed to Read_int32_array in FromBinary, so decoding works
		/// on this existing vector instead of assigning a new one.
		/// </summary>
		public Vector<int> actorIds = new Vector<int>(0, false);
		/// <summary>
		/// hitTimes holds Double values, but it is sized, written and read by the float-array
		/// helpers, not by double helpers.
		/// </summary>
		public Vector<Double> hitTimes = new Vector<Double>(0, false);
		/// <summary>
		/// start, isImmediate and playIfDead are UInt32 in memory, but each travels as a single
		/// byte (uint8) on the wire.
		/// </summary>
		public UInt32 start;
		public UInt32 isImmediate;
		public Int32 targetActorId;
		public Int32 originActorId;
		/// <summary>
		/// abilityId is held as UInt32 but encoded as uint16, taking two bytes.
		/// </summary>
		public UInt32 abilityId;
		public String eventUniqueId;
		public UInt32 playIfDead;
		public Int32 interactorId;
		
		public const bool fixedSize = false;
		
		public RxSimulation_QueueSequenceOnTargets()
		{
		}
		
		/// <summary>
		/// The size is the two strings and two arrays, each measured by its helper, plus 17 bytes
		/// of fixed-width fields. Those 17 bytes are start 1, originActorId 4, targetActorId 4,
		/// isImmediate 1, playIfDead 1, interactorId 4 and abilityId 2; changing any field's width
		/// means changing this constant.
		/// </summary>
		public override Int32 GetBinarySize(Double __referenceDate)
		{
			Int32 __test;
			__test = GetSize_String(this.seqName);
			__test += GetSize_int32_array(this.actorIds);
			__test += GetSize_float_array(this.hitTimes);
			__test += GetSize_String(this.eventUniqueId);
			__test += 17;
			return __test;
		}
		
		public override Int32 GetId()
		{
			return RxSimulation_QueueSequenceOnTargets.messageId;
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
		/// Fields go out in this order, not in declaration order. FromBinary reads by position in
		/// the same sequence, so a moved or added field must be mirrored there, or every later
		/// field decodes from the wrong bytes.
		/// </summary>
		public override void ToBinary(ByteArray __data, Double __referenceDate)
		{
			Write_uint8(__data, this.start);
			Write_int32(__data, this.originActorId);
			Write_String(__data, this.seqName);
			Write_String(__data, this.eventUniqueId);
			Write_float_array(__data, this.hitTimes);
			Write_int32(__data, this.targetActorId);
			Write_uint8(__data, this.isImmediate);
			Write_uint8(__data, this.playIfDead);
			Write_int32_array(__data, this.actorIds);
			Write_int32(__data, this.interactorId);
			Write_uint16(__data, this.abilityId);
		}
		
		/// <summary>
		/// Mirrors ToBinary step for step; the two array reads fill the vectors already held by the
		/// fields.
		/// </summary>
		public override void FromBinary(ByteArray __data, Double __referenceDate)
		{
			this.start = Read_uint8(__data);
			this.originActorId = Read_int32(__data);
			this.seqName = Read_String(__data);
			this.eventUniqueId = Read_String(__data);
			Read_float_array(__data, this.hitTimes);
			this.targetActorId = Read_int32(__data);
			this.isImmediate = Read_uint8(__data);
			this.playIfDead = Read_uint8(__data);
			Read_int32_array(__data, this.actorIds);
			this.interactorId = Read_int32(__data);
			this.abilityId = Read_uint16(__data);
		}
		
	}
}
