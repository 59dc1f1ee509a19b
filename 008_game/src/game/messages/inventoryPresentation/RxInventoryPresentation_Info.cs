/*
 * Holds a one-byte flag set for an inventory entry and writes or reads it as a single uint8,
 * matching the binarySize of 1.
 */
using engine.network;
using flash.utils;

namespace game.messages.inventoryPresentation
{
	public class RxInventoryPresentation_Info : RxNetMessageBase
	{
		public uint flags;
		
		public const uint INVENTORY_INVALID = 65535;
		
		/// <summary>
		/// Lowest bit of flags; only the low eight bits of flags fit in the one byte written.
		/// </summary>
		public const uint FLAG_NEW = 1;
		
		public const int binarySize = 1;
		
		public const bool fixedSize = true;
		
		public RxInventoryPresentation_Info()
		{
		}
		
		public override void ToBinary(ByteArray __data, double __referenceDate)
		{
			RxNetMessageBase.Write_uint8(__data, this.flags);
		}
		
		public override void FromBinary(ByteArray __data, double __referenceDate)
		{
			this.flags = RxNetMessageBase.Read_uint8(__data);
		}
	}
}
