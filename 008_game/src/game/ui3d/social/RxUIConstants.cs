using game.ui3d.core;

namespace game.ui3d.social
{
	/// <summary>
	/// Event types and selection modes used by the social panels.
	/// </summary>
	public class RxUIConstants : _root.Object
	{
		/// <summary>
		/// Sent by a grid's selection helper when the selected index changes.
		/// </summary>
		public const string SELECTION_CHANGED = "RxSelectionChanged";

		/// <summary>
		/// Sent by a grid's scroll helper when a scroll comes to rest.
		/// </summary>
		public const string SCROLL_END = "RxScrollEnd";

		public RxUIConstants()
		{
		}

		public class SelectionMode : _root.Object
		{
			public const int SINGLE = (int)RxSelectionHelper.SINGLE;

			public SelectionMode()
			{
			}
		}
	}
}
