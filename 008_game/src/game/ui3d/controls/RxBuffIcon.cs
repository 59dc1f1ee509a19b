/*
 * Shows one active buff as a clickable HUD icon with a live countdown and an HTML tooltip. SetData
 * takes a buff string and parses it into a buff kind, a buff name, an optional skill name, an icon
 * override or a timed-bonus record. It then loads the matching icon and builds the first tooltip.
 * GenerateTooltipData and Update later read those same fields, so every other method depends on
 * SetData having run first. The durationField skin part must be bound by RegisterSkinParts before
 * SetData, because SetData writes to it directly. Rolling over the icon adds it to RxUI's update
 * queue and rolling out removes it, and on mobile a click shows the tooltip until the next tap on
 * the stage.
 */
using _root;
using engine.asset;
using engine.core;
using engine.localization;
using flash.events;
using game.actor;
using game.asset;
using game.core;
using game.inventory;
using game.localization;
using game.managers;
using game.messages.abilities;
using game.messages.platform;
using game.scene;
using game.ui.core;
using game.ui.utils;
using game.ui3d.controls;
using game.ui3d.core;
using game.ui3d.skills;
using PlayScript;
using PlayScript.DynamicRuntime;

namespace game.ui3d.controls
{
    /// <summary>
    /// RxButton subclass whose buff-kind code, chosen in SetData, decides which icon loader,
    /// countdown rule and tooltip layout apply.
    /// </summary>
    public class RxBuffIcon : RxButton
    {
        /// <summary>
        /// Buff-kind codes stored in m_buffType. SKILL and ABILITY share the skill icon loader,
        /// ITEM and ITEM_AURA share the item loader, and RETURN_BONUS and TIMED_BONUS each have a
        /// branch of their own. INVALID falls through to the default branches, which clear the icon
        /// and add no tooltip title.
        /// </summary>
        private const uint TYPE_INVALID = 0;
        private const uint TYPE_SKILL = 1;
        private const uint TYPE_ITEM = 2;
        private const uint TYPE_ITEM_AURA = 3;
        private const uint TYPE_ABILITY = 4;
        private const uint TYPE_RETURN_BONUS = 5;
        private const uint TYPE_TIMED_BONUS = 6;

        /// <summary>
        /// Countdown label bound from the "durationField" skin part. SetData hides it on every
        /// call, and only Update shows it again when time remains.
        /// </summary>
        private RxTextLabel m_durationField;

        /// <summary>
        /// One of the TYPE_ constants, set by SetData and read by Update and GenerateTooltipData.
        /// </summary>
        private uint m_buffType;
        /// <summary>
        /// Icon name taken from the part after "||" in the data string, or from a launch-parameter
        /// override for multiplayer buff abilities. When it is null, LoadSkillIcon looks the icon
        /// up instead.
        /// </summary>
        private string m_iconName;
        /// <summary>
        /// Buff identifier used for icon, name and tooltip lookups. It comes from the hero's
        /// GetBuffSource, or from the text after "Ability*", which is trimmed at its first "*" for
        /// ability-type buffs.
        /// </summary>
        private string m_buffName;
        /// <summary>
        /// Skill name mapped from m_buffName by RxAbilities.AbilityNameToSkillName. A non-null
        /// value without an icon override makes the buff a skill buff.
        /// </summary>
        private string m_skillName;
        /// <summary>
        /// Bonus state fetched from RxTimedBonusManager for "TimedBonus*" data. It supplies the
        /// icon URL and the localization ids for the tooltip.
        /// </summary>
        private RxPlatform_TimedBonusState m_timedBonus;

        //-------------------------------------------------

        public RxBuffIcon() : base(null, null, false, 0)
        {
        }

        //-------------------------------------------------

        override protected void RegisterSkinParts()
        {
            // Runs the base registration first so the button's own skin parts are defined before
            // this subclass adds its label.
            base.RegisterSkinParts();

            // When the skin supplies the label, the callback keeps a reference to it and starts it
            // empty and hidden, so no stale countdown shows before Update runs.
            DefineSkinPart("durationField", true, (RxTextLabel element) => {
                this.m_durationField = (RxTextLabel)element;
                this.m_durationField.text = "";
                this.m_durationField.visible = false;
            });

            return;
        }

        //-------------------------------------------------

