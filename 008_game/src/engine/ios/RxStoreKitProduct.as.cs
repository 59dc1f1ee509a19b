/*
 * Holds one StoreKit product together with the transaction details reported for it. Every value is
 * set in the constructor and afterwards only read through the virtual getters. Currency is looked
 * up from the price locale on each read. toString gives a short summary for logging.
 */
using System;
using PlayScript;
using game.localization;

namespace engine.ios
{
        public class RxStoreKitProduct : _root.Object
        {
            private string m_productId;
            private string m_localizedTitle;
            private string m_localizedDescription;
            private string m_priceLocale;
            private string m_transactionId;
            private string m_transactionReceipt;
            private object m_transactionObject;
            private int m_errorCode;
            /// <summary>
            /// Starts as NaN, but the constructor always assigns the given price.
            /// </summary>
            private double m_price = double.NaN;

            /// <summary>
            /// errorCode defaults to 0 when omitted. transactionObject is kept as passed and never
            /// inspected here.
            /// </summary>
            public RxStoreKitProduct(string productIdentifier, string localizedTitle, string localizedDescription, double price, string priceLocale, string transactionId, string transactionReceipt, object transactionObject, int errorCode = 0) {
                m_productId = productIdentifier;
                m_localizedTitle = localizedTitle;
                m_localizedDescription = localizedDescription;
                m_price = price;
                m_priceLocale = priceLocale;
                m_transactionId = transactionId;
                m_transactionReceipt = transactionReceipt;
                m_transactionObject = transactionObject;
                m_errorCode = errorCode;
            }

			public virtual string productID {
                get{
                    return m_productId;
                }
            }
			
			public virtual string localizedTitle {
                get{
                    return m_localizedTitle;
                }
            }
			
			public virtual string localizedDescription {
                get{
                    return m_localizedDescription;
                }
            }
			
			public virtual double price {
                get{
                    return m_price;
                }
            }
			
			public virtual string priceLocale {
                get{
                    return m_priceLocale;
                }
            }
			
			/// <summary>
			/// Returns null when the locale is null or empty. Otherwise it returns whatever
			/// RxCurrencyFormatter_ios maps the locale to.
			/// </summary>
			public virtual string currency {
                get{
                    string code = null;
                    if (!string.IsNullOrEmpty(m_priceLocale)) {
                        code = RxCurrencyFormatter_ios.CurrencyCodeForLocale(m_priceLocale);
                    }
                    return code;
                }
            }
			
			public virtual string transactionID {
                get{
                    return m_transactionId;
                }
            }
			
			public virtual string transactionReceipt {
                get{
                    return m_transactionReceipt;
                }
            }
			
			public virtual object transactionObject {
                get{
                    return m_transactionObject;
                }
            }
			
			public virtual int errorCode {
                get{
                    return m_errorCode;
                }
            }

            /// <summary>
            /// Puts the id and title in quotes, then the price and locale. For id p1, title T,
            /// price 0.99 and locale L, the result is "p1", "T", 0.99 (L).
            /// </summary>
            public override string toString() {
                return "\"" + m_productId + "\", \"" + m_localizedTitle + "\", " + m_price + " (" + m_priceLocale + ")";
            }
        }
}
