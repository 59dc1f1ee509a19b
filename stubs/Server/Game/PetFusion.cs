// Stands in for the game server's feeding of a battle pet (RxBattlePets_PetFusionRequestMessage without fusionWithGem, the pet
// info panel's fusion view): the fusion item (battlepet_fusion_resource_NNN, the fishery's fish, held among the player's token
// currencies) fed one at a time or, maxQuantity -1, as many as the pet takes to the top level of its quality; each gives its
// item.csv fusionXP. The pet's experience (RxBattlePets_PetState currentXP) climbs its quality's battlepets.csv rows: at a row's
// xpToNextLevel it moves to the row of the next level and keeps the rest. The items fed are taken from the token currencies.
// An egg, a pet at its quality's top level, or an item the player lacks or that gives no experience is refused, nothing changed.
using System.Collections.Generic;
using game.messages.battlepets;

namespace Server.Game
{
	public sealed partial class Player
	{
		/// <summary>The pets' experience toward their next level, by group.</summary>
		public readonly Dictionary<string, int> PetXP = new Dictionary<string, int>();
	}

	internal sealed partial class GameSession
	{
		/// <summary>The pet fed the fusion item: its experience and level, the items taken; the request's log fields.</summary>
		private string FeedPet(RxBattlePets_PetFusionRequestMessage request)
		{
			var pets = Tables.Rows("battlepets.csv");
			var item = Tables.Rows("item.csv").Find(row => row["name"] == request.fusionItemName);
			int gain = item == null ? 0 : (int)Number(item["fusionXP"]), held = Player.Tokens.GetValueOrDefault(request.fusionItemName ?? ""), row;
			string refused = !Player.Pets.TryGetValue(request.petGroup, out row) ? "not the player's" : pets[row - 1]["level"] == "0" ? "an egg"
				: gain <= 0 ? "no experience in " + request.fusionItemName : held <= 0 ? "no " + request.fusionItemName : null;
			int need = 0, xp = Player.PetXP.GetValueOrDefault(request.petGroup);
			for (int next = row; refused == null && next > 0; next = Above(pets, next))
				need += (int)Number(pets[next - 1]["xpToNextLevel"]);
			need -= xp;
			if (refused == null && need <= 0)
				refused = "at the top level of its quality";
			string result;
			if (refused != null)
				result = "FAILURE (" + refused + ")";
			else
			{
				int fed = System.Math.Min(held, request.fusionItemMaxQuantity < 0 ? (need + gain - 1) / gain : System.Math.Max(1, request.fusionItemMaxQuantity));
				Player.Tokens[request.fusionItemName] = held - fed;
				xp += System.Math.Min(fed * gain, need);
				// Up the quality's levels while the experience reaches the row's xpToNextLevel.
				for (int above = Above(pets, row); above > 0 && xp >= Number(pets[row - 1]["xpToNextLevel"]); above = Above(pets, row))
				{
					xp -= (int)Number(pets[row - 1]["xpToNextLevel"]);
					row = above;
				}
				Player.Pets[request.petGroup] = row;
				Player.PetXP[request.petGroup] = xp;
				result = "SUCCESS, fed " + fed + " " + request.fusionItemName + " for " + fed * gain + " XP, now " + pets[row - 1]["id"] + " xp=" + xp;
				SendTokens();
			}
			SendPets();
			Send(new RxBattlePets_PetFusionResponseMessage { response = (uint)(refused == null ? RxBattlePets_PetFusionResponse.SUCCESS : RxBattlePets_PetFusionResponse.FAILURE) },
				"petGroup=" + request.petGroup + " " + result);
			return "petGroup=" + request.petGroup + " fusionItemName=" + request.fusionItemName + " maxQuantity=" + request.fusionItemMaxQuantity;
		}

		/// <summary>The battlepets.csv row (as the client counts rows) of the level above the row's in its group and quality; 0: none.</summary>
		private static int Above(List<Dictionary<string, string>> pets, int row)
		{
			var pet = pets[row - 1];
			return pets.FindIndex(r => r["group"] == pet["group"] && r["quality"] == pet["quality"] && Number(r["level"]) == Number(pet["level"]) + 1) + 1;
		}
	}
}
