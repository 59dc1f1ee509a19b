/*
 * Static helpers that answer questions about inventory items by name, cache item previews and loot
 * tables fetched from the server, turn reward strings into item records, rank and label item
 * qualities, and manage one shared 3D drag icon. Names are first sorted by prefix: dynamic random
 * or logic items are described by the name itself, special random items count as loaded without
 * any data, and all other names are looked up in the global item CSV. For server data, a Request
 * method queues the caller's callback under the name and sends one message per name; the response
 * handler registered in SetServer caches the result, runs every queued callback and clears the
 * queue. SetServer must run before any request, because both Request methods call into the stored
 * server.
 */
using _root;
using engine.core;
using PlayScript;
using System;
using String = _root.String;
using Array = _root.Array;
using Object = _root.Object;

namespace game.inventory
{
	public class RxInventoryUtils : Object
	{
		/// <summary>
		/// Pending callback lists keyed by item name or loot table name; a key exists only while
		/// its request is in flight. Item previews and loot tables share this map, so both kinds of
		/// name live in one key space.
		/// </summary>
		private static object s_requests = Object_fn.Object();
		/// <summary>
		/// Cache of item descriptions from preview responses, keyed by the description's full name,
		/// which may differ from the name that was requested.
		/// </summary>
		private static object s_itemDescriptions = Object_fn.Object();
		/// <summary>
		/// Cache of loot table rows keyed by table name; entries are never removed here.
		/// </summary>
		private static object s_lootTables = Object_fn.Object();
		
		/// <summary>
		/// Set by SetServer; requests made before that point have no server to use.
		/// </summary>
		private static game.network.RxTransactionServer s_server;

		/// <summary>
		/// Stores the server and subscribes the two response handlers by message id, so responses
		/// reach OnItemPreviewResponse and OnLootTableResponse.
		/// </summary>
		[Inline]
		public static void SetServer(game.network.RxTransactionServer server)
		{
			s_server = server;
			s_server.AddListener((uint)26894, new Action<game.messages.inventory.RxInventory_ItemPreviewResponse>(OnItemPreviewResponse));
			s_server.AddListener((uint)2163, new Action<game.messages.inventory.RxInventory_LootTableResponse>(OnLootTableResponse));
		}

		/// <summary>
		/// Special random and dynamic item names count as loaded without any CSV row, because their
		/// data is not kept in the item CSV.
		/// </summary>
		[Inline]
		public static bool IsItemLoaded(string itemName)
		{
			if (IsDynamicRandomItemType(itemName) || IsRandomItemType(itemName))
				return true;
			
			return game.asset.RxGlobalAssets.s_itemCSV.RowExists(itemName);
		}

		/// <summary>
		/// Serves a cached description at once when one exists; otherwise queues the callback and
		/// sends one request per name. Special random items return with no callback and no request.
		/// Dynamic items skip the cache and always go to the server. When the server is not logged
		/// in, nothing is queued and the callback is never called.
		/// </summary>
		[Inline]
		public static void RequestItemPreview(string itemName, Delegate callback, string context = "")
		{
			if (itemName == "battlepet_xp_")
				RxLog.Warning("request notable item preview", Object_fn.Object(new string[] {"itemName", "context"}, new object[] {itemName, context}));
			
			if (IsRandomItemType(itemName))
				return;
			
			// Dynamic item names are not looked up in the cache even if a response stored a
			// description under the same name.
			if (!IsDynamicRandomItemType(itemName) && PlayScript.Dynamic.hasOwnProperty(s_itemDescriptions, itemName))
			{
				if (callback != null)
					((dynamic)callback)(((dynamic)s_itemDescriptions)[itemName]);
			}
			else if (s_server.IsLoggedIn())
			{
				// A second request for a name that is still pending adds only its callback, so the
				// server sees one message per name until the response arrives.
				if ( !PlayScript.Dynamic.hasOwnProperty(s_requests, itemName ) )
				{
					((dynamic)s_requests)[itemName] = new Vector<Delegate>(0, false);
					
					var request = new game.messages.inventory.RxInventory_ItemPreviewRequest();
					
					request.itemName = itemName;
					request.context = context;
					
					s_server.SendMessage(request);
				}
				
				if (callback != null)
					((dynamic)s_requests)[itemName].push(callback);
			}
		}
		
		/// <summary>
		/// Works like RequestItemPreview but has no login check and no special name handling. A
		/// cached table is passed to the callback at once; otherwise the callback waits on the
		/// single in-flight request for that table.
		/// </summary>
		[Inline]
		public static void RequestLootTable(string tableName, Delegate callback)
		{
			if (PlayScript.Dynamic.hasOwnProperty(s_lootTables, tableName))
			{
				if (callback != null)
					((dynamic)callback)(((dynamic)s_lootTables)[tableName]);
			}
			else
			{
				if (!PlayScript.Dynamic.hasOwnProperty(s_requests, tableName))
				{
					((dynamic)s_requests)[tableName] = new Vector<Delegate>(0, false);
					
					var request = new game.messages.inventory.RxInventory_LootTableRequest();
					request.tableName = tableName;
					
					s_server.SendMessage(request);
				}
				
				if (callback != null)
					((dynamic)s_requests)[tableName].push(callback);
			}
		}

