using System;
using System.Collections.Generic;
using _root;
using engine.asset;
using engine.core;
using game.asset;
using game.inventory;
using game.messages.crafting;
using game.messages.inventoryEscrow;
using game.messages.store;
using game.messages.telemetry;
using game.network;
using game.store;
using game.ui3d.store;

using Array = _root.Array;
namespace game.crafting
{
	/// <summary>
	/// Static manager for crafting: the recipes of the crafting recipes table, the local player's
	/// crafting level per crafting type, and the items the crafting views have marked for the next
	/// request.
	///
	/// A recipe is a row of craftingrecipes.csv, addressed by its row number. The columns used are
	/// craftingType, craftingLevelMin, craftingLevelMax (the crafting levels that may craft it),
	/// inputItem1 to inputItem6 (what each input slot takes), outputItem1, inputOfferName (the
	/// "_special_forge" store offer that prices a craft) and buyoutCurrencyType.
	///
	/// Marks: items for the recipe input slots and template items (forge and socketing), a base and
	/// input shards for enchanting, and a base and input items for forge enchanting. A slot index of
	/// -1 given to a Clear method clears every slot of that kind. The Send methods build the
	/// request from the marks, send it, and call the given callback with the
	/// RxCrafting_CraftRecipeResponse that answers it (responses come back in request order).
	/// </summary>
	public class RxCraftingManager : _root.Object
	{
		/// <summary>
		/// Input slots a recipe can have (inputItem1 to inputItem6).
		/// </summary>
		public static int s_maximumCraftingSlots = 6;

		/// <summary>
		/// Failure bits of CanCraftRecipe.
		/// </summary>
		private const uint CAN_CRAFT_INSUFFICIENT_FUNDS = 1u;
		private const uint CAN_CRAFT_INVALID_INPUTS = 2u;
		private const uint CAN_CRAFT_LOCKED = 4u;

		private const string CRAFTING_OFFER_AISLE = "_special_forge";

		private static Dictionary<string, uint> s_craftingLevels;
		private static Queue<Action<RxCrafting_CraftRecipeResponse>> s_pendingCallbacks;

		private static RxItemRecord[] s_markedItems;
		private static Vector<RxItemRecord> s_markedTemplates;
		private static RxEnchantingItem s_enchantingBase;
		private static RxEnchantingItem[] s_enchantingInputs;
		private static RxItemRecord s_forgeEnchantingBase;
		private static RxItemRecord[] s_forgeEnchantingInputs;

		static RxCraftingManager()
		{
			Initialize();
		}

		public RxCraftingManager()
		{
		}

		/// <summary>
		/// Sets up empty state: no crafting levels known, no request pending, nothing marked.
		/// </summary>
		public static void Initialize()
		{
			s_craftingLevels = new Dictionary<string, uint>();
			s_pendingCallbacks = new Queue<Action<RxCrafting_CraftRecipeResponse>>();
			s_markedItems = new RxItemRecord[s_maximumCraftingSlots];
			s_markedTemplates = new Vector<RxItemRecord>();
			s_enchantingBase = null;
			s_enchantingInputs = new RxEnchantingItem[s_maximumCraftingSlots];
			s_forgeEnchantingBase = null;
			s_forgeEnchantingInputs = new RxItemRecord[s_maximumCraftingSlots];
		}

		/// <summary>
		/// Called for each new connection: state of the last one is dropped and the listeners for
		/// crafting messages are registered again.
		/// </summary>
		public static void ResetAndAddTransactionServerListeners()
		{
			Initialize();
			RxTransactionServer.instance.AddListener((uint)RxCrafting_CraftRecipeResponse.messageId, new Action<RxCrafting_CraftRecipeResponse>(OnCraftRecipeResponse));
			RxTransactionServer.instance.AddListener((uint)RxCrafting_LevelUpdateMessage.messageId, new Action<RxCrafting_LevelUpdateMessage>(OnLevelUpdate));
		}

		// ---------------------------------------------------------------
		// Recipes
		// ---------------------------------------------------------------

