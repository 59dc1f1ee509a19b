/*
 * Signals a joined-completed-level event with message id 60783 and no payload: it is fixed size,
 * zero bytes long, and has empty write and read bodies.
 */
using _root;
using flash.utils;
using engine.network;
using flash.display;
using PlayScript;
using playscript;

namespace game.messages.statistics
{
	public class RxStatistics_JoinedCompletedLevel : RxNetMessageBase
	{

		public const  int messageId = 60783;

		public const  int binarySize = 0;

		public const  bool fixedSize = true;

		public RxStatistics_JoinedCompletedLevel() : base()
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
			return RxStatistics_JoinedCompletedLevel.fixedSize;
		}
		
		override public bool IsCompressed()
		{
			return false;
		}
		
		/// <summary>
		/// There is nothing to encode, since the id alone carries the meaning. binarySize 0 must
		/// stay in step with GetBinarySize.
		/// </summary>
		override public void ToBinary(ByteArray __data, double __referenceDate)
		{
		}
		
		override public void FromBinary(ByteArray __data, double __referenceDate)
		{
		}
	}

}
