using flash.events;

namespace game.ui.data
{
	/// <summary>
	/// An indexed item source for data grids. It sends RxDataProviderEvent when items are added,
	/// removed, replaced, filtered or when the source changes.
	/// </summary>
	public interface RxIDataCollection : IEventDispatcher
	{
		int GetLength();

		object GetItemAt(int index);

		/// <summary>
		/// -1 when the item is not in the collection.
		/// </summary>
		int GetIndexOfItem(object item);

		object RemoveItem(object item);

		object RemoveItemAt(int index);
	}
}
