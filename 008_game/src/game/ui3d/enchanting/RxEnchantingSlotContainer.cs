/*
 * Manages an enchanting panel that has one template (base item) slot and a set of numbered
 * ingredient slots, all collected from named skin parts, with every slot's click routed to one
 * shared handler. OnSkinPartAdded gathers the slots first. OnChildrenCreated then copies them into
 * the working list and attaches per-index background, channel, quantity and lightning parts.
 * Public setters called before the children exist are handed to AddInternalInitCallback instead of
 * running. Placing a base item fills the slots from its socket shards and remembers them as the
 * originals; later shard or wrapper placements mark items through RxCraftingManager and dispatch
 * fill events.
 */
using _root;
using flash.events;
using flash.filters;
using game.asset;
using game.crafting;
using game.data;
using game.inventory;
using game.network;
using game.ui3d.core;
using game.ui3d.controls;
using PlayScript;
using PlayScript.DynamicRuntime;
using System.Runtime.CompilerServices;

namespace game.ui3d.enchanting
{
	public class RxEnchantingSlotContainer : RxXFLElement
	{
		/// <summary>
		/// Event type dispatched after an item or wrapper is placed in the template slot, and only
		/// when a listener is registered.
		/// </summary>
		public new const string SOCKET_BASE_FILLED = "socketbasefilled";
		
		/// <summary>
		/// Event type dispatched after a shard or wrapper fills an ingredient slot, and only when a
		/// listener is registered.
		/// </summary>
		public new const string SOCKET_SLOT_FILLED = "socketslotfilled";
		
		/// <summary>
		/// Invoked from OnIngredientSlotClicked with the clicked slot's index in the working list,
		/// which is -1 when the slot is not in that list.
		/// </summary>
		private System.Delegate m_slotClickCallback = null;
		
		private RxEnchantingItemSlot m_templateItemSlot = null;
		
		private RxTextLabel m_titleField = null;
		
		/// <summary>
		/// Working list, built in OnChildrenCreated and rebuilt by FilterIngredientSlots; its
		/// indices are the ones passed to RxCraftingManager and to the click callback.
		/// </summary>
		private Vector<RxEnchantingItemSlot> m_ingredientSlots;
		
		/// <summary>
		/// Socket contents captured per index by AssignItemToBaseSlot, so a click can restore a
		/// slot to its original shard; entries are nulled by ResetView.
		/// </summary>
		private Vector<RxItemRecord> m_originalIngredients = new Vector<RxItemRecord>(0u, false);
		
		/// <summary>
		/// Every slot found among the skin parts, stored at the numeric suffix of its name; indices
		/// that never appear stay null.
		/// </summary>
		private Vector<RxEnchantingItemSlot> m_initialIngredientSlots = new Vector<RxEnchantingItemSlot>(0u, false);
		
		public RxEnchantingSlotContainer(string xflFileName = null, string symbolName = null, bool preloadBitmaps = false, uint frame = (uint)0u) : base(xflFileName, symbolName, preloadBitmaps, frame)
		{
		}
		
		/// <summary>
		/// Dispatches by skin-part name. A name that starts with "ingredientSlot" has the
		/// 14-character prefix cut off, so "ingredientSlot3" is stored at index 3.
		/// </summary>
		protected override void OnSkinPartAdded(string name, RxUI3DElement element)
		{
			if (name == "templateSlot")
			{
				m_templateItemSlot = element as RxEnchantingItemSlot;
				m_templateItemSlot.SetItemRecord(null);
				m_templateItemSlot.SetPrimaryNode(true);
				m_templateItemSlot.SetActive(true, 0);
				// The template shares the ingredient click handler; because it is not in the
				// working list, clicking it resets the whole view.
				m_templateItemSlot.SetCallback(new System.Action<RxEnchantingItemSlot>(OnIngredientSlotClicked), Array_fn.Array(new RxUI3DElement[]{element}));
			}
			else if (name == "titleField")
			{
				m_titleField = element as RxTextLabel;
			}
			else if (String.indexOf(name, "ingredientSlot", 0d) == 0)
			{
				int index = PSConverter.ToInt(String.substr(name, 14, int.MaxValue));
				AddIngredientSlot(element as RxEnchantingItemSlot, index);
			}
		}
		
