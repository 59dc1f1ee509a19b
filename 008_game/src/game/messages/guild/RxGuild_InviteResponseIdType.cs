/*
 * Converts the three kinds of id an invite response can name between names and ints: PLAYER 0,
 * INVITE 1 and GUILD 2. Lookups are exact and case-sensitive. Null, an unknown name, or an int
 * outside 0..2 makes valueOf or toString throw ArgumentError.
 */
using _root;

namespace game.messages.guild
{
	public class RxGuild_InviteResponseIdType : _root.Object
	{
		public const int PLAYER = 0;
		
		public const int INVITE = 1;
		
		public const int GUILD = 2;
		
		public const int __ENUM_MEMBER_COUNT = 3;
		
		
		public RxGuild_InviteResponseIdType ()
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
					case "PLAYER":
					return PLAYER;
					
					case "INVITE":
					return INVITE;
					
					case "GUILD":
					return GUILD;
					
				}
				
			}
			throw new ArgumentError("Cannot convert passed string to valid enum constant");
		}

		public static string toString (int value) 
		{
			switch (value)
			{
				case PLAYER:
				return "PLAYER";
				
				case INVITE:
				return "INVITE";
				
				case GUILD:
				return "GUILD";
				
			}
			throw new ArgumentError("Cannot convert passed int to valid enum constant string.");
		}
	}
}
