/*
 * Describes each item type string with a kind and three flags (equippable, clothing, trinket), and
 * answers questions about a type. The string constants name the types and kinds, and their values
 * are the keys of one static lookup table built when the class initializes. The lookup methods
 * first check that the key exists with hasOwnProperty and only then read the field, so an unknown
 * or null type yields null or false rather than a failed dynamic access. The other predicates
 * compare the type string directly against constants without using the table. Three switches
 * convert between a player class and its main-hand and off-hand weapon types.
 */
using PlayScript;
using _root;

namespace game.inventory
{	
	public class RxItemType : Object
	{
		public RxItemType() : base()
		{
		}


		/// <summary>
		/// The string values, not the constant names, are what the table keys on and what the
		/// predicates compare against, so changing a value changes which record a type matches.
		/// </summary>
		public new const string BODY = "body";
		public new const string BOW = "bow";
		public new const string CAPE = "cape";
		public new const string CHARM = "charm";
		public new const string DRINK = "drink";
		public new const string FEET = "feet";
		public new const string FINGER = "finger";
		public new const string FOOD = "food";
		public new const string HANDS = "hands";
		public new const string HEAD = "head";
		/// <summary>
		/// The table keys on the value "ingredient", whose record has kind crafting.
		/// </summary>
		public new const string INGEDIENT = "ingredient";
		public new const string SUMMON_STONE = "summon_stone";
		/// <summary>
		/// The value "itemfusion" differs from the constant name, and "itemfusion" is the key
		/// IsItemFusionOre and the table use.
		/// </summary>
		public new const string ITEM_FUSION_ORE = "itemfusion";
		public new const string SHARD = "shard";
		public new const string ENCHANTING = "enchanting";
		public new const string FORGE_TEMPLATE = "forge_template";
		public new const string NECK = "neck";
		public new const string POTION = "potion";
		public new const string QUIVER = "quiver";
		public new const string SHIELD = "shield";
		public new const string SHOULDERS = "shoulders";
		public new const string STAFF = "staff";
		public new const string SWORD = "sword";
		public new const string WAND = "wand";
		public new const string TROPHY = "trophy";
		public new const string LOCKBOX = "lockbox";
		public new const string CROWN = "crown";
		public new const string TALISMAN = "talisman";
		public new const string CURIO = "curio";
		public new const string SPRITE = "sprite";
		public new const string SKILL_RUNE = "skill_rune"; 
		public new const string FUSION_RUNE = "fusion_rune";

		/// <summary>
		/// Both wisp types are equippable trinkets of kind item in the table.
		/// </summary>
		public new const string TOURNAMENT_WISP = "tournament_wisp";
		public new const string EVENT_WISP = "event_wisp";

		/// <summary>
		/// Every clothing_ type has clothing set to true in the table. The sword, bow and staff
		/// forms take kind clothing_main, the shield, quiver and wand forms take clothing_off, and
		/// the rest take item.
		/// </summary>
		public new const string CLOTHING_HELM = "clothing_helm";
		public new const string CLOTHING_SHOULDERS = "clothing_shoulders";
		public new const string CLOTHING_CHEST = "clothing_chest";
		public new const string CLOTHING_BOOTS = "clothing_boots";
		public new const string CLOTHING_GLOVES = "clothing_gloves";
		public new const string CLOTHING_CAPE = "clothing_cape";
		public new const string CLOTHING_BANNER = "clothing_banner";
		public new const string CLOTHING_SWORD = "clothing_sword";
		public new const string CLOTHING_BOW = "clothing_bow";
		public new const string CLOTHING_STAFF = "clothing_staff";
		public new const string CLOTHING_SHIELD = "clothing_shield";
		public new const string CLOTHING_QUIVER = "clothing_quiver";
		public new const string CLOTHING_WAND = "clothing_wand";

		/// <summary>
		/// These nine types make up the whole set IsDragonGem accepts. Each is an equippable,
		/// non-trinket item in the table.
		/// </summary>
		public new const string PRI_TANK = "pri_tank";
		public new const string PRI_DAMAGE = "pri_damage";
		public new const string PRI_SUPPORT = "pri_support";
		public new const string SEC_TANK = "sec_tank";
		public new const string SEC_DAMAGE = "sec_damage";
		public new const string SEC_SUPPORT = "sec_support";
		public new const string TER_TANK = "ter_tank";
		public new const string TER_DAMAGE = "ter_damage";
		public new const string TER_SUPPORT = "ter_support";