		public virtual void SetTitleId(string localeId, Array @params = null)
		{
			// The arguments are packed first so that, before children exist, the same call can be
			// handed to AddInternalInitCallback with its arguments intact.
			Array safe_args__ = Support.CreateArgumentsArray(new System.Action<string, Array>(SetTitleId), new object[]{localeId, @params});
			if (m_childrenCreated)
			{
				if (m_titleField != null)
				{
					m_titleField.SetLocaleId(localeId, @params, false);
				}
			}
			else
			{
				AddInternalInitCallback(new System.Action<string, Array>(SetTitleId), safe_args__);
			}
		}
		
		public virtual void SetBuyButtonsVisible(bool value)
		{
			Array safe_args__ = Support.CreateArgumentsArray(new System.Action<bool>(SetBuyButtonsVisible), new object[]{value});
			if (m_childrenCreated)
			{
				int i = 0;
				// Iterates the working list, so slots hidden by the last filter keep their
				// previous button state.
				while (i < m_ingredientSlots.length)
				{
					RxEnchantingItemSlot templateSlot = m_ingredientSlots[i];
					if (templateSlot != null)
					{
						templateSlot.SetBuyButtonVisible(value, -1, null, null);
					}
					i++;
				}
			}
			else
			{
				AddInternalInitCallback(new System.Action<bool>(SetBuyButtonsVisible), safe_args__);
			}
		}
		
		protected override void OnChildrenCreated(bool success)
		{
			base.OnChildrenCreated(success);
			if (success)
			{
				// concat() makes a copy, so later filtering replaces the working list without
				// altering the full slot set.
				m_ingredientSlots = m_initialIngredientSlots.concat();
				// Keeps the originals the same length as the working list, so the same index
				// refers to the same slot in both.
				m_originalIngredients.length = m_ingredientSlots.length;
				int i = 0;
				while (i < m_ingredientSlots.length)
				{
					RxEnchantingItemSlot ingredientSlot = m_ingredientSlots[i];
					if (ingredientSlot != null)
					{
						// Per-slot art is named with the slot index as suffix; for example, slot 2
						// takes "background2", "channel2", "quantityLabel2" and
						// "quantityBackground2".
						ingredientSlot.ReplaceSkinPart("background", getChildByName("background" + PSConverter.ImplicitToString(i)));
						ingredientSlot.ReplaceSkinPart("channel", getChildByName("channel" + PSConverter.ImplicitToString(i)));
						ingredientSlot.ReplaceSkinPart("quantityLabel", getChildByName("quantityLabel" + PSConverter.ImplicitToString(i)));
						ingredientSlot.ReplaceSkinPart("quantityBackground", getChildByName("quantityBackground" + PSConverter.ImplicitToString(i)));
						// Each child of "lightningN" is handed to slot N under the child's own
						// name.
						RxUI3DElement lightningContainer = getChildByName("lightning" + PSConverter.ImplicitToString(i));
						if (lightningContainer != null)
						{
							int j = 0;
							while (j < lightningContainer.numChildren)
							{
								RxUI3DElement lightningGlow = lightningContainer.getChildAt(j);
								ingredientSlot.ReplaceSkinPart(lightningGlow.name, lightningGlow);
								j++;
							}
						}
					}
					i++;
				}
			}
		}
		
