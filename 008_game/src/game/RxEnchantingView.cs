/*
 * Hosts the enchanting sub-views: mode select, socketing, retrofit, fusion, evolution and collect.
 * At most one of them is current and visible at a time. OnSkinPartAdded captures each sub-view and
 * wires its callbacks, and InitializeView, which waits until the children exist, enters mode
 * select and then replays any fusion or evolution transition that was queued earlier. Every mode
 * change goes through SetMode, which closes the old view, initializes the new one and toggles the
 * back controls. Crafting callbacks send a success to the collect view, and the static focus item
 * carries a shard across these transitions.
 */
using System;
using System.Linq;

using PlayScript;

using PlayScript.DynamicRuntime;



using engine.core;
using engine.sound;

using flash.events;
using flash.utils;

using game.inventory;
using game.mission;
using game.network;
using game.ui3d.controls;
using game.ui3d.core;
using game.ui3d.inventory;

namespace game
{
	namespace ui3d
	{
		namespace enchanting
		{
			public class RxEnchantingView : RxXFLElement, RxIUIInventoryView
			{
				/// <summary>
				/// Dispatched once the collect view is both current and initialized, and checked by
				/// IsTutorialEventIsComplete.
				/// </summary>
				public const string EVENT_SHOW_COLLECT = "collectViewShown";
				
				/// <summary>
				/// These values are stored in m_mode as ints. SetMode has no branch for
				/// STATE_TIMER, so entering it hides the current view and shows nothing.
				/// </summary>
				public const uint STATE_MODE_SELECT = 0x0;
				public const uint STATE_SOCKETING = 0x1;
				public const uint STATE_FUSION = 0x2;
				public const uint STATE_EVOLUTION = 0x3;
				public const uint STATE_RETROFIT = 0x4;
				public const uint STATE_TIMER = 0x5;
				public const uint STATE_COLLECT = 0x6;
				
				private game.actor.RxHero m_hero;
				private RxInventoryPanel m_owner;

				/// Host for the current view
				private RxUI3DElement m_currentView;

				/// When focused on an item from the fusion button on an item tile...
				private game.messages.inventory.RxInventory_ItemDescription m_updatedItem;
				private int m_updatedItemSlotIndex;
				
				protected RxBitmap m_background;
				protected RxButton m_backButton;
				protected RxBitmap m_backButtonInset;
				protected RxEnchantingModeSelectView m_modeSelectView;
				protected RxEnchantingSocketView m_socketView;
				protected RxEnchantingRetrofitView m_retrofitView;
				protected RxEnchantingFusionView m_fusionView;
				protected RxEnchantingEvolutionView m_evolutionView;
				protected RxEnchantingCollectView m_collectView;

				/// <summary>
				/// -1 means no mode yet, so the first SetMode(STATE_MODE_SELECT) is never skipped
				/// by the equality check in SetMode.
				/// </summary>
				private int m_mode = -1;
				// Set once we have all child views for states.
				private bool m_statesInitialized;
				/// <summary>
				/// Holds "none", "fusion" or "evolution". It is written by ShowFusionState or
				/// ShowEvolutionState before the states exist, and InitializeView consumes it once.
				/// </summary>
				private string m_queuedStateTransition;
				/// <summary>
				/// If we want to focus on an item between layers.
				/// Only use static during active 3D in the enchanting menu
				/// Bad to use anywhere else
				/// </summary>
				private static RxEnchantingItem m_itemToFocusOn;

				public RxEnchantingView(string xflFileName = "3d_enchanting", string symbolName = null) : base(xflFileName, symbolName, false, 0)
				{
					m_statesInitialized = false;
					m_queuedStateTransition = "none";
					// The field is static, so clearing it here also drops any focus item left by
					// an earlier instance.
					m_itemToFocusOn = null;
				}

				/// <summary>
				/// Ignored while any enchanting tutorial is active. Otherwise the item is kept
				/// statically and placed into a slot the next time fusion or evolution mode is
				/// entered.
				/// </summary>
				public static void SetFocusItem(RxEnchantingItem focusItem)
				{
					if (!RxMissionManager.instance.IsAnEnchantingTutorialActive())
					{
						m_itemToFocusOn = focusItem;
					}
				}

