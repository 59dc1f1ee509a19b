/*
 * Carries one connection string under message id 3; its size is the encoded string size, and it is
 * written and read as the only field.
 */
using engine.network;
using flash.utils;
using _root;

namespace game.messages.login
{
	public class RxLogin_ConnectMessage : RxNetMessageBase
	{
		public string connectData;
		
		public const int messageId = 3;
		
		public const bool fixedSize = false;
		
		public RxLogin_ConnectMessage()
		{
		}
		
		public override int GetBinarySize(double __referenceDate)
		{
			return RxNetMessageBase.GetSize_String(this.connectData);
		}
		
		public override int GetId()
		{
			return messageId;
		}
		
		public override bool IsFixedSize()
		{
			return RxLogin_ConnectMessage.fixedSize;
		}
		
		public override bool IsCompressed()
		{
			return false;
		}
		
		public override void ToBinary(ByteArray __data, double __referenceDate)
		{
			RxNetMessageBase.Write_String(__data, this.connectData);
		}
		
		public override void FromBinary(ByteArray __data, double __referenceDate)
		{
			// Overwrites connectData with the decoded string; the message has no other content.
			this.connectData = RxNetMessageBase.Read_String(__data);
		}
	}
}
