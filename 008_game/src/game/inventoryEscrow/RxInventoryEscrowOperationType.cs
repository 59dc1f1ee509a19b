using game.messages.inventoryEscrow;

namespace game.inventoryEscrow
{
	/// <summary>
	/// Escrow slot operations, as RxInventoryEscrow_OperationRequest sends them.
	/// </summary>
	public class RxInventoryEscrowOperationType : _root.Object
	{
		public const uint kOperationType_DebugSpeedup = RxInventoryEscrow_OperationRequest.OP_DEBUG_SPEED_UP;

		public RxInventoryEscrowOperationType()
		{
		}
	}
}
