/*
 * Static lookup tables for the three player classes (0, 1, 2) and their subclasses. They map
 * between numeric ids, identifier strings, legacy strings, localization keys and image paths.
 * Unknown inputs fall back to null, 3, -1, "none" or "error", depending on the method.
 */
using _root;
using System.Collections.Generic;

namespace game.core
{
	public class RxPlayerClassUtils : Object
	{
		//Subclass from id lookup
		public static int GetPlayerSubclassFromIndentifier(string subclassIdentifier)
		{
			// Converts a subclass identifier into its slot within its class. berserker, hunter and
			// elementalist give 0; royalguard, assassin and darkmage give 1. "none", null and
			// unknown strings give -1. The class itself is not returned. The dictionary is built
			// on first use and matches case-sensitively. Example: "assassin" looks up 3, which
			// falls through to 1, and GetIdentifierForSubclass(1, 1) turns it back into
			// "assassin".
			if (subclassIdentifier != null)
			{
				Dictionary<string, int> playerClassLookup;
				if (playerSubclassLookup==null)
				{
					playerClassLookup = new Dictionary<string, int>(7);
					playerClassLookup.Add("berserker", 0);
					playerClassLookup.Add("royalguard", 1);
					playerClassLookup.Add("hunter", 2);
					playerClassLookup.Add("assassin", 3);
					playerClassLookup.Add("elementalist", 4);
					playerClassLookup.Add("darkmage", 5);
					playerClassLookup.Add("none", 6);
					playerSubclassLookup = playerClassLookup;
				}
				int num;
				if (playerSubclassLookup.TryGetValue(subclassIdentifier, out num))
				{
					// Index 6 ("none") has no case here and falls through to -1.
					switch (num)
					{
						case 0:
							return 0;
						case 2:
							return 0;
						case 4:
							return 0;
						case 1:
							return 1;
						case 3:
							return 1;
						case 5:
							return 1;
					}
				}
			}
			
			return -1;
		}
		
		//Class Icon from Class Id
		public static string GetIconForClass(uint classId)
		{
			// Returns null for any id other than 0, 1 or 2.
			string result;
			if (classId == 0u)
			{
				result = "character_select/icon_knight.jxr";
			}
			else if (classId == 1u)
			{
				result = "character_select/icon_archer.jxr";
			}
			else if (classId == 2u)
			{
				result = "character_select/icon_wizard.jxr";
			}
			else
			{
				result = null;
			}
			return result;
		}
		
		//Background Icon for Class
		public static string GetIconForClassWithBkg(uint classId)
		{
			// Same class mapping as GetIconForClass, but pointing to the opaque background images.
			string result;
			if (classId == 0u)
			{
				result = "character_select_opaque/knight_bg.png";
			}
			else if (classId == 1u)
			{
				result = "character_select_opaque/archer_bg.png";
			}
			else if (classId == 2u)
			{
				result = "character_select_opaque/wizard_bg.png";
			}
			else
			{
				result = null;
			}
			return result;
		}
		
		/// <summary>
		/// Returns null for any id other than 0, 1 or 2.
		/// </summary>
		public static string GetIconForClassSuccess(uint classId)
		{
			if (classId == 0u)
			{
				return "character_select/success_knight.png";
			}
			else if (classId == 1u)
			{
				return "character_select/success_archer.png";
			}
			else if (classId == 2u)
			{
				return "character_select/success_wizard.png";
			}
			else
			{
				return null;
			}
		}

		/// <summary>
		/// Returns null for any id other than 0, 1 or 2.
		/// </summary>
		public static string GetBackgroundImageForClass(uint classId)
		{
			if (classId == 0u)
			{
				return "character_select/knight_bg.jxr";
			}
			else if (classId == 1u)
			{
				return "character_select/archer_bg.jxr";
			}
			else if (classId == 2u)
			{
				return "character_select/wizard_bg.jxr";
			}
			else
			{
				return null;
			}
		}
		
		/// <summary>
		/// Class ids in display order: class 1 first, then 0, then 2.
		/// </summary>
		public static Array GetClassIdentifierList()
		{
			return new Array(1u, 0u, 2u);
		}
		
