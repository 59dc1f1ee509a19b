using game.ui3d.core;

namespace game.ui3d.social
{
	/// <summary>
	/// Selection modes for the social panels' grids; the values are RxSelectionHelper's.
	/// </summary>
	public class RxAptClientSelection : _root.Object
	{
		public const int SELECTION_MODE_SINGLE = (int)RxSelectionHelper.SINGLE;
		public const int SELECTION_MODE_TOGGLE = (int)RxSelectionHelper.SINGLE_TOGGLE;

		public RxAptClientSelection()
		{
		}
	}
}
