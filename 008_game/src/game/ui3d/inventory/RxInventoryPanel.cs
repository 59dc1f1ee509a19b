/*
 * Runs the inventory panel: a named left-hand view sits beside a shared inventory pod, and clicks,
 * roll-overs and drags from both become equip, use, sell, trash, vault-transfer or forge and
 * enchanting actions, depending on the current view and sell mode. SetView chooses the left view:
 * the actor viewer for "items", or a vault pod, forge view or enchanting view that it builds when
 * m_views has no entry. Calls made before the skin's children exist are queued with
 * AddInternalInitCallback and replayed later. Skill-rune slots are recorded when the items view is
 * built and compared when the panel leaves the stage, to send equip telemetry.
 */
namespace game.ui3d.inventory
{
	using _root;
	using flash.geom;
	using flash.events;
	using engine.tween;
	using engine.tween.easing;
	using engine.core;
	using engine.math;
	using engine.sound;
	using game.actor;
	using game.network;
	using game.inventory;
	using game.ui.core;
	using game.ui.events;
	using game.ui3d.core;
	using game.ui3d.controls;
	using game.ui3d.dialogs;
	using game.ui3d.store;
	using game.ui3d.forge;
	using game.ui3d.enchanting;
	using game.messages.store;
	using game.messages.inventory;
	using game.messages.telemetry;
	using game.store;
	using game.mission;
	using game.core;
	using game.asset;
	using game.localization;
	using game.scene;
	using game.telemetry;
	using PlayScript.DynamicRuntime;
	using System;
	/// <summary>
	/// The skin is built under the name "inventory_panel". OnSkinPartAdded picks up the named
	/// parts, and most methods check those fields for null because a part may be missing.
	/// </summary>
	public class RxInventoryPanel : RxPanel
	{
		/// <summary>
		/// SwapItemsAt dispatches this event only when an item lands in an inventory type other
		/// than 0 or 1 and a listener is registered.
		/// </summary>
		public const string EVENT_ITEM_EQUIPPED = "itemequipped";
		
		/// <summary>
		/// Set by SetView. Skill-rune tracking, item equipping and the tutorial-free paths return
		/// early while this is null, but UpdateTitleFieldText uses it without a check for the items
		/// view.
		/// </summary>
		private RxHero m_hero;
		
		/// <summary>
		/// SetView clears this flag and CheckOpenTutorialTriggers sets it, so tutorial scripts are
		/// checked at most once per SetView call.
		/// </summary>
		private bool m_checkedForOpenTutorials;
		
		/// <summary>
		/// The item that the bypass-item-level offer dialog acts on. ShowUnlockItemDialog sets it
		/// and OnBypassItemLevelPurchased reads it.
		/// </summary>
		private RxItemRecord m_targetedData;
		
		/// <summary>
		/// Raw sell toggle. GetSellMode turns it into 0 (off), 1 (trash) or 2 (sell in the hub).
		/// </summary>
		private bool m_sellMode;
		
		/// <summary>
		/// Remembered so that OnChildrenCreated can apply a shield request made before the skin's
		/// children existed.
		/// </summary>
		private bool m_showLeftMouseShield;
		
		/// <summary>
		/// One of "items", "stash", "forge" or "enchanting" once SetView has run. It is null before
		/// then, and the title, icon and telemetry id all branch on it.
		/// </summary>
		private string m_currentView;
		
		/// <summary>
		/// Lookup by view name that SetView checks before it builds a new view element.
		/// </summary>
		private dynamic m_views = Object_fn.Object();
		
		/// <summary>
		/// The current left-hand view. The code casts it to RxActorViewer, RxInventoryPod,
		/// RxForgeView or RxEnchantingView depending on m_currentView.
		/// </summary>
		private RxIUIInventoryView m_leftView;
		
		private RxOfferDialog m_purchaseDialog;
		
		private RxSellDialog m_sellConfirmationDialog;
		
		/// <summary>
		/// Only one equip fly-in runs at a time. PlayEquipAnimation ends the running one before it
		/// starts another.
		/// </summary>
		private Timeline m_equipTween;
		
		/// <summary>
		/// Main tooltip of the slot under the mouse. Roll-over sets it and it is cleared when the
		/// tooltip leaves the stage; getChildByName("activeTooltip") returns it.
		/// </summary>
		private RxEquipmentTooltip m_activeTooltip;
		
		private RxEquipmentTooltip m_dialogItemTooltip;
		
		private RxInventoryPod m_inventoryPod;
		
		private RxInventoryPanelFrame m_panelFrame;
		
		private RxActorViewer m_actorViewer;
		
		private RxUI3DElement m_viewDimmer;
		
		/// <summary>
		/// Copied from the view dimmer's placement. Non-actor views are moved to its x and y, and
		/// on mobile the forge and enchanting views are sized to it.
		/// </summary>
		private Rectangle m_viewBounds = new Rectangle(0, 0, 0, 0);
		
		private RxBusyIndicator m_busyIndicator;
		
		private RxUI3DElement m_background;
		
		private RxCurrencyDisplay m_goldCurrencyDisplay;
		
		private RxCurrencyDisplay m_gemCurrencyDisplay;
		
		/// <summary>
		/// Snapshot of the equipment inventory: slots 0 to 13 hold skill-rune slots 31 to 44, and
		/// slots 14 to 17 hold splinter slots 57 to 60.
		/// </summary>
		private Vector<RxItemRecord> m_skillRunesBefore = new Vector<RxItemRecord>(14, false);
		
		/// <summary>
		/// EquipOrUseItem sets this flag when a skill rune goes through it. HandleSkillRuneChanges
		/// does nothing unless it is set.
		/// </summary>
		private bool m_skillRuneChangeDirtyFlag;
		
		/// <summary>
		/// Caller's wish for the sell button. UpdateSellButtonEnabledState also needs no drag in
		/// progress and no forge or enchanting tutorial running.
		/// </summary>
		private bool m_enableSellButton = true;
		
		public RxInventoryPanel() : 
				base("inventory_panel", null, false, 0)
		{
			this.m_animationsEnabled = false;
			this.SetBackKeyEnabled(true);
			// With this launch flag the mouse shield behind the panel is drawn fully opaque.
			if (RxLaunchParameters.GetBoolean("showMouseShieldBehindPanels"))
			{
				this.m_mouseShieldAlpha = 1;
			}
			// On mobile, showing this panel also disables the game scene.
			if (RxTarget.IsMobile())
			{
				this.m_disableGameSceneOnShow = true;
			}
		}
		
		/// <summary>
		/// Toggles the inventory for a given view. If the inventory dialog is already visible with
		/// that view, all game panels are hidden. Otherwise the panel is shown with the view and
		/// spawner name passed through.
		/// </summary>
		public static void ToggleInventory(string view, bool isKeyPress = false, string spawnerName = "hud_items")
		{
			bool dialog_visible = Rx3DDialogManager.instance.IsDialogVisible("inventory", view);
			if (dialog_visible == true)
			{
				Rx3DDialogManager.instance.HideGamePanels(false);
			}
			else
			{
				Rx3DDialogManager.instance.ShowGamePanel("inventory", view, spawnerName, -1, true);
			}
		}
		
		/// <summary>
		/// Layer 1 gets a text renderer size of 640, and every other layer gets 128.
		/// </summary>
		override protected int GetTextRendererSizeForLayer(int layerIndex)
		{
			if (layerIndex == 1)
			{
				return 640;
			}
			return 128;
		}
		
		/// <summary>
		/// Stores each named skin part as it arrives and ignores names it does not know. Background
		/// and dimmer start hidden and become visible only while a view loads or the shield is on.
		/// </summary>
		override protected void OnSkinPartAdded(string name, RxUI3DElement element)
		{
			if (name == "background")
			{
				m_background = element;
				m_background.visible = false;
			}
			else if (name == "frame")
			{
				m_panelFrame = element as RxInventoryPanelFrame;
			}
			else if (name == "inventoryPod")
			{
				m_inventoryPod = element as RxInventoryPod;
				// The shared pod gets the same click and hover handlers that PrepareView gives the
				// vault pod, so one set of handlers serves both sides of the stash view.
				m_inventoryPod.SetViewId("items");
				m_inventoryPod.SetItemMouseCallbacks(OnInventoryItemClicked, OnInventoryItemRollOver, OnInventoryItemRollOut);
			}
			else if (name == "busyIndicator")
			{
				m_busyIndicator = element as RxBusyIndicator;
			}
			else if (name == "actorViewer")
			{
				m_actorViewer = element as RxActorViewer;
				m_actorViewer.SetViewportIndex(0, null);
				// The actor viewer gets only a click handler, so hovering its slots sets no cursor
				// state and no action labels.
				m_actorViewer.SetItemMouseCallbacks(OnInventoryItemClicked);
				m_actorViewer.SetAutoLayout(false);
			}
			else if (name == "viewDimmer")
			{
				m_viewDimmer = element;
				m_viewDimmer.visible = false;
				// The dimmer's rectangle is read here, while the part is added, and becomes the
				// layout area for every left view except the actor viewer.
				m_viewBounds.setTo(m_viewDimmer.x, m_viewDimmer.y, m_viewDimmer.width, m_viewDimmer.height);
			}
			else if (name == "goldCurrencyDisplay")
			{
				m_goldCurrencyDisplay = element as RxCurrencyDisplay;
				m_goldCurrencyDisplay.SetCurrencyItemName("gold");
			}
			else if (name == "gemCurrencyDisplay")
			{
				m_gemCurrencyDisplay = element as RxCurrencyDisplay;
				m_gemCurrencyDisplay.SetCurrencyItemName("platinum");
			}
		}
		
		/// <summary>
		/// Finishes setup once the skin's children exist. It registers drag listeners so the sell
		/// button tracks drag state, and it initializes the frame if the frame was found.
		/// </summary>
		override protected void OnChildrenCreated(bool success)
		{
			base.OnChildrenCreated(success);
			if (success)
			{
				Rx3DDragManager.addEventListener("dragBegin", new Action<Event>(OnDragToggled));
				Rx3DDragManager.addEventListener("dragEnd", new Action<Event>(OnDragToggled));
				if (m_panelFrame != null)
				{
					OnFrameInitialized(null);
				}
				if (m_actorViewer != null)
				{
					// The actor viewer is taken out of the skin here. SetView adds it back as the
					// left view only for "items".
					m_actorViewer.removeFromParent();
				}
				UpdateSellButtonEnabledState();
				// Applies any mouse-shield request that came in before the children existed.
				ShowLeftMouseShield(m_showLeftMouseShield, null);
				UpdateTitleFieldText();
				UpdateFrameIcon();
			}
		}
		
