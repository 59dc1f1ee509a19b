/*
 * Builds a skill tooltip for the local hero from the game's CSV tables. Skin parts are captured by
 * name as the template creates them. Setters such as SetSkillId queue themselves until the
 * children exist, then run UpdateDisplay, which refreshes the rank, item bonus, mana, title and
 * description, cooldown and upgrade grid, each read from the hero's abilities and from PVP or
 * regular ability data. GenerateTextForAbilityName fills the text by replacing __param__
 * expressions with looked-up, evaluated and formatted numbers. LayoutChildren then stacks the
 * labels and sizes the background; the action button and the info field each hide the other.
 */
using _root;
using game.actor;
using game.asset;
using game.inventory;
using game.localization;
using game.messages.store;
using game.network;
using game.ui3d.controls;
using game.ui3d.core;
using game.ui3d.inventory;
using PlayScript.DynamicRuntime;

namespace game.ui3d.skills
{
	public class RxSkillTooltip : RxEquipmentTooltipBase
	{
		/// <summary>
		/// Vertical gap in pixels that LayoutChildren puts above the separator, info field and
		/// action button.
		/// </summary>
		protected const int CHILD_PADDING = 2;
		private const string SPACE_STRING = " ";
		private const string EXPRESSION_START = "__";
		private const string EXPRESSION_END = "__";
		protected const string SEQ_PARAM_START_COLUMN_NAME = "seqParamName";
		private const string STAT_UPGRADE_INFIX = " --> ";
		private const string INPUT_LINE_SEPARATOR = "|";
		private const string OUTPUT_LINE_SEPARATOR = "\n";
		/// <summary>
		/// The pattern uses the x flag, so its spaces are ignored (only the escaped space counts),
		/// and the g flag, so match returns every hit. A hit is __name__ or __a*b+c__ with optional
		/// operators between word terms, then an optional scale suffix: %, R, C with an optional
		/// digit, or P.
		/// </summary>
		private static readonly RegExp EXPRESSION_MATCH_PATTERN = new RegExp(" __\\w+ ( ( \\/ | \\+ | \\- | \\* )? \\w+ )*__ ( [\\ \\u00a0]? % \\d? | R \\d? | C \\d? | P )? ", "gx");
		/// <summary>
		/// Has a capturing group, so String.split keeps the operators: "a*2" splits to
		/// ["a","*","2"], and operands sit at even indices.
		/// </summary>
		private static readonly RegExp EXPRESSION_OPERATOR_PATTERN = new RegExp("(\\/|\\+|\\-|\\*)", string.Empty);
		private static readonly PSGetMember s_skillIdMember = new PSGetMember("skillId");
		private static readonly PSGetMember s_showUpgradeMember = new PSGetMember("showUpgrade");
		/// <summary>
		/// Three-argument invoker for a parameter callback, passed the parameter name, the ability
		/// name, and false for the current rank or true for the upgrade rank.
		/// </summary>
		private static readonly PSInvoke s_paramValueInvoke = new PSInvoke(3);
		
		protected RxTextLabel m_titleLabel;
		protected RxTextLabel m_rankLabel;
		protected RxTextLabel m_manaLabel;
		protected RxTextLabel m_itemBonusLabel;
		protected RxTextLabel m_cooldownLabel;
		protected RxTextLabel m_descriptionLabel;
		protected RxTextLabel m_nextRankLabel;
		protected RxTextLabel m_unlockEliteLabel;
		protected RxDataGrid m_statsGrid;
		protected RxBitmap m_tooltipBackground;
		protected RxButton m_actionButton;
		protected RxTextLabel m_infoField;
		protected RxBitmap m_infoSeparator;
		protected int m_skillId;
		/// <summary>
		/// Read by OnSkinPartAdded and LayoutChildren as well as the update methods, so SetSkillId
		/// stores it before it checks whether children exist.
		/// </summary>
		protected bool m_showUpgrade;
		protected System.Delegate m_actionButtonCallback;
		protected Array m_actionButtonCallbackParams;
		/// <summary>
		/// Reset on every title refresh; while false, the info field, action button and separator
		/// are forced hidden.
		/// </summary>
		protected bool m_hasSkillRuneApplied;
		/// <summary>
		/// When non-null, GenerateTextForAbilityName asks this delegate for ability parameter
		/// values instead of reading the ability CSVs.
		/// </summary>
		protected System.Delegate m_paramValueCallback;
		
		public RxSkillTooltip(string xflFileName = null, string symbolName = null, bool preloadBitmaps = false) : base(xflFileName, symbolName, preloadBitmaps)
		{
		}
		
