/*
 * Keeps a row of RxEquipmentTooltip children in one panel. The main tooltip is created once the
 * skin's children exist, and one comparison tooltip is created on demand for each compared item
 * and then reused. The setters store the hero, the preview flag and the item data, and
 * UpdateTooltips pushes them into every child. A resize of any child invalidates the panel's
 * bounds, and LayoutChildren then lines up the visible comparisons from the left with the main
 * tooltip after them. Action button and info line calls go to the main tooltip, or are queued
 * while it does not exist yet.
 */
using System;
using _root;
using game.actor;
using game.messages.store;
using game.network;
using game.ui3d.core;
using game.ui3d.inventory;
using Array = _root.Array;

namespace game.ui3d.panels
{
	/// <summary>
	/// One tooltip panel holding the hovered item's tooltip and a tooltip for each equipped item it
	/// would replace, side by side: the comparisons first, the hovered item last, nearest to the
	/// slot the panel is anchored left of. Action buttons and info lines go to the hovered item's
	/// tooltip.
	/// </summary>
	public class RxEquipmentTooltipPanel : RxEquipmentTooltipBase
	{
		/// <summary>
		/// Horizontal space between neighbouring tooltips.
		/// </summary>
		private const double TOOLTIP_GAP = 4;

		private RxEquipmentTooltip m_mainTooltip;
		/// <summary>
		/// This list only grows. Tooltips beyond the current number of comparisons are hidden and
		/// reset, not removed.
		/// </summary>
		private Vector<RxEquipmentTooltip> m_compareTooltips = new Vector<RxEquipmentTooltip>();
		private RxItemRecord m_itemRecord;
		private Vector<RxItemRecord> m_compareItems;
		private RxHero m_hero;
		private bool m_tryToUsePreviewItem;

		public RxEquipmentTooltipPanel(string xflFileName = null, string symbolName = null, bool preloadBitmaps = false) : base(xflFileName, symbolName, preloadBitmaps)
		{
		}

		protected override void OnChildrenCreated(bool success)
		{
			base.OnChildrenCreated(success);
			if (success)
			{
				// The tooltips are added after the skin's own children, which fill the child list
				// from the start when they are built.
				if (m_mainTooltip == null)
				{
					// The null check keeps a repeated OnChildrenCreated from adding a second main
					// tooltip.
					m_mainTooltip = CreateTooltip("mainTooltip");
				}
				// Applies any hero, preview flag and item data that were set before the main
				// tooltip existed.
				UpdateTooltips();
			}
		}

		public override RxEquipmentTooltip GetMainTooltip()
		{
			return m_mainTooltip;
		}

		public virtual void SetHero(RxHero hero)
		{
			m_hero = hero;
			UpdateTooltips();
		}

		public virtual void SetTryToUsePreviewItem(bool value)
		{
			m_tryToUsePreviewItem = value;
			UpdateTooltips();
		}

		/// <summary>
		/// The item to show and the equipped items to compare it with; compareItems may be null.
		/// </summary>
		public virtual void SetDataForTooltips(RxItemRecord itemRecord, Vector<RxItemRecord> compareItems)
		{
			m_itemRecord = itemRecord;
			m_compareItems = compareItems;
			UpdateTooltips();
		}

		public override void SetData(object data)
		{
			// SetData passes no comparisons, so any earlier comparison list is dropped.
			SetDataForTooltips(RxItemRecord.CreateFromObject(data), null);
		}

		public override void SetActionButtonLabel(string localeId, RxStore_OfferInfo offer, Delegate callback, Array callbackParams = null, string backgroundOverride = null, bool forceVisible = false)
		{
			if (m_mainTooltip != null)
			{
				m_mainTooltip.SetActionButtonLabel(localeId, offer, callback, callbackParams, backgroundOverride, forceVisible);
			}
			else
			{
				// While there is no main tooltip yet, the call and its arguments go to
				// AddInternalInitCallback instead of being lost.
				AddInternalInitCallback(new Action<string, RxStore_OfferInfo, Delegate, Array, string, bool>(SetActionButtonLabel), Array_fn.Array(localeId, offer, callback, callbackParams, backgroundOverride, forceVisible));
			}
		}

