// Stands in for the game server's battle pets (game.messages.battlepets): the pet hub is on (the server tuning variable
// battlePetsEnabled, sent when the hero enters a map); in the town the pet hub's entrance stands (the town spawner.csv
// row with an onInteractionSequence, created as a neutral actor before the hero), and the hero's interaction with it
// (the hero's attack on it with the interact ability) has it play that sequence with the hero as its interactor
// (RxSimulation_ActorStateMessage playSeq), which takes the client into the pet hub. The player's pets are the
// first row of each group of battlepets.csv (csvRow as the client counts rows: the header is row 0); the pets' state is
// sent on entering a map, when the client asks (RxBattlePets_PetsStateRequestMessage) and after a summon or an evolution.
// An evolution (RxBattlePets_PetEvolutionRequestMessage; an egg's is its hatching) moves the pet to its row's evoResult. A summon of a pet the player has
// is confirmed (RxBattlePets_PetSummonResponseMessage SUCCESS), of one it has not refused (FAILURE); the summoned pet is the
// player's active pet, which stands beside the hero as its own actor (its battlepets.csv id is its spawner, a row of the
// map's spawner.csv of type petMoveable with a classBattlePet class) from the summon on and on entering a map other than the town. Pet raiding
// (game.messages.petraiding) is on: the raid teams (RxPetRaiding_PetAssignmentsMessage) are sent on entering a map and
// after a defender is set (RxPetRaiding_AssignDefenderMessage). The raid match (RxPetRaiding_MatchMessage): none until the player
// asks for a new one (RxPetRaiding_RequestNewMatch), which costs petraidcost.csv's newMatch price from the balances (the
// building currencies) and proposes an NPC opponent defended by a wolf; short of it, nothing changes. Both it and
// RxPetRaiding_RequestExistingMatch are answered with the match and that price.
// A pet's skills are battlepetsskills.csv's rows of its group, from level 1; a skill upgrade (RxBattlePets_PetUpgradeSkillRequestMessage)
// takes the items of the _special offers battlepet_skill_upgrade_<level> (Store.cs) of each level it adds from the player's token
// currencies (a fresh player has 10 battlepet_skill_upgrade_resource, sent on entering a map) and is refused, changing nothing,
// past the skill's maxSkillLevel or when the player lacks them. XP bought with gems (RxBattlePets_PetFusionRequestMessage with
// fusionWithGem, to the next level or, maxQuantity -1, the top one of the pet's quality) costs the XP's share of the
// battlepet_convert_xp offer and moves the pet to the battlepets.csv row of its group and quality at the new level; short of gems,
// or with no level above, it is refused and nothing changes (the player has no fusion items to feed).
using System.Collections.Generic;
using System.Linq;
using game.messages.battlepets;
using game.messages.gamedata;
using game.messages.petraiding;
using game.messages.platform;
using game.messages.simulation;
using game.messages.store;

namespace Server.Game
{
	public sealed partial class Player
	{
		/// <summary>The levels of the pets' skills, by battlepetsskills.csv id.</summary>
		public readonly Dictionary<string, int> PetSkills = Tables.Rows("battlepetsskills.csv").ToDictionary(row => row["id"], row => 1);
		/// <summary>The player's token currencies (RxSimulation_TokenCurrencyUpdateMessage), by name.</summary>
		public readonly Dictionary<string, int> Tokens = new Dictionary<string, int> { { "battlepet_skill_upgrade_resource", 10 }, { "pvpWingStatToken", 30 }, { "pvpWingSkinToken", 30 } };
		/// <summary>The player's pet raid defenders, by slot: the pet group.</summary>
		public readonly Dictionary<int, string> Defenders = new Dictionary<int, string>();
		/// <summary>The player's pet raid match, once one was found.</summary>
		public RxPetRaiding_MatchData RaidMatch;
		/// <summary>The group of the pet the player summoned last, if any.</summary>
		public string ActivePet;
		/// <summary>The player's pets, by group: their battlepets.csv row (as the client counts rows).</summary>
		public readonly Dictionary<string, int> Pets = Tables.Rows("battlepets.csv").Select((row, i) => new { group = row["group"], csvRow = i + 1 })
			.GroupBy(pet => pet.group).ToDictionary(group => group.Key, group => group.First().csvRow);
	}