		/// <summary>
		/// Records which item objects sit in the skill-rune and splinter slots, so
		/// HandleSkillRuneChanges can later find the slots whose contents changed. SetView calls it
		/// only when it builds the items view. For example, i = 3 reads equipment slot 34 into
		/// entry 3, and i2 = 2 reads slot 59 into entry 16.
		/// </summary>
		private void RecordStateOfSkillRunes()
		{
			if (this.m_hero == null)
			{
				return;
			}
			RxEquipmentInventory hero_inventory = this.m_hero.GetEquipmentInventory();
			int num_skill_runes = 14;
			//Copy current skill rune state
			for (int i = 0; i < num_skill_runes; ++i)
			{
				int source_index = 31 + i;
				m_skillRunesBefore[i] = hero_inventory.GetItemAtIndex(source_index);
			}
			for (int i2 = 0, num_splinter_slots = 4; i2 < num_splinter_slots; ++i2)
			{
				int splinter_index = 57 + i2;
				m_skillRunesBefore[num_skill_runes + i2] = hero_inventory.GetItemAtIndex(splinter_index);
			}
		}
		
		/// <summary>
		/// Compares each recorded slot with its current contents by object identity. For a changed
		/// slot that now holds an item, it sends equip telemetry with a relationship computed from
		/// the new and old items. A slot that was emptied sends nothing. OnRemovedFromStage calls
		/// it.
		/// </summary>
		private void HandleSkillRuneChanges()
		{
			if (!m_skillRuneChangeDirtyFlag)
			{
				return;
			}
			if (this.m_hero == null)
			{
				return;
			}
			RxEquipmentInventory hero_inventory = this.m_hero.GetEquipmentInventory();
			int num_skill_runes = 14;
			//Check if any skill rune state changed
			for (int i = 0; i < num_skill_runes; ++i)
			{
				int source_index = 31 + i;
				RxItemRecord before = m_skillRunesBefore[i];
				RxItemRecord after = hero_inventory.GetItemAtIndex(source_index);
				// The object casts force a reference comparison, so a different record object
				// counts as a change even if it describes the same item.
				if ((object)before != (object)after)
				{
					var equip_relationship = RxEquipmentInventory.GetItemComparisonRelationship(after, before);
					if (after != null)
					{
						RxUI.SendItemEquipTelemetryEvent(after, "equip_button", equip_relationship, before);
					}
				}
			}
			// Same check as above for the four splinter slots, which sit after the 14 rune entries
			// in the snapshot.
			for (int i2 = 0, num_splinter_slots = 4; i2 < num_splinter_slots; ++i2)
			{
				int source_index = 57 + i2;
				RxItemRecord before = m_skillRunesBefore[num_skill_runes + i2];
				RxItemRecord after = hero_inventory.GetItemAtIndex(source_index);
				if ((object)before != (object)after)
				{
					var equip_relationship = RxEquipmentInventory.GetItemComparisonRelationship(after, before);
					if (after != null)
					{
						RxUI.SendItemEquipTelemetryEvent(after, "equip_button", equip_relationship, before);
					}
				}
			}
		}

		/// <summary>
		/// Rebuilds the frame from another XFL symbol. A weak "RxInitialized" listener makes
		/// OnFrameInitialized reapply the title, icon and close callback once the new frame is
		/// ready.
		/// </summary>
		private void SetFrameXFLSymbol(string symbolName)
		{
			if (m_panelFrame != null)
			{
				m_panelFrame.addEventListener("RxInitialized", new Action<Event>(OnFrameInitialized), false, 0, true);
				m_panelFrame.CreateFromXFL("inventory_panel", symbolName);
			}
		}
		
		/// <summary>
		/// Shared by OnChildrenCreated, which passes null, and the frame's initialized event. It
		/// removes its own listener so that only one rebuild triggers it.
		/// </summary>
		virtual protected void OnFrameInitialized(Event evt)
		{
			UpdateTitleFieldText();
			UpdateFrameIcon();
			m_panelFrame.SetCloseButtonCallback(new Action(OnCloseButtonClicked), null);
			m_panelFrame.removeEventListener("RxInitialized", new Action<Event>(OnFrameInitialized), false);
		}
		
		virtual public void SetSellButtonEnabled(bool value)
		{
			m_enableSellButton = value;
			UpdateSellButtonEnabledState();
		}
		
		/// <summary>
		/// The sell button is enabled only when no drag is active, no forge or enchanting tutorial
		/// is running, and m_enableSellButton is true. Drag begin and drag end call this again
		/// through OnDragToggled.
		/// </summary>
		virtual protected void UpdateSellButtonEnabledState()
		{
			if (m_inventoryPod != null)
			{
				m_inventoryPod.SetSellButtonEnabled(!Rx3DDragManager.IsDragging(null) && !RxMissionManager.instance.IsForgeOrEnchantingTutorialActive() && m_enableSellButton);
			}
		}
		
		/// <summary>
		/// Does nothing while m_canHide is false. Otherwise it hides the panel and returns to the
		/// last panel the dialog manager recorded.
		/// </summary>
		private void OnCloseButtonClicked()
		{
			if (m_canHide)
			{
				this.Hide(false);
				Rx3DDialogManager.instance.GotoLastPanelSeen();
			}
		}
		
		/// <summary>
		/// Returns true even when m_canHide stops the panel from closing.
		/// </summary>
		override protected bool OnBackKeyPressed()
		{
			this.OnCloseButtonClicked();
			return true;
		}
		
		/// <summary>
		/// Turning sell mode on dims the left view and blocks its input, except in the stash view,
		/// where the vault pod on the left must stay clickable so its items can be sold.
		/// </summary>
		virtual public void OnSellModeToggled(bool value)
		{
			this.m_sellMode = value;
			if (this.m_sellMode)
			{
				if (this.m_currentView != "stash")
				{
					this.ShowLeftMouseShield(true);
				}
			}
			else
			{
				this.ShowLeftMouseShield(false);
			}
		}
		
		/// <summary>
		/// Sell mode 2 (sell) applies in the hub and 1 (trash) elsewhere. CommitSell sells only in
		/// mode 2 and trashes otherwise.
		/// </summary>
		virtual public int GetSellMode()
		{
			if (m_sellMode)
			{
				return (RxMain.InHub() ? 2 : 1);
			}
			return 0;
		}
		
		/// <summary>
		/// "items" gives "inventorypanel", "forge" gives "forgepanel", and a null view gives just
		/// "panel".
		/// </summary>
		virtual public string GetPanelTelemetryIdForView()
		{
			return (this.m_currentView == "items" ? "inventorypanel" : this.m_currentView + "panel");
		}
		
		/// <summary>
		/// Returns null for any other view, and also when the left view is not an RxForgeView.
		/// </summary>
		virtual public RxForgeView GetForgeView()
		{
			if (m_currentView == "forge")
			{
				return this.m_leftView as RxForgeView;
			}
			return null;
		}
		
		virtual public RxEnchantingView GetEnchantingView()
		{
			if (m_currentView == "enchanting")
			{
				return this.m_leftView as RxEnchantingView;
			}
			return null;
		}
		
		/// <summary>
		/// Adds three lookup names on top of the base lookup: the hovered tooltip, the frame's
		/// close button and the forge view. The forge lookup is null outside the forge view.
		/// </summary>
		override public RxUI3DElement getChildByName(string name)
		{
			if (name == "activeTooltip")
			{
				return this.m_activeTooltip;
			}
			else if (name == "closeButton")
			{
				return (m_panelFrame == null ? null : m_panelFrame.getChildByName(name));
			}
			else if (name == "forge")
			{
				return this.GetForgeView();
			}
			return base.getChildByName(name);
		}
		
		virtual public RxInventoryPod GetInventoryPod()
		{
			return m_inventoryPod;
		}
		
		virtual public RxActorViewer GetActorViewer()
		{
			return m_actorViewer;
		}
		
		public RxActorViewer actorHeroViewer
		{
			get { return m_actorViewer; }
		}
		
		/// <summary>
		/// Clears the actor viewer's cached state and refreshes its stats panel so they match the
		/// new class.
		/// </summary>
		virtual public void OnPlayerClassChanged()
		{
			if (m_actorViewer != null)
			{
				m_actorViewer.InvalidateActorState();
				m_actorViewer.RefreshStatsPanel();
			}
		}
		
		/// <summary>
		/// The value is always stored. It takes effect only after the children exist, by turning
		/// off mouse input on the left view and showing the dimmer over it.
		/// </summary>
		virtual public void ShowLeftMouseShield(bool value, string label = null)
		{
			m_showLeftMouseShield = value;
			if (m_childrenCreated)
			{
				var view_display_object = m_leftView as RxUI3DElement;
				if (view_display_object != null)
				{
					view_display_object.mouseEnabled = !value;
					view_display_object.mouseChildren = !value;
				}
				if (m_viewDimmer != null)
				{
					m_viewDimmer.visible = value;
				}
			}
		}
		
		/// <summary>
		/// The close button can only be enabled while the panel is allowed to hide.
		/// </summary>
		virtual public void SetCloseButtonEnabled(bool value)
		{
			if (m_panelFrame != null)
			{
				m_panelFrame.SetCloseButtonEnabled(value && m_canHide);
			}
		}
		
		/// <summary>
		/// Forwards the filter to the shared pod. Before the children exist, the arguments are
		/// queued in the same order as this method's parameters and replayed later.
		/// </summary>
		virtual public void SetInventoryPodFiltering(int filterId, object filterContext, string titleText, string errorTextId, bool forceFilter = false, bool filterAllowEquippedItems = false, int sort = 0)
		{
			if (m_childrenCreated)
			{
				if (m_inventoryPod != null)
				{
					m_inventoryPod.FilterItems(filterId, filterContext, titleText, errorTextId, null, forceFilter, filterAllowEquippedItems, sort);
				}
			}
			else
			{
				AddInternalInitCallback(new Action<int, object, string, string, bool, bool, int>(SetInventoryPodFiltering), Array_fn.Array(new object[]{filterId, filterContext, titleText, errorTextId, forceFilter, filterAllowEquippedItems, sort}));
			}
		}

