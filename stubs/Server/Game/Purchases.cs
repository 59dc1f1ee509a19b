// Stands in for the game server's purchases of what a job lacks: RxPetRaiding_PurchaseResourcesForNewMatchRequest (the raid
// panel's offer when the hero can't afford a new match) buys in gems the new match's price (petraidcost.csv) that the hero
// lacks, at its resource_costs.csv offer (Buildings.cs's PayMaterials), then runs the new match request, whose match (Pets.cs)
// closes the offer; a player short of gems is refused and nothing changes.
using game.messages.petraiding;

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
		}
	}
}
