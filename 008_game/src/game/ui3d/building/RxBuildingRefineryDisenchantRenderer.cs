/*
 * A list cell button for one claw type. SetData takes the claw name, prefixes it with
 * "battlepet_evolution_" to form the item id, and shows the owned quantity and the item's icon.
 * The background is shown only while the cell is selected.
 */
using System;
using PlayScript;
using Object = System.Object;
using PlayScript.DynamicRuntime;

using Math = System.Math;
using Number = System.Double;
using engine.core;
using engine.tween;
using game.actor;
using game.asset;
using game.battlepets;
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
	public class RxBuildingRefineryDisenchantRenderer : RxButton
	{
		
		private RxTextLabel m_ownedLabelField;
		
		
		public RxBuildingRefineryDisenchantRenderer() : base(null, null, false, 0)
		{
			
		}
		
		override protected void OnSkinPartAdded(string name, RxUI3DElement element)
		{
			if ((name == "ownedLabelField"))
			{
				m_ownedLabelField = (element as RxTextLabel);
			}
			else
			{
				base.OnSkinPartAdded(name, element);
			}
		}
		
		override public void SetData(Object data)
		{
			// _data holds the raw claw name, not the prefixed id; m_ownedLabelField must already
			// exist when data arrives.
			_data = data;
			string stringID = "battlepet_evolution_" + PSConverter.ImplicitToString(data);
			m_ownedLabelField.SetLocaleId("store_num_items_owned", Array_fn.Array(new Object[]{RxBattlePetsManager.instance.GetEvolutionResourceQuantity(stringID)}));
			SetIconUrl(RxItemPackageAsset.GetInventoryImageUrl(stringID, true, 3), false);
		}
		
		override protected void UpdateDisplayState()
		{
			base.UpdateDisplayState();
			// Runs after the base state update, so this selection-based visibility is what
			// remains.
			m_background.visible = _selected;
		}
	}
}
