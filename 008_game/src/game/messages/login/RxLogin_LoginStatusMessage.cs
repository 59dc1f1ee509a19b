/*
 * Extends the connect status message with a one-byte flag set. The inherited status code and
 * status string are written first, then flags, and reading follows the same order.
 */
using engine.network;
using flash.utils;
using _root;

namespace game.messages.login
{
	public class RxLogin_LoginStatusMessage : RxLogin_ConnectStatusMessage
	{
		/// <summary>
		/// Flag bits 1, 2, 32, 64 and 128 are independent and may be combined, and all lie within
		/// the single byte written.
		/// </summary>
		public const uint FLAG_CHARACTER_CREATED = 1;
		
		public const uint FLAG_PERMISSION_COMMAND_CONSOLE_DISPLAY = 128;
		
		public const uint FLAG_PERMISSION_LIMITED_CONSOLE_DISPLAY = 32;
		
		public const uint FLAG_PERMISSION_DEBUG_NODE_DISPLAY = 64;
		
		public const uint FLAG_FAKE_LOGIN = 2;
		
		public uint flags;
		
		public const int messageId = 15669;
		
		public const bool fixedSize = false;
		
		public RxLogin_LoginStatusMessage()
		{
		}
		
		public override int GetBinarySize(double __referenceDate)
		{
			// Base size for the status code and string, plus one byte for flags.
			return base.GetBinarySize(__referenceDate) + 1;
		}
		
		public override int GetId()
		{
			return messageId;
		}
		
		public override bool IsFixedSize()
		{
			return RxLogin_LoginStatusMessage.fixedSize;
		}
		
		public override bool IsCompressed()
		{
			return false;
		}
		
		public override void ToBinary(ByteArray __data, double __referenceDate)
		{
			base.ToBinary(__data, __referenceDate);
			RxNetMessageBase.Write_uint8(__data, this.flags);
		}
		
		public override void FromBinary(ByteArray __data, double __referenceDate)
		{
			base.FromBinary(__data, __referenceDate);
			this.flags = RxNetMessageBase.Read_uint8(__data);
		}
	}
}