		/// <summary>
		/// Builds the hover feedback for a slot: a cursor state, plus either an info label or an
		/// action button on the tooltip. The checks run in a fixed priority: trash mode, sell mode,
		/// forge, enchanting, stash, and finally the equip checks. The action button replaces the
		/// info label when the click-to-show-tooltips launch flag is set or the item is an
		/// inventory chest.
		/// </summary>
		private void OnInventoryItemRollOver(RxEquipmentSlot slot, RxInventoryPod inventoryPod)
		{
			if (slot == null || inventoryPod == null)
			{
				return;
			}
			RxItemRecord itemRecord = slot.GetData() as RxItemRecord;
			if (itemRecord == null)
			{
				return;
			}
			string infoLabelId = null;
			string buttonLabelId = null;
			RxStore_OfferInfo unlockOffer = null;
			// In sell mode, and later in the stash view, the tooltip is told to keep its action
			// available.
			bool keepActionAvailable = m_sellMode;
			string cursorState = "interactive";
			string buttonSkin = "buttons/btn_green.jxr";
			bool showActionButton = RxLaunchParameters.GetBoolean("clickToShowInventoryTooltips") || itemRecord.IsInventoryChest();
			int sellMode = GetSellMode();
			uint infoLabelColor = 0xFFFFFF;
			if (sellMode == 1)
			{
				cursorState = "trash";
				infoLabelId = "tooltip_action_label_trash";
				if (showActionButton)
				{
					buttonSkin = "buttons/btn_default_lg.jxr";
					buttonLabelId = "button_label_trash";
				}
			}
			else if (sellMode == 2)
			{
				// Sell currency 1 shows the gem cursor and anything else the gold one. A non-empty
				// custom sell item overrides both: "runeDust" shows its own cursor and any other
				// item shows "sellevent".
				cursorState = itemRecord.GetSellCurrency() != 1 ? "sell" : "sellgems";
				if (itemRecord.GetSellItem() != null && itemRecord.GetSellItem() != string.Empty)
				{
					cursorState = itemRecord.GetSellItem() == "runeDust" ? "sellrunedust" : "sellevent";
				}
				infoLabelId = "tooltip_action_label_sell";
				if (showActionButton)
				{
					buttonSkin = "buttons/btn_gold_lg.jxr";
					buttonLabelId = "button_label_sell";
				}
			}
			else if (m_currentView == "forge")
			{
				var forgeView = GetForgeView();
				if (forgeView != null)
				{
					var forgeMode = forgeView.GetMode();
					// Forge mode 1 offers moving the item into the forge. Modes 5 and 6 label the
					// button for enchanting but keep the forge info label and cursor. Any other
					// mode leaves the defaults.
					if (forgeMode == 1)
					{
						if (showActionButton)
						{
							buttonLabelId = "label_move_to_forge";
						}
						else
						{
							cursorState = "forge";
							infoLabelId = "tooltip_action_label_move_to_forge";
						}
					}
					else if (forgeMode == 5 || forgeMode == 6)
					{
						if (showActionButton)
						{
							buttonLabelId = "label_move_to_enchanting";
						}
						else
						{
							infoLabelId = "tooltip_action_label_move_to_forge";
							cursorState = "forge";
						}
					}
				}
			}
			else if (m_currentView == "enchanting")
			{
				var enchantingView = m_leftView as RxEnchantingView;
				// Labels are only set once the enchanting view reports that a mode is selected.
				if (enchantingView != null && enchantingView.IsModeSelected())
				{
					if (showActionButton)
					{
						buttonLabelId = "label_move_to_enchanting";
					}
					else
					{
						infoLabelId = "tooltip_action_label_move_to_enchanting";
						cursorState = "forge";
					}
				}
			}
			else if (m_currentView == "stash")
			{
				keepActionAvailable = true;
				if (showActionButton)
				{
					// The direction depends on the pod under the mouse. An item in the shared
					// inventory pod moves to the vault, and an item in the vault pod moves back to
					// the inventory.
					buttonLabelId = inventoryPod == m_inventoryPod ? "label_move_to_vault" : "label_move_to_inventory";
				}
				else
				{
					infoLabelId = inventoryPod == m_inventoryPod ? "tooltip_action_label_move_to_vault" : "tooltip_action_label_move_to_inventory";
				}
			}
			else
			{
				// Default branch, used for the items view or a view that is not set. Flag value 4
				// from GetFailedEquipConditionFlags is the condition that EquipOrUseItem treats as
				// the item-level lock that can be bought off.
				uint failedConditions = 0;
				var equipmentInventory = RxInventoryManager.GetLocalPlayerEquipmentInventory();
				if (equipmentInventory != null)
				{
					failedConditions = equipmentInventory.GetFailedEquipConditionFlags(itemRecord);
				}
				bool canEquip = failedConditions == 0;
				if ((failedConditions & 4) != 0 && !itemRecord.IsInventoryChest() && !itemRecord.IsSkillRune())
				{
					infoLabelId = "tooltip_action_label_unlock";
					if (showActionButton)
					{
						unlockOffer = RxStore.instance.GetBypassItemLevelOffer(itemRecord.GetQuality());
						if (unlockOffer != null)
						{
							// A null skin is passed when an unlock offer is attached to the
							// button.
							buttonSkin = null;
							buttonLabelId = "label_unlock_with_colon";
						}
						else
						{
							RxLog.Error("Couldn't find unlock offer for quality", itemRecord.GetQuality());
						}
					}
				}
				else if (m_currentView == "items")
				{
					// In the items view: consumables show "use", equippable items show "equip"
					// (skill runes only when their launch flag is on), and chests or lockboxes
					// that fail the equip check show "more details" in 0xFFD36D instead of white.
					if (itemRecord.IsConsumable())
					{
						infoLabelId = "tooltip_action_label_consumable";
						if (showActionButton)
						{
							buttonLabelId = "label_use_uppercase";
						}
					}
					else if (canEquip)
					{
						if (!itemRecord.IsSkillRune() || RxLaunchParameters.GetBoolean("skillRuneEquipFromInventoryEnabled"))
						{
							infoLabelId = "tooltip_action_label_equipment";
							if (showActionButton)
							{
								buttonLabelId = "label_equip_uppercase";
							}
						}
					}
					else if (itemRecord.IsLockbox() || itemRecord.IsChest() || itemRecord.IsInventoryChest())
					{
						infoLabelId = "tooltip_action_label_more_details";
						if (showActionButton)
						{
							buttonLabelId = "tooltip_action_label_more_details";
						}
						infoLabelColor = 0xFFD36D;
					}
				}
				// Highlights the actor slots the hovered item could go into. ToggleEquipHighlights
				// does nothing unless the actor viewer is the left view.
				ToggleEquipHighlights(true, itemRecord);
			}
			RxEquipmentTooltipBase tooltip = slot.GetTooltip() as RxEquipmentTooltipBase;
			if (tooltip != null)
			{
				m_activeTooltip = tooltip.GetMainTooltip();
				// A weak removedFromStage listener clears m_activeTooltip when the tooltip goes
				// away.
				tooltip.addEventListener("removedFromStage", new Action<Event>(OnInventoryTooltipHidden), false, 0, true);
				if (showActionButton)
				{
					// The parameter array is in the same order as OnTooltipActionButtonClicked's
					// parameters: pod, record, slot.
					tooltip.SetActionButtonLabel(buttonLabelId, unlockOffer, new Action<RxInventoryPod, RxItemRecord, RxEquipmentSlot>(OnTooltipActionButtonClicked), Array_fn.Array(new object[]{inventoryPod, itemRecord, slot}), buttonSkin, keepActionAvailable);
				}
				else
				{
					tooltip.SetInfoLabelId(infoLabelId, null, infoLabelColor);
				}
			}
			RxUICursor.SetState(cursorState);
			// Hovering an item counts as seeing it, unless a tutorial spotlight is up.
			if (!RxUI.IsSpotlightVisible() && itemRecord != null && itemRecord.IsNew())
			{
				RxInventoryUtils.ClearNewFlagOnItemRecord(itemRecord);
			}
		}
		
		/// <summary>
		/// Clears the hovered tooltip reference and removes its listener once the tooltip leaves
		/// the stage.
		/// </summary>
		virtual protected void OnInventoryTooltipHidden(Event evt)
		{
			if (m_activeTooltip != null)
			{
				m_activeTooltip.removeEventListener("removedFromStage", new Action<Event>(OnInventoryTooltipHidden), false);
				m_activeTooltip = null;
			}
		}

		/// <summary>
		/// Resets the cursor. Highlights stay on during an inventory drag because drag begin set
		/// them and drag end clears them.
		/// </summary>
		private void OnInventoryItemRollOut(RxEquipmentSlot slot)
		{
			RxUICursor.SetState(null);
			if (!Rx3DDragManager.IsDragging("inventory"))
			{
				ToggleEquipHighlights(false, null);
			}
		}
		
