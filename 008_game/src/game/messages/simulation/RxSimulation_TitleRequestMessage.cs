//
//  RxSimulation_TitleRequestMessage.cs
//
//  This is a C# implementation of the ActionScript RxSimulation_TitleRequestMessage class.
//

using System;
using _global = _root.__global;
using flash.utils;
using _root;
using String = System.String;

namespace game.messages.simulation
{
	public class RxSimulation_TitleRequestMessage : engine.network.RxNetMessageBase
	{
		/// <summary>
		/// Returned by GetId to identify this message type.
		/// </summary>
		public const int messageId = 5117;
		/// <summary>
		/// titleInd is the only payload, and it is a string even though it is used as an index.
		/// </summary>
		public String titleInd;
		
		public const bool fixedSize = false;
		
		public RxSimulation_TitleRequestMessage()
		{
		}
		
		/// <summary>
		/// There are no fixed-width fields, so the size is whatever GetSize_String reports for
		/// titleInd.
		/// </summary>
		public override Int32 GetBinarySize(Double __referenceDate)
		{
			Int32 __test;
			__test = GetSize_String(this.titleInd);
			return __test;
		}
		
		public override Int32 GetId()
		{
			return RxSimulation_TitleRequestMessage.messageId;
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
		/// The body is the single string, which FromBinary reads back.
		/// </summary>
		public override void ToBinary(ByteArray __data, Double __referenceDate)
		{
			Write_String(__data, this.titleInd);
		}
		
		public override void FromBinary(ByteArray __data, Double __referenceDate)
		{
			this.titleInd = Read_String(__data);
		}
		
	}
}
