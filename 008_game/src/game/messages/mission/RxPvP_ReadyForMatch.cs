/*
 * Empty fixed-size message with id 9878: GetBinarySize is 0 and both serialization methods do
 * nothing, so the message carries nothing beyond its id.
 */
using engine.network;
using flash.utils;

namespace game.messages.mission
{
	public class RxPvP_ReadyForMatch : RxNetMessageBase
	{
		public const int messageId = 9878;
		public const int binarySize = 0;
		public const bool fixedSize = true;

		public RxPvP_ReadyForMatch()
		{
		}

		public override int GetBinarySize(double __referenceDate)
		{
			return 0;
		}

		public override int GetId()
		{
			return 9878;
		}

		public override bool IsFixedSize()
		{
			return true;
		}

		public override bool IsCompressed()
		{
			return false;
		}

		/// <summary>
		/// Nothing to write because binarySize is 0; adding a field means changing GetBinarySize
		/// and FromBinary in step.
		/// </summary>
		public override void ToBinary(ByteArray __data, double __referenceDate)
		{
		}

		public override void FromBinary(ByteArray __data, double __referenceDate)
		{
		}
	}
}