		public new const string CLASS_INSIGNIA = "class_insignia";

		/// <summary>
		/// This type has no entry in the table, so GetKindForType returns null for it and
		/// IsEquippable returns false.
		/// </summary>
		public new const string BATTLPET_EVOLUTION = "battlepet_evolution";


		/// <summary>
		/// These five are the types IsNPCItemType accepts. The table gives each kind main and
		/// equippable true, but GetClassForType maps them to NO_CLASS.
		/// </summary>
		public new const string CLUB = "club";
		public new const string AXE = "axe";
		public new const string HAMMER = "hammer";
		public new const string MACE = "mace";
		public new const string FLAG = "flag";

		/// <summary>
		/// Has the same value as the literal "token" key in the table, whose record has kind
		/// currency.
		/// </summary>
		public new const string TOKEN = "token";


		/// <summary>
		/// The table gives this type a null kind, so GetKindForType cannot tell it apart from an
		/// unknown type.
		/// </summary>
		public new const string RANDOM_ITEM = "randomItem";


		/// <summary>
		/// These are values of a record's kind field. armor, main and off also appear as type keys
		/// in the table.
		/// </summary>
		public new const string KIND_ARMOR = "armor";
		public new const string KIND_MAIN = "main";
		public new const string KIND_OFFHAND = "off";
		public new const string KIND_CLOTHING_MAIN = "clothing_main";
		public new const string KIND_CLOTHING_OFFHAND = "clothing_off";

		public new const string KIND_ITEM = "item";
		public new const string KIND_CONSUMABLE = "consumable";
		public new const string KIND_MULTICLICK = "multiclick";

		public new const string KIND_CRAFTING = "crafting";
		public new const string KIND_CURRENCY = "currency";

