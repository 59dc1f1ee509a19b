/*
 * Stores one purchasable offer, with its prices, locale, currency and optional expiry, and formats
 * its prices for display. Identity and price fields are checked once in the constructor, and after
 * that only offerId, gameItem and bundleId can change.
 */
using System;
using _root;
using game.localization;
using PlayScript.DynamicRuntime;
namespace engine.mobile {
	public class RxInAppPurchasingOffer: _root.Object {
		private double m_price;
		
		private double m_originalPrice;
		
		private double m_priceInCents;
		
		private double m_discountRate;
		
		private double m_expirationTime_sec;
		
		private string m_offerId;
		
		private string m_gameItem;
		
		private string m_priceLocale;
		
		private string m_currency;
		
		private string m_bundleId;
		
		/// <summary>
		/// Throws ArgumentError for any null string or for a negative price or originalPrice.
		/// priceInCents and discountRate are not checked, and expirationTime is in seconds.
		/// </summary>
		public RxInAppPurchasingOffer(string offerId, string gameItem, string priceLocale, string currency, double price, double originalPrice, double priceInCents, double discountRate, double expirationTime) : base() {
			if (offerId == null) {
				throw new ArgumentError();
			}
			if (gameItem == null) {
				throw new ArgumentError();
			}
			if (priceLocale == null) {
				throw new ArgumentError();
			}
			if (currency == null) {
				throw new ArgumentError();
			}
			if (price < 0d) {
				throw new ArgumentError();
			}
			if (originalPrice < 0d) {
				throw new ArgumentError();
			}
			this.m_offerId = offerId;
			this.m_gameItem = gameItem;
			this.m_priceLocale = priceLocale;
			this.m_currency = currency;
			this.m_price = price;
			this.m_originalPrice = originalPrice;
			this.m_priceInCents = priceInCents;
			this.m_discountRate = discountRate;
			this.m_expirationTime_sec = expirationTime;
		}
		
		public virtual string offerId {
			get { return this.m_offerId; }
			set { this.m_offerId = value; }
		}
		
		public virtual string gameItem {
			get { return this.m_gameItem; }
			set { this.m_gameItem = value; }
		}
		
		public virtual string priceLocale {
			get { return this.m_priceLocale; }
		}
		
		public virtual string currency {
			get { return this.m_currency; }
		}
		
		public virtual string formattedPrice {
			get { return FormatPrice(this.m_price, this.m_priceLocale, this.m_currency); }
		}
		
		public virtual string formattedOriginalPrice {
			get { return FormatPrice(this.m_originalPrice, this.m_priceLocale, this.m_currency); }
		}
		
		public virtual double price {
			get { return this.m_price; }
		}
		
		public virtual double originalPrice {
			get { return this.m_originalPrice; }
		}
		
		public virtual double priceInCents {
			get { return this.m_priceInCents; }
		}
		
		public virtual double discountRate {
			get { return this.m_discountRate; }
		}
		
		public virtual double expirationTime {
			get { return this.m_expirationTime_sec; }
		}
		
		/// <summary>
		/// Converts the stored seconds to milliseconds for date formatting; for example, 1.5 gives
		/// 1500.
		/// </summary>
		public virtual double expirationTime_ms {
			get { return (this.m_expirationTime_sec * 1000d); }
		}
		
		/// <summary>
		/// Zero or a negative value means the offer never expires.
		/// </summary>
		public virtual bool expires {
			get { return (this.m_expirationTime_sec > 0d); }
		}
		
		/// <summary>
		/// Only an original price above the current price counts as a discount, whatever
		/// discountRate holds.
		/// </summary>
		public virtual bool discounted {
			get { return (this.m_price < this.m_originalPrice); }
		}
		
		public virtual string bundleId {
			get { return this.m_bundleId; }
			set { this.m_bundleId = value; }
		}
		
		public virtual string formatGivenPrice(double tobeformatted) {
			return FormatPrice(tobeformatted, this.m_priceLocale, this.m_currency);
		}
		
		/// <summary>
		/// Formats with the offer's locale first and retries with en-us if the formatter throws.
		/// </summary>
		private static string FormatPrice(double price, string locale, string currency) {
			string formattedPrice = null;
			// "KG" skips the locale formatter; for example, price 50 gives "K 50 KREDS".
			if (currency == "KG") {
				formattedPrice = "K " + PSConverter.ImplicitToString((object)PSConverter.ToInt(price)) + " KREDS";
				return formattedPrice;
			}
			try {
				formattedPrice = RxCurrencyFormatter_ios.FormatCurrency(price, locale, currency);
			} catch (Exception) {
				formattedPrice = RxCurrencyFormatter_ios.FormatCurrency(price, "en-us", currency);
			}
			return formattedPrice;
		}
		
		private static readonly object s_currencySymbolMap = Object_fn.Object(new string[] { "USD", "CAD", "AUD", "NZD", "GBP", "EUR", "JPY", "CNY", "ITL" }, new object[] { "$", "$", "$", "$", "£", "€", "¥", "¥", "₤" });
	}
}
