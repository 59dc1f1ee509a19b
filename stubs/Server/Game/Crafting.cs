// Stands in for the game server's crafting (game.messages.crafting): a recipe crafted at the forge
// (RxCrafting_CraftRecipeRequest, its recipeId the client's row of craftingrecipes.csv) takes the marked material
// (the item of inputItemGukeys1 that meets inputItem1: that item, or equipment of the quality it names) from the player's bag and the recipe's price (the _special_forge offer
// named by inputOfferName) from the balance, and puts outputItem1 in the forge's escrow slot, delivered a few seconds
// later; the RxCrafting_CraftRecipeResponse carries the new item, and the collect (RxInventoryEscrow_OperationRequest)
// moves it to the bag, or, for the forge's upgrade (an output special_craftingUpgrade_...), raises the forge's crafting
// level (RxCrafting_LevelUpdateMessage, sent again when the hero enters a map). A wrong recipe, a busy forge, a missing material or too little currency sets the response's
// failure flags and changes nothing. An item's evolution (enhancementproperties.csv) buys its missing materials
// (RxCrafting_PurchaseEvoMaterialRequest) and turns the item into its evolved item (RxCrafting_ItemEvolutionRequest); items
// fused into another (RxCrafting_ItemFusionRequest), and jewels into another jewel (RxCrafting_FusionRequest), add their
// fusion experience to it, which levels it up; a
// jewel set in an item's socket (RxCrafting_SocketRequest) gives it the jewel's stats. When the hero enters a map the forge's escrow slot (RxInventoryEscrow_SlotStatus, forge type) is sent
// as the player left it.
using System.Linq;
using game.messages.crafting;
using game.messages.inventory;
using game.messages.inventoryEscrow;

namespace Server.Game
{
	public sealed partial class Player
	{
		/// <summary>The forge's escrow slot: the net id of the crafted item it holds (0: idle) and its delivery date.</summary>
		public (uint Item, double Delivery) ForgeEscrow;

		/// <summary>The forge's crafting level, raised by each upgrade collected from its escrow.</summary>
		public uint ForgeLevel;
	}