				/// <summary>
				/// Builds a shard selection dialog from the same enchanting XFL file, passes in the
				/// state id, item, callback and max-level restriction, and shows it with
				/// ShowModal(false).
				/// </summary>
				public static void OpenShardSelectPopup(RxItemRecord itemRecord, int slotIndex, string state, Delegate callback, bool restrictNonMax = false)
				{
					RxEnchantingShardSelectDialog dialog = new RxEnchantingShardSelectDialog("3d_enchanting", "selectDialog/shardSelectView", false, 0);
					dialog.name = "shardSelect";
					dialog.restrictNonMax = restrictNonMax;
					dialog.SetStateId(state);
					dialog.SetItem(itemRecord);
					dialog.SetCallback(callback);
					dialog.ShowModal(false);
				}

				/// <summary>
				/// Called once per named skin part. Each sub-view starts hidden and receives its
				/// callbacks here, and any part that never arrives stays null, which is why later
				/// methods null-check these fields.
				/// </summary>
				protected override void OnSkinPartAdded(string name, RxUI3DElement element)
				{
					if (name == "background")
					{
						m_background = element as RxBitmap;
					}
					else if (name == "backButtonInset")
					{
						m_backButtonInset = element as RxBitmap;
						m_backButtonInset.visible = false;
					}
					else if (name == "backButton")
					{
						m_backButton = element as RxButton;
						m_backButton.SetLocaleId("button_label_back");
						m_backButton.SetCallback(OnBackButtonClicked);
						m_backButton.visible = false;
					}
					else if (name == "modeSelectView")
					{
						m_modeSelectView = element as RxEnchantingModeSelectView;
						m_modeSelectView.SetModeSelectCallback(OnModeSelected);
						m_modeSelectView.visible = false;

					}
					else if (name == "socketView")
					{
						m_socketView = element as RxEnchantingSocketView;
						// Socket, retrofit, fusion and evolution views share OnCraftStart but each
						// has its own completion handler with its own extra arguments.
						m_socketView.SetCraftButtonCallback(OnCraftStart, OnSocketComplete);
						m_socketView.visible = false;

					}
					else if (name == "retrofitView")
					{
						m_retrofitView = element as RxEnchantingRetrofitView;
						m_retrofitView.SetCraftButtonCallback(OnCraftStart, OnRetrofitComplete);
						m_retrofitView.visible = false;

					}
					else if (name == "fusionView")
					{
						m_fusionView = element as RxEnchantingFusionView;
						m_fusionView.SetCraftButtonCallback(OnCraftStart, OnFusionComplete);
						m_fusionView.visible = false;

					}
					else if (name == "evolutionView")
					{
						m_evolutionView = element as RxEnchantingEvolutionView;
						m_evolutionView.SetCraftButtonCallback(OnCraftStart, OnEvolutionComplete);
						m_evolutionView.visible = false;
					}
					else if (name == "collectView")
					{
						m_collectView = element as RxEnchantingCollectView;
						m_collectView.SetDoneButtonCallback(OnCollectViewDoneButtonClicked);
						m_collectView.visible = false;
					}

				}

				public virtual void InitializeView(game.actor.RxHero hero, RxInventoryPanel owner)
				{
					m_owner = owner;
					m_hero = hero;
					m_updatedItem = null;
					m_updatedItemSlotIndex = -1;
					// The order matters. Mode select is entered first, then the states are flagged
					// as ready, then a queued transition runs. For example, ShowFusionState before
					// creation queues "fusion", and here SetMode(0) runs, then SetMode(2), and the
					// queue resets to "none".
					if (m_childrenCreated) {
						RxInventoryPod inventoryPod = m_owner.GetInventoryPod();
						if (inventoryPod != null) {
							inventoryPod.SetFilterTypeDropdownVisible(false);
						}
						SetMode((int)STATE_MODE_SELECT);
						m_statesInitialized = true;
						if (m_queuedStateTransition != "none")
						{
							if (m_queuedStateTransition == "fusion")
							{
								SetMode((int)STATE_FUSION);
							}
							else if (m_queuedStateTransition == "evolution")
							{
								SetMode((int)STATE_EVOLUTION);
							}
							m_queuedStateTransition = "none";
						}
					}
					else
					{
						// Children do not exist yet, so the call registers itself with the same
						// hero and owner to run again after creation.
						_root.Array initArgs = PlayScript.Support.CreateArgumentsArray(new Action<game.actor.RxHero, RxInventoryPanel>(InitializeView), new object[] { hero, owner });
						AddInternalInitCallback(new Action<game.actor.RxHero, RxInventoryPanel>(InitializeView), initArgs);
					}
				}