        public override void SetData(object value)
        {
            // Stores the raw data string because Update and GenerateTooltipData pass it, unparsed,
            // to GetRemainingBuffTime.
            this._data = value;
            // Null data hides the icon and clears its tooltip, but the parsed fields keep their
            // earlier values until the next non-null call.
            if (this._data == null) {
                this.visible = false;
                this.SetTooltip(null);
                return;
            }

            this.visible = true;

            // The data is read as a string. Its prefix selects the kind: "RetBonus*", then
            // "TimedBonus*", and otherwise a spell, ability or item name, optionally followed by
            // "||" and an icon name.
            string str = value as string;
            if (RxString.BeginsWith(str, "RetBonus*")) {
                // Return Bonus
                this.m_buffType = TYPE_RETURN_BONUS;
            } else if (RxString.BeginsWith(str, "TimedBonus*")) {
                // Timed Bonus
                this.m_buffType = TYPE_TIMED_BONUS;

                // Splits on "*". For example, "TimedBonus*abc*x" gives ["TimedBonus", "abc", "x"],
                // and the bonus id is "abc".
                Array parsedData = String.split(str, "*", int.MaxValue);
                // A bonus state is looked up only when at least three segments are present.
                if (parsedData.length >= 3) {
                    string bonusId = PSConverter.ImplicitToString(parsedData[1]);
                    m_timedBonus = RxTimedBonusManager.instance.GetBonusState(bonusId);
                }
            } else {
                // see if this is a spell or an item
                RxHeroLocal heroPlayer = RxHeroLocal.FindPlayer();

                // For a value such as "name||iconA", the name before "||" becomes the buff name
                // and "iconA" becomes the icon override. Without "||", the override is cleared to
                // null.
                string buffName = value as string;
                if (String.indexOf(buffName, "||", 0) > -1) {
                    Array arr = String.split(buffName, "||", int.MaxValue);
                    buffName = PSConverter.ImplicitToString(arr[0]);
                    m_iconName = PSConverter.ImplicitToString(arr[1]);
                } else {
                    m_iconName = null;
                }

                // Asks the local hero which source granted this buff. With no hero present, the
                // buff name stays null, which later makes a non-ability buff invalid.
                this.m_buffName = heroPlayer == null ? null : heroPlayer.GetBuffSource(buffName);
                bool buffIsAbility = false;
                bool overrideIcon = false;

                // For "Ability*" buffs, the name is the text after the eight-character prefix,
                // replacing the hero lookup. For example, "Ability*foo*02" becomes "foo*02".
                if (RxString.BeginsWith(buffName, "Ability*")) {
                    buffIsAbility = true;
                    m_buffName = String.substring(buffName, 8, String.get_length(buffName));

                    // The server variables name the ability prefixes for the two-player and
                    // three-player buffs. An empty value disables that check, because the length
                    // test comes first.
                    string twoPlayerBuffAbility = RxServerVars.instance.GetServerVars().twoPlayerBuffAbility;
                    string threePlayerBuffAbility = RxServerVars.instance.GetServerVars().threePlayerBuffAbility;

                    // The two-player prefix is tested before the three-player one. A match
                    // replaces the icon with a launch-parameter icon, and the event variant is
                    // used when the name contains "specialevent".
                    if (String.get_length(twoPlayerBuffAbility) > 0 && RxString.BeginsWith(m_buffName, twoPlayerBuffAbility)) {
                        // 2-player buff first so it gets priority if the player has both buffs
                        overrideIcon = true;
                        if (String.indexOf(this.m_buffName, "specialevent", 0) != -1)
                            this.m_iconName = RxLaunchParameters.GetString("multiplayerEventBuffIcon"); else
                            this.m_iconName = RxLaunchParameters.GetString("multiplayerBuffIcon");
                    } else if (String.get_length(threePlayerBuffAbility) > 0 && RxString.BeginsWith(m_buffName, threePlayerBuffAbility)) {
                        overrideIcon = true;
                        if (String.indexOf(this.m_buffName, "specialevent", 0) != -1)
                            this.m_iconName = RxLaunchParameters.GetString("multiplayerEventBuffIcon"); else
                            this.m_iconName = RxLaunchParameters.GetString("multiplayerBuffIcon");
                    }
                }

                // A skill mapping wins only when no multiplayer icon override was set. An
                // overridden ability is classified as TYPE_ABILITY, even when it maps to a skill.
                this.m_skillName = RxAbilities.AbilityNameToSkillName(m_buffName);
                if (this.m_skillName != null && !overrideIcon) {
                    this.m_buffType = TYPE_SKILL;
                } else {
                    // The buff is invalid when no buff name could be found, for example with no
                    // hero and no "Ability*" prefix.
                    if (this.m_buffName != null) {
                        if (buffIsAbility) {
                            // Ability names keep only the text before the first "*". For example,
                            // "foo*02" becomes "foo", and this trimmed name is used for the icon
                            // and tooltip lookups.
                            if (String.indexOf(m_buffName, "*", 0) > -1) {
                                m_buffName = String.substring(m_buffName, 0, String.indexOf(m_buffName, "*", 0));
                            }
                            this.m_buffType = TYPE_ABILITY; // Ability and Passive class actives
                        } else {
                            // Aura items are told apart by the "Aura*" prefix on the full data
                            // string, not on the resolved buff name.
                            if (String.substr(str, 0, "Aura*".Length) == "Aura*") {
                                this.m_buffType = TYPE_ITEM_AURA;
                            } else {
                                this.m_buffType = TYPE_ITEM;
                            }
                        }
                    } else {
                        this.m_buffType = TYPE_INVALID;
                    }
                }
            }

            // Starts each new data value with the countdown hidden. Update reveals it only if the
            // hero reports time remaining.
            m_durationField.visible = false;

            // Skill and ability buffs go through LoadSkillIcon and item buffs through
            // LoadItemIcon. Return-bonus buffs use one fixed image, and timed bonuses use their
            // state's icon, or keep the current image if no state was found.
            switch (this.m_buffType) {
                case TYPE_SKILL:
                case TYPE_ABILITY:
                    LoadSkillIcon();
                    break;

                case TYPE_ITEM:
                case TYPE_ITEM_AURA:
                    LoadItemIcon();
                    break;

                case TYPE_RETURN_BONUS:
                    this.m_icon.SetUrl("hud/icon_queens_blessing.jxr", false);
                    break;

                case TYPE_TIMED_BONUS:
                    if (m_timedBonus != null) {
                         this.m_icon.SetUrl(m_timedBonus.icon, false);
                    }
                    break;

                default:
                    // Invalid buffs clear the icon through SetIconUrl instead of setting a URL on
                    // m_icon.
                    this.SetIconUrl(null, false);
                    break;
            }

            // Generate tooltip
            this.UpdateTooltip();
        }