		/// <summary>
		/// Reorders a dynamic scaling item name so the slot type comes last. Example:
		/// "dynamic_scalingItem_weapon_sword" trims to "weapon_sword", splits at the first
		/// underscore into slot "weapon", and returns "sword_weapon". A null name or a name without
		/// the prefix is returned unchanged.
		/// </summary>
		[Inline]
		public static string CheckAndParseScalingItemName(string itemName)
		{
			if (itemName != null)
			{
				if (String.indexOf(itemName, "dynamic_scalingItem_") == 0)
				{
					// 20 is the length of the "dynamic_scalingItem_" prefix.
					string trimmedName = String.substring(itemName, 20);
					
					int index = String.indexOf(trimmedName, "_");
					string slotType = String.substring(trimmedName, 0, index);
					
					// A slot starting with "bound" keeps the text between the five-character
					// prefix and the colon, so "boundhead:1" becomes "head".
					if (String.indexOf(slotType, "bound") == 0)
						slotType = String.substring(slotType, 5, String.indexOf(slotType, ":"));

					itemName = String.substring(trimmedName, index+1) + "_" + slotType;
				}
			}
			
			return itemName;
		}
		
		/// <summary>
		/// Finds where the record sits, clears its new flag in that local inventory, and tells the
		/// UI the local player's inventory changed. When the record is not found, or no inventory
		/// exists at that location, nothing changes and the UI is not refreshed.
		/// </summary>
		[Inline]
		public static void ClearNewFlagOnItemRecord(game.network.RxItemRecord itemRecord)
		{
			Vector<int> itemLocation = RxInventoryManager.FindItem(itemRecord);
			
			if (itemLocation != null)
			{
				// The first element of the found location selects which local player inventory
				// holds the item.
				RxInventory inventory = RxInventoryManager.GetLocalPlayerInventory(itemLocation[0]);

				if (inventory != null)
				{
					inventory.ClearItemNewFlag(itemRecord);
					game.ui.core.RxUI.OnInventoryUpdated(game.actor.RxHeroLocal.FindPlayer());
				}
			}
		}

		/// <summary>
		/// Caches the description under its full name, then runs every callback queued under the
		/// requested name and removes that queue. The full-name key lets later requests for that
		/// name hit the cache, while the requested-name key matches the queue that
		/// RequestItemPreview built.
		/// </summary>
		[Inline]
		public static void OnItemPreviewResponse(game.messages.inventory.RxInventory_ItemPreviewResponse msg)
		{
			// Descriptions for these two names are never cached, so every preview request for them
			// goes back to the server.
			if (msg.desc.summaryInfo.fullName != "special_experience" && msg.desc.summaryInfo.fullName != "gold")
				((dynamic)s_itemDescriptions)[msg.desc.summaryInfo.fullName] = msg.desc;
			
			if (PlayScript.Dynamic.hasOwnProperty(s_requests, msg.requestedName))
			{
				var cachedItems = ((dynamic)s_requests)[msg.requestedName];
				foreach (Delegate callback in cachedItems)
					((dynamic)callback)(msg.desc);
				
				// Removing the queue lets the next request for this name send a new message
				// instead of waiting on one that has already been answered.
				PlayScript.Support.Delete(s_requests, msg.requestedName);
			}
		}
		
		/// <summary>
		/// Caches the rows before running the queued callbacks, so a callback that requests the
		/// same table again is served from the cache.
		/// </summary>
		[Inline]
		public static void OnLootTableResponse(game.messages.inventory.RxInventory_LootTableResponse msg)
		{
			((dynamic)s_lootTables)[msg.tableName] = msg.rows;
			
			if (PlayScript.Dynamic.hasOwnProperty(s_requests, msg.tableName))
			{
				var cachedLootTables = ((dynamic)s_requests)[msg.tableName];
				foreach (Delegate callback in cachedLootTables)
					((dynamic)callback)(msg.rows);
				
				PlayScript.Support.Delete(s_requests, msg.tableName);
			}
		}