		//Lookup functions
		public static string GetStringIdForPlayerClassTitle(uint playerClass)
		{
			// Returns a localization key, or null for an unknown class.
			string result;
			switch (playerClass)
			{
				case 0u:
					result = "label_class_knight";
					break;
				case 1u:
					result = "label_class_archer";
					break;
				case 2u:
					result = "label_class_wizard";
					break;
				default:
					result = null;
					break;
			}
			return result;
		}
		
		/// <summary>
		/// Returns a localization key, or null for an unknown class.
		/// </summary>
		public static string GetStringIdForPlayerClassDescription(uint playerClass)
		{
			string result;
			switch (playerClass)
			{
				case 0u:
					result = "label_class_description_knight";
					break;
				case 1u:
					result = "label_class_description_archer";
					break;
				case 2u:
					result = "label_class_description_wizard";
					break;
				default:
					result = null;
					break;
			}
			return result;
		}
		
		/// <summary>
		/// Null or unrecognized legacy strings give 3, one past the last real class.
		/// </summary>
		public static uint GetPlayerClassForLegacyClassIdentifier(string classIdentifier)
		{
			if (classIdentifier != null)
			{
				if (classIdentifier == "classKnight")
				{
					return 0u;
				}
				if (classIdentifier == "classArcher")
				{
					return 1u;
				}
				if (classIdentifier == "classWizard")
				{
					return 2u;
				}
			}
			return 3u;
		}
 
		/// <summary>
		/// Accepts the lowercase identifiers; anything else, including null, gives 3.
		/// </summary>
		public static uint GetPlayerClassForItemCSVIdentifier(string classIdentifier)
		{
			if (classIdentifier != null)
			{
				if (classIdentifier == "knight")
				{
					return 0u;
				}
				if (classIdentifier == "archer")
				{
					return 1u;
				}
				if (classIdentifier == "wizard")
				{
					return 2u;
				}
			}
			return 3u;
		}
		
		/// <summary>
		/// Returns the literal "error" rather than null for unknown input.
		/// </summary>
		public static string GetLegacyClassStringForClassIdentifier(string classIdentifier)
		{
			if (classIdentifier != null)
			{
				if (classIdentifier == "knight")
				{
					return "classKnight";
				}
				if (classIdentifier == "archer")
				{
					return "classArcher";
				}
				if (classIdentifier == "wizard")
				{
					return "classWizard";
				}
			}
			return "error";
		}
		
		/// <summary>
		/// Inverse of GetPlayerClassForItemCSVIdentifier for classes 0 to 2; any other value gives
		/// null.
		/// </summary>
		public static string GetIdentifierForPlayerClass(uint playerClass)
		{
			string result;
			switch (playerClass)
			{
				case 0u:
					result = "knight";
					break;
				case 1u:
					result = "archer";
					break;
				case 2u:
					result = "wizard";
					break;
				default:
					result = null;
					break;
			}
			return result;
		}
		
		/// <summary>
		/// A subclass of -1, a slot other than 0 or 1, or an unknown class all yield "none".
		/// Example: class 2 with slot 1 gives "darkmage".
		/// </summary>
		public static string GetIdentifierForSubclass(uint playerClass, int subclass = -1)
		{
			string result;
			if (subclass == -1)
			{
				result = "none";
			}
			else
			{
				switch (playerClass)
				{
					case 0u:
						switch (subclass)
						{
							case 0:
								result = "berserker";
								break;
							case 1:
								result = "royalguard";
								break;
							default:
								result = "none";
								break;
						}
						break;
					case 1u:
						switch (subclass)
						{
							case 0:
								result = "hunter";
								break;
							case 1:
								result = "assassin";
								break;
							default:
								result = "none";
								break;
						}
						break;
					case 2u:
						switch (subclass)
						{
							case 0:
								result = "elementalist";
								break;
							case 1:
								result = "darkmage";
								break;
							default:
								result = "none";
								break;
						}
						break;
					default:
						result = "none";
						break;
				}
			}
			return result;
		}

        /// <summary>
        /// Null until the first subclass lookup fills it.
        /// </summary>
        private static Dictionary<string, int> playerSubclassLookup;
    }

}