		/// <summary>
		/// Called once per named skin part; each branch keeps a typed reference and sets any
		/// starting state. An element of the wrong type leaves its field null, and every later use
		/// checks for null.
		/// </summary>
		protected override void OnSkinPartAdded(string name, RxUI3DElement element)
		{
			base.OnSkinPartAdded(name, element);
			if (name == "titleLabel")
			{
				this.m_titleLabel = element as RxTextLabel;
				return;
			}
			else if (name == "rankLabel")
			{
				this.m_rankLabel = element as RxTextLabel;
				return;
			}
			else if (name == "manaLabel")
			{
				this.m_manaLabel = element as RxTextLabel;
				return;
			}
			else if (name == "itemBonusLabel")
			{
				this.m_itemBonusLabel = element as RxTextLabel;
				return;
			}
			else if (name == "cooldownLabel")
			{
				this.m_cooldownLabel = element as RxTextLabel;
				return;
			}
			else if (name == "descriptionLabel")
			{
				this.m_descriptionLabel = element as RxTextLabel;
				// The description gets font color tags from GenerateTextForAbilityName, so HTML
				// text must be on.
				this.m_descriptionLabel.useHTMLText = true;
				return;
			}
			else if (name == "unlockEliteLabel")
			{
				this.m_unlockEliteLabel = element as RxTextLabel;
				return;
			}
			else if (name == "statsGrid")
			{
				this.m_statsGrid = element as RxDataGrid;
				// Lets the grid grow with its rows, so that the statsGrid.bottom read in
				// LayoutChildren is current.
				this.m_statsGrid.GetLayout().SetSizeToContent(true);
				return;
			}
			else if (name == "nextRankLabel")
			{
				this.m_nextRankLabel = element as RxTextLabel;
				// Uses whatever SetSkillId stored before the children were created.
				this.m_nextRankLabel.visible = this.m_showUpgrade;
				return;
			}
			else if (name == "tooltipBackground")
			{
				this.m_tooltipBackground = element as RxBitmap;
				return;
			}
			else if (name == "actionButton")
			{
				this.m_actionButton = element as RxButton;
				this.m_actionButton.visible = false;
				// The button always calls OnActionButtonClicked; the real target is kept in
				// m_actionButtonCallback so it can change without rebinding.
				this.m_actionButton.SetCallback(new System.Action(this.OnActionButtonClicked), null);
				return;
			}
			else if (name == "infoField")
			{
				this.m_infoField = element as RxTextLabel;
				this.m_infoField.visible = false;
				return;
			}
			else if (name == "infoSeparator")
			{
				this.m_infoSeparator = element as RxBitmap;
				this.m_infoSeparator.visible = false;
				return;
			}
		}
		
		protected override void OnChildrenCreated(bool success)
		{
			base.OnChildrenCreated(success);
		}
		
		/// <summary>
		/// A non-null localeId shows the button with that label and stores the callback. A null
		/// localeId hides it. The offer and background arguments are only carried into the queued
		/// copy.
		/// </summary>
		public override void SetActionButtonLabel(string localeId, RxStore_OfferInfo offer, System.Delegate callback, Array callbackParams = null, string backgroundOverride = null, bool forceVisible = false)
		{
			// Captures the arguments so the same call can be replayed through
			// AddInternalInitCallback if the skin parts don't exist yet.
			Array argsCopy = PlayScript.Support.CreateArgumentsArray(new System.Action<string, RxStore_OfferInfo, System.Delegate, Array, string, bool>(this.SetActionButtonLabel), new object[] {localeId, offer, callback, callbackParams, backgroundOverride, forceVisible});
			if (this.m_childrenCreated)
			{
				if (localeId != null)
				{
					// The info field and action button take turns: showing the button clears the
					// info label. The inner SetInfoLabelId gets null, so it does not call back
					// here and the recursion ends.
					this.SetInfoLabelId(null, null, 0xFFFFFFU);
				}
				if (localeId == null)
				{
					this.HideActionButton();
					return;
				}
				else
				{
					if (this.m_actionButton != null)
					{
						this.m_actionButtonCallback = callback;
						this.m_actionButtonCallbackParams = callbackParams;
						this.m_actionButton.SetLocaleId(localeId, null);
						this.m_actionButton.visible = true;
					}
					if (this.m_infoSeparator != null)
					{
						// In this branch localeId is non-null, so the separator is shown above the
						// button.
						this.m_infoSeparator.visible = localeId != null;
					}
				}
				this.UpdateMouseEnabledState();
			}
			else
			{
				this.AddInternalInitCallback(new System.Action<string, RxStore_OfferInfo, System.Delegate, Array, string, bool>(this.SetActionButtonLabel), argsCopy);
			}
		}
		
		private void UpdateMouseEnabledState()
		{
			// Child hit-testing is on whenever an action button part exists, so it can receive
			// clicks.
			this.mouseChildren = this.m_actionButton != null;
		}
		
		public virtual RxButton GetActionButton()
		{
			return this.m_actionButton;
		}
		
		public virtual void HideActionButton()
		{
			if (this.m_actionButton != null)
			{
				// Callback and params are cleared with the label, so a later click on a hidden
				// button does nothing.
				this.m_actionButtonCallback = null;
				this.m_actionButtonCallbackParams = null;
				this.m_actionButton.SetLocaleId(null, null);
				this.m_actionButton.visible = false;
			}
		}
		
		protected virtual void OnActionButtonClicked()
		{
			if (this.m_actionButtonCallback != null)
			{
				// Invoked with a null receiver and the stored params array as its arguments.
				Function.apply(m_actionButtonCallback, null, m_actionButtonCallbackParams);
			}
		}
		
