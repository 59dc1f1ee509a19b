using _root;

namespace game.ui3d.controls
{
	/// <summary>
	/// Z-sort layers of a render group; layer 2 is the last drawn, on top of the others.
	/// </summary>
	public enum ZSortLayer
	{
		INDICATORS = 2
	}
}
