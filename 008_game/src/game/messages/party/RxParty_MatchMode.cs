/*
 * Enum-like mapping for six match modes, codes 0–5. valueOf matches exact upper-case names with a
 * string switch and keeps no cached state, and toString maps a code back to its name. Both throw
 * ArgumentError for null, an unknown name or a code outside 0–5.
 */
using _root;

namespace game.messages.party
{
	public class RxParty_MatchMode : Object
	{
		public const int NONE = 0;
		public const int GENERAL = 1;
		public const int ARENA = 2;
		public const int DEATHMATCH = 3;
		public const int TEAMDEATHMATCHALLIES = 4;
		public const int TEAMDEATHMATCHOPPONENTS = 5;
		/// <summary>
		/// Equals the number of codes, 0 through 5.
		/// </summary>
		public const int __ENUM_MEMBER_COUNT = 6;

		public RxParty_MatchMode()
		{
		}

		public static int valueOf(string s)
		{
			if (s == null)
			{
				throw new ArgumentError("null is not a valid enum constant type.");
			}
			if (s != null)
			{
				string text = s;
				// Matching is case-sensitive: "ARENA" yields 2, while "arena" matches no case and
				// reaches the throw below.
				switch (text)
				{
					case "NONE":
					{
						return 0;
					}
					case "GENERAL":
					{
						return 1;
					}
					case "ARENA":
					{
						return 2;
					}
					case "DEATHMATCH":
					{
						return 3;
					}
					case "TEAMDEATHMATCHALLIES":
					{
						return 4;
					}
					case "TEAMDEATHMATCHOPPONENTS":
					{
						return 5;
					}
				}
			}
			throw new ArgumentError("Cannot convert passed string to valid enum constant");
		}

		public static string toString(int value)
		{
			// Inverse of valueOf: 3 gives "DEATHMATCH", while 6 or -1 reach the default case and
			// throw.
			switch (value)
			{
				case 0:
				{
					return "NONE";
				}
				case 1:
				{
					return "GENERAL";
				}
				case 2:
				{
					return "ARENA";
				}
				case 3:
				{
					return "DEATHMATCH";
				}
				case 4:
				{
					return "TEAMDEATHMATCHALLIES";
				}
				case 5:
				{
					return "TEAMDEATHMATCHOPPONENTS";
				}
				default:
				{
					throw new ArgumentError("Cannot convert passed int to valid enum constant string.");
				}
			}
		}
	}
}
