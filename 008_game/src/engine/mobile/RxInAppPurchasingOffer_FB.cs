/*
 * Adds a currency prefix to an offer and takes the price locale from the current localization
 * setting instead of a parameter.
 */
using game.localization;
namespace engine.mobile {
	public class RxInAppPurchasingOffer_FB: RxInAppPurchasingOffer {
		private string m_currencyPrefix;
		
		public RxInAppPurchasingOffer_FB(string offerId, string gameItem, string currency, string currencyPrefix, double price, double originalPrice, double priceInCents, double discountRate, double expirationTime) : base(offerId, gameItem, RxLocalizationManager.GetLocale(), currency, price, originalPrice, priceInCents, discountRate, expirationTime) {
			m_currencyPrefix = currencyPrefix;
		}
		
		public virtual string currencyPrefix {
			get { return m_currencyPrefix; }
		}
	}
}
