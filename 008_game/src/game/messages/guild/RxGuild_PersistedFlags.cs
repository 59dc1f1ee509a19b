/*
 * Maps seven named persisted-flag constants, numbered 0 to 6, to and from their names. valueOf
 * turns a name into its number through a name table that the first call builds and a static field
 * keeps for every later call. toString turns a number back into its name with a switch. Both
 * directions throw ArgumentError for anything outside the seven names or values, so callers that
 * parse stored or received text should expect that exception.
 */
namespace game.messages.guild
{
	using System.Collections.Generic;

	using Object = _root.Object;
	using ArgumentError = _root.ArgumentError;


	public class RxGuild_PersistedFlags : Object
	{

        public const int CREATE_UNLOCKED = 0;

        public const int EARLY_ACCESS_UNLOCKED = 1;

        public const int EARLY_ACCESS_UNLOCKED_MESSAGED = 2;

        public const int EARLY_ACCESS_INVITED_MESSAGED = 3;

        public const int EARLY_ACCESS_ONLY = 4;

        public const int IS_EMERGENCY_SHUTOFF = 5;

        public const int USING_NEW_FLOW = 6;

        /// <summary>
        /// Count of the members above; it is one more than the highest value, 6.
        /// </summary>
        public const int __ENUM_MEMBER_COUNT = 7;

		/// <summary>
		/// Null until the first valueOf call fills it, then shared by every later call.
		/// </summary>
		private static Dictionary<string, int> nameToValue;

		public RxGuild_PersistedFlags()
		{
		}

		public static int valueOf(string s)
		{
			// Null is rejected before the table is touched, so it never reaches the dictionary
			// lookup, which throws on a null key.
			if (s == null)
			{
				throw new ArgumentError("null is not a valid enum constant type.");
			}
			if (s != null)
			{
				Dictionary<string, int> a;
				if (nameToValue == null)
				{
					a = new Dictionary<string, int>(7);
					a.Add("CREATE_UNLOCKED", 0);
					a.Add("EARLY_ACCESS_UNLOCKED", 1);
					a.Add("EARLY_ACCESS_UNLOCKED_MESSAGED", 2);
					a.Add("EARLY_ACCESS_INVITED_MESSAGED", 3);
					a.Add("EARLY_ACCESS_ONLY", 4);
					a.Add("IS_EMERGENCY_SHUTOFF", 5);
					a.Add("USING_NEW_FLOW", 6);
					nameToValue = a;
				}

				// The lookup uses the default case-sensitive string comparer, so "create_unlocked"
				// is not found and falls through to the throw below.
				if (nameToValue.TryGetValue(s, out int b))
				{
					switch (b)
					{
						case 0:
						{
							return 0;
						}
						case 1:
						{
							return 1;
						}
						case 2:
						{
							return 2;
						}
						case 3:
						{
							return 3;
						}
						case 4:
						{
							return 4;
						}
						case 5:
						{
							return 5;
						}
						case 6:
						{
							return 6;
						}
					}
				}
			}
			// Reached for any name that is not in the table.
			throw new ArgumentError("Cannot convert passed string to valid enum constant");
		}

		public static string toString(int value)
		{
			switch (value)
			{
				case 0:
				{
					return "CREATE_UNLOCKED";
				}
				case 1:
				{
					return "EARLY_ACCESS_UNLOCKED";
				}
				case 2:
				{
					return "EARLY_ACCESS_UNLOCKED_MESSAGED";
				}
				case 3:
				{
					return "EARLY_ACCESS_INVITED_MESSAGED";
				}
				case 4:
				{
					return "EARLY_ACCESS_ONLY";
				}
				case 5:
				{
					return "IS_EMERGENCY_SHUTOFF";
				}
				case 6:
				{
					return "USING_NEW_FLOW";
				}
				// Any value outside 0 to 6 lands here, including negatives and __ENUM_MEMBER_COUNT
				// itself.
				default:
				{
					throw new ArgumentError("Cannot convert passed int to valid enum constant string.");
				}
			}
		}
	}
}
