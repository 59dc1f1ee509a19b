/*
 * Shows one inventory sort option as a toggle button. The sort string passed to SetData is the key
 * into the global inventory sorts table, which supplies the label string id and the icon url. When
 * the button is disabled, UpdateDisplayState greys the label, its shadow and the background with a
 * black-and-white color matrix and dims the background. Enabling it reverses each of those steps.
 */
using engine.asset;
using game.asset;
using game.ui.data;
using game.ui.utils;
using game.ui3d.controls;
using game.ui3d.core;
using game.ui3d.graphics.utils;
using PlayScript;
using flash.display;
namespace game.ui3d.inventory
{	
	public class RxInventorySortTypeButton:RxToggleButton
	{
		public RxInventorySortTypeButton(string xflFileName = null, string symbolName = null, bool preloadBitmaps = false, uint frame = 0) : base(xflFileName, symbolName){SetAutoLayoutLabel(false, true);
		}
		
		public override void SetData(object value)
		{
			// A value that is not a string is stored as null.
			var _sortType = value as string;
			base._data = _sortType;
			var _inventorySortsCSV = RxGlobalAssets.s_inventorySortsCSV;
			// The data is stored even before children exist or when the sort has no row. The label
			// and icon change only when both conditions hold.
			if (m_childrenCreated && _inventorySortsCSV.RowExists(_sortType))
			{
				SetLocaleId(_inventorySortsCSV.GetMappedString("displayNameStringId", _sortType), null);
				if (m_icon != null)
				{
					// Icon visibility follows the enabled state at the moment data is set.
					// UpdateDisplayState does not change it again.
					m_icon.visible = enabled;
					SetIconUrl(_inventorySortsCSV.GetMappedString("displayIconUrl", _sortType), false);
				}
			}
		}
		
		protected override void UpdateDisplayState()
		{
			base.UpdateDisplayState();
			
			if (m_labelField != null)
			{
				if (IsEnabled())
				{
					m_labelField.RemoveColorMatrix(RxColorMatrixConstants.BLACK_AND_WHITE_FILTER);
				}
				else
				{
					m_labelField.AddColorMatrix(RxColorMatrixConstants.BLACK_AND_WHITE_FILTER);
				}
			}
			
			if (m_labelFieldShadow != null)
			{
				if (IsEnabled())
				{
					m_labelFieldShadow.RemoveColorMatrix(RxColorMatrixConstants.BLACK_AND_WHITE_FILTER);
				}
				else
				{
					m_labelFieldShadow.AddColorMatrix(RxColorMatrixConstants.BLACK_AND_WHITE_FILTER);
				}
			}
			
			// The color transform and the matrix are both swapped, and alpha drops to 0.5. A
			// disabled background therefore reads darker and faded as well as grey.
			if (m_background != null)
			{
				if (IsEnabled())
				{
					m_background.transform.colorTransform = RxUIColorUtils.NORMAL_TRANSFORM;
					m_background.RemoveColorMatrix(RxColorMatrixConstants.BLACK_AND_WHITE_FILTER);
					m_background.alpha = 1;
				}
				else
				{
					m_background.transform.colorTransform = RxUIColorUtils.DARK_TRANSFORM;
					m_background.AddColorMatrix(RxColorMatrixConstants.BLACK_AND_WHITE_FILTER);
					m_background.alpha = 0.5;
				}
			}
		}
		
	}
	
}
