/*
 * Implements Google Play in-app purchasing on Android over a billing service connection. Public
 * entry points (catalog loading, buying and purchase checks) go through BeginAction, which records
 * the current action and its callback in shared fields and connects to the service first if
 * needed. Billing callbacks only move the shared buy state and are deferred through
 * flash.net.URLLoader.enqueueAction. Update then advances that state machine and reports the
 * result to the caller. Purchases reported as owned are passed to the fulfil delegate, and
 * ConsumePurchase feeds the consumption result back into the buy flow.
 */
using System;
using System.Linq;
using System.Collections.Generic;
using System.Threading.Tasks;
using Android.App;
using Android.Content;
using Android.Runtime;
using Xamarin.InAppBilling;

namespace ANE
{
	public class RxGooglePlayStoreImpl: RxGooglePlayStore
	{
		/// <summary>
		/// Set only after a connection reports connected, and cleared again in OnDestroy;
		/// IsConnected depends on it being null whenever there is no usable connection.
		/// </summary>
		InAppBillingServiceConnection m_serviceConnection;
		Activity m_activity = null;

		/// <summary>
		/// Diagnostic markers: each path that clears the pending product writes its own number
		/// here, and each path that enters EVALUATE writes its own number to s_executeBuySetter.
		/// CheckPendingPurchaseProduct logs both so a missing product can be traced to the step
		/// that caused it.
		/// </summary>
		int s_nullSetter = 0;
		int s_executeBuySetter = 0;

		/// <summary>
		/// Billing service response codes compared against RESPONSE_CODE values and handler results
		/// below.
		/// </summary>
		const int BILLING_RESPONSE_RESULT_OK = 0;
		const int BILLING_RESPONSE_RESULT_SERVICE_UNAVAILABLE = 2;
		const int BILLING_RESPONSE_RESULT_ERROR = 6;
		const int BILLING_RESPONSE_RESULT_ITEM_ALREADY_OWNED = 7;
		const int BILLING_RESPONSE_RESULT_ITEM_NOT_OWNED = 8;

		protected RxGooglePlayStoreImpl (Activity activity)
		{
			SetActivity (activity);
		}

		/// <summary>
		/// Replaces the shared s_instance, which the static OnActivityResult casts back to this
		/// type, so Init must run before any activity result is forwarded.
		/// </summary>
		new public static void Init (Activity activity)
		{
			s_instance = new RxGooglePlayStoreImpl (activity);
		}

		public void SetActivity (Activity activity)
		{
			if (activity == null) {
				throw new ArgumentNullException ();
			}
			m_activity = activity;
		}

		public static void OnActivityResult (Activity activity, int requestCode, [GeneratedEnum] Result resultCode, Intent data)
		{
			((RxGooglePlayStoreImpl)s_instance).OnActivityResultImpl (activity, requestCode, resultCode, data);
		}

		/// <summary>
		/// Handles the purchase flow's activity result (request code 1001). A successful response
		/// with purchase state 0 is fulfilled on the action queue if CanFulfill allows. The result
		/// is then always handed to the billing handler, which raises the OnProductPurchased or
		/// error events used by SetupDelegates.
		/// </summary>
		public void OnActivityResultImpl (Activity activity, int requestCode, [GeneratedEnum] Result resultCode, Intent data)
		{
			if (m_serviceConnection != null) {
				if (requestCode == 1001) {
					var extras = data.Extras;
					int response = extras.GetInt ("RESPONSE_CODE");
					string purchaseData = extras.GetString("INAPP_PURCHASE_DATA");
					string purchaseSignature = extras.GetString("INAPP_DATA_SIGNATURE");

					if (response == BILLING_RESPONSE_RESULT_OK) {
						RxGooglePlayStore_Purchase purchase = RxGooglePlayStore_Purchase.New (purchaseData, purchaseSignature);
						if (purchase != null) {
							if (purchase.PurchaseState == 0) {
								flash.net.URLLoader.enqueueAction (delegate {
									if (CanFulfill ()) {
										FulfillPurchase (purchase);
									}
								});
							}
						}
					}
				}
				m_serviceConnection.BillingHandler.HandleActivityResult (requestCode, resultCode, data);
			}
		}

