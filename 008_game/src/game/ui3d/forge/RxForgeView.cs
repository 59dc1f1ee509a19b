/*
 * Runs the forge screen inside the inventory panel as a state machine. SetMode shows at most one
 * of seven sub-views, selected by the MODE_ constants. Inventory escrow updates drive the crafting
 * loop: an idle slot leads to action select or back to recipe selection, a ready slot leads to
 * collect, and a busy slot leads to the timer. Callbacks wired from each sub-view move between
 * modes, and crafting goes through RequestCraft, which checks cost and requirements before sending
 * the request. A static focus item carries a skill rune between collect, fusion and evolution.
 * Fusion or evolution requests made before InitializeView are queued until it runs.
 */
namespace game.ui3d.forge {
    using _root;
    using engine.core;
    using engine.localization;
    using engine.sound;
    using flash.events;
    using game.actor;
    using game.crafting;
    using game.inventory;
    using game.messages.crafting;
    using game.messages.store;
    using game.messages.telemetry;
    using game.mission;
    using game.network;
    using game.store;
    using game.ui.core;
    using game.ui.events;
    using game.ui3d.controls;
    using game.ui3d.core;
    using game.ui3d.inventory;
    using game.ui3d.store;
    using System;
    using PlayScript;
    using PlayScript.DynamicRuntime;


    public class RxForgeView : RxXFLElement, RxIUIInventoryView {

        /// <summary>
        /// Event name dispatched when the escrow slot becomes ready, but only if a listener is
        /// registered.
        /// </summary>
        private const string FORGE_COMPLETE = "forgeComplete";

        /// <summary>
        /// Mode values are stored in m_mode as int. -1, the initial value, means no sub-view is
        /// shown.
        /// </summary>
        public const uint MODE_QUALITY_SELECT = 0u;

        public const uint MODE_ITEM_SELECT = 1u;

        public const uint MODE_TIMER = 2u;

        public const uint MODE_COLLECT = 3u;

        public const uint MODE_ACTION_SELECT = 4u;

        public const uint MODE_FUSION = 5u;

        public const uint MODE_EVOLUTION = 6u;

        /// <summary>
        /// Values for m_queuedStateTransition. CONTEXT_FUSION and CONTEXT_EVOLUTION are also passed
        /// to the collect view to say which action produced the item.
        /// </summary>
        public const string CONTEXT_NONE = "none";

        public const string CONTEXT_FUSION = "fusion";

        public const string CONTEXT_EVOLUTION = "evolution";

        private RxHero m_hero;

        private RxInventoryPanel m_owner;

        /// <summary>
        /// Recipe picked in quality select. It is reset to -1 on entering quality select, and
        /// IsRecipeSelected reads -1 as no recipe.
        /// </summary>
        private int m_recipeRow;

        /// <summary>
        /// Untyped row data for m_recipeRow. It is read dynamically for outputItem1, inputOfferName
        /// and buyoutCurrencyType.
        /// </summary>
        private object m_recipeData;

        private int m_mode = -1;

        /// <summary>
        /// Sub-view now visible. SetMode closes and hides it before showing the next one.
        /// </summary>
        private RxUI3DElement m_currentView;

        /// <summary>
        /// Holds a fusion or evolution request made before initialization. InitializeView applies
        /// it and then clears it.
        /// </summary>
        private string m_queuedStateTransition = CONTEXT_NONE;

        /// <summary>
        /// Set once InitializeView has run with its children created. Until then, ShowFusionState
        /// and ShowEvolutionState queue their mode instead of switching.
        /// </summary>
        private bool m_statesInitialized;

        /// <summary>
        /// Static, so it is shared by all forge views. It holds an item to preload into fusion or
        /// evolution slots. It is cleared on entering quality, item or timer mode, on the
        /// back-to-action-select callback, and in CloseView.
        /// </summary>
        private static RxEnchantingItem m_itemToFocusOn;

        protected RxForgeQualitySelectView m_qualitySelectView;

        protected RxForgeItemSelectView m_itemSelectView;

        protected RxForgeTimerView m_timerView;

