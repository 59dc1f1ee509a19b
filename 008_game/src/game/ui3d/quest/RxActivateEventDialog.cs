/*
 * Drives a confirmation dialog that starts a scheduled mission and shows its title, rewards, play
 * price and the player's token balances. RegisterSkinParts binds each skin element to a field
 * through a delegate. OnChildrenCreated then replays SetMissionId, so an id set before the skin
 * exists still fills the view. Clicking play checks the play cost and either sends a mission
 * operation request with the busy indicator running or hands the cost to ShowBuyDialog.
 * OnMissionResultReceived ends the busy state. The stage add and remove overrides pair the player
 * listener and the immunity requests, and the virtual hooks that return null or do nothing are
 * left for subclasses to fill.
 */
using game.events;
using game.mission;
using game.specialevents;
using game.ui3d;
using game.ui3d.controls;
using game.ui3d.core;
using game.ui3d.store;
using game.messages.specialevents;
using game.messages.telemetry;
using game.ui.data;
using game.ui.core;
using flash.display;
using flash.events;
using flash.ui;
using game.asset;
using game.scene;
using game.actor;
using game.telemetry;
using engine.core;
using game.ui3d.events;
using game.network;
using PlayScript;
using game.inventory;

using System.Runtime.CompilerServices;
using _root;
using PlayScript.DynamicRuntime;
using Math = System.Math;
using ArrayInt = PlayScript.DynamicRuntime.ArrayAsVector<int>;
using Boolean = System.Boolean;

namespace game.ui3d.quest
{
    public class RxActivateEventDialog : RxPanel
    {
        protected RxTextLabel m_labelField;
        protected RxTextLabel m_missionTitleField;
        protected RxTextLabel m_missionDescriptionField;
        protected RxTextLabel m_wantedLabel;
        protected RxDataGrid m_rewardList;
        protected RxButton m_playButton;
        protected RxBusyIndicator m_busyIndicator;
        /// <summary>
        /// Dungeon shard counter. It is separate from the three bounty token counters, and its
        /// visibility is decided on its own at the end of SetMissionId.
        /// </summary>
        protected RxButton m_tokenCounter;
        protected RxButton m_normalTokenCounter;
        protected RxButton m_heroicTokenCounter;
        protected RxButton m_championTokenCounter;
        protected RxCurrencyDisplay m_defaultCurrencyPod;
        /// <summary>
        /// Set by ToggleBusyIndicator even when no indicator is bound yet, so the busyIndicator
        /// delegate and SetMissionId can apply the current state later.
        /// </summary>
        protected Boolean m_busy;
        /// <summary>
        /// Kept even before the skin parts exist, so OnChildrenCreated can pass it back into
        /// SetMissionId.
        /// </summary>
        protected string m_missionId;

        public RxActivateEventDialog(string xflFileName, string symbolName) : base(xflFileName, symbolName, false, 0u)
        {
        }

