/*
 * Drives the in-game HUD action bar. It shows health, energy and XP bars, the level label, nine
 * action slots, and the assign, pet summon, cash bundle and skill toggle buttons. Skin parts are
 * cached in OnSkinPartAdded as the layout builds them, and OnChildrenCreated then sets key labels
 * and the slots the selection helper may select. Once added to the stage, Update runs from the UI
 * update queue, refreshing the bars, ticking the slots and reading shortcut keys. Slot contents
 * are pulled from the player's abilities when hero events fire, and are written back through
 * AssignActionToSlot from drag-and-drop or the assign dialog. m_assignTargetIndex and
 * m_lockedAssignButton are shared by the rollover handlers and the dialog callbacks.
 */
using flash.geom;
using flash.events;

using _root;

using game.ui.core;
using game.ui.events;
using game.ui3d.core;
using game.ui3d.controls;
using game.core;
using game.store;
using game.ui3d.tutorial;
using game.ui3d.hud;
using game.mission;
using engine.core;
using game.actor;
using game.inventory;
using game.network;
using game.localization;
using game.managers;
using game.asset;
using game.messages.inAppPurchasing;
using System;
using engine.sound;
using PlayScript.DynamicRuntime;
using Array = _root.Array;

namespace game.ui3d.skills
{
	public class RxActionBar : RxXFLElement
	{
		/// <summary>
		/// Latches to true the first time UpdateAssignedAbilities finds any skill unlocked from
		/// points, and is never reset. It gates the assign dialog on empty-slot clicks and the
		/// assign button on rollover.
		/// </summary>
		private bool m_skillBarUnlocked;
		
		/// <summary>
		/// Holds the selected slot index, or -1 for none. Only skill slots can be selected, because
		/// OnChildrenCreated gives it a source vector with entries 0–3 nulled.
		/// </summary>
		private RxSelectionHelper m_selectionHelper;
		
		protected RxProgressBar m_healthBar;
		
		protected RxProgressBar m_manaBar;
		
		protected RxTextLabel m_levelLabel;
		
		protected RxBitmap m_levelFrame;
		
		protected RxProgressBar m_xpBar;
		
		protected RxTextLabel m_xpLabel;
		
		protected RxBitmap m_leftSkillBarGate;
		
		protected RxBitmap m_rightSkillBarGate;
		
		/// <summary>
		/// Indexed by the skin part number minus one, with length 9. Indices 0–3 are item slots and
		/// 4 and above are skill slots. It stays null until the first slot part arrives.
		/// </summary>
		protected Vector<RxSkillBarSlot> m_actionBarSlots;
		
		/// <summary>
		/// The assign button kept visible and flipped while the assign dialog is open. It is null
		/// when no dialog is open and always null on mobile. While it is set, OnSlotRollOut does
		/// nothing.
		/// </summary>
		protected RxButton m_lockedAssignButton;
		
		protected RxButton m_assignSkillButton;
		
		protected RxButton m_assignItemButton;
		
		protected RxButton m_battlePetSummonButton;
		
		protected RxButton m_skillsToggleButton;
		
		protected RxHudCashBundleButton m_promotionalCashBundleButton;
		
		/// <summary>
		/// Starts at -1 so the first Update counts as a level-up, which forces the level label and
		/// XP bar to refresh.
		/// </summary>
		private int m_heroLevel = -1;
		
		/// <summary>
		/// Starts at -1 so the XP bar is computed on the first Update even when the hero has 0 XP.
		/// </summary>
		private int m_lastXp = -1;
		
		/// <summary>
		/// Cell index of the slot the assign buttons or dialog act on, or -1 when none.
		/// </summary>
		private int m_assignTargetIndex = -1;
		
		/// <summary>
		/// Reused as the argument list for localized labels. Update overwrites index 0, and also
		/// index 1 for the XP label, before each use.
		/// </summary>
		private Array m_tempArray = Array_fn.Array();
		
		public RxActionBar(string xflFileName = null, string symbolName = null, bool preloadBitmaps = false, uint frame = 0) : base(xflFileName, symbolName, preloadBitmaps, frame)
		{
			m_enablePreRenderUpdate = true;
			// The helper is bound to this element, and its selection changes reach OnSkillSelected
			// through the RxSelectionChanged listener added in OnAddedToStage.
			m_selectionHelper = new RxSelectionHelper(this);
			m_selectionHelper.SetMode(1);
		}
		
		public override bool visible
		{
			set
			{
				// Hiding the bar also closes the assign dialog, so the dialog is not left open for
				// slots that are no longer shown. OnDialogShow relies on this when it hides the
				// bar for the shop on mobile.
				if (!value)
				{
					HideAssignActionDialog();
				}
				base.visible = value;
			}
		}
		