		/// <summary>
		/// Only logs; callers still check for null or dereference the product themselves.
		/// </summary>
		void CheckPendingPurchaseProduct ()
		{
			if (s_pendingPurchaseProduct == null) {
				Playscript.Logger.Warn ("RxGooglePlayStore: s_pendingPurchaseProduct null for buy state " + s_buyState + ", null setter = " + s_nullSetter + ", buy setter = " + s_executeBuySetter);
			}
		}

		/// <summary>
		/// Advances the buy state machine while a BUY action is active. When riptide is set, the
		/// next state runs in the same call; otherwise the loop stops until a later Update or a
		/// billing event changes s_buyState. For example, RESULT with code 7 and no earlier
		/// connection issue moves to RECOVER, which logs and waits in FULFILLED_STATUS. A later
		/// Update that finds CanFulfill true then runs FULFILLED_QUERY in the same pass.
		/// </summary>
		public override void Update ()
		{
			if (s_action == ACTION.BUY) {
				bool riptide;
				do {
					riptide = false;
					switch (s_buyState) {

					case BUYSTATE.EVALUATE:
						CheckPendingPurchaseProduct ();
						// No product to buy: go straight to ERROR in this pass, which fails the
						// action and calls back with 1.
						if (s_pendingPurchaseProduct == null) {
							s_buyState = BUYSTATE.ERROR;
							s_buyResult = BILLING_RESPONSE_RESULT_ERROR;
							riptide = true;
						} else if (IsConnected ()) {
							Playscript.Logger.Debug ("RxGooglePlayStore: executing buy: " + s_pendingPurchaseProduct.ProductId);
							s_buyState = BUYSTATE.BUYING;
							// The state is set to BUYING before BuyProduct is called, because the
							// handlers in SetupDelegates ignore every event unless the state is
							// BUYING.
							try {
								m_serviceConnection.BillingHandler.BuyProduct (s_pendingPurchaseProduct);
							} catch (NullReferenceException) {
								// This is bad juju. Presumably corruption of internal Xamarin state.
								Playscript.Logger.Warn ("RxGooglePlayStore: NullReferenceException during BuyProduct: " + s_pendingPurchaseProduct);
								s_buyResult = BILLING_RESPONSE_RESULT_ERROR;
								s_buyState = BUYSTATE.ERROR;
								riptide = true;
							}
						} else {
							// Connection may have died. Try again.
							Playscript.Logger.Debug ("RxGooglePlayStore: no connection for executing buy: " + s_pendingPurchaseProduct.ProductId);
							// The product id is captured before the pending product is cleared.
							// The action is reset to NONE so that _Buy can begin a new BUY action,
							// and that action reconnects through BeginAction because there is no
							// connection.
							string offerId = s_pendingPurchaseProduct.ProductId;
							s_action = ACTION.NONE;
							s_buyState = BUYSTATE.NONE;
							s_pendingPurchaseProduct = null;
							s_nullSetter = 1;
							_Buy (s_serviceConnectionIssueDuringPurchase, offerId, s_delegate);
						}
						break;

					case BUYSTATE.BUYING:
						break;

					// Callback result 0 reports success and 4 reports cancellation;
					// CallPurchaseCallback also ends the action.
					case BUYSTATE.SUCCESS:
						s_buyState = BUYSTATE.NONE;
						s_pendingPurchaseProduct = null;
						s_nullSetter = 2;
						CallPurchaseCallback (0);
						break;

					case BUYSTATE.CANCELED:
						s_buyState = BUYSTATE.NONE;
						s_pendingPurchaseProduct = null;
						s_nullSetter = 3;
						CallPurchaseCallback (4);
						break;

					case BUYSTATE.RESULT:
						// Already owned: if a service outage already happened during this
						// purchase, the earlier attempt probably went through, so it counts as
						// success. Otherwise the owned copy is recovered by fulfilling it and then
						// re-buying.
						if (s_buyResult == BILLING_RESPONSE_RESULT_ITEM_ALREADY_OWNED) {
							s_buyState = s_serviceConnectionIssueDuringPurchase ? BUYSTATE.SUCCESS : BUYSTATE.RECOVER;
						} else if (s_buyResult == BILLING_RESPONSE_RESULT_SERVICE_UNAVAILABLE) {
							CheckPendingPurchaseProduct ();
							Playscript.Logger.Warn ("RxGooglePlayStore: purchase failed because service unavailable: " + s_pendingPurchaseProduct.ProductId);
							s_serviceConnectionIssueDuringPurchase = true;
							s_buyState = BUYSTATE.EVALUATE;
							s_executeBuySetter = 1;
						} else {
							s_buyState = BUYSTATE.ERROR;
						}
						riptide = true;
						break;

					case BUYSTATE.ERROR:
						Playscript.Logger.Warn ("RxGooglePlayStore: purchase failed: " + s_buyResult);
						s_buyState = BUYSTATE.NONE;
						s_pendingPurchaseProduct = null;
						s_nullSetter = 4;
						FailAction ();
						break;

					case BUYSTATE.RECOVER:
						CheckPendingPurchaseProduct ();
						Playscript.Logger.Debug ("RxGooglePlayStore: item already owned: " + s_pendingPurchaseProduct.ProductId);
						s_buyState = BUYSTATE.FULFILLED_STATUS;
						break;

					// Waits across Update calls until fulfilment is allowed.
					case BUYSTATE.FULFILLED_STATUS:
						if (CanFulfill ()) {
							s_buyState = BUYSTATE.FULFILLED_QUERY;
							riptide = true;
						}
						break;

					// Looks for an owned purchase matching the pending product and fulfils it,
					// then returns and waits in FULFILLED for ConsumePurchase. If nothing matches,
					// or GetPurchasedItems finds nothing, the buy fails.
					case BUYSTATE.FULFILLED_QUERY:
						CheckPendingPurchaseProduct ();
						var purchases = GetPurchasedItems ();
						foreach (var purchase in purchases) {
							if (purchase.ProductId == s_pendingPurchaseProduct.ProductId) {
								if (FulfillPurchase (purchase)) {
									Playscript.Logger.Debug ("RxGooglePlayStore: fulfill request for already owned item: " + s_pendingPurchaseProduct.ProductId);
									s_buyState = BUYSTATE.FULFILLED;
									return;
								}
							}
						}
						s_buyState = BUYSTATE.ERROR;
						riptide = true;
						break;

					case BUYSTATE.FULFILLED:
						break;

					// Set by ConsumePurchase. A consumed item (0) or one that is no longer owned
					// (8) can be bought again, so the purchase is issued again from EVALUATE; any
					// other code, including the 7 used for an unsuccessful fulfilment, fails the
					// buy.
					case BUYSTATE.RECONCILE:
						if (s_buyResult == BILLING_RESPONSE_RESULT_OK || s_buyResult == BILLING_RESPONSE_RESULT_ITEM_NOT_OWNED) {
							CheckPendingPurchaseProduct ();
							Playscript.Logger.Debug ("RxGooglePlayStore: re-issuing buy for already owned item: " + s_pendingPurchaseProduct.ProductId);
							s_buyState = BUYSTATE.EVALUATE;
							s_executeBuySetter = 2;
						} else {
							s_buyState = BUYSTATE.ERROR;
						}
						riptide = true;
						break;

					// An active BUY with no buy state restarts evaluation.
					case BUYSTATE.NONE:
					default:
						Playscript.Logger.Debug ("RxGooglePlayStore: bogus buy state");
						s_buyState = BUYSTATE.EVALUATE;
						s_executeBuySetter = 3;
						riptide = true;
						break;
						
					}
				} while (riptide);
			}
		}

