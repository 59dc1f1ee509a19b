/*
 * Drives the building dialog that runs a currency-producing building through its cycle: start
 * production, finish it early, produce instantly, collect the output, and pay to skip the
 * cooldown. Skin parts are cached as the layout creates them. RefreshDialogState then hides every
 * action control and shows only those that fit the building's current state. That state comes from
 * the building's own queries and from its building group. Each paid action opens a shared offer
 * dialog whose buy button sends a request and goes busy, and the matching network response handler
 * closes it. While a cooldown or production timer runs, the dialog stays in the UI update queue to
 * refresh its countdown label, and it refreshes once more when the timer ends.
 */
#pragma warning disable 109
#pragma warning disable 168
#pragma warning disable 219

using _root;
using PlayScript;
using PlayScript.Expando;
using game.ui3d.core;

namespace game.ui3d.building
{
    /// <summary>
    /// Reads state from two views of the same building. The base class's m_building supplies row
    /// names, costs and storage checks, and m_currencyBuilding supplies production, collection and
    /// timer queries.
    /// </summary>
    public class RxBuildingCurrencyProductionDialog : RxBuildingDialog
    {
        /// <summary>
        /// Typed view of m_building, reassigned whenever the building is set or changes. It stays
        /// null when the selected building is not a currency building, and most methods then do
        /// nothing.
        /// </summary>
        private  game.building.RxCurrencyBuilding m_currencyBuilding;

        /// <summary>
        /// The single offer dialog currently open for any of the paid flows (materials, finish,
        /// instant, bypass). Each response handler hides and clears it no matter which flow opened
        /// it.
        /// </summary>
        private  game.ui3d.dialogs.RxOfferDialog m_offerDialog;

        /// <summary>
        /// Backing collection for the material cost grid. It is refilled in place by
        /// ConfigureMaterialCostsDataGrid rather than replaced.
        /// </summary>
        protected  game.ui.data.RxArrayCollection m_productionMaterialCostData = new game.ui.data.RxArrayCollection();

        private game.ui3d.controls.RxButton m_createButton;

        private game.ui3d.controls.RxButton m_collectButton;

        private game.ui3d.controls.RxButton m_speedUpButton;

        private game.ui3d.controls.RxButton m_instantButton;

        private game.ui3d.controls.RxButton m_finishButton;

        private game.ui3d.controls.RxButton m_bypassButton;

        private game.ui3d.controls.RxTextLabel m_itemNameLabel;

        private game.ui3d.controls.RxTextLabel m_createDurationLabel;

        private game.ui3d.controls.RxTextLabel m_cooldownDurationLabel;

        private game.ui3d.controls.RxTextLabel m_errorTextLabel;

        private game.ui3d.controls.RxCurrencyDisplay m_currencyDisplay;

        private game.ui3d.controls.RxEquipmentSlot m_slot;

        private game.ui3d.controls.RxDataGrid m_productionMaterialsCostDataGrid;

        private game.ui3d.controls.RxButton m_infoButton;

        public RxBuildingCurrencyProductionDialog(game.building.RxCurrencyBuilding building) : base(building, "building_dialog", "currency_make")
        {
            // The cost collection exists from construction (its initializer runs before the layout is made), so
            // ConfigureMaterialCostsDataGrid can fill it whenever the grid part is present.
            this.m_currencyBuilding = building;
        }