		protected override void OnSkinPartAdded(string name, RxUI3DElement element)
		{
			// Each recognised skin part name is cached in its field and configured once. Any other
			// name is logged and passed to the base class.
			if (name == "healthBar")
			{
				m_healthBar = element as RxProgressBar;
				// Both resource bars are vertical, hide their end cap at zero, and animate through
				// AnimateToValue in Update.
				m_healthBar.SetHorizontal(false);
				m_healthBar.SetHideEndCapOnZero(true);
				m_healthBar.SetTooltip(Object_fn.Object(new string[] { "titleId" }, new object[] { "hud_bar_health_tooltip" }), "top", null, null, null, null, -1, 0, 0u);
				m_healthBar.SetEnableFlashAnimation(true);
			}
			else if (name == "manaBar")
			{
				m_manaBar = element as RxProgressBar;
				m_manaBar.SetHorizontal(false);
				m_manaBar.SetHideEndCapOnZero(true);
				m_manaBar.SetTooltip(Object_fn.Object(new string[] { "titleId" }, new object[] { "hud_bar_mana_tooltip" }), "top", null, null, null, null, -1, 0, 0u);
				m_manaBar.SetEnableFlashAnimation(true);
			}
			else if (name == "levelLabel")
			{
				m_levelLabel = element as RxTextLabel;
			}
			else if (name == "levelFrame")
			{
				m_levelFrame = element as RxBitmap;
				// The level frame and the XP bar share the same rollover handlers, so hovering
				// either one reveals the XP label.
				m_levelFrame.addEventListener("rollOver", new Action<RxMouseEvent>(OnXPBarRollOver), false, 0, true);
				m_levelFrame.addEventListener("rollOut", new Action<RxMouseEvent>(OnXPBarRollOut), false, 0, true);
				m_levelFrame.mouseEnabled = true;
				m_levelFrame.mouseChildren = true;
			}
			else if (name == "xpBar")
			{
				m_xpBar = element as RxProgressBar;
				m_xpBar.includeInBounds = false;
				m_xpBar.SetMode(1);
				m_xpBar.addEventListener("rollOver", new Action<RxMouseEvent>(OnXPBarRollOver), false, 0, true);
				m_xpBar.addEventListener("rollOut", new Action<RxMouseEvent>(OnXPBarRollOut), false, 0, true);
				m_xpBar.mouseEnabled = true;
				m_xpBar.mouseChildren = true;
			}
			else if (name == "xpLabel")
			{
				m_xpLabel = element as RxTextLabel;
				// On desktop the XP label starts hidden and only shows while the XP bar or level
				// frame is hovered. On mobile it stays visible, because OnXPBarRollOut leaves it
				// alone there.
				if (!RxTarget.IsMobile())
				{
					m_xpLabel.visible = false;
				}
			}
			else if (name == "shopButton")
			{
				var buttonElement = element as RxButton;
				buttonElement.SetAutoLayoutLabel(false, true);
				// Shop and items buttons are only handed to the HUD button controller and are not
				// cached here.
				RxHudButtonController.instance.OnButtonAdded(name, element, null);
			}

			else if (name == "itemsButton")
			{
				var buttonElement = element as RxButton;
				buttonElement.SetAutoLayoutLabel(false, true);
				RxHudButtonController.instance.OnButtonAdded(name, element, null);
			}

			else if (name == "leftSkillBarGate")
			{
				m_leftSkillBarGate = element as RxBitmap;
			}
			else if (name == "rightSkillBarGate")
			{
				m_rightSkillBarGate = element as RxBitmap;
			}
			else if (name == "assignItemButton")
			{
				m_assignItemButton = element as RxButton;
				m_assignItemButton.SetCallback(new Action(OnAssignActionButtonClicked), null);
				// Both assign buttons start hidden and share one click handler.
				// PositionAssignButtonForSlot decides which of them appears for a slot.
				m_assignItemButton.SetTooltip(Object_fn.Object(new string[] { "titleId", "multiline", "width" }, new object[] { "skill_bar_assign_item", true, 200 }), "top", null, null, null, null, -1, 0, 0u);
				m_assignItemButton.addEventListener("rollOut", new Action<RxMouseEvent>(OnAssignActionButtonRollOut), false, 0, true);
				m_assignItemButton.visible = false;
			}
			else if (name == "assignSkillButton")
			{
				m_assignSkillButton = element as RxButton;
				m_assignSkillButton.SetTooltip(Object_fn.Object(new string[] { "titleId", "multiline", "width" }, new object[] { "skill_bar_assign_skill", true, 200 }), "top", null, null, null, null, -1, 0, 0u);
				m_assignSkillButton.SetCallback(new Action(OnAssignActionButtonClicked), null);
				m_assignSkillButton.addEventListener("rollOut", new Action<RxMouseEvent>(OnAssignActionButtonRollOut), false, 0, true);
				m_assignSkillButton.visible = false;
			}
			else if ((_root.String.indexOf(name, "skillBarSlot", 0) == 0))
			{
				int index = PSConverter.ToInt(_root.String.substr(name, 12));
				AddSkillBarSlot(element as RxSkillBarSlot, index - 1);
			}
			else if ((name == "bgLeft") || ((name == "bgCenter") || (name == "bgRight")))
			{
				// Makes the bar background parts receive mouse events.
				element.mouseEnabled = true;
				element.mouseChildren = true;
			}
			else if (name == "petSummonButton2")
			{
				m_battlePetSummonButton = element as RxButton;
				m_battlePetSummonButton.SetLocaleId("battlepet_hud_summon_button");
				m_battlePetSummonButton.SetCallback(new Action(OnBattlePetSummonButtonClicked), null);
				m_battlePetSummonButton.includeInBounds = false;
			}
			else if (name == "cashBundleButton")
			{
				m_promotionalCashBundleButton = element as RxHudCashBundleButton;
				m_promotionalCashBundleButton.SetAutoLayoutLabel(false, false);
				// Whether the promotional cash bundle button shows is decided once, when the part
				// is added. Nothing else in this class updates it.
				m_promotionalCashBundleButton.visible = Rx3DDialogManager.instance.ShouldShowCashBundlePromotionButton();
				m_promotionalCashBundleButton.SetCallback(new Action(OnPromotionalCashBundleButtonClicked), null);
				m_promotionalCashBundleButton.includeInBounds = false;
			}
			else if (name == "skillbarToggle")
			{
				m_skillsToggleButton = element as RxButton; 
				m_skillsToggleButton.SetLocaleId("key_shortcut_skills_toggle");
				m_skillsToggleButton.SetAutoLayoutLabel(false, false);
				m_skillsToggleButton.SetCallback(new Action(OnToggleSkillsButtonClick), null);
			}
			else
			{
				RxLog.Info("ACTION BAR _ NAME: " +  name);
				base.OnSkinPartAdded(name, element);
			}
		}

		public override RxUI3DElement getChildByName(string name)
		{
			// Resolves virtual child names to slots for lookups by name. Names with no matching
			// slot fall through to the base lookup at the end.
			if ((name == "firstFilledItemSlot"))
			{
				// get first regular action button slot with an assigned item/action/etc...
				for (int i = 0; i < 4; ++i)
				{
					RxSkillBarSlot skillBarSlot = m_actionBarSlots[i];
					if (skillBarSlot != null && skillBarSlot.GetActionName() != null)
						return skillBarSlot;
				}
			}
			else if ((name == "firstEmptyItemSlot"))
			{
				// get first regular action button slot without an assigned item/action/etc...
				for (int i = 0; i < 4; ++i)
				{
					RxSkillBarSlot skillBarSlot = m_actionBarSlots[i];
					if (skillBarSlot != null && skillBarSlot.GetActionName() == null)
						return skillBarSlot;
				}
			}
			else if ((name == "firstFilledSkillSlot"))
			{
				// Skill slot searches start at index 4, matching the split used in
				// AddSkillBarSlot.
				for (int i = 4; i < m_actionBarSlots.length; ++i)
				{
					RxSkillBarSlot skillBarSlot = m_actionBarSlots[i];
					if (skillBarSlot != null && skillBarSlot.GetActionName() != null)
						return skillBarSlot;
				}
			}
			else if ((name == "firstEmptySkillSlot"))
			{
				for (int i = 4; i < m_actionBarSlots.length; ++i)
				{
					RxSkillBarSlot skillBarSlot = m_actionBarSlots[i];
					if (skillBarSlot != null && skillBarSlot.GetActionName() == null)
						return skillBarSlot;
				}
			}
			else if ((_root.String.indexOf(name, "first-", 0) == 0))
			{
				// format: first-{{ itemCSV.type }}
				// e.g. first-story, first-potion, first-food, first-drink
				Array splitName = _root.String.split(name, "-", int.MaxValue);
				// Only names with exactly one hyphen are handled. For example, "first-potion"
				// splits into two parts and matches the item type "potion". Other names fall
				// through to the base lookup.
				if (splitName.length == 2)
				{
					string itemType = PSConverter.ImplicitToString(splitName[1]);
					for (int i = 0; i < m_actionBarSlots.length; ++i)
					{
						RxSkillBarSlot actionBarSlot = m_actionBarSlots[i];
						if (actionBarSlot != null && !actionBarSlot.IsSkillSlot())
						{
							string actionName = actionBarSlot.GetActionName();
							if (actionName != null && itemType == RxGlobalAssets.s_itemCSV.GetMappedString("type", actionName))
							{
								// Food and drink slots whose item count is 0 in the local
								// inventory are skipped, so a later slot of the same type can
								// match instead.
								if (itemType == "food" || itemType == "drink")
								{
									RxInventory inventory = RxInventoryManager.GetLocalPlayerInventory(0);
									if (inventory != null && inventory.CountTotalQuantityByName(actionName) == 0)
									{
										// ignore items that the user doesn't have
										continue;
									}
								}
								
								return actionBarSlot;
							}
						}
					}
				}
			}
			
			return base.getChildByName(name);
		}
		
