/*
 * Names the thirteen reasons a guild join or invite can fail, codes 0 through 12, and converts
 * between those names and codes. valueOf looks the name up in a static dictionary and passes the
 * found code through a switch that returns it unchanged. toString switches on the code and returns
 * the matching name. Both throw ArgumentError when nothing matches, so a received code outside
 * 0..12 will raise an exception when turned into a name.
 */
using _root;
using System.Collections.Generic;

namespace game.messages.guild
{
	public class RxGuild_InviteErrorType : _root.Object
	{
		public const int NO_JOIN_IN_GUILD = 0;
		
		public const int NO_JOIN_FULL = 1;
		
		public const int NO_JOIN_OTHER = 2;
		
		public const int NO_INVITE_GUILDLESS = 3;
		
		public const int NO_INVITE_CLOSED = 4;
		
		public const int NO_INVITE_FULL = 5;
		
		public const int NO_INVITE_NEEDED = 6;
		
		public const int NO_INVITE_IN_GUILD = 7;
		
		public const int NO_INVITE_PLAYERLESS = 8;
		
		public const int NO_INVITE_OTHER = 9;
		
		public const int SOME_INVITES_FAILED = 10;
		
		public const int NOT_ALLOWED = 11;
		
		public const int BAD_REQUEST = 12;
		
		/// <summary>
		/// Equals the number of codes above because they run from 0 without gaps; adding a code
		/// means raising this and extending the dictionary and both switches.
		/// </summary>
		public const int __ENUM_MEMBER_COUNT = 13;
		
		
		public RxGuild_InviteErrorType ()
		{
		}

		/// <summary>
		/// Keys are the exact constant names. A Dictionary with the default comparer is
		/// case-sensitive, so "no_invite_full" is not found.
		/// </summary>
		static Dictionary<string, int> StaticInit_valueOf_member_string = new Dictionary<string, int> {{"NO_JOIN_IN_GUILD", NO_JOIN_IN_GUILD}, {"NO_JOIN_FULL", NO_JOIN_FULL}, {"NO_JOIN_OTHER", NO_JOIN_OTHER}, {"NO_INVITE_GUILDLESS", NO_INVITE_GUILDLESS}, {"NO_INVITE_CLOSED", NO_INVITE_CLOSED}, {"NO_INVITE_FULL", NO_INVITE_FULL}, {"NO_INVITE_NEEDED", NO_INVITE_NEEDED}, {"NO_INVITE_IN_GUILD", NO_INVITE_IN_GUILD}, {"NO_INVITE_PLAYERLESS", NO_INVITE_PLAYERLESS}, {"NO_INVITE_OTHER", NO_INVITE_OTHER}, {"SOME_INVITES_FAILED", SOME_INVITES_FAILED}, {"NOT_ALLOWED", NOT_ALLOWED}, {"BAD_REQUEST", BAD_REQUEST}};

		public static int valueOf (string s) 
		{
			if (s == null)
			{
				throw new ArgumentError("null is not a valid enum constant type.");
			}
			if (s != null)
			{
				var valueOfMember = 0;
				// For an unknown name, TryGetValue returns false, the switch is skipped and
				// control reaches the throw below. For "NO_INVITE_FULL" it yields 5, and the
				// switch returns NO_INVITE_FULL, which is 5.
				if (StaticInit_valueOf_member_string.TryGetValue(s, out valueOfMember))
				{
					switch (valueOfMember)
					{
					
						case NO_JOIN_IN_GUILD:
						return NO_JOIN_IN_GUILD;
						
						case NO_JOIN_FULL:
						return NO_JOIN_FULL;
						
						case NO_JOIN_OTHER:
						return NO_JOIN_OTHER;
						
						case NO_INVITE_GUILDLESS:
						return NO_INVITE_GUILDLESS;
						
						case NO_INVITE_CLOSED:
						return NO_INVITE_CLOSED;
						
						case NO_INVITE_FULL:
						return NO_INVITE_FULL;
						
						case NO_INVITE_NEEDED:
						return NO_INVITE_NEEDED;
						
						case NO_INVITE_IN_GUILD:
						return NO_INVITE_IN_GUILD;
						
						case NO_INVITE_PLAYERLESS:
						return NO_INVITE_PLAYERLESS;
						
						case NO_INVITE_OTHER:
						return NO_INVITE_OTHER;
						
						case SOME_INVITES_FAILED:
						return SOME_INVITES_FAILED;
						
						case NOT_ALLOWED:
						return NOT_ALLOWED;
						
						case BAD_REQUEST:
						return BAD_REQUEST;
						
					}
					
				}
				
			}
			throw new ArgumentError("Cannot convert passed string to valid enum constant");
		}

		public static string toString (int value) 
		{
			// An int with no case, such as 13 or -1, falls out of the switch to the throw.
			switch (value)
			{
				case NO_JOIN_IN_GUILD:
				return "NO_JOIN_IN_GUILD";
				
				case NO_JOIN_FULL:
				return "NO_JOIN_FULL";
				
				case NO_JOIN_OTHER:
				return "NO_JOIN_OTHER";
				
				case NO_INVITE_GUILDLESS:
				return "NO_INVITE_GUILDLESS";
				
				case NO_INVITE_CLOSED:
				return "NO_INVITE_CLOSED";
				
				case NO_INVITE_FULL:
				return "NO_INVITE_FULL";
				
				case NO_INVITE_NEEDED:
				return "NO_INVITE_NEEDED";
				
				case NO_INVITE_IN_GUILD:
				return "NO_INVITE_IN_GUILD";
				
				case NO_INVITE_PLAYERLESS:
				return "NO_INVITE_PLAYERLESS";
				
				case NO_INVITE_OTHER:
				return "NO_INVITE_OTHER";
				
				case SOME_INVITES_FAILED:
				return "SOME_INVITES_FAILED";
				
				case NOT_ALLOWED:
				return "NOT_ALLOWED";
				
				case BAD_REQUEST:
				return "BAD_REQUEST";
				
			}
			throw new ArgumentError("Cannot convert passed int to valid enum constant string.");
		}
	}
}