		/// <summary>
		/// Disconnects and fails any current action on the action queue, so the current caller gets
		/// its failure callback.
		/// </summary>
		public override void OnDestroy ()
		{
			flash.net.URLLoader.enqueueAction (delegate {
				if (m_serviceConnection != null) {
					Playscript.Logger.Debug ("RxGooglePlayStore: disconnecting");
					m_serviceConnection.Disconnect ();
					m_serviceConnection = null;
				}
				FailAction ();
			});
		}

		bool IsConnected ()
		{
			return m_serviceConnection != null && m_serviceConnection.Connected;
		}

		/// <summary>
		/// Does nothing when fulfilment isn't allowed. Otherwise the CHECK action fulfils every
		/// owned purchase and clears the action itself, since no callback or EndAction is involved.
		/// </summary>
		public override void CheckPurchases ()
		{
			if (CanFulfill ()) {
				BeginAction (ACTION.CHECK, null, null, delegate() {
					FulfillPurchases (GetPurchasedItems ());
					s_action = ACTION.NONE;
				});
			}
		}

		/// <summary>
		/// Requires an activity, public key and fulfil delegate. If busy, the new request fails at
		/// once with its own callback and the running action is left untouched. If not connected, a
		/// new connection is made. Exactly one of its connected, disconnected or error events,
		/// guarded by the shared invoked flag, either starts the action or fails it. On connect,
		/// the billing handlers are attached and already owned purchases are fulfilled before
		/// beginAction runs.
		/// </summary>
		void BeginAction (ACTION action, Delegate userCallback, object userContext, BeginDelegate beginAction)
		{
			if (m_activity == null) {
				throw new ArgumentNullException ();
			}
			if (s_pubKey == null) {
				throw new ArgumentNullException ();
			}
			if (s_fulfillDelegate == null) {
				throw new ArgumentNullException ();
			}
			if (IsBusy ()) {
				Playscript.Logger.Debug ("RxGooglePlayStore: can't begin action " + action + "; already busy with action " + s_action);
				FailAction (action, userCallback, userContext);
			} else {
				Playscript.Logger.Debug ("RxGooglePlayStore: beginning action " + action);
				s_action = action;
				s_delegate = userCallback;
				s_context = userContext;
				if (IsConnected ()) {
					beginAction();
				} else {
					Playscript.Logger.Debug ("RxGooglePlayStore: connecting");
					bool invoked = false;
					// Each connect attempt makes a new connection object; only a successful one is
					// stored in m_serviceConnection.
					var serviceConn = new InAppBillingServiceConnection (m_activity, s_pubKey);
					serviceConn.OnConnected += delegate {
						flash.net.URLLoader.enqueueAction(delegate {
							Playscript.Logger.Debug ("RxGooglePlayStore: connected");
							if (!invoked) {
								invoked = true;
								m_serviceConnection = serviceConn;
								SetupDelegates ();
								FulfillPurchases (GetPurchasedItems ());
								beginAction ();
							}
						});
					};
					serviceConn.OnDisconnected += delegate {
						flash.net.URLLoader.enqueueAction(delegate {
							Playscript.Logger.Debug ("RxGooglePlayStore: disconnected");
							if (!invoked) {
								invoked = true;
								FailAction (action, userCallback, userContext);
							}
						});
					};
					serviceConn.OnInAppBillingError += delegate(InAppBillingErrorType error, string message) {
						Playscript.Logger.Warn ("RxGooglePlayStore: OnInAppBillingError: " + error + ", " + message);
						flash.net.URLLoader.enqueueAction(delegate {
							if (!invoked) {
								invoked = true;
								FailAction (action, userCallback, userContext);
							}
						});
					};
					serviceConn.Connect ();
				}
			}
		}

