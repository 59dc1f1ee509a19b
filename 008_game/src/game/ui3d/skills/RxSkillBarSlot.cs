/*
 * Shows one skill or inventory item, identified by an action name, as a clickable slot on the
 * action bar, the skills panel or the assign panel. SetActionName does the setup, and SetData and
 * progression-state events also reach it: it resolves the icon, the quantity, the rune accent icon
 * and the tooltip, then sets enablement using the rules for the slot's location. Each Update polls
 * the local hero for remaining cooldown, ability failures and toggle-ability state, and recomputes
 * enablement, which also reacts to drags and assign mode. UpdateDisplayState turns these fields
 * into backgrounds and colour-matrix layers, and selection plays brightness tweens on the icon
 * until KillTweens stops them.
 */
using engine.core;
using engine.tween;
using engine.tween.easing;
using flash.geom;
using game.actor;
using game.asset;
using game.inventory;
using game.localization;
using game.messages.inventory;
using game.mission;
using game.network;
using game.scene;
using game.ui.core;
using game.ui.events;
using game.ui3d.controls;
using game.ui3d.core;
using game.ui3d.graphics.utils;
using game.ui3d.inventory;
using PlayScript;
using PlayScript.DynamicRuntime;
using System;

namespace game.ui3d.skills
{
	public class RxSkillBarSlot : RxToggleButton
	{
		/// <summary>
		/// Values stored in m_location; they choose which usability rule AbilityCanBeUsed applies
		/// and how the tooltip is set up.
		/// </summary>
		public const uint LOCATION_ACTION_BAR = 0;
		public const uint LOCATION_SKILLS_PANEL = 1;
		public const uint LOCATION_ASSIGN_PANEL = 2;
		
		/// <summary>
		/// Seconds the interrupt icon stays visible after a failure is reported; Update counts it
		/// down by deltaTime.
		/// </summary>
		private const double INTERRUPT_ICON_DURATION = 3;

		/// <summary>
		/// Chooses between skill and item handling throughout; set it before SetActionName, which
		/// reads it to resolve either the skill data or the inventory data.
		/// </summary>
		private bool m_isSkillSlot;
		private uint m_location;
		private string m_actionName;
		/// <summary>
		/// Ability name derived from the skill id; skill slots use it as cooldown class,
		/// availability key and running-ability key.
		/// </summary>
		private string m_abilityNameForLevel;
		private int m_skillId;
		private bool m_isToggleAbility;
		private bool m_toggleAbilityActive;
		/// <summary>
		/// Cooldown class taken from the held item record; item slots use it in Update in place of
		/// m_abilityNameForLevel.
		/// </summary>
		private string m_itemCooldownClass;
		private bool m_assignModeEnabled;
		private bool m_isAssignTarget;
		/// <summary>
		/// True while the selection flash plays; during that time UpdateDisplayState treats the
		/// slot as enabled even in assign mode.
		/// </summary>
		private bool m_animatingSelection;

		/// <summary>
		/// Repeating icon-pulse tween; non-null means a loop is running, and KillTweens clears it.
		/// </summary>
		private Tween m_iconSelectLoop;
		private double m_interruptIconTimeRemaining;

		// Skin Part References
		protected RxTextLabel m_quantityLabel;
		protected RxCooldownDisplay m_cooldownDisplay;

		protected RxBitmap m_shortcutBackground;
		protected RxBitmap m_qualityBackground;
		protected RxBitmap m_emptyBackground;
		protected RxBitmap m_selectedBackground;

		protected RxUI3DElement m_slotContainer;
		protected RxUI3DElement m_toggleActiveHighlight;
		protected RxBitmap m_accentIcon;
		protected RxBitmap m_accentIconFrame;
		protected RxBitmap m_interruptIcon;

		/// <summary>
		/// NaN means no cooldown is being tracked; Update fills both when a cooldown starts and
		/// sets the total back to NaN when the hero reports none left.
		/// </summary>
		private double m_countdown = Double.NaN;
		private double m_totalCooldown = Double.NaN;

		public RxSkillBarSlot (string xflFileName = null, string symbolName = null, bool preloadBitmaps = false, uint frame = 0) : base (xflFileName, symbolName)
		{
			m_applyDisabledFilter = true;
			m_autoShowTooltipWhenDisabled = false;
			
			// Disabled slots get the disabled filter but do not show their tooltip automatically.
			SetAutoLayoutLabel (false, false);
		}

		override public void SetEnabled (bool enabled, bool updateMouseEnabled = true)
		{
			base.SetEnabled (enabled, updateMouseEnabled);
		}

