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
using game.actor;
using game.store;
using game.ui.data;
using game.ui3d.controls;
using game.ui3d.core;
using game.ui3d.events;
using game.messages.inAppPurchasing;
using Array = _root.Array;

namespace game.ui3d.dialogs
{
    public partial class RxInAppPurchaseDialog : RxPanel
    {
        // notable subcomponents
        private RxTextLabel m_titleLabel;
        /// <summary>
        /// Both currency displays are bound to the local hero in OnChildrenCreated and again in
        /// OnAddedToStage; the gem display is disabled and ignores mouse input.
        /// </summary>
        private RxCurrencyDisplay m_gemCurrencyDisplay;
        private RxCurrencyDisplay m_goldCurrencyDisplay;
        private RxDataGrid m_offerGrid;
        private RxBitmap m_dealDetailsSeparator;
        private RxTextLabel m_dealDetailsLabel;
        private RxTextLabel m_noContentLabel;

        // data
        private Vector<RxInAppPurchasingOffer> m_offers;

        // alerts
        static RxAlert s_waitPopup = null;

        // temporary storage for in-progress purchase
        private RxInAppPurchasingOffer m_currentOffer;

        // sale-related variables
        private bool m_saleExpires = false;

        // sale name label update data
        private Timer m_saleInfoTimer = null;

        /// <summary>
        /// The store's purchase dialog, from the "paywall" layout; the offer list starts empty.
        /// </summary>
        public RxInAppPurchaseDialog() : base("paywall")
        {
            // The offer list is created once and reused; each catalog load empties and refills it
            // in place.
            m_offers = new Vector<RxInAppPurchasingOffer>();
        }

        #region overrides

        /// <summary>
        /// Unrecognized part names go to the base class, so parts shared with other panels are
        /// still wired.
        /// </summary>
        protected override void OnSkinPartAdded(string name, RxUI3DElement element)
        {
            switch (name)
            {
                case "titleLabel":
                    m_titleLabel = element as RxTextLabel;
                    m_titleLabel.SetLocaleId("iap_dialog_title");
                    break;
                case "closeButton":
                    m_closeButton = element as RxButton;
                    // The close button calls Hide directly, which also reports the paywall as
                    // closed.
                    m_closeButton.SetCallback(new Action<bool>(Hide));
                    break;
                case "gemCurrencyDisplay":
                    m_gemCurrencyDisplay = element as RxCurrencyDisplay;
                    m_gemCurrencyDisplay.enabled = false;
                    m_gemCurrencyDisplay.SetCurrencyItemName("platinum");
                    m_gemCurrencyDisplay.mouseEnabled = false;
                    break;
                case "goldCurrencyDisplay":
                    m_goldCurrencyDisplay = element as RxCurrencyDisplay;
                    m_goldCurrencyDisplay.SetCurrencyItemName("gold");
                    break;
                case "offerGrid":
                    m_offerGrid = element as RxDataGrid;
                    // The fifth argument registers the listener with a weak reference, so this
                    // listener alone does not keep the dialog alive.
                    m_offerGrid.addEventListener("childClicked", new Action<RxDataGridEvent>(OnOfferClicked), false, 0, true);
                    break;
                case "dealDetailsSeparator":
                    m_dealDetailsSeparator = element as RxBitmap;
                    m_dealDetailsSeparator.visible = false;
                    break;
                case "dealDetailsLabel":
                    m_dealDetailsLabel = element as RxTextLabel;
                    m_dealDetailsLabel.useHTMLText = true;
                    m_dealDetailsLabel.visible = false;
                    break;
                case "noContentLabel":
                    m_noContentLabel = element as RxTextLabel;
                    // A store type of "samsung" picks one message id; any other value, including
                    // an absent one, picks the Android message.
                    string noContentString = RxLaunchParameters.GetString("android_store_type") == "samsung" ?
                        "paywall_no_content_label" : "paywall_no_content_label_android";
                    m_noContentLabel.SetLocaleId(noContentString);
                    m_noContentLabel.visible = false;
                    break;
                default:
                    base.OnSkinPartAdded(name, element);
                    break;
            }
        }

        /// <summary>
        /// Refresh needs both the layout and a stage. This path covers the layout finishing while
        /// already on stage, and OnAddedToStage covers the opposite order.
        /// </summary>
        protected override void OnChildrenCreated(bool success)
        {
            base.OnChildrenCreated(success);

            if (stage != null)
            {
                Refresh();
            }

            RxHeroLocal hero = RxHeroLocal.FindPlayer();

            if (m_goldCurrencyDisplay != null)
            {
                m_goldCurrencyDisplay.SetHero(hero);
            }

            if (m_gemCurrencyDisplay != null)
            {
                m_gemCurrencyDisplay.SetHero(hero);
            }

            InvalidateBounds();
        }

