namespace game.messages.inventory
{
	/// <summary>
	/// Local inventory indices to count owned items over: the main inventory (0) and the one
	/// beside it (1).
	/// </summary>
	public class RxInventoryConstants : _root.Object
	{
		public const int LOCAL_PLAYER_MAIN_INVENTORY_INDEX = game.messages.inventoryPresentation.RxInventory_Type.general;
		public const int LOCAL_PLAYER_EQUIPMENT_INVENTORY_INDEX = game.messages.inventoryPresentation.RxInventory_Type.vault;

		public RxInventoryConstants()
		{
		}
	}
}
