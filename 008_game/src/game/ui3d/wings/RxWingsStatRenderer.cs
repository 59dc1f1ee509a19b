/*
 * Draws one row of the wings stat grid. SetData takes an entry carrying statType from the panel's
 * stats list, and UpdateDisplay fills the name plus the upgrade, next, current and max values
 * through RxItemStatsUtils, each read from RxWingManager. The upgrade amount comes from
 * GetWingEffectForStat, while the next, current and max values come from GetWingEffectForStatType.
 */
using game.ui3d.controls;
using engine.core;
using engine.math;
using game.inventory;
using game.actor;
using PlayScript;
using PlayScript.DynamicRuntime;
using _root;
using game.wings;
using game.messages.abilities;
using game.ui3d.core;
using game.asset;

namespace game.ui3d.wings
{
	public class RxWingsStatRenderer : RxXFLElement
	{
		protected RxTextLabel m_statNameField;
		protected RxTextLabel m_statCurValueField;
		protected RxTextLabel m_upgradeValueField;
		protected RxTextLabel m_statNextValueField;
		protected RxTextLabel m_statMaxValueField;
		protected RxBitmap m_arrowStatUpgrade;
		
		/// <summary>
		/// May be -1, the extra row the panel adds, which GetStatName maps to power score.
		/// </summary>
		protected int m_statType;
		
		public RxWingsStatRenderer()
			: base(null, null, false, 0)
		{
			this.m_rollOverCursor = null;
		}
		
		protected override void OnSkinPartAdded(string name, RxUI3DElement element)
		{
			if (name == "statNameField")
			{
				m_statNameField = element as RxTextLabel;
			}
			else if (name == "statValueField")
			{
				m_statNextValueField = element as RxTextLabel;
			}
			else if (name == "upgradeValueField")
			{
				m_upgradeValueField = element as RxTextLabel;
			}
			else if (name == "statCurValueField")
			{
				m_statCurValueField = element as RxTextLabel;
				
			}
			else if (name == "statMaxValueField")
			{
				m_statMaxValueField = element as RxTextLabel;
			}
			else if (name == "arrowStatUpgrade")
			{
				m_arrowStatUpgrade = element as RxBitmap;
			}
			else
			{
				base.OnSkinPartAdded(name, element);
			}
		}
		
		/// <summary>
		/// The value is the dynamic entry built in the panel's SetupStatsList, and only its
		/// statType is read.
		/// </summary>
		public override void SetData(dynamic/*object*/ value)
		{
			m_statType = value.statType;
			
			UpdateDisplay();
		}
		
		protected virtual void UpdateDisplay()
		{
			if (m_statNameField != null)
			{
				m_statNameField.SetLocaleId(game.inventory.RxItemStatsUtils.GetStatNameStringId(GetStatName(m_statType)));
			}
			if (m_upgradeValueField != null)
			{
				// Each value field passes a delegate that supplies the number, so the field shows
				// the wing manager's value for this stat rather than one read from a hero (none is
				// passed).
				m_upgradeValueField.text = game.inventory.RxItemStatsUtils.GenerateStatStringForStatsPanel(GetStatName(m_statType), null, delegate(string statName, RxHero hero)
				{
					return RxWingManager.instance.GetWingEffectForStat(m_statType, RxWingManager.instance.GetStatLevel() + 1);
				});
			}
			if (m_statNextValueField != null)
			{
				m_statNextValueField.text = game.inventory.RxItemStatsUtils.GenerateStatStringForStatsPanel(GetStatName(m_statType), null, delegate(string statName, RxHero hero)
				{
					return RxWingManager.instance.GetWingEffectForStatType(m_statType, RxWingManager.instance.GetStatLevel() + 1);
				});
			}
			if (m_statCurValueField != null)
			{
				m_statCurValueField.text = game.inventory.RxItemStatsUtils.GenerateStatStringForStatsPanel(GetStatName(m_statType), null, delegate(string statName, RxHero hero)
				{
					return RxWingManager.instance.GetWingEffectForStatType(m_statType, RxWingManager.instance.GetStatLevel());
				});
			}
			if (m_statMaxValueField != null)
			{
				m_statMaxValueField.text = game.inventory.RxItemStatsUtils.GenerateStatStringForStatsPanel(GetStatName(m_statType), null, delegate(string statName, RxHero hero)
				{
					// Max value uses the maximum stat level together with the last row index of
					// the milestones CSV (rows - 1).
					return RxWingManager.instance.GetWingEffectForStatType(m_statType, RxWingManager.instance.GetMaxStatLevel(), RxGlobalAssets.s_wingMilestonesCSV.rows - 1);
				});
			}

			if (m_arrowStatUpgrade != null)
			{
				m_arrowStatUpgrade.visible = IsUpgrade();
			}
		}
		
		/// <summary>
		/// Maps -1 and the two effect types to the aggregate names used by the stats text. Any
		/// other type uses its own enum name.
		/// </summary>
		private string GetStatName(int statType)
		{
			if (statType == -1)
			{
				return "powerScore";
			}
			else if (statType == RxAbilities_StatType.effect_currentHealth)
			{
				return "totalHealth";
			}
			else if (statType == RxAbilities_StatType.effect_totalAbilityDamage)
			{
				return "totalDamage";
			}
			else 
			{
				return RxAbilities_StatType.toString(statType);
			}
		} 
		
		/// <summary>
		/// Same test the panel uses to include a row, so rows built from the current level show the
		/// arrow.
		/// </summary>
		private bool IsUpgrade()
		{
			if (RxWingManager.instance.GetWingEffectForStat(m_statType, RxWingManager.instance.GetStatLevel() + 1) > 0)
			{
				return true;
			}
			return false;
		}
	}
}
