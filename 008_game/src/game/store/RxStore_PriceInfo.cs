/*
 * Holds a store price as an integer amount plus an integer currency code. The values are set
 * directly or parsed from space-separated "price currency" text, and RxStore turns the currency
 * name into a code.
 */
using PlayScript;
using System;
using System.Collections;

using PlayScript.DynamicRuntime;
using System.Collections.Generic;
using PlayScript.Expando;
using Error = System.ApplicationException;
using ArgumentError = System.ArgumentException;
using Namespace = System.String;
using XML = System.Xml.XmlElement;
using XMLList = System.Collections.Generic.IEnumerable<System.Xml.XmlElement>;


namespace game.store
{
	public class RxStore_PriceInfo : _root.Object
	{
		
		
		/// <summary>
		/// Both fields stay 0 until Init or one of the parse methods runs, and a failed currency
		/// lookup leaves m_currency at -1.
		/// </summary>
		protected int m_price;
		protected int m_currency;

		public RxStore_PriceInfo(int price = 0, int currency = 0):base()
		{
			this.Init(price, currency);
		}
		public virtual int price
		{
			
			get
			{
				return this.m_price;
			}
		}
		public virtual int currency
		{
			
			get
			{
				return this.m_currency;
			}
		}
		public virtual void Init(int price, int currency)
		{
			this.m_price = price;
			this.m_currency = currency;
		}
		
		public virtual bool InitWithCSVString(string csvString)
		{
			// A null or empty string is falsy here, so the method returns false without touching
			// either field.
			if (PSConverter.ToBoolean(csvString))
			{
				_root.Array currencyWithPrice = _root.String.split((string)csvString, (object)" ", Int32.MaxValue);
				// Exactly two tokens are required: "100 gold" gives 100 and "gold", but any text
				// that splits into one or three tokens is rejected.
				if (currencyWithPrice != null && currencyWithPrice.length == (uint)(2))
				{
					return this.InitWithCurrencyName(PSConverter.ToInt(currencyWithPrice[0]), PSConverter.ToString(currencyWithPrice[1]));
				}
			}//End if
			return false;
		}//End function
		
		public virtual bool InitWithCurrencyName(int price, string currencyString)
		{
			// The price is stored even when the currency lookup fails, so the return value is the
			// only failure signal.
			this.m_price = price;
			this.m_currency = RxStore.GetCurrencyFromString(currencyString);
			return this.m_currency != -1;
		}//End function
	}//End class

}
