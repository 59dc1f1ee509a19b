// Stands in for the game server's town buildings (game.messages.buildings): the player's buildings are those of the
// client's battlepetbuildings.csv, each at level 1 and producing from its first sight. On entering a map the hero's
// buildings are sent (RxBuildings_BuildingStateMessage). Collecting from a building (RxBuildings_CollectFromBuildingMessage)
// adds what it produced since its last collection (battlepetbuildingstats.csv: rateInSeconds a second, at most its
// capacity, and no more than the storage of all buildings holds of that resource) to the player's balance (Store's
// Balances), restarts its production and sends the building and the balances. The buildings the map's spawner.csv names
// stand there as building actors (its layout.xml places them); the hero's interaction with one plays its row's
// onInteractionSequence on the hero (interactResourceBuilding: the building's panels in the pet hub).
// An upgrade (RxBuildings_StartBuildingUpgradeMessage) takes the price of the building's upgradeCost offer (Store's _special
// aisle) from the balances, if the player has it all and the building has a next level and nothing else upgrades, and finishes
// after the level's upgradeTimeInSeconds (RxBuildings_BuildingUpdatedMessage at the next level), or at once when the rest of its
// time is bought (RxBuildings_RequestBuildingUpgradeSpeedUpMessage) or a speed-up item bought its time (RxBuildings_RequestBuildingUpgradeSpeedUpWithOfferMessage). Buying the missing materials (RxBuildings_PurchaseUpgradeMaterialsRequest)
// pays in gems what resource_costs.csv's offer asks for the deficit (and with speedUp for the whole upgrade time), then starts the
// upgrade; a player short of gems is refused and nothing changes. A building produces nothing while it upgrades.
// A currency building (buildingType currency..., not currencyStorage...) makes its amountGenerated of itemGenerated when asked
// (RxBuildings_RequestProductionMessage: the price of its productionCost offer paid), ready productionTimeInSeconds later; a
// collection then takes it and its cooldown (productionCooldownInSeconds) runs; one the player can't pay, or asked while the
// building makes or cools down, is refused and nothing changes. Instant production (RxBuildings_RequestProductionInstantMessage)
// pays in gems the whole production time and the materials the player lacks, and the production is ready at once. Buying the materials
// lacking (RxBuildings_PurchaseResourceProductionMaterialsRequest) pays them in gems, then starts the production.
// The production panel's finish and cooldown-bypass offers pay in gems the rest of the production's or the cooldown's time and end it.
// A refinery's record says so (refineryState.isRefinery). A slot's production (RxBuildings_RequestRefineryProductionMessage: a slot
// the refinery's level unlocks, refinery_production.csv's row, while nothing else is made or upgraded) takes the price of the slot's
// productionOfferId offer (Store's _special_refinery aisle: dragon dust) and is ready productionTimeInSeconds later; the finish offer
// (_SpeedUpMessage) pays in gems the rest of the time (timeSecond over the whole time, as RxRefineryBuilding's offer); a collection
// then adds the offer's items to the balances (within the storage limits) and frees the refinery. Slot 0 takes instead the pet's claws
// that the request names (the player's pets' claws, Pets.cs) and makes their dragon dust, collected into the balances.
using System;
using System.Collections.Generic;
using System.Linq;
using System.Threading.Tasks;
using game.messages.buildings;
using game.messages.simulation;

namespace Server.Game
{
	public sealed partial class Player
	{
		/// <summary>The player's buildings, by instance id: one level-1 building of each row of battlepetbuildings.csv.</summary>
		public readonly Dictionary<string, RxBuildings_BuildingRecord> Buildings = Tables.Rows("battlepetbuildings.csv").ToDictionary(row => row["instanceId"],
			row => new RxBuildings_BuildingRecord { level = 1, lastCollectionTime = DateTimeOffset.UtcNow.ToUnixTimeMilliseconds(),
				refineryState = { isRefinery = row["buildingType"] == "refinery" }, scrollLibraryState = { isScrollLibrary = row["buildingType"] == "scrollLibrary" } });
	}

	internal sealed partial class GameSession
	{
		/// <summary>The currencies buildings produce, by RxSimulation_CurrencyUpdateMessage's CURRENCY_* index.</summary>
		private static readonly string[] s_buildingCurrencies = { "gold", "platinum", "arena", "metaEvent", "pvpRating", "petraidMedals", "dragonResource",
			"buildingResourceA", "buildingResourceB", "buildingResourceC", "battlepet_currencyA", "battlepet_currencyB", "battlepet_currencyC",
			"special_promote_soul_fine", "dragonDust" };

