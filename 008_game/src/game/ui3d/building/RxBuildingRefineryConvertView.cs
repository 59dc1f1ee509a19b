/*
 * A view showing one refinery conversion: the input and output items as icons and names, plus a
 * confirmation message written into a label owned by the caller. OnSkinPartAdded keeps the four
 * parts it knows and passes every other part to the base. SetClawData then fills whichever of
 * those parts were found, looking up display names in the item table by item id.
 */
using System;
using PlayScript;
using Object = System.Object;
using PlayScript.DynamicRuntime;
using game.localization;
using Math = System.Math;
using Number = System.Double;
using engine.core;
using engine.tween;
using game.actor;
using game.asset;
using game.building;
using game.core;
using game.scene;
using game.ui3d.controls;
using game.ui3d.core;
using game.ui3d.events;
using game.ui.data;
using flash.events;
using engine.localization;
using _root;
using flash.utils;
namespace game.ui3d.building{
	public class RxBuildingRefineryConvertView : RxXFLElement
	{
		
		private RxButton m_outputTypeIcon;
		
		private RxButton m_inputTypeIcon;
		
		private RxTextLabel m_outputTypeLabel;
		
		private RxTextLabel m_inputTypeLabel;
		
		
		public RxBuildingRefineryConvertView(string xflFileName = null, string symbolName = null, bool preloadBitmaps = false, uint frame = 0) : base(xflFileName, symbolName, preloadBitmaps, frame)
		{
			
		}
		
		override protected void OnSkinPartAdded(string name, RxUI3DElement element)
		{
			if ((name == "inputType"))
			{
				m_inputTypeIcon = (element as RxButton);
			}
			else
			{
				if ((name == "outputType"))
				{
					m_outputTypeIcon = (element as RxButton);
				}
				else
				{
					if ((name == "inputTypeLabel"))
					{
						m_inputTypeLabel = (element as RxTextLabel);
					}
					else
					{
						if ((name == "outputTypeLabel"))
						{
							m_outputTypeLabel = (element as RxTextLabel);
						}
						else
						{
							base.OnSkinPartAdded(name, element);
						}
					}
				}
			}
		}
		
		/// <summary>
		/// Each part is optional and skipped when null. The item table's dispName column gives a
		/// locale key, which the labels take as a locale id and the message resolves to text.
		/// prodTime is converted to an int before it is formatted with preset 10.
		/// </summary>
		virtual public void SetClawData(RxTextLabel msgField, Number prodTime, string input, int inputAmt, string output, int outputAmt)
		{
			if ((m_inputTypeIcon != null))
			{
				m_inputTypeIcon.SetIconUrl(RxItemPackageAsset.GetInventoryImageUrl(input, true, 3), false);
			}
			if ((m_outputTypeIcon != null))
			{
				m_outputTypeIcon.SetIconUrl(RxItemPackageAsset.GetInventoryImageUrl(output, true, 3), false);
			}
			if ((m_inputTypeLabel != null))
			{
				m_inputTypeLabel.SetLocaleId(RxGlobalAssets.s_itemCSV.GetMappedString("dispName", input), null, false);
			}
			if ((m_outputTypeLabel != null))
			{
				m_outputTypeLabel.SetLocaleId(RxGlobalAssets.s_itemCSV.GetMappedString("dispName", output), null, false);
			}
			if ((msgField != null))
			{
				// resName1 is the output's name and resName2 the input's. The locale arguments are
				// input amount, input name, output amount, output name, then the formatted time;
				// for example 5, input, 1, output.
				string resName1 = RxLocalizationManager.GetStringByName(RxGlobalAssets.s_itemCSV.GetMappedString("dispName", output));
				string resName2 = RxLocalizationManager.GetStringByName(RxGlobalAssets.s_itemCSV.GetMappedString("dispName", input));
				msgField.SetLocaleId("building_refineryConvertConfirm", Array_fn.Array(new Object[]{inputAmt, resName2, outputAmt, resName1, RxLocalizedDate.SecondsFormattedWithPreset(PSConverter.ToInt(prodTime), 10)}));
			}
		}
	}
}
