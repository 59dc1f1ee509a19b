/*
 * Connects the shared in-app purchasing layer to the Google Play store wrapper on Android. Catalog
 * loading sends the offer ids to the store and rebuilds each matching offer with the store's price
 * and currency. A completed store purchase is reported to the transaction server and parked in
 * m_pending under its order id. When the server's transaction reply arrives, OnTransaction takes
 * the purchase back out and consumes it, passing on whether the server accepted it. Update pumps
 * the store each frame and starts one purchase check per Initialize, once the store is idle and
 * the server is logged in.
 */
using System;
using PlayScript;
using ANE;
using game.network;
using engine.core;

namespace engine.android
{
    public class RxInAppPurchasing_Android : engine.mobile.RxInAppPurchasing
    {
		/// <summary>
		/// Holds purchases that were sent to the server and await its reply, keyed by order id. An
		/// entry is removed when the reply for it arrives.
		/// </summary>
		private object m_pending;
        /// <summary>
        /// Set once CheckPurchases has been started. Initialize clears it, so the check runs again
        /// after each Initialize.
        /// </summary>
        private bool m_checked;
		
        public RxInAppPurchasing_Android() {
            m_pending = _root.Object_fn.Object();
            
            // Each purchase the store reports as fulfilled is routed to OnPurchaseRequestComplete.
            RxGooglePlayStore.instance.SetFulfillCallback(new Action<RxGooglePlayStore_Purchase>(OnPurchaseRequestComplete));
		}
		
		public override void Initialize()
        {
            base.Initialize();
            
            m_checked = false;
		}
		
		public override void Update()
        {
            base.Update();
            RxGooglePlayStore.instance.Update();
            
            // The check waits until the store is not busy and the transaction server is logged in,
            // because the purchases it finds are reported to that server. m_checked limits it to
            // one call.
            if (!m_checked && !RxGooglePlayStore.instance.IsBusy() && game.network.RxTransactionServer.instance.IsLoggedIn()) {
                m_checked = true;
                RxGooglePlayStore.instance.CheckPurchases();
            }
        }
        
        protected override void DoBuy(string offerId, Delegate callback)
        {
            RxGooglePlayStore.instance.Buy(offerId, callback);
        }
        
        /// <summary>
        /// The Context carries the callback and the original offers through the store call, so
        /// _OnCatalogLoaded can match the returned products back to the paywall data.
        /// </summary>
        protected override void DoLoadCatalog(_root.Vector<engine.mobile.RxInAppPurchasingOffer> offers, Delegate callback)
        {
            _root.Array offerIds = new _root.Array();
            foreach (engine.mobile.RxInAppPurchasingOffer offer in offers) {
                offerIds.push(offer.offerId);
            }
            
            Context context = new Context();
            context.callback = callback;
            context.offers = offers;
            RxGooglePlayStore.instance.LoadCatalog(offerIds, new Action<bool, _root.Array, object>(_OnCatalogLoaded), context);
        }

