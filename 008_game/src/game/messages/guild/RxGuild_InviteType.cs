/*
 * Converts the two invite directions between names and ints: PLAYER_TO_GUILD 0 and GUILD_TO_PLAYER
 * 1. valueOf throws ArgumentError for null or any name other than those two exact strings, and
 * toString throws for any int other than 0 or 1.
 */
using _root;

namespace game.messages.guild
{
	public class RxGuild_InviteType : _root.Object
	{
		public const int PLAYER_TO_GUILD = 0;
		
		public const int GUILD_TO_PLAYER = 1;
		
		public const int __ENUM_MEMBER_COUNT = 2;
		
		
		public RxGuild_InviteType ()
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
					case "PLAYER_TO_GUILD":
					return PLAYER_TO_GUILD;
					
					case "GUILD_TO_PLAYER":
					return GUILD_TO_PLAYER;
					
				}
				
			}
			throw new ArgumentError("Cannot convert passed string to valid enum constant");
		}

		public static string toString (int value) 
		{
			switch (value)
			{
				case PLAYER_TO_GUILD:
				return "PLAYER_TO_GUILD";
				
				case GUILD_TO_PLAYER:
				return "GUILD_TO_PLAYER";
				
			}
			throw new ArgumentError("Cannot convert passed int to valid enum constant string.");
		}
	}
}