		/// <summary>
		/// The table is built from two parallel arrays, and the inline comment after each record
		/// names the key at the same position. Adding or removing a type therefore means editing
		/// both arrays at the same index, or every later record shifts onto the wrong key. Some
		/// keys are bare literals with no constant (belt, earring, skin, avatar, wing), and some
		/// kinds are literals outside the KIND_ constants (lockbox, vanity, wing). Example: the
		/// charm record has kind item, equippable true, clothing false and trinket true.
		/// </summary>
		private static readonly object s_itemTypeMap = Object_fn.Object(
			new string[] {BOW, STAFF, SWORD, QUIVER, SHIELD, WAND, BODY, CAPE, FEET, HANDS, HEAD, SHOULDERS, CHARM, FINGER, NECK, "belt", "earring", TROPHY, DRINK, FOOD, POTION, INGEDIENT, SUMMON_STONE, ITEM_FUSION_ORE, SHARD, ENCHANTING, FORGE_TEMPLATE, "token", LOCKBOX, "skin", "avatar", "wing", CROWN, TALISMAN, CURIO, SPRITE,
			TOURNAMENT_WISP, EVENT_WISP, SKILL_RUNE, FUSION_RUNE,
			CLOTHING_HELM, CLOTHING_SHOULDERS, CLOTHING_CHEST, CLOTHING_BOOTS, CLOTHING_GLOVES, CLOTHING_CAPE, CLOTHING_BANNER, CLOTHING_SWORD, CLOTHING_BOW, CLOTHING_STAFF, CLOTHING_SHIELD, CLOTHING_QUIVER, CLOTHING_WAND,
			PRI_TANK, PRI_DAMAGE, PRI_SUPPORT, SEC_TANK, SEC_DAMAGE, SEC_SUPPORT, TER_TANK, TER_DAMAGE, TER_SUPPORT,

			CLASS_INSIGNIA, AXE, CLUB, FLAG, HAMMER, MACE,
			
			KIND_ARMOR, KIND_MAIN, KIND_OFFHAND, RANDOM_ITEM
			},
			new object[] {
				Object_fn.Object(new string[] {"kind", "equippable", "clothing", "trinket"}, new object[] {KIND_MAIN, true, false, false} )/*bow*/,
				Object_fn.Object(new string[] {"kind", "equippable", "clothing", "trinket"}, new object[] {KIND_MAIN, true, false, false} )/*staff*/,
				Object_fn.Object(new string[] {"kind", "equippable", "clothing", "trinket"}, new object[] {KIND_MAIN, true, false, false} )/*sword*/,
				Object_fn.Object(new string[] {"kind", "equippable", "clothing", "trinket"}, new object[] {KIND_OFFHAND, true, false, false} )/*quiver*/,
				Object_fn.Object(new string[] {"kind", "equippable", "clothing", "trinket"}, new object[] {KIND_OFFHAND, true, false, false} )/*shield*/,
				Object_fn.Object(new string[] {"kind", "equippable", "clothing", "trinket"}, new object[] {KIND_OFFHAND, true, false, false} )/*wand*/,
				Object_fn.Object(new string[] {"kind", "equippable", "clothing", "trinket"}, new object[] {KIND_ARMOR, true, false, false} )/*body*/,
				Object_fn.Object(new string[] {"kind", "equippable", "clothing", "trinket"}, new object[] {KIND_ARMOR, true, false, false} )/*cape*/,
				Object_fn.Object(new string[] {"kind", "equippable", "clothing", "trinket"}, new object[] {KIND_ARMOR, true, false, false} )/*feet*/,
				Object_fn.Object(new string[] {"kind", "equippable", "clothing", "trinket"}, new object[] {KIND_ARMOR, true, false, false} )/*hands*/,
				Object_fn.Object(new string[] {"kind", "equippable", "clothing", "trinket"}, new object[] {KIND_ARMOR, true, false, false} )/*head*/,
				Object_fn.Object(new string[] {"kind", "equippable", "clothing", "trinket"}, new object[] {KIND_ARMOR, true, false, false} )/*shoulders*/,
				Object_fn.Object(new string[] {"kind", "equippable", "clothing", "trinket"}, new object[] {KIND_ITEM, true, false, true} )/*charm*/,
				Object_fn.Object(new string[] {"kind", "equippable", "clothing", "trinket"}, new object[] {KIND_ITEM, true, false, true} )/*finger*/,
				Object_fn.Object(new string[] {"kind", "equippable", "clothing", "trinket"}, new object[] {KIND_ITEM, true, false, true} )/*neck*/,
				Object_fn.Object(new string[] {"kind", "equippable", "clothing", "trinket"}, new object[] {KIND_ITEM, true, false, false} )/*belt*/,
				Object_fn.Object(new string[] {"kind", "equippable", "clothing", "trinket"}, new object[] {KIND_ITEM, true, false, true} )/*earring*/,
				Object_fn.Object(new string[] {"kind", "equippable", "clothing", "trinket"}, new object[] {KIND_ITEM, true, false, false} )/*trophy*/,
				Object_fn.Object(new string[] {"kind", "equippable", "clothing", "trinket"}, new object[] {KIND_CONSUMABLE, false, false, false} )/*drink*/,
				Object_fn.Object(new string[] {"kind", "equippable", "clothing", "trinket"}, new object[] {KIND_CONSUMABLE, false, false, false} )/*food*/,
				Object_fn.Object(new string[] {"kind", "equippable", "clothing", "trinket"}, new object[] {KIND_CONSUMABLE, false, false, false} )/*potion*/,
				Object_fn.Object(new string[] {"kind", "equippable", "clothing", "trinket"}, new object[] {KIND_CRAFTING, false, false, false} )/*ingredient*/,
				Object_fn.Object(new string[] {"kind", "equippable", "clothing", "trinket"}, new object[] {KIND_MULTICLICK, false, false, false} )/*summon_stone*/,
				Object_fn.Object(new string[] {"kind", "equippable", "clothing", "trinket"}, new object[] {KIND_ITEM, false, false, false} )/*itemfusion*/,
				Object_fn.Object(new string[] {"kind", "equippable", "clothing", "trinket"}, new object[] {KIND_CRAFTING, false, false, false} )/*shard*/,
				Object_fn.Object(new string[] {"kind", "equippable", "clothing", "trinket"}, new object[] {KIND_CRAFTING, false, false, false} )/*enchanting*/,
				Object_fn.Object(new string[] {"kind", "equippable", "clothing", "trinket"}, new object[] {KIND_CRAFTING, false, false, false} )/*forge_template*/,
				Object_fn.Object(new string[] {"kind", "equippable", "clothing", "trinket"}, new object[] {KIND_CURRENCY, false, false, false} )/*token*/,
				Object_fn.Object(new string[] {"kind", "equippable", "clothing", "trinket"}, new object[] {"lockbox", false, false, false} )/*lockbox*/,
				Object_fn.Object(new string[] {"kind", "equippable", "clothing", "trinket"}, new object[] {"vanity", false, false, false} )/*skin*/,
				Object_fn.Object(new string[] {"kind", "equippable", "clothing", "trinket"}, new object[] {KIND_ITEM, false, false, false} )/*avatar*/,
				Object_fn.Object(new string[] {"kind", "equippable", "clothing", "trinket"}, new object[] {"wing", false, false, false} )/*wing*/,
				Object_fn.Object(new string[] {"kind", "equippable", "clothing", "trinket"}, new object[] {KIND_ITEM, true, false, false} )/*crown*/,
				Object_fn.Object(new string[] {"kind", "equippable", "clothing", "trinket"}, new object[] {KIND_ITEM, true, false, true} )/*talisman*/,
				Object_fn.Object(new string[] {"kind", "equippable", "clothing", "trinket"}, new object[] {KIND_ITEM, true, false, true} )/*curio*/,
				Object_fn.Object(new string[] {"kind", "equippable", "clothing", "trinket"}, new object[] {KIND_ITEM, true, false, true} )/*sprite*/,
				Object_fn.Object(new string[] {"kind", "equippable", "clothing", "trinket"}, new object[] {KIND_ITEM, true, false, true} )/*tournament_wisp*/,
				Object_fn.Object(new string[] {"kind", "equippable", "clothing", "trinket"}, new object[] {KIND_ITEM, true, false, true} )/*event_wisp*/,
				Object_fn.Object(new string[] {"kind", "equippable", "clothing", "trinket"}, new object[] {KIND_ITEM, true, false, false} )/*skill_rune*/,
				Object_fn.Object(new string[] {"kind", "equippable", "clothing", "trinket"}, new object[] {KIND_ITEM, false, false, false} )/*fusion_rune*/,
				Object_fn.Object(new string[] {"kind", "equippable", "clothing", "trinket"}, new object[] {KIND_ITEM, true, true, false} )/*clothing_helm*/,
				Object_fn.Object(new string[] {"kind", "equippable", "clothing", "trinket"}, new object[] {KIND_ITEM, true, true, false} )/*clothing_shoulders*/,
				Object_fn.Object(new string[] {"kind", "equippable", "clothing", "trinket"}, new object[] {KIND_ITEM, true, true, false} )/*clothing_chest*/,
				Object_fn.Object(new string[] {"kind", "equippable", "clothing", "trinket"}, new object[] {KIND_ITEM, true, true, false} )/*clothing_boots*/,
				Object_fn.Object(new string[] {"kind", "equippable", "clothing", "trinket"}, new object[] {KIND_ITEM, true, true, false} )/*clothing_gloves*/,
				Object_fn.Object(new string[] {"kind", "equippable", "clothing", "trinket"}, new object[] {KIND_ITEM, true, true, false} )/*clothing_cape*/,
				Object_fn.Object(new string[] {"kind", "equippable", "clothing", "trinket"}, new object[] {KIND_ITEM, true, true, false} )/*clothing_banner*/,
				Object_fn.Object(new string[] {"kind", "equippable", "clothing", "trinket"}, new object[] {KIND_CLOTHING_MAIN, true, true, false} )/*clothing_sword*/,
				Object_fn.Object(new string[] {"kind", "equippable", "clothing", "trinket"}, new object[] {KIND_CLOTHING_MAIN, true, true, false} )/*clothing_bow*/,
				Object_fn.Object(new string[] {"kind", "equippable", "clothing", "trinket"}, new object[] {KIND_CLOTHING_MAIN, true, true, false} )/*clothing_staff*/,
				Object_fn.Object(new string[] {"kind", "equippable", "clothing", "trinket"}, new object[] {KIND_CLOTHING_OFFHAND, true, true, false} )/*clothing_shield*/,
				Object_fn.Object(new string[] {"kind", "equippable", "clothing", "trinket"}, new object[] {KIND_CLOTHING_OFFHAND, true, true, false} )/*clothing_quiver*/,
				Object_fn.Object(new string[] {"kind", "equippable", "clothing", "trinket"}, new object[] {KIND_CLOTHING_OFFHAND, true, true, false} )/*clothing_wand*/,
				Object_fn.Object(new string[] {"kind", "equippable", "clothing", "trinket"}, new object[] {KIND_ITEM, true, false, false} )/*pri_tank*/,
				Object_fn.Object(new string[] {"kind", "equippable", "clothing", "trinket"}, new object[] {KIND_ITEM, true, false, false} )/*pri_damage*/,
				Object_fn.Object(new string[] {"kind", "equippable", "clothing", "trinket"}, new object[] {KIND_ITEM, true, false, false} )/*pri_support*/,
				Object_fn.Object(new string[] {"kind", "equippable", "clothing", "trinket"}, new object[] {KIND_ITEM, true, false, false} )/*sec_tank*/,
				Object_fn.Object(new string[] {"kind", "equippable", "clothing", "trinket"}, new object[] {KIND_ITEM, true, false, false} )/*sec_damage*/,
				Object_fn.Object(new string[] {"kind", "equippable", "clothing", "trinket"}, new object[] {KIND_ITEM, true, false, false} )/*sec_support*/,
				Object_fn.Object(new string[] {"kind", "equippable", "clothing", "trinket"}, new object[] {KIND_ITEM, true, false, false} )/*ter_tank*/,
				Object_fn.Object(new string[] {"kind", "equippable", "clothing", "trinket"}, new object[] {KIND_ITEM, true, false, false} )/*ter_damage*/,
				Object_fn.Object(new string[] {"kind", "equippable", "clothing", "trinket"}, new object[] {KIND_ITEM, true, false, false} )/*ter_support*/,
				Object_fn.Object(new string[] {"kind", "equippable", "clothing", "trinket"}, new object[] {KIND_ITEM, true, false, false} )/*class_insignia*/,
				Object_fn.Object(new string[] {"kind", "equippable", "clothing", "trinket"}, new object[] {KIND_MAIN, true, false, false} )/*axe*/,
				Object_fn.Object(new string[] {"kind", "equippable", "clothing", "trinket"}, new object[] {KIND_MAIN, true, false, false} )/*club*/,
				Object_fn.Object(new string[] {"kind", "equippable", "clothing", "trinket"}, new object[] {KIND_MAIN, true, false, false} )/*flag*/,
				Object_fn.Object(new string[] {"kind", "equippable", "clothing", "trinket"}, new object[] {KIND_MAIN, true, false, false} )/*hammer*/,
				Object_fn.Object(new string[] {"kind", "equippable", "clothing", "trinket"}, new object[] {KIND_MAIN, true, false, false} )/*mace*/,
				Object_fn.Object(new string[] {"kind", "equippable", "clothing", "trinket"}, new object[] {null, true, false, false} )/*armor*/,
				Object_fn.Object(new string[] {"kind", "equippable", "clothing", "trinket"}, new object[] {KIND_MAIN, true, false, false} )/*main*/,
				Object_fn.Object(new string[] {"kind", "equippable", "clothing", "trinket"}, new object[] {KIND_OFFHAND, true, false, false} )/*off*/,
				Object_fn.Object(new string[] {"kind", "equippable", "clothing", "trinket"}, new object[] {null, true, false, false} )/*randomItem*/
			}
		);

