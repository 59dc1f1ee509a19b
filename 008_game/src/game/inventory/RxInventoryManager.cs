/*
 * Keeps the client's copy of the local player's inventories and crafting escrow slots, plus the
 * equipment of other players, and turns player actions on them into transaction-server requests.
 * Inventories live in static vectors and are created on first lookup. Inventory, item-description,
 * escrow-status, lockbox and identify-all messages arrive through the listeners that
 * AddTransactionServerListeners registers, and they update that state before heroes, UI and entity
 * broadcasts are told. Swaps, sorts, item operations and escrow collect and speed-up requests are
 * checked against local state before they are sent, and a swap also changes the local slots at
 * once. Item-set lookups need InitializeItemSetTable to have run first, and periodic calls to
 * CheckEscrowSlotDelivery and CheckEscrowDeliveryTimes announce crafting slots whose delivery time
 * has passed.
 */
namespace game.inventory
{
    using PlayScript;
    using PlayScript.DynamicRuntime;
    using System;
    using flash.events;
    using flash.utils;
    using game.actor;
    using game.managers;
    using game.messages.inventory;
    using game.messages.inventoryEscrow;
    using game.messages.inventoryPresentation;
    using game.messages.store;
    using game.messages.telemetry;
    using game.network;
    using game.store;
    using game.ui.core;
    using game.ui3d.controls;
    using game.ui3d.core;
    using game.ui3d.dialogs;
    using game.ui3d.inventory;
    using game.crafting;
    using game.core;
    using engine.core;
    using _root;
    using game.asset;
    using game.localization;
    using game.scene;

    /// <summary>
    /// Every member is static; the instance constructor does nothing, so all state is shared
    /// through the static fields at the end of the class.
    /// </summary>
    public class RxInventoryManager : _root.Object
    {
        /// <summary>
        /// Inventory types an equipment slot shows: the bags and the vault as the server numbers
        /// them, and reward slots, which show items from no inventory (numbered after the
        /// server's types).
        /// </summary>
        public const int INVENTORY = RxInventoryType.kInventoryType_General;
        public const int VAULT = RxInventoryType.kInventoryType_Vault;
        /// <summary>
        /// REWARD equals the inventory-type count, so it lies one past the last local inventory
        /// index and GetLocalPlayerInventory returns null for it.
        /// </summary>
        public const int REWARD = RxInventory_Type.__ENUM_MEMBER_COUNT;

        /// <summary>
        /// Builds the shared state before any static member is used: an empty dispatcher, no
        /// tracked delivery times, no pending identify-all request, no remote inventories, one
        /// still-empty local slot per inventory type, and one empty slot list per escrow type.
        /// </summary>
        static RxInventoryManager()
        {
            s_eventDispatcher = new EventDispatcher();
            s_escrowDeliveryTimes = new Dictionary(false);
            s_lastEscrowDeliveryCheckDate = 0;
            s_identifyAllItems = null;
            s_identifyAllRequestPending = false;
            s_remotePlayerEquipmentInventories = new Vector<RxEquipmentInventory>(0, false);
            s_localPlayerInventories = new Vector<RxInventory>(RxInventory_Type.__ENUM_MEMBER_COUNT, false);
            ResetLocalPlayerEscrowSlots();
        }

        public RxInventoryManager()
        {
        }

        /// <summary>
        /// Any string that is not one of the four crafting-station names, null included, maps to
        /// the common escrow type.
        /// </summary>
        public static int StringToEscrowType(string str)
        {
            switch (str)
            {
                case "tailor":
                {
                    return (int)RxInventoryEscrow.Type.tailor;
                }
                case "forge":
                {
                    return (int)RxInventoryEscrow.Type.forge;
                }
                case "baker":
                {
                    return (int)RxInventoryEscrow.Type.baker;
                }
                case "alchemist":
                {
                    return (int)RxInventoryEscrow.Type.alchemist;
                }
                default:
                {
                    return (int)RxInventoryEscrow.Type.common;
                }
            }
        }

        /// <summary>
        /// Until this runs, server inventory, item-description, lockbox, escrow and identify-all
        /// messages never reach the handlers below, so the local state stays empty.
        /// </summary>
        public static void AddTransactionServerListeners()
        {
            RxTransactionServer.instance.AddListener(RxInventory_InventoryUpdateMessage.messageId, new Action<RxInventory_InventoryUpdateMessage>(OnInventoryUpdateMessage));
            RxTransactionServer.instance.AddListener(RxInventory_ItemDescriptionUpdateMessage.messageId, new Action<RxInventory_ItemDescriptionUpdateMessage>(OnItemDescriptionUpdateMessage));
            RxTransactionServer.instance.AddListener(RxInventory_OpenLockboxResponse.messageId, new Action<RxInventory_OpenLockboxResponse>(OnOpenLockboxResponse));
            RxTransactionServer.instance.AddListener(RxInventoryEscrow_SlotStatus.messageId, new Action<RxInventoryEscrow_SlotStatus>(OnInventoryEscrowSlotStatus));
            RxTransactionServer.instance.AddListener(RxInventory_IdentifyAllResult.messageId, new Action<RxInventory_IdentifyAllResult>(OnIdentifyAllResult));
        }

        /// <summary>
        /// The last argument asks the flash dispatcher for a weak reference, so a listener that
        /// nothing else holds can be collected and then stops receiving events.
        /// </summary>
        public static void addEventListener(string type, Delegate listener)
        {
            s_eventDispatcher.addEventListener(type, listener, false, 0, true);
        }

        public static void removeEventListener(string type, Delegate listener)
        {
            s_eventDispatcher.removeEventListener(type, listener, false);
        }

        public static bool hasEventListener(string type)
        {
            return s_eventDispatcher.hasEventListener(type);
        }

        /// <summary>
        /// Slots are filled lazily: the first lookup of a type creates its inventory and stores it,
        /// and later lookups return the same object until RemoveInventoryForPlayerIndex replaces
        /// the whole vector.
        /// </summary>
        public static RxInventory GetLocalPlayerInventory(int type = RxInventoryType.kInventoryType_General)
        {
            // Negative types and types at or beyond the vector length, such as REWARD, give null
            // rather than throwing.
            if (type < 0 || s_localPlayerInventories == null || type >= s_localPlayerInventories.length)
            {
                return null;
            }
            RxInventory inventory = s_localPlayerInventories[type];
            if (inventory == null)
            {
                // Every type other than bags and vault is treated as an equipment inventory; its
                // owner is the local hero found now, which may still be null, and
                // OnHeroLocalCreated sets it later.
                if (IsTypeEquipmentInventory((uint)type))
                {
                    var equipmentInventory = new RxEquipmentInventory(type);
                    equipmentInventory.SetOwnerHeroLocal(RxHeroLocal.FindPlayer());
                    inventory = equipmentInventory;
                }
                else
                {
                    // Bags and vault start with zero capacity; the server's inventory update
                    // messages fill them.
                    inventory = new RxInventory(0);
                }
                s_localPlayerInventories[type] = inventory;
            }
            return inventory;
        }

        public static int GetLocalPlayerEquipmentInventoryType()
        {
            var player = RxHeroLocal.FindPlayer();
            return GetPlayerEquipmentInventoryType(player);
        }

        /// <summary>
        /// With no hero the result is the type count, which GetLocalPlayerInventory rejects, so
        /// GetLocalPlayerEquipmentInventory then returns null instead of failing.
        /// </summary>
        public static int GetPlayerEquipmentInventoryType(RxHero hero)
        {
            int inventoryType = RxInventory_Type.__ENUM_MEMBER_COUNT;
            if (hero != null)
            {
                inventoryType = GetInventoryTypeFromPlayerClass(hero.GetPlayerClass());
            }
            return inventoryType;
        }

        /// <summary>
        /// Only the knight, archer and wizard classes are mapped; any other class value throws.
        /// </summary>
        public static int GetInventoryTypeFromPlayerClass(uint playerClass)
        {
            int inventoryType = RxInventory_Type.__ENUM_MEMBER_COUNT;
            switch (playerClass)
            {
                case RxGlobalConsts.KNIGHT_CLASS:
                {
                    inventoryType = RxInventoryType.kInventoryType_Knight;
                    break;
                }
                case RxGlobalConsts.ARCHER_CLASS:
                {
                    inventoryType = RxInventoryType.kInventoryType_Archer;
                    break;
                }
                case RxGlobalConsts.WIZARD_CLASS:
                {
                    inventoryType = RxInventoryType.kInventoryType_Wizard;
                    break;
                }
                default:
                {
                    throw new _root.Error("Unhandled playerClass " + playerClass, 0);
                }
            }
            return inventoryType;
        }

        public static RxEquipmentInventory GetLocalPlayerEquipmentInventory()
        {
            var inventory = GetLocalPlayerInventory(GetLocalPlayerEquipmentInventoryType());
            return inventory as RxEquipmentInventory;
        }

