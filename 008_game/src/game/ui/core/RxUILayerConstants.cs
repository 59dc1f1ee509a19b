/*
 * Integer ids for UI layers ordered from GAME (0) to TOP (11). NUM_LAYERS equals the count of
 * these non-negative ids, and the two negative values stand outside that range.
 */
using _root;

using game.ui.core;
using engine.core;

namespace game.ui.core
{
	public class RxUILayerConstants : Object
	{	
		public const int	DEBUG_LAYER			= -2;
		public const int	NO_LAYER			= -1;
		public const int	GAME				= 0;
		public const int	GAME_DIALOGS		= 1;
		public const int	HUD					= 2;
		public const int	NOTIFICATIONS		= 3;
		public const int	PANELS				= 4;
		public const int	MOBILE_HUD			= 5;
		public const int	TOP_PANELS			= 6;
		public const int	PARTY_NOTIFICATIONS	= 7;
		public const int	TOOLTIP				= 8;
		public const int	MODAL_DIALOGS		= 9;
		public const int	DRAG				= 10;
		public const int	TOP					= 11;
		/// <summary>
		/// Must stay one more than the highest layer id, TOP.
		/// </summary>
		public const int	NUM_LAYERS			= 12;
		
		public RxUILayerConstants()
		{
		}
	}
}
