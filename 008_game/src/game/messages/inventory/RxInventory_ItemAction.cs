/*
 * Defines the item action codes as integer constants 0 to 7 and converts between each code and its
 * exact upper-case name. valueOf maps a name to its code and toString maps a code back, so for any
 * defined code n, valueOf(toString(n)) returns n. Both throw ArgumentError for any value outside
 * the eight names or codes.
 */
using System;

using engine.network;
using flash.utils;
using _root;

namespace game.messages.inventory
{
	public class  RxInventory_ItemAction : _root.Object
	{

		public RxInventory_ItemAction()
		{
		}

		public static int valueOf(string s)
        {
            // Null is rejected before the switch. Names match only with exact case, so
            // "action_sell" falls through to the final throw.
            if (s == null) throw new ArgumentError("null is not a valid enum constant type.");
            switch ( s )
	        {
	        case "INVALID_ACTION":
	            return INVALID_ACTION;
	        case "ACTION_UPDATE":
	            return ACTION_UPDATE;
	        case "ACTION_SELL":
	            return ACTION_SELL;
	        case "ACTION_MARK_SEEN":
	            return ACTION_MARK_SEEN;
	        case "ACTION_TRASH":
	            return ACTION_TRASH;
	        case "ACTION_IDENTIFY":
	            return ACTION_IDENTIFY;
	        case "ACTION_USE":
	            return ACTION_USE;
	        case "ACTION_BYPASS_LEVEL":
	            return ACTION_BYPASS_LEVEL;
	        }
            throw new ArgumentError("Cannot convert passed string to valid enum constant");
        }
	
		public static string toString(int value)
		{
		switch(value)
		{
			 case INVALID_ACTION:
				return "INVALID_ACTION";
			 case ACTION_UPDATE:
				return "ACTION_UPDATE";
			 case ACTION_SELL:
				return "ACTION_SELL";
			 case ACTION_MARK_SEEN:
				return "ACTION_MARK_SEEN";
			 case ACTION_TRASH:
				return "ACTION_TRASH";
			 case ACTION_IDENTIFY:
				return "ACTION_IDENTIFY";
			 case ACTION_USE:
				return "ACTION_USE";
			 case ACTION_BYPASS_LEVEL:
				return "ACTION_BYPASS_LEVEL";
			default:
				throw new ArgumentError("Cannot convert passed int to valid enum constant string.");
			}
		}
		public const int INVALID_ACTION = 0;
		public const int ACTION_UPDATE = 1;
		public const int ACTION_SELL = 2;
		public const int ACTION_MARK_SEEN = 3;
		public const int ACTION_TRASH = 4;
		public const int ACTION_IDENTIFY = 5;
		public const int ACTION_USE = 6;
		public const int ACTION_BYPASS_LEVEL = 7;
		/// <summary>
		/// Equals the number of constants above, one more than the highest code, 7.
		/// </summary>
		public const int __ENUM_MEMBER_COUNT = 8;
	}
}
