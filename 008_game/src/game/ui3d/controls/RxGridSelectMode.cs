namespace game.ui3d.controls
{
	/// <summary>
	/// Selection helper modes for grids. RxSelectionHelper treats NONE (3) and SINGLE_TOGGLE (1)
	/// specially; MOUSE_DOWN takes its plain select path, like SINGLE.
	/// </summary>
	public class RxGridSelectMode : _root.Object
	{
		public const uint MOUSE_DOWN = 2;

		public RxGridSelectMode()
		{
		}
	}
}
