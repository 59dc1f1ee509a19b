/*
 * Connects the game's purchasing layer to the Samsung in-app purchase SDK. One SamsungListener
 * forwards the SDK's payment, item-list and inbox replies to OnPayment, OnCatalogResponse and
 * OnGetItemInbox. Purchases and unrecorded inbox entries are sent to the transaction server.
 * OnTransaction reports the verdict to the stored purchase callback and saves accepted payment IDs
 * in a shared object, so later inbox checks skip them. Catalog loads share one SDK request:
 * callers are queued until the list arrives, and each then gets offers rebuilt with store prices.
 * Initialize must run before buying or loading, because it creates the helper.
 */
using System.Collections;
using System.Collections.Generic;
using System;

using engine.core;
using engine.mobile;

using _root;
using PlayScript.Expando;

using Com.Samsung.Android.Sdk.Iap.Lib.VO;
using Com.Samsung.Android.Sdk.Iap.Lib.Helper;
using Com.Samsung.Android.Sdk.Iap.Lib.Listener;

using game.messages.inAppPurchasing;
using engine.network;
using game.network;

using Array = _root.Array;

namespace engine.samsung
{
	public class RxInAppPurchasing_SamsungImpl : RxInAppPurchasing_Samsung
	{	
		/// <summary>
		/// The shared-object file and key under which accepted payment IDs are stored as an array
		/// of strings.
		/// </summary>
		private static string VERIFIED_TRANSACTION_LIST_FILENAME = "samsung_verified_transactions";
		private static string VERIFIED_TRANSACTION_LIST_KEY = "transaction_ids";
		
		/// <summary>
		/// Passed to the SDK helper and to the item-list request. It keeps its default of zero
		/// unless the constructor sets it to 1 from the launch parameter.
		/// </summary>
		protected static int SAMSUNG_IAP_MODE;
		
		protected SamsungIapHelper m_samsungIAPHelper;
		protected SamsungListener m_iapListener;
		protected System.Delegate m_purchaseCallback;
		/// <summary>
		/// Contexts waiting on the one outstanding item-list request. The list is emptied after
		/// every catalog reply.
		/// </summary>
		protected List<SamsungIAPContext> m_catalogLoadCallbacks = new List<SamsungIAPContext>();
		/// <summary>
		/// Set when the item-list request is sent and reset only by an error reply. While it is set
		/// and m_catalogList is null, a request is pending.
		/// </summary>
		protected bool m_catalogRequested;
		/// <summary>
		/// Null until an inbox reply arrives, and null again if that reply carried no list, so
		/// OnGameShownToUser will ask again.
		/// </summary>
		protected IList<InboxVo> m_inboxList;
		protected IList<ItemVo> m_catalogList;
		
		public RxInAppPurchasing_SamsungImpl() : base()
		{			
			// Check if testing is enabled
			if (RxLaunchParameters.GetBoolean("samsung_store_debug"))
			{
				SAMSUNG_IAP_MODE = 1;
			}
			
			// Create IAP Listener class
			m_iapListener = new SamsungListener(OnPayment, OnCatalogResponse, OnGetItemInbox);
			m_inboxList = null;
		}
		
		public static void Init()
		{
			// Only registers a factory. The instance is built later, by whoever calls
			// s_initializer.
			s_initializer = () => {new RxInAppPurchasing_SamsungImpl();};
		} // func
		
		override public void Initialize()
		{
			base.Initialize();
			m_samsungIAPHelper = SamsungIapHelper.GetInstance(_root.NativeActivity.GetInstance() as Android.App.Activity, SAMSUNG_IAP_MODE);
		} // func
		
		public override void OnGameShownToUser()
		{
            // The inbox is fetched only once the catalog has loaded and no inbox list is held yet.
            if (m_catalogRequested && m_catalogList != null && m_inboxList == null)
			{
				m_samsungIAPHelper.GetItemInboxList(1, 999, "20131031", "20251231", m_iapListener);
			} // if
		} // func
		
		public override bool IsDisabled()
		{
			return false;
		} // func

		public override void Update()
		{
			base.Update();
		} // func
		
		protected override void DoBuy(string offerId, System.Delegate callback)
		{
			// Only one purchase callback is kept. A second DoBuy before the first reply replaces
			// it.
			m_purchaseCallback = callback;
			m_samsungIAPHelper.StartPayment(offerId, true, m_iapListener);
		} // func
		