		/// <summary>
		/// Binds named skin parts to fields; overlays that depend on runtime state start hidden,
		/// and unknown names go to the base class. Parts can arrive after other calls, so the rest
		/// of the class null-checks them.
		/// </summary>
		override protected void OnSkinPartAdded (string name, RxUI3DElement element)
		{
			if (name == "quantityLabel")
			{
				m_quantityLabel = element as RxTextLabel;
			}
			else if (name == "cooldownDisplay")
			{
				m_cooldownDisplay = element as RxCooldownDisplay;
				m_cooldownDisplay.visible = false;
			}
			else if (name == "selectedBackground")
			{
				m_selectedBackground = element as RxBitmap;
			}
			else if (name == "emptyBackground")
			{
				m_emptyBackground = element as RxBitmap;
			}
			else if (name == "qualityBackground")
			{
				m_qualityBackground = element as RxBitmap;
			}
			else if (name == "shortcutBackground")
			{
				m_shortcutBackground = element as RxBitmap;
			}
			else if (name == "slotContainer")
			{
				m_slotContainer = element;
				// The container ignores the mouse, so pointer input is handled by the slot itself.
				m_slotContainer.mouseEnabled = false;
				m_slotContainer.mouseChildren = false;
			}
			else if (name == "toggleActiveHighlight")
			{
				m_toggleActiveHighlight = element as RxBitmap;
				m_toggleActiveHighlight.visible = false;
			}
			else if (name == "accentIcon")
			{
				m_accentIcon = element as RxBitmap;
				m_accentIcon.visible = false;
			}
			else if (name == "accentIconFrame")
			{
				m_accentIconFrame = element as RxBitmap;
				m_accentIconFrame.visible = false;
			}
			else if (name == "interruptIcon")
			{
				m_interruptIcon = element as RxBitmap;
				m_interruptIcon.visible = false;
			}
			else
			{
				base.OnSkinPartAdded (name, element);
			}
		}
		
		virtual public int GetLocation ()
		{
			return (int)m_location;
		}
		
		virtual public void SetLocation (uint value)
		{
			m_location = value;
		}
		
		virtual public void SetVisiblityOfKeyShortcut (bool value)
		{
			// Before children exist the call is queued with its argument and replayed once they
			// are created.
			if (m_childrenCreated) {
				if (m_labelField != null) {
					m_labelField.visible = value;
				}
				
				if (m_shortcutBackground != null) {
					m_shortcutBackground.visible = value;
				}
			} else {
				AddInternalInitCallback (SetVisiblityOfKeyShortcut, _root.Array_fn.Array(value));
			}
		}

		virtual public void SetIsSkillSlot (bool value)
		{
			m_isSkillSlot = value;
			// Turning the skill flag off wipes skill-derived state, so an item slot cannot reuse a
			// stale skill id or toggle behaviour.
			if (!m_isSkillSlot) {
				m_skillId = 0;
				m_abilityNameForLevel = null;
				m_isToggleAbility = false;
			}
		}
		
		virtual public bool IsSkillSlot ()
		{
			return m_isSkillSlot;
		}

		virtual public bool IsToggleAbility ()
		{
			return m_isToggleAbility;
		}

		virtual public void SetAssignModeEnabled (bool enabled, RxSkillBarSlot targetSlot)
		{
			m_assignModeEnabled = enabled;
			// Every slot receives the same call; only the slot equal to targetSlot escapes the
			// forced disable in UpdateEnabledState, while mouse input is off on all of them during
			// assign mode.
			m_isAssignTarget = targetSlot == this;
			
			mouseEnabled = !m_assignModeEnabled;
			mouseChildren = !m_assignModeEnabled;
			
			InvalidateDisplayState ();
		}

		virtual public string GetActionName ()
		{
			return m_actionName;
		}
		
