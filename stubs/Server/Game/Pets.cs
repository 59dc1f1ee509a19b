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
// map's spawner.csv of type petMoveable with a classBattlePet class) from the summon on and on entering a map other than the town;
// a summon while another pet is out replaces it (the old actor deleted: RxSimulation_ActorStateMessage deleteEvent). Pet raiding
// (game.messages.petraiding) is on: the raid teams (RxPetRaiding_PetAssignmentsMessage) are sent on entering a map and
// after a defender is set (RxPetRaiding_AssignDefenderMessage). The raid match (RxPetRaiding_MatchMessage): none until the player
// asks for a new one (RxPetRaiding_RequestNewMatch), which costs petraidcost.csv's newMatch price from the balances (the
// building currencies) and proposes an NPC opponent defended by a wolf; short of it, nothing changes. Both it and
// RxPetRaiding_RequestExistingMatch are answered with the match and that price. The attackers are set as the defenders are
// (RxPetRaiding_AssignAttackerMessage). Raid energy (the balance petRaidEnergy): a fresh player's is full (item.csv's
// inventoryMax), it grows by one every RaidEnergyRegenMinutes (RxPetRaiding_RaidEnergyUpdate, on entering a map). The raid:
// the raid panel's attack plays the mission pet_raid (Quests.cs), which with a proposed match, an attacker and the schedule
// row's play cost of raid energy takes the energy; the client accepts the match (RxPetRaiding_AcceptMatch: in progress) and
// travels to the mission's pet raid map (levels.csv type petraid), where the attackers and the opponent's defenders stand as
// pets, the raid's end is sent (RxPetRaiding_RaidTimestampUpdate: the HUD's raid timer) and RaidSeconds later the attackers
// have won against the NPC: its stake (medals, resources) goes to the balances, the match is sent won and the level complete,
// whose dialog shows the raid complete panel. RxPetRaiding_ClearMatch (the panel closed) ends the match. Offline raids: while the
// player is away (from the last map entered to a new session's welcome screen) the NPC raider raids the player's defenders, if any,
// and they hold (DEFENDER_WON: the medals at stake to the balance); the results are sent on entering a map
// (RxPetRaiding_OfflineRaidResults) until the client has shown them (RxPetRaiding_OfflineRaidResultsShown).
// A pet's skills are battlepetsskills.csv's rows of its group, from level 1; a skill upgrade (RxBattlePets_PetUpgradeSkillRequestMessage)
// takes the items of the _special offers battlepet_skill_upgrade_<level> (Store.cs) of each level it adds from the player's token
// currencies (a fresh player has 10 battlepet_skill_upgrade_resource, sent on entering a map) and is refused, changing nothing,
// past the skill's maxSkillLevel or when the player lacks them. XP bought with gems (RxBattlePets_PetFusionRequestMessage with
// fusionWithGem, to the next level or, maxQuantity -1, the top one of the pet's quality) costs the XP's share of the
// battlepet_convert_xp offer and moves the pet to the battlepets.csv row of its group and quality at the new level; short of gems,
// or with no level above, it is refused and nothing changes. Feeding fusion items: PetFusion.cs.
using System.Collections.Generic;
using System.Linq;
using game.messages.battlepets;
using game.messages.gamedata;
using game.messages.mission;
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
		/// <summary>The player's pet raid attackers, by slot: the pet group.</summary>
		public readonly Dictionary<int, string> Attackers = new Dictionary<int, string>();
		/// <summary>When the raid energy last grew (ms since the epoch; NaN before the first map: a fresh player's is full), and when
		/// the raid under way ends.</summary>
		public double RaidEnergyRegenTime = double.NaN, RaidCompleteAt = double.NaN;
		/// <summary>The raids on the player's defenders while it was away, not shown yet, and when it last entered a map.</summary>
		public readonly List<RxPetRaiding_MatchData> OfflineRaids = new List<RxPetRaiding_MatchData>();
		public double LastEnteredAt = double.NaN;
		/// <summary>The player's pet raid match, once one was found.</summary>
		public RxPetRaiding_MatchData RaidMatch;
		/// <summary>The group of the pet the player summoned last, if any.</summary>
		public string ActivePet;
		/// <summary>The player's pets, by group: their battlepets.csv row (as the client counts rows).</summary>
		public readonly Dictionary<string, int> Pets = Tables.Rows("battlepets.csv").Select((row, i) => new { group = row["group"], csvRow = i + 1 })
			.GroupBy(pet => pet.group).ToDictionary(group => group.Key, group => group.First().csvRow);
		/// <summary>The pets' claws (their evolution resource, battlepet_evolution_ and the group), by group: a fresh player holds 5 of the wolf's,
		/// more than its evolutions need (battlepets.csv has no evoCost), so the refinery's slot 0 turns them into dragon dust.</summary>
		public readonly Dictionary<string, int> Claws = new Dictionary<string, int> { { "wolf", 5 } };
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
		/// <summary>The raid's pets' actors (the attackers beside the hero, the defenders across from them: no map places them).</summary>
		private const int FirstRaidPetId = 120;
		/// <summary>A raid's length, the raid energy's growth, and the NPC opponent's stake, what a raid won takes from it (no table
		/// holds them).</summary>
		private const int RaidSeconds = 20, RaidEnergyRegenMinutes = 60, RaidMedals = 10;
		private static readonly (string Item, int Quantity)[] s_raidStake = { ("buildingResourceA", 20), ("dragonResource", 30) };

		[System.Runtime.CompilerServices.ModuleInitializer]
		internal static void RegisterPets()
		{
			HeroEntered += session =>
			{
				session.Send(new RxGameData_ServerTuningVariables { battlePetsEnabled = 1, enableAchievements = 1, apprenticeXPToLevel = ApprenticeXPToLevel, serverStatusMessage = StatusMessageJson(), itemFusionEnabledMobile = 1, sameShapeFusionBonus = SameShapeFusionBonus, instantFusionJewelExpPerGem = InstantFusionJewelExpPerGem, instantFusionItemExpPerGem = InstantFusionItemExpPerGem, arenaMatchReadyTimer = ArenaMatchReadySeconds, arenaEnergyRegenMinutes = EnergyRegenMinutes, deathmatchMatchReadyTimer = ArenaMatchReadySeconds, autoplayFeatureEnabled = 1, guildContributionEnabled = 1, wingsFeatureEnabled = 1, classPromotionEnabled = 1, enableLeaderboardRewards = 1, wingStatContributionLevelCost = WingStatLevelCost, guildRaidsEnabled = GuildRaids ? 1u : 0u },
					"battlePetsEnabled=1 enableAchievements=1 apprenticeXPToLevel=" + ApprenticeXPToLevel + " serverStatusMessage=" + StatusMessageJson() + " itemFusionEnabledMobile=1 sameShapeFusionBonus=" + SameShapeFusionBonus + " autoplayFeatureEnabled=1 wingsFeatureEnabled=1 classPromotionEnabled=1");
				session.SendTokens();
				session.SendPets();
				session.SendRaidingState();
				session.SendRaidEnergy();
				session.SendOfflineRaids();
				var entrance = session.PetHubEntrance();
				if (PetRaidMap(session.Player.Map) && session.Player.RaidMatch?.matchState == RxPetRaiding_MatchData.MATCH_IN_PROGRESS)
					session.RunPetRaid();
				else if (entrance == null && session.Player.ActivePet != null)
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
			// A pet set in a raid team's slot: the defenders (the defense panel) and the attackers (the raid panel).
			On<RxPetRaiding_AssignDefenderMessage>((session, request) => session.AssignRaidPet(session.Player.Defenders, request.slot, request.petGroup));
			On<RxPetRaiding_AssignAttackerMessage>((session, request) => session.AssignRaidPet(session.Player.Attackers, request.slot, request.petGroup));
			// The raid paid (StartPetRaid) is accepted: under way from here until its end on the raid map.
			On<RxPetRaiding_AcceptMatch>((session, request) =>
			{
				var match = session.Player.RaidMatch;
				if (match == null || match.matchState != RxPetRaiding_MatchData.MATCH_PENDING)
					return "no raid paid";
				match.matchState = RxPetRaiding_MatchData.MATCH_IN_PROGRESS;
				session.SendRaidMatch("accepted");
				return "";
			});
			On<RxPetRaiding_OfflineRaidResultsShown>((session, request) =>
			{
				session.Player.OfflineRaids.Clear();
				return "the offline raid results shown";
			});
			On<RxPetRaiding_ClearMatch>((session, request) =>
			{
				session.Player.RaidMatch = null;
				return "the match ended";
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
					numRerolls = session.Player.RaidMatch == null ? 0 : session.Player.RaidMatch.numRerolls + 1, version = RxPetRaiding_MatchData.MATCH_DATA_VERSION,
					medalExchangeIfAttackerWins = RaidMedals, medalExchangeIfDefenderWins = RaidMedals };
				session.Player.RaidMatch.opponentPets.push(new RxPetRaiding_OpponentPetInfo { slot = 0, id = "wolf_1" });
				foreach (var stake in s_raidStake)
					session.Player.RaidMatch.rewardPackage.resourceRewards.push(new RxPetRaiding_Reward { resourceType = stake.Item, quantity = stake.Quantity });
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
				if (request.fusionWithGem == 0)
					return session.FeedPet(request);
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
					xp -= next != row ? session.Player.PetXP.GetValueOrDefault(request.petGroup) : 0;
					Store.Offer offer = Store.Offers.First(o => o.Aisle == "_special" && o.Id == "battlepet_convert_xp");
					int price = (int)System.Math.Ceiling((double)xp * offer.Price / offer.Items[0].Quantity);
					if (next != row && session.Player.Balances[offer.Currency] >= price)
					{
						session.Player.Balances[offer.Currency] -= price;
						session.Player.Pets[request.petGroup] = next;
						session.Player.PetXP.Remove(request.petGroup);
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

		/// <summary>The raid teams (which also open raiding): the attackers and defenders as the player set them.</summary>
		private void SendRaidingState()
		{
			var state = new RxPetRaiding_PetAssignmentsMessage();
			foreach (var attacker in Player.Attackers)
				state.attackers.push(new RxPetRaiding_PetAssignment { slot = attacker.Key, petGroup = attacker.Value });
			foreach (var defender in Player.Defenders)
				state.defenders.push(new RxPetRaiding_PetAssignment { slot = defender.Key, petGroup = defender.Value });
			Send(state, "raid teams, defenders=" + string.Join(",", Player.Defenders.Select(defender => defender.Key + ":" + defender.Value))
				+ " attackers=" + string.Join(",", Player.Attackers.Select(attacker => attacker.Key + ":" + attacker.Value)));
		}

		/// <summary>A pet set in a raid team's slot (the defense or raid panel): an owned pet, or the empty slot's name to clear it.</summary>
		private string AssignRaidPet(Dictionary<int, string> team, int slot, string petGroup)
		{
			if (petGroup == RxPetRaiding_Constants.EMPTY_SLOT_NAME || !Player.Pets.ContainsKey(petGroup))
				team.Remove(slot);
			else
				team[slot] = petGroup;
			SendRaidingState();
			return "slot=" + slot + " petGroup=" + petGroup;
		}

		/// <summary>Whether the map is a pet raid's (levels.csv type petraid).</summary>
		private static bool PetRaidMap(string map)
		{
			return Tables.Rows("levels.csv").Find(row => row["identifier"] == map)?["type"] == "petraid";
		}

		/// <summary>The raid energy grown since it last grew (a fresh player's full), and when it grows next.</summary>
		private void SendRaidEnergy()
		{
			int max = Tables.InventoryMax("petRaidEnergy"), energy = Player.Balances[RxSimulation_CurrencyUpdateMessage.CURRENCY_PETRAID_ENERGY];
			double now = System.DateTimeOffset.UtcNow.ToUnixTimeMilliseconds(), interval = RaidEnergyRegenMinutes * 60000.0;
			int grown = double.IsNaN(Player.RaidEnergyRegenTime) ? max : (int)((now - Player.RaidEnergyRegenTime) / interval);
			Player.RaidEnergyRegenTime = double.IsNaN(Player.RaidEnergyRegenTime) || energy + grown >= max ? now : Player.RaidEnergyRegenTime + grown * interval;
			Player.Balances[RxSimulation_CurrencyUpdateMessage.CURRENCY_PETRAID_ENERGY] = System.Math.Min(max, energy + grown);
			Send(new RxPetRaiding_RaidEnergyUpdate { regenInterval = RaidEnergyRegenMinutes, lastRegenTime = Player.RaidEnergyRegenTime },
				"raid energy " + Player.Balances[RxSimulation_CurrencyUpdateMessage.CURRENCY_PETRAID_ENERGY] + " of " + max + ", one more every " + RaidEnergyRegenMinutes + " min");
			if (Player.Balances[RxSimulation_CurrencyUpdateMessage.CURRENCY_PETRAID_ENERGY] != energy)
				SendBalances();
		}

		/// <summary>A new session (the welcome screen's map "none") after an absence with defenders set: the NPC raider's raid on them,
		/// held. The raids not shown yet, on every map entered.</summary>
		private void SendOfflineRaids()
		{
			double now = System.DateTimeOffset.UtcNow.ToUnixTimeMilliseconds();
			if (Player.Map == "none" && Player.Defenders.Count > 0 && !double.IsNaN(Player.LastEnteredAt))
			{
				var raid = new RxPetRaiding_MatchData { playerIsAttacker = false, matchState = RxPetRaiding_MatchData.DEFENDER_WON, matchFinalized = true, opponentIsNPC = true,
					npcId = "raid_npc", opponentName = "Raider", opponentNameId = string.Empty, opponentIcon = string.Empty, opponentLevel = 1, raidDate = Player.LastEnteredAt,
					medalExchangeIfAttackerWins = RaidMedals, medalExchangeIfDefenderWins = RaidMedals, version = RxPetRaiding_MatchData.MATCH_DATA_VERSION };
				Player.OfflineRaids.Add(raid);
				Player.Balances[RxSimulation_CurrencyUpdateMessage.CURRENCY_PETRAID_MEDALS] += raid.medalExchangeIfDefenderWins;
				SendBalances();
			}
			Player.LastEnteredAt = now;
			if (Player.OfflineRaids.Count == 0)
				return;
			var results = new RxPetRaiding_OfflineRaidResults();
			foreach (var raid in Player.OfflineRaids)
				results.resultMatchDatas.push(raid);
			Send(results, "offline raids " + Player.OfflineRaids.Count + ": " + string.Join(",", Player.OfflineRaids.Select(raid => raid.npcId + " state=" + raid.matchState)) + " (defenders " + string.Join(",", Player.Defenders.Values) + ")");
		}

		/// <summary>The raid panel's attack (the mission pet_raid played): with a proposed match and an attacker, the play cost's raid
		/// energy (its schedule row: "1 petRaidEnergy") is paid and the match waits for the client's accept; else nothing changes.</summary>
		internal uint StartPetRaid(string playCost)
		{
			int energy = int.Parse(playCost.Split(' ')[0]);
			int balance = Player.Balances[RxSimulation_CurrencyUpdateMessage.CURRENCY_PETRAID_ENERGY];
			string refused = Player.RaidMatch?.matchState != RxPetRaiding_MatchData.MATCH_PROPOSAL ? "no match proposed" : Player.Attackers.Count == 0 ? "no attackers" : null;
			if (refused != null || balance < energy)
			{
				SendRaidMatch("raid refused (" + (refused ?? "raid energy " + balance + " of " + energy) + ")");
				return refused != null ? RxMission_MissionOperationResult.PREREQS_NOT_MET : RxMission_MissionOperationResult.INSUFFICIENT_FUNDS;
			}
			Player.Balances[RxSimulation_CurrencyUpdateMessage.CURRENCY_PETRAID_ENERGY] -= energy;
			Player.RaidMatch.matchState = RxPetRaiding_MatchData.MATCH_PENDING;
			SendBalances();
			SendRaidMatch("raid paid, " + playCost);
			return RxMission_MissionOperationResult.SUCCESS;
		}

		/// <summary>On the raid map: the attackers and the defenders as pets, the raid's end (the HUD's timer), and RaidSeconds later
		/// the raid won: the NPC's stake to the balances, the match won, the level complete.</summary>
		private void RunPetRaid()
		{
			var match = Player.RaidMatch;
			double end = Player.RaidCompleteAt = System.DateTimeOffset.UtcNow.ToUnixTimeMilliseconds() + RaidSeconds * 1000.0;
			int actorId = FirstRaidPetId;
			foreach (var attacker in Player.Attackers.OrderBy(attacker => attacker.Key))
				SendPetActor(actorId, Tables.Rows("battlepets.csv")[Player.Pets[attacker.Value] - 1]["id"], (uint)RxSimulation_ActorTeam.friendly, -1, PetX * (actorId++ - FirstRaidPetId + 1), PetY, "attacker");
			foreach (var defender in match.opponentPets)
				SendPetActor(actorId++, defender.id, (uint)RxSimulation_ActorTeam.enemy, -1, PetX * (defender.slot + 1), PetY - 3 * PetX, "defender");
			Send(new RxPetRaiding_RaidTimestampUpdate { raidCompleteAt = end }, "the raid on " + Player.Map + " ends in " + RaidSeconds + " s");
			System.Threading.Tasks.Task.Delay(RaidSeconds * 1000).ContinueWith(_ =>
			{
				lock (m_stream)
					if (Player.RaidCompleteAt == end && Player.RaidMatch == match)
					{
						match.matchState = RxPetRaiding_MatchData.ATTACKER_WON;
						match.matchFinalized = true;
						match.raidDate = end;
						foreach (var reward in match.rewardPackage.resourceRewards)
							Player.Balances[System.Array.IndexOf(s_buildingCurrencies, reward.resourceType)] += reward.quantity;
						Player.Balances[RxSimulation_CurrencyUpdateMessage.CURRENCY_PETRAID_MEDALS] += match.medalExchangeIfAttackerWins;
						SendBalances();
						SendRaidMatch("won, " + string.Join(",", match.rewardPackage.resourceRewards.Select(reward => reward.resourceType + " " + reward.quantity)) + ", petraidMedals " + match.medalExchangeIfAttackerWins);
						Send(new game.messages.quest.RxQuest_LevelComplete { status = game.messages.quest.RxQuest_LevelComplete.STATUS_SUCCESS, failedQuest = string.Empty },
							"map=" + Player.Map + " complete (the raid won)");
					}
			});
		}

		/// <summary>The actor of the pet out on this connection (0: none).</summary>
		private int m_petOut;

		/// <summary>The active pet's actor beside the hero: its spawner is the pet's battlepets.csv id. A pet out before it is deleted,
		/// and the new one takes the other of PetActorId and the id below it (free while the client removes the old one).</summary>
		private void SendPetActor()
		{
			if (m_petOut != 0)
				Send(new RxSimulation_ActorStateMessage { actorId = m_petOut, action = RxSimulation_ActorStateAction.deleteEvent, targetId = m_petOut, abilityId = -1,
					node0 = NoNode, node1 = NoNode, allowMovement = 1, level = 1, speed = 1, simTime = 0 }, "actorId=" + m_petOut + " deleteEvent (the pet out replaced)");
			m_petOut = m_petOut == PetActorId ? PetActorId - 1 : PetActorId;
			SendPetActor(m_petOut, Tables.Rows("battlepets.csv")[Player.Pets[Player.ActivePet] - 1]["id"], (uint)RxSimulation_ActorTeam.friendly, HeroActorId, PetX, PetY, "active pet");
		}

		/// <summary>A pet's actor (its spawner its battlepets.csv id, a row of the map's spawner.csv), owned by ownerId (-1: none).</summary>
		private void SendPetActor(int actorId, string id, uint team, int ownerId, double x, double y, string fields)
		{
			Send(new RxSimulation_CreateActorMessage
			{
				actorId = actorId, actorType = (uint)RxSimulation_ActorType.petMoveable, entitySpawner = id, entityId = id, entityItem = string.Empty,
				abilityName = string.Empty, className = string.Empty, playerIndex = -1, targetId = -1, ownerId = ownerId, level = 1, health = 1, healthMax = 1,
				entityX = x, entityY = y, spawnNode = -1, entityAngle = 0, entitySpeed = 0, lifetimeRemaining = 0, maxLifetime = 0, clickable = 0,
				team = team,
			}, "actorId=" + actorId + " " + fields + " " + id + " owner=" + ownerId);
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
				var petState = new RxBattlePets_PetState { id = Tables.Rows("battlepets.csv")[pet.Value - 1]["id"], csvRow = pet.Value, maxQuality = string.Empty, currentXP = Player.PetXP.GetValueOrDefault(pet.Key),
					numEvolutionResource = Player.Claws.GetValueOrDefault(pet.Key) };
				for (int i = 0; i < skills.Count; i++)
					if (skills[i]["group"] == pet.Key)
						petState.skills.push(new RxBattlePets_PetSkillData { id = skills[i]["id"], csvRow = i + 1, skillLevel = Player.PetSkills[skills[i]["id"]] });
				state.petsState.push(petState);
			}
			Send(state, "pets=" + string.Join(",", Player.Pets.Values.Select(row => Tables.Rows("battlepets.csv")[row - 1]["id"]))
				+ " claws=" + string.Join(",", Player.Claws.Select(claws => claws.Key + " " + claws.Value)));
		}
	}
}