		/// <summary>
		/// The crafting type whose recipes a crafting view offers; a view is named after its
		/// crafting station (forge, tailor, baker, alchemist). Null for any other view.
		/// </summary>
		public static string GetCraftingTypeForView(string viewName)
		{
			switch (viewName)
			{
				case "forge":
				case "tailor":
				case "baker":
				case "alchemist":
					return viewName;
			}
			return null;
		}

		/// <summary>
		/// The local player's level in a crafting type; 0 until the server reports one.
		/// </summary>
		public static uint GetCraftingLevel(string craftingType)
		{
			uint level;
			if (craftingType != null && s_craftingLevels.TryGetValue(craftingType, out level))
			{
				return level;
			}
			return 0;
		}

		/// <summary>
		/// Row numbers of the recipes of a crafting type, in table order: with upgradeRecipes the
		/// upgrade recipes alone (those whose output upgrades the crafting level), else the others.
		/// With maxLevel above 0 only recipes whose level range meets minLevel to maxLevel are
		/// taken; with outputQuality only those whose output has that quality; with maxResults 0 or
		/// more at most that many.
		/// </summary>
		public static Array GetCSVRowsForCraftingType(string craftingType, bool upgradeRecipes = false, int minLevel = 0, int maxLevel = 0, string outputQuality = null, int maxResults = -1)
		{
			Array rows = new Array();
			RxAssetCSV recipes = RxGlobalAssets.s_craftingRecipesCSV;
			if (recipes == null || craftingType == null || !recipes.ColExists("craftingType"))
			{
				return rows;
			}
			for (int row = 1; row < recipes.rows; row++)
			{
				if (maxResults >= 0 && rows.length >= maxResults)
				{
					break;
				}
				if (recipes.GetColString("craftingType", row) != craftingType)
				{
					continue;
				}
				string output = GetRecipeString(row, "outputItem1");
				if (RxInventoryUtils.IsCraftingUpgradeType(output) != upgradeRecipes)
				{
					continue;
				}
				if (maxLevel > 0 && (GetRecipeLevelMin(row) > maxLevel || GetRecipeLevelMax(row) < minLevel))
				{
					continue;
				}
				if (outputQuality != null && RxInventoryUtils.GetQualityForItem(output, true) != outputQuality)
				{
					continue;
				}
				rows.push(row);
			}
			return rows;
		}

		/// <summary>
		/// The recipe's row as an object of column name to value, or null for a row outside the
		/// table.
		/// </summary>
		public static object GetRowDataForRecipe(int recipeRow)
		{
			RxAssetCSV recipes = RxGlobalAssets.s_craftingRecipesCSV;
			if (recipes == null || recipeRow <= 0)
			{
				return null;
			}
			return recipes.GetRowAsObject(recipeRow);
		}

		public static string GetRecipeOutputForRow(int recipeRow)
		{
			return GetRecipeString(recipeRow, "outputItem1");
		}

		/// <summary>
		/// How many input slots the recipe fills: its inputItem columns that name an item.
		/// </summary>
		public static int GetNumInputsForRecipe(int recipeRow)
		{
			int numInputs = 0;
			for (int slot = 1; slot <= s_maximumCraftingSlots; slot++)
			{
				if (!string.IsNullOrEmpty(GetRecipeString(recipeRow, "inputItem" + slot)))
				{
					numInputs++;
				}
			}
			return numInputs;
		}

		/// <summary>
		/// The price of crafting the recipe: the first currency of the store offer its
		/// inputOfferName names. Null when the recipe or the offer is missing.
		/// </summary>
		public static RxStore_CurrencyInfo GetCostInfoForRow(int recipeRow)
		{
			string offerName = GetRecipeString(recipeRow, "inputOfferName");
			if (string.IsNullOrEmpty(offerName) || RxStore.instance == null)
			{
				return null;
			}
			RxStore_OfferInfo offer = RxStore.instance.GetOfferByAisleAndItem(CRAFTING_OFFER_AISLE, offerName, 1, -1);
			if (offer == null || offer.currencies == null || offer.currencies.length == 0)
			{
				return null;
			}
			return offer.currencies[0];
		}

