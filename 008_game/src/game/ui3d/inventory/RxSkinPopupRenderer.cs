using flash.events;
using game.asset;
using game.ui3d.controls;
using game.ui3d.core;
using flash.display;
using game.scene;
namespace game.ui3d.inventory
{	
	/// <summary>
	/// Grid cell for one skin item id; an empty or null id is the "no skin" entry.
	/// </summary>
	public class RxSkinPopupRenderer:RxButton
	{
		protected RxTextLabel m_selectedLabel;
		public RxSkinPopupRenderer(string xflFileName = null, string symbolName = null, bool preloadBitmaps = false, uint frame = 0) : base(xflFileName, symbolName, preloadBitmaps, frame){
		}
		
		protected override void OnSkinPartAdded(string name, RxUI3DElement element)
		{
			if (name == "selectedLabel")
			{
				m_selectedLabel = element as RxTextLabel;
				m_selectedLabel.SetLocaleId("label_selected");
			}
			else
			{
				base.OnSkinPartAdded(name, element);
			}
		}
		
		public override void SetData(object value)
		{
			base._data = value;
			if (m_childrenCreated)
			{
				if (m_labelField != null)
				{
					m_labelField.SetLocaleId("dialog_skins_no_skin");
					// The "no skin" label shows only when there is no skin id.
					m_labelField.visible = (base._data == null || "" + base._data == string.Empty);
				}
				m_background.url = RxItemPackageAsset.GetInventoryImageUrl(base._data as string);
			}
		}
		
		protected override void UpdateDisplayState()
		{
			base.UpdateDisplayState();
			if (m_selectedLabel != null)
			{
				// The selected marker is never shown on the "no skin" entry.
				m_selectedLabel.visible = (_selected && "" + base._data != string.Empty);
			}
		}
		
	}
	
}
