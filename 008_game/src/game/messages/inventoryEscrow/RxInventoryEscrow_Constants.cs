/*
 * Holds escrow type numbers only: four types numbered 0 to 3, with NUM_ESCROW_TYPES as their
 * count. It has no instance fields or encoding overrides.
 */
namespace game.messages.inventoryEscrow
{
	public class RxInventoryEscrow_Constants : engine.network.RxNetMessageBase
	{
		public const System.UInt32 ESCROW_TYPE_TAILOR = 0;
		public const System.UInt32 ESCROW_TYPE_ALCHEMIST = 3;
		public const System.UInt32 NUM_ESCROW_TYPES = 4;
		public const System.UInt32 ESCROW_TYPE_FORGE = 1;
		public const System.UInt32 ESCROW_TYPE_BAKER = 2;
		
		public RxInventoryEscrow_Constants()
		: base()
		{
		}
		
		
	}
	
}
