// Stands in for the game server's scroll library (game.messages.buildings): a building whose record says so
// (scrollLibraryState.isScrollLibrary: battlepetbuildings.csv's buildingType scrollLibrary). A slot's production
// (RxBuildings_RequestScrollProductionMessage: a slot the library's level unlocks, while it neither makes nor upgrades) makes
// scroll_library.csv's row of the slot (a row a slot): amountGenerated battlepet_skill_upgrade_resource, ready
// productionTimeInSeconds later; the finish offer (_SpeedUpMessage) pays in gems the rest of the time (timeSecond over the slot's
// whole time, as RxScrollLibraryBuilding's offer); a collection (Buildings.cs) then adds the scrolls to the player's token
// currencies within the storage limits and frees the library.
using System;
using System.Linq;
using game.messages.buildings;

namespace Server.Game
{
	internal sealed partial class GameSession
	{
		/// <summary>As RxScrollLibraryBuilding's s_scrollLibraryItemGenerated.</summary>
		private const string ScrollItem = "battlepet_skill_upgrade_resource";

		[System.Runtime.CompilerServices.ModuleInitializer]
		internal static void RegisterScrollLibrary()
		{
			On<RxBuildings_RequestScrollProductionMessage>((session, request) =>
			{
				string result = session.StartScrolls(request.instanceId, request.slotToProduce);
				session.Send(new RxBuildings_RequestScrollProductionResponseMessage { instanceId = request.instanceId }, "instanceId=" + request.instanceId + " " + result);
				return "instanceId=" + request.instanceId + " slot=" + request.slotToProduce;
			});

			On<RxBuildings_RequestScrollProductionSpeedUpMessage>((session, request) =>
			{
				RxBuildings_BuildingRecord record;
				string result = "refused: not making";
				double left = session.Player.Buildings.TryGetValue(request.instanceId, out record) ? ScrollTimeLeft(record.scrollLibraryState) : 0;
				if (left > 0)
				{
					var state = record.scrollLibraryState;
					result = session.PaySlotSpeedUp(request.instanceId, left, ScrollSeconds(state.slotIndexCurrentlyProducing), state.slotIndexCurrentlyProducing, start => state.lastProductionStartTime = start);
				}
				session.Send(new RxBuildings_RequestScrollProductionSpeedUpResponse { instanceId = request.instanceId }, "instanceId=" + request.instanceId + " " + result);
				return "instanceId=" + request.instanceId;
			});
		}

		/// <summary>A scroll library slot's production time in seconds (scroll_library.csv, a row a slot).</summary>
		private static int ScrollSeconds(int slot)
		{
			return (int)Number(Tables.Rows("scroll_library.csv")[slot]["productionTimeInSeconds"]);
		}

		/// <summary>The seconds left of a scroll library's production, 0 if it makes nothing or is ready.</summary>
		private static double ScrollTimeLeft(RxBuildings_ScrollLibraryState state)
		{
			return double.IsNaN(state.lastProductionStartTime) ? 0
				: Math.Max(0, (state.lastProductionStartTime + ScrollSeconds(state.slotIndexCurrentlyProducing) * 1000.0 - DateTimeOffset.UtcNow.ToUnixTimeMilliseconds()) / 1000);
		}

		/// <summary>A scroll library slot's production started, if the library's level unlocks the slot and it neither makes nor upgrades.</summary>
		private string StartScrolls(string id, int slot)
		{
			RxBuildings_BuildingRecord record;
			if (!Player.Buildings.TryGetValue(id, out record) || !record.scrollLibraryState.isScrollLibrary || slot < 0 || slot >= record.level
				|| slot >= Tables.Rows("scroll_library.csv").Count || !double.IsNaN(record.scrollLibraryState.lastProductionStartTime) || !double.IsNaN(record.upgradeStartTime))
				return "refused: no scroll library slot free to start";
			var state = record.scrollLibraryState;
			state.slotIndexCurrentlyProducing = slot;
			// On the wire a date is whole seconds from now (0: none), as an upgrade's start.
			state.lastProductionStartTime = (DateTimeOffset.UtcNow.ToUnixTimeSeconds() - 1) * 1000.0;
			Send(new RxBuildings_BuildingUpdatedMessage { buildingUpdated = Building(id) }, "instanceId=" + id + " making "
				+ Tables.Rows("scroll_library.csv")[slot]["amountGenerated"] + " " + ScrollItem + ", ready in " + ScrollSeconds(slot) + " s");
			return "slot " + slot + " started";
		}

		/// <summary>A scroll library's ready production (its slot's amountGenerated scrolls), and the library is free; else null.</summary>
		private (string Item, int Amount)? CollectScrolls(RxBuildings_BuildingRecord record)
		{
			var state = record.scrollLibraryState;
			if (double.IsNaN(state.lastProductionStartTime) || ScrollTimeLeft(state) > 0)
				return null;
			var made = (ScrollItem, (int)Number(Tables.Rows("scroll_library.csv")[state.slotIndexCurrentlyProducing]["amountGenerated"]));
			state.lastProductionStartTime = double.NaN;
			state.slotIndexCurrentlyProducing = -1;
			return made;
		}
	}
}
