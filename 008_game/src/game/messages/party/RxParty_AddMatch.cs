/*
 * Party match request, id 40340, carrying a list of desired map ids. Each id is written as a
 * 16-bit value, so entries must stay within 0–65535 even though the vector holds uint.
 */
using engine.network;
using flash.utils;
using _root;

namespace game.messages.party
{
	public class RxParty_AddMatch : RxNetMessageBase
	{
		public Vector<uint> desiredMaps = new Vector<uint>(0u);
		public const int messageId = 40340;
		public const bool fixedSize = false;

		public RxParty_AddMatch()
		{
		}

		public override int GetBinarySize(double __referenceDate)
		{
			// The size follows the array's length, so an empty list gives the helper's size for an
			// empty uint16 array.
			return GetSize_uint16_array(this.desiredMaps);
		}

		public override int GetId()
		{
			return 40340;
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
		}

		public override void FromBinary(ByteArray __data, double __referenceDate)
		{
			// Fills the existing desiredMaps vector instead of assigning a new one.
			Read_uint16_array(__data, this.desiredMaps);
		}
	}
}
