/*
 * Wraps a StoreKit payment transaction together with its receipt and an error code. The id getters
 * read through to the wrapped transaction. They return null instead of failing when the
 * transaction, or its payment, is missing.
 */
using System;
using PlayScript;
using ANE;

namespace engine.ios
{
        public class RxStoreKitTransaction : _root.Object
        {
            private SKPaymentTransaction m_skTransaction;
            private string m_receipt;
            /// <summary>
            /// Stays -1 unless the caller passes another code, and no member changes it afterwards.
            /// </summary>
            private int m_errorCode;

            public RxStoreKitTransaction(SKPaymentTransaction skTransaction, string receipt, int errorCode = -1) { 
                m_skTransaction = skTransaction;
                m_receipt = receipt;
                m_errorCode = errorCode;
            }

            public virtual string transactionId {
                get {
                    string id = null;
                    if (m_skTransaction != null) {
                        id = m_skTransaction.transactionIdentifier;
                    }
                    return id;
                }
            }
            
            public virtual string productId {
                get {
                    string id = null;
                    // Both the transaction and its payment must be present; otherwise the product
                    // id is null.
                    if (m_skTransaction != null && m_skTransaction.payment != null) {
                        id = m_skTransaction.payment.productIdentifier;
                    }
                    return id;
                }
            }

			public virtual string receipt {
                get{
                    return m_receipt;
                }
            }
            
			public virtual SKPaymentTransaction skTransaction {
                get{
                    return m_skTransaction;
                }
            }
            
            public virtual int errorCode {
                get{
                    return m_errorCode;
                }
            }
		}
}