		/// <summary>
		/// Builds an item record from "name", "quantity name" or "quantity name gukey", with tokens
		/// split on single spaces. Example: "3 potion" gives quantity 3 and gukey 0; "2 sword 15"
		/// gives quantity 2 and gukey 15. Tokens after the third are ignored.
		/// </summary>
		[Inline]
		public static game.network.RxItemRecord CreateItemRecordFromString(string dataStr, string missionId = null)
		{
			string itemName;
			int itemQuantity = 0;
			int itemGukey = 0;
			
			var tokens = String.split(dataStr, " ");
			if (tokens.length == 1)
			{
				// A bare name stands for one item.
				itemQuantity = 1;
				itemName = (string)tokens[0];
			}
			else if (tokens.length == 2)
			{
				itemQuantity = PlayScript.DynamicRuntime.PSConverter.ToInt(tokens[0]);
				itemName = (string)tokens[1];
			}
			else
			{
				itemQuantity = PlayScript.DynamicRuntime.PSConverter.ToInt(tokens[0]);
				itemName = (string)tokens[1];
				itemGukey = PlayScript.DynamicRuntime.PSConverter.ToInt(tokens[2]);
			}
			
			var itemDesc = new game.messages.inventory.RxInventory_ItemDescription();
			itemDesc.summaryInfo.fullName = itemName;
			itemDesc.gukey = (uint)itemGukey;
			itemDesc.dynamicInfo.quantity = (uint)itemQuantity;
			
			// Sets the lowest flag bit on top of any flags the new description already has.
			itemDesc.dynamicInfo.flags |= 1u;
			
			var itemRecord = new game.network.RxItemRecord();
			itemRecord.SetMissionId(missionId);
			// The mission id is set before the description is applied.
			itemRecord.UpdateFromDescription(itemDesc);

			return itemRecord;
		}
		
		/// <summary>
		/// Maps a quality word to its special random equipment name. Any other word, including
		/// relic, mythic and fabled, gives null.
		/// </summary>
		public static string GetItemNameForRandomItemOfQuality(string quality)
		{
			switch ( quality )
			{
				case "normal": return "special_randomItem_normalEquipment";
				case "good": return "special_randomItem_goodEquipment";
				case "superior": return "special_randomItem_superiorEquipment";
				case "epic": return "special_randomItem_epicEquipment";
				case "legendary": return "special_randomItem_legendaryEquipment";
			}
			
			return null;
		}

		[Inline]
		public static bool IsRandomItemType(string itemName)
		{
			// Matches the prefix without a trailing underscore, so any name starting
			// "special_randomItem" counts.
			return !string.IsNullOrEmpty(itemName) && String.indexOf(itemName, "special_randomItem") == 0;
		}
		
		[Inline]
		public static bool IsDynamicRandomItemType(string itemName)
		{
			// Both dynamic random and dynamic logic names count, and callers treat them alike.
			return !string.IsNullOrEmpty(itemName) && ( String.indexOf(itemName, "dynamic_randomItem_") == 0 || String.indexOf(itemName, "dynamic_logicItem_") == 0 );
		}
		
		[Inline]
		public static bool IsCraftingUpgradeType(string itemName)
		{
			return !string.IsNullOrEmpty(itemName) && String.indexOf(itemName, "special_craftingUpgrade_") == 0;
		}
		
		[Inline]
		public static bool IsVanitySkin(string itemName)
		{
			return !string.IsNullOrEmpty(itemName) && String.indexOf(itemName, "special_unlockVanitySkin_") == 0;
		}
		
		/// <summary>
		/// Random and dynamic names never have a lockbox id. Other names return the CSV value only
		/// when a row exists, and null otherwise.
		/// </summary>
		[Inline]
		public static string GetLockboxId(string itemName)
		{
			if (IsRandomItemType(itemName) || IsDynamicRandomItemType(itemName))
				return null;
			
			if (game.asset.RxGlobalAssets.s_itemCSV.RowExists(itemName))
				return game.asset.RxGlobalAssets.s_itemCSV.GetMappedString("lockboxId", itemName);
			
			return null;
		}

		/// <summary>
		/// An empty lockbox id counts as not a lockbox, the same as a missing one.
		/// </summary>
		[Inline]
		public static bool IsLockbox(string itemName)
		{
			string lockboxId = GetLockboxId(itemName);
			
			return (lockboxId != null && String.get_length(lockboxId) > 0); 
		}
		
		/// <summary>
		/// IsChest needs the "special_chest" prefix, while IsInventoryChest matches any name
		/// starting with "chest".
		/// </summary>
		[Inline]
		public static bool IsChest(string itemName)
		{
			return engine.core.RxString.BeginsWith(itemName, "special_chest");
		}
		
		[Inline]
		public static bool IsInventoryChest(string itemName)
		{
			return engine.core.RxString.BeginsWith(itemName, "chest");
		}