		[System.Runtime.CompilerServices.ModuleInitializer]
		internal static void RegisterBuildings()
		{
			HeroEntered += session =>
			{
				var state = new RxBuildings_BuildingStateMessage();
				state.buildingState.maximumConcurrentUpgrades = 1;
				foreach (string id in session.Player.Buildings.Keys)
					state.buildingState.buildings.push(session.Building(id));
				session.Send(state, "buildings=" + string.Join(",", session.Player.Buildings.Keys));
				session.CreateBuildingActors();
			};
			// The hero's interaction with a building actor (its attack with the pet hub's interact ability) plays the building's
			// spawner row's onInteractionSequence on the hero, whose target the building is (its interactResourceBuilding event).
			On<RxSimulation_PlayerInputMessage>((session, request) =>
			{
				int index = request.actorId - FirstBuildingActorId;
				var spawner = index >= 0 && index < session.m_buildingSpawners.Count ? session.m_buildingSpawners[index] : null;
				if (spawner == null || request.buttonName != RxSimulation_PlayerInputMessage.BUTTON_ATTACK)
					return "";
				var sequence = new RxSimulation_QueueSequenceOnTargets { seqName = spawner["onInteractionSequence"], start = 1, isImmediate = 1,
					targetActorId = HeroActorId, originActorId = HeroActorId, interactorId = -1, abilityId = request.abilityId, eventUniqueId = string.Empty };
				sequence.actorIds.push(HeroActorId);
				session.Send(sequence, "seqName=" + sequence.seqName + " on the hero (building " + spawner["name"] + ")");
				return "building " + spawner["name"];
			});

			On<RxBuildings_CollectFromBuildingMessage>((session, request) =>
			{
				foreach (string id in request.instanceIds)
				{
					RxBuildings_BuildingRecord record;
					if (!session.Player.Buildings.TryGetValue(id, out record))
						continue;
					var stats = Stats(id, record.level);
					// A building upgrading produced until its upgrade started.
					double now = double.IsNaN(record.upgradeStartTime) ? DateTimeOffset.UtcNow.ToUnixTimeMilliseconds() : record.upgradeStartTime;
					var refined = record.refineryState.isRefinery ? session.CollectRefinery(record) : record.scrollLibraryState.isScrollLibrary ? session.CollectScrolls(record) : null;
					if (refined != null)
						stats = new Dictionary<string, string>(stats) { ["itemGenerated"] = refined.Value.Item };
					int currency = Array.IndexOf(s_buildingCurrencies, stats["itemGenerated"]);
					int amount = refined != null ? refined.Value.Amount : CurrencyBuilding(id) ? session.CollectProduction(record, stats)
						: (int)Math.Min(Math.Round((now - record.lastCollectionTime) / 1000 * Number(stats["rateInSeconds"])), Number(stats["capacity"]));
					if (currency >= 0)
					{
						int limit = session.CollectionLimit(stats["itemGenerated"]);
						int balance = session.Player.Balances[currency];
						session.Player.Balances[currency] = Math.Max(balance, Math.Min(balance + amount, limit));
						amount = session.Player.Balances[currency] - balance;
					}
					else if (stats["itemGenerated"] != "")
						amount = session.CollectToken(stats["itemGenerated"], amount);
					record.lastCollectionTime = now;
					session.Send(new RxBuildings_BuildingUpdatedMessage { buildingUpdated = session.Building(id) },
						"instanceId=" + id + " collected=" + stats["itemGenerated"] + " " + amount + (currency >= 0 ? " balance=" + session.Player.Balances[currency]
						: session.Player.Tokens.ContainsKey(stats["itemGenerated"]) ? " balance=" + session.Player.Tokens[stats["itemGenerated"]] : ""));
				}
				session.SendBalances();
				return "instanceIds=" + string.Join(",", request.instanceIds);
			});

			On<RxBuildings_RequestProductionMessage>((session, request) =>
			{
				string result = session.StartProduction(request.instanceId);
				session.Send(new RxBuildings_RequestProductionResponseMessage { instanceId = request.instanceId }, "instanceId=" + request.instanceId + " " + result);
				return "instanceId=" + request.instanceId + " slot=" + request.slotToProduce;
			});

			// Instant production pays in gems the production's whole time (resource_costs.csv's itemGenerated_timeSecond row) and
			// the materials the player lacks, then makes the production ready at once.
			On<RxBuildings_RequestProductionInstantMessage>((session, request) =>
			{
				RxBuildings_BuildingRecord record;
				string result = "refused: no production to start";
				if (session.Player.Buildings.TryGetValue(request.instanceId, out record) && session.CanProduce(request.instanceId, record))
				{
					var stats = Stats(request.instanceId, record.level);
					int seconds = (int)Number(stats["productionTimeInSeconds"]);
					result = session.PayMaterials(session.ProductionCost(stats), session.Price(stats["itemGenerated"] + "_timeSecond", seconds, seconds),
						() => session.StartProduction(request.instanceId, seconds));
				}
				session.Send(new RxBuildings_RequestProductionInstantResponse { instanceId = request.instanceId }, "instanceId=" + request.instanceId + " " + result);
				return "instanceId=" + request.instanceId;
			});

			// The production panel's create with too little of the production's cost: the materials lacking bought in gems (their
			// resource_costs.csv offers), then the production starts; a player short of gems is refused and nothing changes.
			On<RxBuildings_PurchaseResourceProductionMaterialsRequest>((session, request) =>
			{
				RxBuildings_BuildingRecord record;
				string result = "refused: no production to start";
				if (session.Player.Buildings.TryGetValue(request.instanceId, out record) && session.CanProduce(request.instanceId, record))
					result = session.PayMaterials(session.ProductionCost(Stats(request.instanceId, record.level)), 0, () => session.StartProduction(request.instanceId));
				session.Send(new RxBuildings_PurchaseResourceProductionMaterialsResponse { instanceId = request.instanceId, failureFlags = result.StartsWith("refused") ? 1u : 0u },
					"instanceId=" + request.instanceId + " " + result);
				return "instanceId=" + request.instanceId;
			});

			On<RxBuildings_StartBuildingUpgradeMessage>((session, request) =>
			{
				string result = session.StartUpgrade(request.instanceId);
				session.Send(new RxBuildings_StartBuildingUpgradeResponse { instanceId = request.instanceId }, "instanceId=" + request.instanceId);
				return "instanceId=" + request.instanceId + " " + result;
			});

			On<RxBuildings_PurchaseUpgradeMaterialsRequest>((session, request) =>
			{
				RxBuildings_BuildingRecord record;
				string result = "refused: no upgrade to start";
				if (session.Player.Buildings.TryGetValue(request.instanceId, out record) && session.CanStartUpgrade(record, request.instanceId))
					result = session.PayMaterials(session.UpgradeCost(request.instanceId, record.level), request.speedUp ? session.TimePrice(record, request.instanceId, false) : 0,
						() => session.StartUpgrade(request.instanceId) + (request.speedUp ? "; " + session.FinishUpgrade(request.instanceId) : ""));
				session.Send(new RxBuildings_PurchaseUpgradeMaterialsResponse { instanceId = request.instanceId, failureFlags = result.StartsWith("refused") ? 1u : 0u },
					"instanceId=" + request.instanceId + " " + result);
				return "instanceId=" + request.instanceId + " speedUp=" + request.speedUp;
			});

			On<RxBuildings_RequestBuildingUpgradeSpeedUpMessage>((session, request) =>
			{
				RxBuildings_BuildingRecord record;
				string result = "refused: not upgrading";
				if (session.Player.Buildings.TryGetValue(request.instanceId, out record) && !double.IsNaN(record.upgradeStartTime))
				{
					int price = session.TimePrice(record, request.instanceId, true);
					result = "refused: " + price + " platinum, balance " + session.Player.Balances[RxSimulation_CurrencyUpdateMessage.CURRENCY_PLATINUM];
					if (session.Player.Balances[RxSimulation_CurrencyUpdateMessage.CURRENCY_PLATINUM] >= price)
					{
						session.Player.Balances[RxSimulation_CurrencyUpdateMessage.CURRENCY_PLATINUM] -= price;
						result = "paid " + price + " platinum; " + session.FinishUpgrade(request.instanceId);
						session.SendBalances();
					}
				}
				session.Send(new RxBuildings_BuildingUpgradeSpeedUpResponse { result = result.StartsWith("refused") ? (uint)RxBuildings_BuildingUpgradeSpeedUpResult.FAILURE
					: (uint)RxBuildings_BuildingUpgradeSpeedUpResult.SUCCESS }, "instanceId=" + request.instanceId + " " + result);
				return "instanceId=" + request.instanceId;
			});

			On<RxBuildings_RequestBuildingUpgradeSpeedUpWithOfferMessage>((session, request) =>
			{
				string result = session.SpeedUpWithOffer(request.instanceId, request.offerId);
				session.Send(new RxBuildings_BuildingUpgradeSpeedUpWithOfferResponse { result = result.StartsWith("refused") ? (uint)RxBuildings_BuildingUpgradeSpeedUpWithOfferResult.FAILURE
					: (uint)RxBuildings_BuildingUpgradeSpeedUpWithOfferResult.SUCCESS }, "instanceId=" + request.instanceId + " " + result);
				return "instanceId=" + request.instanceId + " offerId=" + request.offerId;
			});

			On<RxBuildings_ClearUpgradeCompletedFlagMessage>((session, request) =>
			{
				RxBuildings_BuildingRecord record;
				if (session.Player.Buildings.TryGetValue(request.instanceId, out record))
					record.upgradeCompletedFlag = false;
				return "instanceId=" + request.instanceId;
			});
		}