		void EndAction ()
		{
			if (s_action != ACTION.NONE) {
				Playscript.Logger.Debug ("RxGooglePlayStore: ending action " + s_action);
				s_action = ACTION.NONE;
			}
		}

		/// <summary>
		/// Takes and clears the shared action, callback and context before reporting, so code run
		/// by the callback sees no action in progress.
		/// </summary>
		void FailAction ()
		{
			ACTION action = s_action;
			s_action = ACTION.NONE;
			Delegate callback = s_delegate;
			s_delegate = null;
			object context = s_context;
			s_context = null;
			FailAction (action, callback, context);
		}

		/// <summary>
		/// Failure arguments depend on the action: a catalog callback gets (false, null, context),
		/// a buy callback gets 1, and CHECK or NONE have no callback.
		/// </summary>
		void FailAction (ACTION action, Delegate callback, object context)
		{
			Playscript.Logger.Debug ("RxGooglePlayStore: failing action " + action);
			switch (action) {
			case ACTION.NONE:
				break;
			case ACTION.CHECK:
				break;
			case ACTION.CATALOG:
				if (callback != null) {
					callback.DynamicInvoke (new object[] { false, null, context });
				}
				break;
			case ACTION.BUY:
				s_pendingPurchaseProduct = null;
				s_nullSetter = 5;
				if (callback != null) {
					callback.DynamicInvoke (new object[] { 1u });
				}
				break;
			}
		}