		/// <summary>
		/// Shows or hides the info text under the description, tinted by the RGB color; a non-null
		/// id hides the action button first.
		/// </summary>
		public override void SetInfoLabelId(string localeId, Array localeParams = null, uint color = 0xFFFFFFU)
		{
			Array argsCopy = PlayScript.Support.CreateArgumentsArray(new System.Action<string, Array, uint>(this.SetInfoLabelId), new object[] {localeId, localeParams, color});
			if (this.m_childrenCreated)
			{
				if (localeId != null)
				{
					// Clears the action button; the null id inside SetActionButtonLabel leads to
					// HideActionButton and does not call SetInfoLabelId again.
					this.SetActionButtonLabel(null, null, null, null, null, false);
				}
				if (this.m_infoField != null)
				{
					this.m_infoField.SetLocaleId(localeId, null, false);
					this.m_infoField.visible = localeId != null;
					this.m_infoField.SetColorFromRGB(color);
				}
				if (this.m_infoSeparator != null)
				{
					this.m_infoSeparator.visible = localeId != null;
				}
			}
			else
			{
				this.AddInternalInitCallback(new System.Action<string, Array, uint>(this.SetInfoLabelId), argsCopy);
			}
		}
		
		/// <summary>
		/// Entry point for showing a skill; considerRunes decides whether an equipped skill rune
		/// may replace the title and description.
		/// </summary>
		public virtual void SetSkillId(int skillId, bool showUpgrade, bool considerRunes = true)
		{
			Array argsCopy = PlayScript.Support.CreateArgumentsArray(new System.Action<int, bool, bool>(this.SetSkillId), new object[] {skillId, showUpgrade, considerRunes});
			this.m_skillId = skillId;
			this.m_showUpgrade = showUpgrade;
			if (this.m_childrenCreated)
			{
				// Children exist, so every label is rebuilt now; otherwise the call is replayed
				// with the same arguments once they are created.
				this.UpdateDisplay(considerRunes);
			}
			else
			{
				this.AddInternalInitCallback(new System.Action<int, bool, bool>(this.SetSkillId), argsCopy);
			}
		}
		
		protected virtual void UpdateDisplay(bool considerRunes)
		{
			// UpdateTitleAndDescription comes before UpdateUpgradeDisplay; it hides or keeps the
			// action and info parts that LayoutChildren later reads. InvalidateBounds makes the
			// new label sizes get measured again.
			this.UpdateSkillRank();
			this.UpdateItemBonus();
			this.UpdateManaCost();
			this.UpdateTitleAndDescription(considerRunes);
			this.UpdateCooldown();
			this.UpdateUpgradeDisplay();
			this.InvalidateBounds(false);
		}
		
		public override void SetData(object data)
		{
			// Accepts either a bare skill id, shown without upgrade info, or an object whose
			// skillId and showUpgrade members are read dynamically.
			if (PSConverter.IsInt(data))
			{
				this.SetSkillId(PSConverter.AsInt(data), false);
			}
			else
			{
				this.SetSkillId(s_skillIdMember.GetMemberToInt(data), s_showUpgradeMember.GetMemberToBoolean(data));
			}
		}
		
		/// <summary>
		/// Each update method does nothing when its label part is missing, when the skill id is 0,
		/// or when no local hero is found.
		/// </summary>
		protected virtual void UpdateSkillRank()
		{
			RxHeroLocal hero = RxHeroLocal.FindPlayer();
			if (this.m_rankLabel != null && this.m_skillId != 0 && hero != null)
			{
				RxAbilities abilities = RxHeroLocal.GetAbilities();
				int skillRank = abilities.GetSkillRank(this.m_skillId, true, true, true);
				int skillMaxRank = abilities.GetMaxSkillRank(this.m_skillId);
				int skillEliteRank = abilities.GetSkillLevelCap(this.m_skillId);
				// The cap shown is the elite level cap until the rank goes past it, then the
				// maximum rank: rank 3, elite cap 5, max 10 shows 3 of 5, while rank 6 shows 6 of
				// 10.
				int skillRankCap = skillRank <= skillEliteRank ? skillEliteRank : skillMaxRank;
				this.m_rankLabel.SetLocaleId("skill_tooltip_rank", Array_fn.Array((object)new int[] {skillRank, skillRankCap}), false);
			}
		}
		
		private void UpdateItemBonus()
		{
			RxHeroLocal hero = RxHeroLocal.FindPlayer();
			if (this.m_itemBonusLabel != null && this.m_skillId != 0 && hero != null)
			{
				RxAbilities abilities = RxHeroLocal.GetAbilities();
				// Two calls with different flags give a base rank and a separate item bonus rank.
				int skillRank = abilities.GetSkillRank(this.m_skillId, true, false, true);
				int itemBonusRank = abilities.GetSkillRank(this.m_skillId, false, true, true);
				int skillMaxRank = abilities.GetMaxSkillRank(this.m_skillId);
				// When base plus bonus goes past the maximum rank, the bonus is trimmed by the
				// remainder of that total divided by the maximum: base 4, bonus 3, max 5 gives 7 %
				// 5 = 2, so a bonus of 1 is shown.
				if (skillRank + itemBonusRank > skillMaxRank)
				{
					itemBonusRank -= (skillRank + itemBonusRank) % skillMaxRank;
				}
				if (itemBonusRank > 0)
				{
					this.m_itemBonusLabel.SetLocaleId("skill_tooltip_item_bonus", Array_fn.Array((object)new int[] {itemBonusRank}), false);
				}
				else
				{
					// A null id clears the label when no positive bonus remains.
					this.m_itemBonusLabel.SetLocaleId(null, null, false);
				}
			}
		}
		
