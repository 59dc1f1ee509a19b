using game.messages.inventoryPresentation;

namespace game.inventory
{
	/// <summary>
	/// Local inventory types as the server numbers them (RxInventory_Type): bags, vault and one
	/// equipment inventory per class. kInventoryType_Invalid is outside that range, so
	/// RxInventoryManager.GetLocalPlayerInventory returns null for it.
	/// </summary>
	public class RxInventoryType : _root.Object
	{
		public const int kInventoryType_Invalid = -1;
		public const int kInventoryType_General = RxInventory_Type.general;
		public const int kInventoryType_Vault = RxInventory_Type.vault;
		public const int kInventoryType_Knight = RxInventory_Type.knightEquipment;
		public const int kInventoryType_Archer = RxInventory_Type.archerEquipment;
		public const int kInventoryType_Wizard = RxInventory_Type.wizardEquipment;

		public RxInventoryType()
		{
		}
	}
}
