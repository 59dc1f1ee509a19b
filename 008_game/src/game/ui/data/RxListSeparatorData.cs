/*
 * Holds the locale id for a list separator entry; the constructor stores its argument through the
 * localeId property, which reads and writes the backing field with no checks.
 */
using PlayScript;
using _root;
using flash.events;

namespace game.ui.data
{
	public class RxListSeparatorData : Object
	{
		/*
		/////////////////////////////////////////////////////////////////
		// Class members
		/////////////////////////////////////////////////////////////////
		*/

		private string m_localeId = null;
		public virtual string localeId
		{
			get
			{
				return m_localeId;
			}
			set
			{
				m_localeId = value;
			}
		}

		
		
		/*
		/////////////////////////////////////////////////////////////////
		// Constructor
		/////////////////////////////////////////////////////////////////
		*/
		public RxListSeparatorData (string localeId = null) 	: base()
		{
            // The constructor assigns through the virtual property rather than the field, so a
            // subclass override of the setter also runs during construction.
            this.localeId = localeId;
		}
	}
}
