/*
 * Defines message 51991 with no fields and a zero-byte payload, marked fixed size, so its id alone
 * identifies it.
 */
using _root;
using flash.utils;
using engine.network;
using flash.display;
using PlayScript;
using playscript;

namespace game.messages.specialevents
{
	public class RxSpecialEvents_DebugCollectInProgressLeaderboards : RxNetMessageBase
	{

		public const  int messageId = 51991;

		/// <summary>
		/// The value 0 matches what GetBinarySize returns, so the two must change together.
		/// </summary>
		public const  int binarySize = 0;

		public const  bool fixedSize = true;

		public RxSpecialEvents_DebugCollectInProgressLeaderboards() : base()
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
			return RxSpecialEvents_DebugCollectInProgressLeaderboards.fixedSize;
		}
		
		override public bool IsCompressed()
		{
			return false;
		}
		
		/// <summary>
		/// Left empty because there is no data to write; the message means what it means through
		/// its id alone.
		/// </summary>
		override public void ToBinary(ByteArray __data, double __referenceDate)
		{
		}
		
		override public void FromBinary(ByteArray __data, double __referenceDate)
		{
		}
	}

}