		public override void SetInfoLabelId(string localeId, Array localeParams = null, uint color = 0xFFFFFFu)
		{
			if (m_mainTooltip != null)
			{
				m_mainTooltip.SetInfoLabelId(localeId, localeParams, color);
			}
			else
			{
				AddInternalInitCallback(new Action<string, Array, uint>(SetInfoLabelId), Array_fn.Array(localeId, localeParams, color));
			}
		}

		private RxEquipmentTooltip CreateTooltip(string tooltipName)
		{
			RxEquipmentTooltip tooltip = new RxEquipmentTooltip(null, null, false);
			// Names follow the pattern "mainTooltip", "compareTooltip_0", "compareTooltip_1".
			tooltip.name = tooltipName;
			// The panel places its tooltips itself.
			tooltip.SetAutoPosition(false);
			// A weakly held listener: any change in a child's size relays out the whole panel.
			tooltip.addEventListener("resize", new Action<flash.events.Event>(OnTooltipResized), false, 0, true);
			addChild(tooltip);
			return tooltip;
		}

		private void UpdateTooltips()
		{
			// Does nothing until the main tooltip exists.
			if (m_mainTooltip == null)
			{
				return;
			}
			int numCompares = m_compareItems == null ? 0 : (int)m_compareItems.length;
			// For example, two compared items and one existing tooltip create "compareTooltip_1".
			while (m_compareTooltips.length < numCompares)
			{
				m_compareTooltips.push(CreateTooltip("compareTooltip_" + m_compareTooltips.length));
			}
			for (int i = 0; i < m_compareTooltips.length; i++)
			{
				RxEquipmentTooltip compareTooltip = m_compareTooltips[i];
				bool used = i < numCompares;
				compareTooltip.visible = used;
				if (used)
				{
					compareTooltip.SetHero(m_hero);
					compareTooltip.SetTryToUsePreviewItem(m_tryToUsePreviewItem);
					compareTooltip.SetData(m_compareItems[i]);
					// Each comparison tooltip is headed by the "label_equipped" text.
					compareTooltip.SetHeaderLabelId("label_equipped");
				}
				else
				{
					// Unused tooltips are reset so they do not keep an old item or header.
					compareTooltip.Reset();
				}
			}
			m_mainTooltip.SetHero(m_hero);
			m_mainTooltip.SetTryToUsePreviewItem(m_tryToUsePreviewItem);
			m_mainTooltip.SetData(m_itemRecord);
			// When there are comparisons, the main tooltip keeps room for its hidden header, so
			// its rows line up with the headed comparison tooltips.
			m_mainTooltip.SetIncludeInvsibleHeaderInLayout(numCompares > 0);
			InvalidateBounds();
		}

		private void OnTooltipResized(flash.events.Event @event)
		{
			InvalidateBounds();
		}

		protected override void LayoutChildren()
		{
			// For example, two comparisons 200 wide are placed at x 0 and 204, and the main
			// tooltip at 408.
			double x = 0;
			double height = 0;
			for (int i = 0; i < m_compareTooltips.length; i++)
			{
				RxEquipmentTooltip compareTooltip = m_compareTooltips[i];
				if (compareTooltip.visible)
				{
					compareTooltip.x = x;
					compareTooltip.y = 0;
					x += compareTooltip.width + TOOLTIP_GAP;
					height = _root.Math.max(height, compareTooltip.height);
				}
			}
			if (m_mainTooltip != null)
			{
				m_mainTooltip.x = x;
				m_mainTooltip.y = 0;
				x += m_mainTooltip.width;
				height = _root.Math.max(height, m_mainTooltip.height);
			}
			// The width has no gap after the last tooltip.
			m_measuredWidth = x;
			m_measuredHeight = height;
		}
	}
}
