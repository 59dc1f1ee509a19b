/*
 * PvP match-start message, id 6898, with a fixed 17-byte body: a one-byte force followed by a
 * player key encoded as an RxGukey.
 */
using engine.network;
using flash.utils;

namespace game.messages.mission
{
	public class RxPvP_StartMatch : RxNetMessageBase
	{
		public uint force;
		public string rumPlayerGukey;
		public const int messageId = 6898;
		/// <summary>
		/// 17 = 1 byte for force plus 16 for the gukey; changing either encoding means updating
		/// this and GetBinarySize.
		/// </summary>
		public const int binarySize = 17;
		public const bool fixedSize = true;

		public RxPvP_StartMatch()
		{
		}

		public override int GetBinarySize(double __referenceDate)
		{
			return 17;
		}

		public override int GetId()
		{
			return 6898;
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
			Write_uint8(__data, this.force);
			Write_RxGukey(__data, this.rumPlayerGukey);
		}

		public override void FromBinary(ByteArray __data, double __referenceDate)
		{
			// Reads in the order ToBinary writes: force first, then the key.
			this.force = Read_uint8(__data);
			this.rumPlayerGukey = Read_RxGukey(__data);
		}
	}
}
