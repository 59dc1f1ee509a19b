using _root;
using away3d;
using flash.geom;

namespace engine.graphics.postfx
{
	/// <summary>
	/// A filter that draws several source targets into one destination, each into a destination
	/// rect of its own (in 0..1 units of the destination).
	/// </summary>
	public class RxFilterMulti : RxFilter
	{
		private Vector<Rectangle> m_dstRects;

		public RxFilterMulti()
		{
			m_dstRects = new Vector<Rectangle>(0, false);
		}

		public virtual void SetDstRectCoordsByIndex(uint index, double x, double y, double width, double height)
		{
			while (m_dstRects.length <= index)
			{
				m_dstRects.push(new Rectangle(0, 0, 1, 1));
			}
			m_dstRects[index].setTo(x, y, width, height);
		}

		/// <summary>
		/// Binds dst (clearing its colour) and draws the sources in order, source i from its
		/// viewport into destination rect i, so later sources are drawn over earlier ones. Sources
		/// without a rect of their own cover the whole destination.
		/// </summary>
		public virtual void FilterMulti(Stage3DProxy stage3DProxy, RxRenderTarget dst, Vector<RxRenderTarget> srcs)
		{
			if (dst != null)
			{
				dst.BindAsRenderTarget(stage3DProxy, false, 0, 0, false);
			}
			for (uint i = 0; i < srcs.length; ++i)
			{
				RxRenderTarget src = srcs[i];
				if (src == null)
				{
					continue;
				}
				SetDstRect(i < m_dstRects.length ? m_dstRects[i] : null);
				Filter(stage3DProxy, null, src);
			}
		}
	}
}
