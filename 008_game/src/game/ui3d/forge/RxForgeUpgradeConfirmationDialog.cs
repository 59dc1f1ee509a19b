/*
 * Shows a confirmation panel for upgrading the forge, built from the "upgradeConfirmation" symbol
 * of the "3d_forge" skin. Skin parts are captured by name as they are added. A recipe row and a
 * confirm callback set before the parts exist are applied again in OnChildrenCreated. SetRecipeRow
 * prices the confirm button from the store offer named by the recipe, and fills the quality label
 * from the first recipe unlocked at the next upgrade. ToggleBusyState swaps the confirm button for
 * a busy indicator and disables the close button while busy.
 */
namespace game.ui3d.forge {
    using System;
    using _root;
    using engine.core;
    using engine.localization;
    using game.crafting;
    using game.inventory;
    using game.messages.store;
    using game.store;
    using game.ui3d.controls;
    using game.ui3d.core;
    using PlayScript;
    using PlayScript.DynamicRuntime;


    public class RxForgeUpgradeConfirmationDialog : game.ui3d.controls.RxPanel {
        private RxTextLabel m_titleField;

        private RxTextLabel m_messageLabel;

        private RxTextLabel m_qualityLabel;

        private RxButton m_confirmButton;

        private RxBusyIndicator m_busyIndicator;

        /// <summary>
        /// Recipe id given to SetRecipeRow. Zero means none has been set, and OnChildrenCreated
        /// then skips reapplying it.
        /// </summary>
        private uint m_recipeRow;

        /// <summary>
        /// Kept so the callback can still reach the confirm button when SetConfirmCallback runs
        /// before that skin part exists.
        /// </summary>
        private Delegate m_confirmCallback;


        public RxForgeUpgradeConfirmationDialog() : base("3d_forge", "upgradeConfirmation", false, 0u) {
        }


        /// <summary>
        /// Stores each named part and gives it its fixed text. Names that match no branch are
        /// ignored. The quality label gets no text here because its text depends on the recipe.
        /// </summary>
        protected override void OnSkinPartAdded(string name, RxUI3DElement element) {
            if (name == "titleField") {
                this.m_titleField = element as RxTextLabel;
                this.m_titleField.SetLocaleId("label_forge_upgrade_title", null, false);
            }
            else if (name == "messageLabel") {
                this.m_messageLabel = element as RxTextLabel;
                this.m_messageLabel.SetLocaleId("label_forge_upgrade_message", null, false);
            }
            else if (name == "qualityLabel") {
                this.m_qualityLabel = element as RxTextLabel;
            }
            else if (name == "confirmButton") {
                this.m_confirmButton = element as RxButton;
                this.m_confirmButton.SetLocaleId("label_forge_upgrade_button_confirm", null);
            }
            else if (name == "closeButton") {
                // m_closeButton is not declared in this class, so it comes from the base panel.
                // Clicking it calls Hide.
                m_closeButton = element as RxButton;
                m_closeButton.SetCallback(new Action<bool>(Hide), null);
            }
            else if (name == "busyIndicator") {
                this.m_busyIndicator = element as RxBusyIndicator;
                this.m_busyIndicator.SetLabelId("label_purchasing", null);
            }
        }


        /// <summary>
        /// Runs SetRecipeRow again and attaches the stored callback once the parts exist, because
        /// earlier calls found null labels and a null button. This only happens when a nonzero
        /// recipe was set. A callback set earlier without a recipe is therefore attached only by
        /// SetConfirmCallback.
        /// </summary>
        protected override void OnChildrenCreated(bool success) {
            base.OnChildrenCreated(success);

            if (this.m_recipeRow != 0u) {
                this.SetRecipeRow(this.m_recipeRow);

                if (this.m_confirmButton != null) {
                    this.m_confirmButton.SetCallback(this.m_confirmCallback, null);
                }
            }
        }