		/// <summary>The currency production panel's finish offer (RxBuildings_RequestProductionSpeedUpMessage) pays in gems the rest of the
		/// production's time and makes it ready at once; its cooldown-bypass offer (_CooldownBypass) pays the rest of the cooldown and ends it.
		/// Both price the seconds as RxCurrencyBuilding's offers do: itemGenerated_timeSecond, the deficit keyed to the whole time.</summary>
		[System.Runtime.CompilerServices.ModuleInitializer]
		internal static void RegisterProductionOffers()
		{
			On<RxBuildings_RequestProductionSpeedUpMessage>((session, request) =>
			{
				string result = session.BuyProductionTime(request.instanceId, false);
				session.Send(new RxBuildings_RequestProductionSpeedUpResponse { instanceId = request.instanceId }, "instanceId=" + request.instanceId + " " + result);
				return "instanceId=" + request.instanceId;
			});

			On<RxBuildings_RequestProductionCooldownBypassMessage>((session, request) =>
			{
				string result = session.BuyProductionTime(request.instanceId, true);
				session.Send(new RxBuildings_RequestProductionCooldownBypassResponse { instanceId = request.instanceId }, "instanceId=" + request.instanceId + " " + result);
				return "instanceId=" + request.instanceId;
			});
		}

		/// <summary>The rest of a currency building's production (or, with cooldown, of its cooldown) bought in gems: it ends now.</summary>
		private string BuyProductionTime(string id, bool cooldown)
		{
			RxBuildings_BuildingRecord record;
			if (!Player.Buildings.TryGetValue(id, out record) || !CurrencyBuilding(id))
				return "refused: no currency building";
			var state = record.productionState;
			var stats = Stats(id, record.level);
			double now = DateTimeOffset.UtcNow.ToUnixTimeMilliseconds();
			double seconds = Number(stats[cooldown ? "productionCooldownInSeconds" : "productionTimeInSeconds"]);
			double from = cooldown ? (double.IsNaN(state.lastProductionStartTime) ? state.lastProductionFinishTime : double.NaN) : state.lastProductionStartTime;
			double left = double.IsNaN(from) ? 0 : (from + seconds * 1000 - now) / 1000;
			if (left <= 0)
				return "refused: " + (cooldown ? "not cooling down" : "not making");
			int price = Price(stats["itemGenerated"] + "_timeSecond", (int)left, (int)seconds);
			if (Player.Balances[RxSimulation_CurrencyUpdateMessage.CURRENCY_PLATINUM] < price)
				return "refused: " + price + " platinum, balance " + Player.Balances[RxSimulation_CurrencyUpdateMessage.CURRENCY_PLATINUM];
			Player.Balances[RxSimulation_CurrencyUpdateMessage.CURRENCY_PLATINUM] -= price;
			// On the wire a date is whole seconds from now: the time ends at the whole second before the last.
			double ended = (DateTimeOffset.UtcNow.ToUnixTimeSeconds() - 1 - (long)seconds) * 1000.0;
			if (cooldown)
				state.lastProductionFinishTime = ended;
			else
				state.lastProductionStartTime = ended;
			Send(new RxBuildings_BuildingUpdatedMessage { buildingUpdated = Building(id) }, "instanceId=" + id + (cooldown ? " cooled down" : " made " + stats["amountGenerated"] + " " + stats["itemGenerated"]));
			SendBalances();
			return "paid " + price + " platinum for " + (int)left + " s";
		}