        //-------------------------------------------------

        private void UpdateTooltip()
        {
            // Passes the generated object straight to SetTooltip. A null result, when no hero
            // exists, clears the tooltip.
            SetTooltip(GenerateTooltipData());
        }

        //-------------------------------------------------

        private void LoadSkillIcon()
        {
            // Icon choice goes in this order: the explicit or override icon name, then the skills
            // CSV "icon" column for the mapped skill. Either result gets the "icons/abilities/"
            // prefix. If both are null, the abilities data "icon" for the buff name is used as is,
            // without the prefix.
            string iconName;
            if (m_iconName == null && m_skillName != null) {
                iconName = RxGlobalAssets.s_skillsCSV.GetMappedString("icon", this.m_skillName);
            } else {
                iconName = this.m_iconName;
            }

            if (iconName != null) {
                iconName = "icons/abilities/" + iconName;
            } else {
                iconName = RxActor.GetStringFromAbilitiesData("icon", this.m_buffName);
            }

            this.m_icon.SetUrl(iconName, false);

            return;
        }

        //-------------------------------------------------

        private void LoadItemIcon()
        {
            // Loads the inventory image for the item name. mouseEnabled is set so the icon
            // receives rollover and click events.
            this.m_icon.SetUrl(RxItemPackageAsset.GetInventoryImageUrl(m_buffName, true), false);
            this.mouseEnabled = true;
        }

        override public void Update(double deltaTime)
        {
            // The base update runs before the countdown refresh.
            base.Update(deltaTime);

            RxHeroLocal player = RxHeroLocal.FindPlayer();
            if (player != null) {
                // Only plain items and timed bonuses use GetRemainingBuffTime with the raw data
                // string. Aura items, skills and abilities never show a countdown here.
                if (m_buffType == TYPE_ITEM || m_buffType == TYPE_TIMED_BONUS) {
                    // Rounds up so a partial second still counts. For example, 4.2 seconds shows
                    // as 5 and 0.3 seconds shows as 1, so the label hides only when the time
                    // reaches zero.
                    int timeRemaining = PSConverter.ToInt(Math.ceil(player.GetRemainingBuffTime(this._data as string)));
                    if (timeRemaining > 0) {
                        m_durationField.text = RxLocalizedDate.ConvertSecondsToString(timeRemaining, 100);
                        m_durationField.visible = true;
                    } else {
                        m_durationField.visible = false;
                    }
                } else if (m_buffType == TYPE_RETURN_BONUS) {
                    // The stat id is looked up by name inside the try block. If the lookup or
                    // anything after it raises ArgumentError, the error is swallowed and the label
                    // keeps its previous state.
                    int stat = 516;
                    try {
                        stat = RxAbilities_StatType.valueOf("boostXP");
                        // The countdown is read only when the hero has a boost on that stat from a
                        // "RetBonus*" source. Otherwise the label is left as it was.
                        if (player.HasBoostForStat(stat, "RetBonus*")) {
                            int timeRemaining = PSConverter.ToInt(Math.ceil(player.GetRemainingBuffTimeForStat(stat, "RetBonus*")));
                            if (timeRemaining > 0) {
                                m_durationField.text = RxLocalizedDate.ConvertSecondsToString(timeRemaining, 100);
                                m_durationField.visible = true;
                            } else {
                                m_durationField.visible = false;
                            }
                        }
                    } catch (ArgumentError) {
                    }
                }
            }

            // While the tooltip is on stage and a countdown is visible, the tooltip is rebuilt on
            // each update so its remaining-time line matches the label.
            if ((this.m_tooltip != null) && (this.m_tooltip.stage != null) && (m_durationField != null) && (m_durationField.visible == true)) {
                this.UpdateTooltip();
            }
        }

