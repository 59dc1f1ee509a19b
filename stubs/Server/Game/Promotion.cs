// Stands in for the game server's class promotion (RxSimulation_BuyNextPromotion): the knight's next promotion (the
// player's Promotions, which the console's "promote" also sets) costs the gold, gems and souls of its promotioncosts.csv row
// (goldcost, platinumcost: what the client's failure panel shows; soulcost, special_promote_soul_fine). Past the table's last level the answer carries
// FLAG_ALREADY_MAX_PROMOTION, with too little of either currency FLAG_INSUFFICIENT_CURRENCY and nothing changes; else
// the cost is taken, the balances and the class status are sent, and the answer names the new level and its title
// (the promotionclasses.csv row of the class and level, e.g. classKnight1).
using game.messages.simulation;

namespace Server.Game
{
	internal sealed partial class GameSession
	{
		/// <summary>The highest promotion: the number of levels in promotioncosts.csv.</summary>
		public static uint MaxPromotion
		{
			get { return (uint)Tables.Rows("promotioncosts.csv").Count; }
		}

		[System.Runtime.CompilerServices.ModuleInitializer]
		internal static void RegisterPromotion()
		{
			On<RxSimulation_BuyNextPromotion>((session, request) =>
			{
				var player = session.Player;
				uint next = player.Promotions + 1;
				var cost = Tables.Rows("promotioncosts.csv").Find(row => row["level"] == next.ToString());
				var response = new RxSimulation_BuyNextPromotionResponse { newPromotionLevel = player.Promotions,
					curPromotionRowIndex = player.Promotions, maxPromotionLevel = MaxPromotion, titleEarned = "" };
				int gold = cost == null ? 0 : Amount(cost, "goldcost"), platinum = cost == null ? 0 : Amount(cost, "platinumcost"), souls = cost == null ? 0 : Amount(cost, "soulcost");
				if (cost == null)
					response.failureFlags = RxSimulation_BuyNextPromotionResponse.FLAG_ALREADY_MAX_PROMOTION;
				else if (player.Balances[RxSimulation_CurrencyUpdateMessage.CURRENCY_GOLD] < gold || player.Balances[RxSimulation_CurrencyUpdateMessage.CURRENCY_PLATINUM] < platinum
					|| player.Balances[RxSimulation_CurrencyUpdateMessage.CURRENCY_SOUL_FINE] < souls)
					response.failureFlags = RxSimulation_BuyNextPromotionResponse.FLAG_INSUFFICIENT_CURRENCY;
				else
				{
					player.Balances[RxSimulation_CurrencyUpdateMessage.CURRENCY_GOLD] -= gold;
					player.Balances[RxSimulation_CurrencyUpdateMessage.CURRENCY_PLATINUM] -= platinum;
					player.Balances[RxSimulation_CurrencyUpdateMessage.CURRENCY_SOUL_FINE] -= souls;
					player.Promotions = next;
					session.SendBalances();
					session.SendClassStatus();
					var level = Tables.Rows("promotionclasses.csv").Find(row => row["id"] == "classKnight" + next);
					response.newPromotionLevel = response.curPromotionRowIndex = next;
					response.titleEarned = level == null ? "" : level["title"];
				}
				session.Send(response, "failureFlags=" + response.failureFlags + " newPromotionLevel=" + response.newPromotionLevel + " titleEarned=" + response.titleEarned);
				return "level=" + next + " gold=" + gold + " platinum=" + platinum + (souls > 0 ? " souls=" + souls : "");
			});
		}

		private static int Amount(System.Collections.Generic.Dictionary<string, string> row, string column)
		{
			return row[column] == "" ? 0 : int.Parse(row[column]);
		}
	}
}