        protected RxForgeCollectView m_collectView;

        protected RxForgeModeSelectView m_modeSelectView;

        protected RxForgeFusionView m_fusionView;

        protected RxForgeEvolutionView m_evolutionView;

        /// <summary>
        /// Collects every skin part whose name starts with "background". LayoutAndResizeSubviews
        /// stretches their widths.
        /// </summary>
        protected Vector<RxBitmap> m_backgroundImages;


        public RxForgeView(string xflFileName = "3d_forge", string symbolName = null) : base(xflFileName, symbolName, false, 0u) {
        }


        /// <summary>
        /// Captures each sub-view, wires its callbacks back to this view, and hides it, so that
        /// only SetMode makes a view visible.
        /// </summary>
        protected override void OnSkinPartAdded(string name, RxUI3DElement element) {


            if (name == "qualitySelectView") {
                this.m_qualitySelectView = element as RxForgeQualitySelectView;
                this.m_qualitySelectView.SetModeSelectCallback(this.OnQualitySelected);
                this.m_qualitySelectView.SetBackButtonCallback(this.OnReturnToModeActionSelectClicked);
                this.m_qualitySelectView.visible = false;
            }
            else if (name == "itemSelectView") {
                this.m_itemSelectView = element as RxForgeItemSelectView;
                this.m_itemSelectView.SetCraftButtonCallback(this.OnCraftButtonClicked);
                this.m_itemSelectView.SetBackButtonCallback(this.OnItemSelectViewBackButtonClicked);
                this.m_itemSelectView.SetAnimationCompleteCallback(this.OnCraftAnimationComplete);
                this.m_itemSelectView.visible = false;
            }
            else if (name == "timerView") {
                this.m_timerView = element as RxForgeTimerView;
                this.m_timerView.visible = false;
            }
            else if (name == "collectView") {
                this.m_collectView = element as RxForgeCollectView;
                this.m_collectView.SetForgeEnchantCompleteCallback(this.OnForgeEnchantComplete);
                this.m_collectView.visible = false;
            }
            else if (name == "modeSelectView") {
                this.m_modeSelectView = element as RxForgeModeSelectView;
                this.m_modeSelectView.SetModeSelectCallback(this.OnActionSelected);
                this.m_modeSelectView.visible = false;
            }
            else if (name == "fusionView") {
                this.m_fusionView = element as RxForgeFusionView;
                this.m_fusionView.SetBackButtonCallback(this.OnReturnToModeActionSelectClicked);
                this.m_fusionView.SetCompleteCallback(this.OnFusionActionComplete);
                this.m_fusionView.visible = false;
            }
            else if (name == "evolutionView") {
                this.m_evolutionView = element as RxForgeEvolutionView;
                this.m_evolutionView.SetBackButtonCallback(this.OnReturnToModeActionSelectClicked);
                this.m_evolutionView.SetCompleteCallback(this.OnEvolutionActionComplete);
                this.m_evolutionView.visible = false;
            }
            else if (_root.String.indexOf(name, "background", 0.0) == 0) {
                if (this.m_backgroundImages == null) {
                    this.m_backgroundImages = new Vector<RxBitmap>(0u, false);
                }

                this.m_backgroundImages.push(element as RxBitmap);
            }
        }


