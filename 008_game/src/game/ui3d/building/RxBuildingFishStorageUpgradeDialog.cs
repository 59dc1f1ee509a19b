/*
 * Fills the fish storage upgrade dialog with the current storage amount and the gain the next
 * level brings. As the layout adds its parts, OnSkinPartAdded keeps three text labels and sets a
 * 4-unit horizontal gap on the container that holds the values. RefreshDialogState runs once
 * children exist. It sets the title, reads the first value of the building's storage dictionary as
 * the current amount, and shows the first value of the next level's dictionary minus that amount
 * as the improvement.
 */
using System;
using System.Collections.Generic;
using PlayScript;
using Object = System.Object;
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
	public class RxBuildingFishStorageUpgradeDialog : RxBuildingUpgradeDialog
	{
		
		private RxTextLabel m_storageTitleLabel;
		
		private RxTextLabel m_currentStorageAmountLabel;
		
		private RxTextLabel m_storageImprovementLabel;
		
		
		/// <summary>
		/// The symbol is always "fishstorage_upgrade", whatever symbolName is given, and -1 is
		/// passed through to the base as given.
		/// </summary>
		public RxBuildingFishStorageUpgradeDialog(RxBuilding building, string xflFileName = "building_dialog", string symbolName = null) : base(building, -1, xflFileName, "fishstorage_upgrade")
		{
			
		}
		
		protected override void OnSkinPartAdded(string name, RxUI3DElement element)
		{
			base.OnSkinPartAdded(name, element);
			if ((name == "storageTitle"))
			{
				m_storageTitleLabel = (element as RxTextLabel);
			}
			else
			{
				if ((name == "storageCurrentAmountLabel"))
				{
					m_currentStorageAmountLabel = (element as RxTextLabel);
				}
				else
				{
					if ((name == "storageImprovementLabel"))
					{
						m_storageImprovementLabel = (element as RxTextLabel);
					}
					else
					{
						if ((name == "fishStorageAndImprovementValues"))
						{
							RxUIElementContainer container = (element as RxUIElementContainer);
							container.GetLayout().SetHorizontalGap(4);
						}
					}
				}
			}
		}

		
		protected override void RefreshDialogState()
		{
			base.RefreshDialogState();
			if (m_childrenCreated)
			{
				if ((m_storageTitleLabel != null))
				{
					m_storageTitleLabel.SetLocaleId("building_label_fishStorageForEachType");
				}
				// Stays NaN if the current-amount label is missing or the storage dictionary is
				// empty; the improvement computed below is then NaN too.
				Number existingStorage = Number.NaN;
				if ((m_currentStorageAmountLabel != null))
				{
					{
						// Only the first value the enumerator yields is used, since the loop
						// breaks after one, so a single storage amount is shown for all types.
						var _from_22067 = Dictionary.GetValueEnumerator(m_building.GetResourceStorageDictionary());
						while ( _from_22067.MoveNext() )
						{
							Object num = _from_22067.Current;
							Number amountInStore = PSConverter.ToNumber(num);
							existingStorage = amountInStore;
							m_currentStorageAmountLabel.SetLabelToFormattedInt(PSConverter.ToInt(existingStorage));
							break;
						}
					}
				}
				if ((m_storageImprovementLabel != null))
				{
					{
						var _from_22212 = Dictionary.GetValueEnumerator(m_building.GetResourceStorageDictionaryForLevel(m_building.GetLevel() + 1));
						while ( _from_22212.MoveNext() )
						{
							Object num = _from_22212.Current;
							Number storageForNextLevel = PSConverter.ToNumber(num);
							// Example: a current amount of 500 and a next-level amount of 750 give
							// an improvement of 250, which is the locale string's single argument.
							Number storageImprovement = storageForNextLevel - existingStorage;
							m_storageImprovementLabel.SetLocaleId("building_label_storageImprovement", Array_fn.Array(new Object[]{storageImprovement}));
							break;
						}
					}
				}
			}
		}
	}
}