		/// <summary>
		/// For dynamic names the kind comes from the type encoded in the name; for other loaded
		/// names it comes from the CSV. Null means the dynamic name could not be parsed or the item
		/// is not loaded.
		/// </summary>
		[Inline]
		public static string GetItemKind(string itemName)
		{
			if (IsDynamicRandomItemType(itemName))
			{
				var  dynamicItemDesc = RxDynamicItemDescriptor.FromItemString(itemName);
				if ( dynamicItemDesc != null )
					return RxItemType.GetKindForType(dynamicItemDesc.typeIdentifier);
			}
			else if (IsItemLoaded(itemName))
			{
				return game.asset.RxGlobalAssets.s_itemCSV.GetMappedString("kind", itemName);
			}
			
			return null;
		}
		
		/// <summary>
		/// Same split as GetItemKind, but returns the raw type identifier instead of its kind.
		/// </summary>
		[Inline]
		public static string GetItemType(string itemName)
		{
			if (IsDynamicRandomItemType(itemName))
			{
				var dynamicItemDesc = RxDynamicItemDescriptor.FromItemString(itemName);
				if ( dynamicItemDesc != null )
					return dynamicItemDesc.typeIdentifier;
			}
			else if (IsItemLoaded(itemName))
			{
				return game.asset.RxGlobalAssets.s_itemCSV.GetMappedString("type", itemName);
			}
			
			return null;
		}
		
		/// <summary>
		/// Any dynamic name is equippable. Other non-empty names go straight to the CSV type column
		/// without a row check, and the result depends on how RxItemType treats that value.
		/// </summary>
		[Inline]
		public static bool IsEquippableType(string itemName)
		{
			if (itemName == null || String.get_length(itemName) == 0)
				return false;
			
			if (IsDynamicRandomItemType(itemName))
				return true;
			
			return RxItemType.IsEquippable(game.asset.RxGlobalAssets.s_itemCSV.GetMappedString("type", itemName));
		}

		/// <summary>
		/// Same rules as IsEquippableType, tested against forge template types.
		/// </summary>
		[Inline]
		public static bool IsForgeTemplateType(string itemName)
		{
			if (itemName == null || String.get_length(itemName) == 0)
				return false;
			
			if (IsDynamicRandomItemType(itemName))
				return true;
			
			return RxItemType.IsForgeTemplate(game.asset.RxGlobalAssets.s_itemCSV.GetMappedString("type", itemName));
		}

		/// <summary>
		/// Fills the "label_dynamic_item" string with two arguments: the localized quality and the
		/// type label. A "random" type uses the literal "Item" in place of a type label. Returns
		/// null when the name does not parse.
		/// </summary>
		[Inline]
		private static string GetDisplayNameForDynamicItem(string itemName)
		{
			string ret = null;
			
			RxDynamicItemDescriptor  descriptor = RxDynamicItemDescriptor.FromItemString(itemName);
			if ( descriptor != null )
			{
				string quality = GetLabelForQualityIdentifier(descriptor.quality);
				string type = descriptor.typeIdentifier == "random" ? "Item" : GetLabelForItemType(itemName);
				
				ret = game.localization.RxLocalizationManager.GetStringByName("label_dynamic_item", Array_fn.Array(new string[] {quality, type}));
			}
			
			return ret;
		}
		
		/// <summary>
		/// A missing row gives 0, kept apart from the -1 handed to the CSV lookup for rows that do
		/// exist.
		/// </summary>
		[Inline]
		public static int GetItemSellOverridePrice(string itemName)
		{
			if (game.asset.RxGlobalAssets.s_itemCSV.RowExists(itemName))
			{
				return game.asset.RxGlobalAssets.s_itemCSV.GetMappedInt("sell", itemName, -1);
			}
			else
				return 0;
		}
		
		[Inline]
		public static string GetItemSellItem(string itemName)
		{
			if (game.asset.RxGlobalAssets.s_itemCSV.RowExists(itemName))
			{
				return game.asset.RxGlobalAssets.s_itemCSV.GetMappedString("sellitem", itemName);
			}
			else
				return null;
		}
		
		/// <summary>
		/// For quantities above 1 the plural column is tried first, then the singular column; the
		/// value found is a localization key and is swapped for its text when one exists. Example:
		/// quantity 3 with isShort tries dispNamePluralShort, then dispNameShort, and if both are
		/// null it calls again with isShort false. That inner call cannot recurse a second time.
		/// Dynamic names that parse skip all of this.
		/// </summary>
		[Inline]
		public static string GetItemDisplayName(string itemName, int quantity = -1, bool isShort = false)
		{
			if (IsDynamicRandomItemType(itemName))
			{
				RxDynamicItemDescriptor  dynamicItem =  RxDynamicItemDescriptor.FromItemString(itemName);
				if ( dynamicItem != null )
					return GetDisplayNameForDynamicItem(itemName);
			}
			
			string nameOrId = null;
			
			if (IsItemLoaded(itemName))
			{
				if (quantity > 1)
				{
					nameOrId = isShort ?  game.asset.RxGlobalAssets.s_itemCSV.GetMappedString("dispNamePluralShort", itemName) : game.asset.RxGlobalAssets.s_itemCSV.GetMappedString("dispNamePlural", itemName);
				}
				
				if (nameOrId == null)
				{
					nameOrId = isShort ?  game.asset.RxGlobalAssets.s_itemCSV.GetMappedString("dispNameShort", itemName) : game.asset.RxGlobalAssets.s_itemCSV.GetMappedString("dispName", itemName);
				}
			}
			
			if (nameOrId != null)
			{
				// When the key has no localized text, the raw key is returned instead of null.
				string localizedName = game.localization.RxLocalizationManager.GetStringByName(nameOrId);
				if (localizedName != null)
					nameOrId = localizedName;
			}
			else if (isShort)
				nameOrId = GetItemDisplayName(itemName, quantity, false);
			
			return nameOrId;
		}

