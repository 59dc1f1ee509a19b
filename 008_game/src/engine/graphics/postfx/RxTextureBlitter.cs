using _root;

namespace engine.graphics.postfx
{
	/// <summary>
	/// The filter that copies a texture region into a rect of the current target, tinted by its
	/// colour (the renderer's shared blitter, see Stage3DProxy.GetTextureBlitter).
	/// </summary>
	public class RxTextureBlitter : RxFilter
	{
		public RxTextureBlitter()
		{
		}
	}
}
