/*
 * Builds a character class's skill tree as rows grouped either by required skill points or by
 * required level, kept in ascending order of that key. It also keeps lists of active and passive
 * skill names and two lookups from the global skill-runes CSV. The constructor fills the rune
 * lookups once. AddAbility is called once per skill: it places the skill into the matching row,
 * creating and inserting that row in sorted position when none exists, and updates the skill count
 * and the longest row length. The query methods then read rows by index.
 */
#pragma warning disable 109

#region Using Directives

using System;
using System.Collections.Generic;
using System.Runtime.CompilerServices;
using System.Linq;
using flash.display; 
using flash.events; 
using flash.geom; 
using flash.media; 
using flash.net; 
using flash.text; 
using flash.utils;


using PlayScript.Expando;
using Dynamic = PlayScript.Expando.IDynamicObject;




#endregion

namespace game.actor
{
	public class RxSkillTreeData : _root.Object
	{
		private string m_className;

		private int m_numSkills;

		private int m_longestRowCount;

		private _root.Vector<skilltree.SkillRow> m_rows;

		private _root.Vector<string> m_activeSkills;

		private _root.Vector<string> m_passiveSkills;

		private bool m_arrangeByReqStat = true;

		/// <summary>
		/// Maps a skill name to a Dictionary used as a set of rune names, each with the value true;
		/// the next field does the same for rune item names.
		/// </summary>
		private flash.utils.Dictionary m_skillRunes = new flash.utils.Dictionary(false);

		private flash.utils.Dictionary m_skillRunesItemNames = new flash.utils.Dictionary(false);


		public RxSkillTreeData(string className, bool arrangeByReqStats) : base()
		{
			m_className = className;
			m_rows = new _root.Vector<skilltree.SkillRow>(0, false);
			m_activeSkills = new _root.Vector<string>(0, false);
			m_passiveSkills = new _root.Vector<string>(0, false);
			m_numSkills = 0;
			m_longestRowCount = 0;
			m_arrangeByReqStat = arrangeByReqStats;
			AddAllSkillRunes();
		}


		public virtual void AddAllSkillRunes()
		{
			// Add all skill runes from s_skillRunesCSV - skip row 0 as it's just comments headers
			for (int i = 1; i < game.asset.RxGlobalAssets.s_skillRunesCSV.rows; i++)
			{
				string skillName = game.asset.RxGlobalAssets.s_skillRunesCSV.GetColString("skillName", i);
				// Both inner dictionaries are created together on a skill's first CSV row, so
				// every skill named in the CSV has an entry in both maps even if all of its rune
				// and item cells are null.
				if (!((bool)(m_skillRunes.hasOwnProperty(skillName))))
				{
					m_skillRunes[skillName] = new flash.utils.Dictionary(false);
					m_skillRunesItemNames[skillName] = new flash.utils.Dictionary(false);
				}
				flash.utils.Dictionary existingSkillRunes = (flash.utils.Dictionary)(PlayScript.DynamicRuntime.PSConverter.UntypedToObject((m_skillRunes)[skillName]));
				string rune = game.asset.RxGlobalAssets.s_skillRunesCSV.GetColString("runeName", i);
				// Null cells are skipped and repeated names collapse into one key.
				if (rune != null && !(bool)(existingSkillRunes.hasOwnProperty(rune)))
				{
					existingSkillRunes[rune] = true;
				}
				flash.utils.Dictionary existingSkillRunesItemNames = (flash.utils.Dictionary)(PlayScript.DynamicRuntime.PSConverter.UntypedToObject((m_skillRunesItemNames)[skillName]));
				string itemName = game.asset.RxGlobalAssets.s_skillRunesCSV.GetColString("itemName", i);
				if (itemName != null && !(bool)(existingSkillRunesItemNames.hasOwnProperty(itemName)))
				{
					existingSkillRunesItemNames[itemName] = true;
				}
			}
		}


		public virtual flash.utils.Dictionary GetSkillRunes()
		{
			return m_skillRunes;
		}


		public virtual flash.utils.Dictionary GetRunesForSkill(string skillName)
		{
			return (flash.utils.Dictionary)(PlayScript.DynamicRuntime.PSConverter.UntypedToObject((m_skillRunes)[skillName]));
		}


		public virtual flash.utils.Dictionary GetRuneItemsForSkill(string skillName)
		{
			return (flash.utils.Dictionary)(PlayScript.DynamicRuntime.PSConverter.UntypedToObject((m_skillRunesItemNames)[skillName]));
		}


