/*
 * Fixed-size message whose whole body is one byte holding the requested level, so GetBinarySize
 * returns the constant 1 without looking at the field.
 */
using engine.network;
using flash.utils;

namespace game.messages.log
{
	public class RxLog_RequestLogLevel : RxNetMessageBase
	{
		public uint level;
		
		public const int messageId = 3649;
		
		public const int binarySize = 1;
		
		public const bool fixedSize = true;
		
		public RxLog_RequestLogLevel()
		{
		}
		
		public override int GetBinarySize(double __referenceDate)
		{
			return 1;
		}
		
		public override int GetId()
		{
			return messageId;
		}
		
		public override bool IsFixedSize()
		{
			return RxLog_RequestLogLevel.fixedSize;
		}
		
		public override bool IsCompressed()
		{
			return false;
		}
		
		public override void ToBinary(ByteArray __data, double __referenceDate)
		{
			RxNetMessageBase.Write_uint8(__data, this.level);
		}
		
		public override void FromBinary(ByteArray __data, double __referenceDate)
		{
			// Reads back the one byte written by ToBinary, giving a level from 0 to 255.
			this.level = RxNetMessageBase.Read_uint8(__data);
		}
	}
}
