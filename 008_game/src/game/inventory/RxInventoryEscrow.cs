using game.messages.inventoryEscrow;

namespace game.inventory
{
	/// <summary>
	/// Escrow (timed delivery) constants. Type numbers the escrows as the server does (tailor 0,
	/// forge 1, baker 2, alchemist 3) and adds common, the escrow for timed store deliveries; max
	/// is their count. SlotState follows the slot data's state: idle, or crafting while a
	/// delivery is pending.
	/// </summary>
	public class RxInventoryEscrow : _root.Object
	{
		public class Type : _root.Object
		{
			public const uint tailor = RxInventoryEscrow_Constants.ESCROW_TYPE_TAILOR;
			public const uint forge = RxInventoryEscrow_Constants.ESCROW_TYPE_FORGE;
			public const uint baker = RxInventoryEscrow_Constants.ESCROW_TYPE_BAKER;
			public const uint alchemist = RxInventoryEscrow_Constants.ESCROW_TYPE_ALCHEMIST;
			public const uint common = RxInventoryEscrow_Constants.NUM_ESCROW_TYPES;
			public const uint max = common + 1;

			public Type()
			{
			}
		}

		public class SlotState : _root.Object
		{
			public const uint idle = RxInventoryEscrow_SlotData.STATE_IDLE;
			public const uint crafting = RxInventoryEscrow_SlotData.STATE_ACTIVE;

			public SlotState()
			{
			}
		}

		public RxInventoryEscrow()
		{
		}
	}
}
