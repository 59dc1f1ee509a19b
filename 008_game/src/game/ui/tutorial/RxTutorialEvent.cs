/*
 * Defines tutorial start and complete event types with no payload; clone is not overridden, so a
 * re-dispatched copy is made by the base Event class.
 */
using PlayScript;
using _root;
using flash.events;

namespace game.ui.tutorial
{
	public class RxTutorialEvent : Event
	{
		/*
		/////////////////////////////////////////////////////////////////
		// Class constants
		/////////////////////////////////////////////////////////////////
		*/
		
		public const string START = "start";
		/// <summary>
		/// This string equals Flash's standard Event.COMPLETE value, so complete listeners on the
		/// same target also catch standard complete events.
		/// </summary>
		public const string COMPLETE = "complete";
		

		/*
		/////////////////////////////////////////////////////////////////
		// Constructor
		/////////////////////////////////////////////////////////////////
		*/
		public RxTutorialEvent (string type, bool bubbles = false, bool cancelable = false) 	: base(type, bubbles, cancelable)
		{
		}
	}
}
