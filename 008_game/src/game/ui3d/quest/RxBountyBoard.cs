/*
 * Fills an event panel with bounty missions grouped by the "bountyBoardCategory" column of the
 * mission CSV. The constructor sends a mission operation request. UpdateMissionList sorts the
 * schedule groups, buckets them into categories, orders the categories by a launch-parameter
 * string and leaves one category open. It then selects a mission and refreshes the info view. Play
 * costs paid in event or map currencies go to the shop dialog, and other costs fall back to the
 * base dialog.
 */
using game.ui3d;
using game.events;
using game.mission;
using game.ui3d.quest;
using game.ui3d.store;
using game.ui.data;
using game.messages.mission;
using game.messages.specialevents;
using flash.display;
using _root;
using game.ui3d.controls;
using System.Runtime.CompilerServices;
using PlayScript;
using game.asset;
using engine.core;
using game.specialevents;
using game.network;
using game.managers;
using PlayScript.DynamicRuntime;
using Math = System.Math;
using ArrayInt = PlayScript.DynamicRuntime.ArrayAsVector<int>;
using Boolean = System.Boolean;

namespace game.ui3d.quest
{
    public class RxBountyBoard : RxEventPanel
    {
        public RxBountyBoard() : base("bounty_board")
        {
            // Sends operation 12 with slot −1 and no mission id each time a board is constructed.
            RxMissionManager.SendMissionOperationRequest(12, -1, null);
        }

        protected override int GetTextRendererSizeForLayer(int layerIndex)
        {
            // Layer 1 gets a 768 renderer size; every other layer gets 128.
            if (layerIndex == 1)
            {
                return 768;
            }
            return 128;
        }

        protected override void InitializeTitleField(RxTextLabel element)
        {
            element.SetLocaleId("spawner_displayName_hub_bountyBoard", null, false);
        }

        protected override void InitializeLabelField(RxTextLabel element)
        {
            element.SetLocaleId("dialog_bounty_tokens_owned", null, false);
            // The label is hidden only when the launch parameter exists and is false. A missing
            // parameter leaves it visible.
            if (RxLaunchParameters.Exists("inventory_store_mode_enabled") && !RxLaunchParameters.GetBoolean("inventory_store_mode_enabled"))
            {
                element.visible = false;
            }
        }

        protected override void ShowPlayCostDialog(Vector<RxItemRecord> playCostArray)
        {
            // Only the first cost entry is checked. An active event currency or one of the listed
            // currency ids opens the shop purchase dialog with the "events" and "bounty"
            // arguments.
            RxItemRecord bountyTokenRecord = playCostArray[0];
            if (RxSpecialEventsManager.instance.IsEventCurrency(bountyTokenRecord.GetBaseDefinition()) || bountyTokenRecord.GetBaseDefinition() == "special_event_currency_goldbar" || bountyTokenRecord.GetBaseDefinition() == "special_event_currency_bonus_entry" || bountyTokenRecord.GetBaseDefinition() == "special_event_currency_skillrune_entry" || bountyTokenRecord.GetBaseDefinition() == "item_map_currency_bat_wing" || bountyTokenRecord.GetBaseDefinition() == "item_map_currency_jade_dragon" || bountyTokenRecord.GetBaseDefinition() == "item_map_currency_candy_cane_key")
            {
                RxPurchaseManager3D.ShowBuyItemInShopDialog(bountyTokenRecord.GetBaseDefinition(), "events", "bounty");
            }
            else
            {
                base.ShowPlayCostDialog(playCostArray);
            }
        }

        protected override string GetMissionTitleFieldId(string missionId)
        {
            // The mission's "mapsUnlockedAtStart" value is a map id, and its "dispName" in the
            // levels CSV becomes the title locale id.
            string mapId = RxGlobalAssets.s_missionCSV.GetMappedString("mapsUnlockedAtStart", missionId);
            return RxGlobalAssets.s_levelsCSV.GetMappedString("dispName", mapId);
        }

        protected override void SetMissionPartFieldId(string missionId)
        {
            // The parameters are the 1-based part number and the mission count. Index 1 in a group
            // of three gives 2 and 3, and a group with a single mission hides the label.
            this.m_missionPartField.SetLocaleId("bounty_part_label", Array_fn.Array(new object[] { this.m_missionIndex + 1, this.m_selectedMissionData.length }), false);
            this.m_missionPartField.visible = this.m_selectedMissionData.length > 1;
        }

