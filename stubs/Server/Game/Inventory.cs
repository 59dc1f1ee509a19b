// Stands in for the game server's inventory (game.messages.inventory): the hero's starting gear in the bag, and the
// moves of items between the bag and the equipment inventory. On entering a map the player gets a sword and a plate
// armour in the bag the first time (then the vault and the equipment inventories as the player left them); an
// RxInventory_SwapInventoryItemsByIndexMessage (the client's equip, unequip and bag moves) swaps the two slots in the
// player's state and is answered with the RxInventory_InventoryUpdateMessage of each inventory it touched. An
// RxInventory_ItemRequest sells the item (its sell price, from item.csv, goes to the balance) or uses one of it.
using System.Linq;
using game.messages.inventory;
using game.messages.inventoryPresentation;
using game.messages.simulation;

namespace Server.Game
{
	public sealed partial class Player
	{
		/// <summary>The hero's equipment inventory (knightEquipment): the net id of the item in each slot, 0 for an empty one.</summary>
		public readonly uint[] Equipment = new uint[GameMessages.EquipmentSlots];
		/// <summary>The vault and the equipment of the hero's other classes: empty slots, sent so the client holds each of its inventories.</summary>
		public readonly uint[] Vault = new uint[Store.BagSlots], ArcherEquipment = new uint[GameMessages.EquipmentSlots], WizardEquipment = new uint[GameMessages.EquipmentSlots];
		/// <summary>Whether the starting gear was given.</summary>
		public bool Outfitted;
	}

	internal sealed partial class GameSession
	{
		[System.Runtime.CompilerServices.ModuleInitializer]
		internal static void RegisterInventory()
		{
			HeroEntered += session =>
			{
				if (!session.Player.Outfitted)
				{
					session.Player.Outfitted = true;
					session.Give("sword", 1);
					session.Give("plate_armor", 1);
				}
				foreach (uint type in new uint[] { RxInventory_Type.vault, RxInventory_Type.knightEquipment, RxInventory_Type.archerEquipment, RxInventory_Type.wizardEquipment })
					session.SendInventory(type);
			};

			// The client asks for the description of each item it holds but does not know (on a new connection, the net ids
			// it was sent are forgotten): answered with the item's description.
			On<RxInventory_ItemRequest>((session, request) =>
			{
				if (!session.Player.Items.TryGetValue(request.id, out RxInventory_ItemDescription description))
					return "refused: no item " + request.id;
				string action = RxInventory_ItemAction.toString((int)request.action);
				if (request.action == RxInventory_ItemAction.ACTION_UPDATE)
					session.Send(new RxInventory_ItemDescriptionUpdateMessage { desc = description }, "gukey=" + request.id + " item=" + description.summaryInfo.fullName);
				else if (request.action == RxInventory_ItemAction.ACTION_SELL)
				{
					uint quantity = System.Math.Min(request.quantity, description.dynamicInfo.quantity);
					for (uint i = 0; i < quantity; i++)
						session.Take(request.id);
					session.Player.Balances[description.sellCurrency == 1 ? RxSimulation_CurrencyUpdateMessage.CURRENCY_PLATINUM : RxSimulation_CurrencyUpdateMessage.CURRENCY_GOLD] += description.sell * (int)quantity;
					session.SendBalances();
				}
				else if (request.action == RxInventory_ItemAction.ACTION_USE)
				{
					session.Take(request.id);
					session.Send(new RxInventory_UseInventoryItemResponse { playerIndex = PlayerIndex, itemId = request.id, response = RxInventory_UseInventoryItemResponse.RESPONSE_SUCCESS },
						"itemId=" + request.id + " item=" + description.summaryInfo.fullName + " response=success");
				}
				return "action=" + action + " id=" + request.id;
			});

			On<RxInventory_SwapInventoryItemsByIndexMessage>((session, request) =>
			{
				uint[] source = session.Inventory(request.sourceInventoryType), destination = session.Inventory(request.destinationInventoryType);
				if (source == null || destination == null || request.sourceIndex >= source.Length || request.destinationIndex >= destination.Length)
					return "refused: no such slot";
				uint moved = source[request.sourceIndex];
				source[request.sourceIndex] = destination[request.destinationIndex];
				destination[request.destinationIndex] = moved;
				session.SendInventory(request.sourceInventoryType);
				if (request.destinationInventoryType != request.sourceInventoryType)
					session.SendInventory(request.destinationInventoryType);
				return "source=" + RxInventory_Type.toString((int)request.sourceInventoryType) + "," + request.sourceIndex
					+ " destination=" + RxInventory_Type.toString((int)request.destinationInventoryType) + "," + request.destinationIndex + " item=" + moved;
			});
		}

		/// <summary>The slots of the player's inventory of a type.</summary>
		private uint[] Inventory(uint type)
		{
			return type == RxInventory_Type.general ? Player.Bag : type == RxInventory_Type.vault ? Player.Vault : type == RxInventory_Type.knightEquipment ? Player.Equipment
				: type == RxInventory_Type.archerEquipment ? Player.ArcherEquipment : type == RxInventory_Type.wizardEquipment ? Player.WizardEquipment : null;
		}

		private void SendInventory(uint type)
		{
			var message = new RxInventory_InventoryUpdateMessage { playerIndex = PlayerIndex, inventoryType = type };
			foreach (uint id in Inventory(type))
				message.inventory.push(id);
			Send(message, "playerIndex=" + PlayerIndex + " inventoryType=" + RxInventory_Type.toString((int)type) + " inventory="
				+ string.Join(",", Inventory(type).Where(id => id != 0)) + " (" + Inventory(type).Length + " slots)");
		}
	}
}
