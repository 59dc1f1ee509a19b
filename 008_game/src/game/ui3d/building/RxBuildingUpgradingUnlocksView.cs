/*
 * Shows, in a data grid, the ids of buildings that a given building unlocks. SetBuilding stores
 * the building and rebuilds the list. SetShowsBuildingsUnlockedByCurrentLevel switches between ids
 * unlocked at the current level and ids unlocked by upgrading, rebuilding only once a building is
 * set. PrepareForAnimation and CleanUpAnimation turn the grid's layout off and back on and are
 * called as a pair around an animation.
 */
using PlayScript.Expando;
using PlayScript;
using PlayScript.DynamicRuntime;

using PlayScript.RegExp;
using _root;
using engine;
using engine.core;
using game.ui.data;
using game.ui3d.controls;
using game.ui3d.core;
using game.building;

namespace game.ui3d.building
{
    public class RxBuildingUpgradingUnlocksView : RxXFLElement
    {
        public RxBuildingUpgradingUnlocksView(string xflFileName = null, string symbolName = null, bool preloadBitmaps = false, uint frame = 0) : base(xflFileName, symbolName, preloadBitmaps, frame)
        {
        }

        private RxDataGrid m_upgradingUnlocksDataGrid;

        protected override void OnSkinPartAdded(string name, RxUI3DElement element)
        {
            if (name == "upgradingUnlocksList")
            {
                m_upgradingUnlocksDataGrid = element as RxDataGrid;
            }
        }

        private RxArrayCollection m_upgradingUnlocksData;

        private RxBuilding m_building;
        private bool m_showsBuildingsUnlockedByCurrentLevel = false;

        public virtual void SetBuilding(RxBuilding building)
        {
            m_building = building;
            SetupLists();
        }

        public virtual void SetShowsBuildingsUnlockedByCurrentLevel(bool value)
        {
            m_showsBuildingsUnlockedByCurrentLevel = value;
            // SetupLists reads m_building, so before SetBuilding has run the flag is only stored.
            if (m_building != null) SetupLists();
        }

        public virtual void PrepareForAnimation()
        {
            if (m_upgradingUnlocksDataGrid != null) m_upgradingUnlocksDataGrid.SetLayoutEnabled(false);
        }

        public virtual void CleanUpAnimation()
        {
            if (m_upgradingUnlocksDataGrid != null) m_upgradingUnlocksDataGrid.SetLayoutEnabled(true);
        }

        protected virtual void SetupLists()
        {
            // Each rebuild creates a new collection instead of editing the old one, so the grid
            // receives a fresh data provider every time.
            m_upgradingUnlocksData = new RxArrayCollection();
            Vector<string> a_buildingsUnlocked = new Vector<string>();
            Vector<string> buildingsUnlockedThisLevel = m_showsBuildingsUnlockedByCurrentLevel ? m_building.GetBuildingIdsUnlockedThisLevel() : m_building.GetBuildingIdsUnlockedByUpgrading();

            // The ids are copied into a new Vector, so the vector returned by the building is not
            // the one handed to the collection.
            foreach (string instanceId in buildingsUnlockedThisLevel)
            {
                a_buildingsUnlocked.push(instanceId);
            }

            if (a_buildingsUnlocked != null) m_upgradingUnlocksData.SetSource(a_buildingsUnlocked, true);
            // The grid is used without a null check, so the upgradingUnlocksList skin part must be
            // bound before SetBuilding is called.
            m_upgradingUnlocksDataGrid.SetDataProvider(m_upgradingUnlocksData);
        }
    }
}
