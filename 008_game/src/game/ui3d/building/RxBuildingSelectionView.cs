/*
 * Lists the building instances of one group in a touch-scrollable data grid. SetBuildingGroup
 * fetches the group's instance ids from the building manager and binds them through SetupLists
 * once the skin children exist. GetBuildingsDataGrid exposes the grid itself to callers.
 */
using _root;
using game.building;
using game.ui.data;
using game.ui3d.controls;
using game.ui3d.core;

namespace game.ui3d.building
{
	public class RxBuildingSelectionView : RxXFLElement
	{
		protected RxDataGrid m_buildingsList;

		private string m_buildingGroup;

		private RxArrayCollection m_buildingGroupData;

		public RxBuildingSelectionView(string xflFileName = null, string symbolName = null, bool preloadBitmaps = false, uint frame = 0) : base(xflFileName, symbolName, preloadBitmaps, frame)
		{
		}

		protected override void OnSkinPartAdded(string name, RxUI3DElement element)
		{
			if (name == "buildingsList")
			{
				this.m_buildingsList = element as RxDataGrid;
				// The first row is selected as soon as the grid arrives.
				this.m_buildingsList.SetSelectedIndex(0, true);
			}
		}

		public virtual RxDataGrid GetBuildingsDataGrid()
		{
			return this.m_buildingsList;
		}

		public virtual void SetBuildingGroup(string buildingGroup)
		{
			this.m_buildingGroup = buildingGroup;
			// A null group or a null id list leaves an empty collection, so the grid is cleared
			// instead of keeping its old rows.
			this.m_buildingGroupData = new RxArrayCollection(null);
			if (this.m_buildingGroup != null)
			{
				Vector<string> allBuildingInstancesIdsInGroup = RxBuildingManager.instance.GetAllBuildingInstancesIdsInGroup(this.m_buildingGroup);
				if ((object)allBuildingInstancesIdsInGroup != null)
				{
					this.m_buildingGroupData.SetSource(allBuildingInstancesIdsInGroup, true);
				}
			}
			// Before the children exist, only the data is stored and the grid is not bound here.
			if (this.m_childrenCreated)
			{
				this.SetupLists();
			}
		}

		protected virtual void SetupLists()
		{
			if ((object)this.m_buildingsList != null)
			{
				this.m_buildingsList.SetDataProvider(this.m_buildingGroupData, null, null);
				this.m_buildingsList.SetTouchScrollingEnabled(true, true);
			}
		}
	}
}