		/// <summary>
		/// Follows the same column order as GetItemDisplayName but returns the key without
		/// localizing it. Dynamic names that parse still return the localized dynamic label, not a
		/// key.
		/// </summary>
		[Inline]
		public static string GetItemDisplayNameId(string itemName, int quantity = -1, bool isShort = false)
		{
			if (IsDynamicRandomItemType(itemName))
			{
				RxDynamicItemDescriptor  dynamicItem =  RxDynamicItemDescriptor.FromItemString(itemName);
				if ( dynamicItem != null )
					return GetDisplayNameForDynamicItem(itemName);
			}
			
			string nameOrId = null;

			if (IsItemLoaded(itemName))
			{
				if (quantity > 1)
				{
					nameOrId = isShort ?  game.asset.RxGlobalAssets.s_itemCSV.GetMappedString("dispNamePluralShort", itemName) : game.asset.RxGlobalAssets.s_itemCSV.GetMappedString("dispNamePlural", itemName);
				}
				
				if (nameOrId == null)
					nameOrId = isShort ?  game.asset.RxGlobalAssets.s_itemCSV.GetMappedString("dispNameShort", itemName) : game.asset.RxGlobalAssets.s_itemCSV.GetMappedString("dispName", itemName);
			}
			
			if (isShort && nameOrId == null)
				nameOrId = GetItemDisplayNameId(itemName, quantity, false);
				
			return nameOrId;
		}

		/// <summary>
		/// Returns localized tooltip text, falling back to the raw tooltip key when it has no
		/// translation. Null means the item is not loaded or has no tooltip key.
		/// </summary>
		[Inline]
		public static string GetItemTooltip(string itemName)
		{
			if (IsItemLoaded(itemName))
			{
				var tooltipName = game.asset.RxGlobalAssets.s_itemCSV.GetMappedString("toolTip", itemName);
				if (tooltipName != null)
				{
					// Power-score titles also take a date argument: the date key is read from the
					// class titles CSV under the same item name, localized, and passed in as the
					// first argument.
					if (String.indexOf(itemName, "title_powerScore") == 0)
					{
						var classTitleDate = game.asset.RxGlobalAssets.s_classTitlesCSV.GetMappedString("dispDate", itemName);
						var titleDateArgs = new Array(0);
						titleDateArgs[0] = game.localization.RxLocalizationManager.GetStringByName(classTitleDate, null);

						return game.localization.RxLocalizationManager.GetStringByName(tooltipName, titleDateArgs);
					}
					
					var localizedName = game.localization.RxLocalizationManager.GetStringByName(tooltipName);
					if (localizedName != null)
						return localizedName;
				}
				
				return tooltipName;
			}
			
			return null;
		}

		/// <summary>
		/// Dynamic names carry their quality as the third underscore token, so
		/// "dynamic_randomItem_epic_x" gives "epic". Names with fewer tokens, and null names, give
		/// "normal".
		/// </summary>
		[Inline]
		public static string GetQualityForItem(string itemName, bool checkItemSet=true)
		{
			if (itemName == null) return "normal";
			
			if (IsDynamicRandomItemType(itemName))
			{
				string quality = "normal";
				var tokens = String.split(itemName, "_");
				if (tokens.length >= 3)
				{
					quality = (string)tokens[2];
				}
				return quality;
			}
			else if (IsItemLoaded(itemName))
			{
				// Special random names also count as loaded, so they take this CSV lookup too.
				return game.asset.RxGlobalAssets.s_itemCSV.GetMappedString("quality", itemName);
			}
			else
			{
				if(itemName != null)
				{
					// For names not loaded, a leading valid quality word is used, so "legendary_x"
					// gives "legendary". Anything else logs an error and falls back to "normal".
					var tokens = String.split(itemName, "_");
					if (tokens.length > 0)
					{
						var quality = (string)tokens[0];
						if (IsValidQuality(quality))
							return quality;
					}
				}
				
				RxLog.Error("Attempted to retrieve quality of an item before it loaded", Object_fn.Object(new string[] {"itemName"}, new object[] {itemName}));
				return "normal";
			}
		}
		
