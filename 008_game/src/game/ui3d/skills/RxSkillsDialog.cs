/*
 * Drives the skills panel: it binds named skin parts to fields as the layout is built, then fills
 * the ability and passive slot buttons from the local hero's class skill tree whenever UpdateView
 * runs. UpdateView runs when children are created, when the panel is added to the stage, on tab
 * switches, and on the game-wide abilities and inventory events it listens to while on stage.
 * Selecting a slot stores its skill id, shows either the inline details panel or a separate detail
 * dialog, and refreshes the assign-point button, which then runs that slot's deferred click. Slot
 * badges come from static rune checks over store offers and player inventories, and unlocked
 * active skills can be dragged using one shared proxy element.
 */
using PlayScript;
using _root;
using System;
using Array = _root.Array;
using Object = _root.Object;

namespace game.ui3d.skills
{
    using engine.core;
    using game.asset;
    using game.actor;
    using game.core;
    using game.events;
    using game.messages.inventory;
    using game.messages.store;
    using game.network;
    using game.localization;
    using game.messages.telemetry;
    using game.telemetry;
    using game.ui;
    using game.ui.core;
    using game.ui.events;
    using game.ui3d.controls;
    using game.ui3d.events;
    using game.ui3d.store;
    using game.ui3d.core;
    using engine.sound;
    using engine.tween;
    using game.inventory;
    using PlayScript.DynamicRuntime;
    using game.store;

    public class RxSkillsDialog : RxPanel
    {
        /// <summary>
        /// One proxy shared by every dialog instance, built lazily by GetDragProxy and reused for
        /// each drag with only its action name changed.
        /// </summary>
        private static RxSkillBarSlot s_dragProxy = null;
        private Array m_abilityNames;  // String[]
        /// <summary>
        /// Skills-panel level recorded for the hero's class when the panel was added to the stage;
        /// UpdateView treats a skill as newly unlocked when its required level is above this value.
        /// </summary>
        private uint m_lastSeenLevelWhenAdded;
        /// <summary>
        /// Starts at -1 so it differs from any available point count of zero or more, which makes
        /// the first UpdateView play the change animation and write the label.
        /// </summary>
        private int m_availablePoints = -1;
        /// <summary>
        /// Slot currently highlighted, or null; the assign-point button acts on it, and the update
        /// handlers re-push its skill id to the details panel.
        /// </summary>
        private RxAbilityElement m_selectedSkillButton;
        /// <summary>
        /// Skill id shown by the selection UI; 0 means nothing is selected, which hides the details
        /// panel and the assign-point button.
        /// </summary>
        private int m_skillId;

        protected RxTextLabel m_titleLabel;
        protected RxTextLabel m_descriptionLabel;

        protected RxButton m_abilitiesSelectedButton;
        protected RxButton m_abilitiesUnselectedButton;
        protected RxButton m_passivesSelectedButton;
        protected RxButton m_passivesUnselectedButton;

        protected RxTextLabel m_newAbilitiesLabel;
        protected RxTextLabel m_newPassivesLabel;
        protected RxTextLabel m_availablePointsLabel;
        protected RxUI3DElement m_availablePointsContainer;
        protected RxTextLabel m_unspentSkillPointsLabel;
        protected RxButton m_resetSkillsButton;
        protected RxButton m_buySkillPointsButton;
        protected RxSkillTooltip m_skillDetailsPanel;
        protected RxButton m_assignSkillPointButton;
        protected RxCurrencyDisplay m_goldCurrencyDisplay;
        protected RxCurrencyDisplay m_gemCurrencyDisplay;
        protected RxTextLabel m_selectAbilityField;
        
        /// <summary>
        /// Filled in skin order by OnSkinPartAdded for every part whose name contains "skillslot";
        /// UpdateView assigns skills to these slots by position.
        /// </summary>
        protected Vector<RxAbilityElement> m_abilityButtons = new Vector<RxAbilityElement>(0, false);   // Vector.<RxAbilityElement>

        /// <summary>
        /// Filled by OnSkinPartAdded for parts whose names contain both "passive" and "button" but
        /// match none of the exact names checked before them.
        /// </summary>
        protected Vector<RxAbilityElement> m_passiveButtons = new Vector<RxAbilityElement>(0, false); // Vector.<RxAbilityElement>

        /// <summary>
        /// Animations are turned off for this panel; a launch parameter can make the mouse shield
        /// fully opaque, and on mobile the game scene is disabled while the panel shows.
        /// </summary>
        public RxSkillsDialog(string xflFileName = "skillspanel", string symbolName = null, bool preloadBitmaps = false, uint frame = 0)
            : base(xflFileName, symbolName, preloadBitmaps, frame)
        {
            this.m_animationsEnabled = false;
            if (RxLaunchParameters.GetBoolean("showMouseShieldBehindPanels"))
            {
                this.m_mouseShieldAlpha = 1;
            }
            if (RxTarget.IsMobile())
            {
                this.m_disableGameSceneOnShow = true;
            }
        }

        /// <summary>
        /// Layer 1 gets a renderer size of 896, layer 2 gets 512, and every other layer index falls
        /// back to 128.
        /// </summary>
        protected override int GetTextRendererSizeForLayer(int layerIndex)
        {
            if (layerIndex == 1)
            {
                return 896;  // 896
            }
            if (layerIndex == 2)
            {
                return 512;   // 512
            }
            return 128;
        }

