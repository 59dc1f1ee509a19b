// Stands in for the game server's purchases of what a job lacks: RxPetRaiding_PurchaseResourcesForNewMatchRequest (the raid
// panel's offer when the hero can't afford a new match) buys in gems the new match's price (petraidcost.csv) that the hero
// lacks, at its resource_costs.csv offer (Buildings.cs's PayMaterials), then runs the new match request, whose match (Pets.cs)
// closes the offer; RxSimulation_PurchasePromotionRequest (the promotion panel's offer when the hero lacks the next promotion's
// souls) buys the souls lacking of its promotioncosts.csv soulcost (special_promote_soul_fine) the same way, answered with
// RxSimulation_PurchasePromotionResponse (failureFlags 1 when refused); RxCrafting_InstantFusionRequest (the enchanting table's
// instant fuse) gives the base jewel the experience to the top of its socketproperties.csv levelupshard chain for a gem each
// InstantFusionJewelExpPerGem of it (the server variable instantFusionJewelExpPerGem), answered as a fusion (Crafting.cs);
// RxCrafting_ItemInstantFusionRequest (the forge's) the same for an item, along enhancementproperties.csv's levelupitem chain
// (instantFusionItemExpPerGem).
// A player short of gems is refused and nothing changes.
using System.Linq;
using game.messages.crafting;
using game.messages.inventory;
using game.messages.petraiding;
using game.messages.simulation;

namespace Server.Game
{
	internal sealed partial class GameSession
	{
		/// <summary>The jewel experience a gem buys at the instant fuse (the tuning variables' instantFusionJewelExpPerGem).</summary>
		internal const int InstantFusionJewelExpPerGem = 20;
		/// <summary>The item experience a gem buys at the forge's instant fuse (instantFusionItemExpPerGem).</summary>
		internal const int InstantFusionItemExpPerGem = 20;

		[System.Runtime.CompilerServices.ModuleInitializer]
		internal static void RegisterPurchases()
		{
			On<RxPetRaiding_PurchaseResourcesForNewMatchRequest>((session, request) =>
			{
				var cost = Tables.Rows("petraidcost.csv").Find(row => row["id"] == "newMatch");
				return session.PayMaterials(new System.Collections.Generic.List<(string, uint)> { (cost["currencyItem"], uint.Parse(cost["price"])) }, 0,
					() => { s_handlers[RxPetRaiding_RequestNewMatch.messageId](session, new byte[0]); return "a new match"; });
			});

			On<RxSimulation_PurchasePromotionRequest>((session, request) =>
			{
				var cost = Tables.Rows("promotioncosts.csv").Find(row => row["level"] == (session.Player.Promotions + 1).ToString());
				string result = cost == null || cost["soulcost"] == "" ? "refused: the next promotion costs no souls"
					: session.PayMaterials(new System.Collections.Generic.List<(string, uint)> { (cost["soulname"], uint.Parse(cost["soulcost"])) }, 0, () => "souls for level " + cost["level"]);
				if (!result.StartsWith("refused"))
					session.SendBalances();
				session.Send(new RxSimulation_PurchasePromotionResponse { failureFlags = result.StartsWith("refused") ? 1u : 0u }, result);
				return "";
			});

			On<RxCrafting_InstantFusionRequest>((session, request) => session.InstantFuse(request.baseItemGukeys, request.operation, JewelRow, "levelupshard", InstantFusionJewelExpPerGem));
			On<RxCrafting_ItemInstantFusionRequest>((session, request) => session.InstantFuse(request.baseItemGukeys, request.operation, EnhancementRow, "levelupitem", InstantFusionItemExpPerGem));
		}

		/// <summary>An instant fuse: the base (its row by rowOf) given the experience to the top of its next chain, for a gem each expPerGem
		/// of it; the base leveled up and sent as a fusion's (Crafting.cs); the result, or why it was refused.</summary>
		private string InstantFuse(_root.Vector<uint> baseItemGukeys, uint operation, System.Func<string, System.Collections.Generic.Dictionary<string, string>> rowOf, string next, int expPerGem)
		{
			uint id = baseItemGukeys.length > 0 ? baseItemGukeys[0] : 0u;
			var row = Player.Items.TryGetValue(id, out RxInventory_ItemDescription item) ? rowOf(item.summaryInfo.originalName) : null;
			int need = row == null ? 0 : -item.dynamicInfo.experience;
			for (var level = row; level != null; level = level[next] == "" ? null : rowOf(level[next]))
				need += int.TryParse(level["experiencetolevel"], out int toLevel) ? toLevel : 0;
			int price = (int)System.Math.Ceiling((double)need / expPerGem);
			uint flags = row == null || need <= 0 ? RxCrafting_CraftRecipeResponse.FLAG_INVALID_RECIPE
				: Player.Balances[RxSimulation_CurrencyUpdateMessage.CURRENCY_PLATINUM] < price ? RxCrafting_CraftRecipeResponse.FLAG_INSUFFICIENT_CURRENCY : 0u;
			var response = new RxCrafting_CraftRecipeResponse { failureFlags = flags, requestedOperation = operation, craftType = RxCrafting_CraftRecipeResponse.TYPE_FUSION_NORMAL };
			if (flags == 0u)
			{
				Player.Balances[RxSimulation_CurrencyUpdateMessage.CURRENCY_PLATINUM] -= price;
				item.dynamicInfo.experience += need;
				response.craftTypeParam = need;
				LevelUpFused(id, row, rowOf, next, null, 0, response);
			}
			Send(response, "failureFlags=" + flags + " experience=" + response.craftTypeParam + " paid " + (flags == 0u ? price : 0) + " platinum");
			return "baseItem=" + id;
		}
	}
}
