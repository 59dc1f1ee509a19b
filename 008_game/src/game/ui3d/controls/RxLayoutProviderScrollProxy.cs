/*
 * Lets a scroller drive a layout's scroll position as if it were moving a child element. Writes to
 * x or y become the layout's scrollPosition, and only the axis matching the layout's orientation
 * is used. Sizes and limits are read from the layout, with 0 whenever the provider has no layout.
 */
using PlayScript;
using _root;

using game.ui3d.layouts;
using game.ui3d.core;

namespace game.ui3d.controls
{
	public class RxLayoutProviderScrollProxy : Object, RxIScrollProxy
	{
		public RxILayoutProvider m_layoutProvider;
		public RxUI3DElement m_container;

		public RxLayoutProviderScrollProxy( RxILayoutProvider provider, RxUI3DElement container )
		{
			m_layoutProvider = provider;
			m_container = container;
		}

		public virtual double x
		{
			get
			{
				// The getter reports the container's position, not the layout's scroll position
				// that the setter writes.
				return m_container.x;
			}
			set
			{
				RxLayoutBase layout = m_layoutProvider.GetLayout();
				if(layout != null && !layout.IsVerticalLayout())
				{
					// The value is negated because the scroller moves content leftward. Setting x
					// to -120 gives scrollPosition 120.
					layout.scrollPosition = -value;
					m_layoutProvider.InvalidateLayout();
				}
			}
		}
		public virtual double y
		{
			get
			{
				return m_container.y;
			}
			set
			{
				RxLayoutBase layout = m_layoutProvider.GetLayout();
				if(layout != null && layout.IsVerticalLayout())
				{
					layout.scrollPosition = -value;
					m_layoutProvider.InvalidateLayout();
				}
			}
		}

		public virtual double width
		{
			get
			{
				RxLayoutBase coreLayout = m_layoutProvider.GetLayout();
				return coreLayout != null ? coreLayout.contentWidth : 0;
			}
		}

		public virtual double height
		{
			get
			{
				RxLayoutBase coreLayout = m_layoutProvider.GetLayout();
				return coreLayout != null ? coreLayout.contentHeight : 0;
			}
		}

		public virtual double maxHorizontalScroll
		{
			get
			{
				RxLayoutBase layout = m_layoutProvider.GetLayout();
				return layout != null && !layout.IsVerticalLayout() ? layout.maxScrollPosition : 0;
			}
		}
		public virtual double maxVerticalScroll
		{
			get
			{
				RxLayoutBase layout = m_layoutProvider.GetLayout();
				return layout != null && layout.IsVerticalLayout() ? layout.maxScrollPosition : 0;
			}
		}

		/// <summary>
		/// Returns the visible extent along the scrolling axis: height for a vertical layout and
		/// width otherwise.
		/// </summary>
		public virtual double GetViewportSize()
		{
			RxLayoutBase layout = m_layoutProvider.GetLayout();
			if(layout != null)
			{
				return layout.IsVerticalLayout() ? layout.visibleHeight : layout.visibleWidth;
			}
			return 0;
		}
	}
}