        /// <summary>
        /// Called once per named skin part; each branch stores the element in a field and
        /// configures its text, callback and disabled-filter look, then returns so a part matches
        /// at most one branch.
        /// </summary>
        protected override void OnSkinPartAdded(string name, RxUI3DElement element)
        {
            base.OnSkinPartAdded(name, element);
            if (name == "titleLabel")
            {
                this.m_titleLabel = element as RxTextLabel;
                return;
            }
            if (name == "descriptionLabel")
            {
                this.m_descriptionLabel = element as RxTextLabel;
                this.m_descriptionLabel.SetLocaleId("dialog_skills_description");
                return;
            }
            // The "selected" tab buttons ignore the mouse; only their visibility changes, and
            // AbilitiesTabSelected and PassivesTabSelected swap them with the clickable
            // "unselected" twins.
            if (name == "abilitiesSelectedButton")
            {
                this.m_abilitiesSelectedButton = (element as RxButton);
                this.m_abilitiesSelectedButton.mouseEnabled = false;
                this.m_abilitiesSelectedButton.mouseChildren = false;
                this.m_abilitiesSelectedButton.SetLocaleId("dialog_skills_abilities");
                this.m_abilitiesSelectedButton.SetApplyDisabledFilters(true);
                return;
            }
            if (name == "abilitiesUnselectedButton")
            {
                this.m_abilitiesUnselectedButton = element as RxButton;
                this.m_abilitiesUnselectedButton.SetLocaleId("dialog_skills_abilities");
                this.m_abilitiesUnselectedButton.SetCallback(new Action<bool>(AbilitiesTabSelected));
                this.m_abilitiesUnselectedButton.SetApplyDisabledFilters(true);
                return;
            }
            if (name == "newAbilitiesLabel")
            {
                this.m_newAbilitiesLabel = element as RxTextLabel;
                this.m_newAbilitiesLabel.SetLocaleId("label_new");
                this.m_newAbilitiesLabel.visible = false;
                return;
            }
            if (name == "newPassivesLabel")
            {
                this.m_newPassivesLabel = element as RxTextLabel;
                this.m_newPassivesLabel.SetLocaleId("label_new");
                this.m_newPassivesLabel.visible = false;
                return;
            }
            if (name == "availablePointsLabel")
            {
                this.m_availablePointsLabel = element as RxTextLabel;
                return;
            }
            if (name == "unspentSkillPointsLabel")
            {
                this.m_unspentSkillPointsLabel = element as RxTextLabel;
                this.m_unspentSkillPointsLabel.SetLocaleId("dialog_skills_unspent_skill_points");
                return;
            }
            // These exact names are tested before the substring rule for passive slots further
            // down; both contain "passive" and "button", so moving that rule above them would push
            // the tab buttons into m_passiveButtons.
            if (name == "passivesselectedbutton")
            {
                this.m_passivesSelectedButton = (element as RxButton);
                this.m_passivesSelectedButton.mouseEnabled = false;
                this.m_passivesSelectedButton.mouseChildren = false;
                this.m_passivesSelectedButton.SetLocaleId("dialog_skills_passives");
                this.m_passivesSelectedButton.SetApplyDisabledFilters(true);
                return;
            }
            if (name == "passivesunselectedbutton")
            {
                this.m_passivesUnselectedButton = (element as RxButton);
                this.m_passivesUnselectedButton.SetLocaleId("dialog_skills_passives");
                this.m_passivesUnselectedButton.SetCallback(new Action(PassivesTabSelected));
                this.m_passivesUnselectedButton.SetApplyDisabledFilters(true);
                return;
            }
            if (name == "resetSkillsButton")
            {
                this.m_resetSkillsButton = (element as RxButton);
                this.m_resetSkillsButton.SetLocaleId("dialog_skills_reset_skills");
                this.m_resetSkillsButton.SetCallback(new Action(ResetSkills));
                this.m_resetSkillsButton.SetApplyDisabledFilters(true);
                return;
            }
            if (name == "buySkillPointsButton")
            {
                this.m_buySkillPointsButton = (element as RxButton);
                this.m_buySkillPointsButton.SetLocaleId("dialog_skills_buy_skill_points");
                this.m_buySkillPointsButton.SetCallback(new Action(BuySkillPoints));
                this.m_buySkillPointsButton.SetApplyDisabledFilters(true);
                // The button is hidden only when the launch parameter exists and is false; when
                // the parameter is absent the button stays visible.
                if (RxLaunchParameters.Exists("skills_dialog_buy_skill_points_button_enabled") &&
                    !RxLaunchParameters.GetBoolean("skills_dialog_buy_skill_points_button_enabled")) {
                    this.m_buySkillPointsButton.visible = false;
                }
                return;
            }
            // Substring match, so any part whose name contains "skillslot" becomes an ability
            // slot, in the order the skin adds them.
            if (name.IndexOf("skillslot") >= 0)
            {
                RxAbilityElement ability = element as RxAbilityElement;
                ability.SetApplyDisabledFilters(true);
                if (RxLaunchParameters.GetBoolean("allowSkillDragAndDrop"))
                {
                    // Drag start is wired only when the allowSkillDragAndDrop launch parameter is
                    // true; without it slots can still be clicked and selected.
                    ability.addEventListener(RxMouseEvent.MOUSE_DOWN, (Action<RxMouseEvent>)OnSlotMouseDown, false, 0, true);
                }
                // With click processing off, clicking a slot only selects it through
                // SkillButtonClicked; the slot's own click action runs later from
                // AssignSkillPointButtonClicked.
                ability.SetProcessOnClick(false);
                // The slot passes itself as the callback argument so SkillButtonClicked knows
                // which slot was clicked; the red badge counter starts at 0 until UpdateView sets
                // it.
                ability.SetCallback(new Action<RxAbilityElement>(SkillButtonClicked), new Array(new RxAbilityElement[] { ability }));
                ability.SetCounterValue(0);
                this.m_abilityButtons.push(ability);
                return;
            }
            if (name.IndexOf("passive") >= 0 && name.IndexOf("button") >= 0)
            {
                RxAbilityElement abilityElement = element as RxAbilityElement;
                abilityElement.SetApplyDisabledFilters(true);
                abilityElement.SetProcessOnClick(false);
                abilityElement.SetCallback(new Action<RxAbilityElement>(PassiveSkillButtonClicked), new Array(new RxAbilityElement[] { abilityElement }));
                this.m_passiveButtons.push(abilityElement);
                return;
            }
            if (name == "closeButton") 
            {
                RxButton buttonElement = element as RxButton;
                buttonElement.SetCallback(new Action(OnCloseButtonClicked));
                return;
            }
            if (name == "statsPanel")
            {
                this.m_skillDetailsPanel = (element as RxSkillTooltip);
                // Uses whatever m_skillId holds when the panel part is created, which is 0 unless
                // SetSkillId ran earlier.
                this.m_skillDetailsPanel.SetSkillId(this.m_skillId, true, false);
                return;
            }
            if (name == "assignSkillPointButton")
            {
                this.m_assignSkillPointButton = (element as RxButton);
                this.m_assignSkillPointButton.SetLocaleId("dialog_skills_assign_skill_point");
                this.m_assignSkillPointButton.SetCallback(new Action(AssignSkillPointButtonClicked));
                this.m_assignSkillPointButton.SetApplyDisabledFilters(true);
                return;
            }
            if (name == "goldCurrencyDisplay")
            {
                this.m_goldCurrencyDisplay = element as RxCurrencyDisplay;
                this.m_goldCurrencyDisplay.SetCurrencyItemName("gold");
                return;
            }
            if (name == "gemCurrencyDisplay")
            {
                this.m_gemCurrencyDisplay = element as RxCurrencyDisplay;
                this.m_gemCurrencyDisplay.SetCurrencyItemName("platinum");
                return;
            }
            if (name == "selectAbilityField")
            {
                this.m_selectAbilityField = element as RxTextLabel;
                this.m_selectAbilityField.SetLocaleId("label_select_skill");
                return;
            }
            if (name == "availablePointsContainer")
            {
                this.m_availablePointsContainer = element;
            }
        }