        /// <summary>
        /// If the children are not created yet, this method registers itself as an init callback
        /// with the same arguments, so it runs again once they are. Otherwise it picks the first
        /// mode from the escrow state. While the forge tutorial mission is not completed, it also
        /// disables the owner's close button until OnMissionStateUpdated enables it again.
        /// </summary>
        public virtual void InitializeView(RxHero hero, RxInventoryPanel owner) {
            this.m_owner = owner;
            this.m_hero = hero;
            if (this.m_childrenCreated) {
                RxSoundTable.Play("ui", "uiForgePanelOpen", 0, null, null, null);
                // Passing null runs the same logic as an escrow update event, choosing timer,
                // collect or action select for the current slot state.
                this.OnEscrowStatusUpdated(null);
                if (RxMissionManager.instance.IsMissionCompleted(RxLaunchParameters.GetString("forgeTutorialMission")) == false) {
                    this.m_owner.SetCloseButtonEnabled(false);
                    RxMissionManager.instance.addEventListener("stateUpdate", new Action<RxMissionEvent>(this.OnMissionStateUpdated), false, 0, false);
                }

                RxInventoryPod inventoryPod = this.m_owner.GetInventoryPod();
                if (inventoryPod != null) {
                    inventoryPod.SetFilterTypeDropdownVisible(false);
                }

                // Set before the queue is applied, so later Show calls switch mode directly. A
                // queued fusion or evolution replaces the mode the escrow check just chose.
                this.m_statesInitialized = true;

                if (this.m_queuedStateTransition != CONTEXT_NONE) {
                    if (this.m_queuedStateTransition == CONTEXT_FUSION) {
                        this.SetMode((int)MODE_FUSION);
                    }
                    else if (this.m_queuedStateTransition == CONTEXT_EVOLUTION) {
                        this.SetMode((int)MODE_EVOLUTION);
                    }
                    this.m_queuedStateTransition = CONTEXT_NONE;
                }
            }
            else {
                Action<RxHero, RxInventoryPanel> initCallback = new Action<RxHero, RxInventoryPanel>(this.InitializeView);
                this.AddInternalInitCallback(initCallback, Support.CreateArgumentsArray(initCallback, new object[] { hero, owner }));
            }
        }


        /// <summary>
        /// Mode -1 closes and hides the current sub-view without opening another.
        /// </summary>
        public virtual void CloseView() {
            m_itemToFocusOn = null;
            RxSoundTable.Play("ui", "uiForgePanelClose", 0, null, null, null);
            this.SetMode(-1);
        }


        public static void SetFocusItem(RxEnchantingItem focusItem) {
                // Hack to prevent focus item from being set while in forge tutorial
                if (RxMissionManager.instance.IsForgeTutorialActive() == false) {
                    m_itemToFocusOn = focusItem;
                }
        }


        /// <summary>
        /// Sends an inventory item to whichever of item select, fusion or evolution is active. In
        /// any other mode the item is ignored.
        /// </summary>
        public virtual void AssignItemToAvailableSlot(RxItemRecord slotData, uint playerClass) {
            if (this.m_mode == (int)MODE_ITEM_SELECT) {
                if (this.m_itemSelectView != null) {
                    this.m_itemSelectView.AssignItemToAvailableSlot(slotData, false, -1, playerClass);
                }
            }
            else if (this.m_mode == (int)MODE_FUSION) {
                if (this.m_fusionView != null) {
                    this.m_fusionView.AssignItemToAvailableSlot(slotData, false, -1, playerClass);
                }
            }
            else if (this.m_mode == (int)MODE_EVOLUTION) {
                if (this.m_evolutionView != null) {
                    this.m_evolutionView.AssignItemToAvailableSlot(slotData, false, -1, playerClass);
                }
            }
        }


        public virtual bool IsRecipeSelected() {
            return this.m_recipeRow >= 0;
        }


        public virtual int GetMode() {
            return this.m_mode;
        }