		protected override void OnChildrenCreated(bool success)
		{
			base.OnChildrenCreated(success);
			
			if (success)
			{
				// Shortcut labels need the slots, which exist only after the children are created.
				// UpdateShortcutLabels checks m_childrenCreated for this reason.
				UpdateShortcutLabels();
				
				// don't allow mouse selection on the slots, only for keyboard presses.
				Vector<RxUI3DElement> empty = Vector_fn.Vector<RxUI3DElement>(m_actionBarSlots);
				// Nulling entries 0–3 keeps item slots out of the selection helper. Item slots act
				// immediately through OnAbilitySlotClicked instead of becoming selected.
				for (int i = 0; i < 4; ++i)
					empty[i] = null;
				
				m_selectionHelper.SetSourceVector(empty, false);
			}
		}

		private void AddSkillBarSlot(RxSkillBarSlot element, int index)
		{
			if (m_actionBarSlots == null)
			{
				// Created on the first slot part, because parts can arrive in any order and each
				// is stored directly at its own index.
				m_actionBarSlots = new Vector<RxSkillBarSlot>(9u, false);
			}
			
			element.SetCellIndex(index);
			// Location 0 marks a slot as belonging to this bar. OnDragAccepted swaps contents only
			// when the dragged slot has this location.
			element.SetLocation(0u);
			// The slot is passed back as the callback argument, so OnAbilitySlotClicked knows
			// which slot was clicked.
			element.SetCallback(new Action<RxSkillBarSlot>(OnAbilitySlotClicked), Array_fn.Array(element));
			element.addEventListener("rollOver", new Action<RxMouseEvent>(OnSlotRollOver), false, 0, true);
			element.addEventListener("rollOut", new Action<RxMouseEvent>(OnSlotRollOut), false, 0, true);
			
			m_actionBarSlots[index] = element;
			
			// Slots at index 4 and above are skill slots. This same threshold is used in
			// NotifyHeroOfAbilitySelection, GetSelectedAbilityIndex and the getChildByName
			// searches.
			if (index >= 4)
				element.SetIsSkillSlot(true);
			else
				element.SetIsSkillSlot(false);
			
			// Drag starts are wired only when the allowSkillDragAndDrop launch parameter is set.
			// Drops are still handled by OnDragAccepted either way.
			if (RxLaunchParameters.GetBoolean("allowSkillDragAndDrop"))
			{
				element.addEventListener(MouseEvent.MOUSE_DOWN, new Action<Event>(OnSkillBarSlotMouseDown), false, 0, true);
				element.SetDragEnabled(true);
			}
		}
		
		/// dragging an action from the skill bar
		protected virtual void OnSkillBarSlotMouseDown(Event e)
		{
			RxMouseEvent mouseEvent = e as RxMouseEvent;
			RxUI3DElement proxy;
			RxSkillBarSlot skillBarSlot = mouseEvent.target as RxSkillBarSlot;
			if (skillBarSlot != null)
			{
				string actionName = skillBarSlot.GetActionName();
				if (PSConverter.ToBoolean(actionName))
				{
					// A drag from a skill slot starts only while the skills dialog is visible, and
					// it uses that dialog's proxy. A drag from an item slot always starts, with an
					// inventory icon as the proxy.
					if (skillBarSlot.IsSkillSlot())
					{
						if (Rx3DDialogManager.instance.IsDialogVisible("skills"))
						{
							proxy = RxSkillsDialog.GetDragProxy(actionName);
							Rx3DDragManager.BeginDrag("actionbarskill", skillBarSlot, actionName, proxy, "dragModeDown", null, false, true);
						}
					}
					else
					{
						RxItemRecord item = RxItemRecord.CreateFromObject(actionName);
						proxy = RxInventoryUtils.CreateIconDragProxy3D(item, true);
						Rx3DDragManager.BeginDrag("actionbaritem", skillBarSlot, actionName, proxy, "dragModeDown", null, false, false);
					}
				}
			}
		}
		
		private void OnSkillSelected(Event e)
		{
			// Raised by the selection helper, which includes key toggles made in
			// CheckForKeyPresses.
			RxUISelectionEvent selectionEvent = e as RxUISelectionEvent;
			RxSkillBarSlot slot = selectionEvent.targetElement as RxSkillBarSlot;
			if (slot != null)
			{
				if (slot.IsEnabled())
				{
					RxSoundTable.Play("ui", "uiSkillInitiate");
				}
				
				// A toggle ability is deselected right away, so its slot does not stay selected.
				// The hero below still receives the originally selected index.
				if (slot.IsToggleAbility())
				{
					m_selectionHelper.SetSelectedIndex(-1, false);
				}
			}
			
			NotifyHeroOfAbilitySelection(selectionEvent.newIndex);
		}
		
		private void OnAbilitySlotClicked(RxSkillBarSlot slot)
		{
			if (slot == null)
				return;
			
			string itemName = slot.GetActionName();
			// A filled item slot uses its item from the local inventory, and telemetry is sent in
			// the completion callback. A click on a filled skill slot does nothing here, since
			// selection handles skills. An empty slot opens the assign dialog once the bar is
			// unlocked and the skillAssignPanelEnabled launch parameter is set.
			if (PSConverter.ToBoolean(itemName))
			{
				if (slot.IsEnabled() && !slot.IsSkillSlot())
				{
					RxHeroLocal hero = RxHeroLocal.FindPlayer();
					if (hero != null)
					{
						RxInventory inventory = RxInventoryManager.GetLocalPlayerInventory();

						RxItemRecord itemRecord = inventory.GetItemByName(slot.GetActionName());
						if (itemRecord != null && itemRecord.CanBeUsed())
						{
							hero.UseItem(itemRecord, delegate()
							{
								RxUI.SendItemEquipTelemetryEvent(itemRecord, "action_bar");
							});
						}
					}
				}
			}
			else
			{
				if (m_skillBarUnlocked && RxLaunchParameters.GetBoolean("skillAssignPanelEnabled"))
				{
					ShowAssignActionDialog(slot);
				}
			}
		}
		
