/*
 * Holds a fixed number of item slots together with cached counts of open slots, new items and
 * unidentified items. Slots change one at a time through SetItemAtIndex, or all at once through
 * UpdateFromInventoryUpdateMessage, which rebuilds every slot from a list of network keys. The
 * open-slot count is kept in step with slot occupancy by SetCapacity, SetItemAtIndex and the full
 * update. The new and unidentified counts are recounted by the full update and by
 * HandleItemDescriptionUpdateMessage. When an equipment inventory changes the item in slots 31–44
 * or 57–60, the skill names mapped to those items are passed to the OnSkillRunesChanged hook.
 * Every query is a linear scan over the slots.
 */
using _root;
using engine.ui;
using engine.resource;
using engine.core;
using game.actor;
using game.asset;
using game.messages.inventory;
using game.network;
using System.Collections.Generic;

namespace game.inventory
{
  public class RxInventory : Object
  {
    /// <summary>
    /// Equipment slot indices: the slot map gives the off hand bit 0 and the main hand bit 1;
    /// an equipment inventory holds 61 slots.
    /// </summary>
    public const int ITEM_INDEX_EQUIP_LEFT_HAND = 0;
    public const int ITEM_INDEX_EQUIP_RIGHT_HAND = 1;
    public const int ITEM_INDEX_EQUIP_MAX = 61;
    /// <summary>
    /// Set only by UpdateFromInventoryUpdateMessage; IsConfigured reports false until at least one
    /// full update has arrived.
    /// </summary>
    private bool m_receivedUpdateMessage;
    private Vector<RxItemRecord> m_items;
    /// <summary>
    /// Number of null slots, kept up to date step by step rather than recounted, except during a
    /// full update; GetIndexOfFirstEmptySlot trusts it as a shortcut.
    /// </summary>
    private int m_openSlots;
    /// <summary>
    /// Recounted by the full update and by the description handler, and lowered one at a time by
    /// ClearItemNewFlag.
    /// </summary>
    private int m_numNewItems;
    private int m_numUnidentified;

    public RxInventory(int capacity)
    {
      // Starting from no storage, this allocates `capacity` empty slots and sets the open count to
      // the same value, e.g. 20 → 20 open.
      SetCapacity(capacity);
    }

    public virtual int GetCapacity()
    {
      return m_items == null ? 0 : (int)m_items.length;
    }

    /// <summary>
    /// Growing copies every record to the same index and adds the new slots to the open count, e.g.
    /// 10 slots with 3 open grown to 15 gives 8 open. Shrinking drops every record and sets all
    /// slots open. An equal capacity changes nothing.
    /// </summary>
    public virtual void SetCapacity(int capacity)
    {
      int oldCapacity = GetCapacity();
      if (capacity > oldCapacity)
      {
        Vector<RxItemRecord> oldItems = m_items;
        m_items = new Vector<RxItemRecord>((uint)capacity);
        if (oldItems != null)
        {
          for (int i = 0; i < oldItems.length; ++i)
          {
            m_items[i] = oldItems[i];
          }
        }
        m_openSlots += capacity - oldCapacity;
      }
      else if (capacity < oldCapacity)
      {
        RxLog.Warning("Reduction in inventory capacity!");
        m_items = new Vector<RxItemRecord>((uint)capacity);
        m_openSlots = capacity;
      }
    }

    public virtual int GetNumOpenSlots()
    {
      return m_openSlots;
    }

    public virtual int GetNumNewItems()
    {
      return m_numNewItems;
    }

    public virtual int GetNumUnidentifiedItems()
    {
      return m_numUnidentified;
    }

    /// <summary>
    /// Out-of-range indices and missing storage give false. Non-strict mode accepts any valid
    /// index. Strict mode lets a null item only clear an occupied slot, and a non-null item only
    /// fill an empty slot when that same record (by reference) is not already elsewhere in the
    /// inventory.
    /// </summary>
    public virtual bool CanItemBeSetAtIndex(RxItemRecord item, int index, bool strict)
    {
      if (m_items != null && index >= 0 && index < m_items.length)
      {
        if (strict)
        {
          if (item == null)
          {
            return m_items[index] != null;
          }
          else
          {
            return (m_items[index] == null && GetIndexOfItem(item) < 0);
          }
        }
        return true;
      }
      return false;
    }