        protected override Boolean IsTutorialComplete()
        {
            // The tutorial counts as complete once this one main mission has been completed.
            return RxMissionManager.instance.IsMissionCompleted("main_090_beat_b01m03b");
        }

        protected override Boolean IsMissionDataValid(RxMission_MissionScheduleData missionData, string subType)
        {
            string bountyBoardCategory = RxGlobalAssets.s_missionCSV.GetMappedString("bountyBoardCategory", missionData.missionId);
            // A mission belongs on the board only when its category value is non-null and
            // non-empty.
            return bountyBoardCategory != null && bountyBoardCategory != string.Empty;
        }

        protected override Boolean IsOpenCategory(RxMission_MissionScheduleData missionData, string subType)
        {
            // A category counts as open when CanPlayMission returns 0 for the mission.
            return RxMissionManager.instance.CanPlayMission(missionData.missionId) == 0;
        }

        private string GetTargetContainer()
        {
            string containerFilter = null;
            // Highest unlocked difficulty 0 maps to "normal" and 1 to "heroic"; 2 or any other
            // value maps to "champion".
            switch (RxProgressionManager.instance.GetHighestDifficultyUnlocked())
            {
                case 0:
                    containerFilter = "normal";
                    break;
                case 1:
                    containerFilter = "heroic";
                    break;
                case 2:
                default:
                    containerFilter = "champion";
                    break;
            }
            // After the tutorial, any visible active event whose currency is
            // "special_event_currency_entry" switches the filter to "event".
            if (this.IsTutorialComplete())
            {
                Array activeEvents = RxSpecialEventsManager.instance.GetActiveEvents();
                for (int eventIndex = 0; eventIndex < activeEvents.length; eventIndex++)
                {
                    if (RxSpecialEventsManager.instance.IsEventVisible(PSConverter.ToString(activeEvents[eventIndex])))
                    {
                        RxSpecialEvent_EventScheduleData specialEventData = RxSpecialEventsManager.instance.GetEventData(PSConverter.ToString(activeEvents[eventIndex]));
                        if (specialEventData.eventCurrency != null && specialEventData.eventCurrency == "special_event_currency_entry")
                        {
                            containerFilter = "event";
                        }
                    }
                }
            }
            return containerFilter;
        }

        /// <summary>
        /// Finds the group named "event" and uses index 0 when none matches. It scrolls that group
        /// into view and selects its first row. When the group cell is not created yet, it stores
        /// the group index and row 0 in the selection fields instead.
        /// </summary>
        protected override void SelectCurrentMission()
        {
            if (this.m_missionList == null)
            {
                return;
            }
            RxArrayCollection dataProvider = this.m_missionList.GetDataProvider() as RxArrayCollection;
            if (dataProvider != null && dataProvider.GetLength() > 0)
            {
                int groupIndex = 0;
                string containerFilter = "event";
                if (PSConverter.ToBoolean(containerFilter))
                {
                    for (int itemIndex = 0; itemIndex < dataProvider.GetLength(); itemIndex++)
                    {
                        RxEventListGroupData categoryData = dataProvider.GetItemAt(itemIndex) as RxEventListGroupData;
                        if (categoryData.groupName == containerFilter)
                        {
                            groupIndex = itemIndex;
                            break;
                        }
                    }
                }
                this.m_missionList.ScrollIndexIntoView(groupIndex, false, 0);
                RxEventListCollapsibleView groupView = this.m_missionList.GetCellForIndex(groupIndex) as RxEventListCollapsibleView;
                if (groupView != null)
                {
                    groupView.dataGrid.SetSelectedIndex(0, true);
                }
                else
                {
                    this.m_selectedCategoryIndex = groupIndex;
                    this.m_selectedRendererIndex = 0;
                }
            }
        }