        #endregion

        #region overrides: RxDialog

        protected override void OnAddedToStage()
        {
            base.OnAddedToStage();

            if (m_childrenCreated)
            {
                Refresh();
            }

            RxHeroLocal hero = RxHeroLocal.FindPlayer();

            if (m_goldCurrencyDisplay != null)
            {
                m_goldCurrencyDisplay.SetHero(hero);
            }

            if (m_gemCurrencyDisplay != null)
            {
                m_gemCurrencyDisplay.SetHero(hero);
            }

            InvalidateBounds();
        }

        /// <summary>
        /// Stops the countdown and closes the shared wait popup, so neither outlives the dialog's
        /// time on stage.
        /// </summary>
        protected override void OnRemovedFromStage()
        {
            if (m_saleInfoTimer != null)
            {
                m_saleInfoTimer.stop();
                m_saleInfoTimer = null;
            }

            HideWaitPopup();

            base.OnRemovedFromStage();
        }

        /// <summary>
        /// The wait popup gets a hard close button that hides this dialog, and it stays up until
        /// RefreshLayout closes it after the catalog arrives.
        /// </summary>
        private void Refresh()
        {
            m_saleExpires = false;

            ShowWaitPopup("iap_wait_message", "iap_refresh_wait_title", true, this);
            RxInAppPurchasing.instance.LoadCatalog(OnCatalogLoaded);
        }

        private void OnCatalogLoaded(Vector<RxInAppPurchasingOffer> offers)
        {
            // Setting length to 0 empties the list in place. A null result leaves it empty, which
            // RefreshLayout shows as the no-content label.
            m_offers.length = 0;
            if (offers != null)
            {
                foreach (RxInAppPurchasingOffer offer in offers)
                {
                    m_offers.push(offer);
                }
            }

            // Sorted cheapest first. For example, prices 4.99, 0.99 and 9.99 become 0.99, 4.99,
            // 9.99, so index 0 below is the cheapest offer.
            m_offers.sort(new Func<object, object, int>(CompareOffers));

            if (m_childrenCreated)
            {
                RefreshLayout();
            }
        }

        private void RefreshLayout()
        {
            if (m_childrenCreated)
            {
                // The first call wraps m_offers in a new data provider. Later calls point the
                // existing provider at the list again and redraw the cells.
                RxArrayCollection dataProvider = m_offerGrid.GetDataProvider() as RxArrayCollection;
                if (dataProvider == null)
                {
                    dataProvider = new RxArrayCollection(m_offers);
                    m_offerGrid.SetDataProvider(dataProvider);
                }
                else
                {
                    dataProvider.SetSource(m_offers);
                    m_offerGrid.RefreshCells();
                }

                if (m_offers.length > 0)
                {
                    // determine sale status
                    double now = RxDate.Now();
                    // Only the cheapest offer decides whether a sale is running: its expiration,
                    // in milliseconds, must lie after the current time.
                    if (m_offers[0].expirationTime_ms > now)
                    {
                        m_saleExpires = true;
                    }
                }
                else
                {
                    // no offers found
                    m_noContentLabel.visible = true;
                }

                HideWaitPopup();

                // start sale time label update timer if necessary
                if (m_saleExpires)
                {
                    // An interval of 1000 ms with a repeat count of 0 makes the timer fire every
                    // second until it is stopped.
                    m_saleInfoTimer = new Timer(1000, 0);
                    m_saleInfoTimer.addEventListener("TIMER", new Action<TimerEvent>(SaleInfoTimerTick));
                    m_saleInfoTimer.start();

                }
                else if (m_saleInfoTimer != null)
                {
                    m_saleInfoTimer.stop();
                    m_saleInfoTimer = null;
                }
            }

            InvalidateBounds();
        }

        /// <summary>
        /// Orders offers by ascending price. Equal prices return 0, so their relative order is left
        /// to the sort.
        /// </summary>
        private int CompareOffers(object obj1, object obj2)
        {
            RxInAppPurchasingOffer offer1 = obj1 as RxInAppPurchasingOffer;
            RxInAppPurchasingOffer offer2 = obj2 as RxInAppPurchasingOffer;

            if (offer1.price > offer2.price)
            {
                return 1;
            }
            else if (offer1.price < offer2.price)
            {
                return -1;
            }

            return 0;
        }