        /// <summary>
        /// The name "firstUnassignedSkill" returns the first non-null ability slot whose skill has
        /// a rank above 0 and whose ability name gives -1 from GetIndexOfAction; when no slot
        /// qualifies, or abilities are missing, the name falls through to the base lookup.
        /// </summary>
        public override RxUI3DElement getChildByName(string name)
        {
            if (name == "firstUnassignedSkill")
            {
                RxAbilitiesForPlayer abilities = RxHeroLocal.GetAbilities();
                if (abilities != null && this.m_abilityButtons != null)
                {
                    foreach (RxAbilityElement element in this.m_abilityButtons)
                    {
                        if (element != null)
                        {
                            int skillId = element.GetSkillId();
                            string abilityName = abilities.SkillIdToAbilityNameForLevel(skillId);
                            if (abilities.GetSkillRank(skillId) > 0 && abilities.GetIndexOfAction(abilityName) == -1)
                            {
                                return element;
                            }
                        }
                    }
                }
            }
            return base.getChildByName(name);
        }

        /// <summary>
        /// Runs after all skin parts exist; the details panel's description is capped at four lines
        /// before any skill is shown in it.
        /// </summary>
        protected override void OnChildrenCreated(bool success)
        {
            base.OnChildrenCreated(success);
            if (success)
            {
                if (this.m_skillDetailsPanel != null)
                {
                    RxTextLabel descriptionLabel = this.m_skillDetailsPanel.getChildByName("descriptionLabel") as RxTextLabel;
                    if (descriptionLabel != null)
                    {
                        descriptionLabel.SetMaxLines(4);
                    }
                }
                // When already on the stage this performs the first-show work itself: an initial
                // update, the tutorial check and recording the viewed level. Off stage it only
                // fills the slots, and OnAddedToStage does the initial update later.
                if (stage != null)
                {
                    this.UpdateView(true);
                    RxUI.CheckStartTutorialScript("openskillspanel");
                    RxUI.UpdateLevelSkillsPanelWasLastViewed();
                }
                else
                {
                    this.UpdateView(false);
                }
            }
        }

        /// <summary>
        /// The separate skills detail panel is hidden first so it does not stay open after this
        /// dialog closes.
        /// </summary>
        public override void Hide(bool animate = true)
        {
            Rx3DDialogManager.instance.HideSkillsDetailPanel();
            base.Hide(animate);
        }

        /// <summary>
        /// A drag starts only for a skill that is unlocked, has a rank above 0 and is of active
        /// type; passive or unranked slots ignore the press.
        /// </summary>
        protected virtual void OnSlotMouseDown(RxMouseEvent @event)
        {
            RxAbilitiesForPlayer abilities = RxHeroLocal.GetAbilities();
            if (abilities != null)
            {
                RxAbilityElement target = @event.target as RxAbilityElement;
                int skillId = target.GetSkillId();
                string name = RxAbilities.SkillIdToName(skillId);
                if (abilities.IsSkillUnlocked(skillId) && abilities.GetSkillRank(skillId) > 0 && RxAbilities.IsActiveType(skillId))
                {
                    RxUI3DElement dragProxy = RxSkillsDialog.GetDragProxy(name);
                    // The begin and end handlers switch mouseChildren off for the length of the
                    // drag and back on when it ends.
                    Rx3DDragManager.addEventListener("dragBegin", new Action<RxDragEvent>(OnItemDragBegin));
                    Rx3DDragManager.addEventListener("dragEnd", new Action<RxDragEvent>(OnItemDragFinished));
                    Rx3DDragManager.BeginDrag("skill", target, name, dragProxy, "dragModeDown", null, false, true);
                    RxSoundTable.Play("ui", "uiButtonClick", 0, null, null, null);
                }
            }
        }

        /// <summary>
        /// A drop onto another ability slot also selects that slot; in every case child mouse input
        /// is turned back on.
        /// </summary>
        private void OnItemDragFinished(RxDragEvent @event)
        {
            RxAbilityElement element = @event.dragTarget as RxAbilityElement;
            if (element != null)
            {
                this.SetSelectedSkillButton(element);
            }
            this.mouseChildren = true;
        }

        private void OnItemDragBegin(RxDragEvent @event)
        {
            this.mouseChildren = false;
        }

        /// <summary>
        /// The first call builds the proxy from the HUD skill bar slot symbol, marks it as a skill
        /// slot and hides its key shortcut; later calls only swap the displayed action name. Mouse
        /// input is turned off so the proxy never catches the drop itself.
        /// </summary>
        public static RxUI3DElement GetDragProxy(string skillName)
        {
            if (RxSkillsDialog.s_dragProxy == null)
            {
                RxSkillsDialog.s_dragProxy = new RxSkillBarSlot(null, null, false, 0);
                RxSkillsDialog.s_dragProxy.SetIsSkillSlot(true);
                RxSkillsDialog.s_dragProxy.SetVisiblityOfKeyShortcut(false);
                RxSkillsDialog.s_dragProxy.SetLocation(2);
                RxSkillsDialog.s_dragProxy.CreateFromXFL("3d_hud", "skillBarItems/(game.ui3d.skills.RxSkillBarSlot)skillSlot");
            }
            RxSkillsDialog.s_dragProxy.SetActionName(skillName);
            RxSkillsDialog.s_dragProxy.mouseChildren = false;
            RxSkillsDialog.s_dragProxy.mouseEnabled = false;
            return RxSkillsDialog.s_dragProxy;
        }

