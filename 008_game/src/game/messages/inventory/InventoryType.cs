namespace game.messages.inventory
{
	/// <summary>
	/// Inventory ids by owner: the character inventory is the hero's bag (RxInventory_Type.general),
	/// where the action bar's slots find their consumables.
	/// </summary>
	public class InventoryType : _root.Object
	{
		public const int CHARACTER_INVENTORY = game.messages.inventoryPresentation.RxInventory_Type.general;

		public InventoryType()
		{
		}
	}
}
