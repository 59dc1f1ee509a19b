/*
 * Holds the in-app purchase catalog and the buy flow, and also provides the logging helpers they
 * use. A store-specific subclass replaces the virtual defaults, and the first instance constructed
 * becomes the shared instance. Offers come from the mobile paywall, from cash bundles or from a
 * flash sale, and all three go through OnPaywallLoaded. That method passes them to DoLoadCatalog
 * and stores the confirmed offers in m_offerCatalog, keyed by offerId. Purchase results come back
 * as transaction-server messages, so Initialize must run before any purchase to register those
 * listeners.
 */
using System;
using playscript.utils;
using flash.events;
using _root;
using game.messages.inAppPurchasing;
using game.store;
using engine.core;
using game.localization;
using flash.utils;

using game.ui3d.dialogs;
using game.network;
using flash.external;
using game.core;
using PlayScript.DynamicRuntime;
namespace engine.mobile {
	public class RxInAppPurchasing: _root.Object {
		/// <summary>
		/// Only the first instance constructed is stored in s_instance; later instances never
		/// replace it, so a subclass must be created first to become the shared instance.
		/// </summary>
		public RxInAppPurchasing() {
			if (s_instance == null) {
				s_instance = this;
			}
			return;
		}
		
		public static RxInAppPurchasing instance {
			get { return s_instance; }
		}
		
		/// <summary>
		/// Builds one block of text per offer for logging; a null catalog gives an empty string.
		/// The expiry is printed from milliseconds, or as "never" when expirationTime is not above
		/// zero.
		/// </summary>
		public static string DumpCatalog(Vector<RxInAppPurchasingOffer> catalog) {
			string catalogDump = "";
			if (catalog != null) {
				for (uint i = 0; i < catalog.length; i++) {
					catalogDump += "Item " + PSConverter.ImplicitToString((object)i) + "\n";
					RxInAppPurchasingOffer offer = catalog[i];
					catalogDump += " offerId = " + offer.offerId + "\n";
					catalogDump += " gameItem = " + offer.gameItem + "\n";
					catalogDump += " price = " + PSConverter.ImplicitToString((object)offer.price) + "\n";
					catalogDump += " originalPrice = " + PSConverter.ImplicitToString((object)offer.originalPrice) + "\n";
					catalogDump += " priceInCents = " + PSConverter.ImplicitToString((object)offer.priceInCents) + "\n";
					catalogDump += " formattedPrice = " + offer.formattedPrice + "\n";
					catalogDump += " formattedOriginalPrice = " + offer.formattedOriginalPrice + "\n";
					catalogDump += " priceLocale = " + offer.priceLocale + "\n";
					catalogDump += " currency = " + offer.currency + "\n";
					catalogDump += " discounted = " + PSConverter.ImplicitToString((object)offer.discounted) + "\n";
					catalogDump += " discountRate = " + PSConverter.ImplicitToString((object)offer.discountRate) + "\n";
					string expirationDateString = null;
					if (offer.expires) {
						expirationDateString = RxDate.toString(offer.expirationTime_ms);
					} else {
						expirationDateString = "never";
					}
					catalogDump += " expires = " + expirationDateString + "\n";
				}
			}
			return catalogDump;
		}
		
		/// <summary>
		/// Writes only to RxLog, unlike the three helpers below, which also write to DeviceLog.
		/// </summary>
		public static void LogDebug(string msg, object data = null) {
			RxLog.Debug(msg, data);
		}
		
		/// <summary>
		/// RxLog gets the message and data separately, while the device copy gets the data appended
		/// as JSON on a new line.
		/// </summary>
		public static void Log(string msg, object data = null) {
			RxLog.Info(msg, data);
			if (data != null) {
				msg = msg + "\n" + JSON.stringify(data, null, null);
			}
			DeviceLog.Print(msg);
		}
		
		public static void LogError(string msg, object data = null) {
			RxLog.Error(msg, data);
			if (data != null) {
				msg = msg + "\n" + JSON.stringify(data, null, null);
			}
			DeviceLog.PrintError(msg);
		}
		
		public static void LogWarning(string msg, object data = null) {
			RxLog.Warning(msg, data);
			if (data != null) {
				msg = msg + "\n" + JSON.stringify(data, null, null);
			}
			DeviceLog.PrintWarning(msg);
		}
		