        /// <summary>
        /// The vector grows to fit the index, so a request for player 5 on a vector of length 2
        /// lengthens it to 6 and creates only slot 5; a negative index returns null.
        /// </summary>
        public static RxEquipmentInventory GetRemotePlayerEquipmentInventory(int playerIndex)
        {
            if (playerIndex >= 0)
            {
                if (s_remotePlayerEquipmentInventories.length <= playerIndex)
                {
                    s_remotePlayerEquipmentInventories.length = (uint)(playerIndex + 1);
                }
                if (s_remotePlayerEquipmentInventories[playerIndex] == null)
                {
                    // Remote inventories are built with type -1, since their type is not known
                    // from the player index.
                    s_remotePlayerEquipmentInventories[playerIndex] = new RxEquipmentInventory(-1);
                }
                return s_remotePlayerEquipmentInventories[playerIndex];
            }
            return null;
        }

        public static RxEquipmentInventory GetPlayerEquipmentInventory(int playerIndex)
        {
            if (playerIndex == RxSimulation.GetPlayerIndex())
            {
                return GetLocalPlayerEquipmentInventory();
            }
            return GetRemotePlayerEquipmentInventory(playerIndex);
        }

        /// <summary>
        /// For the local player every local inventory and escrow slot is thrown away at once, and
        /// each is recreated empty on next use; a remote entry is only nulled, so the vector keeps
        /// its length.
        /// </summary>
        public static void RemoveInventoryForPlayerIndex(int playerIndex)
        {
            if (playerIndex >= 0)
            {
                if (playerIndex == RxSimulation.GetPlayerIndex())
                {
                    s_localPlayerInventories = new Vector<RxInventory>(RxInventory_Type.__ENUM_MEMBER_COUNT, false);
                    ResetLocalPlayerEscrowSlots();
                }
                else if (playerIndex < s_remotePlayerEquipmentInventories.length)
                {
                    s_remotePlayerEquipmentInventories[playerIndex] = null;
                }
            }
        }

        /// <summary>
        /// Equipment inventories created before the local hero existed got a null owner, so this
        /// links each existing one to the new hero; slots never created are skipped.
        /// </summary>
        public static void OnHeroLocalCreated(RxHeroLocal heroLocal)
        {
            RxEquipmentInventory invTyped;

            //
            // Go through all the existing inventory objects to set the references
            // as needed.
            //

            for (int index = 0; index < s_localPlayerInventories.length; ++index)
            {
                invTyped = IsTypeEquipmentInventory((uint)index) ? (s_localPlayerInventories[index] as RxEquipmentInventory) : null;
                if (invTyped != null)
                {
                    invTyped.SetOwnerHeroLocal(heroLocal);
                }
            }
        }

        /// <summary>
        /// The count object is threaded through each inventory's CountItems, so passing the result
        /// of an earlier call back in as initCountObj keeps summing across calls. Looking up an
        /// inventory here also creates it if it did not exist yet.
        /// </summary>
        public static object CountItemsInInventories(Vector<string> items, Vector<int> inventories, object initCountObj = null)
        {
            object countObj = initCountObj != null ? initCountObj : Object_fn.Object();
            foreach (int invType in inventories)
            {
                RxInventory inv = GetLocalPlayerInventory(invType);
                if (inv != null)
                {
                    countObj = inv.CountItems(items, countObj);
                }
            }
            return countObj;
        }

        /// <summary>
        /// Inventories are searched in type order and the first hit wins; the result is [inventory
        /// type, slot index], or null when the item is absent or null. Slots never created are
        /// skipped rather than built.
        /// </summary>
        public static Vector<int> FindItem(RxItemRecord item)
        {
            if (item != null)
            {
                for (int index = 0; index < s_localPlayerInventories.length; ++index)
                {
                    int indexOfItem = s_localPlayerInventories[index] == null ? -1 : s_localPlayerInventories[index].GetIndexOfItem(item);
                    if (indexOfItem >= 0)
                    {
                        var location = new Vector<int>(2, false);
                        location[0] = index;
                        location[1] = indexOfItem;
                        return location;
                    }
                }
            }
            return null;
        }

        /// <summary>
        /// Returns -1 when the list is null or empty, when there is no bag inventory, or when any
        /// item is unknown, already identified or has no identify offer for its quality.
        /// </summary>
        public static int ComputeIdentifyAllCost(Vector<uint> itemIds)
        {
            int totalCost = -1;
            var inv = GetLocalPlayerInventory();
            if (itemIds != null && itemIds.length > 0 && inv != null)
            {
                totalCost = 0;
                bool result = true;
                foreach (uint itemId in itemIds)
                {
                    RxItemRecord itemRecord = RxItemRecord.GetFromNetId(itemId, false);
                    if (itemRecord == null || itemRecord.GetIdentified())
                    {
                        result = false;
                    }
                    else
                    {
                        RxStore_OfferInfo itemOffer = RxStore.instance.GetIdentifyItemOffer(itemRecord.GetQuality());
                        if (itemOffer != null)
                        {
                            // Only the first currency price of each offer is added. For example,
                            // offers of 100 and 50 give a total of 150.
                            totalCost = (int)(totalCost + itemOffer.currencies[0].price);
                        }
                        else
                        {
                            result = false;
                        }
                    }
                    if (!result)
                    {
                        totalCost = -1;
                        break;
                    }
                }
            }
            // The total is scaled by one plus the player's identify-cost stat and rounded, so a
            // stat of -0.2 turns 150 into 120; the -1 failure value skips the scaling.
            return totalCost != -1 ? PSConverter.ToInt(_root.Math.round(totalCost * (1d + RxHero.FindPlayer().GetStat(RxStats.STAT_IDENTIFY_COST_PERCENT_REDUCTION)))) : -1;
        }

        public static void RequestOpenLockbox(RxItemRecord itemRecord, bool reopen, uint type)
        {
            var msg = new RxInventory_OpenLockboxRequest();
            msg.id = itemRecord.GetNetId();
            // The message carries the reopen flag as a number, 1 for true and 0 for false.
            msg.reopen = (uint)(reopen ? 1 : 0);
            msg.type = type;
            RxTransactionServer.instance.SendMessage(msg);
        }

        public static bool WasIdentifyAllRequestSent()
        {
            return s_identifyAllRequestPending;
        }

        public static Vector<uint> GetItemsOfPendingIdentifyAllRequest()
        {
            return s_identifyAllItems;
        }

        /// <summary>
        /// A result that arrives with no request pending is only logged; it is still handled, and
        /// the stored callback gets the server result together with the items that were sent.
        /// </summary>
        private static void OnIdentifyAllResult(RxInventory_IdentifyAllResult msg)
        {
            if (!s_identifyAllRequestPending)
            {
                RxLog.Warning("RxInventoryManager: Identify all result received when a request wasn't sent.");
            }
            s_identifyAllRequestPending = false;
            if (s_identifyAllCallback != null)
            {
                new PSInvoke(2).InvokeAction2<uint, Vector<uint>>(s_identifyAllCallback, msg.result, s_identifyAllItems);
            }
            // The item list and callback are cleared after use, so a repeated result finds no
            // callback to call.
            s_identifyAllItems = null;
            s_identifyAllCallback = null;
        }

        /// <summary>
        /// Only bags and vault can be sorted; any other type is logged as an error, returns false
        /// and sends nothing.
        /// </summary>
        public static bool SortItems(int inventoryType)
        {
            if (inventoryType == RxInventoryType.kInventoryType_General || inventoryType == RxInventoryType.kInventoryType_Vault)
            {
                var msg = new RxInventory_SortInventoryMessage();
                msg.inventoryType = (uint)inventoryType;
                RxTransactionServer.instance.SendMessage(msg);
                return true;
            }
            RxLog.Error("Tried to sort a player's equipment inventory!", Object_fn.Object(new string[] { "inventoryType" }, new object[] { inventoryType }));
            return false;
        }

