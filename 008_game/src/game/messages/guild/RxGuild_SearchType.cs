namespace game.messages.guild
{
	using System.Collections.Generic;

	using Object = _root.Object;
	using ArgumentError = _root.ArgumentError;

	/// <summary>
	/// Search modes for the type field of RxGuild_Search, numbered 0 to 6.
	/// </summary>
	public class RxGuild_SearchType : Object
	{
        /// <summary>
        /// Search top guilds for current week.
        /// </summary>
        public const int SEARCH_TOP = 0;

        /// <summary>
        /// Search top guilds for previous week.
        /// </summary>
        public const int SEARCH_TOP_PREVIOUS = 1;

        /// <summary>
        /// Search own guild and guilds around. ({@code searchGuildGukey} is also considered.)
        /// </summary>
        public const int SEARCH_GUILD_RANK = 2;

        /// <summary>
        /// Search own guild and guilds around. ({@code searchGuildGukey} is also considered.)
        /// </summary>
        public const int SEARCH_GUILD = 3;

        /// <summary>
        /// Search own guild member ranking
        /// </summary>
        public const int SEARCH_PLAYER = 4;

        /// <summary>
        /// Search guild by recommendation.
        /// </summary>
        public const int SEARCH_RECOMMENDATION = 5;

        /// <summary>
        /// Searches raid leaderboards
        /// </summary>
        public const int SEARCH_RAID_LEADERBOARD = 6;

        /// <summary>
        /// (Internal) Count of available enum members.
        /// </summary>
        public const int __ENUM_MEMBER_COUNT = 7;

		private static Dictionary<string, int> nameToValue;

		public RxGuild_SearchType()
		{
		}

		/// <summary>
		/// Returns the number for an exact, case-sensitive constant name. Null and unknown names
		/// both throw ArgumentError.
		/// </summary>
		public static int valueOf(string s)
		{
			if (s == null)
			{
				throw new ArgumentError("null is not a valid enum constant type.");
			}
			if (s != null)
			{
				Dictionary<string, int> a;
				// The name table is built on the first call and then reused from the static field.
				if (nameToValue == null)
				{
					a = new Dictionary<string, int>(7);
					a.Add("SEARCH_TOP", 0);
					a.Add("SEARCH_TOP_PREVIOUS", 1);
					a.Add("SEARCH_GUILD_RANK", 2);
					a.Add("SEARCH_GUILD", 3);
					a.Add("SEARCH_PLAYER", 4);
					a.Add("SEARCH_RECOMMENDATION", 5);
					a.Add("SEARCH_RAID_LEADERBOARD", 6);
					nameToValue = a;
				}
				int b;
				if (nameToValue.TryGetValue(s, out b))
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
			throw new ArgumentError("Cannot convert passed string to valid enum constant");
		}

		/// <summary>
		/// Inverse of valueOf. Any number outside 0 to 6 throws ArgumentError.
		/// </summary>
		public static string toString(int value)
		{
			switch (value)
			{
				case 0:
				{
					return "SEARCH_TOP";
				}
				case 1:
				{
					return "SEARCH_TOP_PREVIOUS";
				}
				case 2:
				{
					return "SEARCH_GUILD_RANK";
				}
				case 3:
				{
					return "SEARCH_GUILD";
				}
				case 4:
				{
					return "SEARCH_PLAYER";
				}
				case 5:
				{
					return "SEARCH_RECOMMENDATION";
				}
				case 6:
				{
					return "SEARCH_RAID_LEADERBOARD";
				}
				default:
				{
					throw new ArgumentError("Cannot convert passed int to valid enum constant string.");
				}
			}
		}
	}
}
