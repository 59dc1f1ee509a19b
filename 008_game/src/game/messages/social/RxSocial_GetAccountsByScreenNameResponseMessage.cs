//
//  RxSocial_GetAccountsByScreenNameResponseMessage.cs
//
//  This is a C# implementation of the ActionScript RxSocial_GetAccountsByScreenNameResponseMessage class.
//

using System;
using _global = _root.__global;
using flash.utils;
using _root;
using String = System.String;

namespace game.messages.social
{
	/**
	 * Gets a list of friends that begins with the provided string the user wants to search for.
	 */
	public class RxSocial_GetAccountsByScreenNameResponseMessage : engine.network.RxNetMessageBase
	{
		/// <summary>
		/// Returned by GetId to identify this message type.
		/// </summary>
		public const int messageId = 41156;
		/// <summary>
		/// The request is embedded in the response and serialized first, using its own layout of
		/// screenName, offerType and isAutoFriend.
		/// </summary>
		public RxSocial_GetAccountsByScreenNameRequestMessage request = new RxSocial_GetAccountsByScreenNameRequestMessage();
		/// <summary>
		/// The account entries are strings, but they are sized and encoded by the RxGukey array
		/// helpers, not plain string helpers.
		/// </summary>
		public Vector<String> accounts = new Vector<String>(0, false);
		
		public const bool fixedSize = false;
		
		public RxSocial_GetAccountsByScreenNameResponseMessage()
		{
		}
		
		/// <summary>
		/// The size is the request's size (two strings plus 1 byte for the boolean) plus the size
		/// of the gukey array.
		/// </summary>
		public override Int32 GetBinarySize(Double __referenceDate)
		{
			Int32 __test;
			__test = this.request.GetBinarySize(__referenceDate);
			__test += GetSize_RxGukey_array(this.accounts);
			return __test;
		}
		
		public override Int32 GetId()
		{
			return RxSocial_GetAccountsByScreenNameResponseMessage.messageId;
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
		/// Writes the request, then the accounts. FromBinary reads into the existing request object
		/// and vector in that order.
		/// </summary>
		public override void ToBinary(ByteArray __data, Double __referenceDate)
		{
			this.request.ToBinary(__data, __referenceDate);
			Write_RxGukey_array(__data, this.accounts);
		}
		
		public override void FromBinary(ByteArray __data, Double __referenceDate)
		{
			this.request.FromBinary(__data, __referenceDate);
			Read_RxGukey_array(__data, this.accounts);
		}
		
	}
}