        /// <summary>
        /// Moves or merges items between two local slots, updates the local inventories right away,
        /// and then asks the server to do the same swap. It returns false, without sending
        /// anything, when a slot is out of range, both slots are the same, both are empty, or the
        /// exchange fails.
        /// </summary>
        public static bool SwapItems(int sourceInvType, int sourceIndex, int destInvType, int destIndex)
        {
            var sourceInv = GetLocalPlayerInventory(sourceInvType);
            var destInv = GetLocalPlayerInventory(destInvType);
            // Capacity bounds are checked on both sides before any slot is read, and a slot
            // swapped with itself is refused as a no-op.
            if (sourceInv == null || sourceIndex < 0 || sourceIndex >= sourceInv.GetCapacity() || destInv == null || destIndex < 0 || destIndex >= destInv.GetCapacity() || sourceInv == destInv && sourceIndex == destIndex)
            {
                return false;
            }
            var sourceItem = sourceInv.GetItemAtIndex(sourceIndex);
            var destItem = destInv.GetItemAtIndex(destIndex);
            if (sourceItem == null && destItem == null)
            {
                return false;
            }
            bool result = false;
            bool stacked = false;
            // Two stacks of the same item are merged rather than exchanged when the item table
            // gives a stacking cap above 1.
            if (sourceItem != null && destItem != null && sourceItem.GetBaseDefinition() == destItem.GetBaseDefinition())
            {
                uint stackCap = RxGlobalAssets.s_itemCSV.GetMappedUInt("stackingCap", sourceItem.GetBaseDefinition(), 0u);
                if (stackCap > 1)
                {
                    stacked = true;
                    int neededQuantity = (int)sourceItem.GetQuantity();
                    int destQuantity = (int)destItem.GetQuantity();
                    if (destQuantity < stackCap)
                    {
                        // Partial fill: with a cap of 20, 15 in the destination and 10 in the
                        // source, only 5 fit, so the destination becomes 20 and the source keeps
                        // 5.
                        if ((double)stackCap - destQuantity < neededQuantity)
                        {
                            destItem.SetQuantity(stackCap);
                            sourceItem.SetQuantity(PSConverter.ToUInt(neededQuantity - ((double)stackCap - destQuantity)));
                            result = true;
                        }
                        else
                        {
                            // Everything fits: 15 plus 3 gives 18 in the destination, and the
                            // source slot is emptied.
                            destItem.SetQuantity((uint)(destQuantity + neededQuantity));
                            sourceInv.SetItemAtIndex(null, sourceIndex);
                            result = true;
                        }
                    }
                    else if (neededQuantity < stackCap)
                    {
                        // A full destination and a smaller source stack trade quantities: a cap of
                        // 20, a full 20 and a source of 7 leave 7 in the destination and 20 in the
                        // source. If both stacks are full, nothing changes and the swap returns
                        // false.
                        destItem.SetQuantity((uint)neededQuantity);
                        sourceItem.SetQuantity((uint)destQuantity);
                        result = true;
                    }
                }
            }
            // A plain exchange happens only when each inventory accepts the other's item at that
            // slot; a merge, or a refused exchange, skips this block.
            if (!stacked && sourceInv.CanItemBeSetAtIndex(destItem, sourceIndex, false) && destInv.CanItemBeSetAtIndex(sourceItem, destIndex, false))
            {
                var flags = new Vector<bool>(4, false);
                // Both slots are emptied before either is filled, so an item is never in two slots
                // at once mid-swap. The four return values are kept only for the failure log.
                flags[0] = sourceInv.SetItemAtIndex(null, sourceIndex);
                flags[1] = destInv.SetItemAtIndex(null, destIndex);
                flags[2] = sourceInv.SetItemAtIndex(destItem, sourceIndex);
                flags[3] = destInv.SetItemAtIndex(sourceItem, destIndex);
                // Success is judged by reading the slots back rather than by the set calls' return
                // values.
                result = sourceInv.GetItemAtIndex(sourceIndex) == destItem && destInv.GetItemAtIndex(destIndex) == sourceItem;
                if (!result)
                {
                    string details = "Failed to exchange ";
                    details = details + (sourceItem == null ? "null" : sourceItem.GetBaseDefinition());
                    details = details + ("@invType" + sourceInvType + "," + sourceIndex);
                    details = details + " and ";
                    details = details + (destItem == null ? "null" : destItem.GetBaseDefinition());
                    details = details + ("@invType" + destInvType + "," + destIndex);
                    var currentSourceItem = sourceInv.GetItemAtIndex(sourceIndex);
                    var currentDestItem = destInv.GetItemAtIndex(destIndex);
                    details = details + " - Current:";
                    details = details + (currentSourceItem == null ? "null" : currentSourceItem.GetBaseDefinition());
                    details = details + ("@invType" + sourceInvType + "," + sourceIndex);
                    details = details + " and ";
                    details = details + (currentDestItem == null ? "null" : currentDestItem.GetBaseDefinition());
                    details = details + ("@invType" + destInvType + "," + destIndex);
                    details = details + (".  Flags - " + flags.join(" "));
                    // On failure the original items are put back in the same clear-then-set order
                    // before logging, so the local inventories end as they started.
                    sourceInv.SetItemAtIndex(null, sourceIndex);
                    destInv.SetItemAtIndex(null, destIndex);
                    sourceInv.SetItemAtIndex(sourceItem, sourceIndex);
                    destInv.SetItemAtIndex(destItem, destIndex);
                    RxLog.Error("Failed to exchange inventory items.", details);
                    return false;
                }
            }
            if (result)
            {
                // The same swap message is sent for a merge and for an exchange; it only names the
                // two slots.
                var msg = new RxInventory_SwapInventoryItemsByIndexMessage();
                msg.sourceInventoryType = (uint)sourceInvType;
                msg.sourceIndex = (uint)sourceIndex;
                msg.destinationInventoryType = (uint)destInvType;
                msg.destinationIndex = (uint)destIndex;
                RxTransactionServer.instance.SendMessage(msg);
                var player = RxHeroLocal.FindPlayer();
                if (player != null)
                {
                    // The hero's inventory callback is deferred through the callback queue rather
                    // than called at once.
                    RxDeferredCallbackQueue.Push(new Action(player.OnInventoryUpdated));
                }
            }
            return result;
        }

        /// <summary>
        /// Checks that the operation is one this client sends and that the item is where the
        /// operation needs it, then sends the request with flags comparing the item to the equipped
        /// gear. It returns whether a request was sent.
        /// </summary>
        public static bool RequestItemOperation(RxItemRecord item, uint operationType, RxTelemetry_UIInfo uiTelmetryData, uint quantity = 1)
        {
            bool result = false;
            bool mustBeInBags = false;
            bool mustBeInHandlers = false;
            RxInventory_ItemRequest msg;
            if (item != null && quantity > 0)
            {
                // Sell needs the item in the inventory at index 0 or index 1; update, identify,
                // mark-seen and bypass-level need index 0; trash and use need no location check.
                // Other operations, a null item or a zero quantity send nothing.
                switch (operationType)
                {
                    case RxInventory_ItemAction.ACTION_SELL:
                    {
                        result = true;
                        mustBeInBags = true;
                        mustBeInHandlers = true;
                        break;
                    }
                    case RxInventory_ItemAction.ACTION_UPDATE:
                    case RxInventory_ItemAction.ACTION_IDENTIFY:
                    case RxInventory_ItemAction.ACTION_MARK_SEEN:
                    case RxInventory_ItemAction.ACTION_BYPASS_LEVEL:
                    {
                        result = true;
                        mustBeInBags = true;
                        break;
                    }
                    case RxInventory_ItemAction.ACTION_TRASH:
                    case RxInventory_ItemAction.ACTION_USE:
                    {
                        result = true;
                        break;
                    }
                    default:
                    {
                        break;
                    }
                }
            }
            if (result)
            {
                if (mustBeInBags)
                {
                    // Indexes 0 and 1 are read straight from the vector, so these checks do not
                    // create missing inventories the way GetLocalPlayerInventory does.
                    result = s_localPlayerInventories[0].GetIndexOfItem(item) >= 0;
                }
            }
            if (!result)
            {
                if (mustBeInHandlers)
                {
                    // This second lookup runs only for sell, and only after the index 0 lookup has
                    // failed.
                    result = s_localPlayerInventories[1].GetIndexOfItem(item) >= 0;
                }
            }
            if (result)
            {
                msg = new RxInventory_ItemRequest();
                if (uiTelmetryData != null)
                {
                    msg.telemetryInfo = uiTelmetryData;
                }
                msg.id = item.GetNetId();
                msg.action = operationType;
                msg.quantity = quantity;
                // The comparison against the local equipment inventory sets at most one of the
                // superior, similar or inferior flags; any other comparison result leaves the
                // flags as they are.
                switch (GetLocalPlayerEquipmentInventory().CompareItemToEquipped(item))
                {
                    case RxEquipmentInventory.ITEM_COMPARISON_BETTER:
                    {
                        msg.flags |= RxInventory_ItemRequest.FLAG_COMPARISON_SUPERIOR;
                        break;
                    }
                    case RxEquipmentInventory.ITEM_COMPARISON_EQUAL:
                    {
                        msg.flags |= RxInventory_ItemRequest.FLAG_COMPARISON_SIMILAR;
                        break;
                    }
                    case RxEquipmentInventory.ITEM_COMPARISON_WORSE:
                    {
                        msg.flags |= RxInventory_ItemRequest.FLAG_COMPARISON_INFERIOR;
                        break;
                    }
                    default:
                    {
                        break;
                    }
                }
                RxTransactionServer.instance.SendMessage(msg);
            }
            return result;
        }

