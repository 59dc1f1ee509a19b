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
// time is bought (RxBuildings_RequestBuildingUpgradeSpeedUpMessage). Buying the missing materials (RxBuildings_PurchaseUpgradeMaterialsRequest)
// pays in gems what resource_costs.csv's offer asks for the deficit (and with speedUp for the whole upgrade time), then starts the
// upgrade; a player short of gems is refused and nothing changes. A building produces nothing while it upgrades.
// A currency building (buildingType currency..., not currencyStorage...) makes its amountGenerated of itemGenerated when asked
// (RxBuildings_RequestProductionMessage: the price of its productionCost offer paid), ready productionTimeInSeconds later; a
// collection then takes it and its cooldown (productionCooldownInSeconds) runs; one the player can't pay, or asked while the
// building makes or cools down, is refused and nothing changes. Instant production (RxBuildings_RequestProductionInstantMessage)
// pays in gems the whole production time and the materials the player lacks, and the production is ready at once.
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
			row => new RxBuildings_BuildingRecord { level = 1, lastCollectionTime = DateTimeOffset.UtcNow.ToUnixTimeMilliseconds() });
	}

	internal sealed partial class GameSession
	{
		/// <summary>The currencies buildings produce, by RxSimulation_CurrencyUpdateMessage's CURRENCY_* index.</summary>
		private static readonly string[] s_buildingCurrencies = { "gold", "platinum", "arena", "metaEvent", "pvpRating", "petraidMedals", "dragonResource",
			"buildingResourceA", "buildingResourceB", "buildingResourceC", "battlepet_currencyA", "battlepet_currencyB", "battlepet_currencyC" };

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
					int currency = Array.IndexOf(s_buildingCurrencies, stats["itemGenerated"]);
					// A building upgrading produced until its upgrade started.
					double now = double.IsNaN(record.upgradeStartTime) ? DateTimeOffset.UtcNow.ToUnixTimeMilliseconds() : record.upgradeStartTime;
					int amount = CurrencyBuilding(id) ? session.CollectProduction(record, stats)
						: (int)Math.Min(Math.Round((now - record.lastCollectionTime) / 1000 * Number(stats["rateInSeconds"])), Number(stats["capacity"]));
					if (currency >= 0)
					{
						// As RxBuildingManager's limits: the sum of every building's storage; a resource no building stores has none.
						var storages = session.Player.Buildings.Select(b => Stats(b.Key, b.Value.level)["resourceStorage"]).Where(s => Storage(s, stats["itemGenerated"]) >= 0).ToList();
						int limit = storages.Count == 0 ? int.MaxValue : storages.Sum(s => Storage(s, stats["itemGenerated"]));
						int balance = session.Player.Balances[currency];
						session.Player.Balances[currency] = Math.Max(balance, Math.Min(balance + amount, limit));
						amount = session.Player.Balances[currency] - balance;
					}
					record.lastCollectionTime = now;
					session.Send(new RxBuildings_BuildingUpdatedMessage { buildingUpdated = session.Building(id) },
						"instanceId=" + id + " collected=" + stats["itemGenerated"] + " " + amount + (currency >= 0 ? " balance=" + session.Player.Balances[currency] : ""));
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
					var deficit = session.ProductionCost(stats).Select(c => (c.Item, Math.Max(0, (int)c.Quantity - session.Balance(c.Item)))).Where(d => d.Item2 > 0).ToList();
					int price = session.Price(stats["itemGenerated"] + "_timeSecond", seconds, seconds) + deficit.Aggregate(0, (sum, d) => sum + session.Price(d.Item1, d.Item2, session.Limit(d.Item1)));
					result = "refused: " + price + " platinum, balance " + session.Player.Balances[RxSimulation_CurrencyUpdateMessage.CURRENCY_PLATINUM];
					if (session.Player.Balances[RxSimulation_CurrencyUpdateMessage.CURRENCY_PLATINUM] >= price)
					{
						session.Player.Balances[RxSimulation_CurrencyUpdateMessage.CURRENCY_PLATINUM] -= price;
						foreach (var d in deficit)
							session.Player.Balances[Array.IndexOf(s_buildingCurrencies, d.Item1)] += d.Item2;
						result = "paid " + price + " platinum; " + session.StartProduction(request.instanceId, seconds);
					}
				}
				session.Send(new RxBuildings_RequestProductionInstantResponse { instanceId = request.instanceId }, "instanceId=" + request.instanceId + " " + result);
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
				{
					var deficit = session.UpgradeCost(request.instanceId, record.level).Select(c => (c.Item, Math.Max(0, (int)c.Quantity - session.Balance(c.Item)))).Where(d => d.Item2 > 0).ToList();
					int price = deficit.Aggregate(0, (sum, d) => sum + session.Price(d.Item, d.Item2, session.Limit(d.Item)));
					price = deficit.Count > 0 ? Math.Max(1, price) : 0;
					if (request.speedUp)
						price += session.TimePrice(record, request.instanceId, false);
					result = "refused: " + price + " platinum, balance " + session.Player.Balances[RxSimulation_CurrencyUpdateMessage.CURRENCY_PLATINUM];
					if (session.Player.Balances[RxSimulation_CurrencyUpdateMessage.CURRENCY_PLATINUM] >= price)
					{
						session.Player.Balances[RxSimulation_CurrencyUpdateMessage.CURRENCY_PLATINUM] -= price;
						foreach (var d in deficit)
							session.Player.Balances[Array.IndexOf(s_buildingCurrencies, d.Item1)] += d.Item2;
						result = "paid " + price + " platinum" + (deficit.Count > 0 ? " for " + string.Join(",", deficit.Select(d => d.Item1 + " " + d.Item2)) : "") + "; " + session.StartUpgrade(request.instanceId);
						if (request.speedUp)
							result += "; " + session.FinishUpgrade(request.instanceId);
					}
				}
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

			On<RxBuildings_ClearUpgradeCompletedFlagMessage>((session, request) =>
			{
				RxBuildings_BuildingRecord record;
				if (session.Player.Buildings.TryGetValue(request.instanceId, out record))
					record.upgradeCompletedFlag = false;
				return "instanceId=" + request.instanceId;
			});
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
			double start = record.upgradeStartTime = (DateTimeOffset.UtcNow.ToUnixTimeSeconds() - 1) * 1000.0;
			double seconds = Number(Stats(id, record.level)["upgradeTimeInSeconds"]);
			Task.Delay(TimeSpan.FromMilliseconds(start + seconds * 1000 - DateTimeOffset.UtcNow.ToUnixTimeMilliseconds())).ContinueWith(_ =>
			{
				lock (m_stream)
					if (record.upgradeStartTime == start)
						FinishUpgrade(id);
			});
			Send(new RxBuildings_BuildingUpdatedMessage { buildingUpdated = Building(id) }, "instanceId=" + id + " upgrading to level " + (record.level + 1) + " for " + seconds + " s");
			SendBalances();
			return "paid " + string.Join(",", cost.Select(c => c.Item + " " + c.Quantity));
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