		/// <summary>
		/// Converts a bar slot index to an ability index. When the skill bar is toggled, skill
		/// slots move up by 5. For example, slot 6 becomes ability 11. Item slots 0–3 and -1 are
		/// passed through unchanged.
		/// </summary>
		public virtual void NotifyHeroOfAbilitySelection(int index)
		{
			RxHeroLocal hero = RxHeroLocal.FindPlayer();
			if (hero != null && hero.GetController() != null)
			{				
				RxAbilitiesForPlayer abilities = RxHeroLocal.GetAbilities();
				if (abilities != null && abilities.IsSkillBarToggled() && index >= 4)
				{
					index = index + 5;
				}
				hero.GetController().OnAbilitySelect(index);
			}
		}
		
		/// <summary>
		/// Writes the action into the slot and into the player's abilities. Skill slots use the
		/// skill setter and item slots use the item setter. An out-of-range index, or a missing
		/// hero or abilities, is ignored. A null action name clears the slot, and OnDragAccepted
		/// uses this when it swaps into an empty slot.
		/// </summary>
		public virtual void AssignActionToSlot(string actionName, int slotIndex)
		{
			RxHeroLocal hero = RxHeroLocal.FindPlayer();
			if (hero == null)
				return;
			
			RxAbilitiesForPlayer abilities = RxHeroLocal.GetAbilities();
			if (abilities == null)
				return;
			
			if (slotIndex >= 0 && slotIndex < m_actionBarSlots.length)
			{
				RxSkillBarSlot slot = m_actionBarSlots[slotIndex];
				if (slot != null)
				{
					slot.SetActionName(actionName);
					
					if (slot.IsSkillSlot())
					{
						int selectedIndex = m_selectionHelper.GetSelectedIndex();
						// Maps a toggled index back to a slot index, the reverse of the offset
						// applied in NotifyHeroOfAbilitySelection. For example, 10 becomes 5.
						if (selectedIndex >= 9)
						{
							selectedIndex = selectedIndex - 5;
						}
						abilities.SetSkillOrAbilityToActionBar(slotIndex, actionName);
						// If the previously selected slot now holds the same action that was just
						// assigned, selection moves to the newly assigned slot.
						if (selectedIndex != -1)
						{
							RxSkillBarSlot selectedSlot = m_actionBarSlots[selectedIndex];
							if (selectedSlot != null && selectedSlot.GetActionName() == actionName)
								m_selectionHelper.SetSelectedIndex(slotIndex, true);
						}
						
						RxSoundTable.Play("ui", "uiAssignSkill");
					}
					else
					{
						abilities.SetItemToActionBar(slotIndex, actionName);
						RxSoundTable.Play("ui", "uiEquipItem");
					}
				}
			}
		}

		public virtual int GetSelectedAbilityIndex()
		{
			// GetAbilitiesForPlayer returns null when there is no hero, and no offset is applied
			// then.
			RxAbilitiesForPlayer abilities = GetAbilitiesForPlayer();
			int offset = 0; 
			if (abilities != null && abilities.IsSkillBarToggled() && m_selectionHelper.GetSelectedIndex() >= 4)
			{
				// Mirrors the offset in NotifyHeroOfAbilitySelection: the helper only knows slot
				// indices 0–8, so toggled skills get 5 added. Example: helper index 7 becomes
				// ability 12. Deselected (-1) stays -1.
				offset = 5;
			}
			return m_selectionHelper.GetSelectedIndex() + offset;
		}
		
		public virtual void SetSelectedAbilityIndex(int slotIndex)
		{
			m_selectionHelper.SetSelectedIndex(slotIndex, true);
		}
		
		/// <summary>
		/// Called at the end of each Update. The skill toggle key is checked first, then each
		/// slot's key.
		/// </summary>
		private void CheckForKeyPresses()
		{
			if (Rx3DDialogManager.instance.GetNumModalDialogs() > 0)
			{
				// Don't bother checking for shortcuts if there is a modal dialog open
				// as these should not close when user presses the key bound to that dialog's shortcut
				return;
			}
			// Shortcuts are ignored entirely while in the pet hub or a pet raid.
			if (RxMaster.IsInPetHub() || RxMaster.IsInPetRaid())
			{
				return;
			}
			
			if (RxKeyboardShortcuts.IsKeyActuated((int)RxKeyboardShortcuts.SHORTCUT_SKILL_TOGGLE))
			{
				ToggleSkills();
			}
			
			for (int i = 0; i < m_actionBarSlots.length; ++i)
			{
				RxSkillBarSlot slot = m_actionBarSlots[i];
				if (slot != null && RxKeyboardShortcuts.IsActionBarKeyActuated(i))
				{
					// Pressing the key of the slot that is already selected does nothing, but the
					// break below still ends the scan for that frame.
					if (i != m_selectionHelper.GetSelectedIndex())
					{
						// only let the spotlighted action respond when the spotlight is visible
						if (RxUI.IsSpotlightVisible() && !RxTutorialManager.instance.IsElementHighlighted(slot))
						{
							// Skipping with continue, rather than breaking, lets a spotlighted
							// slot whose key is also down still respond in the same frame.
							continue;
						}
						
						if (slot.IsEnabled() && slot.GetActionName() != null)
						{
							if (slot.IsSkillSlot())
							{
								// A key press on a skill slot toggles selection, which reaches the
								// hero through OnSkillSelected. A key press on an item slot is
								// treated like a click.
								m_selectionHelper.ToggleSelectedIndex(i, true);
							}
							else
							{
								OnAbilitySlotClicked(slot);
							}
							
							// if we have an event listener we want to dispatch the event
							if (slot.hasEventListener("keyclick"))
							{
								slot.dispatchEvent(new RxUIEvent("keyclick", false, false));
							}
						}
					}
					// Only the first actuated slot is handled in a frame.
					break;
				}
			}
		}
		
		public virtual void SetVisiblityOfKeyShortcuts(bool value)
		{
			// Does nothing before the children exist. Slots beyond the length of the key map are
			// left untouched.
			if (m_childrenCreated)
			{
				Array actionBarKeyMap = RxKeyboardShortcuts.ACTION_BAR_KEY_MAP;
				for (int i = 0; i < m_actionBarSlots.length; ++i)
				{
					RxSkillBarSlot slot = m_actionBarSlots[i];
					if (slot == null)
					{
						continue;
					}
					
					if (i < actionBarKeyMap.length)
					{
						slot.SetVisiblityOfKeyShortcut(value);
					}
				}
			}
		}
		
