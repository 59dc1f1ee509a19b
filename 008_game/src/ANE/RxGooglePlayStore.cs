using System;
using System.Collections.Generic;
using System.Globalization;
using System.Text.Json;
using Xamarin.InAppBilling;

namespace ANE
{
	/// <summary>
	/// The Google Play store as the game sees it: one action at a time (check, catalog or buy),
	/// with its state kept in statics so that the Android implementation, which the app creates
	/// as the instance, drives it frame by frame from Update.
	/// </summary>
	public abstract class RxGooglePlayStore
	{
		public enum BUYSTATE
		{
			NONE,
			EVALUATE,
			BUYING,
			SUCCESS,
			CANCELED,
			RESULT,
			ERROR,
			RECOVER,
			FULFILLED_STATUS,
			FULFILLED_QUERY,
			FULFILLED,
			RECONCILE
		}

		protected static RxGooglePlayStore s_instance = null;

		public static RxGooglePlayStore instance {
			get { return s_instance; }
		}

		protected static ACTION s_action = ACTION.NONE;
		protected static BUYSTATE s_buyState = BUYSTATE.NONE;
		protected static int s_buyResult = 0;
		protected static RxGooglePlayStore_Product s_pendingPurchaseProduct = null;
		protected static Delegate s_delegate = null;
		protected static object s_context = null;
		protected static string s_pubKey = null;
		protected static Delegate s_fulfillDelegate = null;
		protected static IList<RxGooglePlayStore_Product> s_products = null;
		protected static bool s_serviceConnectionIssueDuringPurchase = false;

		public void SetPublicKey(string key)
		{
			s_pubKey = key;
		}

		public void SetFulfillCallback(Action<RxGooglePlayStore_Purchase> callback)
		{
			s_fulfillDelegate = callback;
		}

		public bool IsBusy()
		{
			return s_action != ACTION.NONE;
		}

		/// <summary>
		/// A purchase can be handed on only once the game has asked for purchases and is logged
		/// in to the transaction server, which checks each one.
		/// </summary>
		protected bool CanFulfill()
		{
			return s_fulfillDelegate != null && game.network.RxTransactionServer.instance != null
				&& game.network.RxTransactionServer.instance.IsLoggedIn();
		}

		protected RxGooglePlayStore_Product FindProduct(string productId)
		{
			if (s_products != null) {
				foreach (var product in s_products) {
					if (product.ProductId == productId) {
						return product;
					}
				}
			}
			return null;
		}

		public abstract void Update();
		public abstract void OnDestroy();
		public abstract void CheckPurchases();
		public abstract void LoadCatalog(_root.Array itemIds, Delegate callback, object context);
		public abstract void Buy(string offerId, Delegate callback);
		public abstract void ConsumePurchase(Purchase purchase, bool success, Action<bool> callback = null);
	}

	/// <summary>
	/// A product of the store's catalog, read from one SKU details JSON string.
	/// </summary>
	public class RxGooglePlayStore_Product : Product
	{
		public double PriceAmount;
		public string PriceCurrencyCode;
		public string PriceLocale;

		/// <summary>
		/// Returns null for details that are not a JSON object with a productId.
		/// </summary>
		public static RxGooglePlayStore_Product New(string json)
		{
			try {
				using (JsonDocument doc = JsonDocument.Parse(json)) {
					JsonElement root = doc.RootElement;
					JsonElement value;
					if (!root.TryGetProperty("productId", out value)) {
						return null;
					}
					var product = new RxGooglePlayStore_Product();
					product.ProductId = value.GetString();
					if (root.TryGetProperty("price_amount_micros", out value)) {
						product.PriceAmount = (value.ValueKind == JsonValueKind.String ? double.Parse(value.GetString(), CultureInfo.InvariantCulture) : value.GetDouble()) / 1000000.0;
					}
					if (root.TryGetProperty("price_currency_code", out value)) {
						product.PriceCurrencyCode = value.GetString();
					}
					// The details carry no locale: prices are shown in the device's own.
					product.PriceLocale = CultureInfo.CurrentCulture.Name;
					return product;
				}
			} catch (Exception) {
				return null;
			}
		}
	}

	/// <summary>
	/// A purchase as the store reported it: its JSON data and the signature over that data.
	/// </summary>
	public class RxGooglePlayStore_Purchase : Purchase
	{
		public string PurchaseData;
		public string DataSignature;

		/// <summary>
		/// Returns null for data that is not a JSON object with a productId.
		/// </summary>
		public static RxGooglePlayStore_Purchase New(string purchaseData, string signature)
		{
			try {
				using (JsonDocument doc = JsonDocument.Parse(purchaseData)) {
					JsonElement root = doc.RootElement;
					JsonElement value;
					if (!root.TryGetProperty("productId", out value)) {
						return null;
					}
					var purchase = new RxGooglePlayStore_Purchase();
					purchase.ProductId = value.GetString();
					purchase.PurchaseData = purchaseData;
					purchase.DataSignature = signature;
					if (root.TryGetProperty("orderId", out value)) {
						purchase.OrderId = value.GetString();
					}
					if (root.TryGetProperty("purchaseState", out value)) {
						purchase.PurchaseState = value.GetInt32();
					}
					if (root.TryGetProperty("purchaseToken", out value)) {
						purchase.PurchaseToken = value.GetString();
					}
					return purchase;
				}
			} catch (Exception) {
				return null;
			}
		}
	}
}
