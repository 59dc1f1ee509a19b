/*
 * Holds the name, argument and target of a tutorial bypass condition as public strings. They are
 * copied straight from the constructor's optional arguments, and each is null when omitted.
 */
using PlayScript;
using _root;
using flash.events;

namespace game.ui.tutorial
{
	public class RxTutorialBypassCondition : Object
	{
		/*
		/////////////////////////////////////////////////////////////////
		// Class members
		/////////////////////////////////////////////////////////////////
		*/
		
		public string name = null;
		public string argument = null;
		public string target = null;
		
		
		/*
		/////////////////////////////////////////////////////////////////
		// Constructor
		/////////////////////////////////////////////////////////////////
		*/
		public RxTutorialBypassCondition (string bypassName = null, string bypassArgument = null, string bypassTarget = null) 	: base()
		{
			name = bypassName;
			argument = bypassArgument;
			target = bypassTarget;
		}
	}
}
