/*
 * Fish storage variant of the building dialog. After the layout is built, it fills a list with the
 * fish item each fishery level produces, from level 1 up to the highest level, and shows a storage
 * tip.
 */
namespace game.ui3d.building
{
	using game.building;
	using game.ui3d.controls;
	using game.ui3d.core;
	using game.ui.data;
	using game.network;
	using PlayScript;
	using _root;
	
	public class RxBuildingFishStorageDialog : RxBuildingDialog
	{
		#region Protected MemberVariables

		private RxDataGrid m_fishStorageDataGrid;

		protected RxArrayCollection m_fishStorageData;

		protected RxScrollBarBase m_fishStorageScrollbar;

		#endregion

		public RxBuildingFishStorageDialog( RxBuilding building ) : base(building, "building_dialog", "building_fishstorage")
		{
		}

		#region Protected Methods

		protected override void OnSkinPartAdded( string name, RxUI3DElement element )
		{
			base.OnSkinPartAdded(name, element);
			if (name == "fishStorageList")
			{
				m_fishStorageDataGrid = element as RxDataGrid;
				// An index of -1 leaves the list with no row selected.
				m_fishStorageDataGrid.SetSelectedIndex(-1, true);
			}
			else if (name == "fishStorageScrollBar")
			{
				m_fishStorageScrollbar = element as RxScrollBarBase;
			}
		}

		protected override void OnChildrenCreated( bool success )
		{
			base.OnChildrenCreated(success);
			if (success)
			{
				m_fishStorageData = new RxArrayCollection();
				Vector<string> items = new Vector<string>();
				// Example: with a highest fishery level of 3, the loop asks for the items of
				// levels 1, 2 and 3. A level with no item adds no row.
				double maxLevelForInstanceId = RxBuildingManager.GetMaxLevelForInstanceId("fishery");
				for (int i = 1; i <= maxLevelForInstanceId; i++)
				{
					string itemGeneratedForInstanceIdAndLevel = RxBuildingManager.GetItemGeneratedForInstanceIdAndLevel("fishery", i);
					if (itemGeneratedForInstanceIdAndLevel != null)
					{
						items.push(itemGeneratedForInstanceIdAndLevel);
					}
				}
				if (items != null)
				{
					m_fishStorageData.SetSource(items);
				}
				m_fishStorageDataGrid.SetDataProvider(m_fishStorageData);
				m_fishStorageDataGrid.SetScrollBarComponent(m_fishStorageScrollbar);
				m_tipText.SetLocaleId("building_label_fishStorageTip");
				m_tipText.visible = true;
			}
		}

		#endregion
	}
}