        /// <summary>
        /// Returns early when the mode is unchanged, so asking for the same mode again does not
        /// reinitialize its view. Otherwise the old view is closed through RxIUIInventoryView
        /// before the new one is initialized. For mode -1, or when a view part is missing, nothing
        /// is made visible, yet m_mode still records the requested mode.
        /// </summary>
        protected virtual void SetMode(int mode) {
            if (this.m_mode == mode) {
                return;
            }

            this.m_mode = mode;
            if (this.m_currentView != null) {
                ((RxIUIInventoryView)this.m_currentView).CloseView();
                this.m_currentView.visible = false;
                this.m_currentView = null;
            }

            if (this.m_mode == (int)MODE_QUALITY_SELECT) {
                if (this.m_qualitySelectView != null) {
                    m_itemToFocusOn = null;
                    // Entering quality select drops any earlier recipe, so IsRecipeSelected is
                    // false until OnQualitySelected sets a new one.
                    this.m_recipeRow = -1;
                    this.m_recipeData = null;
                    this.m_qualitySelectView.InitializeView(this.m_hero, this.m_owner);
                    this.m_currentView = this.m_qualitySelectView;
                }
            }
            else if (this.m_mode == (int)MODE_ITEM_SELECT) {
                if (this.m_itemSelectView != null) {
                    m_itemToFocusOn = null;
                    // hero, recipe row
                    this.m_itemSelectView.InitializeView(this.m_hero, this.m_owner);
                    this.m_itemSelectView.SetRecipe(this.m_recipeRow);
                    this.m_currentView = this.m_itemSelectView;
                }
            }
            else if (this.m_mode == (int)MODE_TIMER) {
                if (this.m_timerView != null) {
                    m_itemToFocusOn = null;
                    this.m_timerView.InitializeView(this.m_hero, this.m_owner);
                    this.m_currentView = this.m_timerView;
                }
            }
            else if (this.m_mode == (int)MODE_COLLECT) {
                if (this.m_collectView != null) {
                    this.m_collectView.InitializeView(this.m_hero, this.m_owner);
                    this.m_currentView = this.m_collectView;
                }
            }
            else if (this.m_mode == (int)MODE_ACTION_SELECT) {
                if (this.m_modeSelectView != null) {
                    this.m_modeSelectView.InitializeView(this.m_hero, this.m_owner);
                    this.m_currentView = this.m_modeSelectView;
                }
            }
            else if (this.m_mode == (int)MODE_FUSION) {
                if (this.m_fusionView != null) {
                    this.m_fusionView.InitializeView(this.m_hero, this.m_owner);
                    this.m_currentView = this.m_fusionView;

                    if (m_itemToFocusOn != null) {
                        // Preloads the focus item's raw record at its shardIndex, with 3u in the
                        // player class argument.
                        this.m_fusionView.AssignItemToAvailableSlot(m_itemToFocusOn.rawItem, false, m_itemToFocusOn.shardIndex, 3u);
                    }
                }
            }
            else if (this.m_mode == (int)MODE_EVOLUTION) {
                if (this.m_evolutionView != null) {
                    this.m_evolutionView.InitializeView(this.m_hero, this.m_owner);
                    this.m_currentView = this.m_evolutionView;
                    if (m_itemToFocusOn != null) {
                        this.m_evolutionView.AssignItemToAvailableSlot(m_itemToFocusOn.rawItem, false, m_itemToFocusOn.shardIndex, 3u);
                    }
                }
            }

            if (this.m_currentView != null) {
                this.m_currentView.visible = true;
            }
        }


        /// <summary>
        /// Branches on the state of escrow slot 1. When the slot is idle after a collect with a
        /// recipe, it returns to quality select for an upgrade recipe and to item select otherwise.
        /// When idle in any other case, it goes to action select unless already in item select.
        /// When the slot is ready, it dispatches forgeComplete and shows collect. Any other state
        /// shows the timer. For example, after an upgrade recipe is collected, mode is COLLECT and
        /// outputItem1 is an upgrade type, so the idle slot leads back to quality select.
        /// </summary>
        protected virtual void OnEscrowStatusUpdated(RxInventoryEscrowEvent @event = null) {
            if (RxInventoryManager.HasIdleEscrowSlot(1u)) {
                if (this.m_mode == (int)MODE_COLLECT && PSConverter.ToBoolean(this.m_recipeData)) {
                    if (DynamicRuntimeSites.Site0 == null) {
                        DynamicRuntimeSites.Site0 = new PSGetMember("outputItem1");
                    }
                    if (RxInventoryUtils.IsCraftingUpgradeType(((PSGetMember)DynamicRuntimeSites.Site0).GetMemberToString(this.m_recipeData))) {
                        this.SetMode((int)MODE_QUALITY_SELECT);
                    }
                    else {
                        this.SetMode((int)MODE_ITEM_SELECT);
                    }
                }
                else if (this.m_mode != MODE_ITEM_SELECT) {
                    this.SetMode((int)MODE_ACTION_SELECT);
                }
                return;
            }

            if (RxInventoryManager.IsEscrowSlotReady(1u, 0)) {
                if (hasEventListener(FORGE_COMPLETE)) {
                    dispatchEvent(new RxUIEvent(FORGE_COMPLETE, false, false, null));
                }
                this.SetMode((int)MODE_COLLECT);
                return;
            }

            if (this.m_mode != (int)MODE_TIMER) {
                this.SetMode((int)MODE_TIMER);
            }
        }


