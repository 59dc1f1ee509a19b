/*
 * Builds a header row for one bounty board category in an event list. SetData takes the category
 * string and from it sets the label, icon, XFL symbol and the new-mission badge.
 */
using System;
using _root;
using game.asset;
using Array = _root.Array;
using game.ui3d.controls;
using game.ui3d.core;
using game.ui3d.graphics;

using game.mission;
namespace game.ui3d.quest
{
	public class RxBountyListHeaderButton : RxEventListHeaderButton
	{
		public RxBountyListHeaderButton()
		{
		}
		
		override protected void SetHeaderAndDescriptionLocaleIds(string bountyBoardCategory)
		{
			// Example: category "daily" gives the label id bounty_category_label_daily.
			string labelLocaleId = "bounty_category_label_" + bountyBoardCategory;
			SetLocaleId(labelLocaleId);
		}
		
		/// <summary>
		/// Every sub type gets the same icon id.
		/// </summary>
		override protected string GetIconUrlForSubType(string subType)		
		{
			return "bounty_category_label_event";
		}
		
		override protected void CheckPreReqs(string subType, string tooltipStringId, Array tooltipParams)
		{
		}
		
		override protected void UpdateXFLSymbolForType(string subType)
		{
			string xflSymbol = null;
			// xflSymbol starts as null, so this branch always runs and every category uses the
			// basic bounty header.
			if (xflSymbol == null || xflSymbol.Length == 0)
			{
				xflSymbol = "mc/(game.ui.quest.RxBountyListHeaderButton)basicBountyHeader";
			}
			
			// The button is rebuilt from XFL only when the symbol differs from the current one.
			if (xflSymbolName != xflSymbol)
			{
				CreateFromXFL("bounty_board", xflSymbol);
			}
		}
		
		 
		override public void SetData(object value)
		{
			_data = value;
			
			string subType = _data as string;
			
			if (subType != null)
			{
				UpdateXFLSymbolForType(subType);
			}
			
			if (m_childrenCreated)
			{
				if (subType == null)
				{
					SetLabel(string.Empty);
				}
				else
				{
					SetHeaderAndDescriptionLocaleIds(subType);
					
					if (m_icon != null)
					{
						SetIconUrl(GetIconUrlForSubType(subType));
					}
					
					// Works as a flag, not a count: it is 1 if any active mission in the category
					// is new, otherwise 0, and the loop stops at the first new mission.
					int new_mission_count = 0;
					
					Vector<string> activeMissions = RxMissionManager.instance.GetActiveMissionsWithBountyBoardCategory(subType);
					if (activeMissions != null)
					{
						foreach (string mission in activeMissions)
						{
							if (RxMissionManager.instance.IsMissionNew(mission))
							{
								new_mission_count = 1;
								break;
							}
						}
					}
					
					SetCounterValue(new_mission_count);
				}
				
				UpdateEnabledState();
			}
		}
	}
}
