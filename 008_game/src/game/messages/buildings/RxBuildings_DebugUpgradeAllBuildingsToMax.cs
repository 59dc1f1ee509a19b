/*
 * Message 54147 with no payload. It is fixed-size with a binary size of 0, and both serialization
 * methods do nothing, so the id alone carries its meaning.
 */
using flash.utils;
using engine.network;

namespace game.messages.buildings
{
	public class RxBuildings_DebugUpgradeAllBuildingsToMax : RxNetMessageBase
	{
		public const int messageId = 54147;
		public const bool fixedSize = true;
		public const int binarySize = 0;

		public RxBuildings_DebugUpgradeAllBuildingsToMax()
		{
		}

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
			// Returns a literal true rather than fixedSize; the two agree.
			return true;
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