		private void UpdateManaCost()
		{
			RxHeroLocal hero = RxHeroLocal.FindPlayer();
			if (this.m_manaLabel != null && this.m_skillId != 0 && hero != null)
			{
				RxAbilities abilities = RxHeroLocal.GetAbilities();
				int skillRank = abilities.GetSkillRank(this.m_skillId, true, true, true);
				// An unlearned skill (rank 0) shows rank 1 data, so the tooltip still has a cost
				// to show.
				if (skillRank == 0)
				{
					skillRank = 1;
				}
				string abilityNameForRank = this.SkillIdToAbilityNameForLevel(skillRank);
				double manaCost = 0;
				// In PVP, the PVP ability table wins when it has a row for this rank's ability; a
				// zero or missing value falls back to the regular abilities data.
				if (RxMaster.IsPVP() && RxGlobalAssets.s_pvpabilitiesCSV != null && RxGlobalAssets.s_pvpabilitiesCSV.RowExists(abilityNameForRank))
				{
					manaCost = RxGlobalAssets.s_pvpabilitiesCSV.GetMappedNumber("energyCost", abilityNameForRank, 0);
				}
				if (manaCost == 0)
				{
					manaCost = RxActor.GetNumberFromAbilitiesData("energyCost", abilityNameForRank, 0);
				}
				// No cost from either source: passive skills get a passive label, and others get
				// an empty id, which blanks the label.
				if (manaCost == 0)
				{
					if (RxAbilities.GetSkillType(this.m_skillId) == "passive")
					{
						this.m_manaLabel.SetLocaleId("dialog_skill_passive", null, false);
					}
					else
					{
						this.m_manaLabel.SetLocaleId(string.Empty, null, false);
					}
				}
				else
				{
					this.m_manaLabel.SetLocaleId("skill_tooltip_mana_cost", Array_fn.Array((object)new string[] {Number.toString(manaCost)}), false);
				}
			}
		}
		
		private void UpdateCooldown()
		{
			RxHeroLocal hero = RxHeroLocal.FindPlayer();
			if (this.m_cooldownLabel != null && this.m_skillId != 0 && hero != null)
			{
				RxAbilities abilities = RxHeroLocal.GetAbilities();
				int skillRank = abilities.GetSkillRank(this.m_skillId, true, true, true);
				if (skillRank == 0)
				{
					skillRank = 1;
				}
				string abilityNameForRank = this.SkillIdToAbilityNameForLevel(skillRank);
				double cooldown = 0;
				// Same PVP-first, regular-fallback lookup as the mana cost, reading the coolDown
				// column.
				if (RxMaster.IsPVP() && RxGlobalAssets.s_pvpabilitiesCSV != null && RxGlobalAssets.s_pvpabilitiesCSV.RowExists(abilityNameForRank))
				{
					cooldown = RxGlobalAssets.s_pvpabilitiesCSV.GetMappedNumber("coolDown", abilityNameForRank, 0);
				}
				if (cooldown == 0)
				{
					cooldown = RxActor.GetNumberFromAbilitiesData("coolDown", abilityNameForRank, 0);
				}
				if (cooldown == 0)
				{
					// A zero cooldown clears the label; LayoutChildren then checks for empty
					// cooldown text to move the mana label up into its place.
					this.m_cooldownLabel.SetLocaleId(null, null, false);
				}
				else
				{
					// The seconds are formatted by a localized time string, then put into the
					// cooldown string.
					this.m_cooldownLabel.SetLocaleId("dialog_skill_cooldown", Array_fn.Array((object)new string[] {RxLocalizationManager.GetStringByName("time_format_second_letter", Array_fn.Array((object)new double[] {cooldown}))}), false);
				}
			}
		}
		
