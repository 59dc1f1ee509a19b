/*
 * Fixed-size message whose whole body is one 16-bit failureFlags value, so binarySize is 2 and
 * IsFixedSize reports true.
 */
using PlayScript;

namespace game.messages.crafting
{
	public class RxTournament_ExchangeResponse : engine.network.RxNetMessageBase
	{
		public uint failureFlags;

		public const int messageId = 64520;

		public const int binarySize = 2;

		public const bool fixedSize = true;

		public RxTournament_ExchangeResponse()
		{
		}

		public override int GetBinarySize(double __referenceDate)
		{
			return RxTournament_ExchangeResponse.binarySize;
		}

		public override int GetId()
		{
			return RxTournament_ExchangeResponse.messageId;
		}

		public override bool IsFixedSize()
		{
			return RxTournament_ExchangeResponse.fixedSize;
		}

		public override bool IsCompressed()
		{
			return false;
		}

		public override void ToBinary(flash.utils.ByteArray __data, double __referenceDate)
		{
			// Only the low 16 bits of the uint field fit in those 2 bytes.
			engine.network.RxNetMessageBase.Write_uint16(__data, this.failureFlags);
		}

		public override void FromBinary(flash.utils.ByteArray __data, double __referenceDate)
		{
			this.failureFlags = engine.network.RxNetMessageBase.Read_uint16(__data);
		}
	}
}