    public virtual bool SetItemAtIndex(RxItemRecord item, int index)
    {
      Vector<string> skillRunesChanged = new Vector<string>();   // Array of skill names whose runes have been changed as the result of this message

      // The strict rule means a call can only fill an empty slot or clear a full one. Replacing an
      // item takes a clear followed by a set.
      if (CanItemBeSetAtIndex(item, index, true))
      {
        bool wasItemInSlot = (m_items[index] != null);

        // hack: tell hero to update passive abilities for effects, if this is an equipment slot
        bool checkForPassiveEffect = this is RxEquipmentInventory && ((index >= 31 && index <= 44) || (index >= 57 && index <= 60));
        // The skill name is looked up in the skill-runes table by base definition, and only for
        // the listed equipment slot ranges.
        if (checkForPassiveEffect)
        {
          bool itemsDiffer;
          string skillName = null;

          // Check if new item is different from the current so we know when to update passive effects
          if (m_items[index] != null && item != null)
          {
            itemsDiffer = m_items[index].GetBaseDefinition() != item.GetBaseDefinition();

            if (itemsDiffer)
              skillName = RxGlobalAssets.s_skillRunesCSV.GetMappedString("skillName", item.GetBaseDefinition());
          }
          else
          {
            // When exactly one side is present, the outgoing item's definition is preferred for
            // the lookup, then the incoming one.
            itemsDiffer = m_items[index] != null || item != null;

            if (itemsDiffer)
            {
              if (m_items[index] != null)
                skillName = RxGlobalAssets.s_skillRunesCSV.GetMappedString("skillName", m_items[index].GetBaseDefinition());
              else if (item != null)
                skillName = RxGlobalAssets.s_skillRunesCSV.GetMappedString("skillName", (item as RxItemRecord).GetBaseDefinition());
            }
          }

          if (itemsDiffer && skillName != null)
            skillRunesChanged.push(skillName);
        }

        m_items[index] = item;

        bool isItemInSlot = (m_items[index] != null);
        // The open count moves only when occupancy flips: clearing adds one, filling removes one.
        if (wasItemInSlot != isItemInSlot)
        {
          if (wasItemInSlot)
          {
            ++m_openSlots;
          }
          else
          {
            --m_openSlots;
          }
        }

        // No hero is known on this path, so the hook receives null, unlike the message path, which
        // resolves one by player index.
        if (skillRunesChanged.length > 0)
          OnSkillRunesChanged(skillRunesChanged, null);

        return true;
      }
      return false;
    }

    public virtual int GetIndexOfFirstEmptySlot()
    {
      // A zero open count returns -1 without scanning, so the result depends on the counter being
      // accurate.
      if (m_items == null || m_openSlots == 0)
      {
        return -1;
      }
      for (int i = 0; i < m_items.length; ++i)
      {
        if (m_items[i] == null)
        {
          return i;
        }
      }
      return -1;
    }

    public virtual int GetFirstAvailableSlotForItem(string itemName, int startIndex = 0)  // Finds an existing slot with the item of the needed type that has room in its stack, or finds the empty slot. If no spot is available, -1 is returned
    {
      RxItemRecord record;
      int firstEmptySlotIndex = -1;
      uint stackingCap = RxGlobalAssets.s_itemCSV.GetMappedUInt("stackingCap", itemName);                 // Get the max amount of the item that can be stacked in a single slot (a cap of 1 means it cannot stack)

      // A stacking cap of 0 or 1 means the item does not stack. Nulling the name makes the loop
      // stop at the first empty slot. Example: with cap 5 and slots [A×5, empty, A×3], searching
      // for A goes past the full stack, records slot 1 and returns 2, because a stack with room
      // beats an earlier empty slot.
      if (stackingCap <= 1)
      {
        itemName = null;  // No need to check for room in existing stacks below if the item doesn't stack
      }

      if (m_items != null)
      {
        for (int i = startIndex; i < m_items.length; ++i)
        {
          record = m_items[i];

          if (record == null)
          {
            if (firstEmptySlotIndex == -1)
            {
              firstEmptySlotIndex = i;

              if (itemName == null)
              {
                break;
              }
            }
          }
          else if (record.GetBaseDefinition() == itemName && record.GetQuantity() < stackingCap)
          {
            return i;  // Full stack exists, but there's room in this stack so we don't need to check any further. Use this one!
          }
        }
      }

      // No stack with room was found, so this is the first empty slot at or after startIndex, or
      // -1.
      return firstEmptySlotIndex;
    }

