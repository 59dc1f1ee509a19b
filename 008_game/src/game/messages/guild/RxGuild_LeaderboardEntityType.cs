/*
 * Converts the two leaderboard entry kinds between names and ints: LEADERBOARD_GUILD 0 and
 * LEADERBOARD_PLAYER 1. Only exact names match: null or an unknown name makes valueOf throw
 * ArgumentError, and toString throws for any int other than 0 or 1.
 */
using _root;

namespace game.messages.guild
{
	public class RxGuild_LeaderboardEntityType : _root.Object
	{
		public const int LEADERBOARD_GUILD = 0;
		
		public const int LEADERBOARD_PLAYER = 1;
		
		public const int __ENUM_MEMBER_COUNT = 2;
		
		
		public RxGuild_LeaderboardEntityType ()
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
					case "LEADERBOARD_GUILD":
					return LEADERBOARD_GUILD;
					
					case "LEADERBOARD_PLAYER":
					return LEADERBOARD_PLAYER;
					
				}
				
			}
			throw new ArgumentError("Cannot convert passed string to valid enum constant");
		}

		public static string toString (int value) 
		{
			switch (value)
			{
				case LEADERBOARD_GUILD:
				return "LEADERBOARD_GUILD";
				
				case LEADERBOARD_PLAYER:
				return "LEADERBOARD_PLAYER";
				
			}
			throw new ArgumentError("Cannot convert passed int to valid enum constant string.");
		}
	}
}