		/// <summary>
		/// Returns the kind field of the type's record, or null when the type is not a key.
		/// Examples: "shield" gives "off", "belt" gives "item", and "skin" gives "vanity". "armor"
		/// and "randomItem" also give null because their records store a null kind.
		/// </summary>
		public static string GetKindForType(string identifier)
		{
			// Checking the key first keeps the dynamic indexer from being read for a missing type.
			if (PlayScript.Dynamic.hasOwnProperty(s_itemTypeMap, identifier))
			{
				return (string)((dynamic)s_itemTypeMap)[identifier].kind;
			}

			return null;
		}

		/// <summary>
		/// Reads the equippable flag from the table, giving false for an unknown type. Example:
		/// "crown" gives true and "potion" gives false. "armor", "main", "off" and "randomItem"
		/// give true because they have their own records.
		/// </summary>
		public static bool IsEquippable(string type)
		{
			if (PlayScript.Dynamic.hasOwnProperty(s_itemTypeMap, type))
			{
				return (bool)((dynamic)s_itemTypeMap)[type].equippable;
			}

			return false;
		}

		/// <summary>
		/// This and the next three checks compare against one constant each and do not use the
		/// table, so a null type simply gives false.
		/// </summary>
		public static bool IsSummoningStone(string type)
		{
			return type == RxItemType.SUMMON_STONE;
		}

