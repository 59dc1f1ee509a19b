//
//  RxSimulation_Spawner.cs
//
//  This is a C# implementation of the ActionScript RxSimulation_SpawnerOverride class.
//

using System;
using _global = _root.__global;
using flash.utils;
using _root;
using String = System.String;

namespace game.messages.simulation
{
	public class RxSimulation_SpawnerOverride : engine.network.RxNetMessageBase
	{
		/// <summary>
		/// spawnerField and overrideValue are both strings sent as a pair.
		/// </summary>
		public String spawnerField;
		public String overrideValue;
		
		public const bool fixedSize = false;
		
		public RxSimulation_SpawnerOverride()
		{
		}
		
		/// <summary>
		/// The size is the sum of the two string sizes, with no fixed part.
		/// </summary>
		public override Int32 GetBinarySize(Double __referenceDate)
		{
			Int32 __test;
			__test = GetSize_String(this.spawnerField);
			__test += GetSize_String(this.overrideValue);
			return __test;
		}
		
		/// <summary>
		/// spawnerField goes first, then overrideValue. FromBinary reads them in that order, so
		/// swapping only one side would exchange the two values.
		/// </summary>
		public override void ToBinary(ByteArray __data, Double __referenceDate)
		{
			Write_String(__data, this.spawnerField);
			Write_String(__data, this.overrideValue);
		}
		
		public override void FromBinary(ByteArray __data, Double __referenceDate)
		{
			this.spawnerField = Read_String(__data);
			this.overrideValue = Read_String(__data);
		}
		
	}
}
