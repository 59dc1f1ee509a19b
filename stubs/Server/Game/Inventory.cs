// Stands in for the game server's inventory (game.messages.inventory): the hero's starting gear in the bag, and the
// moves of items between the bag and the equipment inventory. On entering a map the player gets a sword and a plate
// armour in the bag the first time (then the vault and the equipment inventories as the player left them); an
// RxInventory_SwapInventoryItemsByIndexMessage (the client's equip, unequip and bag moves) swaps the two slots in the
// player's state and is answered with the RxInventory_InventoryUpdateMessage of each inventory it touched. An
// RxInventory_ItemRequest sells the item (its sell price, from item.csv, goes to the balance), trashes it (taken for nothing) or uses one of it.
// A lockbox (an item.csv row with a lockboxId) carries its contents (Lockboxes) in its description; an
// RxInventory_OpenLockboxRequest takes the lockbox (or, to open one again, the price of the _special_lockbox offer of its
// open-again item) and gives one of its items, answered with RxInventory_OpenLockboxResponse. The server's loot tables
// (LootTables, named by chests.csv) answer RxInventory_LootTableRequest, and an RxInventory_ItemPreviewRequest is answered
// with the item's description. An RxInventory_OpenChestRequest (a chest of the bag, chest_..., from the unlock chest dialog)
// takes the chest and the price of its special_chest_... offer and gives that offer's items. The debug panel's Get Loadout
// (RxInventory_DebugSetLoadout, a debugloadouts.csv name) sets the hero's level and equipment to the server's loadout of that name (Loadouts).
using System.Collections.Generic;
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
		/// <summary>The lockboxes opened, by the net id they had: an open again names that id.</summary>
		public readonly Dictionary<uint, string> OpenedLockboxes = new Dictionary<uint, string>();
	}

	/// <summary>The server's lockbox contents, by item.csv's lockboxId: the lockbox dialog's look (RxLockboxButton type), the
	/// featured and common items (an open gives one of them) and the item whose _special_lockbox offer prices an open again.</summary>
	public static class Lockboxes
	{
		public static readonly (string Id, int Type, string[] Featured, string[] Common, string OpenAgainCost)[] Rows =
		{
			("sun", 1, new[] { "sword_good" }, new[] { "potion", "ore" }, "lockbox_key"),
			("moon", 1, new[] { "sword_good" }, new string[0], "lockbox_key"),
		};

		/// <summary>The server's loot tables (chests.csv names them for a chest): item, featured (1) or not, chance.</summary>
		public static readonly Dictionary<string, (string Item, uint Featured, double Chance)[]> LootTables = new Dictionary<string, (string, uint, double)[]>
		{
			{ "chest_gold_loot", new[] { ("sword_good", 1u, 0.2), ("potion", 0u, 0.5), ("ore", 0u, 0.3) } },
		};

		/// <summary>The contents of the lockbox item (none for another item).</summary>
		public static (string Id, int Type, string[] Featured, string[] Common, string OpenAgainCost) Of(string item)
		{
			string lockboxId = Tables.Rows("item.csv").FirstOrDefault(r => r["name"] == item)?["lockboxId"];
			return Rows.FirstOrDefault(row => row.Id == lockboxId);
		}

		/// <summary>Puts the lockbox's contents in its description.</summary>
		public static void Describe(RxInventory_ItemDescription description)
		{
			var lockbox = Of(description.summaryInfo.fullName);
			if (lockbox.Id == null)
				return;
			RxInventory_LockboxInfo info = description.staticInfo.lockboxInfo;
			info.type = lockbox.Type;
			info.openAgainCost = lockbox.OpenAgainCost;
			foreach (string item in lockbox.Featured)
				info.featuredItems.push(item);
			foreach (string item in lockbox.Common)
				info.commonItems.push(item);
		}
	}

	/// <summary>The server's template loadouts, by the name debugloadouts.csv lists: the hero's level and the items of its
	/// equipment by slot (knightEquipment: 1 the main hand, 2 the body).</summary>
	public static class Loadouts
	{
		public static readonly (string Name, int Level, (int Slot, string Item)[] Equipment)[] Rows =
		{
			("knight_level5", 5, new[] { (1, "sword"), (2, "plate_armor_2") }),
		};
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
				else if (request.action == RxInventory_ItemAction.ACTION_SELL || request.action == RxInventory_ItemAction.ACTION_TRASH)
				{
					uint quantity = System.Math.Min(request.quantity, description.dynamicInfo.quantity);
					for (uint i = 0; i < quantity; i++)
						session.Take(request.id);
					if (request.action == RxInventory_ItemAction.ACTION_TRASH)
						return "action=ACTION_TRASH id=" + request.id + " quantity=" + quantity;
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

			On<RxInventory_OpenLockboxRequest>((session, request) =>
			{
				string item;
				if (request.reopen == 0u)
					item = session.Player.Items.TryGetValue(request.id, out RxInventory_ItemDescription lockboxItem) ? lockboxItem.summaryInfo.fullName : null;
				else
					session.Player.OpenedLockboxes.TryGetValue(request.id, out item);
				var lockbox = item == null ? default : Lockboxes.Of(item);
				Store.Offer again = lockbox.Id == null ? null : Store.PriceOf("_special_lockbox", lockbox.OpenAgainCost);
				var response = new RxInventory_OpenLockboxResponse { reopen = request.reopen };
				bool freesSlot = request.reopen == 0u && item != null && session.Player.Items[request.id].dynamicInfo.quantity == 1u;
				if (lockbox.Id == null || request.reopen != 0u && again == null)
					response.result = RxInventory_OpenLockboxResponse.RESULT_GENERAL_ERROR;
				else if (request.reopen != 0u && session.Player.Balances[again.Currency] < again.Price)
					response.result = RxInventory_OpenLockboxResponse.RESULT_INSUFFICIENT_FUNDS;
				else if (!freesSlot && !session.Player.Bag.Contains(0u))
					response.result = RxInventory_OpenLockboxResponse.RESULT_INVENTORY_FULL;
				else
				{
					if (request.reopen == 0u)
						session.Take(request.id);
					else
					{
						session.Player.Balances[again.Currency] -= (int)again.Price;
						session.SendBalances();
					}
					session.Player.OpenedLockboxes[request.id] = item;
					string[] contents = lockbox.Featured.Concat(lockbox.Common).ToArray();
					int slot = System.Array.IndexOf(session.Player.Bag, 0u);
					session.Give(contents[System.Random.Shared.Next(contents.Length)], 1);
					response.desc = session.Player.Items[session.Player.Bag[slot]];
				}
				session.Send(response, "item=" + item + " reward=" + response.desc.summaryInfo.fullName + " result=" + response.result);
				return "id=" + request.id + " reopen=" + request.reopen + " type=" + request.type;
			});

			On<RxInventory_OpenChestRequest>((session, request) =>
			{
				string item = session.Player.Items.TryGetValue(request.id, out RxInventory_ItemDescription chest) ? chest.summaryInfo.fullName : null;
				// The unlock chest dialog prices a chest of the bag (chest_...) by the _special offer of its special_chest_... item;
				// it holds the items of the shop's offer of that chest.
				Store.Offer offer = item == null ? null : Store.Offers.FirstOrDefault(o => o.Original == "special_" + item);
				Store.Offer price = Store.PriceOf("_special", "special_" + item);
				var response = new RxInventory_OpenChestResponse();
				int free = session.Player.Bag.Count(id => id == 0u) + (chest != null && chest.dynamicInfo.quantity == 1u ? 1 : 0);
				if (offer == null || price == null)
					response.result = RxInventory_OpenChestResponse.RESULT_GENERAL_ERROR;
				else if (session.Player.Balances[price.Currency] < price.Price)
					response.result = RxInventory_OpenChestResponse.RESULT_INSUFFICIENT_FUNDS;
				else if (free < offer.Items.Length)
					response.result = RxInventory_OpenChestResponse.RESULT_INVENTORY_FULL;
				else
				{
					session.Take(request.id);
					session.Player.Balances[price.Currency] -= (int)price.Price;
					foreach (var (content, quantity) in offer.Items)
					{
						int slot = System.Array.IndexOf(session.Player.Bag, 0u);
						session.Give(content, quantity);
						response.descs.push(session.Player.Items[session.Player.Bag[slot]]);
					}
					session.SendBalances();
				}
				session.Send(response, "item=" + item + " items=" + string.Join(",", response.descs.Select(d => d.summaryInfo.fullName)) + " result=" + response.result);
				return "id=" + request.id;
			});

			// A loadout replaces the hero's level and equipment (the items it wore are dropped).
			On<RxInventory_DebugSetLoadout>((session, request) =>
			{
				var loadout = Loadouts.Rows.FirstOrDefault(row => row.Name == request.templateLoadoutName);
				if (loadout.Name == null)
					return "templateLoadoutName=" + request.templateLoadoutName + " (no such loadout)";
				int slot = System.Array.IndexOf(session.Player.Bag, 0u);
				if (slot < 0)
					return "templateLoadoutName=" + request.templateLoadoutName + " refused: the bag is full";
				System.Array.Clear(session.Player.Equipment);
				foreach (var (equipSlot, item) in loadout.Equipment)
				{
					session.Give(item, 1);
					session.Player.Equipment[equipSlot] = session.Player.Bag[slot];
					session.Player.Bag[slot] = 0;
				}
				session.SendInventory(RxInventory_Type.general);
				session.SendInventory(RxInventory_Type.knightEquipment);
				session.Player.HeroLevel = loadout.Level;
				session.SendClassStatus();
				session.SendHeroXp();
				return "templateLoadoutName=" + request.templateLoadoutName + " level=" + loadout.Level;
			});

			On<RxInventory_LootTableRequest>((session, request) =>
			{
				var response = new RxInventory_LootTableResponse { tableName = request.tableName };
				if (request.tableName != null && Lockboxes.LootTables.TryGetValue(request.tableName, out var rows))
					foreach (var row in rows)
						response.rows.push(new RxInventory_LootTableRow { itemName = row.Item, isFeatured = row.Featured, chance = row.Chance });
				session.Send(response, "tableName=" + request.tableName + " rows=" + response.rows.length);
				return "tableName=" + request.tableName;
			});

			On<RxInventory_ItemPreviewRequest>((session, request) =>
			{
				session.Send(new RxInventory_ItemPreviewResponse { requestedName = request.itemName, desc = Description(request.itemName, 1) }, "item=" + request.itemName);
				return "itemName=" + request.itemName;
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

		/// <summary>The heroes of the players the stand-in plays that this connection was sent (the client keeps each on its map).</summary>
		private readonly HashSet<string> m_playedHeroes = new HashSet<string>();
		/// <summary>The first actor id of those heroes (one a zone player index), and where they stand in the town (its Friend spawner: the hero's with a placeholder model and a bound, which a tap needs).</summary>
		private const int FirstPlayedHeroId = 70;
		private const double PlayedHeroX = -250, PlayedHeroY = -500;

		/// <summary>Puts the hero of a player the stand-in plays in the town, once a connection: a remote hero, whose tap in the
		/// town opens the hero inspector (RxHud). Only in the town: in an arena the opponent (Arena.cs) has player index 1.</summary>
		private void SendPlayedHero(string key, int index)
		{
			lock (m_playedHeroes)
				if (Player.Map != Town || !m_playedHeroes.Add(key))
					return;
			Send(new RxSimulation_CreateActorMessage
			{
				actorId = FirstPlayedHeroId + index, actorType = GameMessages.ActorTypeHero, playerGukey = key, playerIndex = index,
				entitySpawner = "Friend", entityId = string.Empty, entityItem = string.Empty, abilityName = string.Empty, className = string.Empty,
				targetId = -1, ownerId = -1, level = 1, health = HeroHealthMax, healthMax = HeroHealthMax, entityX = PlayedHeroX, entityY = PlayedHeroY,
				spawnNode = -1, entityAngle = 0, entitySpeed = 0, lifetimeRemaining = 0, maxLifetime = 0, clickable = 1,
			}, "actorId=" + (FirstPlayedHeroId + index) + " hero of the played player " + key + " playerIndex=" + index);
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