        /// <summary>
        /// Decides whether an item may fill a crafting slot that asks for the named item. An empty
        /// or null requirement is met only by an empty slot, and an exact base-definition match
        /// always counts.
        /// </summary>
        public static bool CheckItemSatisfiesCraftingRequirement(string requiredItemName, RxItemRecord item)
        {
            if (requiredItemName == null || requiredItemName.Length == 0)
            {
                return item == null;
            }
            if (item == null)
            {
                return false;
            }
            if (requiredItemName == item.GetBaseDefinition())
            {
                return true;
            }
            // Dynamic requirement names are parsed into a descriptor that checks type and quality;
            // a name that does not parse is not satisfied.
            if (requiredItemName.IndexOf("dynamic_randomItem_", StringComparison.Ordinal) == 0 || requiredItemName.IndexOf("dynamic_scalingItem_", StringComparison.Ordinal) == 0 || requiredItemName.IndexOf("dynamic_logicItem_", StringComparison.Ordinal) == 0)
            {
                var descriptor = RxDynamicItemDescriptor.FromItemString(requiredItemName);
                return descriptor != null ? descriptor.ItemSatisfiesTypeAndQuality(item) : false;
            }
            // Only the five random-equipment names are accepted here; any other name that was not
            // an exact match fails.
            bool randomItem;
            string quality;
            switch (requiredItemName)
            {
                case "special_randomItem_normalEquipment":
                {
                    randomItem = true;
                    quality = "normal";
                    break;
                }
                case "special_randomItem_goodEquipment":
                {
                    randomItem = true;
                    quality = "good";
                    break;
                }
                case "special_randomItem_superiorEquipment":
                {
                    randomItem = true;
                    quality = "superior";
                    break;
                }
                case "special_randomItem_epicEquipment":
                {
                    randomItem = true;
                    quality = "epic";
                    break;
                }
                case "special_randomItem_legendaryEquipment":
                {
                    randomItem = true;
                    quality = "legendary";
                    break;
                }
                default:
                {
                    return false;
                }
            }
            bool comparison = false;
            // An equippable item must have exactly the named quality, while a forge template must
            // be one quality above it. For example, a superior requirement takes a superior
            // equippable or an epic template, and no template meets a legendary requirement.
            if (randomItem && (item.IsEquippableType() || item.IsForgeTemplate()))
            {
                if (quality == null)
                {
                    comparison = true;
                }
                else if (item.IsEquippableType() && item.GetQuality() == quality)
                {
                    comparison = true;
                }
                else if (item.IsForgeTemplate())
                {
                    if (quality == "normal" && item.GetQuality() == "good" || quality == "good" && item.GetQuality() == "superior" || quality == "superior" && item.GetQuality() == "epic" || quality == "epic" && item.GetQuality() == "legendary")
                    {
                        comparison = true;
                    }
                }
            }
            return comparison;
        }

        /// <summary>
        /// A batch is collectable only if its capacity check returns 0, since -1 for an invalid
        /// batch also fails. When the inventory-max check is on, any item that already sits at its
        /// per-player maximum fails the batch too.
        /// </summary>
        public static bool CanCollectItems(Vector<RxInventory_ItemDescription> items, bool ignoreCapacity = false, bool ignoreInventoryMax = false)
        {
            bool result = CalculateCapacityNeededForItems(items, ignoreCapacity) == 0;
            if (!ignoreInventoryMax)
            {
                foreach (RxInventory_ItemDescription itemDesc in items)
                {
                    // The maximum is the item table value plus any guild-skill increase; 0 means
                    // the item has no maximum and is not checked.
                    uint inventoryMax = (uint)(RxGlobalAssets.s_itemCSV.GetMappedUInt("inventoryMax", itemDesc.summaryInfo.fullName, 0u) + RxGuildSkillManager.instance.GetGuildInventoryMaxIncreaseValue(itemDesc.summaryInfo.fullName));
                    if (inventoryMax > 0)
                    {
                        var inventory = GetLocalPlayerInventory(RxInventoryType.kInventoryType_General);
                        int existingCount = 0;
                        RxItemRecord item;
                        for (int index = 0; index < inventory.GetCapacity(); ++index)
                        {
                            item = inventory.GetItemAtIndex(index);
                            if (item != null)
                            {
                                // Bags and vault are both counted, and an alias name counts as the
                                // incoming item.
                                if (item.GetBaseDefinition() == itemDesc.summaryInfo.fullName || AreAliasItemNames(item.GetBaseDefinition(), itemDesc.summaryInfo.fullName))
                                {
                                    existingCount = (int)(existingCount + item.GetQuantity());
                                }
                            }
                        }
                        inventory = GetLocalPlayerInventory(RxInventoryType.kInventoryType_Vault);
                        for (int index = 0; index < inventory.GetCapacity(); ++index)
                        {
                            item = inventory.GetItemAtIndex(index);
                            if (item != null)
                            {
                                if (item.GetBaseDefinition() == itemDesc.summaryInfo.fullName || AreAliasItemNames(item.GetBaseDefinition(), itemDesc.summaryInfo.fullName))
                                {
                                    existingCount = (int)(existingCount + item.GetQuantity());
                                }
                            }
                        }
                        // Gold is counted from the hero's gold total rather than from inventory
                        // stacks.
                        if (itemDesc.summaryInfo.fullName == "gold")
                        {
                            existingCount = (int)RxHeroLocal.FindPlayer().gold;
                        }
                        // Only items already held are counted, not the incoming quantity. For
                        // example, with a maximum of 10, 7 in the bags and 3 in the vault give 10,
                        // which blocks the batch.
                        if (existingCount >= inventoryMax)
                        {
                            result = false;
                        }
                    }
                }
            }
            return result;
        }

        /// <summary>
        /// Returns how many more bag slots the batch needs beyond the open ones, or -1 if the list
        /// or any entry is null or any item may not be granted now. The prefix checks run before
        /// the name switch, so a prefixed name never reaches it.
        /// </summary>
        public static int CalculateCapacityNeededForItems(Vector<RxInventory_ItemDescription> items, bool ignoreCapacity = false)
        {
            if (items == null)
            {
                return -1;
            }
            var inventory = GetLocalPlayerInventory(RxInventoryType.kInventoryType_General);
            int capacityNeeded = 0;
            bool result = true;
            foreach (RxInventory_ItemDescription inventoryDesc in items)
            {
                if (inventoryDesc == null)
                {
                    return -1;
                }
                string itemName = inventoryDesc.summaryInfo.fullName;
                // Identify, skin unlock, level bypass and wing items need no slot.
                if (RxString.BeginsWith(itemName, "special_identifyItem_") || RxString.BeginsWith(itemName, "special_unlockVanitySkin_") || RxString.BeginsWith(itemName, "special_bypassItemLevel_") || RxString.BeginsWith(itemName, "pvp_wing_"))
                {
                    result = true;
                }
                else if (RxString.BeginsWith(itemName, "special_craftingUpgrade_"))
                {
                    // A crafting upgrade is allowed only while the current crafting level, named
                    // by the rest of the item name, is below the quantity granted.
                    result = RxCraftingManager.GetCraftingLevel(itemName.Substring("special_craftingUpgrade_".Length)) < inventoryDesc.dynamicInfo.quantity;
                }
                else if (RxString.BeginsWith(itemName, "special_chest"))
                {
                    result = true;
                }
                else if (RxString.BeginsWith(itemName, "battlepet_evolution_"))
                {
                    result = true;
                }
                else if (RxInventoryUtils.GetItemKind(itemName) == "currency")
                {
                    result = true;
                }
                else
                {
                    // Currencies, experience and other granted values in this list need no slot
                    // and are always allowed.
                    switch (inventoryDesc.summaryInfo.fullName)
                    {
                        case "gold":
                        case "scalingGold":
                        case "special_experience":
                        case "special_scalingExperience":
                        case "platinum":
                        case "special_paidRevive":
                        case "special_skillPoint":
                        case "special_advanceToLevel":
                        case "special_resetSkillPoints":
                        case "special_dynamicEquipmentRoll":
                        case "special_speedUpEscrowSlot":
                        {
                            break;
                        }
                        case "special_inventorySlot":
                        {
                            // Extra bag slots are allowed only if they do not lift capacity past
                            // the server's purchasable maximum.
                            result = s_localPlayerInventories[RxInventoryType.kInventoryType_General].GetCapacity() + inventoryDesc.dynamicInfo.quantity <= RxServerVars.instance.GetServerVars().maximumPurchasableInventoryCapacity;
                            // Granted bag slots lower the slots needed. For example, other items
                            // needing 3 slots with 2 open, plus a grant of 2 slots, give 3 - 2 =
                            // 1, minus 2 open, and the result is clamped to 0.
                            capacityNeeded = PSConverter.ToInt((double)capacityNeeded - inventoryDesc.dynamicInfo.quantity);
                            break;
                        }
                        case "special_vaultSlot":
                        {
                            result = s_localPlayerInventories[RxInventoryType.kInventoryType_Vault].GetCapacity() + inventoryDesc.dynamicInfo.quantity <= RxServerVars.instance.GetServerVars().maximumVaultSlots;
                            break;
                        }
                        case "special_addInventoryEscrowSlot":
                        {
                            // A batch that grants an escrow slot is never collectable here.
                            result = false;
                            break;
                        }
                        case "special_unlockClassArcher":
                        {
                            var player = RxHeroLocal.FindPlayer();
                            result = player != null && !player.IsPlayerClassUnlocked(RxGlobalConsts.ARCHER_CLASS);
                            break;
                        }
                        case "special_unlockClassWizard":
                        {
                            var player = RxHeroLocal.FindPlayer();
                            result = player != null && !player.IsPlayerClassUnlocked(RxGlobalConsts.WIZARD_CLASS);
                            break;
                        }
                        default:
                        {
                            // Any other item needs slots as computed from its stacking cap and the
                            // partial stacks already in the bags.
                            capacityNeeded = capacityNeeded + ComputeInventoryCapacityNeeded(inventoryDesc, inventory);
                            break;
                        }
                    }
                }
                if (!result)
                {
                    return -1;
                }
            }
            // Every item is still validated when ignoreCapacity is set; only the slot count is
            // replaced by 0.
            return ignoreCapacity ? 0 : PSConverter.ToInt(_root.Math.max(0d, (double)(capacityNeeded - inventory.GetNumOpenSlots())));
        }

