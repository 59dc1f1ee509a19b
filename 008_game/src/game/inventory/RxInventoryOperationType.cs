namespace game.inventory
{
	/// <summary>
	/// Item operations for RxInventoryManager.RequestItemOperation. Selling is operation 2, as the
	/// inventory panel sends it.
	/// </summary>
	public class RxInventoryOperationType : _root.Object
	{
		public const uint kITEM_OP_SELL = 2;

		public RxInventoryOperationType()
		{
		}
	}
}