        /// <summary>
        /// Maps the action strings from the mode select view to modes. Any other string is ignored.
        /// </summary>
        protected virtual void OnActionSelected(string forgeAction) {
            if (forgeAction == "forge") {
                this.SetMode((int)MODE_QUALITY_SELECT);
            }
            else if (forgeAction == "fusion") {
                this.SetMode((int)MODE_FUSION);
            }
            else if (forgeAction == "evolution") {
                this.SetMode((int)MODE_EVOLUTION);
            }
        }


        /// <summary>
        /// Runs after collecting. A focused skill rune goes to evolution if it can evolve, then to
        /// fusion if it can fuse. In every other case the view returns to action select and the
        /// dialog manager goes to the last panel seen. A rune that can do neither also triggers a
        /// ToggleInventory call for "forge".
        /// </summary>
        protected virtual void OnForgeEnchantComplete() {
            if (m_itemToFocusOn != null && m_itemToFocusOn.IsRawItemASkillRune()) {
                if (m_itemToFocusOn.CanSkillRuneBeEvolved()) {
                    this.SetMode((int)MODE_EVOLUTION);
                }
                else if (m_itemToFocusOn.CanSkillRuneBeFused()) {
                    this.SetMode((int)MODE_FUSION);
                }
                else {
                    this.SetMode((int)MODE_ACTION_SELECT);
                    Rx3DDialogManager.instance.ToggleInventory("forge", false, "hud_items");
                    Rx3DDialogManager.instance.GotoLastPanelSeen();
                }
            }
            else {
                this.SetMode((int)MODE_ACTION_SELECT);
                Rx3DDialogManager.instance.GotoLastPanelSeen();
            }
        }


        /// <summary>
        /// On success, a resulting skill rune becomes the focus item if it can still be fused or
        /// evolved, which lets OnForgeEnchantComplete chain into the next action. The collect view
        /// then receives the item with CONTEXT_FUSION. On failure the view returns to action
        /// select. SetFocusItem ignores these calls while the forge tutorial is active.
        /// </summary>
        protected virtual void OnFusionActionComplete(bool success, RxItemRecord itemRecord) {

            if (success) {
                if (itemRecord.GetType() == "skill_rune") {
                    RxEnchantingItem focus_item = new RxEnchantingItem(itemRecord, 0);
                    if (focus_item.CanSkillRuneBeFused() || focus_item.CanSkillRuneBeEvolved()) {
                        SetFocusItem(focus_item);
                    }
                    else {
                        SetFocusItem(null);
                    }
                }
                else {
                    SetFocusItem(null);
                }

                this.SetMode((int)MODE_COLLECT);
                this.m_collectView.SetForgeEnchantFocusItem(itemRecord, CONTEXT_FUSION);
            }
            else {
                this.SetMode((int)MODE_ACTION_SELECT);
            }
        }


        /// <summary>
        /// Same flow as fusion, but only a rune that can still be fused stays focused. An evolved
        /// rune therefore never leads straight into another evolution from here.
        /// </summary>
        protected virtual void OnEvolutionActionComplete(bool success, RxItemRecord itemRecord) {
            if (success) {
                if (itemRecord.GetType() == "skill_rune") {
                    RxEnchantingItem focus_Item = new RxEnchantingItem(itemRecord, 0);
                    if (focus_Item.CanSkillRuneBeFused()) {
                        SetFocusItem(focus_Item);
                    }
                    else {
                        SetFocusItem(null);
                    }
                }
                else {
                    SetFocusItem(null);
                }

                this.SetMode((int)MODE_COLLECT);
                this.m_collectView.SetForgeEnchantFocusItem(itemRecord, CONTEXT_EVOLUTION);
            }
            else {
                this.SetMode((int)MODE_ACTION_SELECT);
            }
        }