        /// <summary>
        /// Rebuilds the slots, then re-pushes the selected skill id so the details panel shows the
        /// new rank without the selection changing.
        /// </summary>
        public virtual void OnAbilitiesUpdated(RxGameEvent @event)
        {
            this.UpdateView(false);
            if (this.m_skillDetailsPanel != null && this.m_selectedSkillButton != null)
            {
                this.m_skillDetailsPanel.SetSkillId(this.m_selectedSkillButton.GetSkillId(), true, false);
            }
        }

        /// <summary>
        /// Inventory changes can change rune badges and currency amounts, so it does the same
        /// refresh as an abilities update.
        /// </summary>
        public virtual void OnInventoryUpdated(RxGameEvent @event)
        {
            this.UpdateView(false);
            if (this.m_skillDetailsPanel != null && this.m_selectedSkillButton != null)
            {
                this.m_skillDetailsPanel.SetSkillId(this.m_selectedSkillButton.GetSkillId(), true, false);
            }
        }

        /// <summary>
        /// Central refresh, safe to call before layout exists because it returns until children are
        /// created. initialUpdate is true only on the first show, where it also runs the tutorial
        /// checks and resets to the abilities tab with nothing selected.
        /// </summary>
        private void UpdateView(bool initialUpdate)
        {
            if (!m_childrenCreated)
            {
                return;
            }

            // Both "new" labels are cleared first and only set again by the slot loop below, so a
            // label stays visible only while some unseen, newly unlocked skill is on the other
            // tab.
            this.m_newAbilitiesLabel.visible = false;
            this.m_newPassivesLabel.visible = false;

            RxHeroLocal localHero = RxHeroLocal.FindPlayer();
            if (localHero != null)
            {
                RxAbilitiesForPlayer abilities = RxHeroLocal.GetAbilities();
                RxSkillTreeData skillTree = RxAbilitiesForPlayer.GetSkillTreeForClass(localHero.GetPlayerClass());
                // The hero's currency displays further down still refresh when the hero exists,
                // but this early return skips them when abilities are missing.
                if (abilities == null)
                   return;   

                if (RxHeroLocal.GetAbilities() != null)
                {
                    int availablePoints = RxHeroLocal.GetAbilities().GetAvailablePoints();
                    // The animation and label update fire only on a change; for example, going
                    // from 2 points to 3 pulses the counter once, and a refresh that still shows 3
                    // does nothing.
                    if (this.m_availablePoints != availablePoints)
                    {
                        PlayAvailablePointsChangeAnimation();
                        this.m_availablePoints = availablePoints;
                        this.m_availablePointsLabel.text = RxLocalizationManager.FormatNumber(this.m_availablePoints, 0);
                    }
                }
                // A missing tree is logged but not fatal: rowCount becomes 0 below, so no slot is
                // filled while the title and currency still update.
                if (skillTree == null)
                {
                    RxLog.Error("Couldn't find skill tree for hero!", new Object() { {"playerClass", localHero.GetPlayerClass()}});
                }
                // Class values 0, 1 and 2 pick their own title; any other value leaves the title
                // as it was.
                switch(localHero.GetPlayerClass())
                {
                    case 0:
                        {
                            this.m_titleLabel.SetLocaleId("dialog_skills_knight_skills");
                        }
                        break;
                    case 1:
                        {
                            this.m_titleLabel.SetLocaleId("dialog_skills_archer_skills");
                        }
                        break;
                    case 2:
                        {
                            this.m_titleLabel.SetLocaleId("dialog_skills_wizard_skills");
                        }
                        break;
                }

                // abilityIndex and passiveIndex are separate cursors: each skill in the tree, read
                // row by row in order, takes the next free button of its type. Skills beyond the
                // number of buttons are skipped, and buttons beyond the number of skills keep
                // earlier contents.
                int abilityIndex = 0;
                int passiveIndex = 0;
                int rank = 0;
                int maxRank = 0;
                int levelCap = 0;
                int bonusRank = 0;
                {
                    string locId;
                    Array args;
                    int rowCount = skillTree != null ? skillTree.GetNumRows() : 0;
                    for (int i = 0; i < rowCount; i++)
                    {
                        Array rowSkills = skillTree.GetSkillsForRow(i);  // Array<String>/Array
                        if (rowSkills == null)
                            continue;
                        
                        for (int j = 0; j < rowSkills.length; ++j)
                        {
                            string skillToken = rowSkills[j] as string;
                            int skillId = RxAbilities.SkillNameToId(skillToken);
                            // An id of 0 is logged and skipped without taking a button, so later
                            // skills shift down one slot.
                            if (skillId == 0)
                            {
                                RxLog.Error("Invalid skill id in skillsdialog", null);
                            }
                            else 
                            {
                                string type = RxGlobalAssets.s_skillsCSV.GetColString("type", skillId);
                                // rank and bonusRank come from the same call with a different last
                                // flag; bonusRank doubles as the "never learned" test in
                                // isNewlyUnlocked below.
                                rank = abilities.GetSkillRank(skillId, true, true);
                                bonusRank = abilities.GetSkillRank(skillId, true, false);
                                maxRank = abilities.GetMaxSkillRank(skillId);
                                levelCap = abilities.GetSkillLevelCap(skillId);
                                int requiredLevel = abilities.GetRequiredLevelForSkill(skillId);
                                bool skillVisible = (!abilities.IsSkillLockedDueToPoints(skillId) && !abilities.IsSkillLockedDueToLevel(skillId));
                                bool isLocked = false;
                                // A level-locked skill shows its required level, for example
                                // "level 12". Otherwise it shows rank progress against levelCap,
                                // or against maxRank once the rank has passed the cap: rank 3, cap
                                // 5 gives 3/5, while rank 7, cap 5, max 10 gives 7/10.
                                if (abilities.IsSkillLockedDueToLevel(skillId))
                                {
                                    locId = "skill_label_level";
                                    args = new Array(new int[1] { requiredLevel });
                                    isLocked = true;
                                }
                                else
                                {
                                    locId = "skill_label_rank_progress";
                                    if (rank > levelCap)
                                    {
                                        args = new Array( new int[2] { rank, maxRank } );
                                    }
                                    else
                                    {
                                        args = new Array( new int[2] { rank, levelCap } );
                                    }
                                }
                                // New means no rank at all and a required level above the level
                                // recorded when the panel was last added; for example, last seen
                                // 10 and required 12 is new, while required 8 is not.
                                bool isNewlyUnlocked = (bonusRank == 0 && requiredLevel > (uint)m_lastSeenLevelWhenAdded);
                                string iconUrl = "icons/abilities/" + RxGlobalAssets.s_skillsCSV.GetColString("icon", skillId);
                                string tutorialKey = null;
                                // Active, toggle and equipment skills share the ability slots;
                                // only the "passive" type goes to passive slots, and any other
                                // type takes no slot.
                                if (type == "active" || type == "toggle" || type == "equipment")
                                {
                                    if (abilityIndex < this.m_abilityButtons.length)
                                    {
                                        RxAbilityElement abilityButton = this.m_abilityButtons[abilityIndex];
                                        abilityButton.SetAbilityName(skillToken);
                                        abilityButton.SetIconUrl(iconUrl);
                                        // Past the level cap the slot shows elite ranks counted
                                        // from the cap: rank 7 with cap 5 shows elite rank 2,
                                        // while rank 4 with cap 5 shows plain rank 4.
                                        bool elite = rank > levelCap;
                                        int trueRank = (elite) ? (rank - levelCap) : rank;
                                        abilityButton.SetAbilityLevel(trueRank, bonusRank, elite);
                                        abilityButton.SetAbilityLevelText(locId, args, isLocked, isNewlyUnlocked);
                                        abilityButton.SetIsIconActive(!isLocked);
                                        ++abilityIndex;
                                        // The key is built after the increment, so the first
                                        // ability slot gives "newActive_slot1".
                                        tutorialKey = "newActive_slot" + PlayScript.DynamicRuntime.PSConverter.ImplicitToString( abilityIndex ); 
                                        // The "new" label marks the abilities tab only when that
                                        // tab is not the one showing, judged by whether its
                                        // selected-state button is visible.
                                        if (isNewlyUnlocked && !isLocked && !this.m_abilitiesSelectedButton.visible)
                                        {
                                            this.m_newAbilitiesLabel.visible = true;
                                        }
                                        // The badge counter is 1 when any rune craft, evolve or
                                        // equip is possible for this skill, and 0 otherwise.
                                        abilityButton.SetCounterValue(ShouldShowRedNotification(skillToken) ? 1 : 0);
                                    }
                                }
                                else if (type == "passive")
                                {
                                    if (passiveIndex < this.m_passiveButtons.length)
                                    {
                                        RxAbilityElement passiveButton = this.m_passiveButtons[passiveIndex];
                                        passiveButton.SetAbilityName(skillToken);
                                        passiveButton.SetIconUrl(iconUrl, false);
                                        // Passives have no elite display, so the raw rank is shown
                                        // with the elite flag always false.
                                        passiveButton.SetAbilityLevel(rank, bonusRank, false);
                                        passiveButton.SetAbilityLevelText(locId, args, isLocked, isNewlyUnlocked);
                                        passiveButton.SetIsIconActive(!isLocked);
                                        ++passiveIndex;
                                        tutorialKey = "newPassive_slot" + PlayScript.DynamicRuntime.PSConverter.ImplicitToString( passiveIndex );
                                        if (isNewlyUnlocked && !isLocked && !this.m_passivesSelectedButton.visible)
                                        {
                                            this.m_newPassivesLabel.visible = true;
                                        }
                                    }
                                }
                                
                                // Tutorials for new slots fire only on the first show; later
                                // refreshes skip them even if the skill still counts as new.
                                if (initialUpdate)
                                {
                                    if (isNewlyUnlocked)
                                    {
                                        RxUI.CheckStartTutorialScript("openskillspanel", tutorialKey);
                                    }
                                }

                                
                            }
                        }
                    }
                }
                // The passive tutorial needs every condition: initial update, no passive learned
                // yet, at least one passive unlocked by level, and at least one point to spend.
                if (initialUpdate && (abilities.IsAnyPassiveLearned() == false && abilities.IsAnyPassiveUnlockedFromLevel()) && abilities.GetAvailablePoints() > 0)
                {
                    RxUI.CheckStartTutorialScript("openskillspanel", "passiveavailable");
                }
                // Refreshed after the slot loop so the button reflects the new point count for the
                // skill that is still selected.
                this.UpdateAssignPointButtonEnabled();
            }
            if (this.m_goldCurrencyDisplay != null)
            {
                this.m_goldCurrencyDisplay.SetHero(localHero);
            }
            if (this.m_gemCurrencyDisplay != null)
            {
                this.m_gemCurrencyDisplay.SetHero(localHero);
            }
            // The tab switch passes skipUpdate so it does not call UpdateView again from inside
            // UpdateView.
            if (initialUpdate)
            {
                this.AbilitiesTabSelected(true);
                this.SetSelectedSkillButton(null);
            }
        }