		public virtual void PlayConfirmAnim(System.Delegate playConfirmCallback)
		{
			if (m_templateItemSlot == null)
			{
				return ;
			}
			// Only the template gets the completion callback, so the caller is notified through
			// the template's animation alone.
			m_templateItemSlot.PlayConfirmAnim(0, 0, playConfirmCallback);
			int i = 0;
			while (i < m_ingredientSlots.length)
			{
				RxEnchantingItemSlot ingredientSlot = m_ingredientSlots[i];
				if (ingredientSlot != null && ingredientSlot.GetData() != null)
				{
					// The template's origin is converted into the ingredient slot's coordinate
					// space and passed as the start position of that slot's animation.
					engine.math.RxVector4 startpos = m_templateItemSlot.localToCoordinateSpace(0, 0, ingredientSlot);
					ingredientSlot.PlayConfirmAnim(startpos.x, startpos.y, null);
				}
				i++;
			}
		}
		
		public virtual void PlayActionCompleteAnim(System.Delegate animCompleteCallback)
		{
			// As in PlayConfirmAnim, only the template slot receives the completion callback;
			// filled ingredient slots get null.
			m_templateItemSlot.PlayActionCompleteAnim(animCompleteCallback);
			int i = 0;
			while (i < m_ingredientSlots.length)
			{
				RxEnchantingItemSlot ingredientSlot = m_ingredientSlots[i];
				if (ingredientSlot != null && ingredientSlot.GetData() != null)
				{
					ingredientSlot.PlayActionCompleteAnim(null);
				}
				i++;
			}
		}
		
		private void AddIngredientSlot(RxEnchantingItemSlot element, int index)
		{
			// Setting the length to index and then writing at index appends one element; for
			// example, with length 0 and index 2, the length becomes 2 and the write makes it 3,
			// leaving indices 0 and 1 null.
			if (m_initialIngredientSlots.length <= index)
			{
				m_initialIngredientSlots.length = (uint)index;
			}
			m_initialIngredientSlots[index] = element;
			m_initialIngredientSlots[index].SetItemRecord(null);
			// The slot passes itself as the callback argument, so the handler can find its index.
			element.SetCallback(new System.Action<RxEnchantingItemSlot>(OnIngredientSlotClicked), Array_fn.Array(new RxEnchantingItemSlot[]{element}));
		}

		/// <summary>
		/// Keeps, in their initial order, only the slots whose original index is in originalIndices
		/// and hides the rest. For example, [0, 2] over four slots makes slot 2 working index 1. A
		/// null array leaves the list as it is.
		/// </summary>
		public virtual void FilterIngredientSlots(Array originalIndices)
		{
			Array safe_args__ = Support.CreateArgumentsArray(new System.Action<Array>(FilterIngredientSlots), new object[]{originalIndices});
			if (m_childrenCreated)
			{
				if (originalIndices != null)
				{
					m_ingredientSlots = new Vector<RxEnchantingItemSlot>(0u, false);
					int i = 0;
					while (i < m_initialIngredientSlots.length)
					{
						RxEnchantingItemSlot slot = m_initialIngredientSlots[i];
						if (originalIndices.indexOf(i, 0) == -1)
						{
							slot.visible = false;
						}
						else
						{
							slot.visible = true;
							m_ingredientSlots.push(slot);
						}
						i++;
					}
				}
			}
			else
			{
				AddInternalInitCallback(new System.Action<Array>(FilterIngredientSlots), safe_args__);
			}
		}
		
		public virtual RxItemRecord GetTemplateItem()
		{
			return (m_templateItemSlot == null) ? null : m_templateItemSlot.GetItemRecord();
		}
		
		public virtual Vector<RxEnchantingItemSlot> GetIngredientSlots()
		{
			return m_ingredientSlots;
		}
		
		public virtual RxEnchantingItemSlot GetIngredientSlotAtIndex(int index)
		{
			// Negative or out-of-range indices return null instead of throwing.
			if (index > -1 && index < m_ingredientSlots.length)
			{
				return m_ingredientSlots[index];
			}
			return null;
		}

		public virtual int GetIndexOfSlot(RxEnchantingItemSlot slot)
		{
			return m_ingredientSlots.indexOf(slot);
		}
		
