// Stands in for the game server's town buildings (game.messages.buildings): the player's buildings are those of the
// client's battlepetbuildings.csv, each at level 1 and producing from its first sight. On entering a map the hero's
// buildings are sent (RxBuildings_BuildingStateMessage). Collecting from a building (RxBuildings_CollectFromBuildingMessage)
// adds what it produced since its last collection (battlepetbuildingstats.csv: rateInSeconds a second, at most its
// capacity, and no more than the storage of all buildings holds of that resource) to the player's balance (Store's
// Balances), restarts its production and sends the building and the balances. The buildings the map's spawner.csv names
// stand there as building actors (its layout.xml places them); the hero's interaction with one plays its row's
// onInteractionSequence on the hero (interactResourceBuilding: the building's panels in the pet hub).
using System;
using System.Collections.Generic;
using System.Linq;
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
					double now = DateTimeOffset.UtcNow.ToUnixTimeMilliseconds();
					int amount = (int)Math.Min(Math.Round((now - record.lastCollectionTime) / 1000 * Number(stats["rateInSeconds"])), Number(stats["capacity"]));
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

		/// <summary>The battlepetbuildingstats.csv row of a building at a level ("type_level").</summary>
		private static Dictionary<string, string> Stats(string id, uint level)
		{
			string type = Tables.Rows("battlepetbuildings.csv").First(row => row["instanceId"] == id)["buildingType"];
			return Tables.Rows("battlepetbuildingstats.csv").First(row => row["id"] == type + "_" + level);
		}

		private static double Number(string value)
		{
			double number;
			return double.TryParse(value, System.Globalization.NumberStyles.Float, System.Globalization.CultureInfo.InvariantCulture, out number) ? number : 0;
		}

		/// <summary>How much of a resource a resourceStorage value ("name quantity,name quantity") stores, -1 if it names none.</summary>
		private static int Storage(string resourceStorage, string resource)
		{
			var pairs = (resourceStorage ?? "").Split(',').Select(pair => pair.Split(' ')).Where(pair => pair[0] == resource).ToList();
			return pairs.Count == 0 ? -1 : pairs.Sum(pair => pair.Length > 1 ? (int)Number(pair[1]) : 1);
		}
	}
}
