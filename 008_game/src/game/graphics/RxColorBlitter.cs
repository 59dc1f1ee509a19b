using _root;
using engine.graphics.postfx;

namespace game.graphics
{
	/// <summary>
	/// A filter without textures: fills its destination rect with its colour at its depth, as the
	/// viewport clear does.
	/// </summary>
	public class RxColorBlitter : RxFilter
	{
		public RxColorBlitter()
		{
		}
	}
}