	internal sealed partial class GameSession
	{
		/// <summary>The pet hub's entrance actor in the town (its actor id follows the hero's).</summary>
		private const int PetHubActorId = 90;
		/// <summary>Where it stands: before the hero, who starts at the town's origin, on the screen below the HUD's buttons.</summary>
		private const double PetHubX = -70, PetHubY = -530;
		/// <summary>The active pet's actor, owned by the hero, and where it stands: beside the hero's start.</summary>
		private const int PetActorId = 89;
		private const double PetX = 80, PetY = 0;

		[System.Runtime.CompilerServices.ModuleInitializer]
		internal static void RegisterPets()
		{
			HeroEntered += session =>
			{
				session.Send(new RxGameData_ServerTuningVariables { battlePetsEnabled = 1, enableAchievements = 1, apprenticeXPToLevel = ApprenticeXPToLevel, serverStatusMessage = StatusMessageJson(), itemFusionEnabledMobile = 1, sameShapeFusionBonus = SameShapeFusionBonus, arenaMatchReadyTimer = ArenaMatchReadySeconds, autoplayFeatureEnabled = 1, wingsFeatureEnabled = 1, wingStatContributionLevelCost = WingStatLevelCost },
					"battlePetsEnabled=1 enableAchievements=1 apprenticeXPToLevel=" + ApprenticeXPToLevel + " serverStatusMessage=" + StatusMessageJson() + " itemFusionEnabledMobile=1 sameShapeFusionBonus=" + SameShapeFusionBonus + " autoplayFeatureEnabled=1 wingsFeatureEnabled=1");
				session.SendTokens();
				session.SendPets();
				session.SendRaidingState();
				var entrance = session.PetHubEntrance();
				if (entrance == null && session.Player.ActivePet != null)
					session.SendPetActor();
				if (entrance != null)
					session.Send(new RxSimulation_CreateActorMessage
					{
						actorId = PetHubActorId, actorType = (uint)RxSimulation_ActorType.noncombat, entitySpawner = entrance["name"],
						entityId = entrance["name"], entityItem = string.Empty, abilityName = string.Empty, className = string.Empty,
						playerIndex = -1, targetId = -1, ownerId = -1, level = 1, health = 1, healthMax = 1, entityX = PetHubX, entityY = PetHubY, spawnNode = -1, entityAngle = 0, entitySpeed = 0,
						lifetimeRemaining = 0, maxLifetime = 0, clickable = 1, team = (uint)RxSimulation_ActorTeam.neutral,
					}, "actorId=" + PetHubActorId + " spawner=" + entrance["name"]);
			};
			// The hero interacts with the pet hub's entrance (a touch on it: the hero's attack with the interact ability).
			On<RxSimulation_PlayerInputMessage>((session, request) =>
			{
				var entrance = session.PetHubEntrance();
				if (entrance == null || request.actorId != PetHubActorId || request.buttonName != RxSimulation_PlayerInputMessage.BUTTON_ATTACK)
					return "";
				// The entrance plays its sequence with the hero as its interactor (its target, which the sequence's travelToPetHub reads).
				session.Send(new RxSimulation_ActorStateMessage { actorId = PetHubActorId, action = RxSimulation_ActorStateAction.playSeq, sequence = entrance["onInteractionSequence"],
					targetId = HeroActorId, abilityId = -1, node0 = NoNode, node1 = NoNode, allowMovement = 1, level = 1, speed = 1, simTime = 0 },
					"actorId=" + PetHubActorId + " playSeq " + entrance["onInteractionSequence"] + " interactor=" + HeroActorId);
				return "pet hub entrance";
			});
			// A defender set in a slot (the defense panel): an owned pet, or the empty slot's name to clear it.
			On<RxPetRaiding_AssignDefenderMessage>((session, request) =>
			{
				if (request.petGroup == RxPetRaiding_Constants.EMPTY_SLOT_NAME || !session.Player.Pets.ContainsKey(request.petGroup))
					session.Player.Defenders.Remove(request.slot);
				else
					session.Player.Defenders[request.slot] = request.petGroup;
				session.SendRaidingState();
				return "slot=" + request.slot + " petGroup=" + request.petGroup;
			});
			On<RxPetRaiding_RequestExistingMatch>((session, request) =>
			{
				session.SendRaidMatch("existing");
				return "";
			});
			On<RxPetRaiding_RequestNewMatch>((session, request) =>
			{
				var cost = Tables.Rows("petraidcost.csv").Find(row => row["id"] == "newMatch");
				int currency = System.Array.IndexOf(s_buildingCurrencies, cost["currencyItem"]), price = int.Parse(cost["price"]);
				if (session.Player.Balances[currency] < price)
				{
					session.SendRaidMatch("FAILURE (" + price + " " + cost["currencyItem"] + ", balance " + session.Player.Balances[currency] + ")");
					return "";
				}
				session.Player.Balances[currency] -= price;
				session.Player.RaidMatch = new RxPetRaiding_MatchData { playerIsAttacker = true, matchState = RxPetRaiding_MatchData.MATCH_PROPOSAL, opponentIsNPC = true,
					npcId = "raid_npc", opponentName = "Raider", opponentNameId = string.Empty, opponentIcon = string.Empty, opponentLevel = 1,
					numRerolls = session.Player.RaidMatch == null ? 0 : session.Player.RaidMatch.numRerolls + 1, version = RxPetRaiding_MatchData.MATCH_DATA_VERSION };
				session.Player.RaidMatch.opponentPets.push(new RxPetRaiding_OpponentPetInfo { slot = 0, id = "wolf_1" });
				session.SendBalances();
				session.SendRaidMatch("new, paid " + cost["currencyItem"] + " " + price);
				return "";
			});
			On<RxBattlePets_PetsStateRequestMessage>((session, request) =>
			{
				session.SendPets();
				return "";
			});
			// Evolving (or hatching an egg, a level-0 row) moves the pet to its row's evoResult, when it has one.
			On<RxBattlePets_PetEvolutionRequestMessage>((session, request) =>
			{
				int row;
				string result = session.Player.Pets.TryGetValue(request.petGroup, out row) ? Tables.Rows("battlepets.csv")[row - 1]["evoResult"] : "";
				int next = Tables.Rows("battlepets.csv").FindIndex(pet => pet["id"] == result) + 1;
				if (next > 0)
					session.Player.Pets[request.petGroup] = next;
				session.Send(new RxBattlePets_PetEvolutionResponseMessage { petGroup = request.petGroup, offerId = request.offerId ?? string.Empty,
					response = (uint)(next > 0 ? RxBattlePets_PetEvolutionResponse.SUCCESS : RxBattlePets_PetEvolutionResponse.FAILURE) },
					"petGroup=" + request.petGroup + (next > 0 ? " SUCCESS, now " + result : " FAILURE (no evolution)"));
				session.SendPets();
				return "petGroup=" + request.petGroup;
			});
			On<RxBattlePets_PetUpgradeSkillRequestMessage>((session, request) =>
			{
				var skill = Tables.Rows("battlepetsskills.csv").Find(row => row["id"] == request.abilityName && row["group"] == request.petGroup);
				int level = skill == null ? 0 : session.Player.PetSkills[skill["id"]];
				var cost = Enumerable.Range(level + 1, System.Math.Max(0, request.numUpgrades))
					.SelectMany(next => Store.Offers.Where(o => o.Aisle == "_special" && o.Id == "battlepet_skill_upgrade_" + next).SelectMany(o => o.Items)).ToList();
				int tokens;
				string refused = skill == null || !session.Player.Pets.ContainsKey(request.petGroup) ? "no such skill"
					: request.numUpgrades < 1 || level + request.numUpgrades > int.Parse(skill["maxSkillLevel"]) ? "past maxSkillLevel"
					: cost.GroupBy(c => c.Item).Any(c => !session.Player.Tokens.TryGetValue(c.Key, out tokens) || tokens < c.Sum(i => i.Quantity)) ? "can't afford " + string.Join(",", cost.Select(c => c.Item + " " + c.Quantity))
					: null;
				if (refused == null)
				{
					foreach (var item in cost)
						session.Player.Tokens[item.Item] -= (int)item.Quantity;
					session.Player.PetSkills[skill["id"]] = level + request.numUpgrades;
				}
				session.Send(new RxBattlePets_PetUpgradeSkillResponseMessage { response = (uint)(refused == null ? RxBattlePets_PetUpgradeSkillResponse.SUCCESS : RxBattlePets_PetUpgradeSkillResponse.FAILURE) },
					"petGroup=" + request.petGroup + " " + request.abilityName + (refused == null ? " SUCCESS, now level " + (level + request.numUpgrades) : " FAILURE (" + refused + ")"));
				session.SendTokens();
				session.SendPets();
				return "petGroup=" + request.petGroup + " abilityName=" + request.abilityName + " numUpgrades=" + request.numUpgrades;
			});
			On<RxBattlePets_PetFusionRequestMessage>((session, request) =>
			{
				var pets = Tables.Rows("battlepets.csv");
				int row, xp = 0;
				string result = "FAILURE (no level above)";
				if (request.fusionWithGem != 0 && session.Player.Pets.TryGetValue(request.petGroup, out row))
				{
					var pet = pets[row - 1];
					int next = row;
					// Up one level, or (maxQuantity -1) while the quality has a level above.
					for (int step = 0; step < (request.fusionItemMaxQuantity < 0 ? pets.Count : 1); step++)
					{
						int above = pets.FindIndex(r => r["group"] == pet["group"] && r["quality"] == pet["quality"] && r["level"] == (int.Parse(pets[next - 1]["level"]) + 1).ToString()) + 1;
						if (above == 0)
							break;
						xp += int.Parse(pets[next - 1]["xpToNextLevel"]);
						next = above;
					}
					Store.Offer offer = Store.Offers.First(o => o.Aisle == "_special" && o.Id == "battlepet_convert_xp");
					int price = (int)System.Math.Ceiling((double)xp * offer.Price / offer.Items[0].Quantity);
					if (next != row && session.Player.Balances[offer.Currency] >= price)
					{
						session.Player.Balances[offer.Currency] -= price;
						session.Player.Pets[request.petGroup] = next;
						result = "SUCCESS, " + xp + " XP for " + price + " platinum, now " + pets[next - 1]["id"];
						session.SendBalances();
					}
					else if (next != row)
						result = "FAILURE (" + price + " platinum, balance " + session.Player.Balances[offer.Currency] + ")";
				}
				session.Send(new RxBattlePets_PetFusionResponseMessage { response = (uint)(result.StartsWith("SUCCESS") ? RxBattlePets_PetFusionResponse.SUCCESS : RxBattlePets_PetFusionResponse.FAILURE) },
					"petGroup=" + request.petGroup + " " + result);
				session.SendPets();
				return "petGroup=" + request.petGroup + " fusionItemName=" + request.fusionItemName + " maxQuantity=" + request.fusionItemMaxQuantity;
			});
			On<RxBattlePets_PetSummonRequestMessage>((session, request) =>
			{
				bool owned = session.Player.Pets.ContainsKey(request.petGroup);
				session.Send(new RxBattlePets_PetSummonResponseMessage { request = request,
					response = (uint)(owned ? RxBattlePets_PetSummonResponse.SUCCESS : RxBattlePets_PetSummonResponse.FAILURE) },
					"petGroup=" + request.petGroup + (owned ? " SUCCESS" : " FAILURE (not the player's)"));
				if (owned)
				{
					session.Player.ActivePet = request.petGroup;
					session.SendPets();
					session.SendPetActor();
				}
				return "petGroup=" + request.petGroup;
			});
		}

