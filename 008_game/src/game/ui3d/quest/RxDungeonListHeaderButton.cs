/*
 * Header row for a dungeon category. Its label, description and XFL symbol come from the dungeon
 * table keyed by sub type, with a basic dungeon header symbol when the table gives none.
 */
using game.asset;

using game.ui3d.controls;
using game.ui3d.core;
using game.ui3d.graphics;
using game.mission;
namespace game.ui3d.quest
{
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
			string xflSymbol = RxGlobalAssets.s_dungeonCSV.GetMappedString("xflSymbol", subType);
			if (xflSymbol == null || xflSymbol.Length == 0)
			{
				xflSymbol = "mc/(game.ui.quest.RxDungeonListHeaderButton)basicDungeonHeader";
			}
			
			// The button is rebuilt only when the symbol changes, so repeated updates with the
			// same sub type keep the existing visuals.
			if (xflSymbolName != xflSymbol)
			{
				CreateFromXFL("dungeons", xflSymbol);
			}
		}
	}
}