				public virtual void CloseView()
				{
					// Clears the static focus item so a later fusion or evolution entry does not
					// reuse it, then plays the panel close sound.
					m_itemToFocusOn = null;
					RxSoundTable.Play("ui", "uiForgePanelClose");
				}

				/// <summary>
				/// Forwards the item to the current crafting sub-view. In mode select, timer or
				/// collect mode the item is ignored.
				/// </summary>
				public virtual void AssignItemToAvailableSlot(RxItemRecord itemRecord)
				{
					if (m_mode == STATE_SOCKETING)
					{
						m_socketView?.AssignItemToSlot(itemRecord);
					}
					else if (m_mode == STATE_RETROFIT)
					{
						m_retrofitView?.AssignItemToSlot(itemRecord);
					}
					else if (m_mode == STATE_FUSION)
					{
						m_fusionView?.AssignItemToSlot(itemRecord);
					}
					else if (m_mode == STATE_EVOLUTION)
					{
						m_evolutionView?.AssignItemToSlot(itemRecord);
					}
				}

				public virtual int GetMode()
				{
					return m_mode;
				}

				/// <summary>
				/// True only for the four crafting modes, the same set for which SetMode shows the
				/// back controls.
				/// </summary>
				public virtual bool IsModeSelected()
				{
					return m_mode == STATE_SOCKETING || m_mode == STATE_RETROFIT || m_mode == STATE_FUSION || m_mode == STATE_EVOLUTION;
				}

				protected virtual void SetMode(int mode)
				{
					// Re-entering the current mode is a no-op, so the active view is not
					// reinitialized and a newly set focus item is not applied.
					if (m_mode == mode) return;
					
					/// Flip off current mode
					m_mode = mode;
					if (m_currentView != null) {
						((RxIUIInventoryView)m_currentView).CloseView();
						m_currentView.visible = false;		// Hide old view
						m_currentView = null;
					}

					/// Set new mode, initialize with old mode's data and flip visible
					if (m_mode == STATE_MODE_SELECT) {
						if (m_modeSelectView != null) {
							m_modeSelectView.InitializeView(m_hero, m_owner);
							m_currentView = m_modeSelectView;
						}
					}
					else if (m_mode == STATE_SOCKETING) {
						if (m_socketView != null) {
							// Socketing and retrofit discard the focus item. Fusion and evolution
							// apply it only after InitializeView, so it lands in a freshly
							// initialized view.
							m_itemToFocusOn = null;
							m_socketView.InitializeView(m_hero, m_owner);
							m_currentView = m_socketView;
						}
					}
					else if (m_mode == STATE_RETROFIT) {
						if (m_retrofitView != null) {
							m_itemToFocusOn = null;
							m_retrofitView.InitializeView(m_hero, m_owner);
							m_currentView = m_retrofitView;
						}
					}
					else if (m_mode == STATE_FUSION) {
						if (m_fusionView != null) {
							m_fusionView.InitializeView(m_hero, m_owner);
							m_currentView = m_fusionView;
							if (m_itemToFocusOn != null)
							{
								// A slot index of -1 is passed through to the fusion view's slot
								// assignment.
								m_fusionView.AssignItemWrapperToSlot(m_itemToFocusOn, -1);
							}
						}
					}
					else if (m_mode == STATE_EVOLUTION) {
						if (m_evolutionView != null) {
							m_evolutionView.InitializeView(m_hero, m_owner);
							m_currentView = m_evolutionView;
							if (m_itemToFocusOn != null)
							{
								m_evolutionView.AssignItemWrapperToBaseSlot(m_itemToFocusOn);
							}
						}
					}
					else if (m_mode == STATE_COLLECT) {
						if (m_collectView != null) {
							m_collectView.InitializeView(m_hero, m_owner);
							m_currentView = m_collectView;
							
							// If the collect view is already initialized, the shown event fires
							// now. Otherwise a weak-referenced listener for "RxInitialized" fires
							// it later.
							if (m_collectView.IsInitialized())
							{
								DispatchCollectViewShownEvent();
							}
							else
							{
								m_collectView.addEventListener("RxInitialized", new Action<Event>(OnCollectViewInitialized), false, 0, true);
							}
						}
					}
					
					// When the sub-view for the mode is missing, nothing becomes visible, but
					// m_mode has already changed.
					if (m_currentView != null) {
						m_currentView.visible = true;
					}
					
					bool showBackControls = m_mode == STATE_SOCKETING ||
						m_mode == STATE_RETROFIT ||
						m_mode == STATE_FUSION ||
						m_mode == STATE_EVOLUTION;
					
					if (m_backButton != null) {
						m_backButton.visible = showBackControls;
						// Re-enables the back button, which OnCraftStart disables during a craft.
						m_backButton.SetEnabled(true, true);
					}
					if (m_backButtonInset != null) {
						m_backButtonInset.visible = showBackControls;
					}
				}