	internal sealed partial class GameSession
	{
		[System.Runtime.CompilerServices.ModuleInitializer]
		internal static void RegisterCrafting()
		{
			On<RxCrafting_CraftRecipeRequest>((session, request) =>
			{
				var recipes = Tables.Rows("craftingrecipes.csv");
				var recipe = request.recipeId >= 1 && request.recipeId <= recipes.Count ? recipes[(int)request.recipeId - 1] : null;
				uint flags = recipe == null ? RxCrafting_CraftRecipeResponse.FLAG_INVALID_RECIPE : session.Player.ForgeEscrow.Item != 0u ? RxCrafting_CraftRecipeResponse.FLAG_NO_AVAILABLE_ESCROW_SLOT : 0u;
				Store.Offer cost = recipe == null ? null : Store.PriceOf("_special_forge", recipe["inputOfferName"]);
				uint materialId = request.inputItemGukeys1.length > 0 ? request.inputItemGukeys1[0] : 0u;
				RxInventory_ItemDescription material;
				if (recipe != null && recipe["inputItem1"] != string.Empty
					&& !(session.Player.Items.TryGetValue(materialId, out material) && Satisfies(recipe["inputItem1"], material.summaryInfo.originalName)))
					flags |= RxCrafting_CraftRecipeResponse.FLAG_INVALID_INPUT_ITEM_1;
				if (cost != null && session.Player.Balances[cost.Currency] < cost.Price)
					flags |= RxCrafting_CraftRecipeResponse.FLAG_INSUFFICIENT_CURRENCY;
				var response = new RxCrafting_CraftRecipeResponse { failureFlags = flags, requestedOperation = request.operation, requestedRecipeId = (int)request.recipeId };
				if (flags == 0u)
				{
					if (session.Player.Items.ContainsKey(materialId))
						session.Take(materialId);
					if (cost != null)
						session.Player.Balances[cost.Currency] -= (int)cost.Price;
					RxInventory_ItemDescription crafted = Description(recipe["outputItem1"], 1);
					crafted.gukey = session.Player.NewItemId();
					session.Player.Items[crafted.gukey] = crafted;
					session.Send(new RxInventory_ItemDescriptionUpdateMessage { desc = crafted }, "gukey=" + crafted.gukey + " item=" + recipe["outputItem1"] + " quantity=1");
					session.Player.ForgeEscrow = (crafted.gukey, session.Now() + ForgeMilliseconds);
					session.SendForgeSlot();
					response.updatedItemDesc = crafted;
					session.SendBalances();
				}
				session.Send(response, "recipeId=" + request.recipeId + " failureFlags=" + flags + (flags == 0u ? " item=" + recipe["outputItem1"] : ""));
				return "recipeId=" + request.recipeId + " operation=" + request.operation + " input1=" + materialId;
			});

			// An item's evolution (enhancementproperties.csv, the row of the base item; a jewel's, baseType 1, socketproperties.csv
			// and _special_enchanting): the materials the client found short
			// (ingredientToBuy, comma separated) are bought at their _special_itemfusion price (evolveingredientprice<n>) each
			// for what the bag lacks of evolveingredientquantity<n>; the evolution takes the materials and the evolutioncost
			// offer's price and turns the base item into evolveditem.
			On<RxCrafting_PurchaseEvoMaterialRequest>((session, request) =>
			{
				bool jewel = request.baseType == 1u;
				var row = jewel ? JewelRow(request.baseItemName) : EnhancementRow(request.baseItemName);
				var buys = row == null ? null : request.ingredientToBuy.Split(',').Select(name => Enumerable.Range(1, 4).FirstOrDefault(n => row["evolveingredient" + n] == name))
					.Select(n => n == 0 ? default : (Item: row["evolveingredient" + n], Count: int.Parse(row["evolveingredientquantity" + n]) - session.Count(row["evolveingredient" + n]),
						Price: Store.PriceOf(jewel ? "_special_enchanting" : "_special_itemfusion", row["evolveingredientprice" + n]))).ToList();
				uint flags = buys == null || buys.Any(b => b.Item == null || b.Price == null || b.Count <= 0) ? RxCrafting_CraftRecipeResponse.FLAG_INVALID_INPUT_ITEM_1
					: buys.GroupBy(b => b.Price.Currency).Any(g => session.Player.Balances[g.Key] < g.Sum(b => b.Count * b.Price.Price)) ? RxCrafting_CraftRecipeResponse.FLAG_INSUFFICIENT_CURRENCY : 0u;
				if (flags == 0u)
				{
					foreach (var buy in buys)
					{
						session.Player.Balances[buy.Price.Currency] -= buy.Count * (int)buy.Price.Price;
						session.Give(buy.Item, (uint)buy.Count);
					}
					session.SendBalances();
				}
				session.Send(new RxCrafting_PurchaseEvoMaterialResponse { baseType = request.baseType, failureFlags = flags }, "failureFlags=" + flags);
				return "baseItemName=" + request.baseItemName + " ingredientToBuy=" + request.ingredientToBuy;
			});

			On<RxCrafting_ItemEvolutionRequest>((session, request) =>
			{
				uint id = request.baseItemGukeys.length > 0 ? request.baseItemGukeys[0] : 0u;
				var row = session.Player.Items.TryGetValue(id, out RxInventory_ItemDescription item) ? EnhancementRow(item.summaryInfo.originalName) : null;
				var materials = row == null ? null : Enumerable.Range(1, 4).Where(n => row["evolveingredient" + n] != string.Empty)
					.Select(n => (Item: row["evolveingredient" + n], Count: int.Parse(row["evolveingredientquantity" + n]))).ToList();
				Store.Offer cost = row == null ? null : Store.PriceOf("_special_itemfusion", row["evolutioncost"]);
				uint flags = row == null || row["evolveditem"] == string.Empty ? RxCrafting_CraftRecipeResponse.FLAG_INVALID_RECIPE
					: materials.Any(m => session.Count(m.Item) < m.Count) ? RxCrafting_CraftRecipeResponse.FLAG_INVALID_INPUT_ITEM_1
					: cost != null && session.Player.Balances[cost.Currency] < cost.Price ? RxCrafting_CraftRecipeResponse.FLAG_INSUFFICIENT_CURRENCY : 0u;
				var response = new RxCrafting_CraftRecipeResponse { failureFlags = flags, requestedOperation = request.operation, craftType = RxCrafting_CraftRecipeResponse.TYPE_EVOLUTION };
				if (flags == 0u)
				{
					foreach (var material in materials)
						for (int i = 0; i < material.Count; i++)
							session.Take(session.Player.Items.Values.First(m => m.summaryInfo.originalName == material.Item).gukey);
					if (cost != null)
						session.Player.Balances[cost.Currency] -= (int)cost.Price;
					session.Take(id);
					int slot = System.Array.IndexOf(session.Player.Bag, 0u);
					session.Give(row["evolveditem"], 1);
					response.updatedItemDesc = session.Player.Items[session.Player.Bag[slot]];
					response.updatedItemSlotIndex = (uint)slot;
					session.SendBalances();
				}
				session.Send(response, "failureFlags=" + flags + (flags == 0u ? " item=" + row["evolveditem"] : ""));
				return "baseItem=" + id;
			});

			// An item's fusion (the forge's Fuse): each input item is taken and adds its fusion experience (enhancementproperties.csv
			// experiencetogrant, else item.csv fusionXP) to the base item, for the price of the base's fusioncost offer
			// (_special_itemfusion) an input; each experiencetolevel the base reaches makes it its levelupitem. The base comes back
			// in the response.
			On<RxCrafting_ItemFusionRequest>((session, request) =>
			{
				uint id = request.baseItemGukeys.length > 0 ? request.baseItemGukeys[0] : 0u;
				var row = session.Player.Items.TryGetValue(id, out RxInventory_ItemDescription item) ? EnhancementRow(item.summaryInfo.originalName) : null;
				var inputs = request.inputItemGukeys.Where(i => i != id && session.Player.Items.ContainsKey(i)).Distinct().ToList();
				Store.Offer cost = row == null ? null : Store.PriceOf("_special_itemfusion", row["fusioncost"]);
				uint flags = row == null || row["levelupitem"] == string.Empty ? RxCrafting_CraftRecipeResponse.FLAG_INVALID_RECIPE
					: inputs.Count == 0 || inputs.Count != request.inputItemGukeys.length ? RxCrafting_CraftRecipeResponse.FLAG_INVALID_INPUT_ITEM_1
					: cost != null && session.Player.Balances[cost.Currency] < cost.Price * inputs.Count ? RxCrafting_CraftRecipeResponse.FLAG_INSUFFICIENT_CURRENCY : 0u;
				var response = new RxCrafting_CraftRecipeResponse { failureFlags = flags, requestedOperation = request.operation, craftType = RxCrafting_CraftRecipeResponse.TYPE_FUSION_NORMAL };
				if (flags == 0u)
				{
					foreach (uint input in inputs)
					{
						string name = session.Player.Items[input].summaryInfo.originalName;
						int.TryParse(EnhancementRow(name)?["experiencetogrant"], out int experience);
						if (experience == 0)
							int.TryParse(Tables.Rows("item.csv").FirstOrDefault(r => r["name"] == name)?["fusionXP"], out experience);
						item.dynamicInfo.experience += experience;
						session.Take(input);
					}
					session.LevelUpFused(id, row, EnhancementRow, "levelupitem", cost, inputs.Count, response);
				}
				session.Send(response, "failureFlags=" + flags);
				return "baseItem=" + id + " inputs=" + string.Join(",", request.inputItemGukeys);
			});

			// A jewel's fusion (the enchanting table's Fuse): each input jewel is taken and adds its experiencetogrant
			// (socketproperties.csv; more by the server variable sameShapeFusionBonus when its shape is the base's) to the base
			// jewel, for the price of the base's fusioncost offer (_special_enchanting) an input; each experiencetolevel the base
			// reaches makes it its levelupshard. The base and the experience gained come back in the response.
			On<RxCrafting_FusionRequest>((session, request) =>
			{
				uint id = request.baseItemGukeys.length > 0 ? request.baseItemGukeys[0] : 0u;
				var row = session.Player.Items.TryGetValue(id, out RxInventory_ItemDescription jewel) ? JewelRow(jewel.summaryInfo.originalName) : null;
				var inputs = request.inputItemGukeys.Where(i => i != id && session.Player.Items.ContainsKey(i)).Distinct().ToList();
				Store.Offer cost = row == null ? null : Store.PriceOf("_special_enchanting", row["fusioncost"]);
				uint flags = row == null || row["levelupshard"] == string.Empty ? RxCrafting_CraftRecipeResponse.FLAG_INVALID_RECIPE
					: inputs.Count == 0 || inputs.Count != request.inputItemGukeys.length || inputs.Any(i => JewelRow(session.Player.Items[i].summaryInfo.originalName) == null) ? RxCrafting_CraftRecipeResponse.FLAG_INVALID_INPUT_ITEM_1
					: cost != null && session.Player.Balances[cost.Currency] < cost.Price * inputs.Count ? RxCrafting_CraftRecipeResponse.FLAG_INSUFFICIENT_CURRENCY : 0u;
				var response = new RxCrafting_CraftRecipeResponse { failureFlags = flags, requestedOperation = request.operation, craftType = RxCrafting_CraftRecipeResponse.TYPE_FUSION_NORMAL };
				if (flags == 0u)
				{
					foreach (uint input in inputs)
					{
						var inputRow = JewelRow(session.Player.Items[input].summaryInfo.originalName);
						int.TryParse(inputRow["experiencetogrant"], out int experience);
						response.craftTypeParam += inputRow["shape"] == row["shape"] ? (int)(experience + experience * SameShapeFusionBonus) : experience;
						session.Take(input);
					}
					jewel.dynamicInfo.experience += response.craftTypeParam;
					session.LevelUpFused(id, row, JewelRow, "levelupshard", cost, inputs.Count, response);
				}
				session.Send(response, "failureFlags=" + flags + " experience=" + response.craftTypeParam);
				return "baseItem=" + id + " inputs=" + string.Join(",", request.inputItemGukeys);
			});

			// Socketing (the enchanting table): each jewel of inputItemGukeys<n> (a socketproperties.csv row of the shape of the
			// base item's socket n) goes into that socket, its stats into the item's socket attributes, for the
			// _special_enchanting price of a jewel of its quality; the item comes back in the response.
			On<RxCrafting_SocketRequest>((session, request) =>
			{
				uint id = request.baseItemGukeys.length > 0 ? request.baseItemGukeys[0] : 0u;
				session.Player.Items.TryGetValue(id, out RxInventory_ItemDescription item);
				var inputs = new[] { request.inputItemGukeys1, request.inputItemGukeys2, request.inputItemGukeys3, request.inputItemGukeys4 };
				var jewels = Enumerable.Range(0, 4).Where(n => inputs[n].length > 0).Select(n => (Socket: n, Id: inputs[n][0],
					Row: session.Player.Items.TryGetValue(inputs[n][0], out var jewel) ? JewelRow(jewel.summaryInfo.originalName) : null)).ToList();
				var prices = jewels.Select(j => Store.PriceOf("_special_enchanting", "special_socket_jewel_" + Tables.Rows("item.csv").First(r => r["name"] == j.Row?["item"])["quality"])).ToList();
				uint flags = item == null || jewels.Count == 0 ? RxCrafting_CraftRecipeResponse.FLAG_INVALID_RECIPE
					: jewels.Any(j => j.Row == null || j.Socket >= item.dynamicInfo.socketShapes.length || item.dynamicInfo.socketShapes[j.Socket] != j.Row["shape"]) ? RxCrafting_CraftRecipeResponse.FLAG_INVALID_INPUT_ITEM_1
					: prices.Where(p => p != null).GroupBy(p => p.Currency).Any(g => session.Player.Balances[g.Key] < g.Sum(p => p.Price)) ? RxCrafting_CraftRecipeResponse.FLAG_INSUFFICIENT_CURRENCY : 0u;
				var response = new RxCrafting_CraftRecipeResponse { failureFlags = flags, requestedOperation = request.operation, craftType = RxCrafting_CraftRecipeResponse.TYPE_RESOCKET };
				if (flags == 0u)
				{
					var info = item.staticInfo;
					foreach (var jewel in jewels)
					{
						while (info.socketShardNames.length <= jewel.Socket)
						{
							info.socketShardNames.push(string.Empty);
							info.socketAttributeNames.push("none");
							info.socketAttributeMagnitudes.push(0);
							info.socketAttributeNames2.push("none");
							info.socketAttributeMagnitudes2.push(0);
							info.socketShardExperience.push(0);
						}
						info.socketShardNames[jewel.Socket] = jewel.Row["item"];
						info.socketAttributeNames[jewel.Socket] = jewel.Row["stat1"];
						info.socketAttributeMagnitudes[jewel.Socket] = double.Parse(jewel.Row["stat1percent"]);
						info.socketAttributeNames2[jewel.Socket] = jewel.Row["stat2"];
						info.socketAttributeMagnitudes2[jewel.Socket] = double.Parse(jewel.Row["stat2percent"]);
						session.Take(jewel.Id);
					}
					foreach (var price in prices.Where(p => p != null))
						session.Player.Balances[price.Currency] -= (int)price.Price;
					session.Send(new RxInventory_ItemDescriptionUpdateMessage { desc = item }, "gukey=" + id + " sockets=" + string.Join(",", jewels.Select(j => j.Row["item"])));
					response.updatedItemDesc = item;
					response.updatedItemSlotIndex = (uint)System.Array.IndexOf(session.Player.Bag, id);
					session.SendBalances();
				}
				session.Send(response, "failureFlags=" + flags);
				return "baseItem=" + id + " jewels=" + string.Join(",", jewels.Select(j => j.Id));
			});

			// The forge's collect (RxForgeCollectView): the crafted item goes from the forge's escrow slot to the bag once it is
			// delivered; the slot is idle again.
			On<RxInventoryEscrow_OperationRequest>((session, request) =>
			{
				var result = new RxInventoryEscrow_OperationResult { originalRequest = request };
				var escrow = session.Player.ForgeEscrow;
				int slot = System.Array.IndexOf(session.Player.Bag, 0u);
				bool upgrade = escrow.Item != 0u && session.Player.Items[escrow.Item].summaryInfo.originalName.StartsWith("special_craftingUpgrade_");
				if (request.operation == RxInventoryEscrow_OperationRequest.OP_COLLECT && request.escrowType == game.inventory.RxInventoryEscrow.Type.forge && request.slotIndex == 0u && escrow.Item != 0u)
					result.result = session.Now() < escrow.Delivery ? RxInventoryEscrow_OperationResult.RESULT_FAILURE_NOT_READY_YET
						: slot < 0 && !upgrade ? RxInventoryEscrow_OperationResult.RESULT_FAILURE_INVENTORY_FULL : RxInventoryEscrow_OperationResult.RESULT_SUCCESS;
				if (result.result == RxInventoryEscrow_OperationResult.RESULT_SUCCESS)
				{
					if (upgrade)
					{
						session.Player.Items.Remove(escrow.Item);
						session.Player.ForgeLevel++;
						session.SendForgeLevel();
					}
					else
						session.Player.Bag[slot] = escrow.Item;
					session.Player.ForgeEscrow = default;
					session.SendBag();
					session.SendForgeSlot();
				}
				session.Send(result, "result=" + result.result);
				return "operation=" + request.operation + " escrowType=" + request.escrowType + " slotIndex=" + request.slotIndex;
			});

			HeroEntered += session =>
			{
				session.SendForgeSlot();
				if (session.Player.ForgeLevel > 0)
					session.SendForgeLevel();
			};
		}

