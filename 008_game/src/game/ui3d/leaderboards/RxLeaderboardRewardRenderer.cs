/*
 * Renders one reward tier row: a localized place label and a grid of reward item slots. Data
 * arrives as a dynamic object whose optional placeLabelId and rewards properties are applied when
 * present. Reward entries of the form "count name" or "name" are turned into item records and
 * handed to the grid. Each slot the grid creates is set up through its childAdded event.
 */
using System;
using PlayScript;
using PlayScript.DynamicRuntime;

using engine.math;

using game.network;
using game.ui3d.controls;
using game.ui3d.core;
using game.ui3d.events;


using game.asset;
using game.inventory;
using game.messages.specialevents;
using game.ui3d.store;

using _root;

using Array = _root.Array;

namespace game.ui3d.leaderboards
{
    public class RxLeaderboardRewardRenderer : RxXFLElement
    {
        /// <summary>
        /// The reward vector is created once here and reused by every SetRewards call.
        /// </summary>
        public RxLeaderboardRewardRenderer(string xflFileName = null, string symbolName = null, bool preloadBitmaps = true) : base(xflFileName, symbolName, preloadBitmaps)
        {
            this.m_rewards = new Vector<RxItemRecord>();
        }
        
        
        private RxTextLabel m_placeLabel;
        
        private RxDataGrid m_rewardsGrid;
        
        private Vector<RxItemRecord> m_rewards;
        
        protected override void OnSkinPartAdded(string name, RxUI3DElement element)
        {
            if (name == "placeLabel")
            {
                this.m_placeLabel = element as RxTextLabel;
            }
            else
            {
                if (name == "bundleContentsGrid")
                {
                    this.m_rewardsGrid = element as RxDataGrid;
                    // Each slot the grid adds is passed to OnRewardItemAdded for tooltip and flag
                    // setup.
                    this.m_rewardsGrid.addEventListener("childAdded", new Action<RxDataGridEvent>(this.OnRewardItemAdded), false, 0, true);
                }
            }
        }
        
        private void OnRewardItemAdded(RxDataGridEvent @event)
        {
            // The cast assumes every grid child is an RxEquipmentSlot. The tooltip is set to null,
            // anchored right, and a fixed flag value is applied.
            RxEquipmentSlot entry = @event.child as RxEquipmentSlot;
            entry.SetTooltip(null, "right");
            entry.ConfigureFlags(16933u);
        }
        
        protected override void OnChildrenCreated(bool success)
        {
            base.OnChildrenCreated(success);
        }
        
        public override void SetData(object data)
        {
            base.SetData(data);
            // Both properties are looked up dynamically and are optional. A missing property
            // leaves that part of the row unchanged.
            if (this._data != null)
            {
                if (PlayScript.Dynamic.hasOwnProperty(this._data, "placeLabelId"))
                {
                    string placeLabelId = (this._data as dynamic).placeLabelId;
                    if (this.m_placeLabel != null)
                    {
                        this.m_placeLabel.SetLocaleId(placeLabelId, null, false);
                    }
                }
                if (PlayScript.Dynamic.hasOwnProperty(this._data, "rewards"))
                {
                    Vector<string> rewards = (this._data as dynamic).rewards;
                    this.SetRewards(rewards);
                }
            }
        }
        
        public virtual void SetPlaceLocaleId(string strId)
        {
            // The argument array is built before the check, so it is on hand if the call has to be
            // replayed after the children are created.
            Array args = PlayScript.Support.CreateArgumentsArray(new Action<string>(this.SetPlaceLocaleId), new object[] { strId });
            if (this.m_childrenCreated)
            {
                if (this.m_placeLabel != null)
                {
                    this.m_placeLabel.SetLocaleId(strId, null, false);
                }
            }
            else
            {
                this.AddInternalInitCallback(new Action<string>(this.SetPlaceLocaleId), args);
            }
        }
        
        public virtual void SetRewards(Vector<string> rewardNames)
        {
            // Clearing the length empties the shared vector in place before it is filled again.
            this.m_rewards.length = 0;
            foreach (string rewardEntry in rewardNames)
            {
                string rewardData = rewardEntry;
                // Splitting on a space gives the count first and then the name. "3 potion" gives a
                // quantity of 3 for potion, and a plain "potion" keeps the default of 1. Tokens
                // after the second one are ignored.
                Array nameAndCount = _root.String.split(rewardData, " ", int.MaxValue);
                int count = 1;
                if (nameAndCount.length == 1)
                {
                    rewardData = PSConverter.ImplicitToString(nameAndCount[0]);
                }
                else
                {
                    count = PSConverter.ToInt(nameAndCount[0]);
                    rewardData = PSConverter.ImplicitToString(nameAndCount[1]);
                }
                RxItemRecord reward = RxItemRecord.CreateFromObject(rewardData);
                reward.SetQuantity((uint)count);
                this.m_rewards.push(reward);
            }
            if (this.m_rewardsGrid != null)
            {
                // Without a grid the parsed records are only kept in m_rewards. The grid is
                // refreshed from that same vector whenever it exists.
                this.m_rewardsGrid.UpdateDataProviderWithSource(this.m_rewards);
            }
        }
    }
}
