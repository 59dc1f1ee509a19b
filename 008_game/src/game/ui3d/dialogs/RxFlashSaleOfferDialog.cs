/*
 * Shows one discounted in-app currency offer and lets the player buy it. Skin parts are captured
 * by name as the layout builds. The offer arrives later through SetIAPOffer or OnOffersLoaded, and
 * UpdateDisplayState fills the labels only once both the children and the offer exist. Until an
 * offer is set, a busy state disables buying, shows the blackout and spinner, and hides the
 * discount visuals; HideWaitSpinner reverses each of these. Buying passes the offer id to the
 * shared purchasing service, and OnPurchaseComplete turns the returned status into closing plus a
 * completion popup, or into an error popup and a log line.
 */
using System;
using _root;
using engine.core;
using engine.mobile;
using PlayScript;
using PlayScript.DynamicRuntime;
using flash.display;
using flash.geom;
using ui;
using engine.network;
using engine.localization;
using flash.utils;
using game.localization;
using flash.events;
using game.ui.core;
using game.ui3d.controls;
using game.ui3d.core;
using game.store;
using game.telemetry;
using game.messages.telemetry;
using Array = _root.Array;

namespace game.ui3d.dialogs
{
	/// <summary>
	/// Button, title and price label fields used here are not declared in this class, so they come
	/// from RxItemOfferDialog; this class adds the gem count, blackout and discount background
	/// parts.
	/// </summary>
	public class RxFlashSaleOfferDialog : RxItemOfferDialog
	{
        // notable subcomponents
        protected RxTextLabel m_gemCountTitle;
        protected RxTextLabel m_gemCountLabel;
        protected RxShape m_blackout;
        protected RxBitmap m_discoutnBg;

        // data and state
        protected string m_offerId;
        /// <summary>
        /// Null until an offer is supplied; it decides whether OnChildrenCreated enters the busy
        /// state, and it gates UpdateDisplayState and BuyButtonClick.
        /// </summary>
        protected RxInAppPurchasingOffer m_iapOffer;

        #region life

        /// <summary>
        /// Defaults to the "unique_offer_dialog" layout file; the symbol name is passed to the base
        /// unchanged.
        /// </summary>
        public RxFlashSaleOfferDialog(string xflFileName = "unique_offer_dialog", string xflSymbolName = null)
            : base(xflFileName, xflSymbolName)
        {
            ;
        }

        #endregion

        #region overrides: RxUI3DElement

        /// <summary>
        /// Called once per named part of the layout. Each known name stores the part and sets its
        /// fixed locale text, callback or flags. Unknown names are ignored and are not forwarded to
        /// the base.
        /// </summary>
        protected override void OnSkinPartAdded(string name, RxUI3DElement element)
        {
            switch (name)
            {
                case "closeButton":
                    m_closeButton = element as RxButton;
                    m_closeButton.SetLocaleId("dialog_flash_sale_close_button_label");
                    m_closeButton.SetCallback(new Action(CloseButtonClick));
                    break;

                case "buyButton":
                    m_buyButton = element as RxButton;
                    m_buyButton.SetLocaleId("dialog_bundleoffer_buynow");
                    m_buyButton.SetCallback(new Action(BuyButtonClick));
                    break;

                case "titleLabel":
                    m_titleLabel = element as RxTextLabel;
                    m_titleLabel.SetLocaleId("dialog_flash_sale_title");
                    break;

                case "descriptionLabel":
                    (element as RxTextLabel).SetLocaleId("dialog_flash_sale_description");
                    break;

                case "gemCountTitle":
                    m_gemCountTitle = element as RxTextLabel;
                    m_gemCountTitle.SetLocaleId("LABEL_CURRENCY_PLATINUM_PLURAL_UPPER");
                    break;
                case "gemCountLabel":
                    m_gemCountLabel = element as RxTextLabel;
                    break;

                case "savingsTitle":
                    m_priceSavingsTitle = element as RxTextLabel;
                    m_priceSavingsTitle.SetLocaleId("LABEL_DICOUNT_OFF_EXCLAMATION");
                    break;
                case "savingsLabel":
                    m_savingsLabel = element as RxTextLabel;
                    break;

                case "origPriceTitle":
                    m_originalPriceTitle = element as RxTextLabel;
                    m_originalPriceTitle.SetLocaleId("LABEL_REGULAR_PRICE");
                    break;
                case "origPriceLabel":
                    m_originalPriceLabel = element as RxTextLabel;
                    // The regular price is drawn struck through, next to the offer price, and
                    // shrinks its font to fit like the offer price label.
                    m_originalPriceLabel.ToggleStrikethrough(true, 0x990000, 2);
                    m_originalPriceLabel.SetSizeFontToFit(true);
                    break;

                case "priceTitle":
                    m_priceTitle = element as RxTextLabel;
                    m_priceTitle.SetLocaleId("LABEL_OFFER_PRICE");
                    break;
                case "priceLabel":
                    m_priceLabel = element as RxTextLabel;
                    m_priceLabel.SetSizeFontToFit(true);
                    break;

                case "blackout":
                    m_blackout = element as RxShape;
                    // Starts hidden; ShowWaitSpinner makes it visible while an offer or a purchase
                    // is pending.
                    m_blackout.visible = false;
                    break;

                case "busyIndicator":
                    m_busyIndicator = element as RxBusyIndicator;
                    break;

                case "discountBg":
                    m_discoutnBg = element as RxBitmap;
                    break;
            }
        }

