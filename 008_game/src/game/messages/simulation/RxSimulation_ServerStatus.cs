//
//  RxSimulation_ServerStatus.cs
//
//  This is a C# implementation of the ActionScript RxSimulation_ServerStatus class.
//

using System;
using _global = _root.__global;
using flash.utils;
using _root;

namespace game.messages.simulation
{
	/**
	 * Possible states for a game world.
	 */
	public class RxSimulation_ServerStatus : engine.network.RxNetMessageBase
	{
		/// <summary>
		/// Returned by GetId to identify this message type.
		/// </summary>
		public const int messageId = 19395;
		/// <summary>
		/// isDraining is sent as a single byte and is the whole message.
		/// </summary>
		public UInt32 isDraining;
		/// <summary>
		/// binarySize and GetBinarySize both give 1, which matches the one uint8 written.
		/// </summary>
		public const int binarySize = 1;
		public const bool fixedSize = true;
		
		public RxSimulation_ServerStatus()
		{
		}
		
		public override Int32 GetBinarySize(Double __referenceDate)
		{
			return 1;
		}
		
		public override Int32 GetId()
		{
			return RxSimulation_ServerStatus.messageId;
		}
		
		public override Boolean IsFixedSize()
		{
			return true;
		}
		
		public override Boolean IsCompressed()
		{
			return false;
		}
		
		/// <summary>
		/// Writes one byte; FromBinary reads the same byte back into isDraining.
		/// </summary>
		public override void ToBinary(ByteArray __data, Double __referenceDate)
		{
			Write_uint8(__data, this.isDraining);
		}
		
		public override void FromBinary(ByteArray __data, Double __referenceDate)
		{
			this.isDraining = Read_uint8(__data);
		}
		
	}
}