    public virtual RxItemRecord GetItemAtIndex(int index)
    {
      // An out-of-range index gives null, the same result as an empty slot.
      if (m_items == null || index < 0 || index >= m_items.length)
      {
        return null;
      }
      return m_items[index];
    }

    /// <summary>
    /// Returns the first record in slot order whose base definition equals the name; a null name
    /// gives null.
    /// </summary>
    public virtual RxItemRecord GetItemByName(string itemName)
    {
      if (itemName != null)
      {
        if (m_items != null)
        {
          for (int i = 0; i < m_items.length; ++i)
          {
            if (m_items[i] != null && m_items[i].GetBaseDefinition() == itemName)
            {
              return m_items[i];
            }
          }
        }
      }
      return null;
    }

    public virtual RxItemRecord GetItemWithId(uint itemId)
    {
      if (m_items != null)
      {
        for (int i = 0; i < m_items.length; ++i)
        {
          // Matches on the record's network id; the first match in slot order wins.
          if (m_items[i] != null && m_items[i].GetNetId() == itemId)
          {
            return m_items[i];
          }
        }
      }
      return null;
    }

    public virtual Vector<RxItemRecord> GetAllItemsForName(string itemName)
    {
      Vector<RxItemRecord> allItems = new Vector<RxItemRecord>();
      if (itemName != null)
      {
        if (m_items != null)
        {
          for (int i = 0; i < m_items.length; ++i)
          {
            if (m_items[i] != null && m_items[i].GetBaseDefinition() == itemName)
            {
              allItems.push(m_items[i]);
            }
          }
        }
      }
      return allItems;
    }

    /// <summary>
    /// Sums quantities, not records. Two stacks of 3 and 2 give 5. This is the same result as
    /// CountTotalQuantityByName.
    /// </summary>
    public virtual int GetNumItemsWithName(string itemName)
    {
      int sum = 0;
      if (itemName != null)
      {
        if (m_items != null)
        {
          for (int i = 0; i < m_items.length; ++i)
          {
            if (m_items[i] != null && m_items[i].GetBaseDefinition() == itemName)
            {
              sum += (int)m_items[i].GetQuantity();
            }
          }
        }
      }
      return sum;
    }

    /// <summary>
    /// Compares the string returned by the record's own GetType() with itemType.
    /// </summary>
    public virtual Vector<RxItemRecord> GetAllItemsForType(string itemType)
    {
      Vector<RxItemRecord> allItems = new Vector<RxItemRecord>();
      if (itemType != null)
      {
        if (m_items != null)
        {
          for (int i = 0; i < m_items.length; ++i)
          {
            if (m_items[i] != null && m_items[i].GetType() == itemType)
            {
              allItems.push(m_items[i]);
            }
          }
        }
      }
      return allItems;
    }

    public virtual int GetNumItemsWithType(string itemType)
    {
      int sum = 0;
      if (itemType != null)
      {
        if (m_items != null)
        {
          for (int i = 0; i < m_items.length; ++i)
          {
            if (m_items[i] != null && m_items[i].GetType() == itemType)
            {
              sum += (int)m_items[i].GetQuantity();
            }
          }
        }
      }
      return sum;
    }

