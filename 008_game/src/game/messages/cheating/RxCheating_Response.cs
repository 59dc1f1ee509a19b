/*
 * Has no fields: it uses id 19000, declares a size of 0, and its serialization methods write and
 * read nothing.
 */
using flash.utils;
using engine.network;

namespace game.messages.cheating
{
	/*This response just acknowledges that the cheat command was received.
       */
	public class RxCheating_Response : RxNetMessageBase
	{
		public const int messageId = 19000;
		public const int binarySize = 0;

		/// <summary>
		/// fixedSize, binarySize, IsFixedSize and GetBinarySize describe one zero-byte body and
		/// should be kept consistent.
		/// </summary>
		public const bool fixedSize = true;
		
		public RxCheating_Response()
		{
		}

		override public int GetBinarySize(double __referenceDate)
		{
			return 0;
		}
		
		override public int GetId()
		{
			return messageId;
		}
		
		override public bool IsFixedSize()
		{
			return true;
		}

		override public bool IsCompressed()
		{
			return false;
		}
		
		override public void ToBinary(ByteArray __data, double __referenceDate)
		{
		}
		
		override public void FromBinary(ByteArray __data, double __referenceDate)
		{
		}
	}
}