		public virtual bool IsArrangedByRequiredPoints()
		{
			return m_arrangeByReqStat;
		}


		public virtual int GetActiveRowForAllocatedPoints(int points)
		{
			// Walks down from the last row and returns the highest row whose required points are
			// covered. For example, rows needing 0, 5 and 10 with 7 points give row 1. The loop
			// stops at row 0, so row 0 is returned even when points fall below its requirement.
			// With no rows it returns -1.
			int activeRow = PlayScript.DynamicRuntime.PSConverter.ToInt(m_rows.length - 1.0);
			for (; activeRow > 0; activeRow--)
			{
				var row = m_rows[activeRow];
				if (points - row.requiredPoints >= 0)
				{
					break;
				}
			}
			return activeRow;
		}


		public virtual int GetNumRows()
		{
			return (int)(m_rows.length);
		}


		public virtual int GetNumSkills()
		{
			return m_numSkills;
		}


		public virtual _root.Vector<string> GetActiveSkills()
		{
			return m_activeSkills;
		}


		public virtual _root.Vector<string> GetPassiveSkills()
		{
			return m_passiveSkills;
		}


		public virtual int GetRequiredPointsForRow(int index)
		{
			// Only an index at or past the end gives -1; the next two getters follow the same rule
			// with -1 and null.
			if (index < m_rows.length)
			{
				return m_rows[index].requiredPoints;
			}
			return -1;
		}


		public virtual int GetRequiredLevelForRow(int index)
		{
			if (index < m_rows.length)
			{
				return m_rows[index].requiredLevel;
			}
			return -1;
		}


		public virtual _root.Array GetSkillsForRow(int index)
		{
			if (index < m_rows.length)
			{
				return m_rows[index].skills;
			}
			return null;
		}


		public virtual int GetLongestRowCount()
		{
			return m_longestRowCount;
		}


		public virtual void AddAbility(string name, int requiredPoints, int requiredLevel, string type)
		{
			// Find the row with this number of required points
			// Or in reqLevel mode, find the row with this number of required levels
			skilltree.SkillRow row = null;
			// Linear search for a row whose key (points or level, depending on the mode) equals
			// the new skill's. row is reset to null after each miss, so it stays null when nothing
			// matches.
			foreach (var candidateRow in m_rows)
			{
				row = candidateRow;
				if ((m_arrangeByReqStat && row.requiredPoints == requiredPoints) || (!m_arrangeByReqStat && row.requiredLevel == requiredLevel))
				{
					break;
				}
				row = null;
			}
			
			// If not, make it
			if (row == null)
			{
				row = new skilltree.SkillRow(requiredPoints, requiredLevel);
				int rowCount = (int)(m_rows.length);
				// Insert it at the right index
				int insertIndex = 0;
				// Stops at the first row with a larger key, which keeps rows ascending. Example:
				// existing keys 0 and 10 with a new key of 5 give insertIndex 1.
				for (; insertIndex < rowCount; insertIndex++)
				{
					var existingRow = m_rows[insertIndex];
					
					if ((m_arrangeByReqStat && existingRow.requiredPoints > requiredPoints) || (!m_arrangeByReqStat && existingRow.requiredLevel > requiredLevel))
					{
						break;
					}
				}
				m_rows.splice(insertIndex, 0, row);
			}
			
			// "toggle" skills count as active. Any other type is added to neither list but still
			// goes into its row and the total count.
			if (type == "active" || type == "toggle")
			{
				m_activeSkills.push(name);
			}
			else if (type == "passive")
			{
				m_passiveSkills.push(name);
			}
			// Add it to the row
			((_root.Array)row.skills).push(name);
			
			// Keep track of longest row
			m_numSkills += 1;
			// Tracks the widest row so layouts can size to it.
			if (row.skills.length > m_longestRowCount)
			{
				m_longestRowCount = (int)(row.skills.length);
			}
		}
	}
}

namespace game.actor.skilltree
{
	/// <summary>
	/// One tier of the tree; skills holds names in the order AddAbility added them.
	/// </summary>
	public class SkillRow : _root.Object
	{
		public int requiredPoints;

		public _root.Array skills;

		public int requiredLevel;


		public SkillRow(int reqPoints, int reqLevel) : base()
		{
			requiredLevel = reqLevel;
			requiredPoints = reqPoints;
			skills = new _root.Array();
		}
	}
}
