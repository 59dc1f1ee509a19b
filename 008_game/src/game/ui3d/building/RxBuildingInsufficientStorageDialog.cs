/*
 * A dialog shown when storage is too small, built from the "insufficient_storage" symbol of the
 * building_dialog layout. The constructor stores the building, the two flags and the resource name
 * before it creates the layout. OnSkinPartAdded wires the OK button to Hide and sets fixed locale
 * text. OnChildrenCreated hands the stored values to the storage upgrade view, and LayoutChildren
 * centres that view on the background.
 */
using System;
using PlayScript;

using PlayScript.DynamicRuntime;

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
	public class RxBuildingInsufficientStorageDialog : RxDialog
	{
		
		private RxTextLabel m_messageField;
		
		private RxTextLabel m_titleField;
		
		private RxBuildingStorageUpgradeView m_storageUpgradeView;
		
		private RxBuilding m_buildingToUpgrade;
		
		private bool m_isUpgrade;
		
		private bool m_isStorageItself;
		
		private string m_resourceName;
		
		private RxUI3DElement m_dialogBackground;
		
		
		public RxBuildingInsufficientStorageDialog(RxBuilding buildingToUpgrade, bool isUpgrade = true, bool isBuildingItself = false, string resourceScrollOrToken = "") : base(null, null, false, 0)
		{
			m_resourceName = string.Empty;
			m_buildingToUpgrade = buildingToUpgrade;
			m_isUpgrade = isUpgrade;
			m_isStorageItself = isBuildingItself;
			m_resourceName = resourceScrollOrToken;
			// The layout is made once the building is set: a layout already loaded adds its parts at once.
			CreateFromXFL("building_dialog", "insufficient_storage");
		}
		
		override protected void OnSkinPartAdded(string name, RxUI3DElement element)
		{
			base.OnSkinPartAdded(name, element);
			if ((name == "confirmButton"))
			{
				RxButton okButton = (element as RxButton);
				okButton.SetLocaleId("button_label_okay");
				// Hide is wired as an Action<bool>, so the button supplies Hide's argument.
				okButton.SetCallback(new Action<bool>(Hide));
			}
			else
			{
				if ((name == "titleField"))
				{
					m_messageField = (element as RxTextLabel);
					m_messageField.SetLocaleId("building_insufficient_storage", null, false);
				}
				else
				{
					if ((name == "messageField"))
					{
						m_titleField = (element as RxTextLabel);
						m_titleField.SetLocaleId("building_not_enough_storage_for_purchase", null, false);
					}
					else
					{
						if ((name == "storageUpgradeView"))
						{
							m_storageUpgradeView = element as RxBuildingStorageUpgradeView;
						}
						else
						{
							if ((name == "dialogBackground"))
							{
								m_dialogBackground = element;
							}
						}
					}
				}
			}
		}
		
		override protected void OnChildrenCreated(bool success)
		{
			// On failure the upgrade view gets no data. On success this dialog is passed in too,
			// along with the building, flags and resource name.
			if (success)
			{
				m_storageUpgradeView.SetBuildingData(this, m_buildingToUpgrade, m_isUpgrade, m_isStorageItself, m_resourceName);
			}
		}
		
		override protected void LayoutChildren()
		{
			if (m_childrenCreated)
			{
				// Centres the view horizontally: a background 600 wide and a view 400 wide give x
				// = 300 - 200 = 100. Nothing happens before the children are created, while both
				// parts may still be null.
				m_storageUpgradeView.x = (Number)((Number)(m_dialogBackground.width) / 2) - (Number)((Number)(m_storageUpgradeView.width) / 2);
			}
		}
	}
}
