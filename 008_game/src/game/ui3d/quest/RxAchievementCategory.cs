/*
 * A category toggle button wraps two inner toggle buttons, one normal and one special, and shows
 * one of them according to the category name. SetData forwards the data to both inner buttons. It
 * then counts the category's active achievements by state and flag, shows the "new" label when any
 * carries the flag, and passes the completed count to the counters. Selection and counter calls
 * are mirrored to both inner buttons, skipping any that have not been added yet.
 */
using System;
using PlayScript;
using PlayScript.DynamicRuntime;

using game.mission;
using game.messages.mission;

using game.ui3d.controls;
using game.ui3d.core;

namespace game.ui3d.quest
{
	public class RxAchievementCategory : RxToggleButton
	{		
		private RxToggleButton m_normalButton;
		private RxToggleButton m_specialButton;

		private RxTextLabel m_newLabel;
		
		public RxAchievementCategory() : base(null, null)
		{
		}
		
		/// <summary>
		/// The newLabel, normal and special parts are kept here; any other part name goes to the
		/// base class.
		/// </summary>
		protected override void OnSkinPartAdded(string name, RxUI3DElement element)
		{
			if(name == "newLabel")
			{
				m_newLabel = element as RxTextLabel;
				m_newLabel.SetLocaleId("new_label");
			}
			else if(name == "normal")
			{
				m_normalButton = element as RxToggleButton;
			}
			else if(name == "special")
			{
				m_specialButton = element as RxToggleButton;
			}
			else
			{
				base.OnSkinPartAdded(name, element);
			}
		}

		override public void SetData(object data)
		{
			// Stores the data directly instead of calling base.SetData.
			this._data = data;
			
			if(m_normalButton != null)
			{
				m_normalButton.SetData(data);
			}
			if(m_specialButton != null)
			{
				m_specialButton.SetData(data);
			}
			
			var newAchievements = 0;
			var completedAchievements = 0;
			
			var categoryName = data as string;			
			if(categoryName != null)
			{
				// Any category whose name contains "_special" uses the special skin; an inner
				// button that has not been added yet is skipped.
				var isSpecial = categoryName.IndexOf("_special", StringComparison.Ordinal) >= 0;
				if(m_specialButton != null)
				{
					m_specialButton.visible = isSpecial;
				}
				if(m_normalButton != null)
				{
					m_normalButton.visible = !isSpecial;
				}
				
				_root.Vector<RxMission_SlotStateUpdateMessage> achievements = RxMissionManager.instance.GetActiveAchievementsInCategory(categoryName);
				// An achievement with state 3 counts as completed, and one with bit 2 set in its
				// flags counts as new; one achievement can count as both. Data that is not a
				// string leaves both counts at 0, so the new label is hidden and the counters
				// receive 0.
				foreach (var achievement in achievements)
				{
					if(achievement.state == 3)
					{
						completedAchievements++;
					}

					if((achievement.flags & 2) != 0)
					{
						newAchievements++;
					}
				}
			}
			if(m_newLabel != null)
			{
				m_newLabel.visible = newAchievements > 0;
			}
			SetCounterValue(completedAchievements);
		}
		
		override public void SetCounterValue(int value, Boolean hideIfZero = true)
		{
			if(m_normalButton != null)
			{
				m_normalButton.SetCounterValue(value, hideIfZero);
			}
			if(m_specialButton != null)
			{
				m_specialButton.SetCounterValue(value, hideIfZero);
			}
		}
		
		override public void SetSelected(Boolean value, Boolean initialSelect = false)
		{
			base.SetSelected(value, initialSelect);
			
			if(m_normalButton != null)
			{
				m_normalButton.SetSelected(value, initialSelect);
			}
			if(m_specialButton != null)
			{
				m_specialButton.SetSelected(value, initialSelect);
			}
		}
	}
}