        /// <summary>
        /// Each DefineSkinPart call pairs a skin element name with a delegate that receives the
        /// created element. The delegates store references and apply locale ids taken from the
        /// virtual getters, which return null here.
        /// </summary>
        protected override void RegisterSkinParts()
        {
            // The title element is not kept in a field; its text is set once from
            // GetTitleFieldLocaleId.
            this.DefineSkinPart("titleField", true, delegate(RxTextLabel element)
            {
                element.SetLocaleId(this.GetTitleFieldLocaleId(), null, false);
            });
            this.DefineSkinPart("labelField", true, delegate(RxTextLabel element)
            {
                this.m_labelField = element;
                this.m_labelField.SetLocaleId(this.GetLabelFieldLocaleId(), null, false);
            });
            // The close button is labelled "LABEL_NO", and its callback sends telemetry before
            // hiding the panel.
            this.DefineSkinPart("closeButton", true, delegate(RxButton element)
            {
                this.m_closeButton = element;
                this.m_closeButton.SetLocaleId("LABEL_NO", null);
                this.m_closeButton.SetCallback(new System.Action(this.OnCloseButtonClicked), null);
            });
            this.DefineSkinPart("missionTitleField", true, delegate(RxTextLabel element)
            {
                this.m_missionTitleField = element;
            });
            this.DefineSkinPart("missionPartField", true, delegate(RxTextLabel element)
            {
                // The mission part label is always hidden in this dialog.
                element.visible = false;
            });
            this.DefineSkinPart("missionDescriptionField", true, delegate(RxTextLabel element)
            {
                this.m_missionDescriptionField = element;
            });
            this.DefineSkinPart("wantedLabel", true, delegate(RxTextLabel element)
            {
                this.m_wantedLabel = element;
            });
            this.DefineSkinPart("rewardTitleField", true, delegate(RxTextLabel element)
            {
                element.SetLocaleId(this.GetRewardTitleFieldLocaleId(), null, false);
            });
            this.DefineSkinPart("rewardList", true, delegate(RxDataGrid element)
            {
                this.m_rewardList = element;
                // The Flash addEventListener arguments false, 0, true mean capture off, priority 0
                // and a weak reference. Resizes re-invalidate the bounds, and each added grid cell
                // is configured as an equipment slot.
                this.m_rewardList.addEventListener("resize", new System.Action<Event>(this.OnRewardListResized), false, 0, true);
                this.m_rewardList.addEventListener("childAdded", new System.Action<RxDataGridEvent>(this.ConfigureEquipmentSlot), false, 0, true);
            });
            this.DefineSkinPart("playButton", true, delegate(RxButton element)
            {
                this.m_playButton = element;
                this.m_playButton.SetLocaleId(this.GetPlayButtonLocaleId(), null);
                this.m_playButton.SetCallback(new System.Action(this.OnPlayButtonClicked), null);
            });
            this.DefineSkinPart("busyIndicator", true, delegate(RxBusyIndicator element)
            {
                this.m_busyIndicator = element;
                // The indicator may be bound after ToggleBusyIndicator has already run, so the
                // stored m_busy state is applied here.
                this.ToggleBusyIndicator(this.m_busy, null, null);
            });
            this.DefineSkinPart("dungeonTokenCounter", true, delegate(RxButton element)
            {
                this.m_tokenCounter = element;
                this.m_tokenCounter.SetTooltip("buy_dungeon_tokens_1_tooltip", "top", null, null, null, null, -1, 0, 0);
                // The token name reaches OnBuyTokenButtonClicked through the callback argument
                // array. That hook does nothing in this class.
                this.m_tokenCounter.SetCallback(new System.Action<string>(this.OnBuyTokenButtonClicked), Array_fn.Array(new string[] { "special_dungeonShard1" }));
            });
            this.DefineSkinPart("normalTokenCounter", true, delegate(RxButton element)
            {
                // The buy callback captures the first active event currency as it is when the part
                // is bound. UpdateTokenCounts reads the list again on each refresh.
                Vector<string> activeCurrencies = RxSpecialEventsManager.instance.GetActiveCurrencies();
                this.m_normalTokenCounter = element;
                this.m_normalTokenCounter.SetTooltip("buy_event_tokens_tooltip", "top", null, null, null, null, -1, 0, 0);
                this.m_normalTokenCounter.SetCallback(new System.Action<string>(this.OnBuyTokenButtonClicked), Array_fn.Array(new string[] { activeCurrencies[0] }));
            });
            this.DefineSkinPart("heroicTokenCounter", true, delegate(RxButton element)
            {
                this.m_heroicTokenCounter = element;
                // Stays hidden until SetMissionId finds a heroic bounty token in the play cost.
                this.m_heroicTokenCounter.visible = false;
            });
            this.DefineSkinPart("championTokenCounter", true, delegate(RxButton element)
            {
                this.m_championTokenCounter = element;
                // Stays hidden until SetMissionId finds a champion bounty token in the play cost.
                this.m_championTokenCounter.visible = false;
            });
            this.DefineSkinPart("defaultCurrencyPod", true, delegate(RxCurrencyDisplay element)
            {
                this.m_defaultCurrencyPod = element;
            });
        }

