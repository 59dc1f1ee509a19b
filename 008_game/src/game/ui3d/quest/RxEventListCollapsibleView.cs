/*
 * Collapsible section whose inner view is a data grid of event rows. Once children exist, it
 * configures the grid and subscribes to the grid's selection changes, which it re-dispatches to
 * its own listeners. SetData passes the data to the base view and refreshes the header button. It
 * enables that header only when at least one row renderer reports itself unlocked.
 */
using engine.asset;
using engine.core;
using engine.localization;
using engine.ui;
using flash.display;
using flash.errors;
using flash.events;
using flash.external;
using flash.filters;
using flash.geom;
using flash.media;
using flash.net;
using flash.printing;
using flash.system;
using flash.text;
using flash.ui;
using flash.utils;
using game.actor;
using game.asset;
using game.localization;
using game.messages;
using game.messages.mission;
using game.network;
using game.scene;
using game.specialevents;
using game.ui.core;
using game.ui.events;
using game.ui.utils;
using game.ui3d.controls;
using game.ui3d.layouts;
using game.mission;
using PlayScript;
using _root;
using System;


namespace game.ui3d.quest
{	
	public class RxEventListCollapsibleView : RxCollapsibleView
	{
		public RxEventListCollapsibleView() : base()
		{
			return;
		}
		
		public virtual RxDataGrid dataGrid
		{
			get
			{
				// Null when the collapsible view's content is not an RxDataGrid.
				return this.m_view as RxDataGrid;
			}
		}
		
		protected override void  OnChildrenCreated(bool success)
		{
			base.OnChildrenCreated(success);
			if (success && this.dataGrid != null)
			{
				// Weak listener (last argument true), so this subscription alone does not keep the
				// view alive.
				this.dataGrid.addEventListener("RxSelectionChanged", new Action<RxUISelectionEvent>(this.OnMissionSelected), false, 0, true);
				this.dataGrid.SetSelectionMode(0);
				this.dataGrid.SetClippingEnabled(false);
				this.dataGrid.GetLayout().SetSizeToContent(true);
				RxLinearLayout l = this.dataGrid.GetLayout() as RxLinearLayout;
				if (l != null)
				{
					// Creating every item gives each row a renderer that SetData can fetch with
					// GetCellForIndex.
					l.SetCreateAllItems(true);
					l.SetItemSizes(l.itemWidth, -1);
					l.SetAutoSizeRenderers(true, false);
				}
			}
			return;
		}
		
		public override void SetData(object value)
		{
			base.SetData(value);
			this.UpdateHeader();
			if (this.m_headerButton != null)
			{
				bool isUnlocked = false;
					int i = 0;
					// Stops at the first unlocked row; with no rows the header stays disabled.
					for (; i < this.dataGrid.GetNumItems(); i++)
					{
						RxEventListRenderer renderer = this.dataGrid.GetCellForIndex(i) as RxEventListRenderer;
						if (renderer != null && renderer.IsUnlocked())
						{
							isUnlocked = true;
							break;
						}
					}
				this.m_headerButton.enabled = isUnlocked;
				this.m_headerButton.InvalidateDisplayState();
			}
			return;
		}
		
		protected virtual void  OnMissionSelected(RxUISelectionEvent event_)
		{
			if (this.hasEventListener("RxSelectionChanged"))
			{
				// The grid's event object is re-dispatched unchanged, and only when something
				// listens here.
				this.dispatchEvent(event_);
			}
			return;
		}
		
		public virtual void  UpdateHeader()
		{
			if (this.m_headerButton != null)
			{
				// Feeding the header its own data makes it recompute its label, icon and counter
				// from the current mission state.
				this.m_headerButton.SetData(this.m_headerButton.GetData());
			}
			return;
		}
	}
}
