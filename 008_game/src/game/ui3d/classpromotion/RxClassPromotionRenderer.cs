/*
 * Shows one stat row of the class promotion view: the stat name with a description tooltip, plus
 * the current, next and maximum values. SetData takes a stat type number, where -1 means power
 * score and any other value is named by the promotion manager. Every update reads the values from
 * the manager again, so SetGroup refreshes the row without new data. Value fields missing from the
 * skin are skipped.
 */
using engine.core;

using game.actor;
using game.asset;
using game.classpromotion;
using game.core;
using game.inventory;
using game.ui3d.core;
using game.ui3d.controls;
using game.localization;
using game.scene;

using PlayScript;
using _root;

namespace game.ui3d.classpromotion
{
	public class RxClassPromotionRenderer : RxXFLElement
	{
		protected int m_statType;
		protected string m_className;

		protected RxTextLabel m_statNameField;
		protected RxTextLabel m_statValueField;
		protected RxTextLabel m_nextstatValueField;
		protected RxTextLabel m_maxstatValueField;

		public RxClassPromotionRenderer() : base(null, null, false, 0u)
		{
			m_rollOverCursor = null;
		}

		override protected void OnSkinPartAdded(string name, RxUI3DElement element)
		{
			if (name == "statNameField")
			{
				m_statNameField = element as RxTextLabel;
			}
			else if (name == "statValueField")
			{
				m_statValueField = element as RxTextLabel;
			}
			else if (name == "nextstatValueField")
			{
				m_nextstatValueField = element as RxTextLabel;
			}
			else if (name == "maxstatValueField")
			{
				m_maxstatValueField = element as RxTextLabel;
			}
			else
			{
				// Parts this row does not use are passed to the base element.
				base.OnSkinPartAdded(name, element);
			}
		}

		virtual public void SetGroup()
		{
			UpdateDisplay();
		}		 

		override public void SetData(object value)
		{
			// The data value is the stat type converted to an int; -1 selects power score in
			// UpdateDisplay.
			m_statType = PlayScript.DynamicRuntime.PSConverter.AsInt(value);

			UpdateDisplay();
		}

		virtual protected void UpdateDisplay()
		{
			string statName;
			if(m_statType == -1)
			{
				statName = "powerScore";
			}
			else
			{
				statName = RxClassPromotionManager.instance.GetStatName(m_statType);
			}

			if(m_statNameField != null)
			{
				m_statNameField.SetLocaleId(RxItemStatsUtils.GetStatNameStringId(statName), null);
				// The tooltip shows the stat's localized description as multiline HTML text, 220
				// wide, placed to the right.
				SetTooltip(Object_fn.Object(new string[] { "useHtmlText", "localeId", "width", "multiline" }, new object[] { true, RxItemStatsUtils.GetStatDescriptionStringId(statName), 220, true }), "right", null, null, null, null, 11);
			}

			if(m_statValueField != null)
			{
				// The value callback ignores its name and hero arguments and asks the manager for
				// this stat's "current" value. The next and max fields below work the same way
				// with the "next" and "max" keys.
				string valueString = RxItemStatsUtils.GenerateStatStringForStatsPanel(statName, null, (string name, RxHero hero) => RxClassPromotionManager.instance.GetPromotionStatValue(m_statType, "current"));
				m_statValueField.text = valueString;
			}

			if(m_nextstatValueField != null)
			{
				string valueString = RxItemStatsUtils.GenerateStatStringForStatsPanel(statName, null, (string name, RxHero hero) => RxClassPromotionManager.instance.GetPromotionStatValue(m_statType, "next"));
				m_nextstatValueField.text = valueString;
			}

			if(m_maxstatValueField != null)
			{
				string valueString = RxItemStatsUtils.GenerateStatStringForStatsPanel(statName, null, (string name, RxHero hero) => RxClassPromotionManager.instance.GetPromotionStatValue(m_statType, "max"));
				m_maxstatValueField.text = valueString;
			}
		}
	}
}