        /// <summary>
        /// A row of -1 or a missing row does nothing. An upgrade recipe is crafted at once with
        /// operation 0. A non-upgrade recipe goes to item select to choose inputs.
        /// </summary>
        protected virtual void OnQualitySelected(int recipeRow) {
            this.m_recipeRow = recipeRow;
            this.m_recipeData = RxCraftingManager.GetRowDataForRecipe(this.m_recipeRow);
            if (this.m_recipeRow != -1 && PSConverter.ToBoolean(this.m_recipeData)) {
                if (DynamicRuntimeSites.Site0 == null) {
                    DynamicRuntimeSites.Site0 = new PSGetMember("outputItem1");
                }
                bool upgradeType = RxInventoryUtils.IsCraftingUpgradeType(((PSGetMember)DynamicRuntimeSites.Site0).GetMemberToString(this.m_recipeData));
                if (upgradeType) {
                    if (this.RequestCraft(this.m_recipeRow, 0u, "upgradeForgeButton")) {
                        // Item select is hidden in quality select mode, so RequestCraft has
                        // already switched to the timer and this call returns early in SetMode.
                        this.SetMode((int)MODE_TIMER);
                    }
                    else if (this.m_qualitySelectView != null) {
                        // The craft was refused, so the quality view is refreshed to reflect the
                        // current state.
                        this.m_qualitySelectView.RefreshView();
                    }
                }
                else {
                    this.SetMode((int)MODE_ITEM_SELECT);
                }
            }
        }


        /// <summary>
        /// Returns false with no side effects when the requirements check fails. Returning true
        /// means the request was sent, not that crafting succeeded; the result arrives in
        /// OnCraftResponse. From a visible item select, it reads the purchased slot count and
        /// starts the forge animation, and the timer follows via OnCraftAnimationComplete.
        /// Otherwise it switches to the timer immediately.
        /// </summary>
        private bool RequestCraft(int recipeRow, uint operation, string elementId = null) {
            if (this.CheckCraftingRequirements(recipeRow, operation, null)) {
                int slotsPurchased = 0;

                RxSoundTable.Play("ui", "uiForgeStart", 0, null, null, null);
                if (this.m_itemSelectView != null && this.m_itemSelectView.visible) {
                    slotsPurchased = this.m_itemSelectView.GetNumPurchasedSlots();
                    this.m_itemSelectView.StartForgeAnimation();
                }
                else {
                    this.SetMode((int)MODE_TIMER);
                }

                // The telemetry id is the panel id joined to the element id with a dot, for
                // example "<panel>.craftButton".
                RxTelemetry_UIInfo uiInfo = RxUITelemetry.CreateUITelemetryDataObject(this.m_owner.GetPanelTelemetryIdForView() + "." + elementId, this.m_owner.GetPanelTelemetryIdForView(), elementId, Rx3DDialogManager.instance.GetActivePanelVendorSpawnerName(), null, null);
                RxCraftingManager.SendCraftingRequestWithMarkedItems((uint)recipeRow, (int)operation, uiInfo, this.OnCraftResponse, slotsPurchased);

                return true;
            }

            return false;
        }