		/// <summary>
		/// The ordinary recipes of the escrow's crafting type that the next crafting level
		/// unlocks (their craftingLevelMin is the current level + 1).
		/// </summary>
		public static Array GetRecipesUnlockedAtNextUpgrade(uint escrowType)
		{
			Array unlocked = new Array();
			string craftingType = GetCraftingTypeForEscrowType(escrowType);
			if (craftingType == null)
			{
				return unlocked;
			}
			int nextLevel = (int)GetCraftingLevel(craftingType) + 1;
			Array rows = GetCSVRowsForCraftingType(craftingType, false, 0, 0, null, -1);
			for (int i = 0; i < rows.length; i++)
			{
				int row = PlayScript.DynamicRuntime.PSConverter.ToInt(rows[i]);
				if (GetRecipeLevelMin(row) == nextLevel)
				{
					unlocked.push(row);
				}
			}
			return unlocked;
		}

		/// <summary>
		/// Checks whether the recipe can be crafted now and returns the failures as bits: 1 when
		/// the player cannot pay price (the recipe's own cost when price is negative; a buyout pays
		/// in the recipe's buyoutCurrencyType), 2 when a marked input does not meet its slot
		/// (a buyout needs no inputs, a partial buyout pays for the empty slots), 4 when the
		/// crafting level is outside the recipe's range. 0 means it can be crafted.
		/// </summary>
		public static uint CanCraftRecipe(uint recipeRow, int operation, bool checkInputs, bool checkLevel, bool checkCurrency, int price)
		{
			int row = (int)recipeRow;
			RxAssetCSV recipes = RxGlobalAssets.s_craftingRecipesCSV;
			if (recipes == null || row <= 0 || row >= recipes.rows)
			{
				return CAN_CRAFT_INVALID_INPUTS;
			}

			uint flags = 0u;
			if (checkLevel)
			{
				int level = (int)GetCraftingLevel(GetRecipeString(row, "craftingType"));
				if (level < GetRecipeLevelMin(row) || level > GetRecipeLevelMax(row))
				{
					flags |= CAN_CRAFT_LOCKED;
				}
			}

			if (checkInputs && (uint)operation != RxCrafting_CraftRecipeRequest.OP_BUYOUT_RECIPE)
			{
				for (int slot = 1; slot <= s_maximumCraftingSlots; slot++)
				{
					string required = GetRecipeString(row, "inputItem" + slot);
					if (string.IsNullOrEmpty(required))
					{
						continue;
					}
					RxItemRecord marked = s_markedItems[slot - 1];
					if (marked == null && (uint)operation == RxCrafting_CraftRecipeRequest.OP_PARTIAL_BUYOUT_RECIPE)
					{
						continue;
					}
					if (!RxInventoryManager.CheckItemSatisfiesCraftingRequirement(required, marked))
					{
						flags |= CAN_CRAFT_INVALID_INPUTS;
						break;
					}
				}
			}

			if (checkCurrency)
			{
				RxStore_CurrencyInfo cost = GetCostInfoForRow(row);
				uint amount = price >= 0 ? (uint)price : (cost != null ? cost.price : 0u);
				uint currency = cost != null ? cost.currency : RxStore_OfferInfo.CURRENCY_GOLD;
				if ((uint)operation == RxCrafting_CraftRecipeRequest.OP_BUYOUT_RECIPE)
				{
					string buyoutCurrency = GetRecipeString(row, "buyoutCurrencyType");
					if (!string.IsNullOrEmpty(buyoutCurrency))
					{
						currency = (uint)RxStore.GetCurrencyFromString(buyoutCurrency);
					}
				}
				if (amount > 0 && !RxPurchaseManager3D.LocalHeroHasEnoughCurrency(currency, amount))
				{
					flags |= CAN_CRAFT_INSUFFICIENT_FUNDS;
				}
			}
			return flags;
		}

		// ---------------------------------------------------------------
		// Marks for recipe crafting and socketing
		// ---------------------------------------------------------------

		public static void MarkItemForCrafting(RxItemRecord item, int slotIndex)
		{
			if (slotIndex >= 0 && slotIndex < s_maximumCraftingSlots)
			{
				s_markedItems[slotIndex] = item;
			}
		}

