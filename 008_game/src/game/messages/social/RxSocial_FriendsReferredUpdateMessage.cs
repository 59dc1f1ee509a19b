//
//  RxSocial_FriendsReferredUpdateMessage.cs
//
//  This is a C# implementation of the ActionScript RxSocial_FriendsReferredUpdateMessage class.
//

using System;
using _global = _root.__global;
using flash.utils;
using _root;

namespace game.messages.social
{
	public class RxSocial_FriendsReferredUpdateMessage : engine.network.RxNetMessageBase
	{
		/// <summary>
		/// Returned by GetId to identify this message type.
		/// </summary>
		public const int messageId = 19347;
		/// <summary>
		/// friendsReferred is UInt32 in memory but sent as uint16, so the wire field holds only 0
		/// to 65535.
		/// </summary>
		public UInt32 friendsReferred;
		/// <summary>
		/// binarySize and GetBinarySize both give 2, matching the single uint16.
		/// </summary>
		public const int binarySize = 2;
		public const bool fixedSize = true;
		
		public RxSocial_FriendsReferredUpdateMessage()
		{
		}
		
		public override Int32 GetBinarySize(Double __referenceDate)
		{
			return 2;
		}
		
		public override Int32 GetId()
		{
			return RxSocial_FriendsReferredUpdateMessage.messageId;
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
		/// Writes the two-byte count, which FromBinary reads back.
		/// </summary>
		public override void ToBinary(ByteArray __data, Double __referenceDate)
		{
			Write_uint16(__data, this.friendsReferred);
		}
		
		public override void FromBinary(ByteArray __data, Double __referenceDate)
		{
			this.friendsReferred = Read_uint16(__data);
		}
		
	}
}
