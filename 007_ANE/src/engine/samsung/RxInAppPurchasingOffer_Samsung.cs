/*
 * Defines a Samsung store offer that also keeps a currency symbol and a formatted price string,
 * and passes a fixed "en-us" locale to the base offer. It also defines a holder that pairs a
 * catalog-load callback with the offers it asked about.
 */
using System;

using engine.core;
using engine.mobile;

using _root;

namespace engine.samsung
{
	public class RxInAppPurchasingOffer_Samsung : RxInAppPurchasingOffer
	{
		private string m_currencySymbol;
		private string m_priceString;
		
		public RxInAppPurchasingOffer_Samsung(string offerId, string gameItem,
									 string currency, string currencySymbol, string priceStr,
									 double price, double originalPrice, double priceInCents, 
									 double discountRate, double expirationTime)
									: base(offerId, gameItem, "en-us", currency, price, originalPrice, priceInCents, discountRate, expirationTime)
		{
			m_currencySymbol = currencySymbol;
			m_priceString = priceStr;
		}
	}

	public class SamsungIAPContext
	{
	    public Delegate callback;
	    public Vector<engine.mobile.RxInAppPurchasingOffer> offers;
	}
} // namespace
