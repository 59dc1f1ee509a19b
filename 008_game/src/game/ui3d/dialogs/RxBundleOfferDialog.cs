/*
 * Shows a store offer for a bundle of items. It keeps the skin parts it is given by name and fills
 * them from the offer's first currency entry when SetOffer runs after the children exist. Price,
 * original price and savings each have a default label and a gold label; when the currency code is
 * 0, the gold labels and gold currency icons are shown instead of the default ones. The offer's
 * items go into a grid, and a listener configures each slot the grid adds; that listener is
 * removed when the dialog leaves the stage. App badge buttons open an app store and, if CSV data
 * has been set, report a panel-shown message before the dialog hides.
 */
using game.messages.persist;
#pragma warning disable 109
using PlayScript.DynamicRuntime;
using game.ui3d.controls;
using game.ui3d.core;
using game.ui3d.events;

namespace game.ui3d.dialogs {
    public class RxBundleOfferDialog : RxItemOfferDialog {
        /// <summary>
        /// Sets the base dialog's auto-equip flag to false for this dialog; the skin file and
        /// symbol names are passed to the base unchanged.
        /// </summary>
        public RxBundleOfferDialog(string xflFileName = "bundle_offer", string xflSymbolName = null) : base(xflFileName, xflSymbolName) { 
            m_autoEquipItem = false;
        }
        
        protected RxDataGrid               m_itemGrid;
        protected RxBitmap                 m_logo;
        protected RxUI3DElement            m_priceContainer;
        protected RxTextLabel              m_bundleIncludeLabel;
        private RxButton                   m_appBadge;
        private RxButton                   m_appBadge2;
        /// <summary>
        /// Read only in OnAppBadgeClicked through its id and repeatNum members; while it is null, a
        /// badge click sends no panel-shown message.
        /// </summary>
        protected dynamic                  m_csvData;

        public override string name {
            set {
                base.name = value;
                // The rotation is applied only if the price label already exists when the name is
                // set; setting the name before that skin part is added leaves the label unrotated.
                if (m_priceLabel != null && value == "crossPromo") {
                    m_priceLabel.rotation = -19.7;
                }
            }
        }

        /// <summary>
        /// The offer and aisle are always stored, but the labels are filled only once the children
        /// exist; before that, this call only records the values. An offer that is null or has no
        /// currencies hides the dialog and logs an error.
        /// </summary>
        override public void SetOffer(game.messages.store.RxStore_OfferInfo offer, string aisleName) {
            m_offer = offer;
            m_offerAisleName = aisleName;

            if (m_childrenCreated) {
                if (m_offer != null && m_offer.currencies != null && m_offer.currencies.length > 0) {
                    game.messages.store.RxStore_CurrencyInfo currencyInfo = m_offer.currencies[0];
                    // Rounds the discount up to a whole percent: a price of 75 against an original
                    // price of 100 gives ceil((1 - 0.75) * 100) = 25, and a price of 0 gives 100.
                    int discountPercentage = PSConverter.ToInt(_root.Math.ceil((1 - (double) currencyInfo.price / (double) currencyInfo.originalPrice) * 100));

                    if (currencyInfo.price == 0) {
                        // A free offer gets its own decline message id in place of the one set
                        // elsewhere.
                        m_declineMessageTextId = "dialog_message_decline_free_special_offer";
                    }

                    if (m_descriptionLabel != null) {
                        SetText(m_descriptionLabel, "dialog_message_bundle_item_offer", true, _root.Array_fn.Array((object) new int[]{discountPercentage}));
                    }

                    if (m_logo != null) {
                        m_logo.url = m_offer.offerImageUrl;
                    }

                    // The offer's display id is used two ways: its localized string is inserted
                    // into the "includes" text, and the id itself is passed to SetText for the
                    // title.
                    string bundleString = game.localization.RxLocalizationManager.GetStringByName(m_offer.offerDisplayId, null);

                    if (m_titleLabel != null) {
                        SetText(m_titleLabel, m_offer.offerDisplayId, false);
                    }

                    if (m_bundleIncludeLabel != null) {
                        SetText(m_bundleIncludeLabel, "dialog_message_bundle_includes", false, _root.Array_fn.Array((object) new string[]{bundleString}));
                    }

                    if (m_originalPriceLabel != null) {
                        m_originalPriceLabel.SetLabelToFormattedInt((int) currencyInfo.originalPrice, false, -1);
                    }

                    if (m_priceLabel != null) {
                        // The shown price comes from the purchase manager for the current player,
                        // while the savings below use the raw currency price, so the two can
                        // differ; with 100 and 75 the savings read 25 and 25%.
                        m_priceLabel.SetLabelToFormattedInt((int) game.ui3d.store.RxPurchaseManager3D.GetPriceForPlayer(m_offer, currencyInfo), true, -1);
                    }

                    if (m_savingsLabel != null) {
                        this.m_savingsLabel.SetLocaleId("label_savings_label", _root.Array_fn.Array((object) new double[]{(double) currencyInfo.originalPrice - (double) currencyInfo.price, discountPercentage}), false);
                    }

                    if (m_originalPriceLabelGold != null) {
                        m_originalPriceLabelGold.SetLabelToFormattedInt((int) currencyInfo.originalPrice, false, -1);
                    }

                    if (m_priceLabelGold != null) {
                        m_priceLabelGold.SetLabelToFormattedInt((int) game.ui3d.store.RxPurchaseManager3D.GetPriceForPlayer(m_offer, currencyInfo), true, -1);
                    }

                    if (m_savingsLabelGold != null) {
                        m_savingsLabelGold.SetLocaleId("label_savings_label", _root.Array_fn.Array((object) new double[]{(double) currencyInfo.originalPrice - (double) currencyInfo.price, discountPercentage}), false);
                    }

                    // An offer with no items leaves the grid's existing data provider in place.
                    if (m_offer.items != null && m_offer.items.length > 0 && m_itemGrid != null) {
                        m_itemGrid.SetDataProvider(new game.ui.data.RxArrayCollection(m_offer.items), null, null);
                    }

                    if (currencyInfo.currency == 0) {
                        // Unlike the guarded steps above, these lines assume the price, original
                        // price and savings icons and both label sets were all added by the skin.
                        m_priceIcon.url = m_originalPriceIcon.url = m_savingsIcon.url = 
                            game.scene.RxItemPackageAsset.GetCurrencyImageUrl("gold", 1, false);
                        m_originalPriceLabelGold.visible = m_priceLabelGold.visible = m_savingsLabelGold.visible = true;
                        m_originalPriceLabel.visible = m_priceLabel.visible = m_savingsLabel.visible = false;
                    }

                    this.SetTelemetryId("bundleDialog-" + m_offer.telemetryId);

                } else {
                    // Hides the dialog before logging, so a bad offer is never left on screen half
                    // filled.
                    Hide(false);
                    engine.core.RxLog.Error("null offer sent to RxBundleOfferDialog.", null);
                }
            }
        }

