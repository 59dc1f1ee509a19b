using engine.network;
using flash.utils;

namespace game.messages.login
{
	public class RxLogin_JoinRequest : RxNetMessageBase
	{
		public string sessionId;
		
		public const int messageId = 55726;
		
		public const bool fixedSize = false;
		
		public RxLogin_JoinRequest()
		{
		}
		
		/// <summary>
		/// Variable size because the encoded string carries its own length.
		/// </summary>
		public override int GetBinarySize(double __referenceDate)
		{
			return RxNetMessageBase.GetSize_String(this.sessionId);
		}
		
		public override int GetId()
		{
			return messageId;
		}
		
		public override bool IsFixedSize()
		{
			return RxLogin_JoinRequest.fixedSize;
		}
		
		public override bool IsCompressed()
		{
			return false;
		}
		
		public override void ToBinary(ByteArray __data, double __referenceDate)
		{
			RxNetMessageBase.Write_String(__data, this.sessionId);
		}
		
		public override void FromBinary(ByteArray __data, double __referenceDate)
		{
			this.sessionId = RxNetMessageBase.Read_String(__data);
		}
	}
}