		[System.Runtime.CompilerServices.ModuleInitializer]
		internal static void RegisterRefinery()
		{
			On<RxBuildings_RequestRefineryProductionMessage>((session, request) =>
			{
				string result = session.StartRefinery(request.instanceId, request.slotToProduce, request.clawUsed, (int)request.clawAmtUsed);
				session.Send(new RxBuildings_RequestRefineryProductionResponseMessage { instanceId = request.instanceId }, "instanceId=" + request.instanceId + " " + result);
				return "instanceId=" + request.instanceId + " slot=" + request.slotToProduce + " claw=" + request.clawUsed + " " + request.clawAmtUsed;
			});

			On<RxBuildings_RequestRefineryProductionSpeedUpMessage>((session, request) =>
			{
				RxBuildings_BuildingRecord record;
				string result = "refused: not making";
				double left = session.Player.Buildings.TryGetValue(request.instanceId, out record) ? RefineryTimeLeft(record.refineryState) : 0;
				if (left > 0)
				{
					var state = record.refineryState;
					result = session.PaySlotSpeedUp(request.instanceId, left, RefinerySeconds(state), state.slotIndexCurrentlyProducing, start => state.lastProductionStartTime = start);
				}
				session.Send(new RxBuildings_RequestRefineryProductionSpeedUpResponse { instanceId = request.instanceId }, "instanceId=" + request.instanceId + " " + result);
				return "instanceId=" + request.instanceId;
			});
		}

		/// <summary>A refinery slot's production time (refinery_production.csv, a row a slot; slot 0 a dust's time for each dust).</summary>
		private static int RefinerySeconds(RxBuildings_RefineryState state)
		{
			int seconds = (int)Number(Tables.Rows("refinery_production.csv")[state.slotIndexCurrentlyProducing]["productionTimeInSeconds"]);
			return state.slotIndexCurrentlyProducing == 0 ? seconds * (int)state.dustProduced : seconds;
		}

		/// <summary>The seconds left of a refinery's production, 0 if it makes nothing or is ready.</summary>
		private static double RefineryTimeLeft(RxBuildings_RefineryState state)
		{
			return double.IsNaN(state.lastProductionStartTime) ? 0
				: Math.Max(0, (state.lastProductionStartTime + RefinerySeconds(state) * 1000.0 - DateTimeOffset.UtcNow.ToUnixTimeMilliseconds()) / 1000);
		}

		/// <summary>The _special_refinery offer of a refinery slot (refinery_production.csv's productionOfferId), null if it names none.</summary>
		private static Store.Offer RefineryOffer(int slot)
		{
			string offer = Tables.Rows("refinery_production.csv")[slot]["productionOfferId"];
			return Store.Offers.FirstOrDefault(o => o.Aisle == "_special_refinery" && o.Id == offer);
		}

