using PlayScript;
using PlayScript.DynamicRuntime;
using _root;

using game.actor;
using game.network;
using game.core;
using game.asset;

namespace game.inventory
{
	/// <summary>
	/// This class is used to generate a full-fledged RxItemRecord from a dynamic item identifier.
	/// </summary>
	public class RxDynamicItemDescriptor : Object
	{
		/// <summary>Represents any class.</summary>
		public const string CLASS_NAME_ANY           = "any";
		
		/// <summary>Represents the current player's class.</summary>
		public const string CLASS_NAME_CURRENT       = "currentclass";
		
		/// <summary>Represents any item type or kind, resulting in a fresh random item to be generated.</summary>
		public const string ITEM_TYPE_RANDOM         = "random";
		
		/// <summary>Represents any armor item.</summary>
		public const string ITEM_GROUP_ARMOR	     = "armor";
		
		/// <summary>Represents any main-hand item.</summary>
		public const string ITEM_GROUP_MAIN			 = "main";
		
		/// <summary>Represents any off-hand item.</summary>
		public const string ITEM_GROUP_OFFHAND		 = "off";
		
		// member variables
		private uint m_playerClass;
		private string m_quality;
		private string m_typeIdentifier;
		private uint m_itemLevel                     = 1;
		
		/// <summary>Get player class.</summary>
		public virtual uint playerClass
		{
			get{return m_playerClass;}
		}
		
		/// <summary>Get item quality.</summary>
		public virtual string quality
		{
			get{return m_quality;}
		}
		/// <summary>Get item type.</summary>
		public virtual string typeIdentifier
		{
			get{return m_typeIdentifier;}
		}
		/// <summary>Get item level.</summary>
		public virtual uint itemLevel
		{
			get{return m_itemLevel;}
		}

		// ============================== PUBLIC ==============================
		
        /// <summary>
        /// Initialize this item descriptor with the provided criteria.
        /// </summary>
		public RxDynamicItemDescriptor(int playerClass, string itemQuality, string itemType, int level)
		{
			m_playerClass       = (uint) playerClass;
			m_quality           = itemQuality;
			m_typeIdentifier    = itemType;
			m_itemLevel         = (uint) level;
		}
		
		/// <summary>
		/// Create a RxDynamicItemDescriptor object based on the supplied item string. Returns null if the item string does not represent a dynamic item.
		/// </summary>
		public static RxDynamicItemDescriptor FromItemString(string origItemName)
		{
			// exit early if the item is not a dynamic item
			if (origItemName == null || (String.indexOf(origItemName, "dynamic_randomItem_") != 0 && String.indexOf(origItemName, "dynamic_logicItem_") != 0))
			{
				// Only names that start with either of the two dynamic prefixes are handled; null
				// and everything else give null.
				return null;
			}
			
			Array parts = String.split(origItemName, "_");
			// The expected shape is dynamic_kind_quality_class_type_level, which is six parts
			// split on "_". If a piece itself contains "_", the count changes and the name is
			// rejected.
			if (parts.length != 6)
			{
				return null;
			}
			
			RxHeroLocal playerChar = RxHeroLocal.FindPlayer();
			
			// exit early if player is somehow missing
			if (playerChar == null)
			{
				return null;
			}
			
			// parse the item quality
			string itemQuality = (string) parts[2];
			
			// parse the player class
			uint playerClass = 3u;
			string playerClassName = (string) parts[3];
			
			if (CLASS_NAME_CURRENT == playerClassName)
			{
				playerClass = playerChar.GetPlayerClass();
			}
			else if (CLASS_NAME_ANY != playerClassName)
			{
				playerClass = RxPlayerClassUtils.GetPlayerClassForItemCSVIdentifier(playerClassName);
			}
			
			// parse the item type
			string itemType = null;
			// some items are defined with a main or off type, this becomes the actual type definition
			// if a random type is requested then the item type may be of any item in the list
			
			string parsedType = (string) parts[4];
			if (parsedType == ITEM_TYPE_RANDOM)
			{
				// This value matches ITEM_TYPE_RANDOM, so IsTypeIdentifierRandomType returns
				// true for descriptors built here.
				itemType = ITEM_TYPE_RANDOM;
			}
			else if (parsedType == ITEM_GROUP_MAIN)
			{
				itemType = playerClass != 3u ? RxItemType.GetMainHandTypeForClass(playerClass) : parsedType;
			}
			else if (parsedType == ITEM_GROUP_OFFHAND)
			{
				itemType = playerClass != 3u ? RxItemType.GetOffHandTypeForClass(playerClass) : parsedType;
			}
			else if (parsedType == ITEM_GROUP_ARMOR)
			{
				itemType = parsedType;
			}
			else
			{
				// For a concrete type, the class always comes from the type itself and overrides
				// the class part of the name.
				itemType = parsedType;
				playerClass = RxItemType.GetClassForType(itemType);
			}
			
			// parse the item level
			int level;
			string parsedLvl = (string) parts[5];
			// A level such as "add2" is relative: for a player at level 10 it gives 12. Any other
			// value is read as an absolute level.
			if (String.indexOf(parsedLvl, "add") == 0)
			{
				int addAmt = (int) (PSConverter.ToInt(String.substring(parsedLvl, 3)));
				level = playerChar.GetLevel() + addAmt;
			}
			else
			{
				level = (int) (PSConverter.ToInt(parsedLvl));
			}
			
			// construct the item descriptor
			var descriptor = new RxDynamicItemDescriptor((int)playerClass, itemQuality, itemType, level);
			
			return descriptor;
		}
		
		/// <summary> Returns true if this item descriptor references a type identifier indicating a random type.
		/// </summary>
		public virtual bool IsTypeIdentifierRandomType()
		{
			return typeIdentifier == ITEM_TYPE_RANDOM;
		}
		
		/// <summary>
		/// Returns true if this item descriptor references an identifier indicating a group type, meaning multiple actual item types.
		/// </summary>
		public virtual bool IsTypeIdentifierGroupType()
		{
			return typeIdentifier == ITEM_GROUP_ARMOR || typeIdentifier == ITEM_GROUP_MAIN || typeIdentifier == ITEM_GROUP_OFFHAND;
		}
		
		/// <summary>
		/// Returns true if the specified item type and item quality in this descriptor match the actual item's.
		/// </summary>
		public virtual bool ItemSatisfiesTypeAndQuality(RxItemRecord item)
		{
			string actualItemType = item.GetType();
			
			// An exact type match is checked first; otherwise a group identifier matches any item
			// whose kind is that group.
			bool isTypeOk = typeIdentifier == actualItemType;
			if (!isTypeOk)
			{
				string actualItemKind = item.GetKind();
				
				isTypeOk = (typeIdentifier == ITEM_GROUP_ARMOR &&          actualItemKind == ITEM_GROUP_ARMOR) ||
					   (typeIdentifier == ITEM_GROUP_MAIN &&             actualItemKind == ITEM_GROUP_MAIN) ||
					   (typeIdentifier == ITEM_GROUP_OFFHAND &&          actualItemKind == ITEM_GROUP_OFFHAND);
			}
			
			bool isQualityOk = item.GetQuality() == quality;
			
			return isTypeOk && isQualityOk;
		}
	}

}