		virtual public void SetActionName (string value)
		{
			// The tooltip is rebuilt only when the name actually changes, so a refresh with the
			// same name keeps the existing tooltip.
			bool reset = (value != m_actionName);
			m_actionName = value;
			
			// Clearing the total makes Update read the full cooldown again the next time one
			// starts.
			m_totalCooldown = Double.NaN;
			
			if (m_accentIcon != null)
			{
				m_accentIcon.visible = false;
			}
			
			if (m_actionName != null) {
				RxHeroLocal localPlayer = RxHeroLocal.FindPlayer();
				// These early returns skip the quantity, frame and enablement updates at the end,
				// leaving the slot's previous enablement in place.
				if (localPlayer == null) 
					return;
				
				RxAbilitiesForPlayer abilitiesForPlayer = RxHeroLocal.GetAbilities ();
				if (abilitiesForPlayer == null)
					return;
				
				string iconUrl = null;
				
				if (m_isSkillSlot) {
					// Resolves the skill id, whether it is a toggle ability, and its ability name
					// for the current level.
					m_skillId = RxAbilities.SkillNameToId (m_actionName);
					m_isToggleAbility = RxAbilities.IsToggleType(m_skillId);
					m_abilityNameForLevel = abilitiesForPlayer.SkillIdToAbilityNameForLevel(m_skillId, -1);

					// accent icon
					int runeSlot = RxGlobalAssets.s_skillsCSV.GetMappedInt ("inventorySlot", m_actionName, 65535);
					
					// The value passed as fallback is the one tested, so equality means the skill
					// maps to no equipment slot; otherwise the item at that equipment index picks
					// an accent icon from the rune table by its base definition.
					if (runeSlot != 65535)
					{
						RxEquipmentInventory equipmentInventory = localPlayer.GetEquipmentInventory();
						
						if (equipmentInventory != null)
						{
							RxItemRecord rune = equipmentInventory.GetItemAtIndex (runeSlot);
							
							if (rune != null)
							{
								string definition = rune.GetBaseDefinition ();
								
								if (definition != null && m_accentIcon != null)
								{
									string accentIcon = RxGlobalAssets.s_skillRunesCSV.GetMappedString ("accentIcon", definition);
									
									if (accentIcon != null)
									{
										m_accentIcon.SetUrl (accentIcon);
										m_accentIcon.visible = true;
									}
								}
							}
						}
					}

					// The slot icon comes from the skills table's icon column, keyed by action
					// name.
					if (iconUrl == null)
					{
						// assign the remaining icon
						iconUrl = RxGlobalAssets.s_skillsCSV.GetMappedString ("icon", (string)m_actionName);
					}

					if (m_icon != null) {
						SetIconUrl (iconUrl);
					}
				}
				else {
					// Quantity is the sum over all stacks with this name and stays 0 when none is
					// held; m_itemCooldownClass then keeps whatever it held before.
					int quantity = 0;
					
					RxInventory localPlayerInventory = RxInventoryManager.GetLocalPlayerInventory (InventoryType.CHARACTER_INVENTORY);
					if (localPlayerInventory != null) {
						RxItemRecord itemRecord = localPlayerInventory.GetItemByName (m_actionName);
						if (itemRecord != null) {				
							m_itemCooldownClass = itemRecord.GetCooldownClass ();
							quantity = localPlayerInventory.CountTotalQuantityByName (m_actionName);
						}
					}
					
					if (m_quantityLabel != null) {
						m_quantityLabel.text = RxLocalizationManager.FormatNumber (quantity);
					}

					iconUrl = RxItemPackageAsset.GetInventoryImageUrl (m_actionName);	
					
					if (m_icon != null) {
						SetIconUrl (iconUrl, false);
					}
				}
				
				if (reset) {
					InitializeTooltip();
				}
			}
			else {
				// Empty slot: skill state, cooldown overlay, toggled state, icon and tooltip are
				// all cleared.
				m_actionName = null;
				m_skillId = 0;
				m_abilityNameForLevel = null;
				
				m_totalCooldown = Double.NaN;

				if (m_cooldownDisplay != null)
					m_cooldownDisplay.visible = false;
				
				SetToggled (false);
			
				SetIconUrl (null, false);
		
				SetTooltip (null);
			}
			
			if (m_quantityLabel != null) {
				// The count shows only on item slots that hold something.
				m_quantityLabel.visible = (!string.IsNullOrEmpty (m_actionName) && !m_isSkillSlot);
			}
			
			if (m_accentIconFrame != null)
			{
				m_accentIconFrame.visible = RxMissionManager.instance.IsElementalIconUnlocked ();
			}
			
			// Empty slots stay enabled; filled slots follow the usability rules.
			SetEnabled (AbilityCanBeUsed () || m_actionName == null, false);
			
			InvalidateDisplayState ();
		}
		
		private void InitializeTooltip()
		{
			if (m_actionName == null)
			{
				SetTooltip(null);
			}
			else if (m_isSkillSlot)
			{
				// Skill tooltips receive the skill id and request upgrade info only on the skills
				// panel.
				SetTooltip(new { skillId = m_skillId, showUpgrade = (m_location == RxSkillBarSlot.LOCATION_SKILLS_PANEL)},
						   "top", null, typeof(RxSkillTooltip), "skilltooltip", null, 8);
			}
			else
			{
				RxHeroLocal localPlayer = RxHeroLocal.FindPlayer();
				if (localPlayer == null) 
				{
					SetTooltip(null);
					return;
				}
				
				RxInventory localPlayerInventory = RxInventoryManager.GetLocalPlayerInventory (InventoryType.CHARACTER_INVENTORY);
				// A missing inventory or a name that is not held produces a placeholder record
				// with quantity 0, so the item tooltip still has something to show.
				RxItemRecord itemRecord = (localPlayerInventory != null) ? localPlayerInventory.GetItemByName (m_actionName) : null;
				// A missing inventory or an item that is not held yields a placeholder record with
				// quantity 0 carrying just the name.
				if (itemRecord == null) 
				{
					RxInventory_ItemDescription itemEntry = new RxInventory_ItemDescription ();
					itemEntry.summaryInfo.fullName = m_actionName;
					itemEntry.dynamicInfo.quantity = 0;
					
					itemRecord = new RxItemRecord ();
					itemRecord.UpdateFromDescription (itemEntry);
				}
				
				SetTooltip(itemRecord, "top", null, typeof(RxEquipmentTooltip), "tooltips", "itemTooltip/(game.ui3d.inventory.RxEquipmentTooltip)equipmentTooltip", 8);
			}

			// Action-bar tooltips of either kind are raised by 25 units unless an offset is
			// already set.
			if ((m_location == LOCATION_ACTION_BAR) && (m_tooltipInfo != null) && (m_tooltipInfo.offset == null))
			{
				m_tooltipInfo.offset = new Point (0, -25);
			}
		}
		
