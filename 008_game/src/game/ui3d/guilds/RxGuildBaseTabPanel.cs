/*
 * Base for guild panel tabs built from the "guildpanel" XFL around a data grid bound to an
 * RxArrayCollection. When the grid skin part arrives it gets the content, and a vertical scroll
 * bar is created in a deferred init callback on non-mobile targets. Refresh rebinds the content
 * while keeping the scroll position and runs whenever the grid reports a bounds update. A busy
 * indicator can replace the grid while data loads, and the back button runs m_backFunction.
 */
using System;
using flash.events;
using flash.utils;
using flash.display;
using flash.filters;
using flash.geom;
using game.ui.data;
using game.ui3d.controls;
using game.ui3d.layouts;
using game.ui3d.core;
using game.ui3d.graphics;
using game.ui3d.graphics.utils;
using game.ui3d.guild;
using engine.core;
using engine.graphics;
using engine.math;
using engine.social;
using System.Runtime.CompilerServices;

using PlayScript;
namespace game.ui3d.guilds
{
	public class RxGuildBaseTabPanel : RxXFLElement
	{
		
		public RxDataGrid m_grid;
		protected RxArrayCollection m_content;
		protected RxScrollBarBase m_scrollBar;
		protected RxBusyIndicator m_busyIndicator;
		protected RxButton m_backButton;
		/// <summary>
		/// Read once, when the back skin part is added. Subclasses must set it before that point;
		/// later assignments never reach the button.
		/// </summary>
		protected Delegate m_backFunction;
		public RxGuildBaseTabPanel(string symbol = null, RxArrayCollection content = null) : base(null, null, false, 0)
		{
			// Assigned before CreateFromXFL so that a grid created during the build can already be
			// given the content.
			m_content = content;
			CreateFromXFL("guildpanel", symbol);
		}
		/// <summary>
		/// Rebinding the data provider can move the scroll position, so it is saved first and
		/// restored afterward. The scroll bar is also realigned to the grid's right edge. The
		/// parameter exists only so this method can serve as the bounds-update listener.
		/// </summary>
		public virtual void Refresh(object unused = null)
		{
			if (m_grid != null)
			{
				double scrollPos = m_grid.scrollPosition;
				m_grid.SetDataProvider(m_content);
				if (m_scrollBar != null)
				{
					m_scrollBar.x = m_grid.right;
				}
				m_grid.scrollPosition = scrollPos;
			}
		}
		public virtual void OnLocaleChanged()
		{
			if (m_grid != null)
			{
			}
		}
		protected override void OnSkinPartAdded(string name, RxUI3DElement element)
		{
			base.OnSkinPartAdded(name, element);
			if (name == "grid")
			{
				m_grid = element as RxDataGrid;
				m_grid.SetDataProvider(m_content);
				// Scroll bar creation is deferred through the internal init callbacks, with the
				// grid passed as the single argument.
				AddInternalInitCallback(new Action<RxDataGrid>(CreateScrollBar), _root.Array_fn.Array(new RxDataGrid[] { m_grid }));
			}
			else
			{
				if (name == "back" || name == "backButton")
				{
					m_backButton = element as RxButton;
					m_backButton.SetCallback(m_backFunction);
					m_backButton.SetLocaleId("button_label_back");
				}
			}
		}
		protected override void OnChildrenCreated(bool success)
		{
			base.OnChildrenCreated(success);
			if (success && m_grid != null)
			{
				// Each bounds change of the grid triggers Refresh, which rebinds the content and
				// repositions the scroll bar.
				m_grid.addEventListener("RxBoundsUpdate", new Action<object>(Refresh), false, 0, true);
			}
		}
		public virtual void UpdateData(RxGuildData data, bool isForce)
		{
		}
		/// <summary>
		/// Assumes the grid's layout is an RxVerticalGridLayout. On mobile, null is handed to
		/// SetScrollBarComponent and m_scrollBar stays unset, so Refresh skips the reposition.
		/// </summary>
		private void CreateScrollBar(RxDataGrid dataGrid)
		{
			RxVerticalGridLayout layout = dataGrid.GetLayout() as RxVerticalGridLayout;
			int rowHeight = layout.GetRowHeight();
			RxScrollBarBase scrollBar = null;
			if (!(RxTarget.IsMobile()))
			{
				scrollBar = m_scrollBar = new RxScrollBarBase();
				scrollBar.x = dataGrid.x + layout.visibleWidth;
				scrollBar.y = dataGrid.y;
				scrollBar.height = layout.visibleHeight;
				addChild(scrollBar);
			}
			dataGrid.SetScrollBarComponent(scrollBar);
		}
		/// <summary>
		/// True creates the indicator if needed, starts it and hides the grid. False stops it,
		/// removes it, drops the reference and shows the grid again.
		/// </summary>
		protected virtual void ToggleBusyIndicator(bool value)
		{
			if (value)
			{
				if (m_busyIndicator == null)
				{
					m_busyIndicator = new RxBusyIndicator();
					addChild(m_busyIndicator);
				}
				m_busyIndicator.Start();
			}
			else
			{
				if (m_busyIndicator != null)
				{
					m_busyIndicator.Stop();
					removeChild(m_busyIndicator);
					m_busyIndicator = null;
				}
			}
			if (m_grid != null)
			{
				m_grid.visible = !(value);
			}
			if (m_busyIndicator != null)
			{
				if (value)
				{
					// Centers the indicator, truncated to whole pixels: a 400 by 300 panel with a
					// 40 by 40 indicator places it at (180, 130).
					m_busyIndicator.x = (int)(width / 2d - m_busyIndicator.width / 2d);
					m_busyIndicator.y = (int)(height / 2d - m_busyIndicator.height / 2d);
				}
			}
		}
		public virtual void OnBackButtonPressed()
		{
			// Clicks only a visible back button, so a tab that hides the button ignores back
			// presses.
			if (m_backButton != null && m_backButton.visible)
			{
				m_backButton.DoClick();
			}
		}
	}
}
