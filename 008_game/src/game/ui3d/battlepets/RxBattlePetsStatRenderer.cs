/*
 * Shows one battle-pet stat as a name label and a value label. The stat is picked by an integer
 * type given through SetData and a pet group given through SetGroup. Each setter stores its value
 * and redraws at once, so until both have been given, the display is built from the other field's
 * default (0 or null). UpdateDisplay asks the battle-pets manager for the stat name. It then fills
 * the value label with the current value and the max-level value, each formatted by the item-stats
 * helper.
 */
using System;
using Array = PlayScript.Core.ArrayClass;
using Boolean = System.Boolean;
using Byte = System.Byte;
using Char = System.Char;
using Decimal = System.Decimal;
using Double = System.Double;
using Error = PlayScript.Error;
using Float = System.Single;
using Function = System.Delegate;
using Int16 = System.Int16;
using Int32 = PlayScript.DynamicRuntime.PSInt;
using Int64 = System.Int64;
using IntPtr = System.IntPtr;
using Math = System.Math;
using Number = System.Double;
using Object = System.Object;
using SByte = System.SByte;
using String = System.String;
using UInt16 = System.UInt16;
using UInt32 = PlayScript.Core.UInt32;
using UInt64 = System.UInt64;
using RegExp = System.Text.RegularExpressions.Regex;
using Dictionary = System.Collections.Hashtable;
using AsInstanceofExtension = PlayScript.DynamicRuntime.AsInstanceofExtension;
using CSharpOperators = PlayScript.DynamicRuntime.CSharpOperators;
using CSharpCast = PlayScript.DynamicRuntime.CSharpCast;
using CSharpCastException = PlayScript.DynamicRuntime.CSharpCastException;

using game.ui3d.core;
using game.ui3d.controls;
using game.battlepets;
using game.inventory;
using engine.core;

namespace game.ui3d.battlepets
{
	public partial class RxBattlePetsStatRenderer : RxXFLElement
	{
		protected int m_statType;
		protected string m_petGroup;
		protected RxTextLabel m_statNameField;
		protected RxTextLabel m_statValueField;
		
		//----------------------------------------------------------------------
		public RxBattlePetsStatRenderer() : base(null, null, false, 0)
		{
			// No rollover cursor is shown over this renderer.
			this.m_rollOverCursor = null;
		}
		
		//----------------------------------------------------------------------
		protected override void OnSkinPartAdded(string name, RxUI3DElement element)
		{
			// Keeps the two text labels as they arrive from the skin and passes any other part to
			// the base class; either field stays null if the layout lacks that part, which
			// UpdateDisplay checks.
			if (name == "statNameField")
			{
				this.m_statNameField = element as RxTextLabel;
			}
			else if (name == "statValueField")
			{
				this.m_statValueField = element as RxTextLabel;
			}
			else
			{
				base.OnSkinPartAdded(name, element);
			}
		}
		
		//----------------------------------------------------------------------
		public virtual void SetGroup(String petGroup)
		{
			m_petGroup = petGroup;
			UpdateDisplay();
		}
		
		//----------------------------------------------------------------------
		public override void SetData(Object value)
		{
			// The list's data item is the stat type itself, converted to int.
			this.m_statType = PlayScript.DynamicRuntime.PSConverter.AsInt(value);
			this.UpdateDisplay();
		}
	
		//----------------------------------------------------------------------
		protected virtual void UpdateDisplay()
		{
			String statName = RxBattlePetsManager.instance.GetPetStatName(m_petGroup, m_statType);
		
			if (this.m_statNameField != null)
			{
				this.m_statNameField.SetLocaleId(RxItemStatsUtils.GetStatNameStringId(statName));
			}
			
			if (this.m_statValueField != null)
			{
				// The formatter gets a getter instead of a hero. The getter ignores its stat and
				// hero arguments and returns the pet's value for the current group and type, so
				// the stats panel's formatting is reused.
				String statValueStr = RxItemStatsUtils.GenerateStatStringForStatsPanel(statName, null, (String stat, game.actor.RxHero hero) => {
					return RxBattlePetsManager.instance.GetPetStatValue(m_petGroup, m_statType);
				});

				String statValueAtMaxLevel = RxItemStatsUtils.GenerateStatStringForStatsPanel(statName, null, (String stat, game.actor.RxHero hero) => {
					return RxBattlePetsManager.instance.GetPetStatMaxLevelValue(m_petGroup, m_statType);
				});
				
				this.m_statValueField.SetLocaleId("battlepet_stats_value_format", new Array(statValueStr, statValueAtMaxLevel));
			}
		}
	}
}