		override protected RxTooltipBase CreateTooltip()
		{
			RxTooltipBase tooltip = base.CreateTooltip();

			RxEquipmentTooltip equipmentTooltip = tooltip as RxEquipmentTooltip;
			if (equipmentTooltip != null)
			{
				// Equipment tooltips shown from a slot hide the sell value.
				equipmentTooltip.SetShowSellValue(false);
			}
			
			return tooltip;
		}

		override public void SetData (object value)
		{
			// Non-string data becomes null and clears the slot.
			SetActionName (value as string);
		}
		
		override public object GetData ()
		{
			return GetActionName ();
		}
		
		/// <summary>
		/// Applies the rule for m_location. Action bar: the hero state must allow it; skills must
		/// not be blocked by autoplay, their index must be usable, and then either the availability
		/// check decides, or no tracked cooldown plus enough energy plus abilitiesUsable is
		/// required; items need itemsUsable and a held, non-dirty, usable record. Skills panel:
		/// skill not level-locked. Assign panel: items pass; skills need rank above 0. Any other
		/// location returns false.
		/// </summary>
		private bool AbilityCanBeUsed ()
		{
			if (m_actionName == null) {
				return false;
			}
			
			RxHeroLocal localPlayer = RxHeroLocal.FindPlayer();
			if (localPlayer == null) 
				return false;
			
			RxAbilitiesForPlayer abilities = RxHeroLocal.GetAbilities ();
			if (abilities == null)
				return false;
		
			if (m_location == LOCATION_ACTION_BAR)
			{
				if (AbilityCanBeUsedInHeroState () == true) 
				{
					if (m_isSkillSlot) 
					{
						if (localPlayer.GetController() != null && localPlayer.GetController().GetIsAutoplaying() && localPlayer.GetController().IsAbilityIncompatibleWithAutoplay(GetCellIndex()))
						{
							return false;
						}
						
						if (abilities.IsAbilityAtIndexUsable (GetCellIndex ())) 
						{
							// When the hero needs an availability check, that result alone decides
							// and energy and cooldown are not consulted.
							if (localPlayer.NeedToCheckAvailable(m_abilityNameForLevel))
							{
								return localPlayer.AbilityIsAvailable(m_abilityNameForLevel);
							}
							else if(m_abilityNameForLevel == null)
							{
								RxLog.Warning("missing ability name for action", m_abilityNameForLevel);
							}
							else if(Double.IsNaN(m_totalCooldown) && localPlayer.HasEnoughEnergyToUseAbility(m_abilityNameForLevel) && localPlayer.abilitiesUsable)
							{
								return true;
							}
						}
						
					} 
					else 
					{
						if (localPlayer.itemsUsable) 
						{
							RxInventory inventory = RxInventoryManager.GetLocalPlayerInventory (InventoryType.CHARACTER_INVENTORY);
							if (inventory != null) 
							{
								RxItemRecord item = inventory.GetItemByName ((string)m_actionName);
		
								return item != null && !item.IsDirty () && item.CanBeUsed (null);
							}
						}
					}
				}
			}
			else if (m_location == LOCATION_SKILLS_PANEL)
			{
				return !abilities.IsSkillLockedDueToLevel(m_skillId);
			}
			else if (m_location == LOCATION_ASSIGN_PANEL)
			{
				return ( !m_isSkillSlot || abilities.GetSkillRank(m_skillId ,true, true) > 0);
			}
			return false;
		}
		
		private bool AbilityCanBeUsedInHeroState ()
		{
			RxHeroLocal localPlayer = RxHeroLocal.FindPlayer ();
			if (localPlayer == null)
				return false;
			
			// In PvP, a stunned or silenced hero cannot use any slot.
			if(RxMaster.IsPVP())
			{
				if(localPlayer.IsStunned() || localPlayer.IsSilenced())
					return false;
			}
			
			if (localPlayer.GetStateMachine () != null && localPlayer.GetStateMachine ().CurrentState != null) {
				// Revive and buff states block every slot; attack states block skill slots only,
				// unless the executing ability is the basic attack or its buff override. Any other
				// state, or no state machine, allows use.
				switch (localPlayer.GetStateMachine ().CurrentState.Name) {
				case "revive":
				case "buff": 
					return false;
					
				case "chargeattack":
				case "basicattack":
				case "radiusattack":
				case "targetradiusattack":
				case "projectileattack":
					if (m_isSkillSlot && localPlayer.GetExecutingAbility() != localPlayer.GetBasicAbility() && localPlayer.GetExecutingAbility() != localPlayer.GetBuffBasicAttackOverride()) {
						return false;
					}
					break;
				}
			}
			
			return true;
		}
		