    /// <summary>
    /// Returns null, not an empty vector, when offerId is null or there is no storage. Otherwise it
    /// returns the matching slot indices, which may be none.
    /// </summary>
    public virtual Vector<uint> GetItemIndicesWithOfferId(string offerId)
    {
      Vector<uint> indices = null;
      if (offerId != null)
      {
        if (m_items != null)
        {
          indices = new Vector<uint>();
          for (int i = 0; i < m_items.length; ++i)
          {
            if (m_items[i] != null && m_items[i].GetOfferId() == offerId)
            {
              indices.push((uint)i);
            }
          }
        }
      }
      return indices;
    }

    public virtual Vector<uint> GetNetIdsOfUnidentifiedItems()
    {
      Vector<uint> netIds = new Vector<uint>();
      if (m_items != null)
      {
        for (int i = 0; i < m_items.length; ++i)
        {
          RxItemRecord item = m_items[i] as RxItemRecord;
          if (item != null)
          {
            // Dirty records are skipped, so only clean records that still need identifying
            // contribute their network ids.
            if (!item.IsDirty() && item.NeedsIdentify())
            {
              netIds.push(item.GetNetId());
            }
          }
        }
      }
      return netIds;
    }

    public virtual Vector<string> GetUniqueConsumableItemNames()
    {
      // The dictionary is used as a set, so each consumable base definition appears once, in the
      // dictionary's key enumeration order.
      Dictionary<string, int> uniqueItemNames = new Dictionary<string, int>();
      if (m_items != null)
      {
        for (int i = 0; i < m_items.length; ++i)
        {
          if (m_items[i] != null && m_items[i].IsConsumable())
          {
            uniqueItemNames[m_items[i].GetBaseDefinition()] = 1;
          }
        }
      }
      Vector<string> itemNameArray = new Vector<string>();
      foreach(string itemName in uniqueItemNames.Keys)
      {
        itemNameArray.push(itemName);
      }
      return itemNameArray;
    }

    /// <summary>
    /// Matches by reference identity, not by name; this is the duplicate check that strict
    /// placement relies on.
    /// </summary>
    public virtual int GetIndexOfItem(RxItemRecord item)
    {
      if (item != null && m_items != null)
      {
        for (int i = 0; i < m_items.length; ++i)
        {
          if (m_items[i] == item)
          {
            return i;
          }
        }
      }
      return -1;
    }

    public virtual int GetIndexOfItemByName(string itemName)
    {
      if (itemName != null)
      {
        if (m_items != null)
        {
          for (int i = 0; i < m_items.length; ++i)
          {
            RxItemRecord item = m_items[i];
            if (item != null && item.GetBaseDefinition() == itemName)
            {
              return i;
            }
          }
        }
      }
      return -1;
    }

    public virtual int CountTotalQuantityByName(string itemName)
    {
      int quantity = 0;
      if (itemName != null)
      {
        if (m_items != null)
        {
          for (int i = 0; i < m_items.length; ++i)
          {
            if (m_items[i] != null && m_items[i].GetBaseDefinition() == itemName)
            {
              quantity += (int)m_items[i].GetQuantity();
            }
          }
        }
      }
      return quantity;
    }

    /// <summary>
    /// Turns the records into their base definitions and delegates to CountItems. A null or empty
    /// list returns null and ignores initRet.
    /// </summary>
    public virtual object CountItemsWithRecords(Vector<RxItemRecord> searchItems, object initRet = null)
    {
      object ret = null;

      if (searchItems != null && searchItems.length > 0)
      {
        Vector<string> searchItemNames = new Vector<string>();

        foreach (RxItemRecord record in searchItems)
        {
          searchItemNames.push(record.GetBaseDefinition());
        }

        ret = CountItems(searchItemNames, initRet);
      }

      return ret;
    }