		public virtual bool IsSlotTemplateSlot(RxEnchantingItemSlot slot)
		{
			return slot == m_templateItemSlot;
		}
		
		public virtual Vector<RxItemRecord> GetOriginalIngredients()
		{
			return m_originalIngredients;
		}
		
		private void OnIngredientSlotClicked(RxEnchantingItemSlot ingredientSlot)
		{
			// The template slot and any filtered-out slot give -1 here, and that clears the whole
			// view.
			int index = m_ingredientSlots.indexOf(ingredientSlot);
			if (index == -1)
			{
				ResetView(true);
			}
			else if (ingredientSlot == null || ingredientSlot.GetItemRecord() == null || !ingredientSlot.GetItemRecord().IsFake())
			{
				RxItemRecord templateItem = (m_templateItemSlot == null) ? null : m_templateItemSlot.GetItemRecord();
				if (templateItem != null)
				{
					// With a base item present, the original shard is restored if the index is
					// past the base item's socket attribute count or the slot holds something
					// other than its original; the marks for that index are then cleared.
					if (index > templateItem.GetNumSocketAttributes() || m_originalIngredients[index] != ingredientSlot.GetItemRecord())
					{
						ingredientSlot.SetItemRecord(m_originalIngredients[index]);
						RxCraftingManager.ClearItemsMarkedForCrafting(index);
						RxCraftingManager.ClearItemsMarkedForEnchanting(index);
					}
				}
			}
			if (m_slotClickCallback != null)
			{
                // The invoke site is created on first use and shared across all instances through
                // the static holder.
                RxEnchantingSlotContainer.SlotClickSites.Site0 = RxEnchantingSlotContainer.SlotClickSites.Site0 ?? new PSInvoke(1);
                // The callback receives a single int, which is -1 for clicks outside the working
                // list.
                RxEnchantingSlotContainer.SlotClickSites.Site0.InvokeAction1<int>(m_slotClickCallback, index);
			}
		}
		
		public virtual void ResetView(bool resetFilter = true)
		{
			// Clears every working slot, the template and the remembered originals, then drops all
			// crafting and enchanting marks.
			int i_resets = 0;
			while (i_resets < m_ingredientSlots.length)
			{
				RxEnchantingItemSlot ingredientSlot = m_ingredientSlots[i_resets];
				if (ingredientSlot != null)
				{
					ingredientSlot.SetItemRecord(null);
					ingredientSlot.SetActive(false, 0);
					ingredientSlot.SetBuyButtonVisible(false, -1, null, null);
					ingredientSlot.SetQuantityLabelVisible(false, -1, -1);
					ingredientSlot.SetOriginalItem(null);
				}
				i_resets++;
			}
			if (m_templateItemSlot != null)
			{
				m_templateItemSlot.SetItemRecord(null);
			}
			i_resets = 0;
			while (i_resets < m_originalIngredients.length)
			{
				m_originalIngredients[i_resets] = null;
				i_resets++;
			}
			// Passes -1 in the places where other methods pass a single slot index.
			RxCraftingManager.ClearItemsMarkedForCrafting(-1);
			RxCraftingManager.ClearTemplateItemsMarkedForCrafting();
			RxCraftingManager.ClearItemsMarkedForEnchanting(-1);
		}
		
