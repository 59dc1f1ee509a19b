/*
 * Holds a grid of storage resource types for RxBuildingInsufficientStorageDialog; the dialog calls
 * SetBuildingData, which records the building and mode and fills the grid. The list is the
 * building's short storage types for an upgrade or for resource production, or a single resource
 * name when one specific storage is shown. While on stage, the view rebuilds the list on every
 * buildingStateUpdated event.
 */
namespace game.ui3d.building
{
	#region imports

	using PlayScript;

	using PlayScript.Expando;
	using System;
	using flash.display3D;
	using flash.events;
	using flash.geom;
	using flash.media;
	using game.building;
	using game.messages.store;
	using game.ui3d;
	using game.ui3d.controls;
	using game.ui3d.core;
	using game.ui3d.dialogs;
	using game.ui3d;
	using game.ui.data;
	using _root;
	
	#endregion
	
	public class RxBuildingStorageUpgradeView : RxXFLElement
	{
		#region fields
		private RxDataGrid m_dataGrid;
		private RxArrayCollection m_data;
		
		private RxBuilding m_building;
		private bool m_isUpgrade;
		private bool m_isTheStorage;
		private RxBuildingInsufficientStorageDialog m_dialog;
		private string m_resourceName = string.Empty;
		#endregion
		#region initialization
		
		public RxBuildingStorageUpgradeView(string xflFileName = null, string symbolName = null, bool preloadBitmaps = false, uint frame = 0u)
			: base(xflFileName, symbolName, preloadBitmaps, frame)
		{
			
		}
		
		override protected void OnSkinPartAdded(string name, RxUI3DElement element)
		{
			if (name == "storageBuildingsList")
				{
				m_dataGrid = element as RxDataGrid;
				}
		}
		
		
		#endregion
		
		#region methods
		
		
		/// <summary>
		/// Must be called after the storageBuildingsList part exists, because SetupLists uses
		/// m_dataGrid directly.
		/// </summary>
		virtual public void SetBuildingData(RxBuildingInsufficientStorageDialog dialog,RxBuilding building, bool isUpgrade, bool isTheBuilding = false, string resourceScrollOrToken = "")
			{
				
				m_building = building;
				m_isUpgrade = isUpgrade;
				m_isTheStorage = isTheBuilding;
				m_dialog = dialog;
				m_resourceName = resourceScrollOrToken;
				SetupLists();
			}
		
		virtual protected void SetupLists()
			{
				
				m_data = new RxArrayCollection();
				Vector<string> source = new Vector<string>();
				// Modes are checked in order: upgrade, then a specific storage, then production,
				// so isTheBuilding is ignored when isUpgrade is true. A specific storage with an
				// empty name lists "dragonResource".
				if (m_isUpgrade)
					source = m_building.GetInsufficientMaterialStorageTypesToPurchaseUpgrade(RxBuildingManager.instance.GetResourceLimits());
				else
				     if(m_isTheStorage)
					 	{
						if(m_resourceName != string.Empty)
							source.push(m_resourceName);
						else
							source.push("dragonResource");
					 	}
				else
					source = m_building.GetInsufficientMaterialStorageTypesToPurchaseResourceProduction(RxBuildingManager.instance.GetResourceLimits());
				
				m_data.SetSource(source);
				m_dataGrid.SetDataProvider(m_data);
				
				// Only upgrade mode hides the owning dialog when the list is empty; an empty
				// production list stays shown.
				if (m_isUpgrade && source.length == 0)
					{
					m_dialog.Hide();
					}
			}
		#endregion
		
		#region event handlers
		private void OnBuildingStateUpdated(Event @event)
			{
				SetupLists();
			}
		#endregion
		
		override protected void OnAddedToStage()
			{
				base.OnAddedToStage();
				// Removed again in OnRemovedFromStage, so rebuilds happen only while the view is
				// on stage.
				RxBuildingManager.instance.addEventListener("buildingStateUpdated", new Action<Event>(OnBuildingStateUpdated));
			}
		
		override protected void OnRemovedFromStage()
			{
				RxBuildingManager.instance.removeEventListener("buildingStateUpdated", new Action<Event>(OnBuildingStateUpdated));
				base.OnRemovedFromStage();
				
			}
	}
}