		public static void ClearItemsMarkedForCrafting(int slotIndex = -1)
		{
			ClearSlots(s_markedItems, slotIndex);
		}

		public static bool IsItemMarkedForCrafting(RxItemRecord item)
		{
			return IsInSlots(s_markedItems, item);
		}

		public static void MarkTemplateForCrafting(RxItemRecord item)
		{
			if (item != null && !IsTemplateMarkedForCrafting(item))
			{
				s_markedTemplates.push(item);
			}
		}

		public static void ClearTemplateItemsMarkedForCrafting()
		{
			s_markedTemplates.length = 0;
		}

		public static bool IsTemplateMarkedForCrafting(RxItemRecord item)
		{
			foreach (RxItemRecord template in s_markedTemplates)
			{
				if (IsSameItem(template, item))
				{
					return true;
				}
			}
			return false;
		}

		// ---------------------------------------------------------------
		// Marks for enchanting (shards, possibly still socketed in an item)
		// ---------------------------------------------------------------

		/// <summary>
		/// Marks the base of an enchanting operation; a slot index of 0 or more marks the item as
		/// that input instead.
		/// </summary>
		public static void MarkBaseItemForEnchanting(RxEnchantingItem item, int slotIndex)
		{
			if (slotIndex < 0)
			{
				s_enchantingBase = item;
			}
			else
			{
				MarkInputItemForEnchanting(item, slotIndex);
			}
		}

		public static void MarkInputItemForEnchanting(RxEnchantingItem item, int slotIndex)
		{
			if (slotIndex >= 0 && slotIndex < s_maximumCraftingSlots)
			{
				s_enchantingInputs[slotIndex] = item;
			}
		}

		/// <summary>
		/// Clears one input slot, or with -1 the base and every input.
		/// </summary>
		public static void ClearItemsMarkedForEnchanting(int slotIndex = -1)
		{
			if (slotIndex < 0)
			{
				s_enchantingBase = null;
			}
			ClearSlots(s_enchantingInputs, slotIndex);
		}

		public static bool IsBaseEnchantingItemMarkedForCrafting(RxItemRecord item)
		{
			return s_enchantingBase != null && IsSameItem(s_enchantingBase.rawItem, item);
		}

		public static bool IsInputEnchantingItemMarkedForCrafting(RxItemRecord item)
		{
			foreach (RxEnchantingItem input in s_enchantingInputs)
			{
				if (input != null && IsSameItem(input.rawItem, item))
				{
					return true;
				}
			}
			return false;
		}

		// ---------------------------------------------------------------
		// Marks for forge enchanting (whole items)
		// ---------------------------------------------------------------

		/// <summary>
		/// Marks the base of a forge enchanting operation; a slot index of 0 or more marks the item
		/// as that input instead.
		/// </summary>
		public static void MarkBaseItemForForgeEnchanting(RxItemRecord item, int slotIndex)
		{
			if (slotIndex < 0)
			{
				s_forgeEnchantingBase = item;
			}
			else
			{
				MarkInputItemForForgeEnchanting(item, slotIndex);
			}
		}

		public static void MarkInputItemForForgeEnchanting(RxItemRecord item, int slotIndex)
		{
			if (slotIndex >= 0 && slotIndex < s_maximumCraftingSlots)
			{
				s_forgeEnchantingInputs[slotIndex] = item;
			}
		}

		/// <summary>
		/// Clears one input slot, or with -1 the base and every input.
		/// </summary>
		public static void ClearItemsMarkedForForgeEnchant(int slotIndex)
		{
			if (slotIndex < 0)
			{
				s_forgeEnchantingBase = null;
			}
			ClearSlots(s_forgeEnchantingInputs, slotIndex);
		}

		/// <summary>
		/// Removes the item from whichever forge enchanting input slot holds it.
		/// </summary>
		public static void ClearInputItemForForgeEnchanting(RxItemRecord item)
		{
			for (int i = 0; i < s_forgeEnchantingInputs.Length; i++)
			{
				if (IsSameItem(s_forgeEnchantingInputs[i], item))
				{
					s_forgeEnchantingInputs[i] = null;
				}
			}
		}

