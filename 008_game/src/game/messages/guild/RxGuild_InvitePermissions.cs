/*
 * Converts the three guild invite permission levels between names and ints: PUBLIC 0, REQUEST_ONLY
 * 1 and PRIVATE 2. valueOf throws ArgumentError for null or any name not spelled exactly as a
 * constant; toString throws for any int outside 0..2.
 */
using _root;

namespace game.messages.guild
{
	/// <summary>
	/// Integers representing types of invite permissions for a guild.
	/// </summary>
	public class RxGuild_InvitePermissions : _root.Object
	{
		public const int PUBLIC = 0;
		
		public const int REQUEST_ONLY = 1;
		
		public const int PRIVATE = 2;
		
		/// <summary>
		/// Matches the count of levels because the codes run from 0 without gaps.
		/// </summary>
		public const int __ENUM_MEMBER_COUNT = 3;
		
		
		public RxGuild_InvitePermissions ()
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
					case "PUBLIC":
					return PUBLIC;
					
					case "REQUEST_ONLY":
					return REQUEST_ONLY;
					
					case "PRIVATE":
					return PRIVATE;
					
				}
				
			}
			throw new ArgumentError("Cannot convert passed string to valid enum constant");
		}

		public static string toString (int value) 
		{
			switch (value)
			{
				case PUBLIC:
				return "PUBLIC";
				
				case REQUEST_ONLY:
				return "REQUEST_ONLY";
				
				case PRIVATE:
				return "PRIVATE";
				
			}
			throw new ArgumentError("Cannot convert passed int to valid enum constant string.");
		}
	}
}