        /// <summary>
        /// Reports whether bags and vault together already hold at least the item's maximum. Items
        /// with no table value start from -1 before the guild increase is added, and the check runs
        /// only when the sum is above zero.
        /// </summary>
        public static bool IsItemAtInventoryCap(string itemName)
        {
            bool result = false;
            var groundInventory = GetLocalPlayerInventory(RxInventoryType.kInventoryType_General);
            var sharedInventory = GetLocalPlayerInventory(RxInventoryType.kInventoryType_Vault);
            // The name is normalised first; if it still holds a space, only the second word is
            // used for the table and count lookups.
            itemName = RxInventoryUtils.CheckAndParseScalingItemName(itemName);
            var environParse = itemName.Split(' ');
            if (environParse.Length > 1)
            {
                itemName = environParse[1];
            }
            int inventoryMax = RxGlobalAssets.s_itemCSV.GetMappedInt("inventoryMax", itemName, -1);
            int guildInventoryMaxIncrease = RxGuildSkillManager.instance.GetGuildInventoryMaxIncreaseValue(itemName);
            inventoryMax = inventoryMax + guildInventoryMaxIncrease;
            if (inventoryMax > 0)
            {
                int quantity = groundInventory.CountTotalQuantityByName(itemName) + sharedInventory.CountTotalQuantityByName(itemName);
                if (quantity >= inventoryMax)
                {
                    result = true;
                }
            }
            return result;
        }

        /// <summary>
        /// The match is one-way: the first name is the held item and the second is the incoming
        /// one, which is how both callers in this class pass them.
        /// </summary>
        private static bool AreAliasItemNames(string firstItemName, string secondItemName)
        {
            if (firstItemName == "pvpWingSkinToken")
            {
                return secondItemName == "special_wing_skin_token_reward_item";
            }
            return firstItemName == "pvpWingStatToken" && secondItemName == "special_wing_stat_token_reward_item";
        }

        /// <summary>
        /// Gives the number of new slots an item needs, after topping up partial stacks of the same
        /// or an alias item.
        /// </summary>
        private static int ComputeInventoryCapacityNeeded(RxInventory_ItemDescription itemDesc, RxInventory inventory)
        {
            if (itemDesc == null || itemDesc.dynamicInfo.quantity <= 0)
            {
                return 0;
            }
            // Items missing from the table default to a cap of 1. A cap of 0 needs no slot, and a
            // cap of 1 needs one slot per unit.
            uint stackCap = RxGlobalAssets.s_itemCSV.GetMappedUInt("stackingCap", itemDesc.summaryInfo.fullName, 1u);
            if (stackCap == 0)
            {
                return 0;
            }
            if (stackCap <= 1)
            {
                return (int)itemDesc.dynamicInfo.quantity;
            }
            int capacityNeeded = (int)itemDesc.dynamicInfo.quantity;
            for (int index = 0; index < inventory.GetCapacity(); ++index)
            {
                RxItemRecord item = inventory.GetItemAtIndex(index);
                if (item != null)
                {
                    if (item.GetBaseDefinition() == itemDesc.summaryInfo.fullName || AreAliasItemNames(item.GetBaseDefinition(), itemDesc.summaryInfo.fullName))
                    {
                        if (item.GetQuantity() < stackCap)
                        {
                            // Each partial stack absorbs up to its free room; once the incoming
                            // quantity is used up, no slot is needed.
                            capacityNeeded = PSConverter.ToInt(capacityNeeded - ((double)stackCap - item.GetQuantity()));
                            if (capacityNeeded <= 0)
                            {
                                return 0;
                            }
                        }
                    }
                }
            }
            // Adding cap - 1 before the division rounds up. For example, 25 units with a cap of 10
            // and a stack of 7 leave 22, and (22 + 9) / 10 gives 3 slots.
            return PSConverter.ToInt((double)(capacityNeeded + (long)stackCap - 1) / stackCap);
        }

        /// <summary>
        /// True when any existing slot of the escrow type is idle; empty or unknown types give
        /// false.
        /// </summary>
        public static bool HasIdleEscrowSlot(uint escrowType = RxInventoryEscrow.Type.common)
        {
            if (escrowType < s_localPlayerEscrowSlots.length)
            {
                for (int index = 0; index < s_localPlayerEscrowSlots[escrowType].length; ++index)
                {
                    if (s_localPlayerEscrowSlots[escrowType][index] != null && s_localPlayerEscrowSlots[escrowType][index].state == RxInventoryEscrow.SlotState.idle)
                    {
                        return true;
                    }
                }
            }
            return false;
        }

        /// <summary>
        /// A slot is ready once its delivery time has passed; non-forge slots are also ready once a
        /// speed-up has been bought, which NaN in the purchase date marks as not yet bought.
        /// </summary>
        public static bool IsEscrowSlotReady(uint escrowType, int slotIndex = 0)
        {
            var escrowSlots = GetEscrowItems(escrowType);
            if (escrowSlots != null && escrowSlots.length > 0 && slotIndex < escrowSlots.length)
            {
                var slotData = escrowSlots[slotIndex];
                if (slotData == null)
                {
                    return false;
                }
                // Forge slots ignore the speed-up date and instead also count as ready when the
                // delivery time is more than 5000 ahead of now.
                if (escrowType == RxInventoryEscrow.Type.forge)
                {
                    return slotData.deliveryDate - RxDate.Now() <= 0 || slotData.deliveryDate - RxDate.Now() > 5000;
                }
                if (slotData.deliveryDate - RxDate.Now() <= 0 || !double.IsNaN(slotData.speedUpPurchaseDate))
                {
                    return true;
                }
            }
            return false;
        }

        /// <summary>
        /// Returns the record of the slot's first item, or null when the slot is out of range or
        /// empty.
        /// </summary>
        public static RxItemRecord GetItemRecordForEscrowSlot(uint escrowType, int index)
        {
            RxItemRecord result = null;
            var escrow = GetEscrowItems(escrowType);
            if (escrow != null && index >= 0 && index < escrow.length)
            {
                var slot = escrow[index];
                if (slot != null && slot.items != null && slot.items.length > 0)
                {
                    result = RxNetIDManager.instance.Get((int)slot.items[0]) as RxItemRecord;
                    if (result == null)
                    {
                        // If the record is not cached yet, a fetch is started and null is
                        // returned, so callers must ask again after it arrives.
                        RxNetIDManager.instance.Fetch((int)slot.items[0]);
                    }
                }
            }
            return result;
        }

        /// <summary>
        /// Sends the request without checking the slot, and returns true once it is sent.
        /// </summary>
        public static bool CollectEscrowSlot(uint escrowType, int index, RxTelemetry_UIInfo uiTelemetry = null)
        {
            var msg = new RxInventoryEscrow_OperationRequest();
            if (uiTelemetry != null)
            {
                msg.telemetryInfo = uiTelemetry;
            }
            msg.escrowType = escrowType;
            msg.operation = RxInventoryEscrow_OperationRequest.OP_COLLECT;
            msg.slotIndex = (uint)index;
            RxTransactionServer.instance.SendMessage(msg);
            return true;
        }

        public static bool AttemptSpeedUpPurchase(uint escrowType, int index, RxTelemetry_UIInfo uiTelemetry = null, int displayedPrice = -1)
        {
            var msg = new RxInventoryEscrow_OperationRequest();
            if (uiTelemetry != null)
            {
                msg.telemetryInfo = uiTelemetry;
            }
            msg.escrowType = escrowType;
            msg.operation = RxInventoryEscrow_OperationRequest.OP_PURCHASE_SPEED_UP;
            msg.slotIndex = (uint)index;
            // When the caller passes no displayed price, the current one is computed. A slot that
            // is not crafting, or that already has a speed-up, gives -1; that is logged and
            // nothing is sent.
            if (displayedPrice < 0)
            {
                displayedPrice = ComputeSpeedUpCost(escrowType, index);
            }
            if (displayedPrice < 0)
            {
                RxLog.Error("Invalid price " + displayedPrice + " on attempt to speed up " + escrowType + ", slot " + index);
                return false;
            }
            // The request carries the price the player was shown, not just the slot.
            msg.expectedPrice = displayedPrice;
            RxTransactionServer.instance.SendMessage(msg);
            return true;
        }

