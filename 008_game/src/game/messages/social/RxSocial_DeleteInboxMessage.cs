//
//  RxSocial_DeleteInboxMessage.cs
//
//  This is a C# implementation of the ActionScript RxSocial_DeleteInboxMessage class.
//

using System;
using _global = _root.__global;
using flash.utils;
using _root;
using String = System.String;

namespace game.messages.social
{
	public class RxSocial_DeleteInboxMessage : engine.network.RxNetMessageBase
	{
		/// <summary>
		/// Returned by GetId to identify this message type.
		/// </summary>
		public const int messageId = 38156;
		/// <summary>
		/// type and id are both strings. On the wire, id comes first.
		/// </summary>
		public String type;
		public String id;
		
		public const bool fixedSize = false;
		
		public RxSocial_DeleteInboxMessage()
		{
		}
		
		/// <summary>
		/// The size is the sum of the two string sizes, with no fixed part.
		/// </summary>
		public override Int32 GetBinarySize(Double __referenceDate)
		{
			Int32 __test;
			__test = GetSize_String(this.type);
			__test += GetSize_String(this.id);
			return __test;
		}
		
		public override Int32 GetId()
		{
			return RxSocial_DeleteInboxMessage.messageId;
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
		/// Writes id, then type. FromBinary reads in the same order, so swapping only one side
		/// would exchange the two strings.
		/// </summary>
		public override void ToBinary(ByteArray __data, Double __referenceDate)
		{
			Write_String(__data, this.id);
			Write_String(__data, this.type);
		}
		
		public override void FromBinary(ByteArray __data, Double __referenceDate)
		{
			this.id = Read_String(__data);
			this.type = Read_String(__data);
		}
		
	}
}