		protected virtual void UpdateTitleAndDescription(bool considerRunes = true)
		{
			this.m_hasSkillRuneApplied = false;
			RxHeroLocal hero = RxHeroLocal.FindPlayer();
			if (this.m_skillId != 0 && hero != null)
			{
				RxAbilities abilities = RxHeroLocal.GetAbilities();
				int skillRank = abilities.GetSkillRank(this.m_skillId, true, true, true);
				int skillEliteRank = abilities.GetSkillLevelCap(this.m_skillId);
				string skillRuneDispName = null;
				RxItemRecord skillRune = null;
				if (considerRunes)
				{
					string skillName = RxAbilities.SkillIdToName(this.m_skillId);
					if (skillName != null)
					{
						// 65535 is passed as the default and compared right after, so it stands
						// for a skill with no inventory slot in the skills table.
						int skillEquippedSlot = RxGlobalAssets.s_skillsCSV.GetMappedInt("inventorySlot", skillName, 65535);
						if (skillEquippedSlot != 65535)
						{
							RxEquipmentInventory inventoryTab = hero.GetEquipmentInventory();
							if (inventoryTab != null)
							{
								// An item in the skill's equipment slot counts as an applied rune;
								// its display name comes from the skill rune table by the item's
								// base definition.
								skillRune = inventoryTab.GetItemAtIndex(skillEquippedSlot);
								if (skillRune != null)
								{
									this.m_hasSkillRuneApplied = true;
									skillRuneDispName = RxGlobalAssets.s_skillRunesCSV.GetMappedString("skillDispName", skillRune.GetBaseDefinition());
								}
							}
						}
					}
				}
				if (this.m_titleLabel != null)
				{
					// Title priority: the rune's display name, then the "_Elite" variant of the
					// skill name once the rank is above the elite cap, then the plain display
					// name.
					if (skillRuneDispName != null)
					{
						this.m_titleLabel.SetLocaleId(skillRuneDispName, null, false);
					}
					else if (skillRank > skillEliteRank)
					{
						this.m_titleLabel.SetLocaleId(RxGlobalAssets.s_skillsCSV.GetColString("dispName", this.m_skillId) + "_Elite", null, false);
					}
					else
					{
						this.m_titleLabel.SetLocaleId(RxGlobalAssets.s_skillsCSV.GetColString("dispName", this.m_skillId), null, false);
					}
				}
				if (this.m_descriptionLabel != null)
				{
					// As elsewhere, rank 0 is read as rank 1, so unlearned skills still get a
					// description.
					if (skillRank == 0)
					{
						skillRank = 1;
					}
					string abilityNameForRank = this.SkillIdToAbilityNameForLevel(skillRank);
					// Passing the rune lets its skillTooltip text and rune parameters replace the
					// ability's newdescription column.
					string formattedDescription = GenerateTextForAbilityName(abilityNameForRank, skillRune, "newdescription", true, null, this.m_paramValueCallback);
					this.m_descriptionLabel.htmlText = formattedDescription;
				}
			}
			// Without a rune, any action button or info text left from earlier is hidden, even
			// after SetActionButtonLabel or SetInfoLabelId showed it.
			if (!this.m_hasSkillRuneApplied)
			{
				if (this.m_infoField != null)
				{
					this.m_infoField.visible = false;
				}
				if (this.m_actionButton != null)
				{
					this.m_actionButton.visible = false;
				}
				if (this.m_infoSeparator != null)
				{
					this.m_infoSeparator.visible = false;
				}
			}
		}
		
		/// <summary>
		/// Maps the current skill id and a given rank to the ability row name used as the key into
		/// the ability CSVs; returns null with no local hero.
		/// </summary>
		protected virtual string SkillIdToAbilityNameForLevel(int skillRank)
		{
			RxHeroLocal hero = RxHeroLocal.FindPlayer();
			if (hero != null)
			{
				RxAbilities abilities = RxHeroLocal.GetAbilities();
				return abilities.SkillIdToAbilityNameForLevel(this.m_skillId, skillRank);
			}
			return null;
		}
		
		/// <summary>
		/// Fills the stats grid with current-rank values, and next-rank values when an upgrade
		/// exists, but only while m_showUpgrade is set; otherwise the grid is hidden.
		/// </summary>
		protected virtual void UpdateUpgradeDisplay()
		{
			RxHeroLocal hero = RxHeroLocal.FindPlayer();
			if (this.m_nextRankLabel != null)
			{
				this.m_nextRankLabel.visible = this.m_showUpgrade;
				this.m_nextRankLabel.SetLocaleId("dialog_skill_next_rank", null, false);
			}
			if (this.m_statsGrid != null && this.m_skillId != 0 && hero != null)
			{
				if (this.m_showUpgrade)
				{
					this.m_statsGrid.visible = true;
					RxAbilities abilities = RxHeroLocal.GetAbilities();
					int skillRank = abilities.GetSkillRank(this.m_skillId, true, true, true);
					int skillEliteRank = abilities.GetSkillLevelCap(this.m_skillId);
					int skillMaxRank = abilities.GetMaxSkillRank(this.m_skillId);
					string nextRankAbilityName = null;
					// No next rank is looked up for an unlearned skill or one at max rank, so
					// GenerateTextForAbilityName then adds no arrow and second value.
					if (this.m_showUpgrade && skillRank > 0 && skillMaxRank != skillRank)
					{
						nextRankAbilityName = this.SkillIdToAbilityNameForLevel(skillRank + 1);
					}
					// At max rank the heading changes from the next-rank text to the current-rank
					// text.
					if (this.m_nextRankLabel != null && skillMaxRank == skillRank)
					{
						this.m_nextRankLabel.SetLocaleId("skill_tooltip_current_rank", null, false);
					}
					if (skillRank == 0)
					{
						skillRank = 1;
					}
					string eliteSkillName;
					if (this.m_unlockEliteLabel != null)
					{
						eliteSkillName = RxGlobalAssets.s_skillsCSV.GetColString("dispName", this.m_skillId) + "_Elite";
						// The unlock-elite hint shows only while the rank is below the elite cap
						// and the skill has ranks above that cap.
						this.m_unlockEliteLabel.visible = skillRank < skillEliteRank && skillMaxRank > skillEliteRank;
						this.m_unlockEliteLabel.SetLocaleId("skill_tooltip_unlock_elite", Array_fn.Array((object)new object[] {skillEliteRank, eliteSkillName}), false);
					}
					string currentRankAbilityName = this.SkillIdToAbilityNameForLevel(skillRank);
					// Descriptions are localized and values are not; both are built from the same
					// ability rows, so their lines match up by index.
					string statDescriptions = GenerateTextForAbilityName(currentRankAbilityName, null, "upgradestatdescription", true, nextRankAbilityName, this.m_paramValueCallback);
					string statValues = GenerateTextForAbilityName(currentRankAbilityName, null, "upgradestatvalue", false, nextRankAbilityName, this.m_paramValueCallback);
					if (statDescriptions != null && statValues != null)
					{
						// GenerateTextForAbilityName turns "|" into newlines; splitting on runs of
						// newlines with the space around them gives one entry per stat line.
						Array descriptionArray = String.split(statDescriptions, new RegExp("\\s*\\n+\\s*", string.Empty), int.MaxValue);
						Array valueArray = String.split(statValues, new RegExp("\\s*\\n+\\s*", string.Empty), int.MaxValue);
						Vector<object> dataProvider = new Vector<object>(0u, false);
						for (int i = 0; i < descriptionArray.length; i++)
						{
							// Each grid row pairs a description line (text) with the value line at
							// the same index (statString).
							dataProvider.push(Object_fn.Object(new string[] {"text", "statString"}, new object[] {descriptionArray[i], valueArray[i]}));
						}
						if (this.m_statsGrid != null)
						{
							this.m_statsGrid.UpdateDataProviderWithSource(dataProvider);
						}
					}
				}
				else
				{
					this.m_statsGrid.visible = false;
				}
			}
		}
		