		/// <summary>How long a forge craft takes (the client counts a forge slot delivered more than 5 s from now as ready: its
		/// timer view shows the forging for a few seconds).</summary>
		private const double ForgeMilliseconds = 3000;

		/// <summary>Sends the forge's escrow slot (RxInventoryEscrow_SlotStatus, forge type, slot 0): idle, the state in which the forge
		/// view offers its modes, or active with the crafted item until its delivery.</summary>
		private void SendForgeSlot()
		{
			var forge = new RxInventoryEscrow_SlotStatus { escrowType = (uint)game.inventory.RxInventoryEscrow.Type.forge, slotIndex = 0u };
			var escrow = Player.ForgeEscrow;
			if (escrow.Item == 0u)
			{
				forge.slotData.state = RxInventoryEscrow_SlotData.STATE_IDLE;
				Send(forge, "escrowType=forge slotIndex=0 state=idle");
				return;
			}
			forge.slotData.state = RxInventoryEscrow_SlotData.STATE_ACTIVE;
			forge.slotData.items.push(escrow.Item);
			forge.slotData.creationDate = escrow.Delivery - ForgeMilliseconds;
			forge.slotData.deliveryDate = escrow.Delivery;
			Send(forge, "escrowType=forge slotIndex=0 state=active items=" + escrow.Item);
		}