        /// <summary>
        /// Returns the stored slot list itself, so changes made by a caller change the manager's
        /// state; unknown types give null.
        /// </summary>
        public static Vector<RxInventoryEscrow_SlotData> GetEscrowItems(uint escrowType = RxInventoryEscrow.Type.common)
        {
            return escrowType >= s_localPlayerEscrowSlots.length ? null : s_localPlayerEscrowSlots[escrowType];
        }

        public static RxInventoryEscrow_SlotData GetEscrowDataForSlot(uint escrowType, int slotIndex)
        {
            var type = GetEscrowItems(escrowType);
            if (type != null && slotIndex > -1 && slotIndex < type.length)
            {
                return type[slotIndex];
            }
            return null;
        }

        /// <summary>
        /// Stores the slot data reported by the server, growing the type's list so the index fits;
        /// status for an unknown escrow type is dropped.
        /// </summary>
        private static void OnInventoryEscrowSlotStatus(RxInventoryEscrow_SlotStatus msg)
        {
            var escrowSlots = msg.escrowType >= s_localPlayerEscrowSlots.length ? null : s_localPlayerEscrowSlots[msg.escrowType];
            if (escrowSlots != null)
            {
                if (msg.slotIndex >= escrowSlots.length)
                {
                    escrowSlots.length = msg.slotIndex + 1;
                }
                escrowSlots[msg.slotIndex] = msg.slotData;
                // A baker slot that holds items is collected at once; its update events and
                // delivery tracking are skipped.
                if (msg.escrowType == RxInventoryEscrow.Type.baker && msg.slotData.items.length > 0)
                {
                    CollectEscrowSlot(msg.escrowType, (int)msg.slotIndex, null);
                }
                else
                {
                    SendEscrowStatusUpdateEvents(msg.escrowType, (int)msg.slotIndex);
                    TrackEscrowDelivery(msg);
                }
            }
        }

        /// <summary>
        /// Tells the UI, broadcasts a crafting update to entities, and dispatches an "update" event
        /// only when someone listens for it.
        /// </summary>
        private static void SendEscrowStatusUpdateEvents(uint escrowType, int slotIndex)
        {
            RxUI.OnInventoryEscrowStatusUpdated(escrowType, slotIndex);
            RxEntity.BroadcastMessage(new RxMessage_CraftingUpdated());
            if (hasEventListener("update"))
            {
                s_eventDispatcher.dispatchEvent(new RxInventoryEscrowEvent("update", escrowType, (uint)slotIndex));
            }
        }

        /// <summary>
        /// Keeps the future delivery time of each slot so that CheckEscrowDeliveryTimes can
        /// announce it once it passes.
        /// </summary>
        private static void TrackEscrowDelivery(RxInventoryEscrow_SlotStatus msg)
        {
            var slotData = GetEscrowDataForSlot(msg.escrowType, (int)msg.slotIndex);
            if (slotData == null)
            {
                return;
            }
            double now = RxDate.Now();
            if (!s_escrowDeliveryTimes.hasOwnProperty(msg.escrowType.ToString()))
            {
                s_escrowDeliveryTimes[msg.escrowType] = new Vector<double>(0, false);
            }
            var slotArray = (Vector<double>)s_escrowDeliveryTimes[msg.escrowType];
            if (slotArray.length <= msg.slotIndex)
            {
                slotArray.length = msg.slotIndex + 1;
            }
            // A delivery time already in the past is not stored, so its slot gets no later
            // announcement from here.
            if (slotData.deliveryDate > now)
            {
                slotArray[msg.slotIndex] = slotData.deliveryDate;
            }
        }

        /// <summary>
        /// Meant to be called periodically: each stored time that has passed sends one round of
        /// update events for its slot.
        /// </summary>
        public static void CheckEscrowDeliveryTimes()
        {
            if (s_escrowDeliveryTimes == null)
            {
                return;
            }
            double now = RxDate.Now();
            foreach (object escrowTag in s_escrowDeliveryTimes.Keys)
            {
                var times = (Vector<double>)s_escrowDeliveryTimes[escrowTag];
                if (times != null)
                {
                    for (int timeIndex = 0; timeIndex < times.length; timeIndex++)
                    {
                        double time = times[timeIndex];
                        if (!double.IsNaN(time) && time < now)
                        {
                            // The time is set to NaN before the events are sent, so each delivery
                            // is announced only once.
                            times[timeIndex] = double.NaN;
                            SendEscrowStatusUpdateEvents(PSConverter.AsUInt(escrowTag), timeIndex);
                        }
                    }
                }
            }
        }

        /// <summary>
        /// Broadcasts one crafting update when some crafting slot without a speed-up reached its
        /// delivery time since the previous check.
        /// </summary>
        public static void CheckEscrowSlotDelivery()
        {
            double now = RxDate.Now();
            // Runs at most once per check period. The last check time starts at 0, so the first
            // call is not held back.
            if (RxDate.GetSecondsFromAUntilB(s_lastEscrowDeliveryCheckDate, now) < s_escrowDeliveryCheckPeriod)
            {
                return;
            }
            // The old check time is kept so that a delivery is caught only if it lies after the
            // previous check and not after now.
            double previousCheckDate = s_lastEscrowDeliveryCheckDate;
            s_lastEscrowDeliveryCheckDate = now;
            if (s_localPlayerEscrowSlots != null)
            {
                foreach (Vector<RxInventoryEscrow_SlotData> slotArray in s_localPlayerEscrowSlots)
                {
                    if (slotArray != null)
                    {
                        foreach (RxInventoryEscrow_SlotData slotData in slotArray)
                        {
                            if (slotData == null || slotData.state != RxInventoryEscrow.SlotState.crafting)
                            {
                                continue;
                            }
                            if (RxDate.IsValid(slotData.speedUpPurchaseDate))
                            {
                                continue;
                            }
                            if (!RxDate.IsValid(slotData.deliveryDate))
                            {
                                continue;
                            }
                            // Stops at the first delivery found, since a single broadcast covers
                            // all slots.
                            if (RxDate.IsABeforeB(previousCheckDate, slotData.deliveryDate) && !RxDate.IsABeforeB(now, slotData.deliveryDate))
                            {
                                RxEntity.BroadcastMessage(new RxMessage_CraftingUpdated());
                                return;
                            }
                        }
                    }
                }
            }
        }

        /// <summary>
        /// Prices a speed-up only for a crafting slot with no speed-up bought; otherwise it returns
        /// -1.
        /// </summary>
        public static int ComputeSpeedUpCost(uint escrowType, int index)
        {
            var escrowSlots = escrowType >= s_localPlayerEscrowSlots.length ? null : s_localPlayerEscrowSlots[escrowType];
            var slotData = escrowSlots == null || index >= escrowSlots.length ? null : escrowSlots[index];
            if (slotData != null && slotData.state == RxInventoryEscrow.SlotState.crafting && double.IsNaN(slotData.speedUpPurchaseDate))
            {
                // The remaining time is multiplied by 0.001 before the curve lookup; for example,
                // a delivery 90000 ahead is priced as 90.
                return RxCostCurveManager.GetCostForCurve(slotData.speedUpPriceCurve, (slotData.deliveryDate - RxDate.Now()) * 0.001, true);
            }
            return -1;
        }

        /// <summary>
        /// A free speed-up is allowed even with no hero; otherwise the cost must be positive and no
        /// more than the hero's platinum.
        /// </summary>
        public static bool CanSpeedUpEscrowSlot(uint escrowType, int index)
        {
            int cost = ComputeSpeedUpCost(escrowType, index);
            if (cost == 0)
            {
                return true;
            }
            RxHeroLocal localHero = RxHeroLocal.FindPlayer();
            return cost > 0 && localHero != null && cost <= localHero.platinum;
        }