		private void OnPayment(ErrorVo err, PurchaseVo purchase)
		{
			// A reply counts as a purchase only when it carries a payment ID. Anything else
			// reports failure at once, with error code 1 mapped to 4 and any other code mapped to
			// 1.
			if (purchase != null && purchase.PaymentId != null)
			{
				RxLog.Info("SamsungIAP: Purchase Complete - " + purchase.ItemId + " - " + purchase.PaymentId);
				ValidatePurchase(purchase);
			} // if
			else
			{
				RxLog.Info("SamsungIAP: Purchase Failed - " + err.ErrorString);
				var cancelled = (err.ErrorCode == 1);
                if (m_purchaseCallback != null) {m_purchaseCallback.DynamicInvoke((uint)(cancelled ? 4 : 1));}			
			} // else
		} // func
		
		private void ValidatePurchase(PurchaseVo purchase)
		{
			// The server's verdict comes back later through OnTransaction, not as a return value.
			var transaction = new RxInAppPurchasing_Transaction();
			transaction.result = 0;
			transaction.productId = purchase.ItemId;
			transaction.transactionId = purchase.PaymentId;
			transaction.receipt = purchase.PurchaseId;
			RxTransactionServer.instance.SendMessage(transaction as RxNetMessageBase);
		} // func
		
		/// <summary>
		/// Replies for direct purchases and for inbox re-checks both end here. Each one invokes the
		/// stored purchase callback with 0 on acceptance or 1 otherwise.
		/// </summary>
		override protected void OnTransaction(RxInAppPurchasing_Transaction msg)
		{
			uint result;

			if (msg.result == 0)
			{
				RxLog.Info("SamsungIAP: Purchase Validation Complete - " + msg.productId + " - " + msg.transactionId);
				result = 0;
				// Recording the ID keeps OnGetItemInbox from sending this payment to the server
				// again.
				this.AddVerifiedTransactionId(msg.transactionId);
                this.SendAdTrackingPurchaseEvent(msg.productId);
			}
			else
			{
				RxLog.Info("SamsungIAP: Purchase Validation Failed");
				result = 1;
			}
            if (m_purchaseCallback != null) { m_purchaseCallback.DynamicInvoke(result); }
		} // func
		
		override protected void DoLoadCatalog(Vector<RxInAppPurchasingOffer> offers, Delegate callback)
		{
			Array offerIds = new Array();
			foreach (RxInAppPurchasingOffer offer in offers)
			{
				offerIds.push(offer.offerId);
			}
			
			var context = new SamsungIAPContext();
			context.callback = callback;
            context.offers = offers;

			// There are three cases: no request sent yet (queue and send), request pending
			// (queue), or list already held (answer at once).
			if (!m_catalogRequested)
			{
				m_catalogLoadCallbacks.Add(context);
				m_samsungIAPHelper.GetItemList(1, 23, "00", SAMSUNG_IAP_MODE, m_iapListener, false);
                m_catalogRequested = true;
			}
			else if (m_catalogList == null)
			{
				m_catalogLoadCallbacks.Add(context);			
			}
			else
			{
				ExecuteCatalogLoadCallback(context);
			}
		} // func

		private void OnCatalogResponse(ErrorVo err, IList<ItemVo> itemList)
		{
            if (err != null && err.ErrorCode != 0)
			{
				RxLog.Info("SamsungIAP: Catalog Load Failed - " + err.ErrorString);
				// Clearing the flag lets the next DoLoadCatalog send a fresh request.
				m_catalogRequested = false;
				m_catalogList = null;
			}
			else if (itemList == null)
			{
				RxLog.Info("SamsungIAP: Catalog Load Failed - Item List is null");
			}
			else
			{
				RxLog.Info("SamsungIAP: Catalog Load Complete - " + itemList.Count + " Items");
				m_catalogList = itemList;
				foreach (SamsungIAPContext context in m_catalogLoadCallbacks)
				{
					ExecuteCatalogLoadCallback(context);
				}
			}
			// This runs in every branch, so when a load fails the queued callbacks are dropped
			// without being invoked.
			m_catalogLoadCallbacks.Clear();
		} // func
		
		private void ExecuteCatalogLoadCallback(SamsungIAPContext ctx)
		{
			var offers = new Vector<RxInAppPurchasingOffer>();
			
			foreach (RxInAppPurchasingOffer offer in ctx.offers)
			{
				foreach (ItemVo item in m_catalogList)
				{
					if (item.ItemId == offer.offerId)
					{
						// For example, an offer with originalPrice 10 and price 5 gives a ratio of
						// 2. A store price of 0.99 then becomes price 0.99 and originalPrice 1.98
						// in the new offer.
						var discountRate = offer.originalPrice/offer.price;
                        var origPrice = item.ItemPrice.DoubleValue();
                        var realPrice = discountRate * origPrice;
						var newOffer = new RxInAppPurchasingOffer_Samsung(offer.offerId, offer.gameItem, item.CurrencyCode, item.CurrencyUnit, item.ItemPriceString, origPrice, realPrice, offer.priceInCents, offer.discountRate, offer.expirationTime);
						newOffer.bundleId = offer.bundleId;
						offers.push(newOffer);
						break;
					}
				}
			}

			if (ctx.callback != null) {ctx.callback.DynamicInvoke(offers);}
		}
		
