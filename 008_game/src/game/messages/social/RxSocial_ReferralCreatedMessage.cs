/*
 * Carries one referredBy string under message id 17450. It reports a variable size because the
 * string's length sets the encoded length, and sizing, writing and reading each handle only that
 * field.
 */
using _root;
using flash.utils;
using engine.network;
using flash.display;
using PlayScript;
using playscript;

namespace game.messages.social
{
	public class RxSocial_ReferralCreatedMessage : RxNetMessageBase
	{
		
		public string referredBy = default(string);
		
		public const  int messageId = 17450;

		public const  bool fixedSize = false;

		public RxSocial_ReferralCreatedMessage() : base()
		{
		}

		override public int GetBinarySize(double __referenceDate)
		{
			return GetSize_String(referredBy);
		}
		
		override public int GetId()
		{
			return messageId;
		}

		override public bool IsFixedSize()
		{
			return RxSocial_ReferralCreatedMessage.fixedSize;
		}
		
		override public bool IsCompressed()
		{
			return false;
		}
		
		override public void ToBinary(ByteArray __data, double __referenceDate)
		{
			Write_String(__data, referredBy);
		}
		
		/// <summary>
		/// Reads back exactly what ToBinary wrote, so both sides must agree on this single string.
		/// </summary>
		override public void FromBinary(ByteArray __data, double __referenceDate)
		{
			referredBy = Read_String(__data);
		}
	}

}