        /// <summary>
        /// Builds the name-to-set map that IsItemInSet and GetItemSetForItem read; they find no map
        /// until this has run.
        /// </summary>
        public static void InitializeItemSetTable()
        {
            m_itemNameToItemSetMap = Object_fn.Object();
            // Row 0 is skipped. If a name appears in more than one row, the later row's set wins.
            for (int i = 1; i < RxGlobalAssets.s_itemSetsCSV.rows; i++)
            {
                string itemSetName = RxGlobalAssets.s_itemSetsCSV.GetColString("setName", i);
                string currentItems = RxGlobalAssets.s_itemSetsCSV.GetColString("currentItems", i);
                // Both current and legacy item names, comma-separated, map to the same set name.
                if (PSConverter.ToBoolean(currentItems) && (currentItems.Length > 0))
                {
                    foreach (string currentItem in currentItems.Split(','))
                    {
                        new PSSetIndex().SetIndexToString(m_itemNameToItemSetMap, currentItem, itemSetName);
                    }
                }
                string legacyItems = RxGlobalAssets.s_itemSetsCSV.GetColString("legacyItems", i);
                if (PSConverter.ToBoolean(legacyItems) && (legacyItems.Length > 0))
                {
                    foreach (string legacyItem in legacyItems.Split(','))
                    {
                        new PSSetIndex().SetIndexToString(m_itemNameToItemSetMap, legacyItem, itemSetName);
                    }
                }
            }
        }

        public static bool IsItemInSet(string itemName)
        {
            if (Dynamic.hasOwnProperty(m_itemNameToItemSetMap, itemName))
            {
                return true;
            }
            // Without a global flag the pattern replaces only the first underscore-and-digits run:
            // "helm_3" becomes "helm", but "a_1_2" becomes "a_2".
            string baseItemName = _root.String.replace(itemName, new RegExp("_[0-9]+", ""), "");
            return Dynamic.hasOwnProperty(m_itemNameToItemSetMap, baseItemName);
        }

        public static string GetItemSetForItem(string itemName)
        {
            if (Dynamic.hasOwnProperty(m_itemNameToItemSetMap, itemName))
            {
                return new PSGetIndex().GetIndexImplicitToString(m_itemNameToItemSetMap, itemName);
            }
            string baseItemName = _root.String.replace(itemName, new RegExp("_[0-9]+", ""), "");
            return new PSGetIndex().GetIndexImplicitToString(m_itemNameToItemSetMap, baseItemName);
        }

        public static string GetDisplayNameForItemSet(string itemSetName)
        {
            return RxGlobalAssets.s_itemSetsCSV.GetMappedString("displayName", itemSetName);
        }

        /// <summary>
        /// Set names missing from the table give 0.
        /// </summary>
        public static int GetNumItemsInSet(string itemSetName)
        {
            int rowIndex = RxGlobalAssets.s_itemSetsCSV.GetRowNumberFromFirstColumnMapping(itemSetName);
            if (rowIndex != -1)
            {
                int numItems = RxGlobalAssets.s_itemSetsCSV.GetColInt("numberOfItemsInSet", rowIndex, 0);
                return numItems;
            }
            return 0;
        }

        public static int GetItemSetEquipmentScore(string itemSetName)
        {
            int rowIndex = RxGlobalAssets.s_itemSetsCSV.GetRowNumberFromFirstColumnMapping(itemSetName);
            if (rowIndex != -1)
            {
                int equipmentScore = RxGlobalAssets.s_itemSetsCSV.GetColInt("equipmentScore", rowIndex, 0);
                return equipmentScore;
            }
            return 0;
        }

        /// <summary>
        /// Set names missing from the table give "none".
        /// </summary>
        public static string GetItemSetType(string itemSetName)
        {
            int rowIndex = RxGlobalAssets.s_itemSetsCSV.GetRowNumberFromFirstColumnMapping(itemSetName);
            if (rowIndex != -1)
            {
                string setType = RxGlobalAssets.s_itemSetsCSV.GetColString("type", rowIndex);
                return setType;
            }
            return "none";
        }

        private static void ResetLocalPlayerEscrowSlots()
        {
            // One empty slot list is made per escrow type up to the type maximum, so escrowType
            // indexes this vector directly.
            s_localPlayerEscrowSlots = new Vector<Vector<RxInventoryEscrow_SlotData>>(RxInventoryEscrow.Type.max, false);
            for (int index = 0; index < s_localPlayerEscrowSlots.length; index++)
            {
                s_localPlayerEscrowSlots[index] = new Vector<RxInventoryEscrow_SlotData>(0, false);
            }
        }

        /// <summary>
        /// Anything other than bags and vault counts as equipment, including numbers that are not
        /// inventory types.
        /// </summary>
        private static bool IsTypeEquipmentInventory(uint type)
        {
            bool result;
            switch (type)
            {
                case RxInventoryType.kInventoryType_General:
                {
                    result = false;
                    break;
                }
                case RxInventoryType.kInventoryType_Vault:
                {
                    result = false;
                    break;
                }
                default:
                {
                    result = true;
                    break;
                }
            }
            return result;
        }

        /// <summary>
        /// Updates the matching inventory from the server. Local players may get any inventory
        /// type, but remote players get only equipment types; other remote updates find no
        /// inventory and are logged as errors.
        /// </summary>
        private static void OnInventoryUpdateMessage(RxInventory_InventoryUpdateMessage msg)
        {
            if (msg != null)
            {
                // Messages with a negative player index or an out-of-range inventory type are
                // dropped without a log.
                if (msg.playerIndex >= 0 && msg.inventoryType < RxInventory_Type.__ENUM_MEMBER_COUNT)
                {
                    RxInventory inventory = null;

                    bool localPlayer = msg.playerIndex == RxSimulation.GetPlayerIndex();
                    if (localPlayer)
                    {
                        RxLog.Debug("inventory update: " + RxInventory_Type.toString((int)msg.inventoryType));
                        inventory = GetLocalPlayerInventory((int)msg.inventoryType);
                    }
                    else if (IsTypeEquipmentInventory(msg.inventoryType))
                    {
                        inventory = GetRemotePlayerEquipmentInventory(msg.playerIndex);
                    }

                    if (inventory != null)
                    {
                        inventory.UpdateFromInventoryUpdateMessage(msg);

                        var hero = RxHero.FindPlayerByIndex(msg.playerIndex);
                        if (hero != null)
                        {
                            // The hero's callback is deferred for every player, while only local
                            // updates are broadcast to entities.
                            RxDeferredCallbackQueue.Push(new Action(hero.OnInventoryUpdated));
                        }
                        if (localPlayer)
                        {
                            RxEntity.BroadcastMessage(new RxMessage_InventoryUpdated());
                        }
                    }
                    else
                    {
                        RxLog.Error("Failed to update inventory for player", Object_fn.Object(new string[] { "playerIndex", "localPlayer", "inventoryType" }, new object[] { msg.playerIndex, localPlayer, msg.inventoryType }));
                    }
                }
            }
        }

        /// <summary>
        /// Item data is applied only after the item's asset package is ready. If no package can be
        /// loaded, the update is dropped.
        /// </summary>
        private static void OnItemDescriptionUpdateMessage(RxInventory_ItemDescriptionUpdateMessage msg)
        {
            // The package loads at highest priority when the message names the local player as its
            // high-priority player, and at normal priority otherwise.
            int priority = (msg.desc.highPriorityPlayer != RxSimulation.GetPlayerIndex()) ? engine.asset.RxAsset.PRIORITY_NORMAL : engine.asset.RxAsset.PRIORITY_HIGHEST;
            string itemName = msg.desc.summaryInfo.fullName;
            var package = RxItemPackageAsset.Load(itemName, priority);
            if (package != null)
            {
                // When the package is ready, this updates the shared item record first and then
                // lets each inventory handle the message, so inventories see the new data.
                Action gotItem = () =>
                {
                    var item = RxItemRecord.GetFromNetId(msg.desc.gukey, true);
                    if (item != null)
                    {
                        item.UpdateFromDescription(msg.desc);
                        item.SetDirty(false);
                        item.SetLoaded(true);
                    }

                    // A remote hero is told at once when its inventory changed, while the local
                    // hero is told later through the deferred queue.
                    for (int index = 0; index < s_remotePlayerEquipmentInventories.length; ++index)
                    {
                        var inventory = s_remotePlayerEquipmentInventories[index];
                        if (inventory != null)
                        {
                            if (inventory.HandleItemDescriptionUpdateMessage(msg))
                            {
                                var hero = RxHero.FindPlayerByIndex(index);
                                if (hero != null)
                                {
                                    hero.OnInventoryUpdated();
                                }
                            }
                        }
                    }
                    bool changed = false;
                    RxInventory inv = null;
                    RxInventory changedInv = null;

                    // Every local inventory is offered the message, so one item update can change
                    // several of them.
                    foreach (RxInventory localInventory in s_localPlayerInventories)
                    {
                        inv = localInventory;
                        if (inv != null)
                        {
                            if (inv.HandleItemDescriptionUpdateMessage(msg))
                            {
                                changed = true;
                                changedInv = inv;
                            }
                        }
                    }
                    if (changed)
                    {
                        RxEntity.BroadcastMessage(new RxMessage_InventoryUpdated());
                        var localHero = RxHero.FindPlayer();
                        if (localHero != null)
                        {
                            // Item abilities are loaded or unloaded only for the last local
                            // inventory that changed, and only when a local hero exists.
                            RxDeferredCallbackQueue.Push(new Action(localHero.OnInventoryUpdated));
                            // changedInv here is the last local inventory that changed.
                            changedInv.LoadOrUnloadItemAbilities(item, new Action<string, bool, RxActorState>(RxAbilities.LoadOrUnloadAbilityVFX));
                        }
                    }
                };
                package.RequestGameData();
                package.OnReady(gotItem);
            }
        }

