/*
 * Tournament reward claim, id 16626, whose fixed one-byte body is the jewel quality.
 * RxTournament_JewelQualities defines uint codes 0–4, which fit in this byte.
 */
using engine.network;
using flash.utils;

namespace game.messages.mission
{
	public class RxTournament_ClaimReward : RxNetMessageBase
	{
		/// <summary>
		/// Written with Write_uint8, so it must stay within 0–255.
		/// </summary>
		public uint jewelQuality;
		public const int messageId = 16626;
		public const int binarySize = 1;
		public const bool fixedSize = true;

		public RxTournament_ClaimReward()
		{
		}

		public override int GetBinarySize(double __referenceDate)
		{
			return 1;
		}

		public override int GetId()
		{
			return 16626;
		}

		public override bool IsFixedSize()
		{
			return true;
		}

		public override bool IsCompressed()
		{
			return false;
		}

		public override void ToBinary(ByteArray __data, double __referenceDate)
		{
			Write_uint8(__data, this.jewelQuality);
		}

		public override void FromBinary(ByteArray __data, double __referenceDate)
		{
			// The single byte read here is the whole payload.
			this.jewelQuality = Read_uint8(__data);
		}
	}
}
