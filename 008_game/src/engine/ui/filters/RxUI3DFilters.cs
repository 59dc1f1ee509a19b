/*
 * Owns the single color matrix filter that every RxUI3DColorMatrixFilter writes into through
 * Apply. Initialize builds it for the given Stage3D proxy from one vertex shader file and one
 * pixel shader file.
 */
using engine.graphics.postfx;

using away3d;

using PlayScript;
using PlayScript.DynamicRuntime;
using Dyn=PlayScript.DynamicRuntime;



namespace engine.ui.filters
{
    public class RxUI3DFilters : _root.Object
    {
		public static RxColorMatrixFilter colorMatrixFilter { get { return s_colorMatrixFilter; } }
		private static readonly RxColorMatrixFilter s_colorMatrixFilter = new RxColorMatrixFilter();

		public static void Initialize(Stage3DProxy stage3DProxy)
		{
			s_colorMatrixFilter.CreateFromURLs(stage3DProxy, "filter_texc1.vsh", "filter_color_matrix.psh", 1);
		}
    }
}