		/// <summary>A refinery slot's production started, its offer's price paid, if the refinery's level unlocks the slot and it
		/// neither makes nor upgrades; slot 0 takes the claws sent of the pet's (Player.Claws) for their dust (item.csv's clawsPerDragonDust
		/// claws a dust), made in a dust's time for each dust.</summary>
		private string StartRefinery(string id, int slot, string claw, int claws)
		{
			RxBuildings_BuildingRecord record;
			if (!Player.Buildings.TryGetValue(id, out record) || !record.refineryState.isRefinery || slot < 0 || slot > record.level
				|| slot >= Tables.Rows("refinery_production.csv").Count || !double.IsNaN(record.refineryState.lastProductionStartTime) || !double.IsNaN(record.upgradeStartTime))
				return "refused: no refinery slot free to start";
			var offer = RefineryOffer(slot);
			var state = record.refineryState;
			if (offer == null)
			{
				var item = Tables.Rows("item.csv").FirstOrDefault(row => row["name"] == "battlepet_evolution_" + claw);
				int dust = claws / Math.Max(1, (int)Number(item?["clawsPerDragonDust"] ?? "1"));
				if (claw == null || claws <= 0 || dust == 0 || Player.Claws.GetValueOrDefault(claw) < claws)
					return "refused: the player holds no " + claws + " claws of " + claw;
				Player.Claws[claw] -= claws;
				state.dustProduced = (uint)dust;
				SendPets();
			}
			else if (Player.Balances[offer.Currency] < offer.Price)
				return "refused: can't afford " + offer.Price + " " + RefineryInput;
			else
				Player.Balances[offer.Currency] -= (int)offer.Price;
			state.slotIndexCurrentlyProducing = slot;
			// On the wire a date is whole seconds from now (0: none), as an upgrade's start.
			state.lastProductionStartTime = (DateTimeOffset.UtcNow.ToUnixTimeSeconds() - 1) * 1000.0;
			Send(new RxBuildings_BuildingUpdatedMessage { buildingUpdated = Building(id) }, "instanceId=" + id + " refining "
				+ (offer == null ? RefineryInput + " " + state.dustProduced : string.Join(",", offer.Items.Select(i => i.Item + " " + i.Quantity))) + ", ready in " + RefinerySeconds(state) + " s");
			SendBalances();
			return offer == null ? "paid " + claws + " claws of " + claw : "paid " + RefineryInput + " " + offer.Price;
		}

		/// <summary>As RxRefineryBuilding's s_refineryItemUsed: what the refinery's offers are priced in.</summary>
		private const string RefineryInput = "dragonDust";

		/// <summary>A refinery's ready production (the slot offer's first item, slot 0 its dust), and the refinery is free; else null.</summary>
		private (string Item, int Amount)? CollectRefinery(RxBuildings_BuildingRecord record)
		{
			var state = record.refineryState;
			if (double.IsNaN(state.lastProductionStartTime) || RefineryTimeLeft(state) > 0)
				return null;
			var offer = RefineryOffer(state.slotIndexCurrentlyProducing);
			var made = offer == null ? (RefineryInput, (int)state.dustProduced) : (offer.Items[0].Item, (int)offer.Items[0].Quantity);
			state.lastProductionStartTime = double.NaN;
			state.slotIndexCurrentlyProducing = -1;
			state.dustProduced = 0;
			return made;
		}

		/// <summary>As the building state's maximumConcurrentUpgrades.</summary>
		private const int MaximumConcurrentUpgrades = 1;

		private bool CanStartUpgrade(RxBuildings_BuildingRecord record, string id)
		{
			return double.IsNaN(record.upgradeStartTime) && Stats(id, record.level + 1) != null
				&& Player.Buildings.Values.Count(b => !double.IsNaN(b.upgradeStartTime)) < MaximumConcurrentUpgrades;
		}

		/// <summary>Starts a building's upgrade if the player has its price; it finishes after the level's upgradeTimeInSeconds.</summary>
		private string StartUpgrade(string id)
		{
			RxBuildings_BuildingRecord record;
			if (!Player.Buildings.TryGetValue(id, out record) || !CanStartUpgrade(record, id))
				return "refused: no upgrade to start";
			var cost = UpgradeCost(id, record.level);
			if (cost.Any(c => Balance(c.Item) < c.Quantity))
				return "refused: can't afford " + string.Join(",", cost.Select(c => c.Item + " " + c.Quantity));
			foreach (var c in cost)
				Player.Balances[Array.IndexOf(s_buildingCurrencies, c.Item)] -= (int)c.Quantity;
			// The wire carries a date as whole seconds from now, and 0 as none: the upgrade starts at the whole second before the last.
			record.upgradeStartTime = (DateTimeOffset.UtcNow.ToUnixTimeSeconds() - 1) * 1000.0;
			double seconds = Number(Stats(id, record.level)["upgradeTimeInSeconds"]);
			FinishAtItsEnd(id, record);
			Send(new RxBuildings_BuildingUpdatedMessage { buildingUpdated = Building(id) }, "instanceId=" + id + " upgrading to level " + (record.level + 1) + " for " + seconds + " s");
			SendBalances();
			return "paid " + string.Join(",", cost.Select(c => c.Item + " " + c.Quantity));
		}