    /// <summary>
    /// Builds or extends a dynamic object keyed by item name. Requested names that are missing are
    /// set to 0, and existing keys keep their values. Then every slot's quantity is added to its
    /// name's key, if present. Example: requesting potion with initRet {potion: 1} and stacks of 3
    /// and 2 gives {potion: 6}. An empty request returns initRet unchanged.
    /// </summary>
    public virtual object CountItems(Vector<string> searchItems, object initRet = null)
    {
      dynamic ret = initRet;

      if (searchItems != null && searchItems.length > 0)
      {
        if (ret == null)
          ret = Object_fn.Object();

        string itemName;

        // Initialize return to all zeros for all requested item types
        foreach (string searchItem in searchItems)
        {
          itemName = searchItem;
          if (!PlayScript.Dynamic.hasOwnProperty(ret, itemName))
            ret[itemName] = 0;
        }
      
        if (m_items != null)
        {
          for (int i = 0; i < m_items.length; ++i)
          {
            RxItemRecord record = m_items[i];
            if (record != null)
            {
              itemName = record.GetBaseDefinition();

              // Add quantity if in return set
              if (PlayScript.Dynamic.hasOwnProperty(ret, itemName))
                ret[itemName] = ret[itemName] + record.GetQuantity();
            }
          }
        }
      }
      
      return ret;
    }

    /// <summary>
    /// Requires at least one full update. After that, every occupied slot must hold a configured
    /// record whose base definition has a row in the item table. Empty slots are ignored.
    /// </summary>
    public virtual bool IsConfigured()
    {
      if (!m_receivedUpdateMessage)
      {
        return false;
      }
      if (m_items != null)
      {
        for (int i = 0; i < m_items.length; ++i)
        {
          RxItemRecord record = m_items[i];
          if (record != null)
          {
            if (!record.IsConfigured() || !RxGlobalAssets.s_itemCSV.RowExists(record.GetBaseDefinition()))
            {
              return false;
            }
          }
        }
      }
      return true;
    }

    /// <summary>
    /// Unlike IsConfigured, this does not wait for an update message; an inventory with no storage
    /// or no items counts as loaded.
    /// </summary>
    public virtual bool IsLoaded()
    {
      if (m_items != null)
      {
        for (int i = 0; i < m_items.length; ++i)
        {
          RxItemRecord record = m_items[i];
          if (record != null)
          {
            if (!record.IsLoaded())
            {
              return false;
            }
          }
        }
      }
      return true;
    }

    public virtual void LoadOrUnloadItemsAbilities(System.Delegate loadCallback)
    {
      if(loadCallback != null && m_items != null)
      {
        // Iterates every slot, including empty ones; the per-item method ignores null records.
        foreach(RxItemRecord itemRecord in m_items)
        {
          LoadOrUnloadItemAbilities(itemRecord, loadCallback);
        }
      }
    }

    public virtual void LoadOrUnloadItemAbilities(RxItemRecord record, System.Delegate loadCallback)
    {
      // Only loaded records are considered. A non-empty onUseAbility name from the item table is
      // passed to the callback together with true.
      if(loadCallback != null && record != null && record.IsLoaded())
      {
        string onUseAbilityName = RxGlobalAssets.s_itemCSV.GetMappedString("onUseAbility", record.GetBaseDefinition());
        if (onUseAbilityName != null && onUseAbilityName.Length > 0)
        {
          loadCallback.DynamicInvoke(onUseAbilityName, true);
        }
      }
    }

