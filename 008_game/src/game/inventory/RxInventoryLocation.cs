using game.messages.inventoryPresentation;

namespace game.inventory
{
	/// <summary>
	/// Where an item sits. PLAYER is the local player's bags.
	/// </summary>
	public class RxInventoryLocation : _root.Object
	{
		public const int PLAYER = RxInventory_Type.general;

		public RxInventoryLocation()
		{
		}
	}
}
