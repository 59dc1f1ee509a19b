/*
 * Dungeon vendor panel built on the event panel; the constructor sends mission operation 12 as
 * soon as the panel is created. The overrides supply dungeon locale ids, accept only dungeon
 * missions and mark a category open when its mission can be played. They also select the last
 * playable entry before the first locked one and order groups by their row in the dungeon table.
 */
using game.ui3d.controls;
using game.ui3d.core;
using game.ui3d.graphics;
using game.messages.mission;
using game.managers;
using game.ui.data;
using game.mission;
using game.asset;
using game.network;
using _root;

namespace game.ui3d.quest
{
	public class RxDungeonPanel : RxEventPanel
	{
		public RxDungeonPanel() : base("dungeons")
		{
			RxMissionManager.SendMissionOperationRequest(12u);
		}
		
		override protected int GetTextRendererSizeForLayer(int layerIndex)
		{
			if (layerIndex == 1)
			{
				// Layer 1 gets 384, layer 2 gets 512 and every other layer gets 128.
				return 384;
			}
			else if (layerIndex == 2)
			{
				return 512;
			}
			else
			{
				return 128;
			}
		}
		
		
		override protected void InitializeTitleField(RxTextLabel element)
		{
			element.SetLocaleId("panel_header_dungeon_vendor");
		}
		
		override protected void InitializeLabelField(RxTextLabel element)
		{
			element.SetLocaleId("dialog_dungeon_gold_owned");
		}
		
		override protected string GetMissionTitleFieldId(string missionId)
		{
			// The title goes through the mission's sub type to the dungeon table's display name.
			string subType = RxGlobalAssets.s_missionCSV.GetMappedString("subType", missionId);
			return RxGlobalAssets.s_dungeonCSV.GetMappedString("displayNameId", subType);
		}
		
		override protected void SetMissionPartFieldId(string missionId)
		{
			string missionTitleId = RxGlobalAssets.s_missionCSV.GetMappedString("uiTitle", missionId);
			m_missionPartField.SetLocaleId(missionTitleId);
		}
		
		override protected bool IsMissionDataValid(RxMission_MissionScheduleData missionData, string subType)
		{
			return RxMissionManager.instance.IsDungeonType(missionData.missionId);
		}
		
		override protected bool IsOpenCategory(RxMission_MissionScheduleData missionData, string subType)
		{
			return RxMissionManager.instance.CanPlayMission(missionData.missionId) == 0;
		}
		
		override protected void SelectCurrentMission()
		{
			if (m_missionList == null)
			{
				return;
			}
			
			RxArrayCollection arrayCollection = m_missionList.GetDataProvider() as RxArrayCollection;
			if (arrayCollection	!= null && arrayCollection.GetLength() > 0)
			{
				int c;
				int i;
				int j;
				int k;
				bool found = false;
				
				// i and j default to the first group and entry, so that entry is selected when it
				// is locked.
				c = 0;
				i = 0;
				j = 0;
				
				RxEventListGroupData groupData;
				Vector<RxMission_MissionScheduleData> singleData;
				
				for (c = 0; c < arrayCollection.GetLength(); c++)
				{
					groupData = arrayCollection.GetItemAt(c) as RxEventListGroupData;
					if (groupData != null)
					{
						for (k = 0; k < groupData.viewData.GetLength(); k++)
						{
							singleData = groupData.viewData.GetItemAt(k) as Vector<RxMission_MissionScheduleData>;
							if (singleData != null && singleData.length > 0)
							{
								// Each playable entry, judged by its first schedule, moves the
								// pick forward, and the first locked entry ends both loops.
								// Example: a group with playable, playable, locked entries leaves
								// i at 0 and j at 1.
								if (RxMissionManager.instance.CanPlayMission(singleData[0].missionId) == 0)
								{
									i = c;
									j = k;
								}
								else
								{
									found = true;
									break;
								}
							}
						}
						
						if (found)
						{
							break;
						}
					}
				}
				
				m_missionList.ScrollIndexIntoView(i, false, 0);
				
				// If the group's cell is a collapsible view, the entry is selected now; otherwise
				// the indices are stored in m_selectedCategoryIndex and m_selectedRendererIndex.
				RxEventListCollapsibleView collapsibleView = m_missionList.GetCellForIndex(i) as RxEventListCollapsibleView;
				if (collapsibleView != null)
				{
					collapsibleView.dataGrid.SetSelectedIndex(j);
				}
				else
				{
					m_selectedCategoryIndex = i;
					m_selectedRendererIndex = j;
				}
			}
		}
		
		override protected double EventGroupSortFunc(object a, object b)
		{
			int keyAIndex = RxGlobalAssets.s_dungeonCSV.GetRowNumberFromFirstColumnMapping(((RxEventListGroupData)a).groupName);
			// Groups missing from the dungeon table get the row count, so they sort after every
			// listed group. Example: with 10 rows, an unlisted group ranks 10 and follows a group
			// on row 3.
			if (keyAIndex == -1)
			{
				keyAIndex = RxGlobalAssets.s_dungeonCSV.rows;
			}
			
			int keyBIndex = RxGlobalAssets.s_dungeonCSV.GetRowNumberFromFirstColumnMapping(((RxEventListGroupData)b).groupName);
			if (keyBIndex == -1)
			{
				keyBIndex = RxGlobalAssets.s_dungeonCSV.rows;
			}
			
			if (keyAIndex < keyBIndex)
			{
				return -1;
			}
			else if (keyAIndex > keyBIndex)
			{
				return 1;
			}
			return 0;
		}
	}
}