		/// <summary>
		/// Runs the click action for a slot. Empty or not fully loaded records are ignored. In
		/// click-to-show-tooltips mode a direct click only opens the tooltip, and the tooltip's
		/// button calls back with triggeredByTooltip true to perform the action. Otherwise the
		/// branch is chosen by sell mode first, then by view. When the click moved an item, a
		/// fly-in from the source slot to the destination slot is played.
		/// </summary>
		private void OnInventoryItemClicked(RxEquipmentSlot slot, RxInventoryPod inventoryPod = null, bool triggeredByTooltip = false)
		{
			RxUI3DElement destinationSlot = null;
			int equippedIndex = -1;
			bool itemSwapped = false;
			RxInventoryPod destinationView = null;
			int destinationIndex = -1;
			if (slot == null)
			{
				RxLog.Error("Invalid slot sent to OnInventoryItemClicked");
				return;
			}
			RxItemRecord itemRecord = slot.GetData() as RxItemRecord;
			if (itemRecord == null || !itemRecord.IsConfigured())
			{
				RxLog.Warning("User clicked on an inventory slot that isn't fully loaded.");
				
				return;
			}
			if (RxLaunchParameters.GetBoolean("clickToShowInventoryTooltips") && !triggeredByTooltip)
			{
				OnInventoryItemRollOver(slot, inventoryPod);
			}
			else if (m_sellMode)
			{
				if (itemRecord.CanSell())
				{
					var rarity = itemRecord.GetQuality();
					// Confirmation is needed for stackable items, for any quality other than
					// "normal" or "good", for set items and for items with shards attached. A
					// non-stackable "good" item that is in no set and has no shards is sold at
					// once with quantity 1.
					var needsConfirmationFlag = itemRecord.IsStackable();
					if (needsConfirmationFlag == false)
					{
						needsConfirmationFlag = (rarity != "normal" && rarity != "good") || (RxInventoryManager.IsItemInSet(itemRecord.GetBaseDefinition()) || itemRecord.GetNumAttachedShards() > 0);
					}
					var sellMode = GetSellMode();
					// Trashing (mode 1) is always allowed. Selling also needs
					// CanSellCheckInventoryMax, and when that fails the inventory-max alert is
					// shown.
					if (sellMode == 1 || sellMode != 1 && itemRecord.CanSellCheckInventoryMax())
					{
						if (needsConfirmationFlag)
						{
							// ShowSellConfirmationDialog returns false only when the slot or its
							// record is null, and that case shows the generic sell-error alert.
							var success = ShowSellConfirmationDialog(slot, GetSellMode());
							if (success == false)
							{
								var alert = new RxAlert();
								alert.SetTitleId("dialog_title_sell_error");
								alert.SetMessageId("dialog_message_sell_error");
								alert.ConfigureButtonVisiblity(true, false, false, false);
								alert.SetAcceptButtonLabel("LABEL_OK");
								alert.SetAutoCloseOnButtonClick(true);
								alert.ShowModal();
							}
						}
						else
						{
							CommitSell(slot, 1);
						}
					}
					else
					{
						var alert = new RxAlert();
						alert.SetTitleId("dialog_title_unable_to_sell_inv_max");
						alert.SetMessageId("dialog_message_unable_to_sell_inv_max");
						alert.ConfigureButtonVisiblity(true, false, false, false);
						alert.SetAcceptButtonLabel("LABEL_OK");
						alert.SetAutoCloseOnButtonClick(true);
						alert.ShowModal();
					}
				}
			}
			else if (m_currentView == "forge")
			{
				var forgeView = GetForgeView();
				forgeView.AssignItemToAvailableSlot(itemRecord, slot.GetClassForDisplayIcon());
			}
			else if (m_currentView == "enchanting")
			{
				var enchantingView = m_leftView as RxEnchantingView;
				enchantingView.AssignItemToAvailableSlot(itemRecord);
			}
			else if (m_currentView == "stash")
			{
				// In the stash, a slot of inventory type 0 sends its item to type 1 (the vault)
				// and any other type sends it to type 0. The destination pod is chosen the same
				// way.
				int inventoryType = slot.GetInventoryType() == 0 ? 1 : 0;
				destinationView = inventoryType == 1 ? m_leftView as RxInventoryPod : m_inventoryPod;
				var inventory = RxInventoryManager.GetLocalPlayerInventory(inventoryType);
				int emptyIndex = inventory.GetFirstAvailableSlotForItem(itemRecord.GetBaseDefinition());
				// When no slot is free, the vault gets the vault-capacity dialog. The inventory
				// gets the capacity dialog with the first offer item's quantity as the message
				// parameter.
				if (emptyIndex == -1)
				{
					if (inventoryType == 1)
					{
						RxPurchaseManager3D.ShowAddVaultCapacityDialog();
					}
					else
					{
						var offer = RxStore.instance.GetInventoryCapacityOffer(1);
						if (offer != null)
						{
							RxPurchaseManager3D.ShowAddInventoryCapacityDialog(true, 1, "dialog_message_not_enough_inventory_space_to_unstore", Array_fn.Array(new object[]{offer.items[0].dynamicInfo.quantity}));
						}
						else
						{
							RxLog.Error("Couldn't find inventory capacity offer.");
						}
					}
				}
				else
				{
					// Each pass moves the record to the first free slot for its base definition.
					// If the pass changed the record's quantity, the loop repeats to place the
					// rest. When a pass leaves the quantity unchanged, or no slot is free, the
					// loop stops, and destinationIndex keeps the last slot used.
					while (true)
					{
						int numItemsToTransfer = (int)itemRecord.GetQuantity();
						emptyIndex = inventory.GetFirstAvailableSlotForItem(itemRecord.GetBaseDefinition());
						if (emptyIndex != -1)
						{
							SwapItemsAt(itemRecord, inventoryType, emptyIndex);
							itemSwapped = true;
							destinationIndex = emptyIndex;
						}
						if (itemRecord.GetQuantity() == numItemsToTransfer)
						{
							break;
						}
					}
				}
			}
			else
			{
				// Items view: the item's current location decides whether the click equips or
				// unequips. EquipOrUseItem returns 65535 for a used consumable and -1 when nothing
				// changed.
				Vector<int> found_index = RxInventoryManager.FindItem(itemRecord);
				if (!itemRecord.NeedsIdentify())
				{
					if (!itemRecord.IsSkillRune() || RxLaunchParameters.GetBoolean("skillRuneEquipFromInventoryEnabled"))
					{
						equippedIndex = EquipOrUseItem(itemRecord, "equip_button");
						if (equippedIndex != -1 && equippedIndex != 65535 && m_actorViewer != null)
						{
							m_actorViewer.UpdateInventoryView(itemRecord);
						}
						if (itemRecord.IsConsumable() == true && equippedIndex == 65535)
						{
							// A used consumable reuses the trash feedback, which shows "-1" over
							// the slot.
							PlaySellFeedbackAnimation(false, slot, 1);
						}
					}
				}
				
				// If the item started in the equipment inventory, the click unequipped it into the
				// shared pod, so the destination is a pod cell. Otherwise the destination is the
				// actor viewer's slot for the equip index. An unequip that returns -1 means the
				// inventory is full.
				if (found_index != null)
				{
					uint inventoryType = (uint)RxInventoryManager.GetPlayerEquipmentInventoryType(m_hero);
					if (equippedIndex != -1)
					{
						itemSwapped = true;
						if (found_index[0] == inventoryType)
						{
							destinationIndex = equippedIndex;
							destinationView = m_inventoryPod;
						}
						else
						{
							destinationSlot = m_actorViewer.GetSlotForEquipIndex(equippedIndex);
						}
					}
					else if (found_index[0] == inventoryType)
					{
						//Show max equipment dialog
						var offer = RxStore.instance.GetInventoryCapacityOffer(1);
						if (offer != null)
						{
							RxPurchaseManager3D.ShowAddInventoryCapacityDialog(true, 1, "dialog_message_not_enough_inventory_space_to_unequip", Array_fn.Array(new object[]{offer.items[0].dynamicInfo.quantity}));
						}
						else
						{
							RxLog.Error("Couldn't find inventory capacity offer when unequiping.");
						}
					}
				}
				else
				{
					RxLog.Error("Couldn't find source valid inventory data for item.", itemRecord);
				}
			}
			if (itemSwapped == true)
			{
				// If the pod cell is off screen, it is scrolled in over 0.2 seconds and the fly-in
				// starts 0.25 seconds later, so it ends on the visible slot. The argument array
				// follows PlayEquipAnimation's parameter order.
				if (destinationView != null && destinationIndex != -1)
				{
					bool destinationOnScreen = destinationView.IsSlotVisible(destinationIndex);
					destinationSlot = destinationView.GetSlotAtIndex(destinationIndex, true);
					if (destinationOnScreen == false)
					{
						destinationView.ScrollSlotIntoView(destinationIndex, true, 0.2);
						_root.Array args = Array_fn.Array();
						args[0] = itemRecord;
						args[1] = slot;
						args[2] = destinationSlot;
						Tween.delayedCall(0.25, new Action<RxItemRecord, RxUI3DElement, RxUI3DElement>(PlayEquipAnimation), args);
					}
					else
					{
						PlayEquipAnimation(itemRecord, slot, destinationSlot);
					}
				}
				else
				{
					PlayEquipAnimation(itemRecord, slot, destinationSlot);
				}
			}
		}
		
		/// <summary>
		/// Replays the click for the tooltip's action button. It checks first that the slot still
		/// holds the record cached when the tooltip was built, or that the record has net id 0.
		/// Passing triggeredByTooltip true keeps the click from just reopening the tooltip.
		/// </summary>
		private void OnTooltipActionButtonClicked(RxInventoryPod inventoryPod, RxItemRecord slotData, RxEquipmentSlot slot)
		{
			inventoryPod.HideTooltip();
			if (slot != null)
			{
				slot.HideTooltip();
				if (slot.GetData() == (object)slotData || (slotData != null && slotData.GetNetId() == 0))
				{
					OnInventoryItemClicked(slot, null, true);
				}
				else
				{
					RxLog.Error("Inventory slot no longer contains cached slot data.");
				}
			}
		}
		
		/// <summary>
		/// Opens a modal sell dialog: mode 2 sets its sell form and the second flag tells it
		/// whether shards are attached. When the dialog leaves the stage,
		/// OnSellConfirmationDialogClosed finishes the sale.
		/// </summary>
		private bool ShowSellConfirmationDialog(RxEquipmentSlot slot, int mode)
		{
			if (slot == null)
			{
				RxLog.Error("Equipment slot in sell dialog is null", Object_fn.Object(new string[]{"currentView"}, new object[]{m_currentView}));
				return false;
			}
			RxItemRecord itemRecord = slot.GetData() as RxItemRecord;
			if (itemRecord == null)
			{
				RxLog.Error("Equipment slot in sell dialog doesn't contain valid data", Object_fn.Object(new string[]{"currentView", "slotIndex"}, new object[]{m_currentView, slot.GetCellIndex()}));
				return false;
			}
			m_sellConfirmationDialog = new RxSellDialog(mode == 2, !(itemRecord.GetNumAttachedShards() == 0));
			m_sellConfirmationDialog.SetItemRecord(itemRecord);
			m_sellConfirmationDialog.ShowModal();
			m_sellConfirmationDialog.addEventListener("removedFromStage", new Action<Event>(OnSellConfirmationDialogClosed), false, 0, true);
			return true;
		}
		