        /// <summary>
        /// Responses arrive only as long as the lockbox dialog is open; with no dialog they are
        /// ignored.
        /// </summary>
        public static void OnOpenLockboxResponse(RxInventory_OpenLockboxResponse msg)
        {
            var dialog = Rx3DDialogManager.instance.GetDialogByName("lockbox") as RxLockboxDialog;
            if (dialog == null)
            {
                return;
            }
            // Error results go to the dialog, and the insufficient-funds result also passes it the
            // currency of the open cost; any other result is treated as a reward.
            switch (msg.result)
            {
                case RxInventory_OpenLockboxResponse.RESULT_GENERAL_ERROR:
                case RxInventory_OpenLockboxResponse.RESULT_PURCHASE_FAILED:
                {
                    RxLog.Error("InventoryManager OnOpenLockboxResponse resulted in a purchase failure");
                    dialog.OnError(RxLocalizationManager.GetStringByName("lockbox_dialog_error_general"));
                    break;
                }
                case RxInventory_OpenLockboxResponse.RESULT_INSUFFICIENT_FUNDS:
                {
                    int openCostCurrency = dialog.GetOpenCostCurrency();
                    dialog.OnInsufficientFunds(openCostCurrency);
                    dialog.OnError(RxLocalizationManager.GetStringByName("lockbox_dialog_error_insufficient_funds"));
                    break;
                }
                case RxInventory_OpenLockboxResponse.RESULT_INVENTORY_FULL:
                {
                    dialog.OnInventoryFull();
                    dialog.OnError(RxLocalizationManager.GetStringByName("lockbox_dialog_error_general"));
                    break;
                }
                case RxInventory_OpenLockboxResponse.RESULT_INVENTORY_MAX_REACHED_FOR_ITEM:
                {
                    dialog.OnItemAtInventoryCap();
                    break;
                }
                default:
                {
                    // The reward panel is shown only after the reward item's package is ready, and
                    // not at all if it cannot load.
                    var assetRequest = RxItemPackageAsset.Load(msg.desc.summaryInfo.fullName, engine.asset.RxAsset.PRIORITY_HIGHEST);
                    if (assetRequest != null)
                    {
                        Action unlockReady = () =>
                        {
                            dialog.ShowRewardPanel(msg.desc);
                        };
                        assetRequest.RequestGameData();
                        assetRequest.OnReady(unlockReady);
                    }
                    break;
                }
            }
        }

        /// <summary>
        /// True as soon as one configured bag item that the player can equip compares better than
        /// the equipped gear.
        /// </summary>
        public static bool LocalPlayerHasBetterEquippableItem()
        {
            var inventory = GetLocalPlayerInventory(RxInventoryType.kInventoryType_General);
            var equipInventory = GetLocalPlayerEquipmentInventory();
            if (inventory != null && equipInventory != null)
            {
                int capacity = inventory.GetCapacity();
                for (int index = 0; index < capacity; index++)
                {
                    var item = inventory.GetItemAtIndex(index);
                    if (item != null && item.IsConfigured() && equipInventory.IsItemEquippable(item, true, true, true))
                    {
                        int compareStatus = equipInventory.CompareItemToEquipped(item);
                        if (compareStatus == RxEquipmentInventory.ITEM_COMPARISON_BETTER)
                        {
                            return true;
                        }
                    }
                }
            }
            return false;
        }

        public static bool LocalPlayerHasLockbox()
        {
            var inventory = GetLocalPlayerInventory(RxInventoryType.kInventoryType_General);
            if (inventory != null)
            {
                int capacity = inventory.GetCapacity();
                for (int index = 0; index < capacity; index++)
                {
                    var item = inventory.GetItemAtIndex(index);
                    if (item != null && item.IsConfigured() && item.IsLockbox())
                    {
                        return true;
                    }
                }
            }
            return false;
        }

        /// <summary>
        /// Returns true when the bags have an open slot. Otherwise it returns false and shows a
        /// modal alert whose buttons decide between opening the inventory and entering the map
        /// anyway.
        /// </summary>
        public static bool CheckInventoryFullForMap(string mapName)
        {
            bool isFull = false;
            var groundInventory = GetLocalPlayerInventory(RxInventoryType.kInventoryType_General);
            if (groundInventory != null && groundInventory.GetNumOpenSlots() == 0)
            {
                isFull = true;
            }
            if (isFull)
            {
                var goBackAlert = new RxAlert(RxAlert.ButtonDefs.ACCEPT_DECLINE);
                goBackAlert.SetTitleId("dialog_title_inventory_full_warning");
                goBackAlert.SetMessageId("dialog_message_inventory_full_warning");
                goBackAlert.SetAcceptButtonLabel("button_label_goto_inventory");
                goBackAlert.SetDeclineButtonLabel("button_label_play_map");
                // The choice is handled here after this method has already returned false, so the
                // map change request comes from the decline button, not from the caller.
                goBackAlert.SetButtonClickCallback(new Action<RxAlert, uint>((RxAlert alert, uint result) =>
                {
                    if (result == RxAlert.ButtonDefs.ACCEPT)
                    {
                        Rx3DDialogManager.instance.HideAll();
                        RxInventoryPanel.ToggleInventory("items", true, "hud_items");
                    }
                    else if (result == RxAlert.ButtonDefs.DECLINE)
                    {
                        // If the map change fails, the alert is only hidden; on success it stays
                        // up as a busy notice that cannot be closed.
                        int enterMapResult = RxSimulation.RequestMapChange(mapName, -1, 60000u);
                        if (enterMapResult != RxSimulationEnums.MapChangeError.NONE)
                        {
                            goBackAlert.Hide(false);
                        }
                        else
                        {
                            // The entering-map message uses the level group's display name, and
                            // falls back to the map name when the level table has no group.
                            string levelGroupIdentifier = RxGlobalAssets.s_levelsCSV.GetMappedString("groupIdentifier", mapName);
                            levelGroupIdentifier = levelGroupIdentifier != null ? levelGroupIdentifier : mapName;
                            goBackAlert.SetMessageId("dialog_message_entering_map", Array_fn.Array((object)new string[] { RxUI.GetMapDisplayNameStringId(levelGroupIdentifier) }), false);
                            goBackAlert.SetCloseButtonVisible(false);
                            goBackAlert.ToggleBusyIndicator(true);
                        }
                    }
                    else
                    {
                        goBackAlert.Hide(false);
                    }
                }));
                // The accept-and-decline alert is shown as a modal.
                goBackAlert.ShowModal(true, true, -1, false);
            }
            return !isFull;
        }

        /// <summary>
        /// Weak-reference dispatcher for escrow "update" events raised by
        /// SendEscrowStatusUpdateEvents.
        /// </summary>
        private static EventDispatcher s_eventDispatcher;

        /// <summary>
        /// Maps an escrow type to per-slot future delivery times; NaN marks a slot whose delivery
        /// was already announced.
        /// </summary>
        private static Dictionary s_escrowDeliveryTimes;

        /// <summary>
        /// When CheckEscrowSlotDelivery last ran, on the same clock as RxDate.Now.
        /// </summary>
        private static double s_lastEscrowDeliveryCheckDate;

        /// <summary>
        /// Minimum number of seconds between two CheckEscrowSlotDelivery runs.
        /// </summary>
        private const int s_escrowDeliveryCheckPeriod = 1;

        /// <summary>
        /// Maps item names to set names; null until InitializeItemSetTable runs.
        /// </summary>
        private static object m_itemNameToItemSetMap;

        /// <summary>
        /// Items of the identify-all request in flight; they are handed to the callback with the
        /// result and then cleared.
        /// </summary>
        private static Vector<uint> s_identifyAllItems;

        /// <summary>
        /// Whether an identify-all request is waiting for a result; OnIdentifyAllResult clears it.
        /// </summary>
        private static bool s_identifyAllRequestPending;

        /// <summary>
        /// Called with the identify-all result and item list, then cleared.
        /// </summary>
        private static Delegate s_identifyAllCallback;

        /// <summary>
        /// Indexed by player index; entries are created on demand, and a null entry marks a removed
        /// player.
        /// </summary>
        private static Vector<RxEquipmentInventory> s_remotePlayerEquipmentInventories;

        /// <summary>
        /// Indexed by inventory type, with fixed length equal to the type count; entries are
        /// created on first lookup.
        /// </summary>
        private static Vector<RxInventory> s_localPlayerInventories;

        /// <summary>
        /// Indexed first by escrow type, then by slot index, and filled from server slot-status
        /// messages.
        /// </summary>
        private static Vector<Vector<RxInventoryEscrow_SlotData>> s_localPlayerEscrowSlots;
    }
}