    internal virtual void UpdateFromInventoryUpdateMessage(RxInventory_InventoryUpdateMessage msg)
    {
      // The resize can keep or discard old records, but all three counters are zeroed and rebuilt
      // from the message below. So SetCapacity's adjustment to the open count is overwritten.
      SetCapacity((int)msg.inventory.length);
      m_openSlots = 0;
      m_numNewItems = 0;
      m_numUnidentified = 0;

      bool isEquipmentInventory = this is RxEquipmentInventory;
      Vector<string> skillRunesChanged = new Vector<string>();   // Array of skill names whose runes have been changed as the result of this message
      RxItemRecord newItemRecord = null;

      for (int i = 0; i < msg.inventory.length; ++i)
      {
        uint gukey = msg.inventory[i];
        // Fetch is called with the key before the record is looked up by the same network id.
        RxNetIDManager.instance.Fetch((int)gukey);
        newItemRecord = RxItemRecord.GetFromNetId(gukey);

        // hack: tell hero to update passive abilities for effects, if this is an equipment slot
        bool checkForPassiveEffect = isEquipmentInventory && ((i >= 31 && i <= 44) || (i >= 57 && i <= 60));
        if (checkForPassiveEffect)
        {
          bool itemsDiffer;
          string skillName = null;

          // Check if new item is different from the current so we know when to update passive effects
          if (m_items[i] != null && newItemRecord != null)
          {
            itemsDiffer = m_items[i].GetBaseDefinition() != newItemRecord.GetBaseDefinition();

            // Unlike SetItemAtIndex, this path checks that the skill-runes row exists before
            // mapping the name.
            if (itemsDiffer && newItemRecord.GetBaseDefinition() != null && RxGlobalAssets.s_skillRunesCSV.RowExists(newItemRecord.GetBaseDefinition()))
              skillName = RxGlobalAssets.s_skillRunesCSV.GetMappedString("skillName", newItemRecord.GetBaseDefinition());
          }
          else
          {
            itemsDiffer = m_items[i] != null || newItemRecord != null;

            if (itemsDiffer)
            {
              if (m_items[i] != null)
              {
                if(m_items[i].GetBaseDefinition() != null && RxGlobalAssets.s_skillRunesCSV.RowExists(m_items[i].GetBaseDefinition()))
                {
                  skillName = RxGlobalAssets.s_skillRunesCSV.GetMappedString("skillName", m_items[i].GetBaseDefinition());
                }
              }
              else if (newItemRecord != null && newItemRecord.GetBaseDefinition() != null && RxGlobalAssets.s_skillRunesCSV.RowExists(newItemRecord.GetBaseDefinition()))
                skillName = RxGlobalAssets.s_skillRunesCSV.GetMappedString("skillName", newItemRecord.GetBaseDefinition());
            }
          }

          if (itemsDiffer && skillName != null)
            skillRunesChanged.push(skillName);
        }
        m_items[i] = newItemRecord;

        // Each slot is counted exactly once: an empty slot adds to the open count, and an occupied
        // one may add to the new and unidentified counts.
        if (m_items[i] == null)
        {
          ++m_openSlots;
        }
        else
        {
          if (m_items[i].IsNew())
          {
            m_numNewItems++;
          }

          if (m_items[i].NeedsIdentify())
          {
            m_numUnidentified++;
          }
        }
      }
      m_receivedUpdateMessage = true;

      if (skillRunesChanged.length > 0)
      {
        // The hero is resolved from the player index carried by the message.
        RxHero hero = RxHero.FindPlayerByIndex((int)msg.playerIndex);            // Find the player whose runes have been changed
        OnSkillRunesChanged(skillRunesChanged, hero);
      }
    }

    /// <summary>
    /// Empty by default; subclasses receive the changed skill names and the hero, which is null
    /// when called from SetItemAtIndex.
    /// </summary>
    protected virtual void OnSkillRunesChanged(Vector<string> skillNames, RxHero hero)
    { 
    }

    /// <summary>
    /// Recounts the new and unidentified items from the current slots, and reports whether any slot
    /// holds a record whose network id equals the description's key. The scan does not stop at the
    /// match, so the counts stay complete. The open count is not touched.
    /// </summary>
    internal virtual bool HandleItemDescriptionUpdateMessage(RxInventory_ItemDescriptionUpdateMessage msg)
    {
      bool ret = false;
      m_numNewItems = 0;
      m_numUnidentified = 0;
      if (m_items != null)
      {
        for (int i = 0; i < m_items.length; ++i)
        {
          RxItemRecord item = m_items[i];
          if (item != null)
          {
            if (item.GetNetId() == msg.desc.gukey)
            {
              ret = true;
            }
            if (item.IsNew())
            {
              m_numNewItems++;
            }
            if (item.NeedsIdentify())
            {
              m_numUnidentified++;
            }
          }
        }
      }
      return ret;
    }

    public virtual void ClearItemNewFlag(RxItemRecord itemRecord)
    {
      itemRecord.ClearNewFlag();
      // The counter never goes below zero; if it is already zero, an error is logged instead.
      if(m_numNewItems > 0)
      {
        --m_numNewItems;
      }
      else
      {
        RxLog.Error("New item count mismatch.");
      }
    }
  }
}
