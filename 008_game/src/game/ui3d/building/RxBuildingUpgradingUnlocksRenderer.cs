/*
 * Renders one entry in the list of buildings unlocked by an upgrade, taking a building instance id
 * as its data. From the id it looks up the level-1 portrait URL and title locale id through
 * RxBuildingManager and RxBuilding. It switches to the worker portrait and title when the building
 * belongs to a group with at least one member that is not newly unlocked. The entry is then
 * disabled and given a tooltip carrying the title, and clicking it does not select it.
 */
using System;
using PlayScript.Expando;
using PlayScript;
using PlayScript.DynamicRuntime;

using PlayScript.RegExp;
using _root;
using engine.core;
using game.ui3d.controls;
using game.ui3d.core;
using game.building;

namespace game.ui3d.building
{
    public class RxBuildingUpgradingUnlocksRenderer : RxButton
    {
        public RxBuildingUpgradingUnlocksRenderer(string xflFileName = null, string symbolName = null, bool preloadBitmaps = false, uint frame = 0) : base(xflFileName, symbolName, preloadBitmaps, frame)
        {
            // Entries are disabled once filled, so clicking must not mark one as selected either.
            SetSelectOnClick(false);
        }

        private RxBitmap m_portrait;
        private RxTextLabel m_levelLabel;

        protected override void OnSkinPartAdded(string name, RxUI3DElement element)
        {
            // The base call handles the button's own parts before the portrait and level label are
            // picked up here.
            base.OnSkinPartAdded(name, element);

            if (name == "portrait")
            {
                m_portrait = element as RxBitmap;
            }
            else if (name == "levelLabel")
            {
                m_levelLabel = element as RxTextLabel;
            }
        }

        public override void SetData(object data)
        {
            base.SetData(data);

            // Data can arrive before the skin parts exist; in that case nothing is looked up and
            // the entry stays unfilled.
            if (m_childrenCreated)
            {
                string instanceId = data as string;
                // An id that does not convert to true is skipped, leaving any earlier portrait,
                // label and tooltip in place.
                if (PSConverter.ToBoolean(instanceId))
                {
                    // Fixed at level 1, so the portrait, the worker lookups and the level label
                    // all show a building's first level.
                    double level = 1;

                    string titleId = RxBuildingManager.GetBuildingTitleLocaleIdForInstanceId(instanceId);
                    string url = RxBuilding.GetPortraitURLForTypeAndLevel(RxBuildingManager.GetBuildingTypeForInstanceId(instanceId), level);

                    string groupId = RxBuildingManager.GetBuildingGroupForInstanceId(instanceId);
                    if (groupId != null)
                    {
                        Vector<RxBuilding> group = RxBuildingManager.instance.GetOrderedBuildingGroup(groupId);

                        double upgradeUnlockCount = 0;
                        // Group counts as upgrade-unlocked if any member is not newly unlocked.
                        // A null group is skipped here and then fails the null check below.
                        if (group != null) foreach (RxBuilding building in group)
                        {
                            if (!building.IsNewlyUnlockedBuilding()) upgradeUnlockCount++;
                        }

                        // For example, a group of three with one member that is not newly unlocked
                        // gives a count of 1, so the worker portrait and title replace the
                        // building ones.
                        if (group != null && upgradeUnlockCount > 0)
                        {
                            url = RxBuilding.GetBuildingWorkerPortraitURLForTypeAndLevel(RxBuildingManager.GetBuildingTypeForInstanceId(instanceId), level, true);
                            titleId = RxBuilding.GetBuildingWorkerLocaleIdForTypeAndLevel(RxBuildingManager.GetBuildingTypeForInstanceId(instanceId), level);
                        }
                    }

                    // m_portrait is used without a null check, unlike m_levelLabel, so the skin
                    // must supply a portrait part.
                    m_portrait.SetUrl(url, false);
                    if (m_levelLabel != null) m_levelLabel.SetTextToFormattedInt(PSConverter.ToInt(level));
                    // Disabled so the entry does not act as a button; the tooltip is set
                    // afterwards with whichever title id was chosen above.
                    SetEnabled(false, false);
                    object tooltipProperties = Object_fn.Object();
                    ((dynamic)tooltipProperties).titleId = titleId;
                    // The tooltip opens to the right, and the last argument is 1 on mobile targets
                    // and 0 elsewhere.
                    SetTooltip(tooltipProperties, "right", null, null, null, null, -1, 0, RxTarget.IsMobile() ? 1u : 0u);
                }
            }
        }
    }
}