        /// <summary>
        /// Recomputes the panel bounds whenever the reward list changes size, so centring in
        /// LayoutChildren uses the new width.
        /// </summary>
        protected virtual void OnRewardListResized(Event @event)
        {
            this.InvalidateBounds(false);
        }

        /// <summary>
        /// These locale getters return null here. Subclasses override them to give the labels text.
        /// </summary>
        protected virtual string GetTitleFieldLocaleId()
        {
            return null;
        }

        protected virtual string GetLabelFieldLocaleId()
        {
            return null;
        }

        protected virtual string GetRewardTitleFieldLocaleId()
        {
            return null;
        }

        protected virtual string GetPlayButtonLocaleId()
        {
            return null;
        }

        /// <summary>
        /// Runs the mission fill only when skin creation succeeded, because SetMissionId does
        /// nothing until m_childrenCreated is true.
        /// </summary>
        protected override void OnChildrenCreated(Boolean success)
        {
            base.OnChildrenCreated(success);
            if (success)
            {
                this.SetMissionId(this.m_missionId);
                this.CheckLabelFieldVisibility();
            }
        }

        protected virtual void CheckLabelFieldVisibility()
        {
        }

        /// <summary>
        /// Always stores the id, but fills the view only once children exist and the id is a
        /// non-empty string. The mission's slot gives the schedule id, which selects both the
        /// rewards and the play cost. The first cost entry then decides the price shown and which
        /// currency display is visible.
        /// </summary>
        public virtual void SetMissionId(string missionId)
        {
            this.m_missionId = missionId;
            if (this.m_childrenCreated && PSConverter.ToBoolean(this.m_missionId))
            {
                int slotIndex = RxMissionManager.instance.GetSlotForMission(this.m_missionId);
                string scheduleId = RxMissionManager.instance.GetSlotScheduleId(slotIndex);
                if (this.m_missionTitleField != null)
                {
                    // The locale id comes from the "uiTitle" column of the mission CSV, keyed by
                    // mission id.
                    string localeId = RxGlobalAssets.s_missionCSV.GetMappedString("uiTitle", this.m_missionId);
                    this.m_missionTitleField.SetLocaleId(localeId, null, false);
                }
                if (this.m_rewardList != null)
                {
                    Vector<RxItemRecord> rewards = RxMissionManager.GetRewardsForMission(this.m_missionId, scheduleId);
                    if (rewards != null)
                    {
                        this.m_rewardList.SetDataProvider(new RxArrayCollection(rewards), null, null);
                    }
                    else
                    {
                        // When there are no rewards, the grid keeps its previous data provider and
                        // a warning is logged with both ids.
                        RxLog.Warning("no rewards found for mission", Object_fn.Object(new string[] { "missionId", "scheduledId" }, new object[] { this.m_missionId, scheduleId }));
                    }
                }
                Vector<RxItemRecord> playCost = RxMissionManager.instance.GetPlayCostForScheduledMission(scheduleId, false);
                // Only the first cost entry is used. It is null when the cost list is null or
                // empty.
                RxItemRecord bountyTokenRecord = (playCost != null && playCost.length > 0) ? playCost[0] : null;
                if (this.m_playButton != null)
                {
                    // When there is no cost, the play button shows a price of 0 with an empty icon
                    // URL.
                    int priceValue = 0;
                    string priceIconUrl = string.Empty;
                    if (bountyTokenRecord != null)
                    {
                        priceIconUrl = RxItemPackageAsset.GetInventoryImageUrl(bountyTokenRecord.GetBaseDefinition(), true, 3, false);
                        priceValue = (int)bountyTokenRecord.GetQuantity();
                    }
                    this.m_playButton.SetPriceValue(priceValue, 0, true, priceIconUrl, false, true);
                    this.m_playButton.visible = !this.m_busy;
                }
                // Records whether any bounty counter matched. For example, a cost of
                // "special_bountyTokenHeroic" shows only the heroic counter, sets this to true and
                // keeps the currency pod hidden.
                Boolean isTokenCounterVisible = false;
                if (this.m_normalTokenCounter != null)
                {
                    this.m_normalTokenCounter.visible = (bountyTokenRecord != null && bountyTokenRecord.GetBaseDefinition() == "special_bountyTokenNormal");
                    isTokenCounterVisible = isTokenCounterVisible || this.m_normalTokenCounter.visible;
                }
                if (this.m_heroicTokenCounter != null)
                {
                    this.m_heroicTokenCounter.visible = (bountyTokenRecord != null && bountyTokenRecord.GetBaseDefinition() == "special_bountyTokenHeroic");
                    isTokenCounterVisible = isTokenCounterVisible || this.m_heroicTokenCounter.visible;
                }
                if (this.m_championTokenCounter != null)
                {
                    this.m_championTokenCounter.visible = (bountyTokenRecord != null && bountyTokenRecord.GetBaseDefinition() == "special_bountyTokenChampion");
                    isTokenCounterVisible = isTokenCounterVisible || this.m_championTokenCounter.visible;
                }
                if (this.m_defaultCurrencyPod != null)
                {
                    // The generic pod appears only when a cost exists but no bounty counter
                    // matched. A "special_dungeonShard1" cost therefore shows both this pod and
                    // m_tokenCounter.
                    this.m_defaultCurrencyPod.visible = bountyTokenRecord != null && !isTokenCounterVisible;
                    if (this.m_defaultCurrencyPod.visible)
                    {
                        this.m_defaultCurrencyPod.SetHero(RxHeroLocal.FindPlayer());
                        this.m_defaultCurrencyPod.SetCurrencyItemName(bountyTokenRecord.GetBaseDefinition());
                    }
                }
                // Both hooks receive the cost record even when it is null.
                this.SetMissionDescriptionField(bountyTokenRecord);
                this.SetLabelField(bountyTokenRecord);
                if (this.m_tokenCounter != null)
                {
                    this.m_tokenCounter.visible = (bountyTokenRecord != null && bountyTokenRecord.GetBaseDefinition() == "special_dungeonShard1");
                }
                this.UpdateTokenCounts();
            }
        }