		/// <summary>
		/// Returns null when the item is not loaded, and an empty string for normal-quality items
		/// that are not equippable. Otherwise it returns the localized quality label, which is null
		/// for an unknown quality.
		/// </summary>
		[Inline]
		public static string GetLabelForItemQuality(string itemName)
		{
			if (!IsItemLoaded(itemName))
			{
				return null;
			}
			
			string qualityIdentifier = RxInventoryUtils.GetQualityForItem(itemName);
			if (qualityIdentifier == RxItemQuality.NORMAL)
			{
				string itemType = game.asset.RxGlobalAssets.s_itemCSV.GetMappedString("type", itemName);
				if (!RxItemType.IsEquippable(itemType))
				{
					// no descriptions for consumable qualities
					return "";
				}
			}
			
			return RxInventoryUtils.GetLabelForQualityIdentifier(qualityIdentifier);
		}

		/// <summary>
		/// Same rules as GetLabelForItemQuality, but returns the localization key instead of the
		/// text.
		/// </summary>
		[Inline]
		public static string GetLocIdForItemQuality(string itemName)
		{
			if (!IsItemLoaded(itemName))
			{
				return null;
			}
			
			string qualityIdentifier = RxInventoryUtils.GetQualityForItem(itemName);
			if (qualityIdentifier == RxItemQuality.NORMAL)
			{
				string itemType = game.asset.RxGlobalAssets.s_itemCSV.GetMappedString("type", itemName);
				if (!RxItemType.IsEquippable(itemType))
				{
					// no descriptions for consumable qualities
					return "";
				}
			}
			
			return RxInventoryUtils.GetLocIdForQualityIdentifier(qualityIdentifier);
		}
		
		[Inline]
		public static string GetLocIdForQualityIdentifier(string itemQuality)
		{
			switch ( itemQuality )
			{
				case RxItemQuality.NORMAL: 			return "label_item_quality_normal";
				case RxItemQuality.GOOD:			return "label_item_quality_good";
				case RxItemQuality.SUPERIOR:		return "label_item_quality_superior";
				case RxItemQuality.EPIC:			return "label_item_quality_epic";
				case RxItemQuality.LEGENDARY:		return "label_item_quality_legendary";
				case RxItemQuality.ARTIFACT:		return "label_item_quality_artifact";
				case RxItemQuality.RELIC:			return "label_item_quality_relic";
				case RxItemQuality.MYTHIC:			return "label_item_quality_mythic";
				case RxItemQuality.FABLED:			return "label_item_quality_fabled";
			}
			
			return null;
		}
		
		/// <summary>
		/// Covers only the first six qualities; relic, mythic and fabled give null.
		/// </summary>
		[Inline]
		public static string GetLocIdForQualityIdentifierPlusItems(string itemQuality)
		{
			switch ( itemQuality )
			{
				case RxItemQuality.NORMAL: 		return "label_item_quality_normal_items";
				case RxItemQuality.GOOD:   		return "label_item_quality_good_items";
				case RxItemQuality.SUPERIOR:	return "label_item_quality_superior_items";
				case RxItemQuality.EPIC:		return "label_item_quality_epic_items";
				case RxItemQuality.LEGENDARY:	return "label_item_quality_legendary_items";
				case RxItemQuality.ARTIFACT:	return "label_item_quality_artifact_items";
			}
			
			return null;
		}
		
		[Inline]
		public static string GetLabelForQualityIdentifier(string itemQuality)
		{
			switch ( itemQuality )
			{
				case RxItemQuality.NORMAL: 			return game.localization.RxLocalizationManager.GetStringByName("label_item_quality_normal");
				case RxItemQuality.GOOD:			return game.localization.RxLocalizationManager.GetStringByName("label_item_quality_good");
				case RxItemQuality.SUPERIOR:		return game.localization.RxLocalizationManager.GetStringByName("label_item_quality_superior");
				case RxItemQuality.EPIC:			return game.localization.RxLocalizationManager.GetStringByName("label_item_quality_epic");
				case RxItemQuality.LEGENDARY:		return game.localization.RxLocalizationManager.GetStringByName("label_item_quality_legendary");
				case RxItemQuality.ARTIFACT:		return game.localization.RxLocalizationManager.GetStringByName("label_item_quality_artifact");
				case RxItemQuality.RELIC:			return game.localization.RxLocalizationManager.GetStringByName("label_item_quality_relic");
				case RxItemQuality.MYTHIC:			return game.localization.RxLocalizationManager.GetStringByName("label_item_quality_mythic");
				case RxItemQuality.FABLED:			return game.localization.RxLocalizationManager.GetStringByName("label_item_quality_fabled");
			}
			
			return null;
		}
		
