//
//  RxSimulation_SetActiveTitleRequest.cs
//
//  This is a C# implementation of the ActionScript RxSimulation_SetActiveTitleRequest class.
//

using System;
using _global = _root.__global;
using flash.utils;
using _root;
using String = System.String;

namespace game.messages.simulation
{
	/**
	 * Sets the given title as the current title.
	 */
	public class RxSimulation_SetActiveTitleRequest : engine.network.RxNetMessageBase
	{
		/// <summary>
		/// Returned by GetId to identify this message type.
		/// </summary>
		public const int messageId = 31211;
		/// <summary>
		/// title is the only payload, so the encoded size depends only on its length.
		/// </summary>
		public String title;
		
		public const bool fixedSize = false;
		
		public RxSimulation_SetActiveTitleRequest()
		{
		}
		
		/// <summary>
		/// There are no fixed-width fields, so the size is whatever GetSize_String reports for
		/// title.
		/// </summary>
		public override Int32 GetBinarySize(Double __referenceDate)
		{
			Int32 __test;
			__test = GetSize_String(this.title);
			return __test;
		}
		
		public override Int32 GetId()
		{
			return RxSimulation_SetActiveTitleRequest.messageId;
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
		/// The body is the single string, which FromBinary reads back into title.
		/// </summary>
		public override void ToBinary(ByteArray __data, Double __referenceDate)
		{
			Write_String(__data, this.title);
		}
		
		public override void FromBinary(ByteArray __data, Double __referenceDate)
		{
			this.title = Read_String(__data);
		}
		
	}
}
