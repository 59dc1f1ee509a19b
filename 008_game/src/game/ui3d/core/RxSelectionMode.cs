namespace game.ui3d.core
{
	/// <summary>
	/// Selection modes as RxDataGrid.SetSelectionMode takes them; the values are RxSelectionHelper's.
	/// </summary>
	public class RxSelectionMode : _root.Object
	{
		public const int SINGLE = (int)RxSelectionHelper.SINGLE;

		public RxSelectionMode()
		{
		}
	}
}
