/*
 * Renders one row of the stats panel as a button showing a localized stat name, the hero's value
 * for that stat, and a tooltip with the stat's description. SetData reads the hero and stat name
 * from the group data type that the group renderer also uses. The text fields are filled only when
 * a hero is present. The tooltip is set whenever data is non-null and cleared otherwise.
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
	public class RxStatsPanelRowRenderer : RxButton
	{
		private RxStatsPanelGroupRendererData m_groupData;
		private RxTextLabel m_statNameField;
		private RxTextLabel m_statValueField;
		public RxStatsPanelRowRenderer() : base (null, null, false)
		{
			// Rows show no rollover cursor of their own.
			m_rollOverCursor = null;
		}
		protected override void OnSkinPartAdded(string name, RxUI3DElement element)
		{
			if (name == "statNameField")
			{
				m_statNameField = (element as RxTextLabel);
			}
			else if (name == "statValueField")
			{
				m_statValueField = (element as RxTextLabel);
			}
			else
			{
				// Any other part goes to the base button handler.
				base.OnSkinPartAdded(name, element);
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
				RxHero hero = m_groupData.GetHero();
				string statName = m_groupData.GetStatName();
				if (hero != null)
				{
					if (m_statNameField != null)
					{
						m_statNameField.SetLocaleId(game.inventory.RxItemStatsUtils.GetStatNameStringId(statName), null, false);
					}
					if (m_statValueField != null)
					{
						string data = game.inventory.RxItemStatsUtils.GenerateStatStringForStatsPanel(statName, hero, null);
						m_statValueField.text = data;
					}
				}
				// The tooltip uses HTML text from the stat's description locale id, is 220 wide,
				// multiline and placed to the right. It is set even when there is no hero.
				SetTooltip(Object_fn.Object(new string[] {"useHtmlText", "localeId", "width", "multiline"}, new object[] {true, game.inventory.RxItemStatsUtils.GetStatDescriptionStringId(statName), 220, true}), "right", null, null, null, null, 11);
			}
			else
			{
				SetTooltip(null, "top");
			}
		}
		protected override void UpdateDisplayState()
		{
			// Replaces the base button's display states: only the highlight's visibility changes,
			// following the mouse.
			if (m_highlight != null)
			{
				m_highlight.visible = IsMouseOver();
			}
		}
	}
}
