namespace game.messages.inventory
{
	/// <summary>
	/// Inventory ids by owner: 0 is the account inventory and 1 the character inventory, as the
	/// skill panels number them.
	/// </summary>
	public class InventoryType : _root.Object
	{
		public const int CHARACTER_INVENTORY = 1;

		public InventoryType()
		{
		}
	}
}