		/// <summary>
		/// Builds a Facebook offer from a loosely typed object. The locale is not read from the
		/// object, because the Facebook offer constructor takes the current localization locale.
		/// </summary>
		public static RxInAppPurchasingOffer ParseInAppOfferFromFacebook(object offerObj) {
			string offerId = new PSGetIndex().GetIndexImplicitToString(offerObj, "fbOfferId");
			string gameItem = new PSGetIndex().GetIndexImplicitToString(offerObj, "items");
			string currency = new PSGetIndex().GetIndexImplicitToString(offerObj, "currency");
			string currencyPrefix = new PSGetIndex().GetIndexImplicitToString(offerObj, "currencyPrefix");
			double price = (double)new PSGetIndex().GetIndexToNumber(offerObj, "price");
			double originalPrice = (double)new PSGetIndex().GetIndexToNumber(offerObj, "originalPrice");
			double priceInCents = (double)new PSGetIndex().GetIndexToNumber(offerObj, "priceInCents");
			int discountRate = 0;
			// The discount is the percentage knocked off the original price; for example, price 3
			// and originalPrice 4 give 100 - 75 = 25. Equal prices leave it at 0.
			if (originalPrice != price) {
				discountRate = PSConverter.ToInt(100d - 100d * price / originalPrice);
			}
			// A missing or non-positive endTime becomes 0, which the offer treats as never
			// expiring.
			uint endTime = PSBinaryOperation.GreaterThanObjInt(new PSGetIndex().GetIndexToUntyped(offerObj, "endTime"), 0) ? new PSGetIndex().GetIndexToUInt(offerObj, "endTime") : 0u;
			RxInAppPurchasingOffer newOffer = new RxInAppPurchasingOffer_FB(offerId, gameItem, currency, currencyPrefix, price, originalPrice, priceInCents, discountRate, endTime);
			RxLog.Info("ParseInAppOfferFromFacebook", offerObj);
			return newOffer;
		}
		
		/// <summary>
		/// Registers the transaction-server listeners; the constructor does not, so this must be
		/// called first.
		/// </summary>
		public virtual void Initialize() {
			this.AddTransactionServerListeners();
			return;
		}
		
		public virtual void OnGameShownToUser() {
			return;
		}
		
		public virtual void Update() {
			return;
		}
		
		public virtual void LoadCatalog(Delegate callback) {
			RxPlatform_MobilePaywall.Load(new Action<Vector<RxInAppPurchasingOffer>>(delegate (Vector<RxInAppPurchasingOffer> offers)
			{
				this.OnPaywallLoaded(offers, callback);
				return;
			}
			));
			return;
		}
		
		/// <summary>
		/// A null or empty list goes straight to callback(null) and never reaches DoLoadCatalog.
		/// Otherwise the offers DoLoadCatalog returns are stored by offerId, so a repeated id
		/// overwrites the earlier entry, and then they are passed on. With the default
		/// DoLoadCatalog the callback gets null and the catalog is left unchanged.
		/// </summary>
		private void OnPaywallLoaded(Vector<RxInAppPurchasingOffer> offers, Delegate callback) {
			if (((offers == null) || ((uint)(offers.length) < (uint)(1)))) {
				if (callback != null) {
					callback.DynamicInvoke((object)null);
				}
				return;
			}
			this.DoLoadCatalog(offers, new Action<Vector<RxInAppPurchasingOffer>>(delegate (Vector<RxInAppPurchasingOffer> theOffers)
			{
				// A null result from DoLoadCatalog counts as an empty list, so nothing is added to
				// the catalog.
				foreach (RxInAppPurchasingOffer offer in theOffers ?? new Vector<RxInAppPurchasingOffer>()) {
					new PSSetIndex().SetIndexToReference<RxInAppPurchasingOffer>(this.m_offerCatalog, offer.offerId, offer);
				}
				if (callback != null) {
					callback.DynamicInvoke(theOffers);
				}
				return;
			}
			));
			return;
		}
		
		/// <summary>
		/// Default when no store is available: report no offers.
		/// </summary>
		protected virtual void DoLoadCatalog(Vector<RxInAppPurchasingOffer> offers, Delegate callback) {
			if (callback != null) {
				callback.DynamicInvoke((object)null);
			}
			return;
		}
		
		/// <summary>
		/// Builds offers from cash bundle data rather than asking the store, always using the
		/// locale en-us, the currency USD and no expiry. Ids with no bundle are skipped.
		/// </summary>
		public virtual void LoadCashBundleOffers(Vector<string> bundleIds, Delegate callback) {
			Vector<RxInAppPurchasingOffer> offers = new Vector<RxInAppPurchasingOffer>(0);
			foreach (string bundleId in bundleIds) {
				string bundleMobileOfferId = RxCashBundleManager.instance.GetMobileOfferIdFromBundleId(bundleId);
				RxCashBundle bundle = RxCashBundleManager.instance.GetBundle(bundleId);
				if (bundle != null) {
					double price = ((double)(bundle.priceInCents)) / 100d;
					// Works the original price back from the discount; for example, 499 cents at
					// 20 percent gives 4.99 and 499 / 80 = 6.2375.
					double originalPrice = ((double)(bundle.priceInCents)) / (100d - ((double)(bundle.discountRate)));
					// A discountRate above 100 makes the divisor negative, and clamping keeps the
					// offer constructor from throwing on a negative originalPrice.
					if (originalPrice < 0d) {
						originalPrice = 0d;
					}
					RxInAppPurchasingOffer offer = new RxInAppPurchasingOffer(bundleMobileOfferId, bundle.bundleOfferId, "en-us", "USD", price, originalPrice, bundle.priceInCents, bundle.discountRate, 0d);
					offer.bundleId = bundleId;
					offers.push(offer);
				}
			}
			// Sends these offers down the same path as paywall offers, so an empty result also
			// reaches the callback as null.
			this.OnPaywallLoaded(offers, callback);
			return;
		}
		