		private void OnGetItemInbox(ErrorVo error, IList<InboxVo> inboxItems)
		{
			RxLog.Info("SamsungIAP: Inbox Load - " + error.ErrorString);
			
			if (inboxItems != null)
			{
				var verifiedTransactionIds = GetVerifiedTransactionIds();
				
				foreach (InboxVo purchase in inboxItems)
				{
					// A null list means nothing has been recorded, so every inbox item is sent for
					// validation.
					if (verifiedTransactionIds == null || !verifiedTransactionIds.Contains(purchase.PaymentId))
					{
						ValidateInboxItem(purchase);
					}
				}
			}
			
			m_inboxList = inboxItems;
		} // func
		
		private void ValidateInboxItem(InboxVo purchase)
		{
			var transaction = new RxInAppPurchasing_Transaction();
			transaction.result = 0;
			transaction.productId = purchase.ItemId;
			transaction.transactionId = purchase.PaymentId;
			transaction.receipt = purchase.PurchaseId;
			RxTransactionServer.instance.SendMessage(transaction as RxNetMessageBase);
		}
		
		private List<string> GetVerifiedTransactionIds()
		{
			List<string> result = null;
			ExpandoObject saveData = (ExpandoObject)RxSharedObject.GetData(VERIFIED_TRANSACTION_LIST_FILENAME);
			// Yields null when the file or the key is missing, and the caller treats that as "none
			// verified".
			Array transactinIds = saveData != null && saveData.ContainsKey(VERIFIED_TRANSACTION_LIST_KEY) ? saveData[VERIFIED_TRANSACTION_LIST_KEY] : null;
			if (transactinIds != null)
            {
				result = new List<string>();
                for (int i = 0; i < transactinIds.length; ++i)
                {
                    string transactionId = transactinIds[i];
					result.Add(transactionId);
                }
			} // if
			return result;
		}
		
		private void AddVerifiedTransactionId(string transactionId)
		{
			ExpandoObject saveData = (ExpandoObject)RxSharedObject.AcquireData(VERIFIED_TRANSACTION_LIST_FILENAME, false);
			Array transactinIds = new Array();
			// Appends to the stored array when there is one; otherwise it starts a new array. The
			// result is written back between AcquireData and ReleaseData.
			object dataValue = saveData != null ? saveData[VERIFIED_TRANSACTION_LIST_KEY] : null;
            if (dataValue is Array)
            {
                transactinIds = dataValue as Array;
            }
            transactinIds.push(transactionId);
            saveData[VERIFIED_TRANSACTION_LIST_KEY] = transactinIds;
            RxSharedObject.ReleaseData(VERIFIED_TRANSACTION_LIST_FILENAME, null, 0, true);
		}

		/// <summary>
		/// Derives from Java.Lang.Object so the SDK can hold it as a Java listener. Each method
		/// forwards to its Action only when one was given.
		/// </summary>
		protected class SamsungListener : Java.Lang.Object,
								IOnPaymentListener,
								IOnGetItemListener,
								IOnGetInboxListener
		{
			private Action<ErrorVo, PurchaseVo> _onPayment;
			private Action<ErrorVo, IList<ItemVo>> _onItemResponse;
			private Action<ErrorVo, IList<InboxVo>> _onInboxResponse;
			
			public SamsungListener(Action<ErrorVo, PurchaseVo> paymentCallback, Action<ErrorVo, IList<ItemVo>> itemResponseCallback, Action<ErrorVo, IList<InboxVo>> inboxResponseCallback)
			{
				_onPayment = paymentCallback;
				_onItemResponse = itemResponseCallback;
				_onInboxResponse = inboxResponseCallback;
			}
			
			public void OnPayment(ErrorVo error, PurchaseVo purchaseData)
			{
				if (_onPayment != null)
				{
					_onPayment(error, purchaseData);
				}
			}

			public void OnGetItem(ErrorVo error, IList<ItemVo> itemList)
			{
				if (_onItemResponse != null)
				{
					_onItemResponse(error, itemList);
				}
			}
			
			public void OnGetItemInbox(ErrorVo error, IList<InboxVo> inboxItems)
			{
				if (_onInboxResponse != null)
				{
					_onInboxResponse(error, inboxItems);
				}
			}		
		};	
	} // class
} // namespace
