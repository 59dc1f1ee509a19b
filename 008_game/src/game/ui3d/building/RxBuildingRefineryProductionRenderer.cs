/*
 * Renders one row of the refinery's production list. The row's data value is its slot index, and
 * slot 0 is the dragon-dust (disenchant) producer. UpdateDisplay runs after SetData or
 * SetRefineryBuilding and puts the row in one of three states: ready to collect, producing in this
 * slot, or able to start production. A locked state then overrides all three whenever the row's
 * cell index is above the building's level. The owning view supplies three delegates: one to
 * request production, one to request a speed-up and one to refresh the list. The button handlers
 * call these delegates instead of acting on the list themselves.
 */
#pragma warning disable 109, 114, 219, 429, 168
namespace game.ui3d.building {
    public class RxBuildingRefineryProductionRenderer : game.ui3d.core.RxXFLElement {
        public RxBuildingRefineryProductionRenderer(string xflFileName = null, string symbolName = null, bool preloadBitmaps = false, uint frame = 0u) : base(xflFileName, symbolName, preloadBitmaps, frame) {
        }
        /// <summary>
        /// Each recognised skin part is stored in its field. Buttons get their click handler and
        /// locale text here and start hidden, because UpdateDisplay alone decides which of them
        /// shows. Every part, recognised or not, is still passed to the base class at the end.
        /// </summary>
        protected override void OnSkinPartAdded(string name, game.ui3d.core.RxUI3DElement element) {
            if (name == "descriptionLabel") {
                this.m_descriptionLabel = element as game.ui3d.controls.RxTextLabel;
            } else if (name == "createButton") {
                this.m_createButton = element as game.ui3d.controls.RxButton;
                this.m_createButton.SetCallback(new System.Action(this.OnCreateButtonClicked), null);
                this.m_createButton.SetLocaleId("building_scrollLibrary_create", null);
                this.m_createButton.visible = false;
                // The counter starts at 0. For slot 0, UpdateDisplay later sets it to 1 when there
                // are excess claws to disenchant.
                this.m_createButton.SetCounterValue(0, true);
            } else if (name == "speedUpButton") {
                this.m_speedUpButton = element as game.ui3d.controls.RxButton;
                this.m_speedUpButton.SetCallback(new System.Action(this.OnSpeedUpClicked), null);
                this.m_speedUpButton.visible = false;
            } else if (name == "speedUpLabel") {
                this.m_speedUpLabel = element as game.ui3d.controls.RxTextLabel;
                this.m_speedUpLabel.SetLocaleId("building_scrollLibrary_speedup", null, false);
                this.m_speedUpLabel.visible = false;
            } else if (name == "collectButton") {
                this.m_collectButton = element as game.ui3d.controls.RxButton;
                this.m_collectButton.SetCallback(new System.Action(this.OnCollectClicked), null);
                this.m_collectButton.SetLocaleId("building_scrollLibrary_collect", null);
                this.m_collectButton.visible = false;
            } else if (name == "outcomeEquipmentSlot") {
                this.m_outcomeIcon = element as game.ui3d.controls.RxEquipmentSlot;
                // The flag value is passed as it stands. Auto layout lets the slot size itself
                // around the item it shows.
                this.m_outcomeIcon.ConfigureFlags(16933u);
                this.m_outcomeIcon.SetAutoLayout(true);
            } else if (name == "unlocksAtLevelLabel") {
                this.m_unlocksAtLevelLabel = element as game.ui3d.controls.RxTextLabel;
            } else if (name == "lockedIcon") {
                this.m_lockedIcon = element as game.ui3d.controls.RxBitmap;
            } else if (name == "flareGlow") {
                this.m_flareGlow = element as game.ui3d.controls.RxBitmap;
            }
            base.OnSkinPartAdded(name, element);
        }
        /// <summary>
        /// The display redraws at once. UpdateDisplay does nothing until the children exist, so an
        /// early call is harmless and the later SetData or child creation draws the row.
        /// </summary>
        public virtual void SetRefineryBuilding(game.building.RxRefineryBuilding refineryBuilding) {
            this.m_refineryBuilding = refineryBuilding;
            this.UpdateDisplay();
        }
        /// <summary>
        /// The view passes an Action&lt;int, string, int&gt; here. It is not invoked by this class
        /// but handed to the disenchant dialog as its confirm callback.
        /// </summary>
        public virtual void SetRequestProductionFunction(System.Delegate func) {
            this.m_requestProductionFunction = func;
        }
        /// <summary>
        /// The view passes an Action taking this renderer. OnSpeedUpClicked casts it back to that
        /// type, so a delegate of any other signature fails at the cast.
        /// </summary>
        public virtual void SetRequestSpeedUpFunction(System.Delegate func) {
            this.m_requestSpeedUpFunction = func;
        }
        /// <summary>
        /// This is a parameterless Action. The collect paths invoke it after a successful Collect
        /// so that every row of the list redraws, not only this one.
        /// </summary>
        public virtual void SetRefreshFunction(System.Delegate func) {
            this.m_refreshFunction = func;
        }
        /// <summary>
        /// The dialog gets the slot values cached by the last UpdateDisplay that took the create
        /// branch. For slot 0 that branch never fills the input item, input amount or output
        /// amount, so those keep whatever they held before.
        /// </summary>
        public virtual void OnCreateButtonClicked() {
            var dialog = new game.ui3d.building.RxBuildingRefineryDisenchantDialog(this.m_refineryBuilding, PlayScript.DynamicRuntime.PSConverter.ToInt(this.m_productionSlotIndex), this.m_isDragonDustProducer, this.m_productionTime, this.m_inputItem, this.m_inputAmt, this.m_outputItem, this.m_outputAmt);
            // Confirmation is routed to the view-supplied production delegate, so the actual
            // request is sent by the view, not by this row.
            dialog.SetConfirmButtonCallback(this.m_requestProductionFunction);
            dialog.ShowModal(false, false, -1, false);
        }
        /// <summary>
        /// Passes this row to the view, which remembers it and opens the speed-up offer dialog.
        /// SetRequestSpeedUpFunction must have been called first, or the invocation has no target.
        /// </summary>
        private void OnSpeedUpClicked() {
            ((System.Action<game.ui3d.building.RxBuildingRefineryProductionRenderer> )(this.m_requestSpeedUpFunction))(((game.ui3d.building.RxBuildingRefineryProductionRenderer )(this)));
        }
        /// <summary>
        /// The dust slot collects without any checks. Other slots collect only if both of two
        /// checks pass: the output fits under the resource limit, and for refinery inventory items
        /// the inventory has room. Otherwise a dialog explains why, and nothing is collected.
        /// </summary>
        private void OnCollectClicked() {
            if (this.m_isDragonDustProducer) {
                this.m_refineryBuilding.Collect();
                this.PlayDidCollectAnimation();
                ((System.Action )(this.m_refreshFunction))();
            } else {
                double producedAmount = this.m_refineryBuilding.GetProducedAmountForSlot(PlayScript.DynamicRuntime.PSConverter.ToInt(this.m_productionSlotIndex));
                double outputResourceLimit = game.building.RxBuildingManager.instance.GetResourceLimit(this.m_outputItem);
                double currentResourceAmount = game.building.RxBuildingManager.instance.GetCurrentResourceAmount(this.m_outputItem);
                // A limit of 0 skips the storage check. Example: limit 500, current 450, produced
                // 100 gives 550 > 500, so the cannot-collect alert shows.
                if (outputResourceLimit != 0 && currentResourceAmount + producedAmount > outputResourceLimit) {
                    this.ShowCannotCollectDialog();
                } else if (game.building.RxBuildingManager.instance.IsRefineryInventoryItem(this.m_outputItem) && game.building.RxBuildingManager.instance.IsInventoryFullToCollectRefineryItem(this.m_outputItem)) {
                    var offer = game.store.RxStore.instance.GetInventoryCapacityOffer(PlayScript.DynamicRuntime.PSConverter.ToInt(producedAmount));
                    // The produced amount is truncated to an int for the capacity dialog. No
                    // Collect happens on this path.
                    game.ui3d.store.RxPurchaseManager3D.ShowAddInventoryCapacityDialog(false, PlayScript.DynamicRuntime.PSConverter.ToInt(producedAmount), "dialog_message_not_enough_inventory_space_to_collect");
                } else {
                    // Collect must come before the animation and refresh so that the refreshed
                    // rows reflect the collected state.
                    this.m_refineryBuilding.Collect();
                    this.PlayDidCollectAnimation();
                    ((System.Action )(this.m_refreshFunction))();
                }
            }
        }
        /// <summary>
        /// This is a single-button alert that closes when clicked. It only informs the player, and
        /// the production stays uncollected.
        /// </summary>
        private void ShowCannotCollectDialog() {
            var alert = new game.ui3d.controls.RxAlert(-1);
            alert.SetTitleId("building_insufficient_storage", null);
            alert.SetMessageId("building_error_insufficient_refineryStorage", null, false, null);
            alert.SetAutoCloseOnButtonClick(true);
            alert.ConfigureButtonVisiblity(true, false, false, false, -1);
            alert.SetAcceptButtonLabel("button_label_okay", null);
            alert.ShowModal(true, false, -1, false);
        }
        /// <summary>
        /// The floating text uses the slot's produced amount, or for the dust slot the refinery
        /// state's dustProduced. The icon animation and the text only run if the outcome slot
        /// exists. The glow flash is likewise skipped without a flare bitmap.
        /// </summary>
        public virtual void PlayDidCollectAnimation() {
            double producedAmount = this.m_refineryBuilding.GetProducedAmountForSlot(PlayScript.DynamicRuntime.PSConverter.ToInt(this.m_productionSlotIndex));
            if (this.m_isDragonDustProducer) {
                producedAmount = this.m_refineryBuilding.GetRefineryState().dustProduced;
            }
            if (this.m_outcomeIcon != null) {
                var tooltip = new game.ui3d.building.RxBuildingFullFloatingTextTooltip(3, "building_dialog", "refineryCollectedText", false);
                tooltip.includeInBounds = false;
                tooltip.SetTextLocaleId("building_scrollsProducedFloatingTextTooltip", _root.Array_fn.Array((object)new double[] { producedAmount }), false);
                tooltip.AnchorToUIElement(this.m_outcomeIcon, "center");
                tooltip.Show(true, 11, false, -1);
                this.m_outcomeIcon.PlayItemCollectedAnimation();
            }
            if (this.m_flareGlow != null) {
                var timeline = new engine.tween.Timeline();
                var tweens = _root.Array_fn.Array();
                // The zero-length from tweens pin the glow's starting alpha, rotation and scale.
                // The 0.3-second to tweens then fade it from 100 to 0 while it spins to 30 and
                // grows from scale 1 to 4 around its centre. appendMultiple with offset 0 starts
                // all four together.
                tweens.push((object)(engine.tween.Tween.from(this.m_flareGlow, (double)(0), _root.Object_fn.Object(new string[] { "alpha" }, new object[] { 100 }))));
                tweens.push((object)(engine.tween.Tween.to(this.m_flareGlow, (double)(0.3), _root.Object_fn.Object(new string[] { "alpha" }, new object[] { 0 }))));
                tweens.push((object)(engine.tween.Tween.from(this.m_flareGlow, (double)(0), _root.Object_fn.Object(new string[] { "rotation", "scale", "transformOrigin" }, new object[] { 0, 1, "50%50%" }))));
                tweens.push((object)(engine.tween.Tween.to(this.m_flareGlow, (double)(0.3), _root.Object_fn.Object(new string[] { "rotation", "scale", "transformOrigin" }, new object[] { 30, 4, "50%50%" }))));
                timeline.appendMultiple(tweens, 0, "normal", 0);
                timeline.play();
            }
        }
        /// <summary>
        /// The data value is the slot index. Index 0 marks the dust producer, so data 0 gives the
        /// disenchant row and data 3 gives an ordinary conversion row for slot 3.
        /// </summary>
        public override void SetData(object value) {
            this._data = value;
            this.m_productionSlotIndex = PlayScript.DynamicRuntime.PSConverter.AsInt(this._data);
            if (this.m_productionSlotIndex == 0) {
                this.m_isDragonDustProducer = true;
            } else {
                this.m_isDragonDustProducer = false;
            }
            this.UpdateDisplay();
        }
        /// <summary>
        /// Colour matrices are cleared first so that the dark transform added for locked rows does
        /// not stack across repeated updates. Without a building, only the display state is
        /// invalidated.
        /// </summary>
        public virtual void UpdateDisplay() {
            if (this.m_childrenCreated) {
                this.RemoveAllColorMatrices();
                if (this.m_refineryBuilding != null) {
                    // Rows are numbered from 0 and compared with the building level. At level 2,
                    // cells 0–2 are usable and cell 3 is locked.
                    bool isLocked = this.GetCellIndex() > this.m_refineryBuilding.GetLevel();
                    // Production counts as under way when a start time is set (not NaN) or a
                    // production request is still awaiting its response. This flag applies to the
                    // whole building, not to this slot.
                    bool isWaitingForProduction = !_root.isNaN_fn.isNaN(this.m_refineryBuilding.GetRefineryState().lastProductionStartTime) || this.m_refineryBuilding.GetWaitingForProductionRequestResponse();
                    bool isAbleToCreate = true;
                    if (this.m_unlocksAtLevelLabel != null) {
                        this.m_unlocksAtLevelLabel.visible = isLocked;
                    }
                    if (this.m_lockedIcon != null) {
                        this.m_lockedIcon.visible = isLocked;
                    }
                    // When production is ready, only the producing slot shows Collect and the
                    // "ready" text. Every other row shows the "busy" text with no buttons.
                    if (this.m_refineryBuilding.IsReadyToCollect()) {
                        this.m_createButton.visible = false;
                        this.m_speedUpButton.visible = false;
                        if (this.m_speedUpLabel != null) {
                            this.m_speedUpLabel.visible = false;
                        }
                        var isSlotCurrentlyProducing = this.m_refineryBuilding.GetRefineryState().slotIndexCurrentlyProducing == this.m_productionSlotIndex;
                        this.m_collectButton.visible = isSlotCurrentlyProducing;
                        this.m_descriptionLabel.SetLocaleId((isSlotCurrentlyProducing ? "building_refinerySlotReady" : "building_refinerySlotBusy"), null, false);
                    } else if (isWaitingForProduction && this.m_refineryBuilding.GetRefineryState().slotIndexCurrentlyProducing == this.m_productionSlotIndex) {
                        this.m_createButton.visible = false;
                        this.m_collectButton.visible = false;
                        // The speed-up button hides while a speed-up request is awaiting its
                        // response, which prevents a second purchase before the first is answered.
                        var isBeingProgressSlot = this.m_refineryBuilding.GetRefineryState().slotIndexCurrentlyProducing == this.m_productionSlotIndex && !this.m_refineryBuilding.GetWaitingForProductionSpeedUpRequestResponse();
                        this.m_speedUpButton.visible = isBeingProgressSlot;
                        this.m_speedUpButton.SetPriceValueToOffer(this.m_refineryBuilding.GetProductionSpeedUpOfferForSlot(PlayScript.DynamicRuntime.PSConverter.ToInt(this.m_productionSlotIndex)), false);
                        // The remaining time comes in milliseconds and is divided by 1000 before
                        // formatting. For example, 90000 ms is formatted as 90 seconds.
                        this.m_descriptionLabel.SetLocaleId("building_scrollCompletionDate", _root.Array_fn.Array((object)new string[] { engine.localization.RxLocalizedDate.SecondsFormattedWithPreset(PlayScript.DynamicRuntime.PSConverter.ToInt(((double)(this.m_refineryBuilding.GetProductionTimeRemaining())) / 1000), 11) }), false);
                        if (this.m_speedUpLabel != null) {
                            this.m_speedUpLabel.visible = isBeingProgressSlot;
                        }
                    } else {
                        this.m_createButton.visible = true;
                        this.m_speedUpButton.visible = false;
                        if (this.m_speedUpLabel != null) {
                            this.m_speedUpLabel.visible = false;
                        }
                        this.m_collectButton.visible = false;
                        // The production time is cached in seconds for the disenchant dialog
                        // opened by OnCreateButtonClicked.
                        this.m_productionTime = ((double)(this.m_refineryBuilding.GetProductionTimeForSlotInMillis(PlayScript.DynamicRuntime.PSConverter.ToInt(this.m_productionSlotIndex)))) / 1000;
                        if (this.m_isDragonDustProducer) {
                            this.m_descriptionLabel.SetLocaleId("building_refineryDisenchant", null, false);
                            // A counter of 1 flags that excess claws exist to disenchant, and 0
                            // means there are none.
                            this.m_createButton.SetCounterValue(game.battlepets.RxBattlePetsManager.instance.GetExcessiveClaws().length <= 0 ? 0 : 1, true);
                        } else {
                            // For conversion slots, the input and output items and amounts are
                            // cached here for both the description text and the dialog. The item
                            // display names are looked up through the item CSV and then localised.
                            this.m_inputItem = game.building.RxRefineryBuilding.s_refineryItemUsed;
                            this.m_inputAmt = this.m_refineryBuilding.GetInputAmountForSlot(PlayScript.DynamicRuntime.PSConverter.ToInt(this.m_productionSlotIndex));
                            var itemInputLocStr = game.asset.RxGlobalAssets.s_itemCSV.GetMappedString("dispName", this.m_inputItem);
                            this.m_outputItem = this.m_refineryBuilding.GetProducedItemForSlot(PlayScript.DynamicRuntime.PSConverter.ToInt(this.m_productionSlotIndex));
                            this.m_outputAmt = this.m_refineryBuilding.GetProducedAmountForSlot(PlayScript.DynamicRuntime.PSConverter.ToInt(this.m_productionSlotIndex));
                            var itemOutputLocStr = game.asset.RxGlobalAssets.s_itemCSV.GetMappedString("dispName", this.m_outputItem);
                            this.m_descriptionLabel.SetLocaleId("building_refineryProduced", _root.Array_fn.Array((object)new object[] { this.m_inputAmt, game.localization.RxLocalizationManager.GetStringByName(itemInputLocStr, null), this.m_outputAmt, game.localization.RxLocalizationManager.GetStringByName(itemOutputLocStr, null), engine.localization.RxLocalizedDate.SecondsFormattedWithPreset(PlayScript.DynamicRuntime.PSConverter.ToInt(this.m_productionTime), 10) }), false);
                            // Creation is possible only if the local hero holds at least
                            // m_inputAmt of currency type 14u. For the dust slot, isAbleToCreate
                            // stays true.
                            isAbleToCreate = game.ui3d.store.RxPurchaseManager3D.LocalHeroHasEnoughCurrency(14u, (uint)this.m_inputAmt);
                        }
                        this.m_createButton.enabled = !isWaitingForProduction && isAbleToCreate;
                    }
                    // The output item is refreshed in every state, so the storage check in
                    // OnCollectClicked always uses the current slot's product.
                    this.m_outputItem = this.m_refineryBuilding.GetProducedItemForSlot(PlayScript.DynamicRuntime.PSConverter.ToInt(this.m_productionSlotIndex));
                    if (this.m_outcomeIcon != null) {
                        // The outcome slot previews the slot's product, with its quantity set to
                        // the produced amount.
                        var record = game.network.RxItemRecord.CreateFromObject(this.m_refineryBuilding.GetProductionItem(this.m_productionSlotIndex));
                        record.SetQuantity((uint)(this.m_refineryBuilding.GetProducedAmountForSlot(PlayScript.DynamicRuntime.PSConverter.ToInt(this.m_productionSlotIndex))));
                        this.m_outcomeIcon.SetHasPreviewInfo(false);
                        this.m_outcomeIcon.SetData(record);
                        this.m_outcomeIcon.SetTryToUsePreviewItemForTooltip(true);
                    }
                    // The tooltip explains why Create is disabled: either production is already
                    // under way or there is not enough input. Whether the tooltip opens on click
                    // depends on a launch parameter.
                    if (!this.m_createButton.enabled) {
                        if (isWaitingForProduction) {
                            this.m_createButton.SetTooltip("building_tooltip_refineryCantCreate", "bottom", null, null, null, null, 11, 0, (uint)(engine.core.RxLaunchParameters.GetBoolean("clickToShowInventoryTooltips") ? 1 : 0));
                        } else {
                            this.m_createButton.SetTooltip("building_tooltip_refineryNotEnoughDust", "bottom", null, null, null, null, 11, 0, (uint)(engine.core.RxLaunchParameters.GetBoolean("clickToShowInventoryTooltips") ? 1 : 0));
                        }
                    } else {
                        this.m_createButton.SetTooltip("building_tooltip_refineryCreate", "bottom", null, null, null, null, -1, 0, (uint)(0));
                    }
                    // The locked state is applied last, so it overrides whatever buttons the
                    // earlier branches showed. The whole row is darkened, and the label shows the
                    // building title and the cell index as the level required.
                    if (isLocked) {
                        this.AddColorMatrix(game.ui3d.graphics.utils.RxColorMatrixConstants.DARK_TRANSFORM);
                        this.m_createButton.visible = false;
                        this.m_speedUpButton.visible = false;
                        if (this.m_speedUpLabel != null) {
                            this.m_speedUpLabel.visible = false;
                        }
                        this.m_collectButton.visible = false;
                        this.m_unlocksAtLevelLabel.SetLocaleId("building_label_unlocksAtLibraryLevel", _root.Array_fn.Array((object)new object[] { this.m_refineryBuilding.GetBuildingTitleLocaleId(), this.GetCellIndex() }), false);
                    }
                }
                this.InvalidateDisplayState();
            }
        }
        protected game.ui3d.controls.RxTextLabel m_descriptionLabel;
        protected game.ui3d.controls.RxButton m_createButton;
        protected game.ui3d.controls.RxButton m_speedUpButton;
        protected game.ui3d.controls.RxTextLabel m_speedUpLabel;
        protected game.ui3d.controls.RxButton m_collectButton;
        protected game.ui3d.controls.RxEquipmentSlot m_outcomeIcon;
        protected game.ui3d.controls.RxTextLabel m_unlocksAtLevelLabel;
        protected game.ui3d.controls.RxBitmap m_lockedIcon;
        protected game.ui3d.controls.RxBitmap m_flareGlow;
        private game.building.RxRefineryBuilding m_refineryBuilding;
        /// <summary>
        /// Stays NaN until SetData. It is compared with slotIndexCurrentlyProducing, and converted
        /// to an int for every building query.
        /// </summary>
        protected double m_productionSlotIndex = double.NaN;
        private System.Delegate m_requestProductionFunction;
        private System.Delegate m_requestSpeedUpFunction;
        private System.Delegate m_refreshFunction;
        /// <summary>
        /// True only for slot 0.
        /// </summary>
        private bool m_isDragonDustProducer = false;
        /// <summary>
        /// Production time in seconds, set by the create branch of UpdateDisplay.
        /// </summary>
        private double m_productionTime = double.NaN;
        private string m_inputItem;
        private int m_inputAmt;
        private string m_outputItem;
        private int m_outputAmt;
    }
}