		/// <summary>
		/// Static, so other code can format ability text. The raw text comes from the rune's
		/// skillTooltip, else from csvField of the ability row, and may be localized. Each
		/// expression match is then swapped for a green formatted value, with " --&gt; " and the
		/// upgrade value when upgradeName is given.
		/// </summary>
		public static string GenerateTextForAbilityName(string abilityName, RxItemRecord skillRune, string csvField, bool localize, string upgradeName = null, System.Delegate paramValueCallback = null)
		{
			string value = null;
			string skillRuneBaseDefinition = null;
			if (skillRune != null)
			{
				skillRuneBaseDefinition = skillRune.GetBaseDefinition();
				value = RxGlobalAssets.s_skillRunesCSV.GetMappedString("skillTooltip", skillRune.GetBaseDefinition());
			}
			if (value == null)
			{
				value = RxActor.GetStringFromAbilitiesData(csvField, abilityName);
			}
			if (localize)
			{
				value = RxLocalizationManager.GetStringByName(value, null);
			}
			// A null or empty string is falsy here and is returned unchanged.
			if (PSConverter.ToBoolean(value))
			{
				Array expressionMatches = String.match(value, EXPRESSION_MATCH_PATTERN);
				if (expressionMatches != null)
				{
					foreach (object match in expressionMatches)
					{
						string expressionMatch = PSConverter.ToString(match);
						// expStart is just past the opening "__" and expEnd is the closing "__".
						// For "__dmg*2__%" the content is "dmg*2" and scaleFlag, the text after
						// the closing underscores, is "%".
						int expStart = String.indexOf(expressionMatch, EXPRESSION_START, 0) + String.get_length(EXPRESSION_START);
						int expEnd = String.indexOf(expressionMatch, EXPRESSION_END, expStart);
						string expressionContent = String.substring(expressionMatch, expStart, expEnd);
						Array expression0 = String.split(expressionContent, EXPRESSION_OPERATOR_PATTERN, int.MaxValue);
						// expression1 is a separate copy, so the operand slots can be filled with
						// upgrade values without touching the current values in expression0.
						Array expression1 = expression0.concat();
						string scaleFlag = String.substr(expressionMatch, expEnd + 2, int.MaxValue);
						double value0;
						double value1;
						// A single term is always looked up by name: in rune parameters first,
						// then in the current ability's parameters if the rune gives NaN.
						if (expression0.length == 1)
						{
							value0 = double.NaN;
							if (skillRuneBaseDefinition != null)
							{
								if (RxMaster.IsPVP() && RxGlobalAssets.s_pvpSkillRunesCSV.RowExists(skillRuneBaseDefinition))
								{
									value0 = RxGlobalAssets.s_pvpSkillRunesCSV.GetParamValue(PSConverter.ToString(expression0[0]), skillRuneBaseDefinition, SEQ_PARAM_START_COLUMN_NAME, true);
								}
								else
								{
									value0 = RxGlobalAssets.s_skillRunesCSV.GetParamValue(PSConverter.ToString(expression0[0]), skillRuneBaseDefinition, SEQ_PARAM_START_COLUMN_NAME, true);
								}
							}
							if (isNaN_fn.isNaN(value0))
							{
								if (RxMaster.IsPVP() && RxGlobalAssets.s_pvpabilitiesCSV.RowExists(abilityName))
								{
									value0 = PSConverter.ToNumber(paramValueCallback != null ? s_paramValueInvoke.InvokeFunc3<object, string, bool, object>(paramValueCallback, expression0[0], abilityName, false) : RxGlobalAssets.s_pvpabilitiesCSV.GetParamValue(PSConverter.ToString(expression0[0]), abilityName, SEQ_PARAM_START_COLUMN_NAME, true));
								}
								else
								{
									value0 = PSConverter.ToNumber(paramValueCallback != null ? s_paramValueInvoke.InvokeFunc3<object, string, bool, object>(paramValueCallback, expression0[0], abilityName, false) : RxGlobalAssets.s_abilitiesCSV.GetParamValue(PSConverter.ToString(expression0[0]), abilityName, SEQ_PARAM_START_COLUMN_NAME, true));
								}
							}
							// The upgrade value comes only from the upgradeName row or the
							// callback; rune parameters are not read for it.
							if (RxMaster.IsPVP() && RxGlobalAssets.s_pvpabilitiesCSV.RowExists(upgradeName))
							{
								value1 = PSConverter.ToNumber(paramValueCallback != null ? s_paramValueInvoke.InvokeFunc3<object, string, bool, object>(paramValueCallback, expression1[0], upgradeName, true) : RxGlobalAssets.s_pvpabilitiesCSV.GetParamValue(PSConverter.ToString(expression1[0]), upgradeName, SEQ_PARAM_START_COLUMN_NAME, true));
							}
							else
							{
								value1 = PSConverter.ToNumber(paramValueCallback != null ? s_paramValueInvoke.InvokeFunc3<object, string, bool, object>(paramValueCallback, expression1[0], upgradeName, true) : RxGlobalAssets.s_abilitiesCSV.GetParamValue(PSConverter.ToString(expression1[0]), upgradeName, SEQ_PARAM_START_COLUMN_NAME, true));
							}
						}
						else
						{
							for (int i = 0; i < expression0.length; i++)
							{
								// Odd indices hold operators from the capturing split and are left
								// as strings for EvaluateExpression.
								if (i % 2 == 1)
								{
									continue;
								}
								// A numeric literal such as "2" converts directly; a parameter
								// name gives NaN and goes to the rune and ability lookups below.
								value0 = PSConverter.ToNumber(expression0[i]);
								if (isNaN_fn.isNaN(value0))
								{
									if (skillRuneBaseDefinition != null)
									{
										if (RxMaster.IsPVP() && RxGlobalAssets.s_pvpSkillRunesCSV.RowExists(skillRuneBaseDefinition))
										{
											value0 = RxGlobalAssets.s_pvpSkillRunesCSV.GetParamValue(PSConverter.ToString(expression0[i]), skillRuneBaseDefinition, SEQ_PARAM_START_COLUMN_NAME, true);
										}
										else
										{
											value0 = RxGlobalAssets.s_skillRunesCSV.GetParamValue(PSConverter.ToString(expression0[i]), skillRuneBaseDefinition, SEQ_PARAM_START_COLUMN_NAME, true);
										}
									}
									if (isNaN_fn.isNaN(value0))
									{
										if (RxMaster.IsPVP() && RxGlobalAssets.s_pvpabilitiesCSV.RowExists(abilityName))
										{
											value0 = PSConverter.ToNumber(paramValueCallback != null ? s_paramValueInvoke.InvokeFunc3<object, string, bool, object>(paramValueCallback, expression0[i], abilityName, false) : RxGlobalAssets.s_pvpabilitiesCSV.GetParamValue(PSConverter.ToString(expression0[i]), abilityName, SEQ_PARAM_START_COLUMN_NAME, true));
										}
										else
										{
											value0 = PSConverter.ToNumber(paramValueCallback != null ? s_paramValueInvoke.InvokeFunc3<object, string, bool, object>(paramValueCallback, expression0[i], abilityName, false) : RxGlobalAssets.s_abilitiesCSV.GetParamValue(PSConverter.ToString(expression0[i]), abilityName, SEQ_PARAM_START_COLUMN_NAME, true));
										}
									}
								}
								// The resolved number is written back into the term array, so
								// EvaluateExpression sees numbers in the operand slots.
								expression0[i] = value0;
								value1 = PSConverter.ToNumber(expression1[i]);
								if (isNaN_fn.isNaN(value1))
								{
									if (RxMaster.IsPVP() && RxGlobalAssets.s_pvpabilitiesCSV.RowExists(upgradeName))
									{
										value1 = PSConverter.ToNumber(paramValueCallback != null ? s_paramValueInvoke.InvokeFunc3<object, string, bool, object>(paramValueCallback, expression1[i], upgradeName, true) : RxGlobalAssets.s_pvpabilitiesCSV.GetParamValue(PSConverter.ToString(expression1[i]), upgradeName, SEQ_PARAM_START_COLUMN_NAME, true));
									}
									else
									{
										value1 = PSConverter.ToNumber(paramValueCallback != null ? s_paramValueInvoke.InvokeFunc3<object, string, bool, object>(paramValueCallback, expression1[i], upgradeName, true) : RxGlobalAssets.s_abilitiesCSV.GetParamValue(PSConverter.ToString(expression1[i]), upgradeName, SEQ_PARAM_START_COLUMN_NAME, true));
									}
								}
								expression1[i] = value1;
							}
							value0 = EvaluateExpression(expression0);
							value1 = EvaluateExpression(expression1);
						}
						if (!isNaN_fn.isNaN(value0))
						{
							// Shown values are absolute, so negative table values appear positive.
							value0 = Math.abs(value0);
							string tValue = RxItemStatsUtils.FormatStatValue(scaleFlag, value0);
							if (upgradeName != null)
							{
								value1 = Math.abs(value1);
								string upValue = RxItemStatsUtils.FormatStatValue(scaleFlag, value1);
								tValue = string.Concat(tValue, STAT_UPGRADE_INFIX, upValue);
							}
							// The text is replaced with a leading space and a green font tag, so
							// the label must render HTML.
							value = String.replace(value, expressionMatch, string.Concat(" <font color='#00FF00'>", tValue, "</font>"));
						}
						else
						{
							// When no value can be resolved, the expression becomes a single space
							// and is not shown.
							value = String.replace(value, expressionMatch, SPACE_STRING);
						}
					}
				}
				if (value != null)
				{
					// "|" in the source text marks line breaks; it becomes "\n" for the label and
					// for the splitting in UpdateUpgradeDisplay.
					expressionMatches = String.split(value, INPUT_LINE_SEPARATOR, int.MaxValue);
					value = expressionMatches.join(OUTPUT_LINE_SEPARATOR);
				}
			}
			return value;
		}
		