        //-------------------------------------------------

        override public void OnMouseRollOver(RxUI3DElement lastObject)
        {
            base.OnMouseRollOver(lastObject);
            // Registers the icon with RxUI's update queue while the pointer is over it. The
            // removal in OnMouseRollOut is its pair.
            RxUI.AddElementToUpdateQueue(this);
        }

        //-------------------------------------------------

        override public void OnMouseRollOut(RxUI3DElement newTarget)
        {
            base.OnMouseRollOut(newTarget);
            RxUI.RemoveElementFromUpdateQueue(this);
        }

        //-------------------------------------------------

        override public void OnMouseClick()
        {
            // Desktop clicks do nothing here. On mobile, a tap shows the tooltip and adds a weakly
            // referenced stage MOUSE_DOWN listener, so the next tap anywhere dismisses it.
            if (RxTarget.IsMobile()) {
                ShowTooltip();
                if (stage != null) {
                    stage.addEventListener(MouseEvent.MOUSE_DOWN, new System.Action<Event>(OnStageMouseDown), false, 0, true);
                }
            }
        }

        //-------------------------------------------------

        protected virtual void OnStageMouseDown(Event @event)
        {
            // Hides the tooltip and then detaches this same handler from the stage, so one tap
            // dismisses one tooltip.
            HideTooltip();

            stage.removeEventListener(MouseEvent.MOUSE_DOWN, new System.Action<Event>(OnStageMouseDown), false);
        }

        //-------------------------------------------------

        private object GenerateTooltipData()
        {
            // Without a local hero, no tooltip is produced and the caller sets a null tooltip.
            RxHeroLocal heroPlayer = RxHeroLocal.FindPlayer();

            if (heroPlayer == null) {
                return null;
            }

            RxAssetCSV itemData = RxGlobalAssets.s_itemCSV;
            RxAbilities playerAbilities = RxHeroLocal.GetAbilities();

            string tooltipTitleText = null;
            string tooltipMainText = null;
            // The title color is this default unless the item branch replaces it with the item's
            // quality color.
            string qualityHex = "#AAD239";
            int buffRank;
            string title;
            string quality;
            string twoPlayerBuffAbility;
            string threePlayerBuffAbility;
            Vector<string> earnedSetBonuses;
            string setBonusNames;
            int i;
            string setBonusId;