		public static bool IsBaseForgeEnchantingItemMarkedForCrafting(RxItemRecord item)
		{
			return IsSameItem(s_forgeEnchantingBase, item);
		}

		public static bool IsInputForgeEnchantingItemMarkedForCrafting(RxItemRecord item)
		{
			return IsInSlots(s_forgeEnchantingInputs, item);
		}

		// ---------------------------------------------------------------
		// Requests
		// ---------------------------------------------------------------

		/// <summary>
		/// Crafts a recipe from the marked templates and input items. purchasedSlots is how many
		/// input slots the player pays for instead of filling them (partial buyout).
		/// </summary>
		public static void SendCraftingRequestWithMarkedItems(uint recipeId, int operation, RxTelemetry_UIInfo telemetryInfo, Action<RxCrafting_CraftRecipeResponse> callback, int purchasedSlots)
		{
			RxCrafting_CraftRecipeRequest msg = new RxCrafting_CraftRecipeRequest();
			msg.recipeId = recipeId;
			msg.operation = (uint)operation;
			msg.purchasedSlots = (uint)purchasedSlots;
			if (telemetryInfo != null)
			{
				msg.telemetryInfo = telemetryInfo;
			}
			PushGukeys(msg.templateItemGukeys, s_markedTemplates);
			PushGukey(msg.inputItemGukeys1, s_markedItems[0]);
			PushGukey(msg.inputItemGukeys2, s_markedItems[1]);
			PushGukey(msg.inputItemGukeys3, s_markedItems[2]);
			PushGukey(msg.inputItemGukeys4, s_markedItems[3]);
			PushGukey(msg.inputItemGukeys5, s_markedItems[4]);
			PushGukey(msg.inputItemGukeys6, s_markedItems[5]);
			Send(msg, callback);
		}

		/// <summary>
		/// Sockets the marked shards (input slots 1 to 4) into the marked template item;
		/// shouldRemoveJewels is 1 when the request only takes jewels out.
		/// </summary>
		public static void SendSocketRequestWithMarkedItems(uint recipeId, int operation, RxTelemetry_UIInfo telemetryInfo, Action<RxCrafting_CraftRecipeResponse> callback, int shouldRemoveJewels)
		{
			RxCrafting_SocketRequest msg = new RxCrafting_SocketRequest();
			msg.operation = (uint)operation;
			msg.shouldRemoveJewels = (uint)shouldRemoveJewels;
			if (telemetryInfo != null)
			{
				msg.telemetryInfo = telemetryInfo;
			}
			PushGukeys(msg.baseItemGukeys, s_markedTemplates);
			PushGukey(msg.inputItemGukeys1, s_markedItems[0]);
			PushGukey(msg.inputItemGukeys2, s_markedItems[1]);
			PushGukey(msg.inputItemGukeys3, s_markedItems[2]);
			PushGukey(msg.inputItemGukeys4, s_markedItems[3]);
			Send(msg, callback);
		}

		/// <summary>
		/// Fuses the marked enchanting inputs (the first numInputSlots slots) into the marked base.
		/// </summary>
		public static void SendFusionRequestWithMarkedItems(uint recipeId, int operation, RxTelemetry_UIInfo telemetryInfo, Action<RxCrafting_CraftRecipeResponse> callback, int numInputSlots)
		{
			RxCrafting_FusionRequest msg = new RxCrafting_FusionRequest();
			msg.operation = (uint)operation;
			if (telemetryInfo != null)
			{
				msg.telemetryInfo = telemetryInfo;
			}
			PushEnchantingItem(msg.baseItemGukeys, msg.baseItemSocketIndices, s_enchantingBase);
			for (int i = 0; i < numInputSlots && i < s_enchantingInputs.Length; i++)
			{
				PushEnchantingItem(msg.inputItemGukeys, msg.inputItemSocketIndices, s_enchantingInputs[i]);
			}
			Send(msg, callback);
		}