        /// <summary>
        /// Adds up the named item across the given inventories, skipping null entries; an empty
        /// vector gives 0.
        /// </summary>
        private static int CountItemsInInventories(string itemName, Vector<RxInventory> inventories)   // inventories = Vector.<RxInventory>
        {
            int totalCount = 0;
            foreach (RxInventory inventory in inventories)
            {
                if (inventory != null)
                {
                    totalCount += inventory.GetNumItemsWithName(itemName);
                }
            }
            return totalCount;
        }

        /// <summary>
        /// Scans offers in the "skillRunes" store for an item whose rune mapping names this skill,
        /// and returns true on the first such offer the player can afford from the account and
        /// character inventories together; no offers, or none affordable, gives false.
        /// </summary>
        protected static bool CanCraftAnyRune(string skillName)
        {
            Vector<RxStore_OfferInfo> runeOffers = RxStore.instance.GetOffersByStore("skillRunes");
            Vector<RxSkillRuneRendererData> runesToShow = new Vector<RxSkillRuneRendererData>(0, false);
            
            if (runeOffers != null)
            foreach(RxStore_OfferInfo offer in runeOffers)
            {
                if (offer.items != null)
                {
                    foreach(RxInventory_ItemDescription item in offer.items)
                    {
                        string dispName = item.summaryInfo.fullName;
                        string testSkillName = RxGlobalAssets.s_skillRunesCSV.GetMappedString("skillName", dispName);
                        if (testSkillName == skillName)
                        {
                            // this code doesn't take multiple currency_items types into account. should not be an issue.
                            string costName = offer.currencyItems[0].currencyItem;
                            // Example: a price of 5 with 3 in the account inventory and 2 in the
                            // character inventory makes 5, enough to return true.
                            int costCount = (int)offer.currencyItems[0].price;
                            Vector<RxInventory> inventories = new Vector<RxInventory>(0, false);
                            inventories.push(RxInventoryManager.GetLocalPlayerInventory(0));  // INVENTORY_ACCOUNT_ID
                            inventories.push(RxInventoryManager.GetLocalPlayerInventory(1));  // INVENTORY_CHARACTER_ID
                            int countOfCostItem = CountItemsInInventories(costName, inventories);
                            if (countOfCostItem >= costCount)
                            {
                                return true;
                            }
                        }
                    }
                }
            }
            return false;
        }