        /// <summary>
        /// Caches each named skin part as the layout creates it and wires button callbacks and
        /// locale ids. Display parts start hidden so nothing shows before RefreshDialogState picks
        /// the controls for the building's state. An unknown name only reaches the base class.
        /// </summary>
        protected override void OnSkinPartAdded(string name, game.ui3d.core.RxUI3DElement element)
        {
            engine.core.RxLog.Debug("RxBuildingCurrencyProductionDialog.OnSkinPartAdded \'" + name + "\'");
            base.OnSkinPartAdded(name, element);
            // Checked in its own if, apart from the else-if chain below, so an infoButton name
            // also runs through that chain without a match.
            if (name == "infoButton")
            {
                this.m_infoButton = element as game.ui3d.controls.RxButton;
            }

            if (name == "createButton")
            {
                this.m_createButton = element as game.ui3d.controls.RxButton;
                this.m_createButton.SetCallback(this.OnCreateButtonClicked);
                this.m_createButton.SetLocaleId("building_currency_create");
            }
            else if (name == "collectButton")
            {
                this.m_collectButton = element as game.ui3d.controls.RxButton;
                this.m_collectButton.SetCallback(this.OnCollectClicked);
                this.m_collectButton.SetLocaleId("building_currency_collect");
            }
            else if (name == "speedUpButton")
            {
                this.m_speedUpButton = element as game.ui3d.controls.RxButton;
                this.m_speedUpButton.SetLocaleId("building_currency_speedup");
                this.m_speedUpButton.visible = false;
            }
            else if (name == "instantButton")
            {
                this.m_instantButton = element as game.ui3d.controls.RxButton;
                this.m_instantButton.SetCallback(this.OnInstantButtonClicked);
                this.m_instantButton.SetLocaleId("building_currency_instant");
            }
            else if (name == "finishButton")
            {
                this.m_finishButton = element as game.ui3d.controls.RxButton;
                this.m_finishButton.SetCallback(this.OnFinishButtonClicked);
                this.m_finishButton.SetLocaleId("building_currency_finish");
            }
            else if (name == "bypassButton")
            {
                this.m_bypassButton = element as game.ui3d.controls.RxButton;
                this.m_bypassButton.SetCallback(this.OnBypassButtonClicked);
                this.m_bypassButton.SetLocaleId("building_currency_bypass_cooldown");
            }
            else if (name == "itemNameLabel")
            {
                this.m_itemNameLabel = element as game.ui3d.controls.RxTextLabel;
                this.m_itemNameLabel.visible = false;
            }
            else if (name == "createDuration")
            {
                this.m_createDurationLabel = element as game.ui3d.controls.RxTextLabel;
                this.m_createDurationLabel.visible = false;
            }
            else if (name == "cooldownDuration")
            {
                this.m_cooldownDurationLabel = element as game.ui3d.controls.RxTextLabel;
                this.m_cooldownDurationLabel.visible = false;
            }
            else if (name == "errorLabel")
            {
                this.m_errorTextLabel = element as game.ui3d.controls.RxTextLabel;
                this.m_errorTextLabel.visible = false;
            }
            else if (name == "currencyDisplay")
            {
                this.m_currencyDisplay = element as game.ui3d.controls.RxCurrencyDisplay;
                this.m_currencyDisplay.visible = false;
            }
            else if (name == "tokenEquipmentSlot")
            {
                this.m_slot = element as game.ui3d.controls.RxEquipmentSlot;
                // Passed as a raw flag value to the slot's configuration; the slot shows the
                // generated resource as a preview item.
                this.m_slot.ConfigureFlags((uint)16933);
                this.m_slot.SetUseLargeItemIcons(true);
                this.m_slot.SetAutoLayout(true);
                this.m_slot.visible = false;
            }
            else if (name == "productionMaterialsCostDataGrid")
            {
                this.m_productionMaterialsCostDataGrid = element as game.ui3d.controls.RxDataGrid;
                // The cost grid is display only: mouse input is turned off for it and its
                // children.
                this.m_productionMaterialsCostDataGrid.mouseEnabled = false;
                this.m_productionMaterialsCostDataGrid.mouseChildren = false;
                this.m_productionMaterialsCostDataGrid.visible = false;
            }
        }

        /// <summary>
        /// Runs once the skin's parts exist. It re-reads the typed building from m_building, then
        /// wires the currency display, hides the capacity display and fills the tooltip and cost
        /// grid. All of this happens only on success, because those steps use the cached parts.
        /// </summary>
        protected override void OnChildrenCreated(bool success)
        {
            // A layout already loaded makes the parts within the base constructor, before the constructor's body sets the building.
            this.m_currencyBuilding = m_building as game.building.RxCurrencyBuilding;
            base.OnChildrenCreated(success);
            if (success)
            {
                if (this.m_currencyBuilding != null)
                {
                    // The building listener is attached only after the skin children are created
                    // successfully, and again when the dialog returns to the stage. Refreshes can
                    // then rely on the child controls being assigned.
                    m_currencyBuilding.addEventListener("buildingStateUpdated", new System.Action<game.building.RxBuildingEvent>(this.OnBuildingStateUpdated));
                }

                if (m_currencyDisplay != null)
                {
                    m_currencyDisplay.SetHero(game.actor.RxHeroLocal.FindPlayer());
                    // The display takes its per-item limit from the building manager, so the shown
                    // amount is measured against the current storage cap.
                    m_currencyDisplay.SetCustomItemLimitFunction(new System.Func<string, double>(game.building.RxBuildingManager.instance.GetResourceLimit));
                }

                if (m_capacityDisplay != null)
                {
                    m_capacityDisplay.visible = false;
                }

                ConfigureInfoButtonTooltip();
                ConfigureMaterialCostsDataGrid();
            }
        }

        /// <summary>
        /// Registers one listener per production response message type, keyed by numeric message
        /// id. These stay active only while the dialog is on stage. The building listener is added
        /// here only when the children already exist; otherwise OnChildrenCreated adds it.
        /// </summary>
        protected override void OnAddedToStage()
        {
            base.OnAddedToStage();
            if (m_childrenCreated && this.m_currencyBuilding != null)
            {
                m_currencyBuilding.addEventListener("buildingStateUpdated", new System.Action<game.building.RxBuildingEvent>(this.OnBuildingStateUpdated));
            }

            game.network.RxTransactionServer.instance.AddListener(17265U, new System.Action<game.messages.buildings.RxBuildings_RequestProductionResponseMessage>(this.OnReceiveProductionResponse));
            game.network.RxTransactionServer.instance.AddListener(52861U, new System.Action<game.messages.buildings.RxBuildings_PurchaseResourceProductionMaterialsResponse>(this.OnReceiveProductionMaterialsResponse));
            game.network.RxTransactionServer.instance.AddListener(16952U, new System.Action<game.messages.buildings.RxBuildings_RequestProductionInstantResponse>(this.OnReceiveProductionInstantResponse));
            game.network.RxTransactionServer.instance.AddListener(25426U, new System.Action<game.messages.buildings.RxBuildings_RequestProductionSpeedUpResponse>(this.OnReceiveProductionSpeedUpResponse));
            game.network.RxTransactionServer.instance.AddListener(25711U, new System.Action<game.messages.buildings.RxBuildings_RequestProductionCooldownBypassResponse>(this.OnReceiveProductionCooldownBypassResponse));
        }

