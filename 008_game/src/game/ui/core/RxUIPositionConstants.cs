/*
 * String constants naming horizontal, vertical and centre alignment positions for UI elements.
 */
using _root;

using game.ui.core;
using engine.core;

namespace game.ui.core
{
	public class RxUIPositionConstants : Object
	{	
//		HORIZONTAL ALIGN
		public const string LEFT		= "left";
		public const string RIGHT		= "right";
//		VERTICAL ALIGN
		public const string UP			= "up";
		public const string DOWN		= "down";
		/// <summary>
		/// TOP and BOTTOM sit with UP and DOWN as separate vertical values.
		/// </summary>
		public const string TOP			= "top";
		public const string BOTTOM		= "bottom";
//		BOTH
		public const string CENTER		= "center";

		public RxUIPositionConstants()
		{
		}
	}
}