        protected virtual void SetMissionDescriptionField(RxItemRecord bountyTokenRecord)
        {
        }

        protected virtual void SetLabelField(RxItemRecord bountyTokenRecord)
        {
        }

        /// <summary>
        /// Stacks the description directly under the title, and starts at y 0 when there is no
        /// title. It also centres the reward list in a 510-wide area, so a list 300 wide gets x =
        /// (510 − 300) × 0.5 = 105.
        /// </summary>
        protected override void LayoutChildren()
        {
            int currentY = 0;
            if (this.m_missionTitleField != null)
            {
                currentY = PSConverter.ToInt(this.m_missionTitleField.bottom);
            }
            if (this.m_missionDescriptionField != null)
            {
                this.m_missionDescriptionField.y = currentY;
                currentY = PSConverter.ToInt(this.m_missionDescriptionField.bottom);
            }
            if (this.m_rewardList != null)
            {
                this.m_rewardList.x = PSConverter.ToInt((510d - this.m_rewardList.width) * 0.5);
            }
        }

        private void ConfigureEquipmentSlot(RxDataGridEvent @event)
        {
            RxEquipmentSlot childItem = @event.child as RxEquipmentSlot;
            if (childItem != null)
            {
                // Only RxEquipmentSlot cells are configured, and they get this fixed flag value.
                // Other cells are left as they are.
                childItem.ConfigureFlags(49957);
            }
        }

