/*
 * A grid cell button for one skin id. Its label is the display name string id from the item table,
 * and its icon is that item's inventory image. Null or empty data gets the no-skin label instead.
 */
using game.asset;
using game.localization;
using game.ui.data;
using game.ui3d.controls;
using flash.display;
using game.ui3d.core;
using game.scene;
namespace game.ui3d.inventory
{	
	public class RxSkinsPanelGroupRenderer:RxButton
	{
		public RxSkinsPanelGroupRenderer():base()		{
			SetAutoLayoutLabel(false, false);
		}
		
		public override void SetData(object data)
		{
			base._data = data;
			if (m_childrenCreated)
			{
				if (m_labelField != null)
				{
					// Concatenating with an empty string turns null into an empty string, so both
					// cases take this branch.
					if (base._data == null || "" + base._data == string.Empty)
					{
						m_labelField.SetLocaleId("dialog_skins_no_skin");
					}
					else
					{
						m_labelField.SetLocaleId(RxGlobalAssets.s_itemCSV.GetMappedString("dispName", base._data as string));
					}
				}
				// The icon url is requested even for the empty no-skin id.
				SetIconUrl(RxItemPackageAsset.GetInventoryImageUrl(base._data as string, true), false);
			} 
		}
		
		protected override void UpdateDisplayState()
		{
			base.UpdateDisplayState();
			// The background serves as the selection highlight.
			m_background.visible = _selected;
		}
		
	}
	
}