		/// <summary>
		/// Works strictly left to right with no operator precedence: [10,"+",5,"*",2] gives
		/// (10+5)*2 = 30, not 20. An unrecognized operator leaves the running value unchanged.
		/// </summary>
		private static double EvaluateExpression(Array exp)
		{
			double value = PSConverter.ToNumber(exp[0]);
			int i;
			// Moves in steps of two from the first operator; the bound stops before an operator
			// that has no operand after it.
			for (i = 1; i < exp.length - 1.0; i += 2)
			{
				string op = PSConverter.ImplicitToString(exp[i]);
				double increment = PSConverter.ToNumber(exp[i + 1]);
				switch (op)
				{
					case "+":
					{
						value += increment;
						break;
					}
					case "-":
					{
						value -= increment;
						break;
					}
					case "*":
					{
						value *= increment;
						break;
					}
					case "/":
					{
						value /= increment;
						break;
					}
				}
			}
			return value;
		}
		
		protected override void PositionDialog()
		{
			// With an anchor set, the base class's positioning is skipped.
			if (this.m_anchor == null)
			{
				base.PositionDialog();
			}
		}
		
		protected override void LayoutChildren()
		{
			// Layout runs only when every core part exists; otherwise the measured size is left as
			// it was.
			if (this.m_titleLabel != null && this.m_descriptionLabel != null && this.m_nextRankLabel != null && this.m_statsGrid != null && this.m_tooltipBackground != null && this.m_manaLabel != null && this.m_cooldownLabel != null)
			{
				// With an empty cooldown line, mana moves up into its place; otherwise it sits
				// below it. Description, next-rank heading and grid are then stacked in order.
				if (this.m_cooldownLabel.text == string.Empty)
				{
					this.m_manaLabel.y = this.m_cooldownLabel.y;
				}
				else
				{
					this.m_manaLabel.y = this.m_cooldownLabel.bottom;
				}
				this.m_descriptionLabel.y = this.m_manaLabel.bottom;
				this.m_nextRankLabel.y = this.m_descriptionLabel.bottom;
				this.m_statsGrid.y = this.m_nextRankLabel.bottom;
				if (this.m_showUpgrade)
				{
					// The background reaches from the title's top to the grid bottom when upgrade
					// info shows, or else to the description bottom.
					this.m_tooltipBackground.height = this.m_statsGrid.bottom - this.m_titleLabel.y;
				}
				else
				{
					this.m_tooltipBackground.height = this.m_descriptionLabel.bottom - this.m_titleLabel.y;
				}
				// The separator, info field and action button are stacked downward from the
				// description's bottom, each CHILD_PADDING below the one before.
				int childYOffset = PSConverter.ToInt(this.m_descriptionLabel.bottom);
				if (this.m_infoSeparator != null && this.m_infoSeparator.visible)
				{
					this.m_tooltipBackground.height += this.m_infoSeparator.height + CHILD_PADDING;
					this.m_infoSeparator.y = childYOffset + CHILD_PADDING;
					childYOffset = PSConverter.ToInt(this.m_infoSeparator.bottom);
				}
				// Only one of info field and action button is laid out, with the info field first.
				if (this.m_infoField != null && this.m_infoField.visible)
				{
					this.m_tooltipBackground.height += this.m_infoField.height;
					this.m_infoField.y = childYOffset + CHILD_PADDING;
					childYOffset = PSConverter.ToInt(this.m_infoField.bottom);
				}
				else
				{
					if (this.m_actionButton != null && this.m_actionButton.visible)
					{
						double actionButtonHeight = 0;
						RxBitmap bg = this.m_actionButton.GetBackgroundDisplay();
						// The button's background bitmap, when present, gives its height instead
						// of the button's full bounds.
						actionButtonHeight = bg != null ? bg.height : this.m_actionButton.height;
						this.m_tooltipBackground.height += actionButtonHeight;
						this.m_actionButton.y = childYOffset + CHILD_PADDING;
						childYOffset = PSConverter.ToInt(this.m_actionButton.bottom);
					}
				}
				// A fixed 25-pixel margin is added; the background's final size becomes the
				// tooltip's measured size.
				this.m_tooltipBackground.height += 25;
				this.m_measuredWidth = this.m_tooltipBackground.width;
				this.m_measuredHeight = this.m_tooltipBackground.height;
			}
		}
	}
}