		public static bool IsItemFusionOre(string type)
		{
			return type == RxItemType.ITEM_FUSION_ORE;
		}

		public static bool IsSkillRune(string type)
		{
			return type == RxItemType.SKILL_RUNE;
		}
		public static bool IsFusionRune(string type)
		{
			return type == RxItemType.FUSION_RUNE;
		}
			
		/// <summary>
		/// True only for axe, club, flag, hammer and mace.
		/// </summary>
		public static bool IsNPCItemType(string type)
		{
			return type == AXE || type == CLUB || type == FLAG || type == HAMMER || type == MACE;
		}

		/// <summary>
		/// A direct constant comparison. The table separately lists this type as crafting, not
		/// equippable.
		/// </summary>
		public static bool IsForgeTemplate(string type)
		{
			return type == FORGE_TEMPLATE;
		}

		/// <summary>
		/// Reads the clothing flag from the table. It is true only for the thirteen clothing_
		/// types, and false for unknown types.
		/// </summary>
		public static bool IsClothing(string type)
		{
			if (PlayScript.Dynamic.hasOwnProperty(s_itemTypeMap, type))
			{
				return (bool)((dynamic)s_itemTypeMap)[type].clothing;
			}

			return false;
		}

		/// <summary>
		/// Reads the trinket flag from the table. It is true for charm, finger, neck, earring,
		/// talisman, curio, sprite and both wisps. Belt, trophy and crown are equippable but not
		/// trinkets.
		/// </summary>
		public static bool IsTrinket(string type)
		{
			if (PlayScript.Dynamic.hasOwnProperty(s_itemTypeMap, type))
			{
				return (bool)((dynamic)s_itemTypeMap)[type].trinket;
			}
			
			return false;
		}