            switch (this.m_buffType) {
                case RxBuffIcon.TYPE_SKILL:
                    // The rank comes from the full buff name. The error log below only records a
                    // missing skill display name and does not stop the tooltip, so the title is
                    // formatted with a null name.
                    buffRank = RxAbilities.ParseRankFromAbilityName(this.m_buffName);

                    title = RxGlobalAssets.s_skillsCSV.GetMappedString("dispName", this.m_skillName);
                    if (title == null) {
                        RxLog.Error("Unknown skill for buff icon", Object_fn.Object(new string[] { "skillName", "buffName" }, new object[] { m_skillName, m_buffName }));
                    }
                    tooltipTitleText = RxLocalizationManager.GetStringByName("tooltip_buff_skill", Array_fn.Array(new object[] { title, buffRank }));

                    string actualName = this.m_skillName;
                    // Rebuilds the ranked ability name with a two-digit rank. For example, rank 5
                    // gives "skill*05" and rank 12 gives "skill*12", and the description is
                    // generated from that name.
                    if (buffRank < 10) {
                        actualName += "*0";
                    } else {
                        actualName += "*";
                    }

                    actualName += buffRank;

                    string description2 = RxSkillTooltip.GenerateTextForAbilityName(actualName, null, "newdescription", true);
                    tooltipMainText = description2;

                    break;
                // Item and aura buffs use the item's display name and tooltip text, and color the
                // title by the item's quality.
                case RxBuffIcon.TYPE_ITEM:
                case RxBuffIcon.TYPE_ITEM_AURA:
                    // set title text as specific item name, or category name
                    tooltipTitleText = RxInventoryUtils.GetItemDisplayName(m_buffName);
                    tooltipMainText = RxInventoryUtils.GetItemTooltip(m_buffName);

                    quality = RxInventoryUtils.GetQualityForItem(m_buffName);
                    qualityHex = RxUIColorUtils.GetHexForItemQualityColor(quality);
                    break;
                case RxBuffIcon.TYPE_ABILITY:
                    twoPlayerBuffAbility = RxServerVars.instance.GetServerVars().twoPlayerBuffAbility;
                    threePlayerBuffAbility = RxServerVars.instance.GetServerVars().threePlayerBuffAbility;

                    // Multiplayer buff abilities get a fixed localized title named by a launch
                    // parameter. Other abilities generate their name text, and both kinds generate
                    // their description the same way.
                    if ((String.get_length(twoPlayerBuffAbility) > 0 && RxString.BeginsWith(m_buffName, twoPlayerBuffAbility))
                            || (String.get_length(threePlayerBuffAbility) > 0
                                    && RxString.BeginsWith(m_buffName, threePlayerBuffAbility))) {
                        tooltipTitleText = RxLocalizationManager.GetStringByName(RxLaunchParameters.GetString("multiplayerBuffTitle"));
                    } else {
                        tooltipTitleText = RxSkillTooltip.GenerateTextForAbilityName(m_buffName, null, "name", true);
                    }

                    tooltipMainText = RxSkillTooltip.GenerateTextForAbilityName(m_buffName, null, "newdescription", true);
                    break;
                case RxBuffIcon.TYPE_RETURN_BONUS:
                    // Collects one localization id for each full gold set the hero has equipped.
                    earnedSetBonuses = new Vector<string>(0, false);

                    // Each set counts only when all eight slots are in the equipment inventory:
                    // weapon, offhand, body, back, head, shoulders, hands and feet. Twelve sets
                    // are checked, three classes each for four set families, and each class's set
                    // adds its family's label.
                    if (heroPlayer.GetEquipmentInventory().GetItemByName("winter_clothing_gold_archer_weapon") != null
                        && heroPlayer.GetEquipmentInventory().GetItemByName("winter_clothing_gold_archer_offhand") != null
                        && heroPlayer.GetEquipmentInventory().GetItemByName("winter_clothing_gold_archer_body") != null
                        && heroPlayer.GetEquipmentInventory().GetItemByName("winter_clothing_gold_archer_back") != null
                        && heroPlayer.GetEquipmentInventory().GetItemByName("winter_clothing_gold_archer_head") != null
                        && heroPlayer.GetEquipmentInventory().GetItemByName("winter_clothing_gold_archer_shoulders") != null
                        && heroPlayer.GetEquipmentInventory().GetItemByName("winter_clothing_gold_archer_hands") != null
                        && heroPlayer.GetEquipmentInventory().GetItemByName("winter_clothing_gold_archer_feet") != null) {
                        earnedSetBonuses.push("label_winter_clothing_set_gold_bonus");
                    }
                    if (heroPlayer.GetEquipmentInventory().GetItemByName("winter_clothing_gold_knight_weapon") != null
                        && heroPlayer.GetEquipmentInventory().GetItemByName("winter_clothing_gold_knight_offhand") != null
                        && heroPlayer.GetEquipmentInventory().GetItemByName("winter_clothing_gold_knight_body") != null
                        && heroPlayer.GetEquipmentInventory().GetItemByName("winter_clothing_gold_knight_back") != null
                        && heroPlayer.GetEquipmentInventory().GetItemByName("winter_clothing_gold_knight_head") != null
                        && heroPlayer.GetEquipmentInventory().GetItemByName("winter_clothing_gold_knight_shoulders") != null
                        && heroPlayer.GetEquipmentInventory().GetItemByName("winter_clothing_gold_knight_hands") != null
                        && heroPlayer.GetEquipmentInventory().GetItemByName("winter_clothing_gold_knight_feet") != null) {
                        earnedSetBonuses.push("label_winter_clothing_set_gold_bonus");
                    }
                    if (heroPlayer.GetEquipmentInventory().GetItemByName("winter_clothing_gold_wizard_weapon") != null
                        && heroPlayer.GetEquipmentInventory().GetItemByName("winter_clothing_gold_wizard_offhand") != null
                        && heroPlayer.GetEquipmentInventory().GetItemByName("winter_clothing_gold_wizard_body") != null
                        && heroPlayer.GetEquipmentInventory().GetItemByName("winter_clothing_gold_wizard_back") != null
                        && heroPlayer.GetEquipmentInventory().GetItemByName("winter_clothing_gold_wizard_head") != null
                        && heroPlayer.GetEquipmentInventory().GetItemByName("winter_clothing_gold_wizard_shoulders") != null
                        && heroPlayer.GetEquipmentInventory().GetItemByName("winter_clothing_gold_wizard_hands") != null
                        && heroPlayer.GetEquipmentInventory().GetItemByName("winter_clothing_gold_wizard_feet") != null) {
                        earnedSetBonuses.push("label_winter_clothing_set_gold_bonus");
                    }

                    if (heroPlayer.GetEquipmentInventory().GetItemByName("winter_equipment_gold_archer_weapon") != null
                        && heroPlayer.GetEquipmentInventory().GetItemByName("winter_equipment_gold_archer_offhand") != null
                        && heroPlayer.GetEquipmentInventory().GetItemByName("winter_equipment_gold_archer_body") != null
                        && heroPlayer.GetEquipmentInventory().GetItemByName("winter_equipment_gold_archer_back") != null
                        && heroPlayer.GetEquipmentInventory().GetItemByName("winter_equipment_gold_archer_head") != null
                        && heroPlayer.GetEquipmentInventory().GetItemByName("winter_equipment_gold_archer_shoulders") != null
                        && heroPlayer.GetEquipmentInventory().GetItemByName("winter_equipment_gold_archer_hands") != null
                        && heroPlayer.GetEquipmentInventory().GetItemByName("winter_equipment_gold_archer_feet") != null) {
                        earnedSetBonuses.push("label_winter_equipment_set_gold_bonus");
                    }
                    if (heroPlayer.GetEquipmentInventory().GetItemByName("winter_equipment_gold_knight_weapon") != null
                        && heroPlayer.GetEquipmentInventory().GetItemByName("winter_equipment_gold_knight_offhand") != null
                        && heroPlayer.GetEquipmentInventory().GetItemByName("winter_equipment_gold_knight_body") != null
                        && heroPlayer.GetEquipmentInventory().GetItemByName("winter_equipment_gold_knight_back") != null
                        && heroPlayer.GetEquipmentInventory().GetItemByName("winter_equipment_gold_knight_head") != null
                        && heroPlayer.GetEquipmentInventory().GetItemByName("winter_equipment_gold_knight_shoulders") != null
                        && heroPlayer.GetEquipmentInventory().GetItemByName("winter_equipment_gold_knight_hands") != null
                        && heroPlayer.GetEquipmentInventory().GetItemByName("winter_equipment_gold_knight_feet") != null) {
                        earnedSetBonuses.push("label_winter_equipment_set_gold_bonus");
                    }
                    if (heroPlayer.GetEquipmentInventory().GetItemByName("winter_equipment_gold_wizard_weapon") != null
                        && heroPlayer.GetEquipmentInventory().GetItemByName("winter_equipment_gold_wizard_offhand") != null
                        && heroPlayer.GetEquipmentInventory().GetItemByName("winter_equipment_gold_wizard_body") != null
                        && heroPlayer.GetEquipmentInventory().GetItemByName("winter_equipment_gold_wizard_back") != null
                        && heroPlayer.GetEquipmentInventory().GetItemByName("winter_equipment_gold_wizard_head") != null
                        && heroPlayer.GetEquipmentInventory().GetItemByName("winter_equipment_gold_wizard_shoulders") != null
                        && heroPlayer.GetEquipmentInventory().GetItemByName("winter_equipment_gold_wizard_hands") != null
                        && heroPlayer.GetEquipmentInventory().GetItemByName("winter_equipment_gold_wizard_feet") != null) {
                        earnedSetBonuses.push("label_winter_equipment_set_gold_bonus");
                    }

                    if (heroPlayer.GetEquipmentInventory().GetItemByName("demon_equipment_gold_archer_weapon") != null
                        && heroPlayer.GetEquipmentInventory().GetItemByName("demon_equipment_gold_archer_offhand") != null
                        && heroPlayer.GetEquipmentInventory().GetItemByName("demon_equipment_gold_archer_body") != null
                        && heroPlayer.GetEquipmentInventory().GetItemByName("demon_equipment_gold_archer_back") != null
                        && heroPlayer.GetEquipmentInventory().GetItemByName("demon_equipment_gold_archer_head") != null
                        && heroPlayer.GetEquipmentInventory().GetItemByName("demon_equipment_gold_archer_shoulders") != null
                        && heroPlayer.GetEquipmentInventory().GetItemByName("demon_equipment_gold_archer_hands") != null
                        && heroPlayer.GetEquipmentInventory().GetItemByName("demon_equipment_gold_archer_feet") != null) {
                        earnedSetBonuses.push("label_demon_equipment_set_gold_bonus");
                    }
                    if (heroPlayer.GetEquipmentInventory().GetItemByName("demon_equipment_gold_knight_weapon") != null
                        && heroPlayer.GetEquipmentInventory().GetItemByName("demon_equipment_gold_knight_offhand") != null
                        && heroPlayer.GetEquipmentInventory().GetItemByName("demon_equipment_gold_knight_body") != null
                        && heroPlayer.GetEquipmentInventory().GetItemByName("demon_equipment_gold_knight_back") != null
                        && heroPlayer.GetEquipmentInventory().GetItemByName("demon_equipment_gold_knight_head") != null
                        && heroPlayer.GetEquipmentInventory().GetItemByName("demon_equipment_gold_knight_shoulders") != null
                        && heroPlayer.GetEquipmentInventory().GetItemByName("demon_equipment_gold_knight_hands") != null
                        && heroPlayer.GetEquipmentInventory().GetItemByName("demon_equipment_gold_knight_feet") != null) {
                        earnedSetBonuses.push("label_demon_equipment_set_gold_bonus");
                    }
                    if (heroPlayer.GetEquipmentInventory().GetItemByName("demon_equipment_gold_wizard_weapon") != null
                        && heroPlayer.GetEquipmentInventory().GetItemByName("demon_equipment_gold_wizard_offhand") != null
                        && heroPlayer.GetEquipmentInventory().GetItemByName("demon_equipment_gold_wizard_body") != null
                        && heroPlayer.GetEquipmentInventory().GetItemByName("demon_equipment_gold_wizard_back") != null
                        && heroPlayer.GetEquipmentInventory().GetItemByName("demon_equipment_gold_wizard_head") != null
                        && heroPlayer.GetEquipmentInventory().GetItemByName("demon_equipment_gold_wizard_shoulders") != null
                        && heroPlayer.GetEquipmentInventory().GetItemByName("demon_equipment_gold_wizard_hands") != null
                        && heroPlayer.GetEquipmentInventory().GetItemByName("demon_equipment_gold_wizard_feet") != null) {
                        earnedSetBonuses.push("label_demon_equipment_set_gold_bonus");
                    }

                    if (heroPlayer.GetEquipmentInventory().GetItemByName("solstice_clothing_gold_archer_weapon") != null
                        && heroPlayer.GetEquipmentInventory().GetItemByName("solstice_clothing_gold_archer_offhand") != null
                        && heroPlayer.GetEquipmentInventory().GetItemByName("solstice_clothing_gold_archer_body") != null
                        && heroPlayer.GetEquipmentInventory().GetItemByName("solstice_clothing_gold_archer_back") != null
                        && heroPlayer.GetEquipmentInventory().GetItemByName("solstice_clothing_gold_archer_head") != null
                        && heroPlayer.GetEquipmentInventory().GetItemByName("solstice_clothing_gold_archer_shoulders") != null
                        && heroPlayer.GetEquipmentInventory().GetItemByName("solstice_clothing_gold_archer_hands") != null
                        && heroPlayer.GetEquipmentInventory().GetItemByName("solstice_clothing_gold_archer_feet") != null) {
                        earnedSetBonuses.push("label_solstice_clothing_set_gold_bonus");
                    }
                    if (heroPlayer.GetEquipmentInventory().GetItemByName("solstice_clothing_gold_knight_weapon") != null
                        && heroPlayer.GetEquipmentInventory().GetItemByName("solstice_clothing_gold_knight_offhand") != null
                        && heroPlayer.GetEquipmentInventory().GetItemByName("solstice_clothing_gold_knight_body") != null
                        && heroPlayer.GetEquipmentInventory().GetItemByName("solstice_clothing_gold_knight_back") != null
                        && heroPlayer.GetEquipmentInventory().GetItemByName("solstice_clothing_gold_knight_head") != null
                        && heroPlayer.GetEquipmentInventory().GetItemByName("solstice_clothing_gold_knight_shoulders") != null
                        && heroPlayer.GetEquipmentInventory().GetItemByName("solstice_clothing_gold_knight_hands") != null
                        && heroPlayer.GetEquipmentInventory().GetItemByName("solstice_clothing_gold_knight_feet") != null) {
                        earnedSetBonuses.push("label_solstice_clothing_set_gold_bonus");
                    }
                    if (heroPlayer.GetEquipmentInventory().GetItemByName("solstice_clothing_gold_wizard_weapon") != null
                        && heroPlayer.GetEquipmentInventory().GetItemByName("solstice_clothing_gold_wizard_offhand") != null
                        && heroPlayer.GetEquipmentInventory().GetItemByName("solstice_clothing_gold_wizard_body") != null
                        && heroPlayer.GetEquipmentInventory().GetItemByName("solstice_clothing_gold_wizard_back") != null
                        && heroPlayer.GetEquipmentInventory().GetItemByName("solstice_clothing_gold_wizard_head") != null
                        && heroPlayer.GetEquipmentInventory().GetItemByName("solstice_clothing_gold_wizard_shoulders") != null
                        && heroPlayer.GetEquipmentInventory().GetItemByName("solstice_clothing_gold_wizard_hands") != null
                        && heroPlayer.GetEquipmentInventory().GetItemByName("solstice_clothing_gold_wizard_feet") != null) {
                        earnedSetBonuses.push("label_solstice_clothing_set_gold_bonus");
                    }

                    // With any set found, the localized labels are joined with ", ", for example
                    // "A, B" for two sets, and passed into the gold-bonus description. Otherwise
                    // the standard blessing title and description are used.
                    if (earnedSetBonuses.length > 0) {
                        setBonusNames = "";
                        for (i = 0; i < earnedSetBonuses.length; i++) {
                            setBonusId = earnedSetBonuses[i];
                            if (i > 0) {
                                setBonusNames += ", ";
                            }
                            setBonusNames += RxLocalizationManager.GetStringByName(setBonusId);
                        }
                        tooltipTitleText = RxLocalizationManager.GetStringByName("queens_blessing_tooltip_title_gold_bonus");
                        tooltipMainText = RxLocalizationManager.GetStringByName("queens_blessing_tooltip_description_gold_bonus_generic",
                                Array_fn.Array(new string[] { setBonusNames }));
                    } else {
                        tooltipTitleText = RxLocalizationManager.GetStringByName("queens_blessing_tooltip_title2");
                        tooltipMainText = RxLocalizationManager.GetStringByName("queens_blessing_tooltip_description2");
                    }
                    break;
                case RxBuffIcon.TYPE_TIMED_BONUS:
                    // A timed bonus without a state record leaves the title and main text null.
                    if (m_timedBonus != null) {
                        tooltipTitleText = RxLocalizationManager.GetStringByName(m_timedBonus.titleStringId);
                        tooltipMainText = RxLocalizationManager.GetStringByName(m_timedBonus.descriptionStringId);
                    }
                    break;
                default:
                    break;
            }


