/*
 * Find-match request, id 11526: a list of desired maps, each sent as 16 bits, followed by a mode
 * written as a variable-length uint. RxParty_MatchMode lists mode codes 0–5.
 */
using engine.network;
using flash.utils;
using _root;

namespace game.messages.party
{
	public class RxParty_FindMatch : RxNetMessageBase
	{
		public Vector<uint> desiredMaps = new Vector<uint>(0u);
		public uint mode;
		public const int messageId = 11526;
		public const bool fixedSize = false;

		public RxParty_FindMatch()
		{
		}

		public override int GetBinarySize(double __referenceDate)
		{
			// Both parts vary: the array's size depends on its length and the mode's size on its
			// value.
			return GetSize_uint16_array(this.desiredMaps) + GetSize_uintv(this.mode);
		}

		public override int GetId()
		{
			return 11526;
		}

		public override bool IsFixedSize()
		{
			return false;
		}

		public override bool IsCompressed()
		{
			return false;
		}

		public override void ToBinary(ByteArray __data, double __referenceDate)
		{
			Write_uint16_array(__data, this.desiredMaps);
			Write_uintv(__data, this.mode);
		}

		public override void FromBinary(ByteArray __data, double __referenceDate)
		{
			// Fills the existing desiredMaps vector, then reads the mode that follows it.
			Read_uint16_array(__data, this.desiredMaps);
			this.mode = Read_uintv(__data);
		}
	}
}