        /// <summary>
        /// Undoes OnAddedToStage: leaves the per-frame update queue so Update stops running,
        /// detaches from the building and removes all five message listeners before the base
        /// teardown.
        /// </summary>
        protected override void OnRemovedFromStage()
        {
            game.ui.core.RxUI.RemoveElementFromUpdateQueue(this);
            if (this.m_currencyBuilding != null)
            {
                m_currencyBuilding.removeEventListener("buildingStateUpdated", new System.Action<game.building.RxBuildingEvent>(this.OnBuildingStateUpdated));
            }

            game.network.RxTransactionServer.instance.RemoveListener(17265U, new System.Action<game.messages.buildings.RxBuildings_RequestProductionResponseMessage>(this.OnReceiveProductionResponse));
            game.network.RxTransactionServer.instance.RemoveListener(52861U, new System.Action<game.messages.buildings.RxBuildings_PurchaseResourceProductionMaterialsResponse>(this.OnReceiveProductionMaterialsResponse));
            game.network.RxTransactionServer.instance.RemoveListener(16952U, new System.Action<game.messages.buildings.RxBuildings_RequestProductionInstantResponse>(this.OnReceiveProductionInstantResponse));
            game.network.RxTransactionServer.instance.RemoveListener(25426U, new System.Action<game.messages.buildings.RxBuildings_RequestProductionSpeedUpResponse>(this.OnReceiveProductionSpeedUpResponse));
            game.network.RxTransactionServer.instance.RemoveListener(25711U, new System.Action<game.messages.buildings.RxBuildings_RequestProductionCooldownBypassResponse>(this.OnReceiveProductionCooldownBypassResponse));
            base.OnRemovedFromStage();
        }

        /// <summary>
        /// Swaps listeners to the newly selected building. It detaches from the old one first so
        /// events from the old building stop reaching this dialog. A non-currency building is
        /// logged as an error and leaves m_currencyBuilding null. The tooltip and cost grid are
        /// rebuilt before the base call, so anything the base runs sees the new building's data.
        /// </summary>
        protected override void SelectedBuildingDidChange()
        {
            if (this.m_currencyBuilding != null)
            {
                m_currencyBuilding.removeEventListener("buildingStateUpdated", new System.Action<game.building.RxBuildingEvent>(this.OnBuildingStateUpdated));
            }

            if (m_building is game.building.RxCurrencyBuilding)
            {
                this.m_currencyBuilding = m_building as game.building.RxCurrencyBuilding;
            }
            else
            {
                engine.core.RxLog.Error("invalid building type", _root.Object_fn.Object(new string[] { "buildingType" }, new object[] { m_building == null ? "null" : m_building.GetBuildingType() }));
                this.m_currencyBuilding = null;
            }

            if (this.m_currencyBuilding != null)
            {
                m_currencyBuilding.addEventListener("buildingStateUpdated", new System.Action<game.building.RxBuildingEvent>(this.OnBuildingStateUpdated));
            }

            ConfigureInfoButtonTooltip();
            ConfigureMaterialCostsDataGrid();
            base.SelectedBuildingDidChange();
        }

        /// <summary>
        /// Builds the cost rows from the building's production cost dictionary, considering only
        /// the item names in the list below. A name with no entry in the dictionary gives no row.
        /// If none match, the grid gets an empty source. For example, a dictionary holding
        /// dragonResource → 50 yields one row with amount 50, marked as a cost display and not
        /// purchasable.
        /// </summary>
        protected virtual void ConfigureMaterialCostsDataGrid()
        {
            if (this.m_productionMaterialsCostDataGrid != null)
            {
                _root.Array materialNames = _root.Array_fn.Array(new string[] { "dragonResource" });
                flash.utils.Dictionary materialCosts = m_building.GetResourceProductionCostDictionary();
                Vector<object> dataProvider = new Vector<object>();
                // Order here sets row order in the grid.
                foreach (string itemName in materialNames)
                {
                    if (PlayScript.Support.DynamicIn(materialCosts, itemName))
                    {
                        dynamic itemData = _root.Object_fn.Object();
                        itemData.currencyItemName = itemName;
                        itemData.amount = materialCosts[itemName];
                        itemData.isPurchasable = false;
                        itemData.hero = game.actor.RxHeroLocal.FindPlayer();
                        itemData.isCostDisplay = true;
                        dataProvider.push(itemData);
                    }
                }

                { m_productionMaterialCostData.SetSource(dataProvider, true); };
                { m_productionMaterialsCostDataGrid.SetDataProvider(m_productionMaterialCostData); };
            }
        }

        /// <summary>
        /// Called each frame only while the dialog is queued, which happens when RefreshDialogState
        /// sees a running timer. UpdateCooldown refreshes the countdown text. Once it reports no
        /// timer to show, the dialog leaves the queue and runs one full refresh so the buttons
        /// match the new state.
        /// </summary>
        public override void Update(double deltaTime)
        {
            base.Update(deltaTime);
            if (!this.UpdateCooldown())
            {
                game.ui.core.RxUI.RemoveElementFromUpdateQueue(this);
                this.RefreshDialogState();
            }
        }