		/// <summary>
		/// Finishes a confirmed sale once the dialog closes. A quantity of 0 or less sells nothing.
		/// The dialog reference is cleared on every path.
		/// </summary>
		private void OnSellConfirmationDialogClosed(Event evt)
		{
			if (m_sellConfirmationDialog == null)
			{
				return;
			}
			m_sellConfirmationDialog.removeEventListener("removedFromStage", new Action<Event>(OnSellConfirmationDialogClosed), false);
			var slotData = m_sellConfirmationDialog.GetItemRecord();
			if (slotData == null)
			{
				RxLog.Error("Slot data for equipment slot in sell dialog confirmation is null.", Object_fn.Object(new string[]{"currentView"}, new object[]{m_currentView}));
			}
			int qty = m_sellConfirmationDialog.GetQuantity();
			if (qty > 0 && slotData != null)
			{
				int spaceNeeded = 0;
				//Check if adding up collectables (splinters and mote) will go over the inventory max
				
				string sellItem = slotData.GetSellItem();
				// For items that sell for another item, the capacity that payout needs is checked
				// first. For example, qty 3 with GetSell 5 asks for room for 15 of the sell item.
				// If any capacity is needed, the add-capacity dialog is shown and nothing is sold.
				if ((object)sellItem != null && _root.String.get_length(sellItem) > 0)
				{
					var sellData = RxItemRecord.CreateFromObject(sellItem);
					var sellDescription = sellData.GetInventoryItemDescription();
					sellDescription.dynamicInfo.quantity = (uint)(qty * slotData.GetSell());
					var sellDescriptions = new Vector<RxInventory_ItemDescription>(0, false);
					sellDescriptions.push(sellDescription);
					spaceNeeded = RxInventoryManager.CalculateCapacityNeededForItems(sellDescriptions);
				}
				if (spaceNeeded == 0)
				{
					RxEquipmentSlot slot = null;
					// The slot is found again from the item's current location, so the sale uses
					// the record's present cell. A vault item is looked up only in the stash view.
					// When no slot is found, CommitSell gets null and sells nothing.
					Vector<int> foundLocation = RxInventoryManager.FindItem(slotData);
					if (foundLocation != null)
					{
						RxInventoryPod podToSearch = null;
						int invType = foundLocation[0];
						if (invType == 1 && m_currentView == "stash")
						{
							podToSearch = m_leftView as RxInventoryPod;
						}
						else if (invType == 0)
						{
							podToSearch = m_inventoryPod;
						}
						if (podToSearch != null)
						{
							slot = podToSearch.GetSlotFromItem(slotData);
						}
					}
					CommitSell(slot, qty);
				}
				else
				{
					var offer = RxStore.instance.GetInventoryCapacityOffer(spaceNeeded);
					RxPurchaseManager3D.ShowAddInventoryCapacityDialog(true, spaceNeeded);
				}
				
			}
			m_sellConfirmationDialog = null;
		}
		
		/// <summary>
		/// Sells or trashes the item in a slot, then redraws the cell and plays the feedback. In
		/// sell mode, an item paid in currency 0 is refused with an alert when a gold wallet limit
		/// is set (not -1) and the hero's gold has reached it.
		/// </summary>
		private void CommitSell(RxEquipmentSlot slot, int quantity)
		{
			if (slot == null)
			{
				return;
			}
			var slotData = slot.GetData() as RxItemRecord;
			bool sell = GetSellMode() == 2;
			if (sell && slotData != null && slotData.GetSellCurrency() == 0 && RxServerVars.instance.GetServerVars() != null && RxServerVars.instance.GetServerVars().goldWalletLimit != -1 && m_hero.gold >= RxServerVars.instance.GetServerVars().goldWalletLimit)
			{
				var alert = new RxAlert();
				alert.SetTitleId("dialog_title_buy_gold");
				alert.SetMessageId("dialog_message_reached_goldLimit");
				alert.SetAcceptButtonLabel("button_label_okay");
				alert.ConfigureButtonVisiblity(true, false, false, false);
				alert.SetAutoCloseOnButtonClick(true);
				alert.SetCloseButtonVisible(false);
				alert.Show(false, 11, true);
				return;
			}
			if (SellOrTrashItem(sell, slotData, quantity))
			{
				if (slot.GetInventoryType() == 0 && m_inventoryPod != null)
				{
					m_inventoryPod.RedrawRenderers(slot.GetCellIndex());
				}
				else if (m_currentView == "stash" && m_leftView != null)
				{
					((RxInventoryPod)m_leftView).RedrawRenderers(slot.GetCellIndex());
				}
				this.PlaySellFeedbackAnimation(sell, slot, quantity);
			}
		}
		
		/// <summary>
		/// Flies an icon copy of the item from the centre of the source slot to the centre of the
		/// destination slot over 0.4 seconds, on stage layer 4. Nothing plays if either slot is
		/// missing or detached. Any running fly-in is forced to finish first.
		/// </summary>
		private void PlayEquipAnimation(RxItemRecord srcData, RxUI3DElement srcSlot, RxUI3DElement destSlot)
		{
			if ((srcSlot == null) || (srcSlot.parent == null) || (destSlot == null) || (destSlot.parent == null))
			{
				return;
			}
			
			RxUI3DElement iconProxy = RxInventoryUtils.CreateIconDragProxy3D(srcData, false);
			RxVector4 srcPos = srcSlot.localToGlobal(srcSlot.width * 0.5, srcSlot.height * 0.5);
			RxVector4 startPos = new RxVector4();
			startPos.Copy(srcPos);
			RxVector4 destPos = destSlot.localToGlobal(destSlot.width * 0.5, destSlot.height * 0.5);
			RxUI3DStage.instance.AddElementToLayer(iconProxy, 4);
			iconProxy.x = startPos.x;
			iconProxy.y = startPos.y;
			if (m_equipTween != null)
			{
				EndEquipTweenEarly();
			}
			m_equipTween = new Timeline(Object_fn.Object(new string[]{"onComplete", "onCompleteParams"}, new object[]{new Action<RxUI3DElement, RxEquipmentSlot>(OnEquipFeedbackTweenComplete), Array_fn.Array(new object[]{iconProxy, srcSlot})}));
			m_equipTween.appendMultiple(Array_fn.Array(new object[]{new Tween(iconProxy, 0.4, Object_fn.Object(new string[]{"x", "y"}, new object[]{destPos.x, destPos.y}))}));
			m_equipTween.play();
		}
		
		/// <summary>
		/// Removes the icon copy and clears m_equipTween so the next fly-in starts fresh.
		/// </summary>
		private void OnEquipFeedbackTweenComplete(RxUI3DElement iconProxy, RxEquipmentSlot srcSlot)
		{
			RxUI3DStage.instance.RemoveElementFromLayer(iconProxy);
			m_equipTween = null;
		}
		
		/// <summary>
		/// Forces the running fly-in timeline to complete. PlayEquipAnimation and
		/// OnRemovedFromStage call it.
		/// </summary>
		private void EndEquipTweenEarly()
		{
			if (m_equipTween != null)
			{
				m_equipTween.complete(false, false);
			}
		}
		
		/// <summary>
		/// Purchase callback for the bypass-item-level offer. It requests item operation 7 on the
		/// targeted item with its full quantity, marks the item dirty and redraws every pod cell
		/// (-1). The result reported to the dialog is 0, and the method returns true, whenever the
		/// dialog is the one stored in m_purchaseDialog.
		/// </summary>
		private bool OnBypassItemLevelPurchased(RxOfferDialog dialog)
		{
			uint purchaseResult = 1;
			if (m_targetedData != null && dialog != null && RxPurchaseManager3D.CheckOfferRequirements(dialog.GetOffer(), dialog.GetTelemetryData()))
			{
				if (RxInventoryManager.RequestItemOperation(m_targetedData, 7, dialog.GetTelemetryData(), m_targetedData.GetQuantity()))
				{
					m_targetedData.SetDirty(true);
					if (m_inventoryPod != null)
					{
						m_inventoryPod.RedrawRenderers(-1);
					}
				}
			}
			if (dialog == m_purchaseDialog)
			{
				purchaseResult = 0;
				dialog.HandlePurchaseResult(dialog.GetOffer().offerId, purchaseResult, false);
				m_purchaseDialog = null;
			}
			return purchaseResult == 0;
		}
		
		/// <summary>
		/// Requests operation 2 to sell or 4 to trash, and marks the record dirty when the request
		/// is accepted.
		/// </summary>
		private bool SellOrTrashItem(bool sellItem, RxItemRecord slotData, int quantity)
		{
			uint inventoryOperation = sellItem ? 2u : 4u;
			if (RxInventoryManager.RequestItemOperation(slotData, inventoryOperation, null, (uint)quantity))
			{
				slotData.SetDirty(true);
				return true;
			}
			return false;
		}
		
		/// <summary>
		/// Equips, unequips or uses an item and returns the index it went to: 65535 for a used
		/// consumable, -1 when nothing happened, or the UnequipItem result for equipped items.
		/// Items failing equip conditions may open the unlock offer instead. Equipping only
		/// proceeds in the items view.
		/// </summary>
		private int EquipOrUseItem(RxItemRecord itemRecord, string uiAction)
		{
			if (m_hero == null)
			{
				return -1;
			}
			int equippedValue = -1;
			int destinationIndex = -1;
			if (itemRecord.IsConsumable() == true)
			{
				if (itemRecord.CanBeUsed(null) == true)
				{
					UseItem(itemRecord);
					destinationIndex = 65535;
					RxUI.SendItemEquipTelemetryEvent(itemRecord, uiAction, 0, null);
				}
				return destinationIndex;
			}
			else if (itemRecord.IsSkillRune())
			{
				m_skillRuneChangeDirtyFlag = true;
			}
			// An item that is already in the hero's equipment inventory is unequipped into the
			// first empty inventory slot.
			var loc = RxInventoryManager.FindItem(itemRecord);
			if (loc == null)
			{
				return -1;
			}
			RxEquipmentInventory heroInventory = m_hero.GetEquipmentInventory();
			uint inventoryType = (uint)RxInventoryManager.GetPlayerEquipmentInventoryType(m_hero);
			if (loc[0] == inventoryType)
			{
				return UnequipItem(itemRecord);
			}
			bool checkItemLevelLock = !itemRecord.IsInventoryChest() && !itemRecord.IsSkillRune();
			uint failureResult = heroInventory.GetFailedEquipConditionFlags(itemRecord);
			if (failureResult != 0)
			{
				if (checkItemLevelLock && (failureResult & 4) != 0)
				{
					//Bypass item level
					var bypass_item_level_offer = RxStore.instance.GetBypassItemLevelOffer(itemRecord.GetQuality());
					if (bypass_item_level_offer != null)
					{
						this.ShowUnlockItemDialog(itemRecord);
					}
					else
					{
						RxLog.Error("Couldn't find unlock offer for quality", itemRecord.GetQuality());
					}
				}
				return destinationIndex;
			}
			int equipRelationship = 0;
			var equippableIndices = RxEquipmentInventory.GetEquippableIndicesByItemRecord(itemRecord, false);
			if (equippableIndices == null)
			{
				return destinationIndex;
			}
			if (this.m_currentView != "items")
			{
				return destinationIndex;
			}
			// GetEquipIndexToUse gives the starting choice. The loop then prefers, among the other
			// slots, the one with the lowest comparison value whose item has the same CSV "type"
			// string; empty slots always match. For example, ring slots with values 50 and 20 of
			// the same type end on the slot holding 20.
			var best = GetEquipIndexToUse(itemRecord);
			if (best != null)
			{
				destinationIndex = best[0];
				equippedValue = best[1];
			}
			string itemSubType = RxGlobalAssets.s_itemCSV.GetMappedString("type", itemRecord.GetBaseDefinition());
			for (int i = 1; i < equippableIndices.length; i++)
			{
				bool itemTypeMatches = true;
				var curItem = heroInventory.GetItemAtIndex(equippableIndices[i]);
				if (curItem != null)
				{
					//  Check for subtypes of items like mace/shield and sword/shield but there are more shields then swords so
					//  we need to shield the mace from some shield and if the mace is not there to choose the sword before one
					//  of the other shields. Hope that makes sense.
					string currentSubTypes = RxGlobalAssets.s_itemCSV.GetMappedString("type", curItem.GetBaseDefinition());
					if (currentSubTypes != itemSubType)
					{
						itemTypeMatches = false;
					}
				}
				int currentValue = RxEquipmentInventory.GetItemComparisonValue(curItem);
				if (currentValue < equippedValue)
				{
					if (itemTypeMatches)
					{
						destinationIndex = equippableIndices[i];
						equippedValue = currentValue;
					}
				}
			}
			SwapItemsAt(itemRecord, (int)inventoryType, destinationIndex);
			//Send item equip/changed telemetry event
			var changeVal = RxEquipmentInventory.GetItemComparisonValue(itemRecord);
			// Telemetry relationship: 3 when the new item's comparison value is higher than the
			// replaced slot's, 2 when equal, and 1 when lower.
			if (changeVal > equippedValue)
			{
				equipRelationship = 3;
			}
			else
			{
				equipRelationship = changeVal == equippedValue ? 2 : 1;
			}
			
			if (itemRecord.IsConsumable())
			{
				RxUI.SendItemEquipTelemetryEvent(itemRecord, uiAction, equipRelationship, null);
			}
				
			//Play equip vfx (for now no matter if the item is better or worse)
			if (m_leftView == m_actorViewer)
			{
				m_actorViewer.PlayEquipVFX();
			}
			return destinationIndex;
		}