				private void OnCollectViewInitialized(Event @event)
				{
					DispatchCollectViewShownEvent();
				}

				private void DispatchCollectViewShownEvent()
				{
					// The event object is only created when a listener exists.
					if (hasEventListener(EVENT_SHOW_COLLECT))
					{
						dispatchEvent(new Event(EVENT_SHOW_COLLECT));
					}
				}

				private void OnBackButtonClicked()
				{
					m_itemToFocusOn = null;
					SetMode((int)STATE_MODE_SELECT);
				}

				protected virtual void OnModeSelected(uint state)
				{
					SetMode((int)state);
				}

				/// <summary>
				/// The back button stays disabled until SetMode runs again or a retrofit fails.
				/// </summary>
				protected virtual void OnCraftStart()
				{
					if (m_backButton != null) {
						m_backButton.SetEnabled(false, true);
					}
				}

				protected virtual void OnSocketComplete(bool success, game.messages.crafting.RxCrafting_CraftRecipeResponse msg)
				{
					if (success) {
						TransitionToCollectView(msg.updatedItemDesc);
					}
					else
					{
						SetMode((int)STATE_MODE_SELECT);		// Switch back to the mode select screen on failure
					}
				}

				/// <summary>
				/// A failed retrofit stays in retrofit mode and only re-enables the back button,
				/// while the other crafts return to mode select.
				/// </summary>
				protected virtual void OnRetrofitComplete(bool success, game.messages.crafting.RxCrafting_CraftRecipeResponse msg, int originalNumberOfSockets)
				{
					if (success) {
						TransitionToCollectView(msg.updatedItemDesc, -1, msg.craftType, originalNumberOfSockets);
					}
					else if (m_backButton != null) {
						m_backButton.SetEnabled(true, true);
					}
				}

				protected virtual void OnFusionComplete(bool success, game.messages.crafting.RxCrafting_CraftRecipeResponse msg, int shardLevel)
				{
					if (success) {
						// When the fusion result is a shard it becomes the focus item, so the
						// collect view's done button can return to fusion or evolution with it.
						RxItemRecord shardItemRecord = RxItemRecord.CreateFromObject(msg.updatedItemDesc);
						if (shardItemRecord != null && shardItemRecord.GetType() == "shard")
						{
							SetFocusItem(new RxEnchantingItem(shardItemRecord));
						}
                        // Passes the slot index, craft type, craft type parameter and shard level
                        // as the collect view's result parameters.
                        TransitionToCollectView(msg.updatedItemDesc, (int)msg.updatedItemSlotIndex, msg.craftType, msg.craftTypeParam, shardLevel);
					}
					else
					{
						SetMode((int)STATE_MODE_SELECT);		// Switch back to the mode select screen on failure
					}
				}

				protected virtual void OnEvolutionComplete(bool success, game.messages.crafting.RxCrafting_CraftRecipeResponse msg, string evolutionOriginQuality)
				{
					if (success) {
						RxItemRecord shardItemRecord = RxItemRecord.CreateFromObject(msg.updatedItemDesc);
						if (shardItemRecord != null && shardItemRecord.GetType() == "shard")
						{
							SetFocusItem(new RxEnchantingItem(shardItemRecord));
						}
						// The zeros fill resultParam and resultParam2, so the evolution origin
						// quality arrives as resultParam3.
						TransitionToCollectView(msg.updatedItemDesc, (int)msg.updatedItemSlotIndex, msg.craftType, 0, 0, evolutionOriginQuality);
					}
					else
					{
						SetMode((int)STATE_MODE_SELECT);		// Switch back to the mode select screen on failure
					}
				}

