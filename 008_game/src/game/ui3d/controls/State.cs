using game.ui3d.core;

namespace game.ui3d.controls
{
	/// <summary>
	/// Invalidation flags of RxUI3DElement under short names, for InvalidateState and
	/// ValidateState.
	/// </summary>
	public class State : _root.Object
	{
		public const uint BOUNDS = RxUI3DElement.INVALIDATE_BOUNDS;
		public const uint VISIBILITY = RxUI3DElement.INVALIDATE_VISIBILITY;

		public State()
		{
		}
	}
}