		/// <summary>The town's pet hub entrance: the player's map's spawner row with an interaction sequence that is not a building's, if any.</summary>
		private Dictionary<string, string> PetHubEntrance()
		{
			if (Player.Map == null || Player.Map == "none")
				return null;
			return Tables.Rows("maps/" + Player.Map + "/spawner.csv").Find(row => !string.IsNullOrEmpty(row["onInteractionSequence"]) && !Player.Buildings.ContainsKey(row["name"]));
		}

		/// <summary>The raid teams (which also open raiding): the defenders as the player set them, no attackers.</summary>
		private void SendRaidingState()
		{
			var state = new RxPetRaiding_PetAssignmentsMessage();
			foreach (var defender in Player.Defenders)
				state.defenders.push(new RxPetRaiding_PetAssignment { slot = defender.Key, petGroup = defender.Value });
			Send(state, "raid teams, defenders=" + string.Join(",", Player.Defenders.Select(defender => defender.Key + ":" + defender.Value)));
		}

		/// <summary>The active pet's actor beside the hero: its spawner is the pet's battlepets.csv id.</summary>
		private void SendPetActor()
		{
			string id = Tables.Rows("battlepets.csv")[Player.Pets[Player.ActivePet] - 1]["id"];
			Send(new RxSimulation_CreateActorMessage
			{
				actorId = PetActorId, actorType = (uint)RxSimulation_ActorType.petMoveable, entitySpawner = id, entityId = id, entityItem = string.Empty,
				abilityName = string.Empty, className = string.Empty, playerIndex = -1, targetId = -1, ownerId = HeroActorId, level = 1, health = 1, healthMax = 1,
				entityX = PetX, entityY = PetY, spawnNode = -1, entityAngle = 0, entitySpeed = 0, lifetimeRemaining = 0, maxLifetime = 0, clickable = 0,
				team = (uint)RxSimulation_ActorTeam.friendly,
			}, "actorId=" + PetActorId + " active pet " + id + " owner=" + HeroActorId);
		}

