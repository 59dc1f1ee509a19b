/*
 * Maps the two invite answers between names and ints, ACCEPT 0 and DECLINE 1. valueOf matches
 * exact, case-sensitive names and throws ArgumentError for null or an unknown name; toString
 * throws for any int other than 0 or 1.
 */
using _root;

namespace game.messages.guild
{
	public class RxGuild_InviteAction : _root.Object
	{
		public const int ACCEPT = 0;
		
		public const int DECLINE = 1;
		
		public const int __ENUM_MEMBER_COUNT = 2;
		
		
		public RxGuild_InviteAction ()
		{
		}

		public static int valueOf (string s) 
		{
			if (s == null)
			{
				throw new ArgumentError("null is not a valid enum constant type.");
			}
			if (s != null)
			{
				switch (s)
				{
					case "ACCEPT":
					return ACCEPT;
					
					case "DECLINE":
					return DECLINE;
					
				}
				
			}
			throw new ArgumentError("Cannot convert passed string to valid enum constant");
		}

		public static string toString (int value) 
		{
			switch (value)
			{
				case ACCEPT:
				return "ACCEPT";
				
				case DECLINE:
				return "DECLINE";
				
			}
			throw new ArgumentError("Cannot convert passed int to valid enum constant string.");
		}
	}
}
