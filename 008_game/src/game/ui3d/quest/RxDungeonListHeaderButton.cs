using game.asset;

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
using game.mission;
namespace game.ui3d.quest
{
	/// <summary>
	/// Dungeon list header; label, description and skin symbol all come from the dungeon table row
	/// for the subtype.
	/// </summary>
	public class RxDungeonListHeaderButton : RxEventListHeaderButton
	{
		public RxDungeonListHeaderButton()
		{
		}
		
		override protected void SetHeaderAndDescriptionLocaleIds(string subType)
		{
			SetLocaleId(RxGlobalAssets.s_dungeonCSV.GetMappedString("displayHeaderNameId", subType));
			SetDescriptionLocaleId(RxGlobalAssets.s_dungeonCSV.GetMappedString("displayHeaderDescriptionId", subType));
		}
		
		override protected void UpdateXFLSymbolForType(string subType)
		{
			// A missing or empty xflSymbol column falls back to the basic dungeon header.
			string xflSymbol = RxGlobalAssets.s_dungeonCSV.GetMappedString("xflSymbol", subType);
			if (xflSymbol == null || xflSymbol.Length == 0)
			{
				xflSymbol = "mc/(game.ui.quest.RxDungeonListHeaderButton)basicDungeonHeader";
			}
			
			if (xflSymbolName != xflSymbol)
			{
				CreateFromXFL("dungeons", xflSymbol);
			}
		}
	}
}