		private void UpdateShortcutLabels()
		{
			if (m_childrenCreated)
			{
				Array actionBarKeyMap = RxKeyboardShortcuts.ACTION_BAR_KEY_MAP;
				for (int i = 0; i < m_actionBarSlots.length; ++i)
				{
					RxSkillBarSlot slot = m_actionBarSlots[i];
					if (slot == null)
					{
						continue;
					}
					
					// Slots without a key binding get a null label instead of a shortcut name.
					if (i >= actionBarKeyMap.length)
					{
						// fallback
						slot.SetLabel(null);
					}
					else
					{
						// Each label is the localized name of the bound key. OnLocaleChanged calls
						// this again so the labels follow the language.
						slot.SetLabel(RxLocalizationManager.GetStringForKeyboardShortcut(PSConverter.ToUInt(actionBarKeyMap[i])));
					}
				}
			}
		}
		
		private void UpdateAssignedAbilities()
		{
			// Runs whenever hero abilities or inventory change, when the local hero initializes,
			// and after each toggle. It rebuilds every slot's action from the abilities object.
			if (!m_childrenCreated || m_actionBarSlots == null)
				return;
			
			RxAbilitiesForPlayer abilities = GetAbilitiesForPlayer();
			if (abilities != null && abilities.IsConfigured())
			{
				if (!m_skillBarUnlocked)
				{
					m_skillBarUnlocked = abilities.IsAnySkillUnlockedFromPoints();
				}
				
				for (int i = 0; i < 9; ++i)
				{
					if (i >= m_actionBarSlots.length)
					{
						break;
					}
					
					RxSkillBarSlot slot = m_actionBarSlots[i];
					if (slot == null)
						continue;
					
					string actionName;
					// Item slots read action names and skill slots read skill names, both by bar
					// index.
					if (!slot.IsSkillSlot())
					{
						actionName = abilities.GetActionNameAtIndex(i);
					}
					else
					{
						actionName = abilities.GetSkillNameAtIndex(i);
					}
					
					slot.SetActionName(actionName);
				}
				
				// Auto-fill runs after the sync, so it only sees item slots the abilities left
				// empty.
				if (RxLaunchParameters.GetBoolean("autoFillItemsToActionBar"))
				{
					FillEmptyConsumableSlots();
				}
			}
		}
		
		/// <summary>
		/// Fills empty item slots 0–3 with consumables that are not already on the bar. Each name
		/// is shifted off the inventory list, so no name is placed twice. For example, if slots 0
		/// and 2 are empty, slot 1 holds A and the list is [A, B, C]: A is skipped, slot 0 gets B
		/// and slot 2 gets C. Filling stops when the list runs out.
		/// </summary>
		private void FillEmptyConsumableSlots()
		{
			// get free item slots
			RxSkillBarSlot itemSlot;
			string uniqueItemName;
			// Used as a set of names already on the bar. A value of 1 means the name is present.
			dynamic assignedItemNames = Object_fn.Object();
			Vector<int> freeItemSlots = new Vector<int>();
			for (int i = 0; i < 4; ++i)
			{
				itemSlot = m_actionBarSlots[i];
				if (itemSlot != null)
				{
					uniqueItemName = itemSlot.GetActionName();
					if (uniqueItemName == null)
					{
						freeItemSlots.push(i);
					}
					else
					{
						// protect conflicting items in action bar
						assignedItemNames[uniqueItemName] = 1;
					}
				}
			}
			
			// fill side free slots with items
			if (freeItemSlots.length > 0)
			{
				RxHeroLocal hero = RxHeroLocal.FindPlayer();
				if (hero != null)
				{
					RxInventory inventory = RxInventoryManager.GetLocalPlayerInventory();
					// Nothing is filled until the inventory reports that it is configured.
					if (!inventory.IsConfigured())
					{
						return;
					}
					
					// get unique item names from the consumable container
					Vector<string> uniqueItemNames = inventory.GetUniqueConsumableItemNames();
					RxAbilitiesForPlayer abilities = RxHeroLocal.GetAbilities();
					for (int j = 0; j < freeItemSlots.length; ++j)
					{
						int slotNum = freeItemSlots[j];
						while (uniqueItemNames.length > 0)
						{
							uniqueItemName = uniqueItemNames.shift();
							if (assignedItemNames[uniqueItemName] == 1)
							{
								//Do not allow consumable to be placed into conflicting slot
							}
							else
							{
								abilities.SetItemToActionBar(slotNum, uniqueItemName);
								itemSlot = m_actionBarSlots[slotNum];
								itemSlot.SetActionName(uniqueItemName);
								break;
							}
						}
					}
				}
			}
		}
		
		private RxAbilitiesForPlayer GetAbilitiesForPlayer()
		{
			RxHeroLocal hero = RxHeroLocal.FindPlayer();
			if (hero == null)
				return null;
			
			return RxHeroLocal.GetAbilities();
		}
		
		private void OnHeroStateInvalidated(Event @event = null)
		{
			UpdateAssignedAbilities();
		}
		
		private void OnLocaleChanged(Event @event)
		{
			UpdateShortcutLabels();
		}

		protected virtual void OnXPBarRollOut(RxMouseEvent @event)
		{
			if(!RxTarget.IsMobile() && m_xpLabel != null)
			{
				m_xpLabel.visible = false;
			}
		}
		
		protected virtual void OnXPBarRollOver(RxMouseEvent @event)
		{
			if(m_xpLabel != null)
			{
				m_xpLabel.visible = true;
			}
		}
		