        /// <summary>
        /// Rebuilds the whole dialog from the building's state. First it fills the static info:
        /// item name, currency display, preview slot and production stats. Then HideElements clears
        /// every action control, and the state helpers below turn back on only what applies.
        /// Returns early when there is no currency building, after the base refresh.
        /// </summary>
        protected override void RefreshDialogState()
        {
            engine.core.RxLog.Debug("RxBuildingCurrencyProductionDialog.RefreshDialogState");
            base.RefreshDialogState();
            if (this.m_currencyBuilding == null)
            {
                return;
            }

            engine.asset.RxAssetCSV buildingStatsCSV = game.asset.RxGlobalAssets.s_battlePetBuildingStatsCSV;
            engine.asset.RxAssetCSV itemCSV = game.asset.RxGlobalAssets.s_itemCSV;
            string buildingRowName = m_building.GetBuildingRowName();
            // The generated item and its amount come from the building's row in the stats table.
            // The amount defaults to 0 when the row has no value.
            string resourceName = buildingStatsCSV.GetMappedString("itemGenerated", buildingRowName);
            int resourceAmount = buildingStatsCSV.GetMappedInt("amountGenerated", buildingRowName, 0);
            if (this.m_itemNameLabel != null)
            {
                // Singular name only for exactly 1; 0 and any other amount use the plural field,
                // so amount 3 shows the dispNamePlural text.
                string nameField = resourceAmount == 1 ? "dispName" : "dispNamePlural";
                object itemName = itemCSV.GetMappedString(nameField, resourceName);
                m_itemNameLabel.SetLocaleId("building_currency_item_generated", _root.Array_fn.Array(new object[] { resourceAmount, itemName }));
                m_itemNameLabel.visible = true;
            }

            if (this.m_currencyDisplay != null)
            {
                m_currencyDisplay.SetCurrencyItemName(resourceName);
                m_currencyDisplay.SetCanPurchase(false);
                m_currencyDisplay.visible = true;
            }

            if (this.m_slot != null)
            {
                game.network.RxItemRecord item = game.network.RxItemRecord.CreateFromObject(resourceName);
                // The int amount is cast to uint, so the slot shows the stack size one production
                // run yields.
                item.SetQuantity((uint)resourceAmount);
                m_slot.SetHasPreviewInfo(false);
                m_slot.SetData(item);
                // The last argument is 1 when the clickToShowInventoryTooltips launch parameter is
                // set, otherwise 0.
                m_slot.SetTooltip(null, "left", null, null, null, null, 10, 0.0, (uint)(engine.core.RxLaunchParameters.GetBoolean("clickToShowInventoryTooltips") ? 1 : 0));
                m_slot.SetTryToUsePreviewItemForTooltip(false);
                m_slot.visible = true;
            }

            if (this.m_productionDisplay != null)
            {
                double productionRate = m_building.GetItemQuantityGeneratedPerSecond();
                double productionUpgradePoints = m_building.GetItemQuantityGenerated();
                // When a per-second rate exists but the generated quantity is zero, the rate is
                // scaled to an hourly figure and the display is flagged as disabled. For example,
                // 0.5 per second becomes 0.5 × 3600 = 1800. Otherwise the generated quantity is
                // shown as is.
                bool productionDisabled = productionRate > 0f && productionUpgradePoints == 0f;
                double productionPointsPerHour = productionDisabled ? productionRate * 60f * 60f : productionUpgradePoints;
                // The next-upgrade value is always the shared "improvement unavailable" marker
                // here, so no upgrade gain is shown.
                double itemQuantityNextUpgrade = RxBuildingUpgradeStatDisplay.s_improvementUnavailable;
                m_productionDisplay.SetProductionData(m_building.GetItemGenerated(), productionPointsPerHour, itemQuantityNextUpgrade, productionDisabled);
                m_productionDisplay.visible = true;
            }

            // Must run before the state helpers. They only switch controls on, so without this
            // step controls from a previous state would stay visible.
            this.HideElements();
            bool isProducing = m_currencyBuilding.IsProducingResources();
            // Producing and ready-to-collect are checked independently, so if both report true,
            // both the finish and collect buttons show.
            if (isProducing)
            {
                this.RefreshDialogState_Producing();
            }

            bool isReadyToCollect = m_currencyBuilding.IsReadyToCollect();
            if (isReadyToCollect)
            {
                this.RefreshDialogState_ReadyToCollect();
            }

            bool isAvailable = m_currencyBuilding.IsAvailable();
            bool isGroupProducing = game.building.RxBuildingGroupUtils.IsGroupProducingResources(m_currencyBuilding);
            bool isGroupReadyToClaim = game.building.RxBuildingGroupUtils.IsGroupReadyToCollect(m_currencyBuilding);
            // Only one branch of this chain runs. Unavailable (cooling down) shows the bypass
            // offer. An available building whose group is busy, while this building itself is
            // neither producing nor ready, shows the group error. Otherwise, if no resources are
            // pending, the create controls show. For example, an available, idle building whose
            // group mate is producing gets only the error label.
            if (!isAvailable)
            {
                this.RefreshDialogState_Unavailable();
            }
            else if ((isGroupProducing || isGroupReadyToClaim) && (!isProducing && !isReadyToCollect))
            {
                this.RefreshDialogState_GroupBusy();
            }
            else if (!m_currencyBuilding.IsPendingResources())
            {
                this.RefreshDialogState_Available();
            }

            // UpdateCooldown also fills the countdown label right away. Queuing the dialog keeps
            // that label ticking every frame until the timer ends.
            if (this.UpdateCooldown())
            {
                game.ui.core.RxUI.AddElementToUpdateQueue(this);
            }
        }