        /// <summary>
        /// Does nothing without a mission id. A slot index of −1 means the mission is in no slot,
        /// so an error dialog for operation 4 with result 3 is shown and the failure is logged.
        /// </summary>
        private void OnPlayButtonClicked()
        {
            if (PSConverter.ToBoolean(this.m_missionId))
            {
                int slotIndex = RxMissionManager.instance.GetSlotForMission(this.m_missionId);
                if (slotIndex != -1)
                {
                    string scheduleId = RxMissionManager.instance.GetSlotScheduleId(slotIndex);
                    Vector<RxItemRecord> playCost = RxMissionManager.instance.GetPlayCostForScheduledMission(scheduleId, false);
                    // The whole cost list is checked. When the check fails, the cost goes to
                    // ShowBuyDialog, which does nothing in this class.
                    if (RxPurchaseManager3D.CheckPurchaseRequirementsForItems(playCost, null, null))
                    {
                        Array parameters = Array_fn.Array(new string[] { RxMissionManager.GetTitleForMission(this.m_missionId) });
                        // The busy label receives the mission title as its single locale
                        // parameter.
                        this.ToggleBusyIndicator(true, this.GetBusyIndicatorLocaleId(), parameters);
                        // The reply arrives through the "operationResult" listener, and
                        // OnMissionResultReceived clears the busy state.
                        RxMissionManager.SendMissionOperationRequest(4, slotIndex, this.m_missionId);
                    }
                    else
                    {
                        this.ShowBuyDialog(playCost);
                    }
                }
                else
                {
                    Rx3DDialogManager.ShowErrorDialogForMissionResult(4, 3, this.m_missionId);
                    // The log falls back to the text "null" when the mission id is null or empty.
                    RxLog.Error("Bounty play button on activate panel clicked but mission is not available.", this.m_missionId != null && this.m_missionId.Length != 0 ? this.m_missionId : "null");
                }
            }
        }

        protected virtual string GetBusyIndicatorLocaleId()
        {
            return null;
        }

        protected virtual void ShowBuyDialog(Vector<RxItemRecord> playCostArray)
        {
        }

        /// <summary>
        /// Declining sends operation 4 telemetry for the current mission before hiding.
        /// </summary>
        private void OnCloseButtonClicked()
        {
            RxTelemetry_MissionOperation telemetry = new RxTelemetry_MissionOperation();
            telemetry.missionId = this.m_missionId;
            telemetry.operation = 4;
            RxTransactionServer.instance.SendMessage(telemetry);
            this.Hide(true);
        }

        /// <summary>
        /// Without a local player, both labels are blanked. Otherwise the normal counter shows the
        /// count of the first active event currency across inventories 0 and 1, or 0 when no
        /// currency is active. The dungeon counter shows the player's "special_dungeonShard1"
        /// amount.
        /// </summary>
        private void UpdateTokenCounts()
        {
            RxHeroLocal player = RxHeroLocal.FindPlayer();
            if (player != null)
            {
                if (this.m_normalTokenCounter != null)
                {
                    Vector<string> specialEventCurrencies = RxSpecialEventsManager.instance.GetActiveCurrencies();
                    int normalTokenBalance = 0;
                    if (specialEventCurrencies != null && specialEventCurrencies.length > 0)
                    {
                        dynamic balance = RxInventoryManager.CountItemsInInventories(Vector_fn.Vector<string>(Array_fn.Array(new string[] { specialEventCurrencies[0] })), Vector_fn.Vector<int>(Array_fn.Array(new int[] { 0, 1 })), null);
                        // The result is keyed by item name, so the same currency string reads the
                        // count back out.
                        normalTokenBalance = balance[specialEventCurrencies[0]];
                        this.m_normalTokenCounter.SetIconUrl(RxItemPackageAsset.GetInventoryImageUrl(specialEventCurrencies[0], true, 3, false), false);
                    }
                    this.m_normalTokenCounter.SetLabel(normalTokenBalance + string.Empty);
                }
                if (this.m_tokenCounter != null)
                {
                    this.m_tokenCounter.SetLabel(player.GetTokenCurrencyAmount("special_dungeonShard1") + string.Empty);
                }
            }
            else
            {
                if (this.m_normalTokenCounter != null)
                {
                    this.m_normalTokenCounter.SetLabel(string.Empty);
                }
                if (this.m_tokenCounter != null)
                {
                    this.m_tokenCounter.SetLabel(string.Empty);
                }
            }
        }