        /// <summary>
        /// While the forge tutorial mission is active, the flags stay 0, so the check passes
        /// without looking at cost. Otherwise, missing cost info fails the check, and any nonzero
        /// flag from CanCraftRecipe fails it. Bits are tested in the order 1, 2, 4 and only the
        /// first set bit is handled. For example, flags 3 show a buy dialog and do not log the bit
        /// 2 error.
        /// </summary>
        private bool CheckCraftingRequirements(int recipeRow, uint operation, string elementId = null) {
            uint requirementFlags = 0u;

            if (!RxMissionManager.instance.IsMissionActive(RxLaunchParameters.GetString("forgeTutorialMission"))) {
                RxStore_CurrencyInfo craftCostData = RxCraftingManager.GetCostInfoForRow(this.m_recipeRow);

                if (craftCostData == null) {
                    return false;
                }

                requirementFlags = RxCraftingManager.CanCraftRecipe((uint)recipeRow, (int)operation, true, true, true, (int)craftCostData.price);
            }

            if (requirementFlags != 0u) {
                if ((requirementFlags & 1u) != 0u) {
                    if (this.m_recipeData != null) {
                        if (DynamicRuntimeSites.Site1 == null) {
                            DynamicRuntimeSites.Site1 = new PSGetMember("inputOfferName");
                        }
                        string assetId = ((PSGetMember)DynamicRuntimeSites.Site1).GetMemberImplicitToString(this.m_recipeData);
                        RxStore_OfferInfo craftOffer = RxStore.instance.GetOfferByAisleAndItem("_special_forge", assetId, 1, -1);

                        if (craftOffer != null) {
                            // For operation 1 the currency comes from the recipe's
                            // buyoutCurrencyType. For any other operation it is the offer's first
                            // currency. Currency 0 opens the gold purchase dialog, and any other
                            // value opens the platinum one.
                            uint currencyType = craftOffer.currencies[0].currency;
                            if (operation == 1u) {
                                if (DynamicRuntimeSites.Site2 == null) {
                                    DynamicRuntimeSites.Site2 = new PSGetMember("buyoutCurrencyType");
                                }
                                currencyType = (uint)RxStore.GetCurrencyFromString(((PSGetMember)DynamicRuntimeSites.Site2).GetMemberToString(this.m_recipeData));
                            }
                            else {
                                currencyType = craftOffer.currencies[0].currency;
                            }
                            string telemetryId = this.m_owner.GetPanelTelemetryIdForView() + "." + elementId + "|insufficientFunds";
                            if (currencyType == 0u) {
                                RxPurchaseManager3D.ShowBuyGoldDialog(true);
                            }
                            else {
                                RxPurchaseManager3D.ShowBuyPlatinumDialog(true);
                            }
                        }
                    }
                }
                else if ((requirementFlags & 2u) != 0u) {
                    RxLog.Error("Client attempted to craft a recipe with invalid inputs.", new {
                        recipeRow = recipeRow
                    });
                }
                else if ((requirementFlags & 4u) != 0u) {
                    RxLog.Error("Client attempted to craft a locked recipe", new {
                        recipeRow = recipeRow
                    });
                }
                return false;
            }
            return true;
        }


        /// <summary>
        /// Nonzero failureFlags report a store error, log the request and return to quality select.
        /// Success causes no mode change here.
        /// </summary>
        private void OnCraftResponse(RxCrafting_CraftRecipeResponse msg) {
            if (msg.failureFlags != 0u) {
                RxClientError.OnStoreError("Forge View: " + PSConverter.ImplicitToString(msg.requestedRecipeId));
                RxLog.Error("RxForgeView: Failed to complete a crafting operation.", new {
                    recipeId = msg.requestedRecipeId, 
                    operation = msg.requestedOperation, 
                    flags = msg.failureFlags
                });

                this.SetMode((int)MODE_QUALITY_SELECT);
            }
        }


        /// <summary>
        /// The operation comes from item select, or 0 if that view is missing. If the request is
        /// refused while still in item select, its craft button is refreshed.
        /// </summary>
        protected virtual void OnCraftButtonClicked() {
            uint operation = this.m_itemSelectView == null ? 0u : this.m_itemSelectView.GetCraftOperation();
            if (!this.RequestCraft(this.m_recipeRow, operation, "craftButton")) {
                if (this.m_mode == (int)MODE_ITEM_SELECT && this.m_itemSelectView != null) {
                    this.m_itemSelectView.RefreshCraftButton();
                }
            }
        }


        protected virtual void OnCraftAnimationComplete() {
            this.SetMode((int)MODE_TIMER);
        }


        private void OnItemSelectViewBackButtonClicked() {
            this.SetMode((int)MODE_QUALITY_SELECT);
        }


        private void OnReturnToModeActionSelectClicked() {
            m_itemToFocusOn = null;
            this.SetMode((int)MODE_ACTION_SELECT);
        }