		/// <summary>
		/// At least one item id is required. The catalog query runs on a worker thread, and the
		/// result is delivered on the action queue only if the CATALOG action is still current, so
		/// a load after OnDestroy or a failure doesn't call back twice.
		/// </summary>
		public override void LoadCatalog (_root.Array itemIds, Delegate callback, object context)
		{
			if (itemIds == null) {
				throw new ArgumentNullException ();
			}
			if (itemIds.length < 1) {
				throw new ArgumentException ();
			}
			BeginAction (ACTION.CATALOG, callback, context, async delegate() {
				var result = await Task.Run(() => {
					return _LoadCatalog(itemIds);
				});
				flash.net.URLLoader.enqueueAction (delegate {
					if (s_action == ACTION.CATALOG) {
						EndAction ();
						var theCallback = s_delegate;
						s_delegate = null;
						if (theCallback != null) {
							// Success is reported as a non-null result array.
							callback.DynamicInvoke (new object[] { result != null, result, context });
						}
					}
				});
			});
		}

		public override void Buy (string offerId, Delegate callback)
		{
			_Buy (false, offerId, callback);
		}

		/// <summary>
		/// Buying needs a loaded catalog, since the offer id is looked up in s_products. A missing
		/// catalog or unknown id fails at once without starting an action. connectionIssue is true
		/// only when Update retries after losing the connection.
		/// </summary>
		void _Buy (bool connectionIssue, string offerId, Delegate callback)
		{
			if (s_products == null || s_products.Count < 1) {
				Playscript.Logger.Warn ("RxGooglePlayStore: no products to buy");
				FailAction (ACTION.BUY, callback, null);
			} else {
				RxGooglePlayStore_Product theProduct = FindProduct (offerId);
				if (theProduct == null) {
					Playscript.Logger.Warn ("RxGooglePlayStore: product for purchase not found");
					FailAction (ACTION.BUY, callback, null);
				} else {
					BeginAction (ACTION.BUY, callback, null, delegate() {
						s_pendingPurchaseProduct = theProduct;
						s_serviceConnectionIssueDuringPurchase = connectionIssue;
						s_buyState = BUYSTATE.EVALUATE;
						s_executeBuySetter = 4;
					});
				}
			}
		}

		/// <summary>
		/// Queries product details for the given ids with billing API version 3 and type "inapp".
		/// It returns null if the bundle, response code or details list is missing or bad. Only on
		/// success does it replace s_products with the parsed products, skipping any that fail to
		/// parse.
		/// </summary>
		_root.Array _LoadCatalog (_root.Array itemIds)
		{
			var ids = new List<string>();
			foreach (object itemId in itemIds) {
				ids.Add((string)itemId);
			}

           	var iaps = new Android.OS.Bundle();
            iaps.PutStringArrayList("ITEM_ID_LIST", ids);

			Android.OS.Bundle skuDetails = m_serviceConnection.Service.GetSkuDetails(3, m_activity.PackageName, "inapp", iaps);
			if (skuDetails == null) {
				Playscript.Logger.Debug("RxGooglePlayStore: GetSkuDetails returned null");
				return null;
			}

			int response = skuDetails.GetInt("RESPONSE_CODE");
			if (response != BILLING_RESPONSE_RESULT_OK) {
				Playscript.Logger.Debug("RxGooglePlayStore: GetSkuDetails RESPONSE_CODE " + response);
				return null;
			}

			IList<string> detailsList = skuDetails.GetStringArrayList("DETAILS_LIST");
			if (detailsList == null || detailsList.Count == 0) {
				Playscript.Logger.Debug("RxGooglePlayStore: GetSkuDetails no details list");
				return null;
			}

			var products = new List<RxGooglePlayStore_Product>();
			var result = new _root.Array();
			foreach (var detail in detailsList) {
				var product = RxGooglePlayStore_Product.New(detail);
				if (product != null) {
					products.Add(product);
					result.Add(product);
				}
			}

			s_products = products;
			return result;
		}

