//
//  RxSocial_GetAccountsByScreenNameRequestMessage.cs
//
//  This is a C# implementation of the ActionScript RxSocial_GetAccountsByScreenNameRequestMessage class.
//

using System;
using _global = _root.__global;
using flash.utils;
using _root;
using String = System.String;

namespace game.messages.social
{
	/**
	 * Gets a list of accounts with a screen name that begins with the provided string the user wants to search for.
	 */
	public class RxSocial_GetAccountsByScreenNameRequestMessage : engine.network.RxNetMessageBase
	{
		public const int messageId = 27793;
		public String screenName;
		public Boolean isAutoFriend;
		public String offerType;
		
		public const bool fixedSize = false;
		
		public RxSocial_GetAccountsByScreenNameRequestMessage()
		{
		}
		
		public override Int32 GetBinarySize(Double __referenceDate)
		{
			Int32 __test;
			__test = GetSize_String(this.screenName);
			__test += GetSize_String(this.offerType);
			// The 1 fixed byte is the isAutoFriend Boolean, which is written after both strings.
			__test += 1;
			return __test;
		}
		
		public override Int32 GetId()
		{
			return RxSocial_GetAccountsByScreenNameRequestMessage.messageId;
		}
		
		public override Boolean IsFixedSize()
		{
			return false;
		}
		
		public override Boolean IsCompressed()
		{
			return false;
		}
		
		public override void ToBinary(ByteArray __data, Double __referenceDate)
		{
			// FromBinary reads screenName, then offerType, then the Boolean, in this same order.
			Write_String(__data, this.screenName);
			Write_String(__data, this.offerType);
			Write_boolean(__data, this.isAutoFriend);
		}
		
		public override void FromBinary(ByteArray __data, Double __referenceDate)
		{
			this.screenName = Read_String(__data);
			this.offerType = Read_String(__data);
			this.isAutoFriend = Read_boolean(__data);
		}
		
	}
}
