/*
 * Static helpers that map game identifiers (chat room ids, difficulty levels, inbox item types) to
 * localization string ids, plus a regular-expression check of email format; each lookup returns
 * null for an input it does not recognize.
 */
using _root;

using engine.core;

namespace game.ui.utils
{
	public class RxStringUtils : Object
	{	
		//// constructors ////
		public RxStringUtils( ) : base()
		{
		}

		public static string GetLabelForRoomId( string roomId )
		{
			switch( roomId )
			{
				case "global":	return "chat_button_label_global";
				case "guild":	return "chat_button_label_guild";
				case "party":	return "chat_button_label_party";
				case "town":	return "chat_button_label_town";
			}
			return null;
		}

		public static string GetStringIdForDifficultyLabel( int difficulty, bool upperCase=false )
		{
			// E.g. difficulty 1 with upperCase gives "label_difficulty_heroic_uppercase"; values
			// outside 0 to 2 give null.
			string suffix = upperCase ? "_uppercase" : string.Empty;

			switch( difficulty )
			{
				case 0 :
					return "label_difficulty_normal" + suffix;
				case 1 :
					return "label_difficulty_heroic" + suffix;
				case 2 :
					return "label_difficulty_champion" + suffix;
			}

			return null;
		}

		public static string GetStringIdForInboxItemType(string type)
		{
			switch( type  )
			{
				case "friendRequest": 
					return "label_message_type_friend_request";
				case "guildRequest":
					return "label_message_type_guild_request";
				case "message":
					return "label_message_type_message";
				case "voucher":
					return "label_message_type_voucher";
				case "petRaidResults":
					return "label_message_type_pet_raid_result";
			}
			return null;
		}

		// http://stackoverflow.com/questions/1365407/c-sharp-code-to-validate-email-address
		public static bool IsValidEmailAddress(string email)
		{
			// The match is anchored to the whole string: one or more allowed local-part
			// characters, "@", then dot-separated domain labels of 1 to 63 characters that start
			// and end with a letter or digit and have hyphens only inside; a domain with no dot
			// also passes, and an empty string fails.
			RegExp re = new RegExp(@"^[a-zA-Z0-9.!#$%&'*+/=?^_`{|}~-]+@[a-zA-Z0-9](?:[a-zA-Z0-9-]{0,61}[a-zA-Z0-9])?(?:\.[a-zA-Z0-9](?:[a-zA-Z0-9-]{0,61}[a-zA-Z0-9])?)*$",string.Empty);
			return re.test(email);
		}
	}
}