        /// <summary>
        /// Runs only when explicitWidth is set, not NaN. Sub-views get fixed x offsets. Each
        /// background is stretched to the right edge: with a width of 1000 and x of 75, the
        /// background's width becomes 925.
        /// </summary>
        public virtual void LayoutAndResizeSubviews() {
            if (isNaN_fn.isNaN(this.explicitWidth) == false) {
                if (this.m_qualitySelectView != null) {
                    this.m_qualitySelectView.x = 66.0;
                }

                if (this.m_itemSelectView != null) {
                    this.m_itemSelectView.x = 75.0;
                }

                if (this.m_timerView != null) {
                    this.m_timerView.x = 137.0;
                }

                if (this.m_collectView != null) {
                    this.m_collectView.x = 75.0;
                }

                if (this.m_modeSelectView != null) {
                    this.m_modeSelectView.x = 75.0;
                }

                if (this.m_fusionView != null) {
                    this.m_fusionView.x = 75.0;
                }

                if (this.m_evolutionView != null) {
                    this.m_evolutionView.x = 75.0;
                }

                if (this.m_backgroundImages != null) {
                    foreach (RxBitmap it in this.m_backgroundImages) {
                        it.width = this.width - it.x;
                    }
                }
            }
        }


        /// <summary>
        /// Watches the forge tutorial mission. When its slot state is 3 or the mission is
        /// completed, the listener is removed and the close button is enabled again.
        /// </summary>
        private void OnMissionStateUpdated(RxMissionEvent @event) {
            string missionId = RxLaunchParameters.GetString("forgeTutorialMission");
            if (@event.missionId == missionId) {
                uint slotState = RxMissionManager.instance.GetSlotState(@event.slotIndex);
                if (slotState == 3u || RxMissionManager.instance.IsMissionCompleted(@event.missionId)) {
                    RxMissionManager.instance.removeEventListener("stateUpdate", new Action<RxMissionEvent>(this.OnMissionStateUpdated), false);
                    this.m_owner.SetCloseButtonEnabled(true);
                }
            }
        }


        /// <summary>
        /// The escrow listener is registered only while the view is on stage.
        /// </summary>
        protected override void OnAddedToStage() {
            base.OnAddedToStage();
            RxInventoryManager.addEventListener("update", new Action<RxInventoryEscrowEvent>(this.OnEscrowStatusUpdated));
        }


        protected override void OnRemovedFromStage() {
            base.OnRemovedFromStage();
            // Mode -1 closes the active sub-view before the escrow listener is removed.
            this.SetMode(-1);
            RxInventoryManager.removeEventListener("update", new Action<RxInventoryEscrowEvent>(this.OnEscrowStatusUpdated));
        }

        
        /// <summary>
        /// Sets the focus item directly, without the tutorial check in SetFocusItem. If
        /// InitializeView has not run yet, fusion is queued and applied after its escrow check.
        /// </summary>
        public virtual void ShowFusionState(RxItemRecord itemRecord = null) {
            if (itemRecord != null) {
                m_itemToFocusOn = new RxEnchantingItem(itemRecord, 0);
            }

            if (this.m_statesInitialized) {
                this.SetMode((int)MODE_FUSION);
            }
            else {
                this.m_queuedStateTransition = CONTEXT_FUSION;
            }
        }


        /// <summary>
        /// Same as ShowFusionState, for evolution.
        /// </summary>
        public virtual void ShowEvolutionState(RxItemRecord itemRecord = null) {
            if (itemRecord != null) {
                m_itemToFocusOn = new RxEnchantingItem(itemRecord, 0);
            }

            if (this.m_statesInitialized) {
                this.SetMode((int)MODE_EVOLUTION);
            }
            else {
                this.m_queuedStateTransition = CONTEXT_EVOLUTION;
            }
        }
        /// <summary>
        /// Shared lazily created getters. Site0 reads outputItem1 in both OnEscrowStatusUpdated and
        /// OnQualitySelected.
        /// </summary>
        private static class DynamicRuntimeSites {
            public static PSGetMember Site0;
            public static PSGetMember Site1;
            public static PSGetMember Site2;
        }
    }
}