		/// <summary>
		/// Pages through owned purchases using the continuation token until none is returned or a
		/// response is not OK. It returns null rather than an empty list when no purchase parses,
		/// so callers must check for null.
		/// </summary>
		IList<RxGooglePlayStore_Purchase> GetPurchasedItems ()
		{
			IList<RxGooglePlayStore_Purchase> purchases = null;

			string token = null;
			do {
				var result = m_serviceConnection.Service.GetPurchases (3, m_activity.PackageName, "inapp", token);

				int response = result.GetInt ("RESPONSE_CODE");
				if (response == BILLING_RESPONSE_RESULT_OK) {
					var productIds = result.GetStringArrayList ("INAPP_PURCHASE_ITEM_LIST");
					var datas = result.GetStringArrayList ("INAPP_PURCHASE_DATA_LIST");
					var signatures = result.GetStringArrayList ("INAPP_DATA_SIGNATURE_LIST");

					token = result.GetString ("INAPP_CONTINUATION_TOKEN");

					for (int i = 0; i < datas.Count; ++i) {
						string purchaseData = datas [i];
						string signature = signatures [i];
						string sku = productIds [i];

						var purchase = RxGooglePlayStore_Purchase.New (purchaseData, signature);
						if (purchase != null) {
							if (purchases == null) {
								purchases = new List<RxGooglePlayStore_Purchase> ();
							}
							purchases.Add (purchase);
						}
					}

					if (token == null) {
						break;
					}
				} else {
					// failure or no purchases
					break;
				}
			} while (true);

			return purchases;
		}

		void FulfillPurchases(IList<RxGooglePlayStore_Purchase> purchases) {
			if (CanFulfill ()) {
				if (purchases != null) {
					foreach (var purchase in purchases) {
						FulfillPurchase (purchase);
					}
				}
			}
		}

		/// <summary>
		/// A successful fulfilment is consumed on a worker thread; the optional callback runs there
		/// with whether the code was OK. An unsuccessful fulfilment skips consumption and uses code
		/// 7. If the purchase matches the pending buy waiting in FULFILLED, the code moves it to
		/// RECONCILE for the next Update.
		/// </summary>
		async public override void ConsumePurchase (Purchase purchase, bool success, Action<bool> callback = null)
		{
			int responseCode = success ? BILLING_RESPONSE_RESULT_OK : BILLING_RESPONSE_RESULT_ITEM_ALREADY_OWNED;
			if (success) {
				var result = await Task.Run (() => {
					int rc = m_serviceConnection.Service.ConsumePurchase (3, m_activity.PackageName, purchase.PurchaseToken);
					if (callback != null) {
						callback (rc == BILLING_RESPONSE_RESULT_OK);
					}
					return rc;
				});
				responseCode = result;
				
				Playscript.Logger.Debug ("RxGooglePlayStore: consumption of " + purchase.ProductId + " returned " + responseCode);
			}
			if (s_pendingPurchaseProduct != null && s_pendingPurchaseProduct.ProductId == purchase.ProductId) {
				if (s_buyState == BUYSTATE.FULFILLED) {
					s_buyResult = responseCode;
					s_buyState = BUYSTATE.RECONCILE;
				}
			}
		}


		/////////////////////////////////////////////////////////////////////
		// PRIVATE IMPL 
		/////////////////////////////////////////////////////////////////////

		bool FulfillPurchase (RxGooglePlayStore_Purchase purchase)
		{
			// Passes the purchase to the registered fulfil delegate; false tells FULFILLED_QUERY
			// that nothing was fulfilled.
			if (CanFulfill ()) {
				Playscript.Logger.Debug ("RxGooglePlayStore: FulfillPurchase");
				s_fulfillDelegate.DynamicInvoke (new object[] { purchase });
				return true;
			} else {
				return false;
			}
		}

