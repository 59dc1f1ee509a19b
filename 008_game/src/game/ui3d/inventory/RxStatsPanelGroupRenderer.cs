/*
 * Renders one group of stats as a localized header above a grid with one row per stat in that
 * group. When the skin adds the "headerLabel" and "statsGrid" parts they are cached. SetData then
 * sets the header text from the group and rebuilds a per-stat data vector that becomes the grid's
 * data provider. Each grid entry carries the group data's hero and group plus one stat name. The
 * renderer's height follows the grid's bottom edge, so it grows with its rows.
 */
using _root;
using engine.core;
using flash.display;
using flash.errors;
using flash.events;
using flash.geom;
using flash.system;
using flash.text;
using flash.ui;
using flash.utils;
using game.actor;
using game.ui.data;
using game.ui3d.controls;
using game.ui3d.core;

namespace game.ui3d.inventory
{
	public class RxStatsPanelGroupRenderer : RxXFLElement
	{
		private RxStatsPanelGroupRendererData m_groupData;
		private Vector<RxStatsPanelGroupRendererData> m_statsVector;
		private RxTextLabel m_headerLabel;
		private RxDataGrid m_statsGrid;
		public RxStatsPanelGroupRenderer(string xflFileName = null, string symbolName = null, bool preloadBitmaps = false, uint frame = (uint)0) : base (xflFileName, symbolName, preloadBitmaps, frame)
		{
		}
		protected override void OnSkinPartAdded(string name, RxUI3DElement element)
		{
			if (name == "headerLabel")
			{
				m_headerLabel = (element as RxTextLabel);
			}
			else if (name == "statsGrid")
			{
				m_statsGrid = (element as RxDataGrid);
				// The grid sizes itself to its rows and does not clip, so UpdateBounds can read
				// its full bottom edge and the whole group shows without an inner scroll.
				m_statsGrid.GetLayout().SetSizeToContent(true);
				m_statsGrid.SetClippingEnabled(false);
			}
		}
		/// <summary>
		/// Reuses existing entries instead of allocating per call. Resizing the vector to the stat
		/// count keeps the leading entries and adds empty slots, which get new data objects. Every
		/// entry is then re-pointed at the current hero, group and stat name. Example: going from 5
		/// stats to 3 truncates to 3 entries and retargets them.
		/// </summary>
		private void UpdateStatArray()
		{
			if (m_groupData != null)
			{
				Vector<string> statsForGroup = game.inventory.RxItemStatsUtils.GetStatsForGroup(m_groupData.GetGroup());
				if (statsForGroup != null)
				{
					if (m_statsVector == null)
					{
						m_statsVector = new Vector<RxStatsPanelGroupRendererData>();
					}
					m_statsVector.length = (uint)(statsForGroup.length);
					for (int i = 0; i < m_statsVector.length; i++)
					{
						RxStatsPanelGroupRendererData d = m_statsVector[i];
						if (d != null)
						{
							d.SetGroup(m_groupData.GetGroup());
							d.SetHero(m_groupData.GetHero());
						}
						else
						{
							m_statsVector[i] = new RxStatsPanelGroupRendererData(m_groupData.GetHero(), m_groupData.GetGroup());
						}
						m_statsVector[i].SetStatName(statsForGroup[i]);
					}
				}
			}
			else if (m_statsVector != null)
			{
				m_statsVector.length = (uint)(0);
			}
		}
		public override object GetData()
		{
			return m_groupData;
		}
		public override void SetData(object value)
		{
			m_groupData = (value as RxStatsPanelGroupRendererData);
			if (m_groupData != null)
			{
				if (m_headerLabel != null)
				{
					m_headerLabel.SetLocaleId(game.inventory.RxItemStatsUtils.GetStringIdForStatHeaderGroup(m_groupData.GetGroup()), null, false);
				}
				if (m_statsGrid != null)
				{
					// Parts not yet added are skipped, and OnSkinPartAdded does not reapply data,
					// so data set before the skin loads stays unshown until SetData runs again.
					UpdateStatArray();
					// The same vector instance is wrapped in a new collection on every call.
					m_statsGrid.SetDataProvider(new game.ui.data.RxArrayCollection(m_statsVector), null, null);
				}
			}
		}
		public override bool UpdateBounds()
		{
			if (m_statsGrid != null)
			{
				// The measured height must be set before the base bounds update, which uses it.
				m_measuredHeight = m_statsGrid.bottom;
			}
			return base.UpdateBounds();
		}
	}
}