        /// <summary>
        /// Looks through the equipped, character and account inventories for a rune of this skill
        /// whose enhancement row is at star level 10 or more and names a non-empty evolved item.
        /// </summary>
        protected static bool CanEvolveAnyRune(string skillName) 
        {
            Vector<RxInventory> inventories = new Vector<RxInventory>(0, false);
            RxHeroLocal hero = RxHeroLocal.FindPlayer();
            if (hero != null)
            {
                inventories.push((RxInventory)hero.GetEquipmentInventory());
            }
            inventories.push(RxInventoryManager.GetLocalPlayerInventory(1));  // INVENTORY_CHARACTER_ID
            inventories.push(RxInventoryManager.GetLocalPlayerInventory(0));  // INVENTORY_ACCOUNT_ID

            string testSkillName = null;
            foreach (RxInventory inventory in inventories)
            {
                if (inventory != null)
                {
                    Vector<RxItemRecord> runesInInventory = inventory.GetAllItemsForType("skill_rune");
                    if (runesInInventory != null)
                    {
                        foreach (RxItemRecord rune in runesInInventory)
                        {
                            if (rune != null)
                            {
                                string baseName = rune.GetBaseDefinition();
                                testSkillName = RxGlobalAssets.s_skillRunesCSV.GetMappedString("skillName", baseName);
                                if (testSkillName == skillName)
                                {
                                    bool enhancementRowExists = RxGlobalAssets.s_enhancementPropertiesCSV.RowExists(baseName);
                                    if (enhancementRowExists)
                                    {
                                        int starLevel = RxGlobalAssets.s_enhancementPropertiesCSV.GetMappedInt("starLevel", baseName, 0);
                                        // A rune at star level 9 can never count here; 10 and
                                        // above can, provided an evolved item is listed.
                                        bool isMaxLevel = starLevel >= 10;
                                        if (isMaxLevel)
                                        {
                                            string evolvedItem = RxGlobalAssets.s_enhancementPropertiesCSV.GetMappedString("evolveditem", baseName);
                                            if (evolvedItem != null && ( evolvedItem.Length) > 0)
                                            {
                                                return true;
                                            }
                                        }
                                    }
                                }
                            }
                        }
                    }
                }
            }
            return false;
        }

        /// <summary>
        /// False when no hero is found; otherwise true unless the skill is locked by level, so a
        /// skill locked only by points still counts as unlocked here.
        /// </summary>
        protected static bool IsSkillUnlocked(string skillName)
        {
            RxHeroLocal hero = RxHeroLocal.FindPlayer();
            return hero != null && !RxHeroLocal.GetAbilities().IsSkillLockedDueToLevel(RxAbilities.SkillNameToId(skillName));
        }

        /// <summary>
        /// True when a rune of this skill in the account inventory, then the character inventory,
        /// maps to exactly one equip slot and that slot in the hero's equipment is empty; runes
        /// with several possible slots never count.
        /// </summary>
        protected static bool CanEquipAnyRune(string skillName)
        {
            RxHeroLocal hero = RxHeroLocal.FindPlayer();
            if (hero != null)
            {
                RxInventory equipInv = hero.GetEquipmentInventory();
                Vector<int> indices = null;
                RxInventory inv;
                inv = RxInventoryManager.GetLocalPlayerInventory(0);  // INVENTORY_ACCOUNT_ID
                if (inv != null)
                {
                    Vector<RxItemRecord> itemsInInv = inv.GetAllItemsForType("skill_rune");
                    if (itemsInInv != null)
                    {
                        foreach (RxItemRecord item in itemsInInv)
                        {
                            if (item != null && RxGlobalAssets.s_skillRunesCSV.GetMappedString("skillName", item.GetBaseDefinition()) == skillName)
                            {
                                indices = RxEquipmentInventory.GetEquippableIndicesByItemRecord(item);
                                if (indices != null && indices.length == 1 && equipInv.GetItemAtIndex((int)indices[0]) == null)
                                {
                                    return true;
                                }
                            }
                        }
                    }
                }
                inv = RxInventoryManager.GetLocalPlayerInventory(1);  // INVENTORY_CHARACTER_ID
                if (inv != null)
                {
                    Vector<RxItemRecord> itemsInInv = inv.GetAllItemsForType("skill_rune");
                    if (itemsInInv != null)
                    {
                        foreach (RxItemRecord item in itemsInInv)
                        {
                            if (item != null && RxGlobalAssets.s_skillRunesCSV.GetMappedString("skillName", item.GetBaseDefinition()) == skillName)
                            {
                                indices = RxEquipmentInventory.GetEquippableIndicesByItemRecord(item);
                                if (indices != null && indices.length == 1 && equipInv.GetItemAtIndex((int)indices[0]) == null)
                                {
                                    return true;
                                }
                            }
                        }
                    }
                }
            }

            return false;
        }
        