		/// <summary>The upgrade finishes after the level's upgradeTimeInSeconds from its start, unless its start changed meanwhile.</summary>
		private void FinishAtItsEnd(string id, RxBuildings_BuildingRecord record)
		{
			double start = record.upgradeStartTime, seconds = Number(Stats(id, record.level)["upgradeTimeInSeconds"]);
			Task.Delay(TimeSpan.FromMilliseconds(Math.Max(0, start + seconds * 1000 - DateTimeOffset.UtcNow.ToUnixTimeMilliseconds()))).ContinueWith(_ =>
			{
				lock (m_stream)
					if (record.upgradeStartTime == start)
						FinishUpgrade(id);
			});
		}

		/// <summary>A speed-up item used on an upgrade (the speed-up panel's item list: an _special_buildingUpgradeSpeedup offer, paid with
		/// its currency item from the bag) moves the upgrade's start back by the offer's timeSecond; past its end, the upgrade finishes.</summary>
		private string SpeedUpWithOffer(string id, string offerId)
		{
			RxBuildings_BuildingRecord record;
			Store.Offer offer = Store.Offers.FirstOrDefault(o => o.Aisle == "_special_buildingUpgradeSpeedup" && o.Id == offerId);
			if (!Player.Buildings.TryGetValue(id, out record) || double.IsNaN(record.upgradeStartTime) || offer == null)
				return "refused: not upgrading, or no speed-up offer " + offerId;
			var held = Player.Bag.Where(item => item != 0u && Player.Items[item].summaryInfo.fullName == offer.CurrencyItem).ToList();
			if (held.Sum(item => Player.Items[item].dynamicInfo.quantity) < offer.Price)
				return "refused: no " + offer.CurrencyItem;
			for (uint i = 0; i < offer.Price; i++)
				Take(Player.Bag.First(item => item != 0u && Player.Items[item].summaryInfo.fullName == offer.CurrencyItem));
			int seconds = offer.Items.Where(item => item.Item == "timeSecond").Sum(item => (int)item.Quantity);
			// Its production time moves with it: the time it upgraded still does not count.
			record.upgradeStartTime -= seconds * 1000.0;
			record.lastCollectionTime -= seconds * 1000.0;
			string used = "used " + offer.Price + " " + offer.CurrencyItem + " for " + seconds + " s; ";
			if (record.upgradeStartTime + Number(Stats(id, record.level)["upgradeTimeInSeconds"]) * 1000 <= DateTimeOffset.UtcNow.ToUnixTimeMilliseconds())
				return used + FinishUpgrade(id);
			FinishAtItsEnd(id, record);
			Send(new RxBuildings_BuildingUpdatedMessage { buildingUpdated = Building(id) }, "instanceId=" + id + " upgrading, " + seconds + " s sooner");
			return used + "upgrading";
		}

		private static bool CurrencyBuilding(string id)
		{
			string type = Tables.Rows("battlepetbuildings.csv").First(row => row["instanceId"] == id)["buildingType"];
			return type.StartsWith("currency") && !type.StartsWith("currencyStorage");
		}

		/// <summary>Whether a building is a currency building that neither makes nor cools down.</summary>
		private bool CanProduce(string id, RxBuildings_BuildingRecord record)
		{
			var state = record.productionState;
			return CurrencyBuilding(id) && double.IsNaN(state.lastProductionStartTime)
				&& !(state.lastProductionFinishTime + Number(Stats(id, record.level)["productionCooldownInSeconds"]) * 1000 > DateTimeOffset.UtcNow.ToUnixTimeMilliseconds());
		}

		/// <summary>The items of the building level's productionCost offer (Store's _special aisle).</summary>
		private List<(string Item, uint Quantity)> ProductionCost(Dictionary<string, string> stats)
		{
			return Store.Offers.Where(o => o.Aisle == "_special" && o.Id == stats["productionCost"]).SelectMany(o => o.Items).ToList();
		}

		/// <summary>A currency building's production started, its productionCost offer paid, if it is neither making nor cooling down;
		/// done seconds of it count as passed (an instant production's whole time).</summary>
		private string StartProduction(string id, int done = 0)
		{
			RxBuildings_BuildingRecord record;
			if (!Player.Buildings.TryGetValue(id, out record) || !CanProduce(id, record))
				return "refused: no currency building, or making or cooling down";
			var state = record.productionState;
			var stats = Stats(id, record.level);
			var cost = ProductionCost(stats);
			if (cost.Any(c => Balance(c.Item) < c.Quantity))
				return "refused: can't afford " + string.Join(",", cost.Select(c => c.Item + " " + c.Quantity));
			foreach (var c in cost)
				Player.Balances[Array.IndexOf(s_buildingCurrencies, c.Item)] -= (int)c.Quantity;
			// On the wire a date is whole seconds from now (0: none), as an upgrade's start.
			state.lastProductionStartTime = (DateTimeOffset.UtcNow.ToUnixTimeSeconds() - 1 - done) * 1000.0;
			state.slotIndexCurrentlyProducing = 0;
			Send(new RxBuildings_BuildingUpdatedMessage { buildingUpdated = Building(id) }, "instanceId=" + id + " making " + stats["amountGenerated"] + " " + stats["itemGenerated"]
				+ ", ready in " + (Number(stats["productionTimeInSeconds"]) - done) + " s");
			SendBalances();
			return "paid " + string.Join(",", cost.Select(c => c.Item + " " + c.Quantity));
		}

