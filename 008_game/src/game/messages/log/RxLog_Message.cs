/*
 * Carries a log entry made of a title, a details text and a one-byte severity. On the wire the two
 * strings come first, then severity, and FromBinary reads them back in that same order.
 */
using engine.network;
using flash.utils;

namespace game.messages.log
{
	public class RxLog_Message : RxNetMessageBase
	{
		/// <summary>
		/// Severity levels run from TRACE 0 up to ERROR 4 in rising order, with NONE at 255, so
		/// every level fits the single byte written.
		/// </summary>
		public const uint INFO = 2;
		
		public const uint NONE = 255;
		
		public const uint TRACE = 0;
		
		public const uint WARNING = 3;
		
		public const uint ERROR = 4;
		
		public const uint DEBUG = 1;
		
		public uint severity;
		
		public string title;
		
		public string details;
		
		public const int messageId = 18301;
		
		public const bool fixedSize = false;
		
		public RxLog_Message()
		{
		}
		
		public override int GetBinarySize(double __referenceDate)
		{
			// Two encoded strings plus one byte for severity.
			return RxNetMessageBase.GetSize_String(this.title) + RxNetMessageBase.GetSize_String(this.details) + 1;
		}
		
		public override int GetId()
		{
			return messageId;
		}
		
		public override bool IsFixedSize()
		{
			return RxLog_Message.fixedSize;
		}
		
		public override bool IsCompressed()
		{
			return false;
		}
		
		public override void ToBinary(ByteArray __data, double __referenceDate)
		{
			RxNetMessageBase.Write_String(__data, this.title);
			RxNetMessageBase.Write_String(__data, this.details);
			RxNetMessageBase.Write_uint8(__data, this.severity);
		}
		
		public override void FromBinary(ByteArray __data, double __referenceDate)
		{
			this.title = RxNetMessageBase.Read_String(__data);
			this.details = RxNetMessageBase.Read_String(__data);
			this.severity = RxNetMessageBase.Read_uint8(__data);
		}
	}
}
