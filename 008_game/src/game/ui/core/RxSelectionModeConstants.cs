/*
 * String names for the none, single, single toggle and multiple selection modes, matched by exact
 * value.
 */
using System;
using PlayScript;
using _root;

namespace game.ui.core
{
	public class RxSelectionModeConstants : _root.Object
	{	
		public const string NONE = "none";
		public const string SINGLE = "single";
		public const string SINGLE_TOGGLE = "singleToggle";
		public const string MULTIPLE = "multiple";
		
		public RxSelectionModeConstants():base()
		{
		}
	}
}
