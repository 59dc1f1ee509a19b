// Stands in for the game server's inventory (game.messages.inventory): the hero's starting gear in the bag, and the
// moves of items between the bag and the equipment inventory. On entering a map the player gets a sword and a plate
// armour in the bag the first time (then the equipment inventory as the player left it); an
// RxInventory_SwapInventoryItemsByIndexMessage (the client's equip, unequip and bag moves) swaps the two slots in the
// player's state and is answered with the RxInventory_InventoryUpdateMessage of each inventory it touched.
using System.Linq;
using game.messages.inventory;
using game.messages.inventoryPresentation;

namespace Server.Game
{
	public sealed partial class Player
	{
		/// <summary>The hero's equipment inventory (knightEquipment): the net id of the item in each slot, 0 for an empty one.</summary>
		public readonly uint[] Equipment = new uint[GameMessages.EquipmentSlots];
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
				session.SendInventory(RxInventory_Type.knightEquipment);
			};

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

		/// <summary>The slots of the player's inventory of a type: the bag or the equipment; none for another.</summary>
		private uint[] Inventory(uint type)
		{
			return type == RxInventory_Type.general ? Player.Bag : type == RxInventory_Type.knightEquipment ? Player.Equipment : null;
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
