/*
 * Carries a dropdown button's settings: a locale id with optional parameters, a count and the
 * collection of items it lists, each behind a plain get/set property.
 */
using PlayScript;
using System;
using _root;

namespace game.ui.data
{
	public class RxDropdownData : _root.Object
	{
		private string m_buttonLocaleId;
		private _root.Array m_buttonLocaleIdParams;
		private int m_buttonCount;
		
		private RxArrayCollection m_dropdownItems;
		
		
		
		/// <summary>
		/// All arguments are optional; the locale parameters stay null until set through
		/// buttonLocaleIdParams.
		/// </summary>
		public RxDropdownData(string buttonLocaleId = null, RxArrayCollection items = null, int count = 0)
		{
			m_buttonLocaleId = buttonLocaleId;
			m_dropdownItems = items;
			m_buttonCount = count;
		}
		
		
		
		public virtual string buttonLocaleId { get { return m_buttonLocaleId; } set { m_buttonLocaleId = value; } }
		
		public virtual _root.Array buttonLocaleIdParams { get { return m_buttonLocaleIdParams; } set { m_buttonLocaleIdParams = value; } }
		
		public virtual int buttonCount { get { return m_buttonCount; } set { m_buttonCount = value; } }
		
		public virtual RxArrayCollection dropdownItems { get { return m_dropdownItems; } set { m_dropdownItems = value; } }
	}
}
