/*
 * Extends the building upgrade dialog with a preview of what the refinery's next level adds: the
 * item its new production slot makes, that slot's duration and its amount. The preview is filled
 * after each base refresh. It also replaces the base's "upgrade unavailable" message and portrait
 * with refinery-specific ones while the building has pending resources. Otherwise both fall back
 * to the base behaviour.
 */
#pragma warning disable 109, 114, 219, 429, 168
namespace game.ui3d.building {
    public class RxBuildingRefineryUpgradeDialog : game.ui3d.building.RxBuildingUpgradeDialog {
        public RxBuildingRefineryUpgradeDialog(game.building.RxBuilding building) : base(building, -1, "building_dialog", "refinery_upgrade") {
        }
        /// <summary>
        /// The base class sees each part first, and this class then keeps the refinery-specific
        /// ones.
        /// </summary>
        protected override void OnSkinPartAdded(string name, game.ui3d.core.RxUI3DElement element) {
            base.OnSkinPartAdded(name, element);
            if (name == "unlockedProductionSlotIcon") {
                this.m_productionSlotIcon = element as game.ui3d.controls.RxButton;
            } else if (name == "unlocksLabel") {
                this.m_unlocksLabel = element as game.ui3d.controls.RxTextLabel;
            } else if (name == "readyInLabel") {
                this.m_readyInLabel = element as game.ui3d.controls.RxTextLabel;
            } else if (name == "productionSlotAmountLabel") {
                this.m_productionSlotAmountLabel = element as game.ui3d.controls.RxTextLabel;
            } else if (name == "productionSlotDurationLabel") {
                this.m_productionSlotDurationLabel = element as game.ui3d.controls.RxTextLabel;
            }
        }
        /// <summary>
        /// While the building has pending resources, the reason shown names the building as
        /// currently producing. Otherwise the base text applies.
        /// </summary>
        protected override string GetUpgradeUnavailableText() {
            string txt = null;
            if (this.m_refineryBuilding.IsPendingResources()) {
                txt = game.localization.RxLocalizationManager.GetStringByName("building_error_refinery_currentlyProducing", _root.Array_fn.Array((object)new string[] { this.m_refineryBuilding.GetBuildingTitleLocaleId() }));
            } else {
                txt = base.GetUpgradeUnavailableText();
            }
            return txt;
        }
        /// <summary>
        /// This uses the same pending-resources test as GetUpgradeUnavailableText, so the portrait
        /// and the text always agree.
        /// </summary>
        protected override string GetUpgradeUnavailablePortraitURL() {
            string url = null;
            if (this.m_refineryBuilding.IsPendingResources()) {
                url = "garric_warning";
            } else {
                url = base.GetUpgradeUnavailablePortraitURL();
            }
            return url;
        }
        /// <summary>
        /// This runs after the base refresh and only once the children exist. Each label is
        /// null-checked, so a skin that lacks one still shows the rest.
        /// </summary>
        protected override void RefreshDialogState() {
            base.RefreshDialogState();
            if (this.m_childrenCreated) {
                if (this.m_unlocksLabel != null) {
                    this.m_unlocksLabel.SetLocaleId("building_label_unlocksScroll", null, false);
                }
                if (this.m_productionSlotIcon != null) {
                    // The icon shows the inventory image of the item the next level generates,
                    // with a fixed tooltip title.
                    this.m_productionSlotIcon.SetIconUrl(game.scene.RxItemPackageAsset.GetInventoryImageUrl(this.m_refineryBuilding.GetNextLevelItemGenerated(), true, 3, false), false);
                    var toolTipObj = _root.Object_fn.Object();
                    ((dynamic)toolTipObj).titleId = "building_tooltip_refineryUpgradeSlot";
                    this.m_productionSlotIcon.SetTooltip(toolTipObj, "top", null, null, null, null, -1, 0, 0);
                }
                if (this.m_readyInLabel != null) {
                    this.m_readyInLabel.SetLocaleId("building_label_readyIn", null, false);
                }
                if (this.m_productionSlotDurationLabel != null) {
                    // The next level's slot duration comes in milliseconds and is divided by 1000
                    // before formatting. For example, 3600000 ms becomes 3600 seconds.
                    this.m_productionSlotDurationLabel.SetText(engine.localization.RxLocalizedDate.SecondsFormattedWithPreset(PlayScript.DynamicRuntime.PSConverter.ToInt(this.m_refineryBuilding.GetNextLevelSlotDurationInMillis() / 1000d), 11));
                }
                if (this.m_productionSlotAmountLabel != null) {
                    this.m_productionSlotAmountLabel.SetTextToFormattedInt(this.m_refineryBuilding.GetNextLevelSlotAmount(), false, -1, null);
                }
            }
        }
        // The base constructor makes a layout already loaded (and refreshes the dialog) before this constructor's body runs.
        private game.building.RxRefineryBuilding m_refineryBuilding { get { return this.m_building as game.building.RxRefineryBuilding; } }
        private game.ui3d.controls.RxButton m_productionSlotIcon;
        private game.ui3d.controls.RxTextLabel m_unlocksLabel;
        private game.ui3d.controls.RxTextLabel m_readyInLabel;
        private game.ui3d.controls.RxTextLabel m_productionSlotAmountLabel;
        private game.ui3d.controls.RxTextLabel m_productionSlotDurationLabel;
    }
}