		/// <summary>A currency building's production, once ready: its amount, and the building's cooldown starts; else nothing.</summary>
		private int CollectProduction(RxBuildings_BuildingRecord record, Dictionary<string, string> stats)
		{
			var state = record.productionState;
			double now = DateTimeOffset.UtcNow.ToUnixTimeMilliseconds();
			if (double.IsNaN(state.lastProductionStartTime) || state.lastProductionStartTime + Number(stats["productionTimeInSeconds"]) * 1000 > now)
				return 0;
			state.lastProductionStartTime = double.NaN;
			state.lastProductionFinishTime = (DateTimeOffset.UtcNow.ToUnixTimeSeconds() - 1) * 1000.0;
			state.slotIndexCurrentlyProducing = -1;
			return (int)Number(stats["amountGenerated"]);
		}

		/// <summary>A collected resource that is no currency (the fishery's fish) goes to the player's token currencies, within the
		/// storage of all buildings as a currency's (none stores it: no limit); the amount added.</summary>
		private int CollectToken(string item, int amount)
		{
			int limit = CollectionLimit(item), held;
			Player.Tokens.TryGetValue(item, out held);
			Player.Tokens[item] = Math.Max(held, (int)Math.Min((long)held + amount, limit));
			SendTokens();
			return Player.Tokens[item] - held;
		}

		/// <summary>The building goes up a level; the time it upgraded does not count as production time.</summary>
		private string FinishUpgrade(string id)
		{
			var record = Player.Buildings[id];
			record.lastCollectionTime += DateTimeOffset.UtcNow.ToUnixTimeMilliseconds() - record.upgradeStartTime;
			record.level++;
			record.upgradeStartTime = double.NaN;
			record.upgradeCompletedFlag = true;
			Send(new RxBuildings_BuildingUpdatedMessage { buildingUpdated = Building(id) }, "instanceId=" + id + " upgraded to level " + record.level);
			return "upgraded to level " + record.level;
		}

		/// <summary>The items of the building level's upgradeCost offer (Store's _special aisle): what the upgrade takes.</summary>
		private List<(string Item, uint Quantity)> UpgradeCost(string id, uint level)
		{
			string offer = Stats(id, level)["upgradeCost"];
			return Store.Offers.Where(o => o.Aisle == "_special" && o.Id == offer).SelectMany(o => o.Items).ToList();
		}

		private int Balance(string resource)
		{
			int currency = Array.IndexOf(s_buildingCurrencies, resource);
			return currency < 0 ? 0 : Player.Balances[currency];
		}

		/// <summary>As RxBuildingManager's limits: the sum of every building's storage of a resource, 0 if none stores it.</summary>
		private int Limit(string resource)
		{
			return Player.Buildings.Sum(b => Math.Max(0, Storage(Stats(b.Key, b.Value.level)["resourceStorage"], resource)));
		}

		/// <summary>As RxBuildingManager's limits, what a collection may fill: the sum of every building's storage of a resource; a
		/// resource no building stores has none (int.MaxValue).</summary>
		private int CollectionLimit(string resource)
		{
			var storages = Player.Buildings.Select(b => Storage(Stats(b.Key, b.Value.level)["resourceStorage"], resource)).Where(s => s >= 0).ToList();
			return storages.Count == 0 ? int.MaxValue : storages.Sum();
		}

		/// <summary>The materials of a cost that the player lacks bought in gems (their resource_costs.csv offers, at least 1 if any lack),
		/// with more gems besides (a time bought), then start; the result, or why it was refused.</summary>
		private string PayMaterials(List<(string Item, uint Quantity)> cost, int more, Func<string> start)
		{
			var deficit = cost.Select(c => (c.Item, Math.Max(0, (int)c.Quantity - Balance(c.Item)))).Where(d => d.Item2 > 0).ToList();
			int price = more + (deficit.Count > 0 ? Math.Max(1, deficit.Aggregate(0, (sum, d) => sum + Price(d.Item, d.Item2, Limit(d.Item)))) : 0);
			if (Player.Balances[RxSimulation_CurrencyUpdateMessage.CURRENCY_PLATINUM] < price)
				return "refused: " + price + " platinum, balance " + Player.Balances[RxSimulation_CurrencyUpdateMessage.CURRENCY_PLATINUM];
			Player.Balances[RxSimulation_CurrencyUpdateMessage.CURRENCY_PLATINUM] -= price;
			foreach (var d in deficit)
				Player.Balances[Array.IndexOf(s_buildingCurrencies, d.Item)] += d.Item2;
			return "paid " + price + " platinum" + (deficit.Count > 0 ? " for " + string.Join(",", deficit.Select(d => d.Item + " " + d.Item2)) : "") + "; " + start();
		}