        /// <summary>
        /// Builds the result from the store's products rather than from the requested offers. A
        /// product with no matching offer id is logged and skipped, and an offer the store did not
        /// return is left out. A null items array yields a null list.
        /// </summary>
        private void _OnCatalogLoaded(bool success, _root.Array items, object contextObj)
        {
            Context context = (contextObj as Context);
            
            _root.Vector<engine.mobile.RxInAppPurchasingOffer> offers = null;
            
            if (items != null) {
                offers = new _root.Vector<engine.mobile.RxInAppPurchasingOffer>(0u, false);
                
                foreach (RxGooglePlayStore_Product item in items) {
                    bool isFound = false;
                    
                    foreach (engine.mobile.RxInAppPurchasingOffer offer in context.offers) {
                        if (item.ProductId == offer.offerId) {
                            isFound = true;
                            
                            RxLog.Warning("IAP: new RxInAppPurchasingOffer", _root.Object_fn.Object(new string[] { "id", "currency", "gameItem", "price" }, new object[] { offer.offerId, item.PriceCurrencyCode, offer.gameItem, item.PriceAmount }));
                            // Keeps the paywall's price ratio at the store price. With a paywall
                            // price of 3, an original price of 4 and a store price of 2.25, the
                            // result is 4 / 3 * 2.25 = 3. The discount rate is carried over from
                            // the paywall unchanged.
                            double originalPrice = offer.originalPrice / offer.price * item.PriceAmount;
                            engine.mobile.RxInAppPurchasingOffer newOffer = new engine.mobile.RxInAppPurchasingOffer(offer.offerId, offer.gameItem, item.PriceLocale, item.PriceCurrencyCode, item.PriceAmount, originalPrice, offer.priceInCents, offer.discountRate, offer.expirationTime);
                            // The bundle id is copied from the paywall offer.
                            newOffer.bundleId = offer.bundleId;
                            offers.push(newOffer);
                            // Stops at the first offer with this id, so duplicate offer ids still
                            // yield only one entry per product.
                            break;
                        }
                    }
                    
                    if (!isFound) {
                        RxLog.Warning("offer not found", _root.Object_fn.Object(new string[] { "offerId" }, new object[] { item.ProductId }));
                    }
                }
                RxLog.Info("RxGooglePlayStore: " + items.length + " offers in, " + offers.length + " out", null);
            }
            
            context.callback.DynamicInvoke(offers);
        }
        
        /// <summary>
        /// Registers OnTransaction and OnCashBundle with the transaction server, each under its
        /// message id.
        /// </summary>
        public override void AddTransactionServerListeners()
        {
            game.network.RxTransactionServer.instance.AddListener(65499u, new Action<game.messages.inAppPurchasing.RxInAppPurchasing_Transaction>(OnTransaction));
            game.network.RxTransactionServer.instance.AddListener(21910u, new Action<game.messages.inAppPurchasing.RxInAppPurchasing_CashBundlePurchaseResponse>(OnCashBundle));
        }
        
        public override bool IsDisabled()
        {
            return false;
        }

        /// <summary>
        /// Reports a store-fulfilled purchase to the server with result 0. The purchase is stored
        /// in m_pending before sending, so OnTransaction can find it by order id when the reply
        /// comes back.
        /// </summary>
        private void OnPurchaseRequestComplete(RxGooglePlayStore_Purchase purchase)
        {
            game.messages.inAppPurchasing.RxInAppPurchasing_Transaction msg = new game.messages.inAppPurchasing.RxInAppPurchasing_Transaction();
            msg.result = 0u;
            msg.productId = purchase.ProductId;
            msg.transactionId = purchase.OrderId;
            msg.receipt = purchase.PurchaseData;
            msg.signature = purchase.DataSignature;
            
			((dynamic)m_pending)[msg.transactionId] = purchase;
            game.network.RxTransactionServer.instance.SendMessage(msg);
        }

        /// <summary>
        /// Replies whose transaction id is not pending are ignored. The entry is deleted before
        /// consuming, so a repeated reply does not consume the purchase twice. A result of 0 is
        /// passed as acceptance, and only a successful consume sends the ad-tracking purchase
        /// event.
        /// </summary>
        private void OnTransaction(game.messages.inAppPurchasing.RxInAppPurchasing_Transaction msg)
        {
			if (PlayScript.Dynamic.hasOwnProperty(m_pending, msg.transactionId)) {
				RxGooglePlayStore_Purchase purchase = (((dynamic)m_pending)[msg.transactionId] as RxGooglePlayStore_Purchase);
				PlayScript.Support.Delete(m_pending, msg.transactionId);
				
				if (purchase != null) {
					RxLog.Debug("RxGooglePlayStore: transaction fulfillment for " + msg.productId + " / " + msg.transactionId + " returned " + msg.result, null);
					RxGooglePlayStore.instance.ConsumePurchase(purchase, msg.result == 0u, new Action<bool>((bool success) => {
					    if (success) {
					        SendAdTrackingPurchaseEvent(purchase.ProductId);
					    }
                    }));
				}
			}
		}

        /// <summary>
        /// Pairs a catalog callback with the offers it was requested for.
        /// </summary>
        private class Context : _root.Object
        {
            public Delegate callback;
            public _root.Vector<engine.mobile.RxInAppPurchasingOffer> offers;
        }
	}
}