        /// <summary>
        /// The unlock check runs first and guards the rest; the three rune checks then stop at the
        /// first that passes, in the order craft, evolve, equip.
        /// </summary>
        protected static bool ShouldShowRedNotification(string skillName)
        {
            return IsSkillUnlocked(skillName) && (CanCraftAnyRune(skillName) || CanEvolveAnyRune(skillName) || CanEquipAnyRune(skillName));
        }


        /// <summary>
        /// Both handlers only open purchase dialogs; any change in points arrives later through the
        /// abilities and inventory update events.
        /// </summary>
        protected virtual void ResetSkills()
        {
            RxPurchaseManager3D.ShowResetSkillsDialog();
        }

        protected virtual void BuySkillPoints()
        {
            RxPurchaseManager3D.ShowBuySkillPointsDialog(false);
        }

        /// <summary>
        /// Shows the ability slots, hides the passive slots, swaps the tab buttons and clears the
        /// selection; skipUpdate lets UpdateView call this without calling itself back.
        /// </summary>
        protected virtual void AbilitiesTabSelected(bool skipUpdate = false)
        {
            int i = 0;
            for (; i < this.m_abilityButtons.length; i++)
            {
                this.m_abilityButtons[i].visible = true;
            }
            for (i = 0; i < this.m_passiveButtons.length; i++)
            {
                this.m_passiveButtons[i].visible = false;
            }
            this.m_abilitiesSelectedButton.visible = true;
            this.m_abilitiesUnselectedButton.visible = false;
            this.m_passivesSelectedButton.visible = false;
            this.m_passivesUnselectedButton.visible = true;
            this.SetSelectedSkillButton(null);
            if (!skipUpdate)
            {
                this.UpdateView(false);
            }
        }

        /// <summary>
        /// Mirror of the abilities tab but always refreshes; the refresh is what clears the
        /// passives "new" label, since its selected button is now visible.
        /// </summary>
        protected virtual void PassivesTabSelected()
        {
            int i = 0;
            for (; i < this.m_abilityButtons.length; i++)
            {
                this.m_abilityButtons[i].visible = false;
            }
            for (i = 0; i < this.m_passiveButtons.length; i++)
            {
                this.m_passiveButtons[i].visible = true;
            }
            this.m_abilitiesSelectedButton.visible = false;
            this.m_abilitiesUnselectedButton.visible = true;
            this.m_passivesSelectedButton.visible = true;
            this.m_passivesUnselectedButton.visible = false;
            this.SetSelectedSkillButton(null);
            this.UpdateView(false);
        }

        protected virtual void UpdateAbility()
        {
            this.UpdateView(false);
        }

        protected virtual void OnCloseButtonClicked()
        {
            this.Hide(false);
        }

        protected virtual void OnSubmitButtonClicked()
        {
        }

        /// <summary>
        /// Keeps the base result only when the target lies outside the action bar, so clicks on the
        /// action bar are never treated as environment clicks.
        /// </summary>
        protected override bool CheckEnvironmentClick(RxUI3DElement target)
        {
            RxActionBar actionBar = RxUI3DStage.instance.GetActionBar();
            return base.CheckEnvironmentClick(target) && (actionBar == null || !actionBar.contains(target));
        }

        protected override void OnAddedToStage()
        {
            base.OnAddedToStage();
            RxHeroLocal localHero = RxHeroLocal.FindPlayer();
            // Read before the initial update and before the stored level is updated, so
            // isNewlyUnlocked compares against the previous visit rather than this one.
            this.m_lastSeenLevelWhenAdded = (localHero == null) ? 0 : (uint)RxUI.GetLevelSkillsPanelWasLastViewed((int)localHero.GetPlayerClass());
            // If children are not created yet, OnChildrenCreated runs the initial update once they
            // exist.
            if (this.m_childrenCreated)
            {
                this.UpdateView(true);
                RxUI.UpdateLevelSkillsPanelWasLastViewed();
                RxUI.CheckStartTutorialScript("openskillspanel");
            }
            RxTelemetry_UIInfo telemetryData = RxUITelemetry.CreateUITelemetryDataObject2("skills", Rx3DDialogManager.instance.GetActivePanelVendorSpawnerName());
            RxTelemetry.SendUIShowOfferTelemetryEvent(telemetryData);
            // Both game events are registered with the weak reference flag set and removed again
            // in OnRemovedFromStage, so refreshes happen only while the panel is on stage.
            RxGameEventDispatcher.instance.addEventListener("localHeroAbilitiesUpdated", new Action<RxGameEvent>(OnAbilitiesUpdated), false, 0, true);
            RxGameEventDispatcher.instance.addEventListener("localHeroInventoryUpdated", new Action<RxGameEvent>(OnInventoryUpdated), false, 0, true);
        }

        protected override void OnRemovedFromStage()
        {
            RxGameEventDispatcher.instance.removeEventListener("localHeroAbilitiesUpdated", new Action<RxGameEvent>(OnAbilitiesUpdated));
            RxGameEventDispatcher.instance.removeEventListener("localHeroInventoryUpdated", new Action<RxGameEvent>(OnInventoryUpdated));
            base.OnRemovedFromStage();
        }

        /// <summary>
        /// Any running tweens on the container are stopped first so repeated point changes restart
        /// the pulse instead of stacking. A scale pulse to 1.5 starts at once, a brightness and
        /// contrast flash starts at 0.25 seconds, and an autoAlpha tween to 1 starts at 0.75
        /// seconds.
        /// </summary>
        private void PlayAvailablePointsChangeAnimation()
        {
            if (this.m_availablePointsContainer != null)
            {
                Tween.killTweensOf(this.m_availablePointsContainer, true);
                Tween.to(this.m_availablePointsContainer, 0.3, new Object() { { "scaleX", 1.5 }, { "scaleY", 1.5 }, { "yoyo", true }, { "repeat", 1 }, { "alpha", 1 }, { "ease", new Func<double,double,double,double,double>(engine.tween.easing.Sine.easeInOut) } });
                Tween.to(this.m_availablePointsContainer, 0.3, new Object() { { "delay", 0.25}, { "yoyo", true }, { "repeat", 1 }, { "colorMatrixFilter", new Object() {{ "brightness", 2 }, { "contrast", 2 }} }, { "ease", new Func<double,double,double,double,double>(engine.tween.easing.Sine.easeInOut) } });
                Tween.to(this.m_availablePointsContainer, 0.2, new Object() { { "delay", 0.75 }, { "autoAlpha", 1 }, { "ease", new Func<double,double,double,double,double>(engine.tween.easing.Sine.easeOut) } });
            }
        }

