using _root;
using engine.graphics.postfx;

namespace engine.ui.filters
{
	/// <summary>
	/// A sprite filter: Apply hands back the filter, set up with this filter's values, that the
	/// sprite draws through.
	/// </summary>
	public interface RxUI3DFilter
	{
		RxFilter Apply();
	}
}