		/// <summary>
		/// Ranks qualities from normal (0) to fabled (8). NUM_QUALITIES (9) is the fallback ordinal
		/// for any unknown quality, which ranks it above every known one.
		/// </summary>
		protected static readonly object QUALITY_MAP = Object_fn.Object(new string[] {RxItemQuality.NORMAL, RxItemQuality.GOOD, RxItemQuality.SUPERIOR, RxItemQuality.EPIC, RxItemQuality.LEGENDARY,
		                                                                              RxItemQuality.ARTIFACT, RxItemQuality.RELIC, RxItemQuality.MYTHIC, RxItemQuality.FABLED, "NUM_QUALITIES"},
		                                                                new object[] {0, 1, 2, 3, 4, 5, 6, 7, 8, 9});

		/// <summary>
		/// The index of each entry must equal its rank in QUALITY_MAP so that
		/// GetQualityIdentifierForOrdinal reverses GetOrdinalForQualityIdentifier.
		/// </summary>
		protected static readonly Vector<string> QUALITIES = Vector_fn.Vector<string>(new string[] {RxItemQuality.NORMAL, RxItemQuality.GOOD, RxItemQuality.SUPERIOR, RxItemQuality.EPIC, RxItemQuality.LEGENDARY, RxItemQuality.ARTIFACT, 
																									 RxItemQuality.RELIC, RxItemQuality.MYTHIC, RxItemQuality.FABLED});

		[Inline]
		public static int GetOrdinalForQualityIdentifier(string itemQuality)
		{
			return PlayScript.Dynamic.hasOwnProperty(QUALITY_MAP, itemQuality) ? (int)(((dynamic)QUALITY_MAP)[itemQuality]) : (int)(((dynamic)QUALITY_MAP).NUM_QUALITIES);
		}
		
		[Inline]
		public static string GetQualityIdentifierForOrdinal(int itemQualityOrdinal)
		{
			// Ordinals outside 0 to 8, including the fallback 9, log an error and return null.
			if ( itemQualityOrdinal >= 0 && itemQualityOrdinal < QUALITIES.length )
				return QUALITIES[itemQualityOrdinal];
			
			RxLog.Error("invalid item quality ordinal", Object_fn.Object(new string[] {"itemQualityOrdinal"}, new object[] {itemQualityOrdinal}));

			return null;
		}
		
		[Inline]
		private static bool IsValidQuality(string quality)
		{
			return quality == RxItemQuality.NORMAL
				|| quality == RxItemQuality.GOOD
				|| quality == RxItemQuality.SUPERIOR
				|| quality == RxItemQuality.EPIC
				|| quality == RxItemQuality.LEGENDARY
				|| quality == RxItemQuality.ARTIFACT
				|| quality == RxItemQuality.RELIC
				|| quality == RxItemQuality.MYTHIC
				|| quality == RxItemQuality.FABLED;
		}

		/// <summary>
		/// The sign shows which quality ranks higher. Example: epic (3) against good (1) gives 2,
		/// so epic ranks higher; an unknown quality (9) against legendary (4) gives 5.
		/// </summary>
		[Inline]
		public static double CompareQuality(string quality1, string quality2)
		{
			int ord1 = GetOrdinalForQualityIdentifier(quality1);
			int ord2 = GetOrdinalForQualityIdentifier(quality2);
			return ord1 - ord2;
		}
		
		/// <summary>
		/// The single drag icon shared by every drag. It is created on demand and dropped when it
		/// leaves the stage.
		/// </summary>
		private static ui3d.controls.RxItemDragProxy3D s_dragProxy3D;
		
		/// <summary>
		/// Clears the icon's record and its listener, then drops the instance, so the next
		/// CreateIconDragProxy3D builds a fresh one.
		/// </summary>
		public static void OnDragProxyRemovedFromStage(flash.events.Event @event)
		{
			if( s_dragProxy3D != null)
			{
				s_dragProxy3D.SetItemRecord(null);
				s_dragProxy3D.removeEventListener("removedFromStage", new Action<flash.events.Event>(OnDragProxyRemovedFromStage), false);
				s_dragProxy3D = null;
			}
		}
		
		/// <summary>
		/// Reuses the shared icon if it exists, points it at the record and listens for its
		/// removal. Only one icon exists at a time, so a second call moves that same icon to the
		/// new record.
		/// </summary>
		[Inline]
		public static ui3d.controls.RxItemDragProxy3D CreateIconDragProxy3D(game.network.RxItemRecord itemRecord, bool frameVisible)
		{
			if( s_dragProxy3D == null)
				s_dragProxy3D = new ui3d.controls.RxItemDragProxy3D("globals", "inventory/itemDragProxy", false);
			
			s_dragProxy3D.SetItemRecord(itemRecord);
			// The removal listener is added with a weak reference, at priority 0, without capture.
			s_dragProxy3D.addEventListener("removedFromStage", new Action<flash.events.Event>(OnDragProxyRemovedFromStage), false, 0, true);
			s_dragProxy3D.SetFrameVisible(frameVisible);
			
			return s_dragProxy3D;
		}