        /// <summary>
        /// If the offer was set before the layout existed, UpdateDisplayState skipped the labels
        /// then, so a new redraw is requested here. Without an offer the dialog waits in the busy
        /// state.
        /// </summary>
        protected override void OnChildrenCreated(bool success)
        {
            base.OnChildrenCreated(success);

            if (success)
            {
                if (m_iapOffer == null)
                    ShowWaitSpinner();
                else
                {
                    HideWaitSpinner();
                    InvalidateDisplayState();
                }
            }
        }

        #endregion

        #region updating

        /// <summary>
        /// Stores the offer, schedules a redraw and leaves the busy state. This is fine before the
        /// children exist, because every spinner step null-checks its part and OnChildrenCreated
        /// redraws later.
        /// </summary>
        public virtual void SetIAPOffer(RxInAppPurchasingOffer offer)
        {
            m_iapOffer = offer;
            
            InvalidateDisplayState();
            HideWaitSpinner();
        }

        /// <summary>
        /// An empty or null list logs a warning and drops the busy state with no offer shown.
        /// Otherwise only the first offer is used.
        /// </summary>
        private void OnOffersLoaded(Vector<RxInAppPurchasingOffer> offers)
        {
            if (offers == null || offers.length < 1)
            {
                RxLog.Warning("Paywall LoadFlashSale returned invalid list of offers", Object_fn.Object(new string[] { "offers" }, new object[] { offers }));
                HideWaitSpinner();

                return;
            }

            SetIAPOffer(offers[0]);
        }

        protected override void UpdateDisplayState()
        {
            base.UpdateDisplayState();

            // Both conditions are required: the labels need the layout's parts and the values need
            // the offer.
            if (m_childrenCreated && (m_iapOffer != null))
            {
                // gem display
                string gameItem = m_iapOffer.gameItem; // "1000_platinum"
                // gameItem is split on underscores and its first piece is taken as the count. For
                // example, "1000_platinum" gives ["1000","platinum"], and 1000 is formatted with
                // zero decimals.
                Array split = gameItem.split("_");
                string gemCount = PSConverter.ImplicitToString(split[0]);
                if (m_gemCountLabel != null)
                    m_gemCountLabel.text = RxLocalizationManager.FormatNumber(PSConverter.ToNumber(gemCount), 0);

                // price part
                if (m_originalPriceLabel != null)
                    m_originalPriceLabel.text = m_iapOffer.formattedOriginalPrice;

                // price discount label
                if (m_savingsLabel != null)
                    m_savingsLabel.SetLocaleId("label_value_percent", Array_fn.Array(m_iapOffer.discountRate));

                // price label
                if (m_priceLabel != null)
                {
                    // A zero price shows the localized free label instead of a formatted price,
                    // and the buy button below switches to its get-now label for the same case.
                    if (m_iapOffer.price == 0)
                        m_priceLabel.SetLocaleId("label_currency_free", null, false);
                    else
                        m_priceLabel.text = m_iapOffer.formattedPrice;
                }

                // buy button
                if (m_buyButton != null && m_iapOffer.price == 0)
                    m_buyButton.SetLocaleId("dialog_label_getnow");
            }
        }

        #endregion

        #region UI event handlers