		public override void Update(double deltaTime)
		{
			if (!m_childrenCreated)
				return;
			
			RxHeroLocal hero = RxHeroLocal.FindPlayer();
			if (hero == null)
				return;
			
			bool leveledUp = (m_heroLevel != hero.GetLevel());
			m_heroLevel = hero.GetLevel();
			
			double heroHealth = hero.GetHealth();
			// Max health and the animated health value are both rounded up, so a fraction of
			// health left still shows as at least 1. Energy is not rounded.
			double heroMaxHealth = _root.Math.ceil(hero.GetMaxHealth());
			double heroEnergy = hero.GetEnergy();
			double heroMaxEnergy = hero.GetMaxEnergy();
			
			if (m_healthBar != null)
			{
				m_healthBar.maxValue = heroMaxHealth;
				m_healthBar.AnimateToValue(_root.Math.ceil(heroHealth), 0.3);
			}
			
			if (m_manaBar != null)
			{
				m_manaBar.maxValue = heroMaxEnergy;
				m_manaBar.AnimateToValue(heroEnergy, 0.3);
			}
			
			if (m_xpBar != null)
			{
				// XP is recomputed only on a level change or when the XP total changes since the
				// last recompute.
				if (leveledUp || m_lastXp != hero.GetXP())
				{
					int nextLevelXp = hero.GetXPForLevel(((uint)(m_heroLevel + 1)));
					uint previousLevelXp = 0;
					int additionalXp = 0; 
					uint totalXpNeeded = 0;
					// A negative XP for the next level means the hero is at max level. The bar
					// then tracks bonus XP toward a target of earnMoreSkillPointsLevelXP plus
					// xpIncrementLevelDifference times the increment level. For example, 1000 +
					// 200 × 3 gives 1600.
					if (nextLevelXp < 0)
					{
						// we are at max level of the character
						int xpLevelDifference = RxServerVars.instance.GetServerVars().xpIncrementLevelDifference;
						int earnMoreSkillPointsLevelXP = RxServerVars.instance.GetServerVars().earnMoreSkillPointsLevelXP;
						totalXpNeeded = ((uint)(earnMoreSkillPointsLevelXP + (xpLevelDifference * hero.GetXPIncrementLevel())));
						additionalXp = (int)hero.GetAdditionalSkillLevelXP();
						if (additionalXp < 0)
							additionalXp = 0;
					}
					else
					{
						// we'll use the xp accumulated in our level to figure it out
						previousLevelXp = ((uint)hero.GetXPForLevel((uint)m_heroLevel));
						additionalXp = PSConverter.ToInt((double)hero.GetXP() - (double)previousLevelXp);
						totalXpNeeded = PSConverter.ToUInt((double)nextLevelXp - (double)previousLevelXp);
					}
					
					// The bar is updated only while progress is below the target. Otherwise it
					// keeps its last maximum and value, but the label below still shows the new
					// progress against that old maximum.
					if (additionalXp < totalXpNeeded)
					{
						m_xpBar.maxValue = totalXpNeeded;
						m_xpBar.AnimateToValue(additionalXp, 0.3);
					}
					
					if ((m_xpLabel != null))
					{
						m_tempArray[0] = _root.Math.ceil(additionalXp);
						m_tempArray[1] = m_xpBar.maxValue;
						m_xpLabel.SetLocaleId("label_xp_bar", m_tempArray, true);
					}
					
					m_lastXp = (int)hero.GetXP();
				}
			}
			
			if (leveledUp && m_levelLabel != null)
			{
				m_tempArray[0] = m_heroLevel;
				m_levelLabel.SetLocaleId("label_class_level", m_tempArray, true);
			}
			
			UpdateBattlePetsSummonButton();
			UpdateSkillSlots(deltaTime);
			CheckForKeyPresses();
		}
		
		private void UpdateBattlePetsSummonButton()
		{
			// The button shows only when battle pets are enabled by the server, outside the hub,
			// not on a pet raid map, on an arena map only if the server allows it there, and once
			// the mission unlock is reached.
			uint val = RxServerVars.instance.GetServerVars().battlePetsEnabled;
			if (m_battlePetSummonButton != null)
			{
				bool buttonVisible = ((val > 0) && !RxMain.InHub() && !RxProgressionManager.IsMapAPetRaidMap(RxMaster.GetMapName()) && (RxServerVars.instance.GetServerVars().battlePetSummonInArenaMapsEnabled > 0 || !RxProgressionManager.IsArenaMap(RxMaster.GetMapName())) && RxMissionManager.instance.IsPetSummonButtonUnlocked());
				if (buttonVisible)
				{
					// We need to hide the summon button when mobile pet interface present on screen.
					if (RxTarget.IsMobile())
					{
						// On mobile the button is also hidden while the inventory or skills dialog
						// is on the stage.
						foreach (string dialogName in (Array)Array_fn.Array("inventory", "skills"))
						{
							RxDialog dialog = Rx3DDialogManager.instance.GetDialogByName(dialogName);
							if (dialog != null && dialog.stage != null)
							{
								buttonVisible = false;
								break;
							}
						}
					}
					
					RxHeroLocal hero = RxHeroLocal.FindPlayer();
					if (hero != null)
					{
						// Enabled only while the hero can use abilities, is not stunned or
						// silenced and has health above 0. Whenever it is disabled, the open
						// summon panel is hidden too.
						m_battlePetSummonButton.enabled = hero.abilitiesUsable && !hero.IsStunned() && !hero.IsSilenced() && hero.GetHealth() > 0;
						if (!m_battlePetSummonButton.enabled)
							Rx3DDialogManager.instance.HideBattlePetSummonPanel();
					}
				}
				
				m_battlePetSummonButton.visible = buttonVisible;
			}
		}
		
		private void UpdateSkillSlots(double deltaTime)
		{
			for (int i = 0; i < m_actionBarSlots.length; ++i)
			{
				RxSkillBarSlot slot = m_actionBarSlots[i];
				if (slot != null)
				{
					slot.Update(deltaTime);
					
					// A selected slot that becomes disabled is deselected, and the deselection is
					// sent through the selection helper.
					if (m_selectionHelper.GetSelectedIndex() == i && !slot.IsEnabled())
						m_selectionHelper.SetSelectedIndex(-1, true);
				}
			}
		}
		
		/// <summary>
		/// Puts every slot into assign mode with the dialog's target slot, or takes them out of it
		/// with null.
		/// </summary>
		private void ToggleAssignModeOnSlots(bool enabled, RxSkillBarSlot targetSlot)
		{
			for (int i = 0; i < m_actionBarSlots.length; ++i)
			{
				RxSkillBarSlot slot = m_actionBarSlots[i];
				if (slot != null)
				{
					slot.SetAssignModeEnabled(enabled, targetSlot);
				}
			}
		}
		
		protected virtual void OnSlotRollOver(RxMouseEvent @event)
		{
			// Hover assign buttons are desktop only. Once a slot is targeted, rollovers of other
			// slots do not retarget until the target is cleared.
			if (RxTarget.IsMobile())
			{
				return;
			}
			if ((m_assignTargetIndex != -1) || !m_skillBarUnlocked)
			{
				return;
			}
			RxSkillBarSlot slot = @event.target as RxSkillBarSlot;
			PositionAssignButtonForSlot(slot);
		}
		