        protected override void OnSkinPartAdded(string name, game.ui3d.core.RxUI3DElement element) {
            // Each skin part name is matched here first; any name not handled falls through to the
            // base class, which sets the shared fields such as the buy button.
            if (name == "itemGrid") {
                m_itemGrid = element as RxDataGrid;
                m_itemGrid.SetClippingEnabled(false);
                // Every slot the grid creates passes through OnEquipmentSlotAddedToGrid, which
                // sets its flags and tooltip placement.
                m_itemGrid.addEventListener("childAdded", new System.Action<RxDataGridEvent>(OnEquipmentSlotAddedToGrid), false, 0, true);

            } else if (name == "logo") {
                m_logo = element as RxBitmap;

            } else if (name == "priceContainer") {
                m_priceContainer = element;

            } else if (name == "bundleIncludeLabel") {
                m_bundleIncludeLabel = element as game.ui3d.controls.RxTextLabel;

            } else if (name == "completeLabel") {
                m_completeLabel = element as game.ui3d.controls.RxTextLabel;
                m_completeLabel.visible = false;
                m_completeLabel.SetLocaleId("label_bundle_purchase_complete", null, false);

            } else if (name == "downloadButton") {
                element.visible = false; // hide button when we don't have a click URL

            } else if (name == "remindButton") {
                (element as RxButton).SetLocaleId("label_remind_me_later", null);
                (element as RxButton).SetCallback(new System.Action<bool>(Hide), null);
            } else if (name == "appBadge") {
                // The launch parameter chooses which badge part becomes m_appBadge: "appBadge"
                // when appBadge2Enabled is false and "appBadge1" when it is true. The unused part
                // is hidden, so only one Apple badge is active.
                if (engine.core.RxLaunchParameters.GetBoolean("appBadge2Enabled")==false) {
                    m_appBadge = element as RxButton;
                    m_appBadge.SetBackgroundImageUrl(game.localization.RxLocalizationManager.GetAppBadgeImageUrl(), false);
                    m_appBadge.SetCallback(new System.Action<string>(OnAppBadgeClicked), _root.Array_fn.Array((object) new string[]{"apple_ios"}));
                } else {
                    element.visible = false;
                }
            } else if (name == "appBadge1") {
                if (engine.core.RxLaunchParameters.GetBoolean("appBadge2Enabled")==true) {
                    m_appBadge = element as RxButton;
                    m_appBadge.SetBackgroundImageUrl(game.localization.RxLocalizationManager.GetAppBadgeImageUrl(), false);
                    m_appBadge.SetCallback(new System.Action<string>(OnAppBadgeClicked), _root.Array_fn.Array((object) new string[]{"apple_ios"}));
                }
                else {
                    element.visible = false;
                }
            } else if (name == "appBadge2") {
                m_appBadge2 = element as RxButton;
                m_appBadge2.SetBackgroundImageUrl(game.localization.RxLocalizationManager.GetAppBadge2ImageUrl(), false);
                m_appBadge2.SetCallback(new System.Action<string>(OnAppBadgeClicked), _root.Array_fn.Array((object) new string[]{"google_android"}));
                // The Android badge is always wired up, but it is visible only when
                // appBadge2Enabled is true.
                m_appBadge2.visible = engine.core.RxLaunchParameters.GetBoolean("appBadge2Enabled");

            } else if (name == "step1Label") {
                (element as game.ui3d.controls.RxTextLabel).SetLocaleId("cross_promo_step_1", null, false);

            } else if (name == "step2Label") {
                (element as game.ui3d.controls.RxTextLabel).SetLocaleId("cross_promo_step_2", null, false);

            } else if (name == "step3Label") {
                (element as game.ui3d.controls.RxTextLabel).SetLocaleId("cross_promo_step_3", null, false);

            } else if (name == "gemValueLabel") {
                (element as game.ui3d.controls.RxTextLabel).SetLocaleId("label_gem_value", null, false);
                (element as RxTextLabel).rotation = -19.7;

            } else if (name == "ipadBundleIncludeLabel") {
                (element as game.ui3d.controls.RxTextLabel).SetLocaleId("ipad_bundle_include_label", null, false);
            } else if (name == "originalPriceLabelGold") {
                m_originalPriceLabelGold = element as RxTextLabel;
                // The gold original price is drawn with a red (0xFF0000) strikethrough. All three
                // gold labels start hidden and are shown only by SetOffer when the currency code
                // is 0.
                m_originalPriceLabelGold.ToggleStrikethrough(true, 0xFF0000);
                m_originalPriceLabelGold.visible = false;
            } else if (name == "priceLabelGold") {
                m_priceLabelGold = element as RxTextLabel;
                m_priceLabelGold.visible = false;
            } else if (name == "savingsLabelGold") {
                m_savingsLabelGold = element as RxTextLabel;
                m_savingsLabelGold.visible = false;
            } else {
                base.OnSkinPartAdded(name, element);

                // Relabelled after the base call, because the base class is what assigns
                // m_buyButton.
                if (name == "buyButton") {
                    m_buyButton.SetLocaleId("dialog_bundleoffer_buynow", null);
                }
            }
        }       
        