        public virtual void SetRecipeRow(uint recipeId) {
            this.m_recipeRow = recipeId;

            // The row comes back untyped, and PSConverter.ToBoolean treats a missing row as false.
            // Its fields are read through cached dynamic member lookups.
            object currentRecipeRow = RxCraftingManager.GetRowDataForRecipe((int)this.m_recipeRow);
            if (PSConverter.ToBoolean(currentRecipeRow)) {
                // Each PSGetMember site is created on first use and then shared by every dialog
                // through the static nested class.
                if (DynamicRuntimeSites.Site0 == null) {
                    DynamicRuntimeSites.Site0 = new PSGetMember("deliveryTimeSec");
                }
                // deliveryTimeSec is converted to a localized duration string.
                string time = RxLocalizedDate.ConvertSecondsToString(((PSGetMember)DynamicRuntimeSites.Site0).GetMemberToInt(currentRecipeRow), 102, false);
                if (this.m_confirmButton != null) {
                    if (DynamicRuntimeSites.Site1 == null) {
                        DynamicRuntimeSites.Site1 = new PSGetMember("inputOfferName");
                    }
                    string assetId = ((PSGetMember)DynamicRuntimeSites.Site1).GetMemberImplicitToString(currentRecipeRow);
                    // Looks up the offer in the "_special_forge" aisle by the recipe's
                    // inputOfferName. If no offer is found, the button keeps whatever price it
                    // already shows.
                    RxStore_OfferInfo itemRecord = RxStore.instance.GetOfferByAisleAndItem("_special_forge", assetId, 1, -1);
                    if (itemRecord != null) {
                        this.m_confirmButton.SetPriceValueToOffer(itemRecord, false);
                    }
                }
            }

            // This does not depend on the recipe passed in. It asks for the recipes unlocked by
            // the next upgrade (argument 1u) and shows the quality of the first one's outputItem1.
            // A null or empty list leaves the quality label unchanged.
            _root.Array unlocked_recipes = RxCraftingManager.GetRecipesUnlockedAtNextUpgrade(1u);

            if (unlocked_recipes != null && unlocked_recipes.length > 0u) {
                int newRecipeRow = PSConverter.ToInt(unlocked_recipes[0]);

                currentRecipeRow = RxCraftingManager.GetRowDataForRecipe(newRecipeRow);

                // If the unlocked recipe has no row data, an error is logged and the quality label
                // keeps its previous text.
                if (PSConverter.ToBoolean(!PSConverter.ToBoolean(currentRecipeRow))) {
                    RxLog.Error("Couldn't find valid recipe for forge upgrade", null);
                    return;
                }

                if (DynamicRuntimeSites.Site2 == null) {
                    DynamicRuntimeSites.Site2 = new PSGetMember("outputItem1");
                }
                string quality = RxInventoryUtils.GetQualityForItem(((PSGetMember)DynamicRuntimeSites.Site2).GetMemberToString(currentRecipeRow), true);

                if (this.m_qualityLabel != null) {
                    if (DynamicRuntimeSites.Site3 == null) {
                        DynamicRuntimeSites.Site3 = new PSGetMember("outputItem1");
                    }
                    // The quality's display label fills the "label_forge_upgrade_quality" text.
                    // The raw quality string from GetQualityForItem then styles the label.
                    this.m_qualityLabel.SetLocaleId("label_forge_upgrade_quality", Array_fn.Array(new string [] {
                        RxInventoryUtils.GetLabelForItemQuality(((PSGetMember)DynamicRuntimeSites.Site3).GetMemberToString(currentRecipeRow))
                    }), false);

                    this.m_qualityLabel.StyleForItemQuality(quality);
                }
            }
        }


        public virtual uint GetRecipeRow() {
            return this.m_recipeRow;
        }


        /// <summary>
        /// Safe to call before or after the skin loads, since OnChildrenCreated covers the earlier
        /// case when a recipe is set.
        /// </summary>
        public virtual void SetConfirmCallback(Delegate callback) {
            this.m_confirmCallback = callback;

            if (this.m_confirmButton != null) {
                this.m_confirmButton.SetCallback(this.m_confirmCallback, null);
            }
        }


        /// <summary>
        /// With true, the confirm button is hidden, the close button is disabled and the indicator
        /// starts. With false, each of these is reversed. Any part not yet created is skipped.
        /// </summary>
        public virtual void ToggleBusyState(bool value) {
            if (m_closeButton != null) {
                m_closeButton.enabled = !value;
            }

            if (this.m_confirmButton != null) {
                this.m_confirmButton.visible = !value;
            }

            if (this.m_busyIndicator != null) {
                if (value) {
                    this.m_busyIndicator.Start();
                }
                else {
                    this.m_busyIndicator.Stop();
                }
            }
        }
        /// <summary>
        /// Lazily created dynamic member getters, static so that every instance reuses them.
        /// </summary>
        private static class DynamicRuntimeSites {
            public static PSGetMember Site0;
            public static PSGetMember Site1;
            public static PSGetMember Site2;
            public static PSGetMember Site3;
        }
    }
}