            // The colored title and the main text are each followed by a newline. C# concatenation
            // turns a null title or text into an empty string instead of failing.
            string tooltipText = "<font color='" + qualityHex + "'>" + tooltipTitleText + "</font>" + "\n" + tooltipMainText + "\n";

            // The remaining time is queried with the raw data string for every buff kind, not just
            // the kinds that show the label.
            double timeRemaining1 = heroPlayer.GetRemainingBuffTime(this._data as string);
            if (timeRemaining1 > 0) {
                // Any positive time under one second is raised to one, so the remaining-time line
                // never shows less than one second.
                if (timeRemaining1 < 1) {
                    timeRemaining1 = 1;
                }

                tooltipText += "<font color='#FF6600'>" + RxLocalizationManager.GetStringByName("label_buff_time_remaining",
                        Array_fn.Array(new string[] { RxLocalizedDate.ConvertSecondsToString(PSConverter.ToInt(timeRemaining1), 105) })) + "</font>";
            }

            // Returns a tooltip description object with the HTML text, a fixed width of 260 and
            // multiline layout.
            return Object_fn.Object(new string[] { "htmlText", "width", "multiline" }, new object[] { tooltipText, 260, true });
        }

        override protected void OnRemovedFromStage()
        {
            base.OnRemovedFromStage();

            // Detaches OnStageMouseDown from the shared 3D UI stage when the icon leaves it, after
            // the base class has done its own removal work.
            RxUI3DStage.instance.removeEventListener(MouseEvent.MOUSE_DOWN, new System.Action<Event>(OnStageMouseDown), false);
        }
    }
}
