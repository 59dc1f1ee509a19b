/*
 * Dungeon variant of the event list row. It bottom-aligns the cost fields and token slot. It
 * treats a row as unlocked when the mission of the selected chapter can be played.
 */
using game.ui3d.controls;
using game.ui3d.core;
using game.ui3d.graphics;

using game.ui.data;

using game.mission;

namespace game.ui3d.quest
{
	public class RxDungeonListRenderer : RxEventListRenderer
	{
		public RxDungeonListRenderer()
		{
		}
		
		override protected void UpdateTokenSlotPosition(RxTextLabel element)
		{
			if (element.visible && m_tokenSlot != null)
			{
				// Places the token slot 5 units left of the gem cost field; it moves only when the
				// label passed in is visible.
				m_tokenSlot.x = m_gemCostField.x - m_tokenSlot.width - 5;
			}
		}
		
		override protected void UpdateCostFieldPositions()
		{
			if (m_costField != null)
			{
				// Aligns each field's bottom edge with the measured height. Example: a height of
				// 100 and a field height of 20 give y 80.
				m_costField.y = m_measuredHeight - m_costField.height;
			}
			if (m_goldCostField != null)
			{
				m_goldCostField.y = m_measuredHeight - m_goldCostField.height;
			}
			if (m_gemCostField != null)
			{
				m_gemCostField.y = m_measuredHeight - m_gemCostField.height;
			}
			if (m_itemCostField != null)
			{
				m_itemCostField.y = m_measuredHeight - m_itemCostField.height;
			}
			if (m_tokenSlot != null)
			{
				m_tokenSlot.y = m_measuredHeight - m_tokenSlot.height;
			}
		}
		
		override public bool IsUnlocked()
		{
			string missionId = GetSelectedMissionId();
			// A CanPlayMission result of 0 means the mission is playable; any other value counts
			// as locked.
			return RxMissionManager.instance.CanPlayMission(missionId) == 0;
		}
		
		private string GetSelectedMissionId()
		{
			int selectedChapter = GetSelectedChapter();
			// An out-of-range chapter or missing schedule data gives null.
			if (m_scheduleData != null && selectedChapter >= 0 && selectedChapter < m_scheduleData.length)
			{
				return m_scheduleData[selectedChapter].missionId;
			}
			return null;
		}
	}
}