		private void UpdateEnabledState ()
		{
			// Precedence: in assign mode every slot except the target is disabled; during an
			// inventory drag only item slots are enabled, during a skill drag only skill slots;
			// otherwise usability decides.
			if (m_assignModeEnabled && !m_isAssignTarget)
			{
				SetEnabled (false);
			}
			else if (Rx3DDragManager.IsDragging ("inventory"))
			{
				SetEnabled (!m_isSkillSlot);
			}
			else if (Rx3DDragManager.IsDragging ("skill"))
			{
				SetEnabled (m_isSkillSlot);
			}
			else
			{
				SetEnabled (AbilityCanBeUsed (), false);
			}
		}
		
		override public void OnMouseClick()
		{
			// A disabled empty slot still plays the click sound and runs the click callback,
			// bypassing base click handling.
			if (!IsEnabled() && m_actionName == null)
			{
				PlayClickSound();
				ExecuteClickCallback();
			}
			else
			{
				base.OnMouseClick();
			
				// After the base click, toggle abilities and item slots are untoggled immediately,
				// so only ordinary skills stay toggled.
				if (m_isToggleAbility || !m_isSkillSlot)
				{
					SetToggled(false);
				}
			}
		}
		
		override public void OnLongClick()
		{
			// Only on mobile does a long press open the assign dialog for this slot.
			if (RxTarget.IsMobile ())
			{
				RxActionBar actionBar = RxUI3DStage.instance.GetActionBar ();
				actionBar.ShowAssignActionDialog (this);
			}
		}
	
		override protected void UpdateDisplayState ()
		{
			UpdateBackgroundVisibility();
			
			// Visual enablement: the slot counts as enabled if it is flashing, outside assign mode
			// or the assign target, and is also enabled or empty. Empty slots are never greyed.
			bool enabled = (m_animatingSelection || !m_assignModeEnabled || m_isAssignTarget) && (IsEnabled () || m_actionName == null);

			// darken inner container
			if (m_slotContainer != null)
			{
				if (enabled || m_actionName == null)
				{
					m_slotContainer.RemoveColorMatrix (RxColorMatrixConstants.DARK_TRANSFORM);
					m_slotContainer.RemoveColorMatrix (RxColorMatrixConstants.BLACK_AND_WHITE_FILTER);
				}
				else
				{
					m_slotContainer.AddColorMatrix (RxColorMatrixConstants.DARK_TRANSFORM);
					m_slotContainer.AddColorMatrix (RxColorMatrixConstants.BLACK_AND_WHITE_FILTER);
				}
				
				// Pressing shrinks the container to 97% and darkens it; on release the darkening
				// is removed only when enabled, so a disabled slot stays dark, and hover adds a
				// light brighten.
				if (IsMouseDown () == true)
				{
					m_slotContainer.scaleX = 0.97;
					m_slotContainer.scaleY = 0.97;
					
					m_slotContainer.AddColorMatrix (game.ui3d.graphics.utils.RxColorMatrixConstants.DARK_TRANSFORM);
				}
				else
				{
					m_slotContainer.scaleX = 1;
					m_slotContainer.scaleY = 1;
					
					if (enabled)
					{
						m_slotContainer.RemoveColorMatrix (game.ui3d.graphics.utils.RxColorMatrixConstants.DARK_TRANSFORM);
					}
					
					if (IsMouseOver () == true)
					{
						m_slotContainer.AddColorMatrix (game.ui3d.graphics.utils.RxColorMatrixConstants.BRIGHTEN_LESS_TRANSFORM);
					}
					else
					{
						m_slotContainer.RemoveColorMatrix (game.ui3d.graphics.utils.RxColorMatrixConstants.BRIGHTEN_LESS_TRANSFORM);
					}
				}
			}
			
			// darken accent icon
			if (m_accentIcon != null)
			{
				if (enabled || m_actionName == null)
				{
					m_accentIcon.RemoveColorMatrix (RxColorMatrixConstants.DARK_TRANSFORM);
					m_accentIcon.RemoveColorMatrix (RxColorMatrixConstants.BLACK_AND_WHITE_FILTER);
				}
				else
				{
					m_accentIcon.AddColorMatrix (RxColorMatrixConstants.DARK_TRANSFORM);
					m_accentIcon.AddColorMatrix (RxColorMatrixConstants.BLACK_AND_WHITE_FILTER);
				}
				
				// The accent icon gets the same press and hover layers as the container, but no
				// scaling.
				if (IsMouseDown () == true)
				{
					m_accentIcon.AddColorMatrix (RxColorMatrixConstants.DARK_TRANSFORM);
				}
				else
				{
					if (enabled)
					{
						m_accentIcon.RemoveColorMatrix (RxColorMatrixConstants.DARK_TRANSFORM);
					}
					
					if (IsMouseOver () == true)
					{
						m_accentIcon.AddColorMatrix (RxColorMatrixConstants.BRIGHTEN_LESS_TRANSFORM);
					}
					else
					{
						m_accentIcon.RemoveColorMatrix (RxColorMatrixConstants.BRIGHTEN_LESS_TRANSFORM);
					}
				}
			}

			if (m_cooldownDisplay != null)
			{
				UpdateCooldownDisplay ();
			}
		}
		