		/// <summary>
		/// Builds the key "label_item_type_" plus a type name. Dynamic items use their encoded
		/// type, with "random" mapped to "randomItem". A few special names map to fixed types, and
		/// other loaded items use the CSV type. Names that are not loaded give null; keys without a
		/// translation give "Unknown Type".
		/// </summary>
		[Inline]
		public static string GetLabelForItemType(string itemName)
		{
			string disp = null;
			string itemType = null;
			
			if (IsDynamicRandomItemType(itemName))
			{
				RxDynamicItemDescriptor  dynamicItem =  RxDynamicItemDescriptor.FromItemString(itemName);
				if (dynamicItem != null)
				{
					if (dynamicItem.typeIdentifier == "random")
						itemType = "randomItem";
					else
						itemType = dynamicItem.typeIdentifier;
				}
			}
			else if (IsItemLoaded(itemName))
			{
				if (itemName == "special_skillPoint")
					itemType = "skillPoint";
				else if (itemName == "special_event_currency_entry")
					itemType = "eventEntryCurrency";
				else if (itemName == "special_inventorySlot")
					itemType = "inventorySlot";
				else if (itemName == "special_vaultSlot")
					itemType = "vaultSlot";
				else if (itemName == "gold")
					itemType = "gold";
				else
				{
					itemType = game.asset.RxGlobalAssets.s_itemCSV.GetMappedString("type", itemName);
				}				
			}
			else
				return null;
			
			disp = game.localization.RxLocalizationManager.GetStringByName("label_item_type_" + itemType);
			return disp == null ? ("Unknown Type") : disp;
		}		
		
		/// <summary>
		/// Splits on commas followed by any whitespace and builds one record per entry. Example: "2
		/// potion, sword" gives a record for 2 potions and one for 1 sword. Null or empty input
		/// returns null, not an empty vector.
		/// </summary>
		[Inline]
		public static Vector<game.network.RxItemRecord> ParseRewardString(string rewardString, string missionId = null)
		{
			if(rewardString == null || String.get_length(rewardString) == 0)
				return null;
			
			var tokens = String.split(rewardString, new RegExp(@",\s*", ""));
			
			var rewards = new Vector<game.network.RxItemRecord>(0, false);
			
			foreach(string itemStr in tokens)
			{
				// Any entry containing "special_advanceToLevel" is skipped, as well as these exact
				// names.
				if (String.indexOf(itemStr, "special_advanceToLevel") != -1 || itemStr == "special_questDefinedReward" || itemStr == "arenaReward" || itemStr == "pvpReward")
				{
					// avoid rewardItems that are special formatted rewardStrings
					continue;
				}
				var itemRecord =CreateItemRecordFromString(itemStr, missionId);
				rewards.push(itemRecord);
			}
			
			return rewards;
		}
		
		/// <summary>
		/// Fields other than dynamicInfo are assigned straight from the source. dynamicInfo is a
		/// new object with its six fields copied, so setting quantity or flags on the clone leaves
		/// the source's dynamicInfo object untouched.
		/// </summary>
		public static game.messages.inventory.RxInventory_ItemDescription CloneItemDescription(game.messages.inventory.RxInventory_ItemDescription desc)
		{
			var newDesc = new game.messages.inventory.RxInventory_ItemDescription();
			
			newDesc.armor = desc.armor;
			newDesc.cost = desc.cost;
			newDesc.customAttributeMagnitudes = desc.customAttributeMagnitudes;
			newDesc.customAttributeNames = desc.customAttributeNames;
			newDesc.damage = desc.damage;
			newDesc.gukey = desc.gukey;
			newDesc.highPriorityPlayer = desc.highPriorityPlayer;
			newDesc.presentationInfo = desc.presentationInfo;
			newDesc.sell = desc.sell;
			newDesc.sellCurrency = desc.sellCurrency;
			newDesc.sellItem = desc.sellItem;
			newDesc.staticInfo = desc.staticInfo;
			newDesc.summaryInfo = desc.summaryInfo;
			
			newDesc.dynamicInfo = new game.messages.inventory.RxInventory_ItemDynamicInfo();
			newDesc.dynamicInfo.flags = desc.dynamicInfo.flags;
			newDesc.dynamicInfo.quantity = desc.dynamicInfo.quantity;
			newDesc.dynamicInfo.numberOfSockets = desc.dynamicInfo.numberOfSockets;
			newDesc.dynamicInfo.socketShapes = desc.dynamicInfo.socketShapes;
			newDesc.dynamicInfo.experience = desc.dynamicInfo.experience;
			newDesc.dynamicInfo.modelVisible = desc.dynamicInfo.modelVisible;
			
			return newDesc;
		}
	}
}
