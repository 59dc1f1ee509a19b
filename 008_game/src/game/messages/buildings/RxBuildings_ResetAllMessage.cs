/*
 * A payload-free message identified only by id 17967: its size is zero, it reports a fixed size,
 * and both serialization methods do nothing.
 */
using flash.utils;
using engine.network;

namespace game.messages.buildings
{
	public class RxBuildings_ResetAllMessage : RxNetMessageBase
	{
		public const int messageId = 17967;
		/// <summary>
		/// binarySize, GetBinarySize, fixedSize and IsFixedSize all describe the same empty body
		/// and must change together if a field is added.
		/// </summary>
		public const int binarySize = 0;

		public const bool fixedSize = true;
		
		public RxBuildings_ResetAllMessage()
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