				/// <summary>
				/// SetResultParameters receives m_mode before SetMode changes it, so the collect
				/// view learns which craft mode produced the result. resultType defaults to 999
				/// when the caller gives none.
				/// </summary>
				protected virtual void TransitionToCollectView(game.messages.inventory.RxInventory_ItemDescription updatedItem, int itemSlotIndex = -1, uint resultType = 999, int resultParam = 0, int resultParam2 = 0, string resultParam3 = null)
				{
					if (m_collectView != null) {
						m_collectView.SetResultParameters((uint)m_mode, updatedItem, itemSlotIndex, resultType, resultParam, resultParam2, resultParam3);
					}
					SetMode((int)STATE_COLLECT);
				}

				protected virtual void OnCollectViewDoneButtonClicked()
				{
					// With a focus item and no tutorial, a shard at its maximum jewel level goes
					// to evolution and any lower level goes to fusion. For example, with a maximum
					// of 5, level 5 opens evolution and level 3 opens fusion.
					if (m_itemToFocusOn != null && !RxMissionManager.instance.IsAnEnchantingTutorialActive())
					{
						if (m_itemToFocusOn.GetShard().GetItemLevel() == RxItemStatsUtils.GetMaxJewelLevel(m_itemToFocusOn.GetShard().GetBaseDefinition())) {
							SetMode((int)STATE_EVOLUTION);
						} else {
							SetMode((int)STATE_FUSION);
						}
					}
					else
					{
						SetMode((int)STATE_MODE_SELECT);
					}
				}

				public virtual void LayoutAndResizeSubviews()
				{
					// Layout only runs once an explicit width is set, meaning explicitWidth is not
					// NaN. Sub-views then get fixed x offsets.
					if (!double.IsNaN(explicitWidth))
					{
						if (m_modeSelectView != null)
						{
							m_modeSelectView.x = 75;
						}

						if (m_socketView != null)
						{
							m_socketView.x = 50;
						}

						if (m_fusionView != null)
						{
							m_fusionView.x = 50;
						}

						if (m_evolutionView != null)
						{
							m_evolutionView.x = 47;
						}

						if (m_retrofitView != null)
						{
							m_retrofitView.x = 50;
						}

						if (m_backButton != null)
						{
							m_backButton.x = 98;
						}

						if (m_backButtonInset != null)
						{
							m_backButtonInset.x = 81;
						}

						if (m_collectView != null)
						{
							m_collectView.x = 71;
						}

						if (m_background != null)
						{
							// Stretches the background to the view's size minus its own offset
							// plus 15. For example, width 800 and x 10 give a width of 805.
							m_background.width = width - m_background.x +15;
							m_background.height = height - m_background.y +15;
						}
					}
				}
				
				
				/// <summary>
				///  RxUI3DDisplayable implementation
				/// </summary>
				public override bool IsTutorialEventIsComplete(string eventName)
				{
					// Complete only when the collect view exists, is initialized and is the
					// current view. Any other event name returns false.
					if (eventName == EVENT_SHOW_COLLECT)
					{
						return m_collectView != null && m_collectView.IsInitialized() && m_collectView == m_currentView;
					}
					return false;
				}
				/// <summary>
				///  END: RxUI3DDisplayable implementation
				/// </summary>

				public virtual void ShowFusionState(RxItemRecord itemRecord = null)
				{
					// A given item replaces the focus item. Before the states are initialized, the
					// transition is queued for InitializeView, and if fusion is already the
					// current mode SetMode returns early.
					if (itemRecord != null) {
						m_itemToFocusOn = new RxEnchantingItem(itemRecord);
					}
					if (m_statesInitialized) {
						SetMode((int)STATE_FUSION);
					}
					else
					{
						m_queuedStateTransition = "fusion";
					}
				}

				/// <summary>
				/// Mirrors ShowFusionState for evolution, queuing "evolution" until the states
				/// exist.
				/// </summary>
				public virtual void ShowEvolutionState(RxItemRecord itemRecord = null)
				{
					if (itemRecord != null) {
						m_itemToFocusOn = new RxEnchantingItem(itemRecord);
					}
					if (m_statesInitialized) {
						SetMode((int)STATE_EVOLUTION);
					}
					else
					{
						m_queuedStateTransition = "evolution";
					}
				}

			} // class RxEnchantingView
		} // namespace enchanting
	} // namespace ui3d
} // namespace game