		virtual protected void UpdateBackgroundVisibility ()
		{
			// Toggle abilities use the active highlight, driven by m_toggleAbilityActive, in place
			// of the toggled background; the normal background shows for filled slots unless a
			// non-toggle slot is toggled, and the empty background shows for empty, untoggled
			// slots.
			bool isEmpty = (m_actionName == null);
			
			if (m_toggledBackground != null)
			{
				m_toggledBackground.visible = (!m_isToggleAbility && toggled);
			}

			if (m_toggleActiveHighlight != null)
			{
				m_toggleActiveHighlight.visible = m_toggleAbilityActive;
			}

			if (m_background != null)
			{
				m_background.visible = (m_isToggleAbility || !toggled) && !isEmpty;
			}
			
			if (m_emptyBackground != null)
			{
				m_emptyBackground.visible = (isEmpty && !toggled);
			}
		}
		
		private void UpdateCooldownDisplay ()
		{
			if (m_cooldownDisplay == null || Double.IsNaN (m_totalCooldown)) {
				return;
			}
			
			// Sweep grows with elapsed time: total 10 and countdown 7.5 give 360 × 0.25 = 90
			// degrees, and the label shows ceil(7.5) = 8.
			double degrees = 360 * (1 - m_countdown/m_totalCooldown);

			m_cooldownDisplay.SetDegrees (degrees);
			m_cooldownDisplay.SetCooldownValue (_root.Math.ceil (m_countdown));
		}
		
		private bool ShouldShowCountdown ()
		{
			RxInventory localPlayerInventory = RxInventoryManager.GetLocalPlayerInventory (InventoryType.CHARACTER_INVENTORY);
			if (localPlayerInventory != null) {
				RxItemRecord itemRecord = localPlayerInventory.GetItemByName ((string)m_actionName);
				_root.Vector<string> failures = new _root.Vector<string>();
				// Hides the countdown only when a record exists, fails its rules and reports at
				// least one failure; with no inventory or no record it returns true.
				if (itemRecord != null && itemRecord.CheckForRules (true, failures) == false && failures.length > 0) {
					return false;
				}
			}
			return true;
		}