		/// <summary>The player's raid match (MATCH_INVALID when none) and the price of a new one (petraidcost.csv).</summary>
		private void SendRaidMatch(string fields)
		{
			var cost = Tables.Rows("petraidcost.csv").Find(row => row["id"] == "newMatch");
			var match = Player.RaidMatch ?? new RxPetRaiding_MatchData { matchState = RxPetRaiding_MatchData.MATCH_INVALID, npcId = string.Empty, opponentName = string.Empty,
				opponentNameId = string.Empty, opponentIcon = string.Empty };
			Send(new RxPetRaiding_MatchMessage { matchData = match, matchRerollCost = new RxStore_CurrencyInfo { currencyItem = cost["currencyItem"], price = uint.Parse(cost["price"]) } },
				"raid match " + fields + ": state=" + match.matchState + (match.opponentIsNPC ? " opponent=" + match.npcId + " pets=" + string.Join(",", match.opponentPets.Select(pet => pet.id)) : "")
				+ " newMatch=" + cost["currencyItem"] + " " + cost["price"]);
		}

		private void SendTokens()
		{
			var update = new RxSimulation_TokenCurrencyUpdateMessage();
			foreach (var token in Player.Tokens)
				update.balances.push(new RxPlatform_TokenCurrency { name = token.Key, quantity = token.Value });
			Send(update, "tokens=" + string.Join(",", Player.Tokens.Select(token => token.Key + " " + token.Value)));
		}

		private void SendPets()
		{
			var state = new RxBattlePets_PetsStateMessage();
			var skills = Tables.Rows("battlepetsskills.csv");
			foreach (var pet in Player.Pets)
			{
				var petState = new RxBattlePets_PetState { id = Tables.Rows("battlepets.csv")[pet.Value - 1]["id"], csvRow = pet.Value, maxQuality = string.Empty };
				for (int i = 0; i < skills.Count; i++)
					if (skills[i]["group"] == pet.Key)
						petState.skills.push(new RxBattlePets_PetSkillData { id = skills[i]["id"], csvRow = i + 1, skillLevel = Player.PetSkills[skills[i]["id"]] });
				state.petsState.push(petState);
			}
			Send(state, "pets=" + string.Join(",", Player.Pets.Values.Select(row => Tables.Rows("battlepets.csv")[row - 1]["id"])));
		}
	}
}
