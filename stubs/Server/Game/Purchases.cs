// Stands in for the game server's purchases of what a job lacks: RxPetRaiding_PurchaseResourcesForNewMatchRequest (the raid
// panel's offer when the hero can't afford a new match) buys in gems the new match's price (petraidcost.csv) that the hero
// lacks, at its resource_costs.csv offer (Buildings.cs's PayMaterials), then runs the new match request, whose match (Pets.cs)
// closes the offer; RxSimulation_PurchasePromotionRequest (the promotion panel's offer when the hero lacks the next promotion's
// souls) buys the souls lacking of its promotioncosts.csv soulcost (special_promote_soul_fine) the same way, answered with
// RxSimulation_PurchasePromotionResponse (failureFlags 1 when refused). A player short of gems is refused and nothing changes.
using game.messages.petraiding;
using game.messages.simulation;

namespace Server.Game
{
	internal sealed partial class GameSession
	{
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
		}
	}
}