		override public void Update (double deltaTime)
		{
			base.Update (deltaTime);
			
			RxHeroLocal localPlayer = RxHeroLocal.FindPlayer();
			if (localPlayer == null)
				return;
			
			// Skill slots key cooldown and failure data by ability name, item slots by the item's
			// cooldown class.
			string cooldownClass = m_isSkillSlot ? m_abilityNameForLevel : m_itemCooldownClass;
			
			if (m_actionName != null)
			{
				double remainingCoolDown = localPlayer.GetRemainingCooldown (cooldownClass);
								
				if (remainingCoolDown > 0.0)
				{
					if (m_cooldownDisplay != null)
					{
						m_cooldownDisplay.visible = ShouldShowCountdown();
					}
					
					// On the first cooldown frame the total is read from the abilities data or the
					// item table's useCooldownTime, and the countdown is seeded from the hero's
					// remaining time. Later frames count down locally, clamped at 0: with 8
					// remaining and deltaTime 0.016, the next value is 7.984.
					if (Double.IsNaN(m_totalCooldown))
					{
						if (m_isSkillSlot)
						{
							m_totalCooldown = 0;
							m_totalCooldown = RxActor.GetNumberFromAbilitiesData ("coolDown", cooldownClass, 0);
						}
						else
						{
							m_totalCooldown = RxGlobalAssets.s_itemCSV.GetMappedNumber("useCooldownTime", m_actionName, 0);
						}
						
						m_countdown = remainingCoolDown;
					}
					else
					{
						m_countdown -= deltaTime;
						
						if (m_countdown < 0)
						{
							m_countdown = 0;
						}
					}
					
					InvalidateDisplayState();
				}
				else if (!Double.IsNaN(m_totalCooldown) || (m_cooldownDisplay != null && m_cooldownDisplay.visible))
				{
					InvalidateDisplayState();
					m_totalCooldown = Double.NaN;
					if (m_cooldownDisplay != null)
					{				
						m_cooldownDisplay.visible = false;
					}
				}
				
				// The failure flag is read and reset every frame even without an interrupt icon;
				// each new failure restarts the 3-second display.
				bool abilityFailureFlag = localPlayer.GetAndResetAbilityFailureFlag(cooldownClass);
				if (m_interruptIcon != null)
				{
					if (abilityFailureFlag)
					{
						m_interruptIcon.visible = true;
						m_interruptIconTimeRemaining = INTERRUPT_ICON_DURATION;
					}
					else
					{												
						m_interruptIconTimeRemaining -= deltaTime;
						if (m_interruptIconTimeRemaining < 0)
						{
							m_interruptIconTimeRemaining = 0;
							m_interruptIcon.visible = false;
						}
					}
				}
			}

			bool wasToggleAbilityOn = m_toggleAbilityActive;
			if (m_isToggleAbility)
			{	
				if (localPlayer == null) {
					m_toggleAbilityActive = false;
				}
				else {
					// While an active toggle ability's mana cost exceeds the hero's energy, the
					// ability selection is issued again by its special id. The cost comes from the
					// PvP table when in PvP and the row exists, and from the standard abilities
					// table otherwise.
					if (m_toggleAbilityActive)
					{
						double manaCost;
						
						if (RxMaster.IsPVP() && RxGlobalAssets.s_pvpabilitiesCSV.RowExists(cooldownClass))
						{
							manaCost = _root.Math.abs(RxGlobalAssets.s_pvpabilitiesCSV.GetParamValue("manacost", (string)cooldownClass, "seqParamName", true));
						}
						else
						{
							manaCost = _root.Math.abs(RxGlobalAssets.s_abilitiesCSV.GetParamValue("manacost", (string)cooldownClass, "seqParamName", true));
						}
						
						if (localPlayer.GetEnergy() < manaCost)
						{
							RxAbilitiesForPlayer abilities = RxHeroLocal.GetAbilities ();
							if (abilities != null)
							{
								int specialAbilityId = localPlayer.GetSpecialAbilityId(m_abilityNameForLevel);
								localPlayer.OnAbilitySelect(specialAbilityId);
							}
						}
					}
					
					// Active state is re-read from the hero every frame; a change triggers a
					// repaint.
					m_toggleAbilityActive = localPlayer.IsRunningAbility (localPlayer, m_abilityNameForLevel);
				}
			}
			else
			{
				m_toggleAbilityActive = false;
			}
			
			if (m_toggleAbilityActive != wasToggleAbilityOn)
			{
				InvalidateDisplayState ();
			}

			// Enablement is recomputed every frame, so hero state, cooldowns and drags show up
			// without explicit events.
			UpdateEnabledState ();
		}
		
		override public void SetSelected (bool value, bool initialSelect = false)
		{
			// Measured before the base call, since the base call updates the selected state.
			bool changed = (value != IsSelected ());
			
			base.SetSelected(value, initialSelect);
			
			if (changed && m_isSkillSlot == true)
			{
				if (IsSelected ()) {
					if (m_slotContainer != null && m_icon != null) {
						// Toggle abilities start the icon pulse only if none is running; other
						// skills play the full selection flash.
						if (m_isToggleAbility) {
							if (m_iconSelectLoop == null) {
								// A zero-length tween resets the icon to brightness and contrast 1
								// before the 0.25-second yoyo pulse to 1.5; repeat -1 keeps the
								// pulse going until it is killed.
								Tween.to(m_icon, 0,  new 
									{
										yoyo = true,
					                    colorMatrixFilter = new {
				                        	brightness = 1.0,
											contrast = 1.0
										},
										ease = new Func<double, double, double, double, double> (Linear.easeNone)
									}
								);
								
								m_iconSelectLoop = Tween.to(m_icon, 0.25,  new 
									{
										repeat = -1,
										yoyo = true,
					                    colorMatrixFilter = new {
				                        	brightness = 1.5,
											contrast = 1.5
										},
										ease = new Func<double, double, double, double, double> (Linear.easeNone)
									}
								);
							}
						}
						else {
							PlaySelectAnimation ();
						}
					}
				}
				else {
					RxHeroLocal localPlayer = RxHeroLocal.FindPlayer ();
					// On deselect, non-toggle skills stop all tweens; a toggle ability stops them
					// only while m_toggleAbilityActive is set, otherwise its pulse keeps running.
					if(!m_isToggleAbility || localPlayer == null || !localPlayer.IsRunningAbility (localPlayer, m_abilityNameForLevel)) {
						if(!m_isToggleAbility) {
							KillTweens();
						}
					}
					if (m_isToggleAbility && m_toggleAbilityActive) {
						KillTweens();
					}
				}
			}
		}
		