        /// <summary>
        /// While a sale runs, each tick rewrites the remaining-time label from the cheapest offer's
        /// expiration. If that time has passed, or the list is empty so the expiration stays -1,
        /// the label hides, the timer stops and the catalog reloads. Without a sale, the label
        /// simply hides and the timer stops.
        /// </summary>
        public virtual void SaleInfoTimerTick(TimerEvent @event)
        {
            if (m_saleExpires)
            {
                double now = RxDate.Now();
                double expirationTime = -1;

                if (m_offers.length > 0)
                {
                    expirationTime = m_offers[0].expirationTime_ms;
                }

                if (expirationTime > now)
                {
                    // determine time left
                    m_dealDetailsLabel.SetLocaleId("iap_sale_time_remaining", new Array(RxLocalizedDate.GetDateString(expirationTime, now, 103, false)));
                    m_dealDetailsLabel.visible = true;
                    m_dealDetailsSeparator.visible = true;
                }
                else
                {
                    // sale has ended
                    m_dealDetailsLabel.visible = false;
                    m_dealDetailsSeparator.visible = false;
                    m_saleInfoTimer.stop();
                    m_saleInfoTimer = null;

                    Refresh();
                }
            }
            else
            {
                m_dealDetailsLabel.visible = false;
                m_dealDetailsSeparator.visible = false;
                m_saleInfoTimer.stop();
                m_saleInfoTimer = null;
            }
        }

        public override void Show(bool animate = true, int targetLayer = -1, bool checkForEnvironmentClicks = false, int childIndex = -1)
        {
            // always shows without animation or environment click checks
            base.Show(false, targetLayer, false, childIndex);
        }

        /// <summary>
        /// Every hide, including the close button and the wait popup's hard close, reports the
        /// paywall as closed to RxPaywall.
        /// </summary>
        public override void Hide(bool animate = true)
        {
            base.Hide(false);

            RxPaywall.PaywallClosed(true);
        }

        private void OnOfferClicked(RxDataGridEvent @event)
        {
            // The clicked cell's offer is kept because the purchase callback receives only a
            // status, and the success path needs the offer id.
            m_currentOffer = @event.child.GetData() as RxInAppPurchasingOffer;

            if (m_currentOffer != null)
            {
                // The wait title comes from a launch parameter, and is replaced by the
                // Samsung-specific title when the store type is samsung.
                string titleId = RxLaunchParameters.GetString("iapWaitTitleId");
                if (RxLaunchParameters.GetString("android_store_type") == "samsung")
                {
                    titleId = "iap_wait_title_samsung";
                }

                ShowWaitPopup("iap_wait_message", titleId, false);
                RxInAppPurchasing.instance.Buy(m_currentOffer.offerId, OnBuyOfferComplete);
            }
        }

        /// <summary>
        /// On success the dialog hides before the completion popup is shown. Every status,
        /// including unlisted ones, ends by closing the shared wait popup.
        /// </summary>
        private void OnBuyOfferComplete(uint status)
        {
            switch (status)
            {
                case RxInAppPurchasing.kBuyResult_Success:
                    {
                        Hide(false);
                        ShowCompletePopup(m_currentOffer.offerId);
                    }
                    break;
                case RxInAppPurchasing.kBuyResult_Canceled:
                    {
                        RxInAppPurchasing.Log("In App Purchase Canceled");
                    }
                    break;
                case RxInAppPurchasing.kBuyResult_Failure:
                    {
                        ShowErrorPopup("iap_error_message");
                        RxInAppPurchasing.Log("In App Purchase Failed");
                    }
                    break;
                case RxInAppPurchasing.kBuyResult_Unavailable:
                    {
                        ShowErrorPopup("iap_disabled_message");
                        RxInAppPurchasing.Log("In App Purchases Disabled");
                    }
                    break;
                case RxInAppPurchasing.kBuyResult_NoSuchOffer:
                    {
                        ShowErrorPopup("iap_error_message");
                        RxInAppPurchasing.Log("In App Purchase Failed - No Such Offer");
                    }
                    break;
            }

            HideWaitPopup();
        }

        #endregion

        #region static methods