        /// <summary>
        /// Runs the deferred click of the selected slot, since every slot was created with its own
        /// click processing off; with nothing selected the button does nothing.
        /// </summary>
        public virtual void AssignSkillPointButtonClicked()
        {
            if (this.m_selectedSkillButton != null)
            {
                this.m_selectedSkillButton.ProcessClick();
            }
        }

        public virtual void SkillButtonClicked(RxAbilityElement btn)
        {
            this.SetSelectedSkillButton(btn);
        }

        public virtual void PassiveSkillButtonClicked(RxAbilityElement btn)
        {
            this.SetSelectedSkillButton(btn);
        }

        /// <summary>
        /// Clears the highlight on every slot of both tabs before marking the new one, so at most
        /// one slot is highlighted; null clears the selection and sets skill id 0.
        /// </summary>
        private void SetSelectedSkillButton(RxAbilityElement btn)
        {
            foreach (RxAbilityElement ele in this.m_abilityButtons)
                ele.SetSelected(false, false);
            foreach (RxAbilityElement ele in this.m_passiveButtons)
                ele.SetSelected(false, false);
            if (btn != null)
            {
                btn.SetSelected(true, false);
                this.SetSkillId(btn.GetSkillId(), true);
            }
            else
            {
                this.SetSkillId(0, true);
            }
            this.m_selectedSkillButton = btn;
        }

        /// <summary>
        /// When the skillDialogShowSkillDetail launch parameter is absent or true, selection drives
        /// the inline details panel and the assign button. When it is false those stay hidden, and
        /// a non-zero id opens the separate skills detail dialog and passes the id to it.
        /// </summary>
        public virtual void SetSkillId(int skillId, bool showUpgrade = true)
        {
            this.m_skillId = skillId;
            bool selected = this.m_skillId != 0;
            // A missing parameter counts as true, so the inline panel is the default.
            bool showSkillDetails = !RxLaunchParameters.Exists("skillDialogShowSkillDetail") ||
                RxLaunchParameters.GetBoolean("skillDialogShowSkillDetail");
            if (showSkillDetails)
            {
                if (this.m_selectAbilityField != null)
                {
                    this.m_selectAbilityField.visible = !selected;
                }
                if (this.m_skillDetailsPanel != null)
                {
                    this.m_skillDetailsPanel.visible = selected;
                    if (selected)
                    {
                        this.m_skillDetailsPanel.SetSkillId(skillId, showUpgrade, false);
                    }
                }
                this.UpdateAssignPointButtonEnabled();
            }
            else
            {
                if (this.m_selectAbilityField != null)
                {
                    this.m_selectAbilityField.visible = false;
                }
                if (this.m_skillDetailsPanel != null)
                {
                    this.m_skillDetailsPanel.visible = false;
                }
                if (this.m_assignSkillPointButton != null)
                {
                    this.m_assignSkillPointButton.visible = false;
                }
                if (selected)
                {
                    Rx3DDialogManager.instance.ShowSkillsDetailPanel();
                    RxSkillsDetailDialog skillDetailDialog = Rx3DDialogManager.instance.GetDialogByName("skillsDetail") as RxSkillsDetailDialog;
                    if (skillDetailDialog != null)
                    {
                        skillDetailDialog.SetSkillId(this.m_skillId);
                    }
                }
            }
        }

        /// <summary>
        /// Hidden when no skill is selected; otherwise shown, and enabled only when the rank is
        /// below max, the skill is not level-locked and the available points cover the next upgrade
        /// cost. Missing abilities show it disabled.
        /// </summary>
        public virtual void UpdateAssignPointButtonEnabled()
        {
            if (this.m_assignSkillPointButton != null)
            {
                if (this.m_skillId == 0)
                {
                    this.m_assignSkillPointButton.visible = false;
                }
                else
                {
                    RxAbilitiesForPlayer abilities = RxHeroLocal.GetAbilities();
                    if (abilities != null)
                    {
                        int rank = abilities.GetSkillRank(this.m_skillId, true, true);
                        int maxRank = abilities.GetMaxSkillRank(this.m_skillId);
                        int levelCap = abilities.GetSkillLevelCap(this.m_skillId);
                        bool locked = abilities.IsSkillLockedDueToLevel(this.m_skillId);
                        int availablePoints = abilities.GetAvailablePoints();

                        int upgradeCost = abilities.GetNextRankUpgradeCost(this.m_skillId);

                        // For example, 2 points with an upgrade cost of 3 disables the button, as
                        // does rank 10 with max rank 10.
                        if (rank >= maxRank || locked || availablePoints < upgradeCost)
                        {
                            this.m_assignSkillPointButton.SetEnabled(false, true);
                        }
                        else
                        {
                            this.m_assignSkillPointButton.SetEnabled(true, true);
                        }

                        // At exactly the level cap with higher ranks beyond it, the button offers
                        // the elite unlock: rank 5, cap 5, max 10 shows the elite label, while
                        // rank 4 shows the normal assign label.
                        if (rank == levelCap && maxRank > levelCap)
                        {
                            // The display name from the skills table gets "_Elite" appended and is
                            // passed as the locale argument.
                            string skillNameWithoutIconPrefix = RxGlobalAssets.s_skillsCSV.GetColString("dispName", this.m_skillId) + "_Elite";
                            this.m_assignSkillPointButton.SetLocaleId("dialog_skills_unlock_elite", new Array(new string[]{skillNameWithoutIconPrefix}));
                        }
                        else
                        {
                            this.m_assignSkillPointButton.SetLocaleId("dialog_skills_assign_skill_point");
                        }
                    }
                    else
                    {
                        this.m_assignSkillPointButton.SetEnabled(false, true);
                    }
                    this.m_assignSkillPointButton.visible = true;
                }
            }
        }
    }
}