		/// <summary>
		/// Fuses the marked enchanting base at once, paid instead of fed with inputs.
		/// </summary>
		public static void SendInstantFusionRequestWithMarkedItems(uint recipeId, int operation, RxTelemetry_UIInfo telemetryInfo, Action<RxCrafting_CraftRecipeResponse> callback)
		{
			RxCrafting_InstantFusionRequest msg = new RxCrafting_InstantFusionRequest();
			msg.operation = (uint)operation;
			if (telemetryInfo != null)
			{
				msg.telemetryInfo = telemetryInfo;
			}
			PushEnchantingItem(msg.baseItemGukeys, msg.baseItemSocketIndices, s_enchantingBase);
			Send(msg, callback);
		}

		/// <summary>
		/// Evolves the marked enchanting base. The ingredients are taken from the inventory by the
		/// server, so only the base is sent.
		/// </summary>
		public static void SendEvolutionRequestWithMarkedItems(uint recipeId, int operation, RxTelemetry_UIInfo telemetryInfo, Action<RxCrafting_CraftRecipeResponse> callback, int numInputSlots)
		{
			RxCrafting_EvolutionRequest msg = new RxCrafting_EvolutionRequest();
			msg.operation = (uint)operation;
			if (telemetryInfo != null)
			{
				msg.telemetryInfo = telemetryInfo;
			}
			PushEnchantingItem(msg.baseItemGukeys, msg.baseItemSlotIndices, s_enchantingBase);
			Send(msg, callback);
		}

		/// <summary>
		/// Fuses the marked forge enchanting inputs (the first numInputSlots slots) into the marked
		/// base item.
		/// </summary>
		public static void SendItemFusionRequestWithMarkedItems(uint recipeId, int operation, RxTelemetry_UIInfo telemetryInfo, Action<RxCrafting_CraftRecipeResponse> callback, int numInputSlots)
		{
			RxCrafting_ItemFusionRequest msg = new RxCrafting_ItemFusionRequest();
			msg.operation = (uint)operation;
			if (telemetryInfo != null)
			{
				msg.telemetryInfo = telemetryInfo;
			}
			PushGukey(msg.baseItemGukeys, s_forgeEnchantingBase);
			for (int i = 0; i < numInputSlots && i < s_forgeEnchantingInputs.Length; i++)
			{
				PushGukey(msg.inputItemGukeys, s_forgeEnchantingInputs[i]);
			}
			Send(msg, callback);
		}

		/// <summary>
		/// Fuses the marked forge enchanting base at once; it takes no inputs, so numInputSlots
		/// is not used.
		/// </summary>
		public static void SendItemInstantFusionRequestWithMarkedItems(uint recipeId, int operation, RxTelemetry_UIInfo telemetryInfo, Action<RxCrafting_CraftRecipeResponse> callback, int numInputSlots)
		{
			RxCrafting_ItemInstantFusionRequest msg = new RxCrafting_ItemInstantFusionRequest();
			msg.operation = (uint)operation;
			if (telemetryInfo != null)
			{
				msg.telemetryInfo = telemetryInfo;
			}
			PushGukey(msg.baseItemGukeys, s_forgeEnchantingBase);
			Send(msg, callback);
		}

		/// <summary>
		/// Evolves the marked forge enchanting base item; its materials come from the inventory.
		/// </summary>
		public static void SendItemEvolutionRequestWithMarkedItems(uint recipeId, int operation, RxTelemetry_UIInfo telemetryInfo, Action<RxCrafting_CraftRecipeResponse> callback, int numInputSlots)
		{
			RxCrafting_ItemEvolutionRequest msg = new RxCrafting_ItemEvolutionRequest();
			msg.operation = (uint)operation;
			if (telemetryInfo != null)
			{
				msg.telemetryInfo = telemetryInfo;
			}
			PushGukey(msg.baseItemGukeys, s_forgeEnchantingBase);
			Send(msg, callback);
		}

		// ---------------------------------------------------------------
		// Server messages
		// ---------------------------------------------------------------

		private static void OnCraftRecipeResponse(RxCrafting_CraftRecipeResponse msg)
		{
			if (s_pendingCallbacks.Count == 0)
			{
				RxLog.Warning("crafting response without a pending request", Object_fn.Object(new string[] { "recipeId", "operation", "flags" }, new object[] { msg.requestedRecipeId, msg.requestedOperation, msg.failureFlags }));
				return;
			}
			Action<RxCrafting_CraftRecipeResponse> callback = s_pendingCallbacks.Dequeue();
			if (callback != null)
			{
				callback(msg);
			}
		}

