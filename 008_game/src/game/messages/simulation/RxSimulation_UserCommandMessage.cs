//
//  RxSimulation_UserCommandMessage.cs
//
//  This is a C# implementation of the ActionScript RxSimulation_UserCommandMessage class.
//

using System;
using _global = _root.__global;
using flash.utils;
using _root;

namespace game.messages.simulation
{
	public class RxSimulation_UserCommandMessage : engine.network.RxNetMessageBase
	{
		/// <summary>
		/// Returned by GetId to identify this message type.
		/// </summary>
		public const int messageId = 4275;
		/// <summary>
		/// CLEAR_PERSIST is command 0. MAX is 1, one past it.
		/// </summary>
		public const UInt32 USER_COMMAND_CLEAR_PERSIST = 0;
		public const UInt32 USER_COMMAND_MAX = 1;
		/// <summary>
		/// command is held as UInt32 but sent in one byte.
		/// </summary>
		public UInt32 command;
		/// <summary>
		/// The message is 1 byte in total, matching GetBinarySize and the single uint8 written.
		/// </summary>
		public const int binarySize = 1;
		public const bool fixedSize = true;
		
		public RxSimulation_UserCommandMessage()
		{
		}
		
		public override Int32 GetBinarySize(Double __referenceDate)
		{
			return 1;
		}
		
		public override Int32 GetId()
		{
			return RxSimulation_UserCommandMessage.messageId;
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
		/// Writes the command byte, which FromBinary reads back.
		/// </summary>
		public override void ToBinary(ByteArray __data, Double __referenceDate)
		{
			Write_uint8(__data, this.command);
		}
		
		public override void FromBinary(ByteArray __data, Double __referenceDate)
		{
			this.command = Read_uint8(__data);
		}
		
	}
}