		/// <summary>
		/// Attached once per new connection in BeginAction. The buy-related handlers change
		/// s_buyState only while it is BUYING, so late or duplicate events can't disturb another
		/// state. Errors move to RESULT with their code, a purchase moves to SUCCESS and a user
		/// cancel moves to CANCELED. The remaining handlers only log.
		/// </summary>
		void SetupDelegates () {
			m_serviceConnection.BillingHandler.BuyProductError += delegate (int responseCode, string sku) {
				Playscript.Logger.Debug ("RxGooglePlayStore: BuyProductError: " + responseCode + ", " + sku);
				flash.net.URLLoader.enqueueAction(delegate {
					if (s_buyState == BUYSTATE.BUYING) {
						s_buyResult = responseCode;
						s_buyState = BUYSTATE.RESULT;
					}
				});
			};

			m_serviceConnection.BillingHandler.OnProductPurchased += delegate (int response, Purchase purchase, string purchaseData, string purchaseSignature) {
				Playscript.Logger.Debug ("RxGooglePlayStore: OnProductPurchased: " + response + ", " + purchase + ", " + purchaseData + ", " + purchaseSignature);
				flash.net.URLLoader.enqueueAction(delegate {
					if (s_buyState == BUYSTATE.BUYING) {
						s_buyState = BUYSTATE.SUCCESS;
					}
				});
			};

			m_serviceConnection.BillingHandler.OnProductPurchasedError += delegate (int responseCode, string sku) {
				Playscript.Logger.Debug ("RxGooglePlayStore: OnProductPurchasedError: " + responseCode + ", " + sku);
				flash.net.URLLoader.enqueueAction(delegate {
					if (s_buyState == BUYSTATE.BUYING) {
						s_buyResult = responseCode;
						s_buyState = BUYSTATE.RESULT;
					}
				});
			};

			m_serviceConnection.BillingHandler.InAppBillingProcesingError += delegate (string message) {
				Playscript.Logger.Debug ("RxGooglePlayStore: InAppBillingProcesingError: " + message);
			};

			m_serviceConnection.BillingHandler.OnGetProductsError += delegate (int responseCode, Android.OS.Bundle ownedItems) {
				Playscript.Logger.Debug ("RxGooglePlayStore: OnGetProductsError: " + responseCode + ", " + ownedItems);
			};

			m_serviceConnection.BillingHandler.OnInvalidOwnedItemsBundleReturned += delegate (Android.OS.Bundle ownedItems) {
				Playscript.Logger.Debug ("RxGooglePlayStore: OnInvalidOwnedItemsBundleReturned: " + ownedItems);
			};

			m_serviceConnection.BillingHandler.OnPurchaseConsumed += delegate (string token) {
				Playscript.Logger.Debug ("RxGooglePlayStore: OnPurchaseConsumed: " + token);
			};

			m_serviceConnection.BillingHandler.OnPurchaseConsumedError += delegate (int responseCode, string token) {
				Playscript.Logger.Debug ("RxGooglePlayStore: OnPurchaseConsumedError: " + responseCode + ", " + token);
			};

			m_serviceConnection.BillingHandler.OnPurchaseFailedValidation += delegate (Purchase purchase, string purchaseData, string purchaseSignature) {
				Playscript.Logger.Debug ("RxGooglePlayStore: OnPurchaseFailedValidation: " + purchase + ", " + purchaseData + ", " + purchaseSignature);
			};

			m_serviceConnection.BillingHandler.OnUserCanceled += delegate () {
				Playscript.Logger.Debug ("RxGooglePlayStore: OnUserCanceled");
				flash.net.URLLoader.enqueueAction(delegate {
					if (s_buyState == BUYSTATE.BUYING) {
						s_buyState = BUYSTATE.CANCELED;
					}
				});
			};

			m_serviceConnection.BillingHandler.QueryInventoryError += delegate (int responseCode, Android.OS.Bundle skuDetails) {
				Playscript.Logger.Debug ("RxGooglePlayStore: QueryInventoryError: " + responseCode + ", " + skuDetails);
			};
		}

		/// <summary>
		/// Only reports while a BUY action is active. The callback is taken and the action ended
		/// before invoking it, so the callback can start a new action.
		/// </summary>
		void CallPurchaseCallback (uint result)
		{
			if (s_action == ACTION.BUY) {
				var cb = s_delegate;
				s_delegate = null;
				EndAction ();
				if (cb != null) {
					cb.DynamicInvoke (new object[] { result });
				}
			}
		}


	}
}
