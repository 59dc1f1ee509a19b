/*
 * Fetches paywall offers from a server and turns the JSON reply into offer objects for a callback.
 * Load and LoadFlashSaleOffer both go through _Load, which builds the query from the game ID, the
 * player key and the channel. It sends that query to the URL taken from the paywall_url launch
 * parameter and hands the reply to OnResponse. OnResponse parses each entry of the reply's offers
 * array into an RxInAppPurchasingOffer and passes the collected list to the caller's callback. The
 * class keeps no state between calls.
 */
using System;
using PlayScript;
using flash.net;

namespace engine
{
    public class RxPlatform_MobilePaywall : _root.Object
    {
        public RxPlatform_MobilePaywall() {
        }
        
        /// <summary>
        /// Requests the general offer list; passing a null offer id leaves the offer parameter out
        /// of the query.
        /// </summary>
        public static void Load(Delegate callback) {
            _Load(null, callback);
        }
        
        /// <summary>
        /// Requests one flash-sale offer. A null or empty id throws before any request is sent,
        /// because _Load treats null as meaning no offer filter.
        /// </summary>
        public static void LoadFlashSaleOffer(string offerId, Delegate callback) {
            if (offerId == null || offerId.Length < 1) {
                throw new _root.ArgumentError("");
            }
            _Load(offerId, callback);
        }
        
        private static void _Load(string offerId, Delegate callback) {
			string url = GetPaywallURL();
			URLVariables variables = new URLVariables();
			((dynamic)variables)["game"] = engine.network.RxPlatform.GetGameID();
			((dynamic)variables)["rumPlayer"] = engine.network.RxUserCredentials.GetRumPlayerGukey();
			((dynamic)variables)["channelId"] = GetChannel();
			((dynamic)variables)["format"] = "json";
            if (offerId != null) {
                ((dynamic)variables)["offer"] = offerId;
            }
			
			engine.mobile.RxInAppPurchasing.LogDebug("paywall query: " + variables, null);
			// A null response is logged with its HTTP status and still forwarded to OnResponse, so
			// the caller's callback also runs for a failed request.
			engine.network.RxPlatform._Request(url, "", variables, new Action<object, URLVariables, int>((object response, URLVariables responseVariables, int status) => {
				if (response == null) {
					engine.mobile.RxInAppPurchasing.Log("Prepare Cashin Failed with HTTP code: " + status, null);
				}
				OnResponse(response, callback);
			}), false);
		}

		/// <summary>
		/// Drops any query string from the configured URL, so "a/b?c=1" becomes "a/b" and the
		/// variables built in _Load are the only query sent. A '?' at index 0 leaves the string
		/// unchanged, since p must be above 0.
		/// </summary>
		private static string GetPaywallURL() {
			string url = engine.core.RxLaunchParameters.GetString("paywall_url");
			int p = url.IndexOf('?');
			if (p > 0) {
				url = url.Substring(0, p);
			}
			return url;
		}

		/// <summary>
		/// Returns "aos" on every call.
		/// </summary>
		private static string GetChannel() {
			string channel = null;
			{
				channel = "aos";
			}
			return channel;
		}
		
		/// <summary>
		/// Without a callback nothing is parsed. A null response hands the callback a single null
		/// argument. Otherwise offers stays null unless the offers property exists and every entry
		/// parses, because it is only assigned after the loop. An empty array gives an empty list
		/// plus a warning.
		/// </summary>
		private static void OnResponse(object response, Delegate callback) {
		
			if (callback == null) {
				return;
			}
			
			if (response == null) {
				callback.DynamicInvoke(new object[] { null });
				return;
			}
			
			_root.Vector<engine.mobile.RxInAppPurchasingOffer> offers = null;
			_root.Vector<engine.mobile.RxInAppPurchasingOffer> tmp = new _root.Vector<engine.mobile.RxInAppPurchasingOffer>(0u, false);
			
			try
			{
                if (PlayScript.Dynamic.hasOwnProperty(response, "offers")) {
                    _root.Array a = ((dynamic)response)["offers"];
                    if (a.length > 0) {
                        for (uint i = 0; i < a.length; ++i) {
                            dynamic json = a[i];
                            
                            // End times that are not above 0 become 0.
                            uint endTime = (json["endTime"] > 0 ? (uint)json["endTime"] : 0u);

                            double price = json["price"];
                            double originalPrice = json["originalPrice"];
                            int discountRate = 0;
                            // The discount is the percentage off the original price, truncated
                            // toward zero. For example, price 2 and originalPrice 3 give 100 -
                            // 66.67 = 33.33, which is stored as 33. Equal prices skip the division
                            // and keep 0.
                            if (originalPrice != price) {
                                discountRate = (int)(100.0 - 100.0 * price / originalPrice);
                            }
                            
                            string offerId = json["offerId"];
                            string gameItem = json["items"];
                            // Offers from the paywall carry an empty bundle id.
                            string bundleId = "";
                            string currency = json["currency"];
                            double priceInCents = json["priceInCents"];
                            
                            engine.mobile.RxInAppPurchasingOffer offer = new engine.mobile.RxInAppPurchasingOffer(offerId, gameItem, bundleId, currency, price, originalPrice, priceInCents, discountRate, endTime);
                            tmp.push(offer);
                        }
                    }
                    else {
                        engine.mobile.RxInAppPurchasing.LogWarning("paywall responded with 0 offers", null);
                    }
                    offers = tmp;
                }
                else {
                    engine.mobile.RxInAppPurchasing.Log("Invalid paywall response", response);
                }
			}
			catch (Exception)
			{
				engine.mobile.RxInAppPurchasing.LogWarning("exception while parsing paywall response", null);
            }
            callback.DynamicInvoke(offers);
		}
    }
}
