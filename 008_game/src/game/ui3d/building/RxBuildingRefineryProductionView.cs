/*
 * Hosts the refinery's production rows in a scrolling data grid, with one row for each building
 * level from 0 to the maximum. As the grid creates each RxBuildingRefineryProductionRenderer, the
 * view hands it the building and three callbacks. Those callbacks route production requests,
 * speed-up purchases and refreshes back here. While on stage, the view listens for building state
 * changes and for the two server responses. It also refreshes every cell each frame while a
 * production is running. The listeners are added in OnAddedToStage and removed in
 * OnRemovedFromStage, so the two must stay in step.
 */
#pragma warning disable 109, 114, 219, 429, 168
namespace game.ui3d.building {
    public class RxBuildingRefineryProductionView : game.ui3d.core.RxXFLElement {
        public RxBuildingRefineryProductionView(string xflFileName = null, string symbolName = null, bool preloadBitmaps = false, uint frame = 0u) : base(xflFileName, symbolName, preloadBitmaps, frame) {
        }
        protected override void OnSkinPartAdded(string name, game.ui3d.core.RxUI3DElement element) {
            if (name == "productionSlotsList") {
                this.m_productionSlotsList = element as game.ui3d.controls.RxDataGrid;
                // Index -1 clears the selection, so no row is highlighted.
                this.m_productionSlotsList.SetSelectedIndex(-1, true);
            } else if (name == "productionScrollBar") {
                this.m_productionSlotsScrollbar = element as game.ui3d.controls.RxScrollBarBase;
            }
        }
        /// <summary>
        /// The state listener is detached from the previous building before the swap, so updates
        /// from the old building no longer reach this view.
        /// </summary>
        public virtual void SetRefineryBuilding(game.building.RxRefineryBuilding refinerybuilding) {
            if (this.m_refineryBuilding != null) {
                this.m_refineryBuilding.removeEventListener("buildingStateUpdated", new System.Action<flash.events.Event>(this.OnBuildingStateUpdated), false);
            }
            this.m_refineryBuilding = refinerybuilding;
            this.m_productionSlotsData = new game.ui.data.RxArrayCollection();
            var data = new _root.Vector<double>(0);
            if (this.m_refineryBuilding != null) {
                {
                    var j = 0;
                    // The loop bound is inclusive, so a maximum level of 5 gives six rows with
                    // values 0 to 5. Each value becomes a row's data and therefore its slot index.
                    for (; j <= this.m_refineryBuilding.GetMaximumBuildingLevel(); j++) {{
                            data.push(j);
                        }
                    }
                }
                if (data != null) {
                    this.m_productionSlotsData.SetSource(data, true);
                }
                this.m_refineryBuilding.addEventListener("buildingStateUpdated", new System.Action<flash.events.Event>(this.OnBuildingStateUpdated), false, 0, false);
            }
            // If the grid already exists, the new data is bound now. Otherwise OnChildrenCreated
            // binds it later.
            if (this.m_childrenCreated) {
                this.SetupLists();
            }
        }
        protected override void OnChildrenCreated(bool success) {
            base.OnChildrenCreated(success);
            if (success) {
                if (this.m_productionSlotsData != null) {
                    this.SetupLists();
                }
                if (this.m_productionSlotsList != null) {
                    // The final true asks for a weak listener reference, so this subscription
                    // alone does not keep the view alive.
                    this.m_productionSlotsList.addEventListener("childAdded", new System.Action<game.ui3d.events.RxDataGridEvent>(this.OnRendererAdded), false, 0, true);
                }
            }
        }
        protected override void OnAddedToStage() {
            base.OnAddedToStage();
            if (this.m_productionSlotsList != null) {
                // The list opens scrolled to the producing slot when there is one (-1 means none).
                // Otherwise it starts at the top.
                if (this.m_refineryBuilding != null && this.m_refineryBuilding.GetRefineryState().slotIndexCurrentlyProducing != -1) {
                    this.m_productionSlotsList.ScrollIndexIntoView(this.m_refineryBuilding.GetRefineryState().slotIndexCurrentlyProducing, false, 0);
                } else {
                    this.m_productionSlotsList.scrollPosition = 0;
                }
                this.m_productionSlotsList.SetSelectedIndex(-1, true);
                this.m_productionSlotsList.addEventListener("childAdded", new System.Action<game.ui3d.events.RxDataGridEvent>(this.OnRendererAdded), false, 0, true);
            }
            if (this.m_refineryBuilding != null) {
                this.m_refineryBuilding.addEventListener("buildingStateUpdated", new System.Action<flash.events.Event>(this.OnBuildingStateUpdated), false, 0, false);
            }
            // Both server responses trigger a list refresh, and the speed-up response also closes
            // the offer dialog. Joining the update queue enables the per-frame Update below.
            game.network.RxTransactionServer.instance.AddListener(game.messages.buildings.RxBuildings_RequestRefineryProductionResponseMessage.messageId, new System.Action<game.messages.buildings.RxBuildings_RequestRefineryProductionResponseMessage>(this.OnReceiveRefineryProductionResponse));
            game.network.RxTransactionServer.instance.AddListener(game.messages.buildings.RxBuildings_RequestRefineryProductionSpeedUpResponse.messageId, new System.Action<game.messages.buildings.RxBuildings_RequestRefineryProductionSpeedUpResponse>(this.OnReceiveRefineryProductionSpeedUpResponse));
            game.ui.core.RxUI.AddElementToUpdateQueue(this);
        }
        /// <summary>
        /// The teardown mirrors OnAddedToStage. Any drag in progress on the scrollbar is ended
        /// first so that scrolling does not continue after removal.
        /// </summary>
        protected override void OnRemovedFromStage() {
            if (this.m_productionSlotsScrollbar != null) {
                this.m_productionSlotsScrollbar.EndScroll();
            }
            if (this.m_productionSlotsList != null) {
                this.m_productionSlotsList.SetSelectedIndex(-1, true);
                this.m_productionSlotsList.removeEventListener("childAdded", new System.Action<game.ui3d.events.RxDataGridEvent>(this.OnRendererAdded), false);
            }
            if (this.m_refineryBuilding != null) {
                this.m_refineryBuilding.removeEventListener("buildingStateUpdated", new System.Action<flash.events.Event>(this.OnBuildingStateUpdated), false);
            }
            game.network.RxTransactionServer.instance.RemoveListener(game.messages.buildings.RxBuildings_RequestRefineryProductionResponseMessage.messageId, new System.Action<game.messages.buildings.RxBuildings_RequestRefineryProductionResponseMessage>(this.OnReceiveRefineryProductionResponse));
            game.network.RxTransactionServer.instance.RemoveListener(game.messages.buildings.RxBuildings_RequestRefineryProductionSpeedUpResponse.messageId, new System.Action<game.messages.buildings.RxBuildings_RequestRefineryProductionSpeedUpResponse>(this.OnReceiveRefineryProductionSpeedUpResponse));
            game.ui.core.RxUI.RemoveElementFromUpdateQueue(this);
            base.OnRemovedFromStage();
        }
        protected virtual void OnBuildingStateUpdated(flash.events.Event @event) {
            this.m_productionSlotsList.RefreshCells(-1);
        }
        /// <summary>
        /// This runs every frame while a production start time is set, which keeps each row's
        /// remaining-time text current.
        /// </summary>
        public override void Update(double delta) {
            if (this.m_childrenCreated && this.m_refineryBuilding != null && !_root.isNaN_fn.isNaN(this.m_refineryBuilding.GetRefineryState().lastProductionStartTime)) {
                this.m_productionSlotsList.RefreshCells(-1);
            }
        }
        protected virtual void SetupLists() {
            if (this.m_productionSlotsList != null) {
                this.m_productionSlotsList.SetDataProvider(this.m_productionSlotsData, null, null);
                this.m_productionSlotsList.SetTouchScrollingEnabled(true, true);
                if (this.m_productionSlotsScrollbar != null) {
                    this.m_productionSlotsList.SetScrollBarComponent(this.m_productionSlotsScrollbar, false);
                }
            }
        }
        /// <summary>
        /// Every new row is wired with the same building and callbacks. The delegate types match
        /// the casts made in the renderer's click handlers.
        /// </summary>
        protected virtual void OnRendererAdded(game.ui3d.events.RxDataGridEvent @event) {
            var renderer = @event.child as game.ui3d.building.RxBuildingRefineryProductionRenderer;
            if (renderer != null) {
                renderer.SetRefineryBuilding(this.m_refineryBuilding);
                renderer.SetRequestProductionFunction(new System.Action<int, string, int>(this.RequestProductionSlotCreation));
                renderer.SetRequestSpeedUpFunction(new System.Action<game.ui3d.building.RxBuildingRefineryProductionRenderer>(this.RequestSpeedUpProduction));
                renderer.SetRefreshFunction(new System.Action(this.RefreshListCells));
            }
        }
        public virtual void RefreshListCells() {
            this.m_productionSlotsList.RefreshCells(-1);
        }
        /// <summary>
        /// Slot 0 converts claws to dragon dust. If the claws would yield no dust, nothing is
        /// requested. Otherwise the claw amount is clamped to the claws that dust actually needs.
        /// For example, 10 claws yielding dust that uses 8 claws sends 8. Cells refresh right after
        /// the request so that the waiting state shows.
        /// </summary>
        protected virtual void RequestProductionSlotCreation(int slot, string claw, int clawAmt) {
            if (slot == 0) {
                var outputDustAmt = game.battlepets.RxBattlePetsManager.instance.CalculateDragonDust(clawAmt, claw);
                if (outputDustAmt != 0) {
                    clawAmt = engine.math.RxMath.MinInt(clawAmt, game.battlepets.RxBattlePetsManager.instance.CalculateClawUsed(outputDustAmt, claw));
                    this.m_refineryBuilding.RequestProductionInSlot(slot, claw, clawAmt);
                    this.m_productionSlotsList.RefreshCells(-1);
                }
            } else {
                this.m_refineryBuilding.RequestProductionInSlot(slot, claw, clawAmt);
                this.m_productionSlotsList.RefreshCells(-1);
            }
        }
        protected virtual void OnReceiveRefineryProductionResponse(game.messages.buildings.RxBuildings_RequestRefineryProductionResponseMessage msg) {
            this.m_productionSlotsList.RefreshCells(-1);
        }
        protected virtual void RequestSpeedUpProduction(game.ui3d.building.RxBuildingRefineryProductionRenderer renderer) {
            this.m_rendererToSpeedUp = renderer;
            this.ShowSpeedUpProductionDialog();
        }
        /// <summary>
        /// The speed-up offer's item list is replaced with a single entry for the producing slot's
        /// output and amount, so the dialog shows what will be finished. If the building has no
        /// offer, no dialog opens.
        /// </summary>
        protected virtual void ShowSpeedUpProductionDialog() {
            var offer = this.m_refineryBuilding.GetProductionSpeedUpOffer();
            if (offer != null) {
                offer.items.length = 0;
                var item = new game.messages.inventory.RxInventory_ItemDescription();
                item.summaryInfo.fullName = this.m_refineryBuilding.GetProducedItemForSlot(this.m_refineryBuilding.GetRefineryState().slotIndexCurrentlyProducing);
                item.dynamicInfo.quantity = (uint)(this.m_refineryBuilding.GetProducedAmountForSlot(this.m_refineryBuilding.GetRefineryState().slotIndexCurrentlyProducing));
                offer.items.push(item);
                this.m_offerDialog = new game.ui3d.dialogs.RxOfferDialog("purchase_dialogs", "mc/itemListDialog", true, 10);
                this.m_offerDialog.name = "buildingButtonInstantConfirmDialog";
                this.m_offerDialog.SetTitleId("building_finish_refinery_production_dialog_title", null);
                this.m_offerDialog.SetMessageId("building_finish_refinery_production_dialog_message", null);
                this.m_offerDialog.SetOffer(offer, null, null, null);
                this.m_offerDialog.SetBuyButtonCallback(new System.Action<game.ui3d.dialogs.RxOfferDialog>((game.ui3d.dialogs.RxOfferDialog dialog) => {
                    // The request is sent only if the offer requirements are met. The dialog then
                    // stays busy until OnReceiveRefineryProductionSpeedUpResponse hides it.
                    if (game.ui3d.store.RxPurchaseManager3D.CheckOfferRequirements(offer, null, false)) {
                        this.m_refineryBuilding.RequestSpeedUpProduction();
                        this.m_productionSlotsList.RefreshCells(-1);
                        this.m_offerDialog.ToggleBusyState(true, null, true);
                    }
                    }));
                this.m_offerDialog.ShowModal(false, false, -1, false);
            }
        }
        /// <summary>
        /// The response closes and releases the dialog, clears the renderer that requested the
        /// speed-up, and redraws the rows with the new state.
        /// </summary>
        protected virtual void OnReceiveRefineryProductionSpeedUpResponse(game.messages.buildings.RxBuildings_RequestRefineryProductionSpeedUpResponse msg) {
            if (this.m_offerDialog != null) {
                this.m_offerDialog.Hide(true);
                this.m_offerDialog = null;
            }
            if (this.m_rendererToSpeedUp != null) {
                this.m_rendererToSpeedUp = null;
            }
            this.m_productionSlotsList.RefreshCells(-1);
        }
        protected game.building.RxRefineryBuilding m_refineryBuilding;
        protected game.ui.data.RxArrayCollection m_productionSlotsData;
        protected game.ui3d.controls.RxDataGrid m_productionSlotsList;
        protected game.ui3d.controls.RxScrollBarBase m_productionSlotsScrollbar;
        protected game.ui3d.building.RxBuildingRefineryProductionRenderer m_rendererToSpeedUp;
        /// <summary>
        /// Set only while a speed-up offer dialog is open, and cleared when the speed-up response
        /// arrives.
        /// </summary>
        private game.ui3d.dialogs.RxOfferDialog m_offerDialog;
    }
}