		private void PositionAssignButtonForSlot(RxSkillBarSlot slot)
		{
			if (slot != null)
			{
				// Shows only the button matching the slot kind, placed so its bottom edge sits on
				// the slot's top. The skill button stays hidden while autoplay is on.
				bool isSkillSlot = slot.IsSkillSlot();
				if (m_assignItemButton != null)
				{
					m_assignItemButton.visible = !isSkillSlot;
					if (m_assignItemButton.visible)
					{
						m_assignItemButton.x = slot.x;
						m_assignItemButton.y = slot.y - m_assignItemButton.height;
					}
				}
				
				if (m_assignSkillButton != null)
				{
					m_assignSkillButton.visible = isSkillSlot && !RxMaster.GetIsAutoplayEnabled();
					if (m_assignSkillButton.visible)
					{
						m_assignSkillButton.x = slot.x;
						m_assignSkillButton.y = slot.y - m_assignSkillButton.height;
					}
				}
				
				// While the assign dialog is open, hovering does not change the slot the dialog
				// will fill.
				if (!Rx3DDialogManager.instance.IsDialogVisible("assignActionDialog"))
					m_assignTargetIndex = slot.GetCellIndex();
			}
		}
		
		protected virtual void OnSlotRollOut(RxMouseEvent @event)
		{
			// Skipped while a button is locked, so the open dialog's button stays visible.
			if (m_lockedAssignButton == null)
			{
				RxSkillBarSlot slot = @event.target as RxSkillBarSlot;
				if (slot != null)
				{
					bool assignButtonHitAreaStillUsed = false;
					if (m_assignItemButton != null)
					{
						// relatedObject is where the pointer went. Moving onto an assign button
						// keeps that button and the target, so it can still be clicked. Any other
						// exit hides both buttons and clears the target.
						m_assignItemButton.visible = (@event.relatedObject == m_assignItemButton);
						if (m_assignItemButton.visible)
							assignButtonHitAreaStillUsed = true;
					}
					if (m_assignSkillButton != null)
					{
						m_assignSkillButton.visible = (@event.relatedObject == m_assignSkillButton);
						if (m_assignSkillButton.visible)
							assignButtonHitAreaStillUsed = true;
					}
					
					if (!Rx3DDialogManager.instance.IsDialogVisible("assignActionDialog") && (!assignButtonHitAreaStillUsed))
						m_assignTargetIndex = -1;
				}
			}
		}
		
		protected virtual void OnAssignActionButtonRollOut(RxMouseEvent @event)
		{
			if (m_assignSkillButton != null)
			{
				// Leaving an assign button hides it unless the open dialog has locked it.
				m_assignSkillButton.visible = (m_assignSkillButton == m_lockedAssignButton);
			}
			if (m_assignItemButton != null)
			{
				m_assignItemButton.visible = (m_assignItemButton == m_lockedAssignButton);
			}

			if (!Rx3DDialogManager.instance.IsDialogVisible("assignActionDialog"))
			{
				m_assignTargetIndex = -1;
			}
		}
		
		private void OnAssignActionButtonClicked()
		{
			// The button toggles the dialog. Clicking it again for the slot the dialog already
			// targets closes the dialog, and any other slot opens or retargets it.
			if (m_assignTargetIndex == -1)
				return;
			
			RxSkillBarSlot slot = m_actionBarSlots[m_assignTargetIndex];
			if (slot != null)
			{
				RxAssignActionDialog assignDialog = Rx3DDialogManager.instance.GetAssignActionDialog();
				if (assignDialog != null && assignDialog.GetTargetSlot() == slot)
					HideAssignActionDialog();
				else
					ShowAssignActionDialog(slot);
			}
		}
		
		public virtual void ShowAssignActionDialog(RxSkillBarSlot slot)
		{
			// Skill slots cannot be reassigned while autoplay is on.
			if (RxMaster.GetIsAutoplayEnabled() && slot.IsSkillSlot())
			{
				return;
			}
			
			PositionAssignButtonForSlot(slot);
			
			RxAssignActionDialog dialog = Rx3DDialogManager.instance.ShowAssignActionDialog(slot);
			// The selection listener assigns the chosen action, and the removal listener resets
			// the assign state when the dialog leaves the stage.
			dialog.addEventListener("RxSelectionChanged", new Action<RxUISelectionEvent>(OnItemSelectedFromAssignDialog), false, 0, true);
			dialog.addEventListener(Event.REMOVED_FROM_STAGE, new Action<Event>(OnAssignDialogClosed), false, 0, true);
			
			m_assignTargetIndex = slot.GetCellIndex();
			
			// lock the assign button
			m_lockedAssignButton = slot.IsSkillSlot() ? m_assignSkillButton : m_assignItemButton;
			if (m_lockedAssignButton != null)
			{
				if (!RxTarget.IsMobile())
				{
					m_lockedAssignButton.FlipBackgroundImage(false, true);
				}
				else
				{
					m_lockedAssignButton = null;
				}
			}
			
			ToggleAssignModeOnSlots(true, slot);
		}
		
		private void HideAssignActionDialog()
		{
			Rx3DDialogManager.instance.HideAssignActionDialog();
		}
		
		protected virtual void OnItemSelectedFromAssignDialog(RxUISelectionEvent @event)
		{
			RxAssignActionDialog dialog = @event.target as RxAssignActionDialog;
			if (dialog != null)
			{
				// The selection listener is removed first, so one dialog session assigns at most
				// one action.
				dialog.removeEventListener("RxSelectionChanged", new Action<RxUISelectionEvent>(OnItemSelectedFromAssignDialog), false);
			}
			
			RxSkillBarSlot newSlot = @event.targetElement as RxSkillBarSlot;
			if (newSlot != null && m_assignTargetIndex != -1)
			{
				// The assignment runs before Hide, because OnAssignDialogClosed sets
				// m_assignTargetIndex back to -1 when the dialog leaves the stage.
				AssignActionToSlot(newSlot.GetActionName(), m_assignTargetIndex);
				dialog.Hide(false);
			}
		}
		
		protected virtual void OnAssignDialogClosed(Event @event)
		{
			// Undoes everything ShowAssignActionDialog set up: the listener, the locked button,
			// the target index and the slot assign mode.
			RxAssignActionDialog dialog = @event.target as RxAssignActionDialog;
			
			if (dialog != null)
			{
				dialog.removeEventListener("RxSelectionChanged", new Action<RxUISelectionEvent>(OnItemSelectedFromAssignDialog), false);
			}
			
			// unlock the assign button
			if (m_lockedAssignButton != null)
			{
				m_lockedAssignButton.FlipBackgroundImage(false, false);
				m_lockedAssignButton.visible = false;
				m_lockedAssignButton = null;
			}
			
			if (RxTarget.IsMobile())
			{
				m_assignItemButton.visible = false;
				m_assignSkillButton.visible = false;
			}
			
			m_assignTargetIndex = -1;
			
			ToggleAssignModeOnSlots(false, null);
		}
		
