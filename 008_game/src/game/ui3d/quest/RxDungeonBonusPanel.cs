/*
 * Lists a mission's bonus objectives in a data grid with a close button. The mission id comes from
 * the constructor, and the grid is filled from the mission manager when its skin part is
 * registered.
 */
using System;
using Array = _root.Array;
using game.ui3d.controls;
using game.ui3d.core;
using game.ui3d.graphics;

using game.asset;
using game.ui.data;
using game.mission;
namespace game.ui3d.quest
{
	public class RxDungeonBonusPanel : RxPanel
	{
		private string m_missionId;
		
		public RxDungeonBonusPanel(string missionId) : base("dungeons", "mc/dungeonBonusObjectivesPanel")
		{
			m_missionId = missionId;
		}
		
		
		protected override void RegisterSkinParts()
		{
			DefineSkinPart("titleField", true, delegate(RxTextLabel element)
			{
				element.SetLocaleId("dungeon_bonus_title");
				// The title is given a locale id but kept hidden.
				element.visible = false;
			});
			DefineSkinPart("bonusRewardList", true, delegate(RxDataGrid element)
			{
				Array data = RxMissionManager.instance.GetBonusObjectivesArrayForMission(m_missionId);
				element.SetDataProvider(new RxArrayCollection(data));
			});
			DefineSkinPart("closeButton", true, delegate(RxButton element)
			{
				element.SetLocaleId("dungeon_bonus_close");
				element.SetCallback(Hide);
			});
		}
	}
}
