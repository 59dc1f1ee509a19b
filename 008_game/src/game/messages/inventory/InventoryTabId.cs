namespace game.messages.inventory
{
	/// <summary>
	/// The player's two item tabs as inventory types: tab 0 is the bags, tab 1 the vault.
	/// </summary>
	public class InventoryTabId : _root.Object
	{
		public const int INV_TAB_0_ID = game.messages.inventoryPresentation.RxInventory_Type.general;
		public const int INV_TAB_1_ID = game.messages.inventoryPresentation.RxInventory_Type.vault;

		public InventoryTabId()
		{
		}
	}
}