		/// <summary>Sends the forge's crafting level (the client's recipes and upgrade for that level).</summary>
		private void SendForgeLevel()
		{
			Send(new RxCrafting_LevelUpdateMessage { craftingType = "forge", level = Player.ForgeLevel }, "craftingType=forge level=" + Player.ForgeLevel);
		}

		/// <summary>Whether an item meets a recipe's input: the item itself, or for special_randomItem_&lt;quality&gt;Equipment an
		/// equippable item (item.csv equipLevel set) of that quality.</summary>
		private static bool Satisfies(string required, string item)
		{
			var row = Tables.Rows("item.csv").FirstOrDefault(r => r["name"] == item);
			return required == item || row != null && row["equipLevel"] != string.Empty && required == "special_randomItem_" + row["quality"] + "Equipment";
		}

		/// <summary>The share of a jewel's fusion experience added when its shape is the base jewel's (the server variable
		/// sameShapeFusionBonus, sent with the tuning variables).</summary>
		internal const double SameShapeFusionBonus = 1.5;

		/// <summary>A fusion's base, its experience added: each experiencetolevel of its row (rowOf its name) that it reaches makes it the
		/// row's next item; the cost paid for each input, the base sent and put in the response.</summary>
		private void LevelUpFused(uint id, System.Collections.Generic.Dictionary<string, string> row, System.Func<string, System.Collections.Generic.Dictionary<string, string>> rowOf,
			string next, Store.Offer cost, int inputs, RxCrafting_CraftRecipeResponse response)
		{
			var item = Player.Items[id];
			for (int toLevel; row != null && row[next] != string.Empty && int.TryParse(row["experiencetolevel"], out toLevel) && item.dynamicInfo.experience >= toLevel; row = rowOf(item.summaryInfo.originalName))
			{
				item.dynamicInfo.experience -= toLevel;
				item.summaryInfo.fullName = item.summaryInfo.originalName = row[next];
			}
			if (cost != null)
				Player.Balances[cost.Currency] -= (int)cost.Price * inputs;
			Send(new RxInventory_ItemDescriptionUpdateMessage { desc = item }, "gukey=" + id + " item=" + item.summaryInfo.fullName + " experience=" + item.dynamicInfo.experience);
			response.updatedItemDesc = item;
			response.updatedItemSlotIndex = (uint)System.Array.IndexOf(Player.Bag, id);
			SendBalances();
		}