		/// <summary>
		/// Returns [slot index, comparison value of the item in it] for the best place to equip.
		/// Starting from the first equippable index, it moves to any later slot with a lower value
		/// whose item has the same GetType() result, or that is empty. For example, indices [5, 6]
		/// with values 40 and 10 return [6, 10].
		/// </summary>
		private Vector<int> GetEquipIndexToUse(RxItemRecord itemRecord)
		{
			if (m_hero == null)
			{
				return null;
			}
			RxEquipmentInventory heroInventory = m_hero.GetEquipmentInventory();
			var equippableIndices = RxEquipmentInventory.GetEquippableIndicesByItemRecord(itemRecord, false);
			int destinationIndex = equippableIndices[0];
			int equippedIndex = RxEquipmentInventory.GetItemComparisonValue(heroInventory.GetItemAtIndex(equippableIndices[0]));
			for (int i = 1; i < equippableIndices.length; ++i)
			{
				bool itemTypeMatches = true;
				var curItem = heroInventory.GetItemAtIndex(equippableIndices[i]);
				if (curItem != null)
				{
					if (curItem.GetType() != itemRecord.GetType())
					{
						itemTypeMatches = false;
					}
				}
				int curValue = RxEquipmentInventory.GetItemComparisonValue(curItem);
				if (curValue < equippedIndex)
				{
					if (itemTypeMatches)
					{
						destinationIndex = equippableIndices[i];
						equippedIndex = curValue;
					}
				}
			}
			return Vector_fn.Vector<int>(Array_fn.Array(new object[]{destinationIndex, equippedIndex}));
		}

		/// <summary>
		/// Stores the item and opens the single-offer dialog for the quality-based bypass offer.
		/// OnBypassItemLevelPurchased handles the purchase request.
		/// </summary>
		private void ShowUnlockItemDialog(RxItemRecord itemRecord)
		{
			var bypassItemLevelOffer = RxStore.instance.GetBypassItemLevelOffer(itemRecord.GetQuality());
			if (bypassItemLevelOffer != null)
			{
				m_targetedData = itemRecord;
				m_purchaseDialog = RxPurchaseManager3D.ShowBasicOfferDialog(bypassItemLevelOffer,
					"dialog_title_bypass_item_level", 
					"dialog_message_bypass_item_level", 
					"button_label_bypass_item_level", 
					false, 
					RxUITelemetry.CreateUITelemetryDataObject2("bypassLevelLock", Rx3DDialogManager.instance.GetActivePanelVendorSpawnerName(), bypassItemLevelOffer.offerId, null),
					"mc/singleOfferDialog");
				m_purchaseDialog.SetOffer(bypassItemLevelOffer, itemRecord);
				m_purchaseDialog.SetPurchaseRequestCallback(OnBypassItemLevelPurchased);
			}
			else
			{
				RxLog.Error("Couldn't find unlock offer for quality", itemRecord.GetQuality());
			}
		}
		
		/// <summary>
		/// Moves the item to the first empty slot of inventory type 0. It returns -1 and moves
		/// nothing when the inventory is full.
		/// </summary>
		private int UnequipItem(RxItemRecord itemRecord)
		{
			var inventory = RxInventoryManager.GetLocalPlayerInventory(0);
			int destinationIndex = inventory.GetIndexOfFirstEmptySlot();
			if (destinationIndex != -1)
			{
				SwapItemsAt(itemRecord, 0, destinationIndex);
			}
			return destinationIndex;
		}
		
		/// <summary>
		/// Moves an item from its current location to the target cell and returns whether the swap
		/// happened. Any inventory drag is ended first. Destination index 0 or 1 plays the weapon
		/// sound and other indices play the item sound, whatever the inventory type.
		/// </summary>
		private bool SwapItemsAt(RxItemRecord sourceRecord, int destInvType, int destIndex)
		{
			if (Rx3DDragManager.IsDragging("inventory"))
			{
				Rx3DDragManager.EndDrag("inventory", false);
			}
			Vector<int> sourceLocation = RxInventoryManager.FindItem(sourceRecord);
			if (sourceLocation == null)
			{
				return false;
			}
			int sourceInvType = sourceLocation[0];
			int sourceIndex = sourceLocation[1];
			if (!RxInventoryManager.SwapItems(sourceInvType, sourceIndex, destInvType, destIndex))
			{
				return false;
			}
			if (destIndex == 1 || destIndex == 0)
			{
				RxSoundTable.Play("ui", "uiEquipWeapon");
			}
			else
			{
				RxSoundTable.Play("ui", "uiEquipItem");
			}
			if (destInvType != 0 && destInvType != 1 && hasEventListener(EVENT_ITEM_EQUIPPED))
			{
				dispatchEvent(new RxUIEvent(EVENT_ITEM_EQUIPPED, false, false, null));
			}
			return true;
		}

		/// <summary>
		/// Uses the item through the local player found at call time, not m_hero, and only when its
		/// quantity is above 0.
		/// </summary>
		private void UseItem(RxItemRecord itemRecord)
		{
			uint quantity = itemRecord.GetQuantity();
			var hero = RxHeroLocal.FindPlayer();
			if (quantity > 0 && hero != null)
			{
				hero.UseItem(itemRecord);
			}
		}
		
		override public string GetContext()
		{
			return GetCurrentView();
		}
		
		virtual public string GetCurrentView()
		{
			return this.m_currentView;
		}
		
		/// <summary>
		/// Switches the left view and rebinds the panel to a hero. Before the children exist, the
		/// call is queued. The hero, currency displays and tutorial check are refreshed on every
		/// call, but the view is rebuilt only when its name changes. PrepareView and show telemetry
		/// run on every call, even when the view did not change.
		/// </summary>
		virtual public void SetView(string view, RxHero hero, string context = null, RxItemRecord itemRecord = null)
		{
			if (m_childrenCreated)
			{
				m_hero = hero;
				m_checkedForOpenTutorials = false;
				if (m_goldCurrencyDisplay != null)
				{
					m_goldCurrencyDisplay.SetHero(m_hero);
				}
				if (m_gemCurrencyDisplay != null)
				{
					m_gemCurrencyDisplay.SetHero(m_hero);
				}
				if (view != m_currentView)
				{
					if (m_leftView != null)
					{
						// The old view is cleaned up while m_currentView still names it, because
						// CleanUpView branches on that name.
						CleanUpView();
						removeChild(m_leftView as RxUI3DElement);
						m_leftView = null;
					}
					m_currentView = view;
					RxUI3DElement viewElement = m_views[view] as RxUI3DElement;
					if (viewElement == null)
					{
						switch (view)
						{
							case "items":
							// The rune snapshot is taken each time the items view is built, and
							// HandleSkillRuneChanges compares against it.
							RecordStateOfSkillRunes();
							viewElement = m_actorViewer;
							break;
							case "stash":
							viewElement = new RxInventoryPod("stash", "inventory_panel", "views/vaultView");
							break;
							case "forge":
							viewElement = new RxForgeView("3d_forge", null);
							if (context != null && itemRecord != null)
							{
								var forgeView = viewElement as RxForgeView;
								switch (context)
								{
									case "fusion":
									forgeView.ShowFusionState(itemRecord);
									break;
									case "evolution":
									forgeView.ShowEvolutionState(itemRecord);
									break;
									default:
									RxLog.Error("unknown context for forge view", Object_fn.Object(new string[]{"context"}, new object[]{context}));
									break;
								}
							}
							break;
							case "enchanting":
							viewElement = new RxEnchantingView("3d_enchanting", null);
							var enchantingView = viewElement as RxEnchantingView;
							// Unlike the forge, the enchanting view only needs a truthy context,
							// and it ignores any context other than "fusion" or "evolution".
							if (enchantingView != null && PSConverter.ToBoolean(context) && itemRecord != null)
							{
								if (context == "fusion")
								{
									enchantingView.ShowFusionState(itemRecord);
								}
								else if (context == "evolution")
								{
									enchantingView.ShowEvolutionState(itemRecord);
								}
							}
							break;
						}
						if (viewElement != null)
						{
							viewElement.includeInBounds = false;
							// The view's name is set to the view key so OnChildElementIntialized
							// can tell whether the view that finished loading is still the current
							// one.
							viewElement.name = view;
							if (viewElement != m_actorViewer)
							{
								viewElement.x = m_viewBounds.x;
								viewElement.y = m_viewBounds.y;
							}
						}
						else
						{
							// For an unknown view name, the method returns with m_currentView
							// already set to that name and m_leftView null.
							RxLog.Error("Invalid view");
							return;
						}
					}
					m_leftView = viewElement as RxIUIInventoryView;
					if (m_inventoryPod != null)
					{
						m_inventoryPod.InitializeView(hero, this);
					}
					// A view that is not yet initialized shows the background, dimmer and busy
					// indicator until it sends "RxInitialized".
					if (viewElement != null && !viewElement.IsInitialized())
					{
						if (m_background != null)
						{
							m_background.visible = true;
						}
						ToggleViewLoadingIndicator(true);
						viewElement.addEventListener("RxInitialized", new Action<RxUIEvent>(OnChildElementIntialized), false, 0, true);
					}
					else if (m_background != null)
					{
						m_background.visible = false;
					}
					addChildAt(viewElement, 1);
				}
				PrepareView();
				RxTelemetry_UIInfo uiInfo = RxUITelemetry.CreateUITelemetryDataObject2(GetPanelTelemetryIdForView(), Rx3DDialogManager.instance.GetActivePanelVendorSpawnerName(), null, null);
				RxTelemetry.SendUIShowOfferTelemetryEvent(uiInfo, null);
			}
			else
			{
				AddInternalInitCallback(new Action<string, RxHero, string, RxItemRecord>(SetView), Array_fn.Array(new object[]{view, hero, context, itemRecord}));
			}
		}
		