		/// <summary>
		/// The container flashes from brightness and contrast 2.5 back to normal over one second
		/// with an expo ease-out; m_animatingSelection keeps the slot looking enabled until the
		/// completion callback repaints it.
		/// </summary>
		private void PlaySelectAnimation ()
		{
			m_animatingSelection = true;
			Tween.from (m_slotContainer, 1, new 
			{
                colorMatrixFilter = new {
                   	brightness = 2.5, 
					contrast = 2.5
            	}, 
				ease = new Func<double, double, double, double, double> (Expo.easeOut),
				onComplete = new Action (OnSelectAnimationComplete)
			});
			
			Tween.to (m_icon, 0, new 
			{
				yoyo = true,
			    colorMatrixFilter = new {
			      	brightness = 1.0,
			        contrast = 1.0
			    },
			    ease = new Func<double, double, double, double, double> (Linear.easeNone)
			});
			
			m_iconSelectLoop = Tween.to (m_icon, 0.25, new 
			{
				repeat = -1,
				yoyo = true,
			    colorMatrixFilter = new {
			     	brightness = 1.5,
			       	contrast = 1.5
			    },
			    ease = new Func<double, double, double, double, double> (Linear.easeNone)
			});
		}
		
		private void OnSelectAnimationComplete ()
		{
			m_animatingSelection = false;
			InvalidateDisplayState ();
		}
		
		/// <summary>
		/// Stops the icon pulse and every tween on the container, including the selection flash.
		/// </summary>
		private void KillTweens ()
		{
			if (m_icon != null && m_iconSelectLoop != null) {
				m_iconSelectLoop.kill ();
				m_iconSelectLoop = null;
			}
			
			if (m_slotContainer != null) {
				Tween.killTweensOf (m_slotContainer, true);
			}
		}
		
		/// <summary>
		/// Registers for the generic skill and inventory drag types plus one action-bar type chosen
		/// by IsSkillSlot at call time, so unregistering must happen with the same skill flag to
		/// remove the same type.
		/// </summary>
		virtual public void SetDragEnabled (bool value)
		{
			if (value)
			{
				Rx3DDragManager.RegisterDragTargetForType (this, "skill");
				Rx3DDragManager.RegisterDragTargetForType (this, "inventory");
				
				if (IsSkillSlot ())
				{
					Rx3DDragManager.RegisterDragTargetForType (this, "actionbarskill");
				}
				else
				{
					Rx3DDragManager.RegisterDragTargetForType (this, "actionbaritem");
				}
			}
			else
			{
				Rx3DDragManager.UnregisterDragTargetForType (this, "skill");
				Rx3DDragManager.UnregisterDragTargetForType (this, "inventory");
				
				if (IsSkillSlot ())
				{
					Rx3DDragManager.UnregisterDragTargetForType (this, "actionbarskill");
				}
				else
				{
					Rx3DDragManager.UnregisterDragTargetForType (this, "actionbaritem");
				}
			}
		}
		
		private bool CanDragDataHere (object dragData)
		{
			// The drag payload is turned into an action name; no abilities or an empty name
			// rejects it, and skill and item slots ask with different assignment type codes.
			RxAbilitiesForPlayer abilitiesForPlayer = RxHeroLocal.GetAbilities();
			if (abilitiesForPlayer != null)
			{
				string actionName = RxAbilities.GetActionNameForObject (dragData);
				if (!string.IsNullOrEmpty (actionName))
				{
					if (m_isSkillSlot)
					{											
						return abilitiesForPlayer.CanAssignActionForType (actionName, 1u);
					}
					else
					{
						return abilitiesForPlayer.CanAssignActionForType (actionName, 2u);
					}
				}
			}
			return false;
		}
		
		override public bool AcceptDrop (string type, dynamic dragData, RxMouseEvent @event = null)
		{
			// Falsy drag data is rejected before any lookup.
			return PSConverter.ToBoolean ((object)dragData) && CanDragDataHere ((object)dragData);
		}
		
		override public void OnDragBegin (string type, RxUI3DElement dragTarget, dynamic dragData)
		{
			// Re-evaluates at once so slots of the other kind disable as soon as the drag starts.
			UpdateEnabledState ();
		}
		
		virtual public void OnDragEndEvent (RxDragEvent @event)
		{
			OnDragEnd ();
		}
		
		override public void OnDragEnd (string type = null)
		{	
			// restore original state
			SetEnabled (true);
			UpdateEnabledState ();
		}
		
		virtual public void OnProgressionRecordStateUpdated (RxUIEvent @event)
		{			
			// Reapplying the same name keeps the tooltip but refreshes the icon, accent rune,
			// quantity and enablement.
			SetActionName (GetActionName ());
		}
		
		override protected void OnAddedToStage()
		{			
			// Listeners are added only while the slot is on stage and removed on leaving it, and
			// leaving also stops the tweens.
			Rx3DDragManager.addEventListener("dragEnd", new Action<RxDragEvent>(OnDragEndEvent));
			RxUI.addEventListener("ProgressionRecordStateChanged", new Action<RxUIEvent>(OnProgressionRecordStateUpdated));
		}
		
		override protected void OnRemovedFromStage()
		{
			Rx3DDragManager.removeEventListener("dragEnd", new Action<RxDragEvent>(OnDragEndEvent));
			RxUI.removeEventListener("ProgressionRecordStateChanged", new Action<RxUIEvent>(OnProgressionRecordStateUpdated));
			KillTweens();
		}
	}
}