        /// <summary>
        /// Opens the store for the platform id bound to the clicked badge, reports the panel as
        /// shown when CSV data exists, and then hides the dialog with true. Convert.ToUInt32 throws
        /// if repeatNum is negative or not numeric.
        /// </summary>
        private void OnAppBadgeClicked(string appStoreId) {
            game.core.RxAppStoreUtils.OpenAppStore(appStoreId, null);
            if (m_csvData != null) {
                RxPersist_PanelShown msg = new RxPersist_PanelShown();
                msg.id = System.Convert.ToString(m_csvData.id);
                msg.count = System.Convert.ToUInt32(m_csvData.repeatNum);
                game.network.RxTransactionServer.instance.SendMessage(msg);
            }
            Hide(true);
        }

        protected override void OnRemovedFromStage() {
            base.OnRemovedFromStage();

            if (m_logo != null) {
                // Clears the logo image URL when the dialog leaves the stage.
                m_logo.SetUrl(null, false);
            }

            if (m_itemGrid != null) {
                // After this, slots added to the grid are no longer configured unless the grid
                // part is added again.
                m_itemGrid.removeEventListener("childAdded", new System.Action<RxDataGridEvent>(OnEquipmentSlotAddedToGrid), false);
            }
        }

        protected override void OnItemPurchased() {
            base.OnItemPurchased();

            if (m_priceContainer != null) {
                // Once the bundle is bought, the whole price block is hidden.
                m_priceContainer.visible = false;
            }
        }

        protected virtual void OnEquipmentSlotAddedToGrid(RxDataGridEvent @event) {
            RxEquipmentSlot slot = @event.child as RxEquipmentSlot;
            // Subclasses can override this to configure slots differently; here every slot gets
            // the same fixed flags and a tooltip above it.
            slot.ConfigureFlags(49964);
            slot.SetTooltipPlacement("top");
        }
        
        public virtual void SetCSVData(object data) {
            // Stored as is; nothing is read from it until an app badge is clicked.
            m_csvData = data;
        }
        
    }
}