		/// <summary>
		/// Hides the loading state and runs the tutorial check only if the view that finished
		/// loading is still current, so a late load from an abandoned view changes nothing.
		/// </summary>
		private void OnChildElementIntialized(RxUIEvent e)
		{
			var childView = e.target as RxUI3DElement;
			childView.removeEventListener("RxInitialized", new Action<RxUIEvent>(OnChildElementIntialized), false);
			if (childView.name == m_currentView)
			{
				if (m_background != null)
				{
					m_background.visible = false;
				}
				ToggleViewLoadingIndicator(false);
				CheckOpenTutorialTriggers();
				DispatchInitialized();
			}
		}
		
		/// <summary>
		/// The panel reports itself initialized only once both it and its current left view are
		/// initialized.
		/// </summary>
		override protected void DispatchInitialized()
		{
			var leftView = m_leftView as RxUI3DElement;
			if (IsInitialized() && leftView != null && leftView.IsInitialized())
			{
				base.DispatchInitialized();
			}
		}
		
		/// <summary>
		/// The dimmer is shared with the mouse shield, so finishing a load hides it even if sell
		/// mode had turned it on. Before the children exist, the call is queued.
		/// </summary>
		private void ToggleViewLoadingIndicator(bool value)
		{
			if (m_childrenCreated)
			{
				if (m_viewDimmer != null)
				{
					m_viewDimmer.visible = value;
				}
				if (m_busyIndicator != null)
				{
					if (value == true)
					{
						m_busyIndicator.Start();
					}
					else
					{
						m_busyIndicator.Stop();
					}
				}
			}
			else
			{
				AddInternalInitCallback(new Action<bool>(ToggleViewLoadingIndicator), Array_fn.Array(new object[]{value}));
			}
		}
		
		/// <summary>
		/// Per-view setup after a switch. The vault pod gets the shared mouse handlers, and on
		/// mobile the forge view takes the layout width while the enchanting view takes width and
		/// height. Then it refreshes the frame and checks tutorials.
		/// </summary>
		private void PrepareView()
		{
			switch (m_currentView)
			{
				case "items":
				break;
				case "stash":
				((RxInventoryPod)m_leftView).SetItemMouseCallbacks(OnInventoryItemClicked, OnInventoryItemRollOver, OnInventoryItemRollOut);
				break;
				case "forge":
				if (RxTarget.IsMobile())
				{
					var forgeView = GetForgeView();
					forgeView.width = m_viewBounds.width;
				}
				break;
				case "enchanting":
				if (RxTarget.IsMobile())
				{
					var enchantingView = m_leftView as RxEnchantingView;
					enchantingView.width = m_viewBounds.width;
					enchantingView.height = m_viewBounds.height;
				}
				break;
			}
			if (m_leftView != null)
			{
				m_leftView.InitializeView(m_hero, this);
			}
			UpdateTitleFieldText();
			UpdateFrameIcon();
			CheckOpenTutorialTriggers();
			InvalidateDisplayState();
		}

		/// <summary>
		/// The items title takes the hero's class title and level as parameters, so m_hero must be
		/// set for that view. An unknown or null view sends a null title id.
		/// </summary>
		private void UpdateTitleFieldText()
		{
			string titleId = null;
			_root.Array titleParams = null;
			if (m_currentView == "items")
			{
				titleId = "label_items_panel_title";
				titleParams = Array_fn.Array(new object[]{RxPlayerClassUtils.GetStringIdForPlayerClassTitle(m_hero.GetPlayerClass()), m_hero.GetLevel()});
			}
			else if (m_currentView == "stash")
			{
				titleId = "panel_header_vault_vendor";
			}
			else if (m_currentView == "forge")
			{
				titleId = "panel_header_forge_vendor";
			}
			else if (m_currentView == "enchanting")
			{
				titleId = "panel_header_enchanting";
			}
			if (m_panelFrame != null)
			{
				m_panelFrame.SetTitleId(titleId, titleParams);
			}
		}

		/// <summary>
		/// The items view shows the HUD items icon without its frame. Other views load a vendor
		/// portrait named by the vendors CSV "icon" column for the view key.
		/// </summary>
		private void UpdateFrameIcon()
		{
			if (m_panelFrame != null)
			{
				if (m_currentView == null)
				{
					m_panelFrame.SetIconVisible(false);
				}
				else
				{
					m_panelFrame.SetIconVisible(true);
					if (m_currentView == "items")
					{
						m_panelFrame.SetIconUrl("hud/tabnoret_hud_icon_items.jxr", true);
						m_panelFrame.SetIconFrameVisible(false);
					}
					else
					{
						m_panelFrame.SetIconUrl("portraits/vendors/" + this.GetPortraitNameForCurrentView() + ".jxr", true);
					}
				}
			}


		}

		/// <summary>
		/// Returns null when no hero is set.
		/// </summary>
		private string GetPlayerClassAndLevelString()
		{
			return (m_hero != null ? RxLocalizationManager.GetStringByName("label_hero_inspector_class_level", Array_fn.Array(new object[]{RxPlayerClassUtils.GetStringIdForPlayerClassTitle(m_hero.GetPlayerClass()), m_hero.GetLevel()})) : null);
		}

		private string GetPortraitNameForCurrentView()
		{
			if (m_currentView != null)
			{
				return RxGlobalAssets.s_vendorsCSV.GetMappedString("icon", m_currentView);
			}
			return string.Empty;
		}

		/// <summary>
		/// Tears down the current view. SetView calls it when switching and OnRemovedFromStage when
		/// leaving the stage. It clears highlights or vault callbacks, closes both views and resets
		/// the sell button to enabled.
		/// </summary>
		private void CleanUpView()
		{
			switch (m_currentView)
			{
				case "items":
				ToggleEquipHighlights(false, null);
				break;
				case "stash":
				if (m_leftView != null)
				{
					((RxInventoryPod)m_leftView).SetItemMouseCallbacks(null, null, null);
				}
				break;
			}
			if (m_leftView != null)
			{
				m_leftView.CloseView();
			}
			if (m_inventoryPod != null)
			{
				m_inventoryPod.CloseView();
			}
			SetSellButtonEnabled(true);
		}
		
		/// <summary>
		/// Tries the tutorial scripts in order and stops at the first that starts: the one for the
		/// current view, a full inventory, then new or level-locked equipment in the items view.
		/// Several callers run it because it only works once the panel is on stage and initialized,
		/// and whichever of those comes last gets through. It runs at most once per SetView.
		/// </summary>
		private void CheckOpenTutorialTriggers()
		{
			if (stage == null || !IsInitialized() || m_checkedForOpenTutorials)
			{
				return;
			}
			m_checkedForOpenTutorials = true;
			bool triggered = RxUI.CheckStartTutorialScript("openitemspanel", m_currentView);
			var heroInventory = RxInventoryManager.GetLocalPlayerInventory(0);
			var heroEquipmentInventory = RxInventoryManager.GetLocalPlayerEquipmentInventory();
			if (triggered == false && heroInventory != null)
			{
				if (heroInventory.GetNumOpenSlots() == 0)
				{
					triggered = RxUI.CheckStartTutorialScript("openitemspanel", "inventoryfull");
				}
			}
			if (triggered == false && heroInventory != null)
			{
				if (heroInventory.GetNumNewItems() > 0)
				{
					for (int i = 0; i < heroInventory.GetCapacity(); ++i)
					{
						var itemData = heroInventory.GetItemAtIndex(i);
						if (itemData == null)
						{
							continue;
						}
						if (m_currentView == "items" && itemData.IsEquippableType())
						{
							if (itemData.IsNew() == true)
							{
								triggered = RxUI.CheckStartTutorialScript("openitemspanel", "newequipment");
							}
							if (triggered == false && heroEquipmentInventory != null)
							{
								if (heroEquipmentInventory.IsItemLevelLocked(itemData) == true)
								{
									triggered = RxUI.CheckStartTutorialScript("openitemspanel", "lockedequipment");
								}
							}
							if (triggered == true)
							{
								break;
							}
						}
					}
				}
			}
		}
		
