/*
 * A filter button whose data is an inventory page config name; its label and icon are read from
 * that row of the inventory page config CSV.
 */
using playscript;

using flash.events;
using flash.geom;

using engine.asset;
using engine.core;
using engine.math;
using engine.tween;
using engine.tween.easing;

using game.asset;
using game.core;
using game.ui.core;
using game.ui3d.core;
using game.ui3d.controls;

namespace game.ui3d.hud
{
	public class RxSlotFilterTypeButton : RxButton
	{
		public RxSlotFilterTypeButton() : base(null, null, false, 0)
		{
			m_applyDisabledFilter = true;
			SetAutoLayoutLabel(false, true);
		}
		
		public override void SetData(object value)
		{
			string configName = value as string;
			_data = configName;


			RxAssetCSV inventoryPageConfigCSV = RxGlobalAssets.s_inventoryPageConfigCSV;
			// Label and icon are applied only after children exist and only if the row is found;
			// otherwise only the name is stored. A non-string value stores null, and the icon is
			// shown only while the button is enabled.
			if(m_childrenCreated && inventoryPageConfigCSV.RowExists(configName))
			{
				SetLocaleId(inventoryPageConfigCSV.GetMappedString("displayNameStringId", configName));
				if(m_icon != null) 
				{
					m_icon.visible = enabled;
					SetIconUrl(inventoryPageConfigCSV.GetMappedString("displayIconUrl", configName), false);
				}
			}
		}
	}
}