		/// <summary>The jewel's row of socketproperties.csv (null for none).</summary>
		private static System.Collections.Generic.Dictionary<string, string> JewelRow(string item)
		{
			return Tables.Rows("socketproperties.csv").FirstOrDefault(r => r["item"] == item);
		}

		/// <summary>The item's row of enhancementproperties.csv (null for none).</summary>
		private static System.Collections.Generic.Dictionary<string, string> EnhancementRow(string item)
		{
			return Tables.Rows("enhancementproperties.csv").FirstOrDefault(r => r["item"] == item);
		}

		/// <summary>How many of the item the player's bag holds.</summary>
		private int Count(string item)
		{
			return Player.Items.Values.Where(i => i.summaryInfo.originalName == item && System.Array.IndexOf(Player.Bag, i.gukey) >= 0).Sum(i => (int)i.dynamicInfo.quantity);
		}

		/// <summary>Takes one of the item of this net id from the player: a stack loses one, a last one leaves the bag.</summary>
		private void Take(uint id)
		{
			RxInventory_ItemDescription item = Player.Items[id];
			if (item.dynamicInfo.quantity > 1u)
			{
				item.dynamicInfo.quantity--;
				Send(new RxInventory_ItemDescriptionUpdateMessage { desc = item }, "gukey=" + id + " quantity=" + item.dynamicInfo.quantity);
				return;
			}
			Player.Items.Remove(id);
			Player.Bag[System.Array.IndexOf(Player.Bag, id)] = 0u;
			SendBag();
		}
	}
}
