using engine.network;
using flash.utils;
using _root;

namespace game.messages.login
{
	/// <summary>
	/// Similar to a DiscMessage (code 10), but should be used when the disconnect comes due to failure/hang-up. Sent
	/// from the client to server and vice versa. This informs on the reason for the disconnect.
	/// </summary>
	public class RxLogin_HangUpMessage : RxNetMessageBase
	{
		public const int messageId = 5;
		
		public const int binarySize = 0;
		
		public const bool fixedSize = true;
		
		public RxLogin_HangUpMessage()
		{
		}
		
		/// <summary>
		/// This message has no payload. It is identified by its id alone, so both serializers leave
		/// the buffer untouched.
		/// </summary>
		public override int GetBinarySize(double __referenceDate)
		{
			return 0;
		}
		
		public override int GetId()
		{
			return messageId;
		}
		
		public override bool IsFixedSize()
		{
			return RxLogin_HangUpMessage.fixedSize;
		}
		
		public override bool IsCompressed()
		{
			return false;
		}
		
		public override void ToBinary(ByteArray __data, double __referenceDate)
		{
		}
		
		public override void FromBinary(ByteArray __data, double __referenceDate)
		{
		}
	}
}