        /// <summary>
        /// Resets every state-dependent control to hidden. Static info parts (item name, slot,
        /// currency display) are left as RefreshDialogState set them.
        /// </summary>
        protected virtual void HideElements()
        {
            if (this.m_createDurationLabel != null)
            {
                m_createDurationLabel.visible = false;
            }

            if (this.m_cooldownDurationLabel != null)
            {
                m_cooldownDurationLabel.visible = false;
            }

            if (this.m_createButton != null)
            {
                m_createButton.visible = false;
            }

            if (this.m_collectButton != null)
            {
                m_collectButton.visible = false;
            }

            if (this.m_speedUpButton != null)
            {
                m_speedUpButton.visible = false;
            }

            if (this.m_instantButton != null)
            {
                m_instantButton.visible = false;
            }

            if (this.m_finishButton != null)
            {
                m_finishButton.visible = false;
            }

            if (this.m_bypassButton != null)
            {
                m_bypassButton.visible = false;
            }

            if (this.m_errorTextLabel != null)
            {
                m_errorTextLabel.visible = false;
            }

            if (this.m_productionMaterialsCostDataGrid != null)
            {
                m_productionMaterialsCostDataGrid.visible = false;
            }
        }

        /// <summary>
        /// While producing, only the finish button is offered, priced from the building's speed-up
        /// offer.
        /// </summary>
        protected virtual void RefreshDialogState_Producing()
        {
            if (this.m_finishButton != null)
            {
                m_finishButton.visible = true;
                m_finishButton.enabled = true;
                m_finishButton.SetPriceValueToOffer(m_currencyBuilding.GetProductionSpeedUpOffer());
            }
        }

        /// <summary>
        /// Enabled here because OnCollectClicked disables it after a collect request, and this
        /// refresh re-enables it.
        /// </summary>
        protected virtual void RefreshDialogState_ReadyToCollect()
        {
            if (this.m_collectButton != null)
            {
                m_collectButton.visible = true;
                m_collectButton.enabled = true;
            }
        }

        /// <summary>
        /// Tells the player another building in the same group already has an order running or
        /// waiting to be claimed.
        /// </summary>
        protected virtual void RefreshDialogState_GroupBusy()
        {
            if (this.m_errorTextLabel != null)
            {
                m_errorTextLabel.SetLocaleId("building_currency_other_order");
                m_errorTextLabel.visible = true;
            }
        }

        /// <summary>
        /// Shows the start options: the normal create button with its duration from the stats
        /// table, the instant option priced from the instant offer, and the material cost grid. It
        /// re-enables the buttons that RequestProduction disabled.
        /// </summary>
        protected virtual void RefreshDialogState_Available()
        {
            engine.asset.RxAssetCSV buildingStatsCSV = game.asset.RxGlobalAssets.s_battlePetBuildingStatsCSV;
            string buildingRowName = m_building.GetBuildingRowName();
            if (this.m_createDurationLabel != null)
            {
                // Duration defaults to 0 seconds when the row has no value.
                int durationInSeconds = buildingStatsCSV.GetMappedInt("productionTimeInSeconds", buildingRowName, 0);
                m_createDurationLabel.SetLocaleId("building_currency_create_duration", _root.Array_fn.Array(new string[] { engine.localization.RxLocalizedDate.SecondsFormattedWithPreset(durationInSeconds, 11) }));
                m_createDurationLabel.visible = true;
            }

            if (this.m_createButton != null)
            {
                m_createButton.visible = true;
                m_createButton.enabled = true;
            }

            if (this.m_instantButton != null)
            {
                m_instantButton.visible = true;
                m_instantButton.enabled = true;
                m_instantButton.SetPriceValueToOffer(m_currencyBuilding.GetProductionInstantOffer());
            }

            if (this.m_productionMaterialsCostDataGrid != null)
            {
                m_productionMaterialsCostDataGrid.visible = true;
            }
        }

        /// <summary>
        /// During the cooldown only the paid bypass button is offered.
        /// </summary>
        protected virtual void RefreshDialogState_Unavailable()
        {
            if (this.m_bypassButton != null)
            {
                m_bypassButton.visible = true;
                m_bypassButton.enabled = true;
                m_bypassButton.SetPriceValueToOffer(m_currencyBuilding.GetProductionCooldownBypassOffer());
            }
        }

        /// <summary>
        /// Updates the countdown label and reports whether a timer is running that the label
        /// tracks. The cooldown is checked before production. It returns true only when the
        /// cooldown label part exists, so without that part the dialog is never queued for
        /// per-frame updates.
        /// </summary>
        protected virtual bool UpdateCooldown()
        {
            if (this.m_currencyBuilding == null)
            {
                return false;
            }

            bool updateCooldown = false;
            bool isAvailable = m_currencyBuilding.IsAvailable();
            bool isProducing = m_currencyBuilding.IsProducingResources();
            if (!isAvailable)
            {
                if (this.m_cooldownDurationLabel != null)
                {
                    // The building reports remaining time in milliseconds; × 0.001 converts to
                    // seconds. For example, 90500 ms becomes 90.5 s before the int conversion for
                    // formatting.
                    double timeRemaining = m_currencyBuilding.GetProductionCooldownTimeRemaining() * 0.001;
                    m_cooldownDurationLabel.SetLocaleId("building_currency_cooldown_remaining", _root.Array_fn.Array(new string[] { engine.localization.RxLocalizedDate.SecondsFormattedWithPreset(PlayScript.DynamicRuntime.PSConverter.ToInt(timeRemaining), 12) }));
                    // Below one second the label is hidden but the timer still counts as running.
                    // For example, 400 ms gives 0.4 s, so the label hides while the method still
                    // returns true.
                    m_cooldownDurationLabel.visible = timeRemaining >= 1f;
                    updateCooldown = true;
                }
            }
            else if (isProducing && this.m_cooldownDurationLabel != null)
            {
                double timeRemaning;
                // Same millisecond-to-second conversion as the cooldown branch, applied to the
                // production timer.
                timeRemaning = m_currencyBuilding.GetProductionTimeRemaining() * 0.001;
                m_cooldownDurationLabel.SetLocaleId("building_currency_create_remaining", _root.Array_fn.Array(new string[] { engine.localization.RxLocalizedDate.SecondsFormattedWithPreset(PlayScript.DynamicRuntime.PSConverter.ToInt(timeRemaning), 12) }));
                // As above, a sub-second remainder hides the label without ending the update loop.
                m_cooldownDurationLabel.visible = timeRemaning >= 1f;
                updateCooldown = true;
            }

            return updateCooldown;
        }