        /// <summary>
        /// If the single static alert already exists it is reused, so a second call retitles the
        /// popup already on screen. The hard close callback is attached only when a close button is
        /// requested and a dialog is supplied; the purchase wait passes neither.
        /// </summary>
        public static void ShowWaitPopup(string msgId, string titleId = null, bool showHardCloseButton = false, RxInAppPurchaseDialog iapDlg = null)
        {
            if (s_waitPopup == null)
                s_waitPopup = new RxAlert(-1);

            s_waitPopup.SetTitleId(titleId);
            s_waitPopup.SetMessageId(msgId);
            s_waitPopup.ToggleBusyIndicator(true);
            s_waitPopup.ConfigureButtonVisiblity(false, false, false, showHardCloseButton);
            s_waitPopup.ShowModal();
            s_waitPopup.SetAutoCloseOnButtonClick(true);

            if (showHardCloseButton && iapDlg != null)
            {
                s_waitPopup.SetButtonClickCallback((RxAlert alert, int buttonIndex) => {
                    iapDlg.Hide();
                });
            }
        }

        /// <summary>
        /// Clearing the field makes the next ShowWaitPopup build a fresh alert.
        /// </summary>
        private static void HideWaitPopup()
        {
            if (s_waitPopup != null)
            {
                s_waitPopup.Hide(false);
                s_waitPopup = null;
            }
        }

        /// <summary>
        /// Creates a new confirm alert on each call, with an OK label and fixed title and message
        /// ids.
        /// </summary>
        public static void ShowCashBundleCompletePopup(RxCashBundle bundle)
        {
            RxCashBundleConfirmAlert alert = new RxCashBundleConfirmAlert(bundle);
            alert.SetAutoCloseOnButtonClick(true);
            alert.SetAcceptButtonLabel("LABEL_OK");
            alert.ConfigureButtonVisiblity(false, false, false, true, 0);
            alert.SetTitleId("iap_complete_title");
            alert.SetMessageId("iap_cashbundle_purchase_confirm");
            alert.ShowModal(false, false);
        }

        /// <summary>
        /// Builds the count and currency text for the success message. For a known offer,
        /// "500_platinum" gives count 500 and the platinum plural label. Any other currency leaves
        /// the currency text empty, and a gameItem that does not split into two pieces also leaves
        /// the count at 0.
        /// </summary>
        public static void ShowCompletePopup(string offerId)
        {
            RxInAppPurchasingOffer offer = RxInAppPurchasing.instance.GetOffer(offerId);
            RxAlert alert = new RxAlert(-1);
            int count = 0;
            string currencyString = string.Empty;

            if (offer != null)
            {
                Array split = offer.gameItem.split("_");
                if (split.length == 2)
                {
                    count = PSConverter.ToInt(split[0]);
                    string currency = split[1];
                    if (currency == "platinum")
                        currencyString = "LABEL_CURRENCY_PLATINUM_PLURAL_CAMEL"; // "Platinum"
                }
            }
            else
            {
                // determine what got purchased based on the receipt
                Array split = offerId.split("_");
                string receiptItem;
                // For an unknown offer the id is parsed instead. With one piece, the first eight
                // characters are dropped; otherwise the last underscore-separated piece is used.
                // The regex then removes every "s", digits, "p" run. For example, "pack_s2p300"
                // takes "s2p300", strips "s2p" and yields 300.
                if (split.length == 0)
                    receiptItem = "0";
                else if (split.length == 1)
                    receiptItem = offerId.substring(8, int.MaxValue);
                else
                    receiptItem = split[split.length - 1];
                
                RegExp regex = new RegExp("s\\d*p", "g");
                receiptItem = receiptItem.replace(regex, "");
                
                count = PSConverter.ToInt(receiptItem);
            }
                
            alert.SetAutoCloseOnButtonClick(true);
            alert.SetAcceptButtonLabel("LABEL_OK");
            alert.ConfigureButtonVisiblity(true, false, false, false, 0);
            alert.SetTitleId("iap_complete_title");
            // The count and the currency label id fill the message; on the parsed-id path the
            // currency argument stays empty.
            alert.SetMessageId("iap_complete_message", new Array(count, currencyString));
            alert.ShowModal(false, true);
        }

        /// <summary>
        /// Builds a new alert on each call; callers that pass no message id get the generic
        /// purchase error text.
        /// </summary>
        public static void ShowErrorPopup(string msgId = "iap_error_message")
        {
            RxAlert alert = new RxAlert(-1);
            alert.SetTitleId("label_error_purchase_failed");
            alert.SetMessageId(msgId);
            alert.SetAcceptButtonLabel("LABEL_OK");
            alert.ConfigureButtonVisiblity(true, false, false, false, 0);
            alert.SetAutoCloseOnButtonClick(true);
            alert.Show(false, 11, true);
        }

        #endregion
    }
}
