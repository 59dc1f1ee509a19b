// Stands in for the game server's crafting (game.messages.crafting): a recipe crafted at the forge
// (RxCrafting_CraftRecipeRequest, its recipeId the client's row of craftingrecipes.csv) takes the marked material
// (the item of inputItemGukeys1 that meets inputItem1: that item, or equipment of the quality it names) from the player's bag and the recipe's price (the _special_forge offer
// named by inputOfferName) from the balance, and gives outputItem1 to the bag; the RxCrafting_CraftRecipeResponse
// carries the new item. A wrong recipe, a missing material or too little currency sets the response's failure flags
// and changes nothing. When the hero enters a map the forge's escrow slot (RxInventoryEscrow_SlotStatus, forge type) is sent
// idle, the state in which the forge view offers its modes.
using System.Linq;
using game.messages.crafting;
using game.messages.inventory;
using game.messages.inventoryEscrow;

namespace Server.Game
{
	internal sealed partial class GameSession
	{
		[System.Runtime.CompilerServices.ModuleInitializer]
		internal static void RegisterCrafting()
		{
			On<RxCrafting_CraftRecipeRequest>((session, request) =>
			{
				var recipes = Tables.Rows("craftingrecipes.csv");
				var recipe = request.recipeId >= 1 && request.recipeId <= recipes.Count ? recipes[(int)request.recipeId - 1] : null;
				uint flags = recipe == null ? RxCrafting_CraftRecipeResponse.FLAG_INVALID_RECIPE : 0u;
				Store.Offer cost = recipe == null ? null : Store.Offers.FirstOrDefault(o => o.Aisle == "_special_forge" && o.Items[0].Item == recipe["inputOfferName"]);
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
					int slot = System.Array.IndexOf(session.Player.Bag, 0u);
					session.Give(recipe["outputItem1"], 1);
					response.updatedItemDesc = session.Player.Items[session.Player.Bag[slot]];
					response.updatedItemSlotIndex = (uint)slot;
					session.SendBalances();
				}
				session.Send(response, "recipeId=" + request.recipeId + " failureFlags=" + flags + (flags == 0u ? " item=" + recipe["outputItem1"] : ""));
				return "recipeId=" + request.recipeId + " operation=" + request.operation + " input1=" + materialId;
			});

			HeroEntered += session =>
			{
				var forge = new RxInventoryEscrow_SlotStatus { escrowType = (uint)game.inventory.RxInventoryEscrow.Type.forge, slotIndex = 0u };
				forge.slotData.state = RxInventoryEscrow_SlotData.STATE_IDLE;
				session.Send(forge, "escrowType=forge slotIndex=0 state=idle");
			};
		}

		/// <summary>Whether an item meets a recipe's input: the item itself, or for special_randomItem_&lt;quality&gt;Equipment an
		/// equippable item (item.csv equipLevel set) of that quality.</summary>
		private static bool Satisfies(string required, string item)
		{
			var row = Tables.Rows("item.csv").FirstOrDefault(r => r["name"] == item);
			return required == item || row != null && row["equipLevel"] != string.Empty && required == "special_randomItem_" + row["quality"] + "Equipment";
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