		/// <summary>
		/// Shows a floating label over the slot. A sale shows the sell value times the quantity,
		/// for example 12 times 3 shows "36", and a trash shows "-3". The label rises 30 units over
		/// 0.75 seconds and fades out over 0.25 seconds after a 0.45 second delay. The slot ignores
		/// the mouse until OnSellFeedbackAnimationComplete runs.
		/// </summary>
		private void PlaySellFeedbackAnimation(bool isSell, RxEquipmentSlot slot, int quantity)
		{
			RxItemRecord sellData = null;
			if (slot != null)
			{
				sellData = slot.GetData() as RxItemRecord;
			}
			if (sellData != null)
			{
				if (isSell)
				{
					RxSoundTable.Play("ui", "uiSell");
				}
				else
				{
					RxSoundTable.Play("ui", "uiTrashItem");
				}
				RxVector4 wPos = slot.localToGlobal(0, 0);
				// The slot's global origin is converted into this panel's space because the label
				// is added as this panel's child.
				wPos = globalToLocal(wPos.x, wPos.y);
				string containerClass = null;
				string labelText = null;
				string iconUrl = null;
				if (isSell)
				{
					containerClass = sellData.GetSellCurrency() == 0 ? "mc/goldSellContainer" : "mc/gemSellContainer";
					if (sellData.GetSellItem() != null && sellData.GetSellItem() != string.Empty)
					{
						containerClass = "mc/customSellContainer";
						iconUrl = RxItemPackageAsset.GetInventoryImageUrl(sellData.GetSellItem(), false, 3u, false); 
					}
					labelText = PlayScript.DynamicRuntime.PSConverter.ToString((sellData.GetSell() * quantity));
				}
				else
				{
					containerClass = "mc/trashItemContainer";
					labelText = "-" + quantity;
				}
				var container = new RxButton("inventory_panel", containerClass, false, 0);
				container.SetLabel(labelText);
				if (iconUrl != null)
				{
					container.SetIconUrl(iconUrl);
				}
				container.x = wPos.x + PlayScript.DynamicRuntime.PSConverter.ToInt((slot.width - container.width) * 0.5);
				container.y = wPos.y + PlayScript.DynamicRuntime.PSConverter.ToInt((slot.height - container.height) * 0.5);
				addChild(container);
				Tween.to(container, 0.75, Object_fn.Object(new string[]{"y", "onComplete", "onCompleteParams", "ease"}, new object[]{container.y - 30, new Action<RxUI3DElement, RxEquipmentSlot>(OnSellFeedbackAnimationComplete), Array_fn.Array(new object[]{container, slot}), new Func<double, double, double, double, double>(Sine.easeIn)}));
				Tween.to(container, 0.25, Object_fn.Object(new string[]{"alpha", "delay"}, new object[]{0, 0.45}));
				slot.mouseEnabled = false;
				slot.mouseChildren = false;
			}
		}

		/// <summary>
		/// Removes the label and gives the slot its mouse input back.
		/// </summary>
		private void OnSellFeedbackAnimationComplete(RxUI3DElement uiElement, RxEquipmentSlot slot)
		{
			removeChild(uiElement);
			slot.mouseEnabled = true;
			slot.mouseChildren = true;
		}

		/// <summary>
		/// Works only when the actor viewer is the left view. Turning highlights off clears the
		/// actor state. Turning them on marks every slot the item can go into with highlight
		/// condition 3.
		/// </summary>
		private void ToggleEquipHighlights(bool highlight, RxItemRecord sourceData)
		{
			var actorViewer = m_leftView as RxActorViewer;
			if (actorViewer != null)
			{
				if (highlight == false)
				{
					actorViewer.InvalidateActorState();
				}
				else
				{
					if (sourceData == null)
					{
						return;
					}
					var equippableIndices = RxEquipmentInventory.GetEquippableIndicesByItemRecord(sourceData, false);
					if (equippableIndices == null || equippableIndices.length == 0)
					{
						return;
					}
					for (int i = 0; i < equippableIndices.length; ++i)
					{
						int equipIndex = equippableIndices[i];
						var equipSlot = actorViewer.GetSlotForEquipIndex(equipIndex);
						if (equipSlot != null)
						{
							equipSlot.SetHighlightCondition(highlight == true ? 3 : -1, null);
						}
					}

				}
			}
		}
		
		/// <summary>
		/// Clears the new flags on the visible pod cells and closes a pending offer dialog. The
		/// panel always hides without animation, whatever value animate has.
		/// </summary>
		override public void Hide(bool animate = true)
		{
			if (m_inventoryPod != null)
			{
				m_inventoryPod.ClearNewFlagOnVisibleRenderers();
			}
			if (m_purchaseDialog != null)
			{
				if (m_purchaseDialog.stage != null)
				{
					m_purchaseDialog.Hide(false);
				}
				m_purchaseDialog = null;
			}
			base.Hide(false);
		}
		
		/// <summary>
		/// While the actor viewer is attached, it lays out the 3D viewport and cuts the viewport's
		/// bounds out of the mouse shield. The position is scaled by the inverse root scale factor
		/// but the size is not.
		/// </summary>
		override protected void LayoutChildren()
		{
			if (m_actorViewer != null && m_actorViewer.parent != null)
			{
				m_actorViewer.LayoutActorViewport();
				if (m_mouseShield != null)
				{
					var viewportBounds = m_actorViewer.GetBounds();
					m_mouseShield.SetCutoutRect(new Rectangle(viewportBounds.x * RxUI.rootInverseScaleFactor, viewportBounds.y * RxUI.rootInverseScaleFactor, m_actorViewer.width, m_actorViewer.height));
				}
			}
		}

		/// <summary>
		/// Starting an inventory drag resets the cursor and highlights the slots the dragged item
		/// fits.
		/// </summary>
		private void OnInventoryItemDragBegin(RxDragEvent evt)
		{
			if (evt.dragType == "inventory")
			{
				RxUICursor.SetState(null);
				ToggleEquipHighlights(true, evt.dragData as RxItemRecord);
			}
		}

		/// <summary>
		/// Drop handling. A drop on the actor viewer in the items view uses a consumable or equips
		/// the item into the best slot. A drop on a slot swaps the item into that slot's inventory
		/// and cell. Either kind of equip plays the actor VFX when the actor viewer is the left
		/// view.
		/// </summary>
		private void OnInventoryItemDropAccepted(RxDragEvent evt)
		{
			bool actorEquipped = false;
			if (evt.dragType == "inventory")
			{
				var itemData = evt.dragData as RxItemRecord;
				var destinationSlot = evt.dropTarget as RxEquipmentSlot;
				if (m_currentView == "items" && evt.dropTarget == (object)m_leftView)
				{
					//Equip item on actor
					if (itemData.IsConsumable())
					{
						int equippedIndex = this.EquipOrUseItem(itemData, "drag_to_actor");
						if (equippedIndex == 65535)
						{
							PlaySellFeedbackAnimation(false, evt.dragTarget as RxEquipmentSlot, 1);
						}
					}
					else
					{
						var best = GetEquipIndexToUse(itemData);
						if (best != null)
						{
							// Equip uses only the index from GetEquipIndexToUse. The comparison
							// value it returns is not needed here.
							SwapItemsAt(itemData, RxInventoryManager.GetPlayerEquipmentInventoryType(m_hero), best[0]);
							actorEquipped = true;
						}
					}
				}
				else if (destinationSlot != null)
				{
					uint destinationInvType = (uint)destinationSlot.GetInventoryType();
					if (SwapItemsAt(itemData, (int)destinationInvType, destinationSlot.GetCellIndex()))
					{
						//Send telemetry when inserting item to accessory, weapon or shard
						if (destinationInvType == 3 || destinationInvType == 2 || destinationInvType == 4)
						{
							var equipmentInventory = RxInventoryManager.GetLocalPlayerInventory((int)destinationInvType) as RxEquipmentInventory;
							RxUI.SendItemEquipTelemetryEvent(itemData, "drag_to_slot", equipmentInventory.CompareItemToEquipped(itemData), null);
							actorEquipped = true;
						}
					}
				}
				if (actorEquipped == true && m_leftView == m_actorViewer)
				{
					//Play equip vfx (for now no matter if the item is better or worse)
					m_actorViewer.PlayEquipVFX();
				}
			}
		}
		
		/// <summary>
		/// Drag begin and drag end both recompute the sell button state, because dragging disables
		/// it.
		/// </summary>
		private void OnDragToggled(Event evt)
		{
			UpdateSellButtonEnabledState();
		}
		
		/// <summary>
		/// Ending an inventory drag clears the highlights that drag begin set.
		/// </summary>
		private void OnInventoryItemDragFinished(RxDragEvent evt)
		{
			if (evt.dragType == "inventory")
			{
				ToggleEquipHighlights(false, null);
			}
		}
		
		/// <summary>
		/// These drag listeners are added on each stage add and removed in OnRemovedFromStage, so
		/// they are active only while the panel is shown.
		/// </summary>
		override protected void OnAddedToStage()
		{
			base.OnAddedToStage();
			Rx3DDragManager.addEventListener("dragBegin", new Action<RxDragEvent>(OnInventoryItemDragBegin));
			Rx3DDragManager.addEventListener("dragAccepted", new Action<RxDragEvent>(OnInventoryItemDropAccepted));
			Rx3DDragManager.addEventListener("dragEnd", new Action<RxDragEvent>(OnInventoryItemDragFinished));
		}
		
		override protected void OnAddedToStageAndInitialized()
		{
			base.OnAddedToStageAndInitialized();
			CheckOpenTutorialTriggers();
		}
		
		/// <summary>
		/// Rune-change telemetry runs before CleanUpView closes the views. Dialogs, the fly-in and
		/// the pod filter are then reset so a later show starts clean.
		/// </summary>
		override protected void OnRemovedFromStage()
		{
			base.OnRemovedFromStage();
			this.HandleSkillRuneChanges();
			Rx3DDragManager.removeEventListener("dragBegin", new Action<RxDragEvent>(OnInventoryItemDragBegin));
			Rx3DDragManager.removeEventListener("dragAccepted", new Action<RxDragEvent>(OnInventoryItemDropAccepted));
			Rx3DDragManager.removeEventListener("dragEnd", new Action<RxDragEvent>(OnInventoryItemDragFinished));
			CleanUpView();
			RxMouse.SetCaptureMouseDownEvents(true);
			if (m_dialogItemTooltip != null)
			{
				m_dialogItemTooltip.Hide(false);
				m_dialogItemTooltip = null;
			}
			if (m_sellConfirmationDialog != null)
			{
				m_sellConfirmationDialog.Hide(false);
				m_sellConfirmationDialog = null;
			}
			EndEquipTweenEarly();
			if (m_inventoryPod != null)
			{
				m_inventoryPod.ResetFilter();
			}
			if (m_actorViewer != null)
			{
				m_actorViewer.SetViewportVisible(false);
			}
			RxBitmap.ClearTemporaryAssetReferences();
		}
		
		/// <summary>
		/// Applies a filter id straight to the shared pod, with its other filter arguments left at
		/// their defaults.
		/// </summary>
		virtual public void DEBUG_Filter(int filterType)
		{
			if (m_inventoryPod != null)
			{
				m_inventoryPod.FilterItems(filterType);
			}
		}
	}
}