		public virtual void LoadFlashSaleOffer(string offerId, Delegate callback) {
			RxPlatform_MobilePaywall.LoadFlashSaleOffer(offerId, new Action<Vector<RxInAppPurchasingOffer>>(delegate (Vector<RxInAppPurchasingOffer> offers)
			{
				this.OnPaywallLoaded(offers, callback);
				return;
			}
			));
			return;
		}
		
		/// <summary>
		/// Throws ArgumentError for a null or empty offerId or a null callback; the callback
		/// receives one of the kBuyResult codes.
		/// </summary>
		public virtual void Buy(string offerId, Delegate callback) {
			if (((offerId == null) || (offerId.Length < 1))) {
				throw new ArgumentError();
			}
			if (callback == null) {
				throw new ArgumentError();
			}
			this.DoBuy(offerId, callback);
			return;
		}
		
		/// <summary>
		/// The default implementation reports that no store is available.
		/// </summary>
		protected virtual void DoBuy(string offerId, Delegate callback) {
			callback.DynamicInvoke(RxInAppPurchasing.kBuyResult_Unavailable);
			return;
		}
		
		/// <summary>
		/// Does nothing here; RxInAppPurchasing_Web overrides it to open the web purchase.
		/// </summary>
		protected virtual void SubmitPurchase(string offerId, Delegate callback) {
			return;
		}
		
		public virtual bool IsDisabled() {
			return true;
		}
		
		public virtual void AddOfferToCatalog(string offerId, RxInAppPurchasingOffer newOffer) {
			new PSSetIndex().SetIndexToReference<RxInAppPurchasingOffer>(this.m_offerCatalog, offerId, newOffer);
			return;
		}
		
		public virtual RxInAppPurchasingOffer GetOffer(string offerId) {
			return new PSGetIndex().GetIndexToReference<RxInAppPurchasingOffer>(m_offerCatalog, offerId);
		}
		
		protected virtual void OnTransaction(RxInAppPurchasing_Transaction msg) {
			return;
		}
		
		/// <summary>
		/// Only success == 1 counts as success; any other value shows the error popup for the
		/// "iap_error_message" key.
		/// </summary>
		protected virtual void OnCashBundle(RxInAppPurchasing_CashBundlePurchaseResponse msg) {
			RxLog.Info(("OnCashBundle message is received with success: " + PSConverter.ImplicitToString((object)msg.success)));
			if (msg.success == 1) {
				RxInAppPurchaseDialog.ShowCashBundleCompletePopup(msg.bundle);
			} else {
				RxInAppPurchaseDialog.ShowErrorPopup("iap_error_message");
			}
			return;
		}
		
		public virtual void AddTransactionServerListeners() {
			RxTransactionServer.instance.AddListener(65499, new Action<RxInAppPurchasing_Transaction>(OnTransaction));
			RxTransactionServer.instance.AddListener(21910, new Action<RxInAppPurchasing_CashBundlePurchaseResponse>(OnCashBundle));
			return;
		}
		
		/// <summary>
		/// When the offer is not in the catalog, the purchase is still tracked, with -1 cents,
		/// price 0 and USD, after a warning that includes the whole catalog.
		/// </summary>
		protected virtual void SendAdTrackingPurchaseEvent(string productId) {
			RxInAppPurchasingOffer offer = GetOffer(productId);
			double priceInCents = (offer == null) ? (-1) : offer.priceInCents;
			double price = (offer == null) ? 0 : offer.price;
			string currency = (offer == null) ? "USD" : offer.currency;
			if (offer == null) {
				LogWarning("IAP: Transaction Complete but offer not found in catalog", Object_fn.Object(new string[] { "productId", "catalog" }, new object[] { productId, m_offerCatalog }));
			}
			LogWarning("IAP - Adjust Debug: reporting purchase", Object_fn.Object(new string[] { "productId", "priceInCents", "price", "currency" }, new object[] { productId, priceInCents, price, currency }));
			RxAdTracking.TrackPurchase(productId, price, currency, priceInCents);
		}
		
		/// <summary>
		/// These are the result codes passed to Buy callbacks; the base class only ever sends
		/// kBuyResult_Unavailable.
		/// </summary>
		public const uint kBuyResult_Success = 0;
		
		public const uint kBuyResult_Failure = 1;
		
		public const uint kBuyResult_Unavailable = 2;
		
		public const uint kBuyResult_NoSuchOffer = 3;
		
		public const uint kBuyResult_Canceled = 4;
		
		protected static RxInAppPurchasing s_instance;
		
		protected Delegate m_orderCallback;
		
		/// <summary>
		/// A dynamic object that maps offerId to offer, filled by OnPaywallLoaded and
		/// AddOfferToCatalog.
		/// </summary>
		protected object m_offerCatalog = Object_fn.Object();
	}
}
