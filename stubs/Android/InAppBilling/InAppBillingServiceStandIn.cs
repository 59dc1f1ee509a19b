// Stand-in for Google Play's in-app billing service (what Xamarin.InAppBilling's connection talks to). There is no
// store here: it answers unpaid. It knows the products of the store console's catalog (products.csv: the product ids
// the game's store sells, with their prices), nothing is owned, and buying fails with BILLING_UNAVAILABLE, unless a
// test's own call sets otherwise (AddProduct, PurchasesSucceed). Answers use the real service's bundle keys and
// response codes.
using System;
using System.Collections.Generic;
using System.IO;
using System.Text.Json;
using Android.OS;

namespace Xamarin.InAppBilling
{
	public sealed class InAppBillingServiceStandIn : IInAppBillingService
	{
		public const int ResultOk = 0;
		public const int ResultBillingUnavailable = 3;
		public const int ResultItemAlreadyOwned = 7;
		public const int ResultItemNotOwned = 8;

		/// <summary>The one service of the process, which every connection binds to.</summary>
		public static readonly InAppBillingServiceStandIn Current = new InAppBillingServiceStandIn();

		sealed class Owned
		{
			public string ProductId;
			public string Data;
			public string Signature;
			public string Token;
		}

		readonly object m_lock = new object();
		readonly Dictionary<string, string> m_skuDetails = new Dictionary<string, string>();
		readonly List<Owned> m_owned = new List<Owned>();

		InAppBillingServiceStandIn()
		{
			AddCatalog();
		}

		/// <summary>The store console's catalog (products.csv, which the Samsung stand-in lists too): each product's id, price
		/// and currency.</summary>
		internal static IEnumerable<string[]> CatalogProducts()
		{
			using (var reader = new StreamReader(typeof(InAppBillingServiceStandIn).Assembly.GetManifestResourceStream("products.csv")))
			{
				reader.ReadLine();
				string line;
				while ((line = reader.ReadLine()) != null)
					yield return line.Split(',');
			}
		}

		/// <summary>Makes the catalog's products known.</summary>
		void AddCatalog()
		{
			foreach (string[] fields in CatalogProducts())
			{
				AddProduct(JsonSerializer.Serialize(new Dictionary<string, object>
				{
					{ "productId", fields[0] }, { "type", "inapp" }, { "price", fields[1] + " " + fields[2] },
					{ "price_amount_micros", (long)(decimal.Parse(fields[1], System.Globalization.CultureInfo.InvariantCulture) * 1000000) },
					{ "price_currency_code", fields[2] },
				}));
			}
		}

		/// <summary>Whether a purchase goes through (false: buying fails with BILLING_UNAVAILABLE).</summary>
		public bool PurchasesSucceed { get; set; }

		/// <summary>Makes a product known, by its SKU details JSON (which names its "productId").</summary>
		public void AddProduct(string skuDetailsJson)
		{
			lock (m_lock)
			{
				m_skuDetails[Field(skuDetailsJson, "productId")] = skuDetailsJson;
			}
		}

		/// <summary>Forgets every product a test added and every purchase, and refuses purchases again.</summary>
		public void Reset()
		{
			lock (m_lock)
			{
				m_skuDetails.Clear();
				m_owned.Clear();
				PurchasesSucceed = false;
			}
			AddCatalog();
		}

		static string Field(string json, string name)
		{
			using (var doc = JsonDocument.Parse(json))
			{
				JsonElement value;
				return doc.RootElement.TryGetProperty(name, out value) ? value.GetString() : null;
			}
		}

		public Bundle GetSkuDetails(int apiVersion, string packageName, string type, Bundle skusBundle)
		{
			var details = new List<string>();
			var ids = skusBundle != null ? skusBundle.GetStringArrayList("ITEM_ID_LIST") : null;
			lock (m_lock)
			{
				if (ids != null)
					foreach (var id in ids)
					{
						string json;
						if (id != null && m_skuDetails.TryGetValue(id, out json))
							details.Add(json);
					}
			}
			var result = new Bundle();
			result.PutInt("RESPONSE_CODE", ResultOk);
			result.PutStringArrayList("DETAILS_LIST", details);
			return result;
		}

		public Bundle GetPurchases(int apiVersion, string packageName, string type, string continuationToken)
		{
			var ids = new List<string>();
			var datas = new List<string>();
			var signatures = new List<string>();
			lock (m_lock)
			{
				foreach (var o in m_owned)
				{
					ids.Add(o.ProductId);
					datas.Add(o.Data);
					signatures.Add(o.Signature);
				}
			}
			var result = new Bundle();
			result.PutInt("RESPONSE_CODE", ResultOk);
			result.PutStringArrayList("INAPP_PURCHASE_ITEM_LIST", ids);
			result.PutStringArrayList("INAPP_PURCHASE_DATA_LIST", datas);
			result.PutStringArrayList("INAPP_DATA_SIGNATURE_LIST", signatures);
			return result;
		}

		public int ConsumePurchase(int apiVersion, string packageName, string purchaseToken)
		{
			lock (m_lock)
			{
				return m_owned.RemoveAll(o => o.Token != null && o.Token == purchaseToken) > 0 ? ResultOk : ResultItemNotOwned;
			}
		}

		/// <summary>Buys a product: the new purchase's data and signature, or the failing response code.</summary>
		internal int Buy(string packageName, string productId, out Purchase purchase, out string data, out string signature)
		{
			purchase = null;
			data = null;
			signature = null;
			lock (m_lock)
			{
				if (!PurchasesSucceed)
					return ResultBillingUnavailable;
				if (m_owned.Exists(o => o.ProductId == productId))
					return ResultItemAlreadyOwned;
				long now = DateTimeOffset.UtcNow.ToUnixTimeMilliseconds();
				purchase = new Purchase
				{
					OrderId = "standin." + now,
					PackageName = packageName,
					ProductId = productId,
					PurchaseTime = now,
					PurchaseState = 0,
					DeveloperPayload = "",
					PurchaseToken = Guid.NewGuid().ToString("N"),
				};
				data = JsonSerializer.Serialize(new Dictionary<string, object>
				{
					{ "orderId", purchase.OrderId }, { "packageName", purchase.PackageName }, { "productId", purchase.ProductId },
					{ "purchaseTime", purchase.PurchaseTime }, { "purchaseState", purchase.PurchaseState },
					{ "developerPayload", purchase.DeveloperPayload }, { "purchaseToken", purchase.PurchaseToken },
				});
				signature = "";
				m_owned.Add(new Owned { ProductId = productId, Data = data, Signature = signature, Token = purchase.PurchaseToken });
				return ResultOk;
			}
		}
	}
}
