//
//  RxSocial_InboxUpdateMessage.cs
//
//  This is a C# implementation of the ActionScript RxSocial_InboxUpdateMessage class.
//

using System;
using _global = _root.__global;
using flash.utils;
using _root;
using game.messages.social;

namespace game.messages.social
{
	public class RxSocial_InboxUpdateMessage : engine.network.RxNetMessageBase
	{
		/// <summary>
		/// Returned by GetId to identify this message type.
		/// </summary>
		public const int messageId = 44963;
		/// <summary>
		/// inbox starts empty, and FromBinary fills this existing vector through the object-array
		/// helper.
		/// </summary>
		public Vector<RxSocial_InboxItem> inbox = new Vector<RxSocial_InboxItem>(0, false);
		
		public const bool fixedSize = false;
		
		public RxSocial_InboxUpdateMessage()
		{
		}
		
		/// <summary>
		/// The message is sized as an array of RxSocial_InboxItem. Each item's size includes the
		/// RxDate for its creationDate, which is why the reference date is passed along.
		/// </summary>
		public override Int32 GetBinarySize(Double __referenceDate)
		{
			Int32 __test;
			__test = GetSize_object_array(this.inbox, typeof(RxSocial_InboxItem), __referenceDate);
			return __test;
		}
		
		public override Int32 GetId()
		{
			return RxSocial_InboxUpdateMessage.messageId;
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
		/// Writing and reading must pass the same element type and reference date, so each item's
		/// creationDate decodes against the same base.
		/// </summary>
		public override void ToBinary(ByteArray __data, Double __referenceDate)
		{
			Write_object_array(__data, this.inbox, typeof(RxSocial_InboxItem), __referenceDate);
		}
		
		public override void FromBinary(ByteArray __data, Double __referenceDate)
		{
			Read_object_array(__data, this.inbox, typeof(RxSocial_InboxItem), __referenceDate);
		}
		
	}
}