		public virtual void AssignShardToSlot(RxItemRecord itemRecord, int slotIndex = -1)
		{
			Array safe_args__ = Support.CreateArgumentsArray(new System.Action<RxItemRecord, int>(AssignShardToSlot), new object[]{itemRecord, slotIndex});
			if (!(m_childrenCreated))
			{
				AddInternalInitCallback(new System.Action<RxItemRecord, int>(AssignShardToSlot), safe_args__);
				return ;
			}
			if (itemRecord != null)
			{
				string type = itemRecord.GetType();
				RxItemRecord baseItemRecord = m_templateItemSlot.GetItemRecord();
				// Only records of type "shard" are placed, and only while a base item sits in the
				// template slot; anything else is ignored.
				if (type == "shard" && baseItemRecord != null)
				{
					int numSockets = baseItemRecord.GetNumSockets();
					// The shard's shape comes from the socket properties table, in the row mapped
					// from the shard's base definition.
					int socketRow = RxGlobalAssets.s_socketPropertiesCSV.GetRowNumberFromFirstColumnMapping(itemRecord.GetBaseDefinition());
					string shape = RxGlobalAssets.s_socketPropertiesCSV.GetColString("shape", socketRow);
					int minIndex;
					int maxIndex;
					// With an explicit index, that slot is emptied and unmarked first and is the
					// only one tried. Otherwise every working slot is scanned from 0.
					if (slotIndex != -1)
					{
						RxCraftingManager.ClearItemsMarkedForCrafting(slotIndex);
						RxCraftingManager.ClearItemsMarkedForEnchanting(slotIndex);
						m_ingredientSlots[slotIndex].SetItemRecord(null);
						minIndex = slotIndex;
						maxIndex = slotIndex;
					}
					else
					{
						minIndex = 0;
						maxIndex = PSConverter.ToInt(m_ingredientSlots.length - 1d);
					}
					int i = minIndex;
					while (i <= maxIndex)
					{
						RxEnchantingItemSlot ingredientSlot = m_ingredientSlots[i];
						// The first empty slot whose shape matches takes the shard, is marked for
						// crafting at its index, and the loop stops, so one shard fills at most
						// one slot.
						if (ingredientSlot != null && ingredientSlot.GetItemRecord() == null && ingredientSlot.GetShape() == shape)
						{
							ingredientSlot.SetItemRecord(itemRecord);
							RxCraftingManager.MarkItemForCrafting(itemRecord, i);
							if (hasEventListener(SOCKET_SLOT_FILLED))
							{
								dispatchEvent(new Event(SOCKET_SLOT_FILLED, false, false));
							}
							break;
						}
						i++;
					}
				}
			}
		}
		
		/// <summary>
		/// Every working slot receives the base item's shard for socket i, or null when no name is
		/// stored there, and that value is also recorded as the original. Slots below the socket
		/// count are activated with that socket's shape; for example, a base with 2 sockets and 4
		/// slots activates slots 0 and 1 only.
		/// </summary>
		public virtual void AssignItemToBaseSlot(RxItemRecord itemRecord)
		{
			string socketName = null;
			RxItemRecord socketRecord = null;
			if (m_templateItemSlot != null)
			{
				m_templateItemSlot.SetItemRecord(itemRecord);
				RxCraftingManager.MarkTemplateForCrafting(itemRecord);
			}
			int i = 0;
			while (i < m_ingredientSlots.length)
			{
				RxEnchantingItemSlot ingredientSlot = m_ingredientSlots[i];
				socketRecord = null;
				socketName = itemRecord.GetSocketShardName(i);
				if (socketName != null && socketName != string.Empty)
				{
					socketRecord = RxItemRecord.CreateFromObject(socketName);
					socketRecord.SetExperience(PSConverter.ToInt(itemRecord.GetSocketShardExperience(i)));
				}
				m_originalIngredients[i] = socketRecord;
				ingredientSlot.SetItemRecord(socketRecord);
				ingredientSlot.SetOriginalItem(socketRecord);
				if (i < itemRecord.GetNumSockets())
				{
					ingredientSlot.SetActive(true, i);
					ingredientSlot.SetShape(itemRecord.GetSocketShape(i));
				}
				else
				{
					ingredientSlot.SetActive(false, i);
				}
				i++;
			}
			if (itemRecord != null && hasEventListener(SOCKET_BASE_FILLED))
			{
				dispatchEvent(new Event(SOCKET_BASE_FILLED, false, false));
			}
		}
		