        /// <summary>
        /// Checks run in a fixed order: storage room for the output comes first, then affordability
        /// of the materials. A player who is short on both sees the storage dialog, not the
        /// purchase offer.
        /// </summary>
        protected virtual void OnCreateButtonClicked()
        {
            engine.core.RxLog.Debug("RxBuildingCurrencyProductionDialog.OnCreateButtonClicked");
            if (this.m_currencyBuilding != null)
            {
                // The check is made against the manager's current resource limits, so a full store
                // blocks production before any cost is paid.
                if (!m_building.HasEnoughMaterialStorageToProduceResources(game.building.RxBuildingManager.instance.GetResourceLimits()))
                {
                    this.ShowInsufficientStorageDialog();
                }
                else if (m_building.PlayerCanAffordResourceProduction())
                {
                    this.RequestProduction();
                }
                else
                {
                    this.ShowPurchaseMaterialsDialog();
                }
            }
        }

        /// <summary>
        /// Sends the production request and disables the create and instant buttons so a second
        /// request can't be sent before the state refresh. RefreshDialogState_Available re-enables
        /// them if the building is still idle.
        /// </summary>
        private void RequestProduction()
        {
            if (this.m_currencyBuilding != null)
            {
                m_currencyBuilding.RequestProduction();
                if (this.m_createButton != null)
                {
                    m_createButton.enabled = false;
                }

                if (this.m_instantButton != null)
                {
                    m_instantButton.enabled = false;
                }
            }
        }

        /// <summary>
        /// Closes whatever offer dialog is tracked. This response can arrive after a materials
        /// purchase flow as well, since all flows share the field.
        /// </summary>
        protected virtual void OnReceiveProductionResponse(game.messages.buildings.RxBuildings_RequestProductionResponseMessage msg)
        {
            if (this.m_offerDialog != null)
            {
                m_offerDialog.Hide(true);
                m_offerDialog = null;
            }
        }

        /// <summary>
        /// Opens the insufficient-storage dialog for the base building with empty extra text.
        /// </summary>
        private void ShowInsufficientStorageDialog()
        {
            new RxBuildingInsufficientStorageDialog(m_building, false, false, string.Empty).ShowModal(true, false, -1, false);
        }

        /// <summary>
        /// Offers the missing production materials. The buy callback checks the offer's
        /// requirements, then sends the purchase and puts the dialog into its busy state. The
        /// materials response closes it. If the requirement check fails, nothing is sent and the
        /// dialog stays open.
        /// </summary>
        private void ShowPurchaseMaterialsDialog()
        {
            game.messages.store.RxStore_OfferInfo offer = m_building.GetOfferToPurchaseResourceProductionMaterials();
            m_offerDialog = new game.ui3d.dialogs.RxOfferDialog("purchase_dialogs", "mc/itemListDialog", true, 10);
            m_offerDialog.name = "buildingUpgradePurchaseMaterialsConfirmDialog";
            m_offerDialog.SetTitleId("building_purchase_materials_production_dialog_title");
            m_offerDialog.SetMessageId("building_purchase_materials_production_dialog_message");
            m_offerDialog.SetOffer(offer);
            m_offerDialog.SetBuyButtonCallback((game.ui3d.dialogs.RxOfferDialog dialog) =>
            {
                if (game.ui3d.store.RxPurchaseManager3D.CheckOfferRequirements(offer, null, false, null))
                {
                    m_building.PurchaseResourceProductionMaterials();
                    // Uses the field rather than the callback's dialog parameter, so it affects
                    // whichever offer dialog is tracked when the click happens.
                    m_offerDialog.ToggleBusyState(true, null, true);
                }
            }

            );
            m_offerDialog.ShowModal(false, false, -1, false);
        }

        /// <summary>
        /// Closes the tracked offer dialog when the server answers the materials purchase.
        /// </summary>
        protected virtual void OnReceiveProductionMaterialsResponse(game.messages.buildings.RxBuildings_PurchaseResourceProductionMaterialsResponse msg)
        {
            if (this.m_offerDialog != null)
            {
                m_offerDialog.Hide(true);
                m_offerDialog = null;
            }
        }

