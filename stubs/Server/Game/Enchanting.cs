// Stands in for the game server's answers to the enchanting table's Evolve and Retrofit views (game.messages.crafting): a
// jewel's evolution (RxCrafting_EvolutionRequest: the jewel in the bag, or the one in socket baseItemSlotIndices of an
// item) takes its socketproperties.csv row's ingredients (evolveingredient<n>, evolveingredientquantity<n>) from the bag and
// the _special_enchanting price of an evolution of the jewel's quality (special_evolution_<quality>), and makes it its
// evolvedshard; a retrofit (RxCrafting_RetrofitRequest) adds a socket to an item (operation 0) or changes the shapes of its
// sockets (operation 1) for the _special_enchanting retrofit price the client shows (special_retrofit_add_ or
// _change_<quality>, with _item_set for the items of item.csv; none is free). Each answer is the crafting response.
using System.Linq;
using game.messages.crafting;
using game.messages.inventory;

namespace Server.Game
{
	internal sealed partial class GameSession
	{
		/// <summary>The socket shapes in the order a retrofit gives them (RxSocketShape).</summary>
		private static readonly string[] SocketShapes = { "triangle", "circle", "square", "crescent", "star" };

		[System.Runtime.CompilerServices.ModuleInitializer]
		internal static void RegisterEnchanting()
		{
			On<RxCrafting_EvolutionRequest>((session, request) =>
			{
				uint id = request.baseItemGukeys.length > 0 ? request.baseItemGukeys[0] : 0u;
				int socket = request.baseItemSlotIndices.length > 0 ? (int)request.baseItemSlotIndices[0] : 0;
				session.Player.Items.TryGetValue(id, out RxInventory_ItemDescription item);
				bool raw = item != null && JewelRow(item.summaryInfo.originalName) != null;
				string jewel = raw ? item.summaryInfo.originalName : item != null && socket < item.staticInfo.socketShardNames.length ? item.staticInfo.socketShardNames[socket] : null;
				var row = jewel == null ? null : JewelRow(jewel);
				var materials = row == null ? null : Enumerable.Range(1, 4).Where(n => row["evolveingredient" + n] != string.Empty)
					.Select(n => (Item: row["evolveingredient" + n], Count: int.Parse(row["evolveingredientquantity" + n]))).ToList();
				string quality = row == null ? null : Tables.Rows("item.csv").FirstOrDefault(r => r["name"] == jewel)?["quality"];
				Store.Offer cost = Store.PriceOf("_special_enchanting", "special_evolution_" + quality);
				uint flags = row == null || row["evolvedshard"] == string.Empty || cost == null ? RxCrafting_CraftRecipeResponse.FLAG_INVALID_RECIPE
					: materials.Any(m => session.Count(m.Item) - (raw && m.Item == jewel ? 1 : 0) < m.Count) ? RxCrafting_CraftRecipeResponse.FLAG_INVALID_INPUT_ITEM_1
					: session.Player.Balances[cost.Currency] < cost.Price ? RxCrafting_CraftRecipeResponse.FLAG_INSUFFICIENT_CURRENCY : 0u;
				var response = new RxCrafting_CraftRecipeResponse { failureFlags = flags, requestedOperation = request.operation, craftType = RxCrafting_CraftRecipeResponse.TYPE_EVOLUTION };
				if (flags == 0u)
				{
					foreach (var material in materials)
						for (int i = 0; i < material.Count; i++)
							session.Take(session.Player.Items.Values.First(m => m.summaryInfo.originalName == material.Item && m.gukey != id && System.Array.IndexOf(session.Player.Bag, m.gukey) >= 0).gukey);
					session.Player.Balances[cost.Currency] -= (int)cost.Price;
					var evolved = JewelRow(row["evolvedshard"]);
					if (raw)
					{
						session.Take(id);
						int slot = System.Array.IndexOf(session.Player.Bag, 0u);
						session.Give(row["evolvedshard"], 1);
						response.updatedItemDesc = session.Player.Items[session.Player.Bag[slot]];
						response.updatedItemSlotIndex = (uint)slot;
					}
					else
					{
						var info = item.staticInfo;
						info.socketShardNames[socket] = evolved["item"];
						info.socketAttributeNames[socket] = evolved["stat1"];
						info.socketAttributeMagnitudes[socket] = double.Parse(evolved["stat1percent"]);
						info.socketAttributeNames2[socket] = evolved["stat2"];
						info.socketAttributeMagnitudes2[socket] = double.Parse(evolved["stat2percent"]);
						session.Send(new RxInventory_ItemDescriptionUpdateMessage { desc = item }, "gukey=" + id + " sockets=" + string.Join(",", info.socketShardNames));
						response.updatedItemDesc = item;
						response.updatedItemSlotIndex = (uint)System.Array.IndexOf(session.Player.Bag, id);
					}
					session.SendBalances();
				}
				session.Send(response, "failureFlags=" + flags + (flags == 0u ? " item=" + row["evolvedshard"] : ""));
				return "baseItem=" + id + " socket=" + socket;
			});

			On<RxCrafting_RetrofitRequest>((session, request) =>
			{
				uint id = request.baseItemGukeys.length > 0 ? request.baseItemGukeys[0] : 0u;
				session.Player.Items.TryGetValue(id, out RxInventory_ItemDescription item);
				var row = item == null ? null : Tables.Rows("item.csv").FirstOrDefault(r => r["name"] == item.summaryInfo.originalName);
				bool add = request.operation == 0u;
				string offer = "special_retrofit_" + (add ? "add_" : "change_") + row?["quality"] + (row != null ? "_item_set" : "");
				Store.Offer cost = Store.PriceOf("_special_enchanting", offer);
				uint flags = item == null || request.operation > 1u || add == item.dynamicInfo.numberOfSockets >= 4u ? RxCrafting_CraftRecipeResponse.FLAG_INVALID_RECIPE
					: cost != null && session.Player.Balances[cost.Currency] < cost.Price ? RxCrafting_CraftRecipeResponse.FLAG_INSUFFICIENT_CURRENCY : 0u;
				var response = new RxCrafting_CraftRecipeResponse { failureFlags = flags, requestedOperation = request.operation, craftType = RxCrafting_CraftRecipeResponse.TYPE_RESOCKET };
				if (flags == 0u)
				{
					var shapes = item.dynamicInfo.socketShapes;
					if (add)
					{
						shapes.push(SocketShapes[shapes.length % SocketShapes.Length]);
						item.dynamicInfo.numberOfSockets++;
					}
					else
						for (int i = 0; i < shapes.length; i++)
							shapes[i] = SocketShapes[(System.Array.IndexOf(SocketShapes, shapes[i]) + 1) % SocketShapes.Length];
					if (cost != null)
						session.Player.Balances[cost.Currency] -= (int)cost.Price;
					session.Send(new RxInventory_ItemDescriptionUpdateMessage { desc = item }, "gukey=" + id + " socketShapes=" + string.Join(",", shapes));
					response.updatedItemDesc = item;
					response.updatedItemSlotIndex = (uint)System.Array.IndexOf(session.Player.Bag, id);
					session.SendBalances();
				}
				session.Send(response, "failureFlags=" + flags);
				return "baseItem=" + id + " operation=" + request.operation;
			});
		}
	}
}