		/// <summary>A production slot's finish offer: the time left paid in gems (timeSecond over the slot's whole time), the slot's
		/// start moved back so that it is ready now (setStart), the building and balances sent; the result, or why it was refused.</summary>
		private string PaySlotSpeedUp(string instanceId, double left, int seconds, int slot, Action<double> setStart)
		{
			int price = Price("timeSecond", (int)left, seconds);
			if (Player.Balances[RxSimulation_CurrencyUpdateMessage.CURRENCY_PLATINUM] < price)
				return "refused: " + price + " platinum, balance " + Player.Balances[RxSimulation_CurrencyUpdateMessage.CURRENCY_PLATINUM];
			Player.Balances[RxSimulation_CurrencyUpdateMessage.CURRENCY_PLATINUM] -= price;
			// On the wire a date is whole seconds from now: the time ends at the whole second before the last.
			setStart((DateTimeOffset.UtcNow.ToUnixTimeSeconds() - 1 - seconds) * 1000.0);
			Send(new RxBuildings_BuildingUpdatedMessage { buildingUpdated = Building(instanceId) }, "instanceId=" + instanceId + " made slot " + slot);
			SendBalances();
			return "paid " + price + " platinum for " + (int)left + " s";
		}

		/// <summary>The gems an amount of a resource costs: resource_costs.csv's row for the resource whose resourceMaxAmount first
		/// holds limit (else its largest) names the _special offer whose price is shared out over its quantity.</summary>
		private int Price(string resource, int amount, int limit)
		{
			var rows = Tables.Rows("resource_costs.csv").Where(r => r["resourceName"] == resource).OrderBy(r => Number(r["resourceMaxAmount"])).ToList();
			var row = rows.FirstOrDefault(r => limit <= Number(r["resourceMaxAmount"])) ?? rows.LastOrDefault();
			Store.Offer offer = row == null ? null : Store.Offers.FirstOrDefault(o => o.Aisle == "_special" && o.Id == row["resourceCostOffer"]);
			return offer == null ? 0 : (int)((double)amount * offer.Price / offer.Items[0].Quantity);
		}

		/// <summary>The gems the rest of an upgrade's time (or, not started, all of it) costs, as timeSecond.</summary>
		private int TimePrice(RxBuildings_BuildingRecord record, string id, bool started)
		{
			double seconds = Number(Stats(id, record.level)["upgradeTimeInSeconds"]);
			double left = started ? Math.Max(0, record.upgradeStartTime + seconds * 1000 - DateTimeOffset.UtcNow.ToUnixTimeMilliseconds()) / 1000 : seconds;
			return Price("timeSecond", (int)left, (int)seconds);
		}

		/// <summary>Building actor ids follow the pet hub entrance's.</summary>
		private const int FirstBuildingActorId = 91;
		/// <summary>The spawner.csv rows of the player's map that stand for the player's buildings, by actor id from FirstBuildingActorId.</summary>
		private List<Dictionary<string, string>> m_buildingSpawners = new List<Dictionary<string, string>>();

		/// <summary>The player's buildings that the map's spawner.csv places (a row named by the instance id) stand there as building actors, where layout.xml puts them.</summary>
		private void CreateBuildingActors()
		{
			m_buildingSpawners = Player.Map == null || Player.Map == "none" ? new List<Dictionary<string, string>>()
				: Tables.Rows("maps/" + Player.Map + "/spawner.csv").Where(row => Player.Buildings.ContainsKey(row["name"])).ToList();
			if (m_buildingSpawners.Count == 0)
				return;
			for (int i = 0; i < m_buildingSpawners.Count; i++)
				SendSpawnerActor(FirstBuildingActorId + i, (uint)RxSimulation_ActorType.building, m_buildingSpawners[i]["name"], 1, (uint)RxSimulation_ActorTeam.neutral,
					"building=" + m_buildingSpawners[i]["name"]);
		}

		private RxBuildings_Building Building(string id)
		{
			return new RxBuildings_Building { instanceId = id, buildingRecord = Player.Buildings[id] };
		}

		/// <summary>The battlepetbuildingstats.csv row of a building at a level ("type_level"), null past its last level.</summary>
		private static Dictionary<string, string> Stats(string id, uint level)
		{
			string type = Tables.Rows("battlepetbuildings.csv").First(row => row["instanceId"] == id)["buildingType"];
			return Tables.Rows("battlepetbuildingstats.csv").FirstOrDefault(row => row["id"] == type + "_" + level);
		}

		private static double Number(string value)
		{
			double number;
			return double.TryParse(value, System.Globalization.NumberStyles.Float, System.Globalization.CultureInfo.InvariantCulture, out number) ? number : 0;
		}

		/// <summary>How much of a resource a resourceStorage value ("quantity name,quantity name", as RxStore.GetStringQuantityPairsFromString reads it) stores, -1 if it names none.</summary>
		private static int Storage(string resourceStorage, string resource)
		{
			var pairs = (resourceStorage ?? "").Split(',').Select(pair => pair.Split(' ')).Where(pair => pair[pair.Length - 1] == resource).ToList();
			return pairs.Count == 0 ? -1 : pairs.Sum(pair => pair.Length > 1 ? (int)Number(pair[0]) : 1);
		}
	}
}