        protected virtual void CloseButtonClick()
        {
            OnCloseButtonClicked();
        }

        /// <summary>
        /// Does nothing until an offer is set. The busy state disables the buy button until
        /// OnPurchaseComplete clears it.
        /// </summary>
        protected virtual void BuyButtonClick()
        {
            if (m_iapOffer != null)
            {
                ShowWaitSpinner();
                RxInAppPurchasing.instance.Buy(m_iapOffer.offerId, OnPurchaseComplete);
            }
        }

        /// <summary>
        /// The busy state is cleared first for every status. Success hides the dialog and shows the
        /// completion popup for the same offer id. Failure and no-such-offer show the generic
        /// error, unavailable shows its own message, and cancel only logs, leaving the dialog open.
        /// </summary>
        protected virtual void OnPurchaseComplete(uint status)
        {
            HideWaitSpinner();

            switch (status)
            {
                case RxInAppPurchasing.kBuyResult_Success:
                    {
                        Hide(false);
                        RxInAppPurchaseDialog.ShowCompletePopup(m_iapOffer.offerId);
                    }
                    break;
                case RxInAppPurchasing.kBuyResult_Canceled:
                    {
                        RxInAppPurchasing.Log("In App Purchase Canceled");
                    }
                    break;
                case RxInAppPurchasing.kBuyResult_Failure:
                    {
                        RxInAppPurchaseDialog.ShowErrorPopup();
                        RxInAppPurchasing.Log("In App Purchase Failed");
                    }
                    break;
                case RxInAppPurchasing.kBuyResult_Unavailable:
                    {
                        RxInAppPurchaseDialog.ShowErrorPopup("iap_disabled_message");
                        RxInAppPurchasing.Log("In App Purchase Failed - Unavailable");
                    }
                    break;
                case RxInAppPurchasing.kBuyResult_NoSuchOffer:
                    {
                        RxInAppPurchaseDialog.ShowErrorPopup();
                        RxInAppPurchasing.Log("In App Purchase Failed - No Such Offer");
                    }
                    break;
            }
        }

        /// <summary>
        /// Every part is null-checked, so this can run before the layout has created them. Besides
        /// disabling buying, it hides the discount background and both savings labels.
        /// </summary>
        private void ShowWaitSpinner()
        {
            if (m_buyButton != null)
                m_buyButton.enabled = false;
            if (m_blackout != null)
                m_blackout.visible = true;
            if (m_busyIndicator != null)
            {
                m_busyIndicator.visible = true;
                m_busyIndicator.Start();
            }
            if (m_discoutnBg != null)
                m_discoutnBg.visible = false;
            if (m_savingsLabel != null)
                m_savingsLabel.visible = false;
            if (m_priceSavingsTitle != null)
                m_priceSavingsTitle.visible = false;
        }

        /// <summary>
        /// The exact inverse of ShowWaitSpinner, step for step.
        /// </summary>
        private void HideWaitSpinner()
        {
            if (m_buyButton != null)
                m_buyButton.enabled = true;
            if (m_blackout != null)
                m_blackout.visible = false;
            if (m_busyIndicator != null)
            {
                m_busyIndicator.visible = false;
                m_busyIndicator.Stop();
            }
            if (m_discoutnBg != null)
                m_discoutnBg.visible = true;
            if (m_savingsLabel != null)
                m_savingsLabel.visible = true;
             if (m_priceSavingsTitle != null)
                m_priceSavingsTitle.visible = true;
        }
        #endregion

        #region overrides: RxDialog

        protected override void OnAddedToStage()
        {
            base.OnAddedToStage();

            // Telemetry prefers the current offer's id and falls back to m_offerId. For example,
            // offer id "abc" produces the UI name "flashSale_abc".
            string offerId = m_iapOffer == null ? m_offerId : m_iapOffer.offerId;

            // submit paywallshown event
            RxStore.instance.SendPaywallEventMessage(1, RxInAppPurchasing.instance.IsDisabled());

            // offer shown telemetry
            RxTelemetry_UIInfo uiObject = RxUITelemetry.CreateUITelemetryDataObject2("flashSale_" + offerId);
            RxTelemetry.SendUIShowOfferTelemetryEvent(uiObject);
        }

        protected override void OnRemovedFromStage()
        {
            base.OnRemovedFromStage();
        }

        #endregion
    }
}