		/// <summary>
		/// Gives the main-hand weapon type for warrior, ranger or mage, and null for any other
		/// class value.
		/// </summary>
		public static string GetMainHandTypeForClass(uint playerClass)
		{
			switch (playerClass)
			{
			case RxClass.WARRIOR:
				return SWORD;

			case RxClass.RANGER:
				return BOW;

			// Example: mage gives "staff", which GetClassForType maps back to mage.
			case RxClass.MAGE:
				return STAFF;
			}

			return null;
		}

		/// <summary>
		/// Gives the off-hand type for the same three classes, and null otherwise. Each result maps
		/// back to its class through GetClassForType.
		/// </summary>
		public static string GetOffHandTypeForClass(uint playerClass)
		{
			switch (playerClass)
			{
			case RxClass.WARRIOR:
				return SHIELD;

			case RxClass.RANGER:
				return QUIVER;

			case RxClass.MAGE:
				return WAND;
			}

			return null;
		}

		/// <summary>
		/// Inverts the two methods above for exactly six types: sword and shield give warrior, bow
		/// and quiver give ranger, and staff and wand give mage.
		/// </summary>
		public static uint GetClassForType(string type)
		{
			switch (type)
			{
				case RxItemType.SWORD:
				case RxItemType.SHIELD:
					return RxClass.WARRIOR;

				case RxItemType.BOW:
				case RxItemType.QUIVER:
					return RxClass.RANGER;

				case RxItemType.STAFF:
				case RxItemType.WAND:
					return RxClass.MAGE;

				// Everything else, including null, the clothing_ weapon forms and the five types
				// IsNPCItemType accepts, gives NO_CLASS.
				default:
					return RxClass.NO_CLASS;
			}
		}

		/// <summary>
		/// Tests membership in the nine pri_, sec_ and ter_ types by direct comparison, not through
		/// the table.
		/// </summary>
		public static bool IsDragonGem(string type)
		{
			if (type == PRI_TANK ||
				    type == PRI_DAMAGE ||
				    type == PRI_SUPPORT ||
				    type == SEC_TANK ||
				    type == SEC_DAMAGE ||
				    type == SEC_SUPPORT ||
				    type == TER_TANK ||
				    type == TER_DAMAGE ||
				    type == TER_SUPPORT)
			{
				return true;
			}

			return false;
		}
		
		/// <summary>
		/// True only for the class_insignia type. The table marks it as an equippable item.
		/// </summary>
		public static bool IsClassInsignia(string type)
		{
			if (type == RxItemType.CLASS_INSIGNIA)
			{
				return true;
			}
			
			return false;
		}
	}
}