		protected override void OnAddedToStage()
		{
			base.OnAddedToStage();
			
			// Joining the update queue is what makes Update run each frame. Each registration here
			// has a matching removal in OnRemovedFromStage, and the two lists must stay paired.
			RxUI.AddElementToUpdateQueue(this);
			
			addEventListener("RxSelectionChanged", new Action<Event>(OnSkillSelected), false, 0, true);
			
			Rx3DDragManager.addEventListener("dragAccepted", OnDragAccepted);
			
			RxGameEventDispatcher.instance.addEventListener("localHeroAbilitiesUpdated", new Action<Event>(OnHeroStateInvalidated), false, 0, true);
			RxGameEventDispatcher.instance.addEventListener("localHeroInventoryUpdated", new Action<Event>(OnHeroStateInvalidated), false, 0, true);
			
			RxHero.AddGlobalEventListener("RxLocalInitialized", OnHeroStateInvalidated);
			
			RxLocalizationManager.AddLocaleChangeCallback(this, OnLocaleChanged);
			
			Rx3DDialogManager.instance.addEventListener("dialogShow", new Action<Event>(OnDialogShow), false, 0, true);
			Rx3DDialogManager.instance.addEventListener("dialogHide", new Action<Event>(OnDialogHide), false, 0, true);
		}
		
		protected override void OnRemovedFromStage()
		{
			base.OnRemovedFromStage();
			
			RxUI.RemoveElementFromUpdateQueue(this);
			
			removeEventListener("RxSelectionChanged", new Action<Event>(OnSkillSelected), false);
			
			Rx3DDragManager.removeEventListener("dragAccepted", OnDragAccepted);
			
			RxGameEventDispatcher.instance.removeEventListener("localHeroAbilitiesUpdated", new Action<Event>(OnHeroStateInvalidated), false);
			RxGameEventDispatcher.instance.removeEventListener("localHeroInventoryUpdated", new Action<Event>(OnHeroStateInvalidated), false);
			
			RxHero.RemoveGlobalEventListener("RxLocalInitialized", OnHeroStateInvalidated);
			
			RxLocalizationManager.RemoveLocaleChangeCallback(this, OnLocaleChanged);
			
			Rx3DDialogManager.instance.removeEventListener("dialogShow", new Action<Event>(OnDialogShow), false);
			Rx3DDialogManager.instance.removeEventListener("dialogHide", new Action<Event>(OnDialogHide), false);
		}
		
		private void OnDialogShow(Event e)
		{
			RxUIEvent uiEvent = e as RxUIEvent;
			if (uiEvent != null)
			{
				RxUI3DElement dialog = uiEvent.data as RxUI3DElement;
				// On mobile the bar is hidden while the shop dialog is shown. The visible setter
				// also closes any assign dialog.
				if (RxTarget.IsMobile() && "shop" == dialog.name)
				{
					visible = false;
				}
			}
		}
		
		private void OnDialogHide(Event e)
		{
			RxUIEvent uiEvent = e as RxUIEvent;
			if (uiEvent != null)
			{
				RxUI3DElement dialog = uiEvent.data as RxUI3DElement;
				// The bar comes back when the shop closes, unless the player is in the pet hub or
				// a pet raid.
				if (RxTarget.IsMobile() && !RxMaster.IsInPetHub() && !RxMaster.IsInPetRaid() && "shop" == dialog.name)
				{
					visible = true;
				}
			}
		}
		
		/// Dragging icons to SkillBar Action Slot; silent notification for drop to unassigned or outside regions
		private void OnDragAccepted(RxDragEvent @event)
		{
			RxSkillBarSlot dragSlot = @event.dragTarget as RxSkillBarSlot;
			
			RxSkillBarSlot dropSlot = @event.dropTarget as RxSkillBarSlot;
			if (dropSlot != null)
			{
				// Only drops onto this bar's own slots are handled.
				if (m_actionBarSlots.indexOf(dropSlot) != -1)
				{
					if (RxMaster.GetIsAutoplayEnabled() && dropSlot.IsSkillSlot())
					{
						return;
					}
					
					string prevActionName = dropSlot.GetActionName();
					string actionName = RxAbilities.GetActionNameForObject(@event.dragData);
					int targetSlot = dropSlot.GetCellIndex();
					
					// Implementing Swapping behavior
					if (dragSlot != null)
					{
						if (dragSlot.GetLocation() == 0)
						{
							AssignActionToSlot(prevActionName, dragSlot.GetCellIndex());
						}
					}
					
					AssignActionToSlot(actionName, targetSlot);
				}
			}
		}
		
		public virtual RxHudCashBundleButton GetCashBundlePromoButton()
		{
			return m_promotionalCashBundleButton;
		}
		
		public virtual RxButton GetBattlePetSummonButton()
		{
			return m_battlePetSummonButton;
		}
		
		protected virtual void OnBattlePetSummonButtonClicked()
		{
			Rx3DDialogManager.instance.ToggleBattlePetSummonPanel();
		}

		protected virtual void OnPromotionalCashBundleButtonClicked()
		{
			// Offers the promotion only in the hub, not during a map change, and not in the pet
			// hub or a pet raid.
			if (RxSimulation.IsChangingMap() || !RxMaster.IsInHub() || RxMaster.IsInPetHub() || RxMaster.IsInPetRaid())
			{
				return;
			}
			
			RxCashBundle promoCashBundle = RxCashBundleManager.instance.GetPromotionalCashBundle();
			if (promoCashBundle != null)
			{
				Rx3DDialogManager.instance.ShowCashBundleOfferDialog(promoCashBundle);
			}
		}
		
		private void OnToggleSkillsButtonClick()
		{
			// The toggle button is ignored during autoplay. The toggle shortcut key in
			// CheckForKeyPresses has no such check.
			if (RxMaster.GetIsAutoplayEnabled())
			{
				return;
			}
			
			ToggleSkills();
		}
		
		public virtual void SetSkillsToggled(bool val)
		{
			RxHeroLocal hero = RxHeroLocal.FindPlayer();
			if (hero == null)
				return;
			
			RxAbilitiesForPlayer abilities = RxHeroLocal.GetAbilities();
			if (abilities == null)
				return;
			
			// Toggles only when the current state differs, so repeated calls with the same value
			// do nothing.
			if (val)
			{
				if (!abilities.IsSkillBarToggled())
					ToggleSkills();
			}
			else
			{
				if (abilities.IsSkillBarToggled())
					ToggleSkills();
			}
		}
		
		public virtual void ToggleSkills()
		{
			// deselect currently selected skill when toggling
			SetSelectedAbilityIndex(-1);
			
			RxHeroLocal hero = RxHeroLocal.FindPlayer();
			if (hero == null)
				return;
			
			RxAbilitiesForPlayer abilities = RxHeroLocal.GetAbilities();
			if (abilities == null)
				return;
			
			abilities.ToggleSkillBar();
			// After the flip, the slots are refilled so they show the other set of skills.
			UpdateAssignedAbilities();
		}
	}
}
