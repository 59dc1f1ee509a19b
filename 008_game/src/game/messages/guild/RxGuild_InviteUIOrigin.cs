/*
 * Names the eight places in the interface an invite can start from, codes 0 through 7, and
 * converts between those names and codes. valueOf finds the code in a static name dictionary and
 * returns it through a switch with one case per code. toString maps a code back to its name. Both
 * throw ArgumentError on null, an unknown name or an out-of-range code.
 */
using _root;
using System.Collections.Generic;

namespace game.messages.guild
{
	public class RxGuild_InviteUIOrigin : _root.Object
	{
		public const int FRIEND_LIST = 0;
		
		public const int HERO_INSPECT = 1;
		
		public const int GUILD_INVITE_DIALOG = 2;
		
		public const int GUILD_INSPECT_DIALOG = 3;
		
		public const int GUILD_RECOMMEND_DIALOG = 4;
		
		public const int GUILD_FRIEND_SEARCH_DIALOG = 5;
		
		public const int PARTY_PORTRAIT = 6;
		
		public const int CHAT_CONTEXTUAL_POPUP = 7;
		
		/// <summary>
		/// Stays equal to the number of origins, 8, as long as the codes stay contiguous from 0.
		/// </summary>
		public const int __ENUM_MEMBER_COUNT = 8;
		
		
		public RxGuild_InviteUIOrigin ()
		{
		}

		/// <summary>
		/// Each new origin must be added here as well as to both switches, or valueOf will throw
		/// for its name.
		/// </summary>
		static Dictionary<string, int> StaticInit_valueOf_member_string = new Dictionary<string, int> {{"FRIEND_LIST", FRIEND_LIST}, {"HERO_INSPECT", HERO_INSPECT}, {"GUILD_INVITE_DIALOG", GUILD_INVITE_DIALOG}, {"GUILD_INSPECT_DIALOG", GUILD_INSPECT_DIALOG}, {"GUILD_RECOMMEND_DIALOG", GUILD_RECOMMEND_DIALOG}, {"GUILD_FRIEND_SEARCH_DIALOG", GUILD_FRIEND_SEARCH_DIALOG}, {"PARTY_PORTRAIT", PARTY_PORTRAIT}, {"CHAT_CONTEXTUAL_POPUP", CHAT_CONTEXTUAL_POPUP}};

		public static int valueOf (string s) 
		{
			if (s == null)
			{
				throw new ArgumentError("null is not a valid enum constant type.");
			}
			if (s != null)
			{
				var valueOfMember = 0;
				// A missing name makes TryGetValue return false and drops to the throw;
				// "PARTY_PORTRAIT" finds 6, and the switch returns PARTY_PORTRAIT.
				if (StaticInit_valueOf_member_string.TryGetValue(s, out valueOfMember))
				{
					switch (valueOfMember)
					{
					
						case FRIEND_LIST:
						return FRIEND_LIST;
						
						case HERO_INSPECT:
						return HERO_INSPECT;
						
						case GUILD_INVITE_DIALOG:
						return GUILD_INVITE_DIALOG;
						
						case GUILD_INSPECT_DIALOG:
						return GUILD_INSPECT_DIALOG;
						
						case GUILD_RECOMMEND_DIALOG:
						return GUILD_RECOMMEND_DIALOG;
						
						case GUILD_FRIEND_SEARCH_DIALOG:
						return GUILD_FRIEND_SEARCH_DIALOG;
						
						case PARTY_PORTRAIT:
						return PARTY_PORTRAIT;
						
						case CHAT_CONTEXTUAL_POPUP:
						return CHAT_CONTEXTUAL_POPUP;
						
					}
					
				}
				
			}
			throw new ArgumentError("Cannot convert passed string to valid enum constant");
		}

		public static string toString (int value) 
		{
			// A code of 8 or above, or a negative one, has no case and ends in the throw.
			switch (value)
			{
				case FRIEND_LIST:
				return "FRIEND_LIST";
				
				case HERO_INSPECT:
				return "HERO_INSPECT";
				
				case GUILD_INVITE_DIALOG:
				return "GUILD_INVITE_DIALOG";
				
				case GUILD_INSPECT_DIALOG:
				return "GUILD_INSPECT_DIALOG";
				
				case GUILD_RECOMMEND_DIALOG:
				return "GUILD_RECOMMEND_DIALOG";
				
				case GUILD_FRIEND_SEARCH_DIALOG:
				return "GUILD_FRIEND_SEARCH_DIALOG";
				
				case PARTY_PORTRAIT:
				return "PARTY_PORTRAIT";
				
				case CHAT_CONTEXTUAL_POPUP:
				return "CHAT_CONTEXTUAL_POPUP";
				
			}
			throw new ArgumentError("Cannot convert passed int to valid enum constant string.");
		}
	}
}