		/// <summary>
		/// Shows the wrapper's shard in the template, marks it as the base for enchanting, and
		/// activates every working slot when a wrapper is given or deactivates them all when it is
		/// null.
		/// </summary>
		public virtual void AssignItemWrapperToBaseSlot(RxEnchantingItem itemWrapper, int slotIndex = -1)
		{
			if (itemWrapper != null)
			{
				if (m_templateItemSlot != null)
				{
					m_templateItemSlot.SetItemRecord(itemWrapper.GetShard());
				}
				RxCraftingManager.MarkBaseItemForEnchanting(itemWrapper, -1);
				if (hasEventListener(SOCKET_BASE_FILLED))
				{
					dispatchEvent(new Event(SOCKET_BASE_FILLED, false, false));
				}
			}
			else
			{
				m_templateItemSlot.SetItemRecord(null);
			}
			int i = 0;
			while (i < m_ingredientSlots.length)
			{
				RxEnchantingItemSlot slot = m_ingredientSlots[i];
				if (slot != null)
				{
					slot.SetActive(!(itemWrapper == null), i);
				}
				i++;
			}
		}
		
		public virtual void AssignItemWrapperToSlot(RxEnchantingItem itemWrapper, int slotIndex = -1)
		{
			// A negative index selects the first empty, active working slot; if there is none, the
			// index stays negative and nothing is placed.
			if (slotIndex < 0)
			{
				int i = 0;
				while (i < m_ingredientSlots.length)
				{
					RxEnchantingItemSlot ingredientSlot = m_ingredientSlots[i];
					if (ingredientSlot != null && ingredientSlot.GetItemRecord() == null && ingredientSlot.IsActive())
					{
						slotIndex = i;
						break;
					}
					i++;
				}
			}
			if (slotIndex != -1)
			{
				RxEnchantingItemSlot slot = m_ingredientSlots[slotIndex];
				slot.SetItemRecord(itemWrapper.GetShard());
				// The old enchanting mark for this index is cleared before the new input is
				// marked, so each index carries one input.
				RxCraftingManager.ClearItemsMarkedForEnchanting(slotIndex);
				RxCraftingManager.MarkInputItemForEnchanting(itemWrapper, slotIndex);
				if (hasEventListener(SOCKET_SLOT_FILLED))
				{
					dispatchEvent(new Event(SOCKET_SLOT_FILLED, false, false));
				}
			}
		}
		
		/// <summary>
		/// Counts working-list slots that currently hold an item record; null entries and hidden
		/// slots are not counted.
		/// </summary>
		public virtual int GetNumAssignedIngredientSlots()
		{
			int i = 0;
			Vector<RxEnchantingItemSlot>.VectorEnumeratorStruct slotEnumerator = Vector<RxEnchantingItemSlot>.GetValueEnumerator(m_ingredientSlots);
			while (slotEnumerator.MoveNext())
			{
				RxEnchantingItemSlot ingredientSlot = slotEnumerator.Current;
				if (ingredientSlot != null && ingredientSlot.GetItemRecord() != null)
				{
					i++;
				}
			}
			return i;
		}
		
		public virtual void SetSlotClickCallback(System.Delegate callback)
		{
			// The delegate is called with one int argument, the clicked slot's index.
			m_slotClickCallback = callback;
		}
		
		public virtual void SetComparisonData(RxItemRecord item, string primaryHeaderLocaleId, string comparisonHeaderLocaleId)
		{
			// Forwards the comparison item and both tooltip header locale ids to the template slot
			// only.
			m_templateItemSlot.SetComparisonData(item);
			m_templateItemSlot.SetPrimaryTooltipHeader(primaryHeaderLocaleId);
			m_templateItemSlot.SetComparisonTooltipHeader(comparisonHeaderLocaleId);
		}
        
        				/// <summary>
        				/// Holds the lazily created PSInvoke site used to call the slot click
        				/// delegate.
        				/// </summary>
        				private static class SlotClickSites
				{
					public static PSInvoke Site0;
				}
	}

}