        /// <summary>
        /// Collects only when the output fits in storage. For example, with 900 stored, 200
        /// produced and a limit of 1000, the total of 1100 exceeds the limit and the cannot-collect
        /// alert opens. With exactly 1000 it collects. The alert's variant depends on whether the
        /// matching storage building has a next upgrade level.
        /// </summary>
        private void OnCollectClicked()
        {
            double amountProduced = m_currencyBuilding.GetProductionAmount();
            string resourceType = m_currencyBuilding.GetItemGenerated();
            double storageLimit = game.building.RxBuildingManager.instance.GetResourceLimit(resourceType);
            double storageAmount = game.building.RxBuildingManager.instance.GetCurrentResourceAmount(resourceType);
            if ((storageAmount + amountProduced) > storageLimit)
            {
                this.ShowCannotCollectDialog(m_currencyBuilding.HasCorrespondingStorageNextUpgradeLevel());
            }
            else
            {
                m_currencyBuilding.Collect();
                if (this.m_collectButton != null)
                {
                    // Disabled to stop repeat collect requests; RefreshDialogState_ReadyToCollect
                    // re-enables it.
                    m_collectButton.enabled = false;
                }
            }
        }

        /// <summary>
        /// Events from other buildings are ignored. For this building's events, the cost grid and
        /// then the whole dialog are rebuilt so costs and buttons match the new state.
        /// </summary>
        protected virtual void OnBuildingStateUpdated(game.building.RxBuildingEvent @event)
        {
            engine.core.RxLog.Debug("RxBuildingCurrencyProductionDialog.OnBuildingStateUpdated");
            if (@event.GetBuilding() != null && @event.GetBuilding() == m_currencyBuilding)
            {
                ConfigureMaterialCostsDataGrid();
                RefreshDialogState();
            }
        }

        /// <summary>
        /// The flag picks the alert's follow-up. True sends the player to the upgrade dialog of the
        /// currency storage tied to this building's instance id. False opens the pets shop. Both
        /// variants show a single OK button that also closes the alert.
        /// </summary>
        private void ShowCannotCollectDialog(bool storageIsFull = true)
        {
            game.ui3d.controls.RxAlert alert = new game.ui3d.controls.RxAlert();
            alert.SetTitleId("building_insufficient_storage");
            if (storageIsFull)
            {
                alert.SetMessageId("building_error_insufficient_currencyStorage");
                alert.SetButtonClickCallback(() =>
                {
                    game.building.RxBuilding building = game.building.RxBuildingManager.instance.GetCurrencyStorage(m_currencyBuilding.GetInstanceId()
                    );
                    new RxBuildingUpgradeDialog(building, -1, "building_dialog", null).ShowModal(true, false, -1, false);
                }

                );
            }
            else
            {
                alert.SetMessageId("building_error_cannotCollect_currencyStorage");
                alert.SetButtonClickCallback(() =>
                {
                    game.ui3d.panels.RxShopPanel.ToggleShop(false, "pets", "hud_shop");
                }

                );
            }

            alert.SetAutoCloseOnButtonClick(true);
            alert.ConfigureButtonVisiblity(true, false, false, false, -1);
            alert.SetAcceptButtonLabel("button_label_okay");
            alert.ShowModal(true, false, -1, false);
        }

        private void OnFinishButtonClicked()
        {
            this.ShowFinishProductionDialog();
        }

        /// <summary>
        /// Opens a confirmation for finishing production early. The offer's item list is emptied
        /// and refilled with one entry: the generated item and this run's amount cast to uint, so
        /// the dialog lists what will be received. Nothing opens when the building returns no
        /// offer.
        /// </summary>
        private void ShowFinishProductionDialog()
        {
            game.messages.store.RxStore_OfferInfo offer = m_currencyBuilding.GetProductionSpeedUpOffer();
            if (offer != null)
            {
                offer.items.length = 0;
                game.messages.inventory.RxInventory_ItemDescription item = new game.messages.inventory.RxInventory_ItemDescription();
                item.summaryInfo.fullName = m_currencyBuilding.GetItemGenerated();
                item.dynamicInfo.quantity = (uint)m_currencyBuilding.GetProductionAmount();
                offer.items.push(item);
                m_offerDialog = new game.ui3d.dialogs.RxOfferDialog("purchase_dialogs", "mc/itemListDialog", true, 10);
                m_offerDialog.name = "buildingButtonInstantConfirmDialog";
                m_offerDialog.SetTitleId("building_finish_currency_production_dialog_title");
                m_offerDialog.SetMessageId("building_finish_currency_production_dialog_message");
                m_offerDialog.SetOffer(offer);
                m_offerDialog.SetBuyButtonCallback((game.ui3d.dialogs.RxOfferDialog dialog) =>
                {
                    if (game.ui3d.store.RxPurchaseManager3D.CheckOfferRequirements(offer, null, false, null))
                    {
                        // Sends the speed-up request; OnReceiveProductionSpeedUpResponse closes
                        // the busy dialog.
                        m_currencyBuilding.RequestSpeedUpProduction();
                        m_offerDialog.ToggleBusyState(true, null, true);
                    }
                }

                );
                m_offerDialog.ShowModal(false, false, -1, false);
            }
        }

        protected virtual void OnReceiveProductionSpeedUpResponse(game.messages.buildings.RxBuildings_RequestProductionSpeedUpResponse msg)
        {
            if (this.m_offerDialog != null)
            {
                m_offerDialog.Hide(true);
                m_offerDialog = null;
            }
        }