        /// <summary>
        /// Ranks each group by the character position where its name is first found in the
        /// "bounty_board_event_type_sort_order" launch parameter. Names not found get 100. With
        /// "event,normal,heroic", "event" ranks 0, "normal" ranks 6 and "heroic" ranks 13, so they
        /// sort in that order.
        /// </summary>
        protected override double EventGroupSortFunc(dynamic a, dynamic b)
        {
            string categorySortOrder = RxLaunchParameters.GetString("bounty_board_event_type_sort_order");
            string aGroupName = a.groupName;
            int aSortOrder = _root.String.search(categorySortOrder, aGroupName);
            if (aSortOrder == -1)
            {
                aSortOrder = 100;
            }
            string bGroupName = b.groupName;
            int bSortOrder = _root.String.search(categorySortOrder, bGroupName);
            if (bSortOrder == -1)
            {
                bSortOrder = 100;
            }
            if (aSortOrder < bSortOrder)
            {
                return -1;
            }
            else if (aSortOrder > bSortOrder)
            {
                return 1;
            }
            else
            {
                return 0;
            }
        }

        /// <summary>
        /// Copies and sorts the schedule groups, then places each one in the category named by its
        /// first mission. categoryObject maps a category name to its index in groups, so every
        /// category is created once, in first-seen order. A category is open when any of its
        /// missions is open.
        /// </summary>
        protected override void UpdateMissionList()
        {
            string categoryName;
            RxMission_MissionScheduleData missionData;
            RxArrayCollection missionDataArray;
            // Make object of categories
            dynamic categoryObject = Object_fn.Object();
            // Make temp list of groups
            Vector<RxEventListGroupData> groups = new Vector<RxEventListGroupData>();
            // Make sorted list of missions
            Vector<Vector<RxMission_MissionScheduleData>> missions = RxMissionManager.instance.GetMissionScheduleGroupData().concat();
            missions.sort(new System.Func<object, object, double>(this.EventSortFunc));
            if (this.IsTutorialComplete())
            {
                // After the tutorial, the stored category open states are cleared.
                this.m_categoryOpenStates = null;
            }
            // Iterate mission groups
            foreach (Vector<RxMission_MissionScheduleData> groupedIteratorData in missions)
            {
                missionData = groupedIteratorData[0];
                categoryName = RxGlobalAssets.s_missionCSV.GetMappedString("bountyBoardCategory", missionData.missionId);
                if (categoryName != null && string.Empty != categoryName)
                {
                    // Create new category if there isnt one already
                    if (!PlayScript.Dynamic.hasOwnProperty(categoryObject, categoryName))
                    {
                        var group = new RxEventListGroupData();
                        group.groupName = categoryName;
                        group.headerData = categoryName;
                        group.viewData = new RxArrayCollection(null);
                        categoryObject[categoryName] = groups.length;
                        groups.push(group);
                    }
                    Boolean isCategoryOpen = this.IsOpenCategory(missionData, categoryName);
                    var categoryIndex = categoryObject[categoryName];
                    // The open flag is combined with OR, so one playable mission keeps its whole
                    // category open.
                    groups[categoryIndex].open = groups[categoryIndex].open || isCategoryOpen;
                    missionDataArray = groups[categoryIndex].viewData;
                    missionDataArray.AddItem(groupedIteratorData);
                }
            }
            if (this.m_missionList != null)
            {
                if (groups != null)
                {
                    // Sort the categories
                    groups.sort(new System.Func<object, object, double>(this.EventGroupSortFunc));
                    // Open first group if no group is open
                    int groupToBeOpenCount = -1;
                    // Scans from the end and keeps only the highest-index open group open. If
                    // groups 1 and 3 are both open, group 3 stays open and group 1 is closed.
                    for (int groupIndex = (int)groups.length - 1; groupIndex >= 0; groupIndex--)
                    {
                        RxEventListGroupData group = groups[groupIndex];
                        if (group.open)
                        {
                            if (groupToBeOpenCount == -1)
                            {
                                groupToBeOpenCount = groupIndex;
                            }
                            else
                            {
                                group.open = false;
                            }
                        }
                    }
                    // When no group is open after sorting, the first group is opened.
                    if (groups.length > 0 && groupToBeOpenCount == -1)
                    {
                        groups[0].open = true;
                    }
                    this.m_missionList.SetDataProvider(new RxArrayCollection(groups), null, null);
                }
                // Selection and the info view are refreshed only after the new group provider is
                // set, because SelectCurrentMission reads that provider.
                this.SelectCurrentMission();
                this.UpdateInfoView();
            }
        }
    }
}
