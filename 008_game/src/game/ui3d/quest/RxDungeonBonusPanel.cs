using System;

using game.ui3d.controls;
using game.ui3d.core;
using game.ui3d.graphics;
using game.ui3d.graphics.ui;
using game.ui3d.graphics.ui.elements;
using game.ui3d.graphics.ui.exceptions;
using game.ui3d.graphics.ui.skin;
using game.ui3d.graphics.ui.data;
using game.ui3d.graphics.ui.renderer;
using game.ui3d.graphics.ui.component;
using game.ui3d.graphics.ui.data.formatter;
using game.ui3d.graphics.ui.component.accordion;
using game.ui3d.graphics.ui.component.header;
using game.ui3d.graphics.ui.component.headergroup;
using game.ui3d.graphics.ui.component.headergroup.accordion;
using game.ui3d.graphics.ui.component.scroll;
using game.ui3d.graphics.ui.debug;
using game.ui3d.graphics.ui.elements.platform;
using game.ui3d.graphics.ui.elements.platform.mc;
using game.ui3d.graphics.ui.elements.platform.graphics;
using game.ui3d.graphics.ui.elements.platform.component.header;
using game.ui3d.graphics.ui.elements.platform.controls;
using game.ui3d.graphics.ui.elements.platform.controls.core;
using game.ui3d.graphics.ui.elements.platform.controls.progress;
using game.ui3d.graphics.ui.elements.platform.graphics.filters;
using game.ui3d.graphics.ui.elements.platform.layout;
using game.ui3d.graphics.ui.events;
using game.ui3d.graphics.ui.interfaces;
using game.ui3d.graphics.ui.layout;
using game.ui3d.graphics.ui.layout.data;
using game.ui3d.graphics.ui.loaders;
using game.ui3d.graphics.ui.styles;
using game.ui3d.graphics.ui.utils;

using game.asset;
using game.ui.data;
using game.mission;
namespace game.ui3d.quest
{
	/// <summary>
	/// Lists the bonus objectives of one mission; the title is hidden.
	/// </summary>
	public class RxDungeonBonusPanel : RxPanel
	{
		private string m_missionId;
		
		/// <summary>
		/// The mission id is stored before the skin parts are registered, since the reward list
		/// reads it.
		/// </summary>
		public RxDungeonBonusPanel(string missionId) : base("dungeons", "mc/dungeonBonusObjectivesPanel")
		{
			m_missionId = missionId;
		}
		
		
		protected override void RegisterSkinParts()
		{
			DefineSkinPart("titleField", true, delegate(RxTextLabel element)
			{
				element.SetLocaleId("dungeon_bonus_title");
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
