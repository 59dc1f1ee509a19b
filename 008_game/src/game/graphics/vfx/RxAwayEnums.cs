using _root;
using away3d;

namespace game.graphics.vfx
{
	public class RxAwayEnums : _root.Object
	{
		/// <summary>
		/// Blend factors in the numbering of Stage3DProxy.BLEND_FACTOR_*.
		/// </summary>
		public enum BLEND_FACTORS : uint
		{
			ONE = Stage3DProxy.BLEND_FACTOR_ONE,
			ONE_MINUS_SOURCE_ALPHA = Stage3DProxy.BLEND_FACTOR_ONE_MINUS_SOURCE_ALPHA
		}
	}
}