		private static void OnLevelUpdate(RxCrafting_LevelUpdateMessage msg)
		{
			if (msg.craftingType != null)
			{
				s_craftingLevels[msg.craftingType] = msg.level;
			}
		}

		// ---------------------------------------------------------------
		// Helpers
		// ---------------------------------------------------------------

		private static void Send(engine.network.RxNetMessageBase msg, Action<RxCrafting_CraftRecipeResponse> callback)
		{
			s_pendingCallbacks.Enqueue(callback);
			RxTransactionServer.instance.SendMessage(msg);
		}

		private static void PushGukey(Vector<uint> gukeys, RxItemRecord item)
		{
			if (item != null)
			{
				gukeys.push(item.GetNetId());
			}
		}

		private static void PushGukeys(Vector<uint> gukeys, Vector<RxItemRecord> items)
		{
			foreach (RxItemRecord item in items)
			{
				PushGukey(gukeys, item);
			}
		}

		/// <summary>
		/// Adds the item holding the shard and the socket the shard sits in.
		/// </summary>
		private static void PushEnchantingItem(Vector<uint> gukeys, Vector<uint> socketIndices, RxEnchantingItem item)
		{
			if (item != null && item.rawItem != null)
			{
				gukeys.push(item.rawItem.GetNetId());
				socketIndices.push((uint)item.shardIndex);
			}
		}

		private static void ClearSlots<T>(T[] slots, int slotIndex) where T : class
		{
			if (slotIndex < 0)
			{
				System.Array.Clear(slots, 0, slots.Length);
			}
			else if (slotIndex < slots.Length)
			{
				slots[slotIndex] = null;
			}
		}

		private static bool IsInSlots(RxItemRecord[] slots, RxItemRecord item)
		{
			foreach (RxItemRecord marked in slots)
			{
				if (IsSameItem(marked, item))
				{
					return true;
				}
			}
			return false;
		}

		/// <summary>
		/// The same record, or records of the same inventory item (same non-zero net id).
		/// </summary>
		private static bool IsSameItem(RxItemRecord a, RxItemRecord b)
		{
			if (a == null || b == null)
			{
				return false;
			}
			return a == b || (a.GetNetId() != 0u && a.GetNetId() == b.GetNetId());
		}

		private static string GetRecipeString(int recipeRow, string column)
		{
			RxAssetCSV recipes = RxGlobalAssets.s_craftingRecipesCSV;
			if (recipes == null || recipeRow <= 0 || recipeRow >= recipes.rows || !recipes.ColExists(column))
			{
				return null;
			}
			return recipes.GetColString(column, recipeRow);
		}

		private static int GetRecipeLevelMin(int recipeRow)
		{
			string value = GetRecipeString(recipeRow, "craftingLevelMin");
			return string.IsNullOrEmpty(value) ? 0 : PlayScript.DynamicRuntime.PSConverter.ToInt(value);
		}

		/// <summary>
		/// A recipe without a maximum level stays craftable at every level above its minimum.
		/// </summary>
		private static int GetRecipeLevelMax(int recipeRow)
		{
			string value = GetRecipeString(recipeRow, "craftingLevelMax");
			return string.IsNullOrEmpty(value) ? int.MaxValue : PlayScript.DynamicRuntime.PSConverter.ToInt(value);
		}

		private static string GetCraftingTypeForEscrowType(uint escrowType)
		{
			switch (escrowType)
			{
				case RxInventoryEscrow_Constants.ESCROW_TYPE_TAILOR:
					return "tailor";
				case RxInventoryEscrow_Constants.ESCROW_TYPE_FORGE:
					return "forge";
				case RxInventoryEscrow_Constants.ESCROW_TYPE_BAKER:
					return "baker";
				case RxInventoryEscrow_Constants.ESCROW_TYPE_ALCHEMIST:
					return "alchemist";
			}
			return null;
		}
	}
}
