/*
 * Renders one row in a list of storage buildings. Given a resource type string, it maps it to a
 * storage building type, shows that type's level-1 portrait, title and description tooltip, and
 * wires the upgrade button. The button looks the building up by type id and opens a modal upgrade
 * dialog with a sub id taken from the type's last letter.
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
	using _root;
	
	#endregion
	
	public class RxBuildingStorageUpgradeRenderer : RxXFLElement
	{
		#region fields
		
		protected RxBitmap m_portrait = null;
		protected RxTextLabel m_buildingName = null;
		protected RxButton m_upgradeButton = null;
		
		#endregion
		
		#region initialization
		
		public RxBuildingStorageUpgradeRenderer(string xflFileName = null, string symbolName = null, bool preloadBitmaps = false, uint frame = 0u)
			: base(xflFileName, symbolName, preloadBitmaps, frame)
		{
			mouseEnabled = true;
		}
		
		override protected void OnSkinPartAdded(string name, RxUI3DElement element)
		{
			base.OnSkinPartAdded(name, element);
			if (name == "portrait")
				{
				m_portrait = element as RxBitmap;
				}
			else if (name == "buildingName")
				{
				m_buildingName = element as RxTextLabel;
				}
			else if (name == "upgradeButton")
				{
				m_upgradeButton = element as RxButton;
				m_upgradeButton.SetLocaleId("building_upgrade_dialog_upgrade");
				}
			
			base.OnSkinPartAdded(name, element);
		}
		#endregion
		
		#region methods
		/// <summary>
		/// Returns null for any resource type not listed here, and SetData then leaves the row
		/// unchanged.
		/// </summary>
		virtual protected string GetBuildingTypeForResourceType(string resourceType)
		{
			
			string buildingType = null;
			if (resourceType == "buildingResourceA")
				buildingType = "lumberStorage";
			else if (resourceType == "buildingResourceB")
				buildingType = "stoneStorage";
			else if (resourceType == "buildingResourceC")
				buildingType = "dragoniteStorage";
			else if (resourceType == "dragonResource")
				buildingType =  "silverStorage";
			else if (resourceType == "battlepet_skill_upgrade_resource")
				buildingType =  "scrollStorage";
			else if (resourceType == "battlepet_currencyA")
				buildingType =  "currencyStorageA";
			else if (resourceType == "battlepet_currencyB")
				buildingType =  "currencyStorageB";
			else if (resourceType == "battlepet_currencyC")
				buildingType =  "currencyStorageC";
			
			return buildingType;
		}
		
		/// <summary>
		/// The data is a resource type string, applied only once children exist; before that the
		/// value only reaches base.SetData.
		/// </summary>
		override public void SetData(object data)
		{
			base.SetData(data);
			
			if (m_childrenCreated)
				{
				
				string resourceType = data as string;
				
				if (!string.IsNullOrEmpty(resourceType))
					{
					string buildingType = GetBuildingTypeForResourceType(resourceType);
					
					if(!string.IsNullOrEmpty(buildingType))
						{
						// The portrait always uses level 1, whatever level the building has.
						double calculatedLevel = 1;
						string buildingName = RxBuildingManager.GetBuildingTitleLocaleIdForType(buildingType);
						string buildingTooltip = RxBuildingManager.GetBuildingDescriptionLocaleIdforType(buildingType);
						string iconURL = RxBuilding.GetPortraitURLForTypeAndLevel(buildingType, calculatedLevel);
						m_portrait.SetUrl(iconURL);
						if(m_buildingName != null)
							m_buildingName.SetLocaleId(buildingName);
						object tooltipData = _root.Object_fn.Object();
						((dynamic)tooltipData).titleId = buildingTooltip;
						
						SetTooltip(tooltipData, "top", null, null, null, null, -1, 0, engine.core.RxTarget.IsMobile() ? 1u : 0u);
						
						// The callback receives buildingType as its only argument.
						m_upgradeButton.SetCallback(new Action<string>(OnBuildingClick), _root.Array_fn.Array(new string[] { buildingType }));
						} 
					}
				}
		}

		/// <summary>
		/// A last character of A, B or C gives sub id 0, 1 or 2 through its character code minus
		/// 65. For example, currencyStorageB gives 66 - 65 = 1, while lumberStorage keeps -1.
		/// </summary>
		private void OnBuildingClick(string buildingType)
			{
				
				RxBuilding building = RxBuildingManager.instance.GetBuildingWithId(buildingType);
				
				// When no building has the plain type id, the id with "_a" appended is tried.
				if (building == null)
					building = RxBuildingManager.instance.GetBuildingWithId(buildingType+"_a");
				
				string subType = _root.String.charAt(buildingType, _root.String.get_length(buildingType) - 1);
				int subId = -1;
				if (subType == "A"  || subType == "B" || subType == "C")
					subId = (int)_root.String.charCodeAt(subType, 0) - 65;
				
				RxBuildingUpgradeDialog dialog = new RxBuildingUpgradeDialog(building, subId,"building_dialog");
				dialog.ShowModal(true);
				
			}
		
		
		#endregion
	}
}
