using _root;
using game.ui3d.graphics;

namespace game.ui3d.controls
{
	/// <summary>
	/// Refresh flags for RxUIDynamicVertexSet.FlagForRefresh, named by what changed on a glyph.
	/// </summary>
	public enum VertexSetUpdateFlags : uint
	{
		MATRIX = RxUIDynamicVertexSet.REFRESH_TRANSFORM,
		RENDER_INDEX = RxUIDynamicVertexSet.REFRESH_DEPTH,
		ARGB = RxUIDynamicVertexSet.REFRESH_COLOR,
		ALL = RxUIDynamicVertexSet.REFRESH_ALL
	}
}