        /// <summary>
        /// Instant production needs the same storage room as normal production, so the same check
        /// runs before the offer is shown.
        /// </summary>
        private void OnInstantButtonClicked()
        {
            engine.core.RxLog.Debug("RxBuildingCurrencyProductionDialog.OnInstantButtonClicked");
            if (!m_building.HasEnoughMaterialStorageToProduceResources(game.building.RxBuildingManager.instance.GetResourceLimits()))
            {
                this.ShowInsufficientStorageDialog();
            }
            else
            {
                this.ShowInstantProductionDialog();
            }
        }

        /// <summary>
        /// Mirrors ShowFinishProductionDialog but uses the instant offer and request. The item list
        /// is replaced by the generated item and its amount, and nothing opens for a null offer.
        /// </summary>
        private void ShowInstantProductionDialog()
        {
            engine.core.RxLog.Debug("RxBuildingCurrencyProductionDialog.ShowInstantProductionDialog");
            game.messages.store.RxStore_OfferInfo offer = m_currencyBuilding.GetProductionInstantOffer();
            if (offer != null)
            {
                offer.items.length = 0;
                game.messages.inventory.RxInventory_ItemDescription item = new game.messages.inventory.RxInventory_ItemDescription();
                item.summaryInfo.fullName = m_currencyBuilding.GetItemGenerated();
                item.dynamicInfo.quantity = (uint)m_currencyBuilding.GetProductionAmount();
                offer.items.push(item);
                m_offerDialog = new game.ui3d.dialogs.RxOfferDialog("purchase_dialogs", "mc/itemListDialog", true, 10);
                m_offerDialog.name = "buildingButtonInstantConfirmDialog";
                m_offerDialog.SetTitleId("building_instant_currency_production_dialog_title");
                m_offerDialog.SetMessageId("building_instant_currency_production_dialog_message");
                m_offerDialog.SetOffer(offer);
                m_offerDialog.SetBuyButtonCallback((game.ui3d.dialogs.RxOfferDialog dialog) =>
                {
                    if (game.ui3d.store.RxPurchaseManager3D.CheckOfferRequirements(offer, null, false, null))
                    {
                        m_currencyBuilding.RequestInstantProduction();
                        m_offerDialog.ToggleBusyState(true, null, true);
                    }
                }

                );
                m_offerDialog.ShowModal(false, false, -1, false);
            }
        }

        /// <summary>
        /// Closes the tracked offer dialog once the instant production request is answered.
        /// </summary>
        protected virtual void OnReceiveProductionInstantResponse(game.messages.buildings.RxBuildings_RequestProductionInstantResponse msg)
        {
            engine.core.RxLog.Debug("RxBuildingCurrencyProductionDialog.OnReceiveProductionInstantResponse");
            if (this.m_offerDialog != null)
            {
                m_offerDialog.Hide(true);
                m_offerDialog = null;
            }
        }

        /// <summary>
        /// Offers to skip the cooldown. Unlike the finish and instant flows, the offer's items are
        /// not rewritten and the item list is hidden, so only the price and message show. A null
        /// offer opens nothing.
        /// </summary>
        private void OnBypassButtonClicked()
        {
            engine.core.RxLog.Debug("RxBuildingCurrencyProductionDialog.OnBypassButtonClicked");
            game.messages.store.RxStore_OfferInfo offer = m_currencyBuilding.GetProductionCooldownBypassOffer();
            if (offer != null)
            {
                m_offerDialog = new game.ui3d.dialogs.RxOfferDialog("purchase_dialogs", "mc/itemListDialog", true, 10);
                m_offerDialog.name = "buildingButtonInstantConfirmDialog";
                m_offerDialog.SetTitleId("building_bypass_cooldown_currency_production_dialog_title");
                m_offerDialog.SetMessageId("building_bypass_cooldown_currency_production_dialog_message");
                m_offerDialog.SetOffer(offer);
                m_offerDialog.SetOfferListVisible(false);
                m_offerDialog.SetBuyButtonCallback((game.ui3d.dialogs.RxOfferDialog dialog) =>
                {
                    if (game.ui3d.store.RxPurchaseManager3D.CheckOfferRequirements(offer, null, false, null))
                    {
                        engine.core.RxLog.Debug("bypass production cooldown");
                        m_currencyBuilding.RequestProductionCooldownBypass();
                        m_offerDialog.ToggleBusyState(true, null, true);
                    }
                }

                );
                m_offerDialog.ShowModal(false, false, -1, false);
            }
        }

        /// <summary>
        /// Closes the tracked offer dialog once the cooldown bypass request is answered.
        /// </summary>
        protected virtual void OnReceiveProductionCooldownBypassResponse(game.messages.buildings.RxBuildings_RequestProductionCooldownBypassResponse msg)
        {
            engine.core.RxLog.Debug("RxBuildingCurrencyProductionDialog.OnReceiveProductionCooldownBypassResponse");
            if (this.m_offerDialog != null)
            {
                m_offerDialog.Hide(true);
                m_offerDialog = null;
            }
        }

        /// <summary>
        /// Sets the info button's tooltip to the building's description. It is called whenever the
        /// building is set or changes so the text follows the selected building. The last argument
        /// is 1 on mobile targets and 0 elsewhere.
        /// </summary>
        private void ConfigureInfoButtonTooltip()
        {
            if (this.m_infoButton != null)
            {
                m_infoButton.SetTooltip(m_building.GetBuildingDescriptionLocaleId(), "right", null, null, null, null, -1, 0.0, (uint)(engine.core.RxTarget.IsMobile() ? 1 : 0));
            }
        }
    }
}