        /// <summary>
        /// Play and close buttons are hidden while busy or while the panel is hiding. The indicator
        /// is centred only when busy, so with a panel 400 wide and an indicator 100 wide it gets x
        /// = 150.
        /// </summary>
        private void ToggleBusyIndicator(Boolean value, string label = null, Array localParams = null)
        {
            this.m_busy = value;
            if (this.m_busyIndicator != null)
            {
                if (value)
                {
                    this.m_busyIndicator.Start();
                    this.m_busyIndicator.SetLabelId(label, localParams);
                }
                else
                {
                    this.m_busyIndicator.Stop();
                }
            }
            if (this.m_playButton != null)
            {
                this.m_playButton.visible = !this.m_isHiding && !this.m_busy;
            }
            if (this.m_closeButton != null)
            {
                // value matches m_busy here because m_busy was assigned from it at the start of
                // the method.
                this.m_closeButton.visible = !this.m_isHiding && !value;
            }
            if (this.m_busy && this.m_busyIndicator != null)
            {
                this.m_busyIndicator.x = PSConverter.ToInt((this.width - this.m_busyIndicator.width) * 0.5);
            }
        }

        protected virtual void OnBuyTokenButtonClicked(string tokenName)
        {
        }

        /// <summary>
        /// Only operation 4 replies are handled. Result 0 hides the dialog and any other result
        /// shows the matching error dialog. The busy state is cleared in both cases.
        /// </summary>
        private void OnMissionResultReceived(RxMissionEvent @event)
        {
            if (@event.operation == 4)
            {
                if (@event.result == 0)
                {
                    this.Hide(true);
                }
                else
                {
                    Rx3DDialogManager.ShowErrorDialogForMissionResult(@event.operation, @event.result, @event.missionId);
                }
                this.ToggleBusyIndicator(false);
            }
        }

        /// <summary>
        /// Refreshes both counters whenever the player's token currency changes.
        /// </summary>
        private void OnTokenCurrencyUpdated(RxHeroEvent @event)
        {
            this.UpdateTokenCounts();
        }

        protected override void OnAddedToStage()
        {
            base.OnAddedToStage();
            // This listener uses a weak reference, unlike the player listener below, which
            // OnRemovedFromStage removes.
            RxMissionManager.instance.addEventListener("operationResult", new System.Action<RxMissionEvent>(this.OnMissionResultReceived), false, 0, true);
            RxHeroLocal player = RxHeroLocal.FindPlayer();
            if (player != null)
            {
                // Only attached when a local player exists at the moment the panel is added.
                player.addEventListener("RxTokenCurrencyUpdated", new System.Action<RxHeroEvent>(this.OnTokenCurrencyUpdated));
            }
        }

        protected override void OnAddedToStageAndInitialized()
        {
            // Immunity is turned on when the panel is shown. OnRemovedFromStage turns it off
            // again.
            RxSimulation.SendPlayerImmunityRequest(true);
            // The offer telemetry carries the panel id from the GetPanelId hook, which is null
            // here, together with the current mission id.
            RxTelemetry.SendUIShowOfferTelemetryEvent(RxUITelemetry.CreateUITelemetryDataObject2(this.GetPanelId(), null, null, this.m_missionId), null);
        }

        protected virtual string GetPanelId()
        {
            return null;
        }

        protected override void OnRemovedFromStage()
        {
            base.OnRemovedFromStage();
            RxHeroLocal player = RxHeroLocal.FindPlayer();
            if (player != null)
            {
                // Also called when the panel leaves the stage, after the base handler, and the
                // immunity request that follows is sent regardless of the player.
                player.removeEventListener("RxTokenCurrencyUpdated", new System.Action<RxHeroEvent>(this.OnTokenCurrencyUpdated));
            }
            RxSimulation.SendPlayerImmunityRequest(false);
        }

        /// <summary>
        /// An empty hook here; subclasses supply the behaviour.
        /// </summary>
        public virtual void AcceptRewards()
        {
        }
    }
}
