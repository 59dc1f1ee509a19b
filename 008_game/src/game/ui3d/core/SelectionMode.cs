namespace game.ui3d.core
{
	/// <summary>
	/// Selection modes as RxDataGrid.SetSelectionMode takes them; the values are RxSelectionHelper's.
	/// </summary>
	public class SelectionMode : _root.Object
	{
		public const int SELECT_SINGLE = (int)RxSelectionHelper.SINGLE;

		public SelectionMode()
		{
		}
	}
}
