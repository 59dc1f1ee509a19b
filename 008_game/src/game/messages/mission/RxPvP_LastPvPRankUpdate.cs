/*
 * Carries a PvP rank as message 4461, whose body is a single byte written by ToBinary and read
 * back by FromBinary.
 */
using engine.network;
using flash.utils;

namespace game.messages.mission
{
	public class RxPvP_LastPvPRankUpdate : RxNetMessageBase
	{
		/// <summary>
		/// Sent as one byte, so values must stay within 0–255.
		/// </summary>
		public uint pvpRank;
		public const int messageId = 4461;
		/// <summary>
		/// Matches GetBinarySize below; both change together if a field is added.
		/// </summary>
		public const int binarySize = 1;
		public const bool fixedSize = true;

		public RxPvP_LastPvPRankUpdate()
		{
		}

		public override int GetBinarySize(double __referenceDate)
		{
			return 1;
		}

		public override int GetId()
		{
			return 4461;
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
			Write_uint8(__data, this.pvpRank);
		}

		public override void FromBinary(ByteArray __data, double __referenceDate)
		{
			this.pvpRank = Read_uint8(__data);
		}
	}
}
