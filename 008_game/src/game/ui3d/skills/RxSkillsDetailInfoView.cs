/*
 * Shows the detail panel for one skill of the local hero: its title, rank bar, mana cost,
 * cooldown, description, the next-rank stats grid and a button that spends a skill point.
 * OnSkinPartAdded keeps the named child controls, and OnChildrenCreated runs the first UpdateView.
 * While the panel is on stage, the hero's ability and inventory events re-run UpdateView, and so
 * does SetSkillId when the id changes. UpdateView fills the point labels and then calls the rank,
 * mana, title/description, cooldown, upgrade and button updates in that order. The static
 * GenerateTextForAbilityName turns a description template into display text by replacing __param__
 * tokens with values from the rune and ability CSVs.
 */
#pragma warning disable 414, 3021, 219

using System;
using game.ui3d.core;
using game.ui3d.controls;

namespace game.ui3d.skills {
	using RegExpResult = _root.RegExpResult;
	
	public class RxSkillsDetailInfoView : RxXFLElement {
		
		#region Constructors
		
		public RxSkillsDetailInfoView()
			: base( null, null, false, 0u ) {
			// Starts true so the next-rank label and the stats grid are shown.
			this.m_showUpgrade = true;
		}
		#endregion


		private const string SPACE_STRING = " ";

		private const string NOBREAK_SPACE_STRING = "\u00A0";

		private const string PERCENT_STRING = "%";

		private const string EXPRESSION_START = "__";

		private const string EXPRESSION_END = "__";

		/// <summary>
		/// Column name passed to every GetParamValue lookup in GenerateTextForAbilityName.
		/// </summary>
		protected const string SEQ_PARAM_START_COLUMN_NAME = "seqParamName";

		/// <summary>
		/// Joins a current value and its next-rank value, as in "10 --&gt; 15".
		/// </summary>
		private const string STAT_UPGRADE_INFIX = " --> ";

		/// <summary>
		/// Matches one placeholder token: a "__" pair around a word or a chain of words joined by /
		/// + - *, then an optional suffix. The suffix can be "%" (after an optional plain or
		/// no-break space) with an optional digit, "R", "C" with an optional digit, or "P". The "g"
		/// flag finds all matches, and "x" makes the regex ignore the spaces written inside it.
		/// </summary>
		private static readonly _root.RegExp EXPRESSION_MATCH_PATTERN = new _root.RegExp( @" __\w+ ( ( \/ | \+ | \- | \* )? \w+ )*__ ( [\ \u00a0]? % \d? | R \d? | C \d? | P )? ", "gx" );

		/// <summary>
		/// The capture group keeps the operators when this pattern is used to split, so "a*2"
		/// becomes ["a","*","2"], with operands at even indices.
		/// </summary>
		private static readonly _root.RegExp EXPRESSION_OPERATOR_PATTERN = new _root.RegExp( @"(\/|\+|\-|\*)", "" );

		/// <summary>
		/// Templates mark line breaks with "|". GenerateTextForAbilityName turns them into "\n",
		/// which UpdateUpgradeDisplay later splits on.
		/// </summary>
		private const string INPUT_LINE_SEPARATOR = "|";

		private const string OUTPUT_LINE_SEPARATOR = "\n";

		/// <summary>
		/// Created on first use and shared by every instance.
		/// </summary>
		private static PlayScript.DynamicRuntime.PSInvoke s_assignCallbackInvoker;

		private static PlayScript.DynamicRuntime.PSInvoke s_paramValueCallbackInvoker;

		/// <summary>
		/// Zero means no skill is selected. Every update method then skips its skill-specific work.
		/// </summary>
		protected int m_skillId;

		protected bool m_showUpgrade;

		/// <summary>
		/// Reset and set again on each UpdateTitleAndDescription call. It is true only when a rune
		/// item sits in the skill's inventory slot.
		/// </summary>
		protected bool m_hasSkillRuneApplied;

		/// <summary>
		/// Called with no arguments by AssignSkillPointButtonClicked. When it is null, a click does
		/// nothing.
		/// </summary>
		protected System.Delegate m_assignSkillPointsCallback;

		protected RxTextLabel m_titleLabel = null;

		protected RxTextLabel m_manaLabel = null;

		protected RxTextLabel m_itemBonusLabel = null;

		protected RxTextLabel m_cooldownLabel = null;

		protected RxTextLabel m_descriptionLabel = null;

		protected RxTextLabel m_unlockEliteLabel = null;

		protected RxTextLabel m_nextRankLabel = null;

		protected RxDataGrid m_statsGrid = null;

		protected RxTextLabel m_unspentSkillPointsLabel = null;

		protected RxTextLabel m_unspentSkillPointsAndValueLabel = null;

		protected RxTextLabel m_availablePointsLabel = null;

		protected RxButton m_assignSkillPointButton = null;

		protected RxProgressBar m_skillProgressBar = null;

		/// <summary>
		/// Keeps each child control by its skin-part name and sets its starting state. Names that
		/// match none of these go to the base class.
		/// </summary>
		protected override void OnSkinPartAdded( string name, RxUI3DElement element ) {
			if ( name == "titleLabel" ) {
				this.m_titleLabel = element as RxTextLabel;
				// Stays hidden until UpdateView finds a non-zero skill id.
				this.m_titleLabel.visible = false;
			}
			else if ( name == "unspentSkillPointsLabelAndValue" ) {
				this.m_unspentSkillPointsAndValueLabel = element as RxTextLabel;
				this.m_unspentSkillPointsAndValueLabel.visible = false;
			}
			else if ( name == "unspentSkillPointsLabel" ) {
				this.m_unspentSkillPointsLabel = element as RxTextLabel;
				// Its text is fixed here and never changed by the update methods.
				this.m_unspentSkillPointsLabel.SetLocaleId( "dialog_skills_unspent_skill_points", null, false );
			}
			else if ( name == "availablePointsLabel" ) {
				this.m_availablePointsLabel = element as RxTextLabel;
				this.m_availablePointsLabel.visible = false;
			}
			else if ( name == "assignSkillPointButton" ) {
				this.m_assignSkillPointButton = element as RxButton;
				(this.m_assignSkillPointButton).SetLocaleId( "dialog_skills_assign_skill_point", null );
				(this.m_assignSkillPointButton).SetCallback( new System.Action( this.AssignSkillPointButtonClicked ), null );
				(this.m_assignSkillPointButton).SetApplyDisabledFilters( true );
			}
			else if ( name == "manaLabel" ) {
				this.m_manaLabel = element as RxTextLabel;
			}
			else if ( name == "itemBonusLabel" ) {
				this.m_itemBonusLabel = element as RxTextLabel;
				this.m_itemBonusLabel.visible = false;
			}
			else if ( name == "cooldownLabel" ) {
				this.m_cooldownLabel = element as RxTextLabel;
			}
			else if ( name == "descriptionLabel" ) {
				this.m_descriptionLabel = element as RxTextLabel;
				// UpdateTitleAndDescription writes HTML with font tags into this label, so HTML
				// rendering must be on.
				this.m_descriptionLabel.useHTMLText = true;
			}
			else if ( name == "unlockEliteLabel" ) {
				this.m_unlockEliteLabel = element as RxTextLabel;
				this.m_unlockEliteLabel.visible = false;
			}
			else if ( name == "statsGrid" ) {
				this.m_statsGrid = element as RxDataGrid;
				(this.m_statsGrid).GetLayout().SetSizeToContent( true );
			}
			else if ( name == "nextRankLabel" ) {
				this.m_nextRankLabel = element as RxTextLabel;
				// Takes the visibility flag at creation. UpdateUpgradeDisplay sets it again on
				// each refresh.
				this.m_nextRankLabel.visible = this.m_showUpgrade;
			}
			else if ( name == "skillPointProgressBar" ) {
				this.m_skillProgressBar = element as RxProgressBar;
				(this.m_skillProgressBar).SetValueLabelFormat( "dialog_skills_skill_points_progress_label" );
				this.m_skillProgressBar.visible = false;
			}
			else {
				// Any other skin part is left to the base class.
				base.OnSkinPartAdded( name, element );
			}
		}
		
		
		protected override void OnChildrenCreated( bool success ) {
			base.OnChildrenCreated( success );
			// Updates run only after the skin parts exist, since the update methods check the
			// stored controls for null.
			if ( success ) {
				this.UpdateView();
			}
		}
		
		protected override void OnAddedToStage() {
			base.OnAddedToStage();
			// Any change to the hero's abilities or inventory refreshes the whole view. The
			// inventory matters because the rune in the skill's slot changes the title and
			// description.
			game.core.RxGameEventDispatcher.instance.addEventListener( "localHeroAbilitiesUpdated", (System.Action<game.events.RxGameEvent>) this.OnAbilitiesUpdated, false, 0, true );
			game.core.RxGameEventDispatcher.instance.addEventListener( "localHeroInventoryUpdated", (System.Action<game.events.RxGameEvent>) this.OnEquipmentUpdated, false, 0, true );
		}
		
		protected override void OnRemovedFromStage() {
			base.OnRemovedFromStage();
			// Removes the same listeners that OnAddedToStage added, so a view off stage stops
			// refreshing.
			game.core.RxGameEventDispatcher.instance.removeEventListener( "localHeroInventoryUpdated", (System.Action<game.events.RxGameEvent>) this.OnEquipmentUpdated, false );
			game.core.RxGameEventDispatcher.instance.removeEventListener( "localHeroAbilitiesUpdated", (System.Action<game.events.RxGameEvent>) this.OnAbilitiesUpdated, false );
		}
		
		/// <summary>
		/// Refreshes only when the id changes, so setting the same id again causes no update. The
		/// showUpgrade argument is not read.
		/// </summary>
		public virtual void SetSkillId( int skillId, bool showUpgrade = true ) {
			if ( this.m_skillId != skillId ) {
				this.m_skillId = skillId;
				this.UpdateView();
			}
		}
		
		public virtual void SetAssignSkillPointsCallback( System.Delegate assignSkillPointsCallback ) {
			this.m_assignSkillPointsCallback = assignSkillPointsCallback;
		}
		
		/// <summary>
		/// The invoker is created on the first click and kept in a static field. Invocation goes
		/// through the PlayScript dynamic runtime because the callback is stored as an untyped
		/// Delegate.
		/// </summary>
		public virtual void AssignSkillPointButtonClicked() {
			if ( this.m_assignSkillPointsCallback != null ) {
				if ( s_assignCallbackInvoker == null ) {
					s_assignCallbackInvoker = new PlayScript.DynamicRuntime.PSInvoke( 0 );
				}
				s_assignCallbackInvoker.InvokeAction0( (object) this.m_assignSkillPointsCallback );
			}
		}
		
		public virtual void OnAbilitiesUpdated( game.events.RxGameEvent @event ) {
			this.UpdateView();
		}
		
		public virtual void OnEquipmentUpdated( game.events.RxGameEvent @event ) {
			this.UpdateView();
		}
		
		/// <summary>
		/// Called whenever skill or hero data may have changed. It can be called again at any time,
		/// because each step sets its labels in full.
		/// </summary>
		private void UpdateView() {
			// Calls that arrive before the skin parts exist do nothing. OnChildrenCreated makes
			// the first real call.
			if ( !this.m_childrenCreated ) {
				return ;
			}
			int availablePoints;
			if ( game.actor.RxHeroLocal.GetAbilities() != null ) {
				availablePoints = game.actor.RxHeroLocal.GetAbilities().GetAvailablePoints();
				if ( this.m_unspentSkillPointsAndValueLabel != null ) {
					// Both point labels get the same count, formatted with no decimal places.
					this.m_unspentSkillPointsAndValueLabel.SetLocaleId( "dialog_skills_unspent_skill_points_and_value", _root.Array_fn.Array( game.localization.RxLocalizationManager.FormatNumber( availablePoints, 0, false ) ), false );
					this.m_unspentSkillPointsAndValueLabel.visible = true;
				}
				if ( this.m_availablePointsLabel != null ) {
					this.m_availablePointsLabel.SetLocaleId( "dialog_skills_unspent_skill_points_value", _root.Array_fn.Array( game.localization.RxLocalizationManager.FormatNumber( availablePoints, 0, false ) ), false );
					this.m_availablePointsLabel.visible = true;
				}
			}
			bool isActiveSkill = ( long ) this.m_skillId != 0L;
			if ( isActiveSkill ) {
				string skillType = (string) game.asset.RxGlobalAssets.s_skillsCSV.GetColString( "type", this.m_skillId );
				if ( this.m_titleLabel != null ) {
					string displayName = (string) game.asset.RxGlobalAssets.s_skillsCSV.GetColString( "dispName", this.m_skillId );
					// This title is only a first value. UpdateTitleAndDescription, called below,
					// sets it again with the rune or elite name where one applies.
					this.m_titleLabel.SetLocaleId( displayName, null, false );
					this.m_titleLabel.visible = true;
				}
			}
			// The order matters: UpdateTitleAndDescription must run after the title set above, so
			// its rune or elite title is the one left on screen.
			this.UpdateSkillRank();
			this.UpdateManaCost();
			this.UpdateTitleAndDescription();
			this.UpdateCooldown();
			this.UpdateUpgradeDisplay();
			this.UpdateAssignPointButtonEnabled();
		}
		
		/// <summary>
		/// Fills the rank bar. The bar's maximum is the level cap while the rank is within it, and
		/// the full max rank once it is past it. For example, with cap 5 and max 8, rank 3 shows 3
		/// of 5, and rank 6 shows 6 of 8.
		/// </summary>
		protected virtual void UpdateSkillRank() {
			game.actor.RxHeroLocal localHero = game.actor.RxHeroLocal.FindPlayer();
			if ( ( this.m_skillProgressBar != null ) && ( ( long ) this.m_skillId != 0L ) && ( localHero != null ) ) {
				game.actor.RxAbilities abilities = game.actor.RxHeroLocal.GetAbilities();
				int rank = abilities.GetSkillRank( this.m_skillId, true, true, true );
				int maxRank = abilities.GetMaxSkillRank( this.m_skillId );
				int levelCap = abilities.GetSkillLevelCap( this.m_skillId );
				int maxBarSize = ( rank <= levelCap ) ? levelCap : maxRank;
				(this.m_skillProgressBar).maxValue = maxBarSize;
				(this.m_skillProgressBar).value = rank;
				this.m_skillProgressBar.visible = true;
			}
		}
		
		/// <summary>
		/// Shows the energy cost of the current rank's ability row. Passive skills with no cost get
		/// the passive label, and other skills with no cost get an empty locale id.
		/// </summary>
		protected virtual void UpdateManaCost() {
			game.actor.RxHeroLocal localHero = game.actor.RxHeroLocal.FindPlayer();
			if ( ( this.m_manaLabel != null ) && ( ( long )this.m_skillId != 0L ) && ( localHero != null ) ) {
				game.actor.RxAbilities abilities = game.actor.RxHeroLocal.GetAbilities();
				int rank = abilities.GetSkillRank( this.m_skillId, true, true, true );
				// An unlearned skill (rank 0) uses the rank-1 ability row, so its data can still
				// be shown.
				if ( rank == 0 ) {
					rank = 1;
				}
				string abilityName = (string) this.SkillIdToAbilityNameForLevel( (int) rank );
				object energyCost = (object) game.actor.RxActor.GetStringFromAbilitiesData( "energyCost", abilityName );
				if ( energyCost == null ) {
					string skillType = (string) game.actor.RxAbilities.GetSkillType( this.m_skillId );
					if ( skillType == "passive" ) {
						(this.m_manaLabel).SetLocaleId( "dialog_skill_passive", null, false );
					}
					else {
						(this.m_manaLabel).SetLocaleId( "", null, false );
					}
				}
				else {
					(this.m_manaLabel).SetLocaleId( "skill_tooltip_mana_cost", _root.Array_fn.Array( energyCost ), false );
				}
			}
		}
		
		/// <summary>
		/// Shows the cooldown in seconds. It shows nothing when the ability has no energy cost or
		/// its cooldown is 0.
		/// </summary>
		private void UpdateCooldown() {
			game.actor.RxHeroLocal localHero = game.actor.RxHeroLocal.FindPlayer();
			if ( ( this.m_cooldownLabel != null ) && ( ( long )this.m_skillId != 0L ) && ( localHero != null ) ) {
				game.actor.RxAbilities abilities = game.actor.RxHeroLocal.GetAbilities();
				int rank = abilities.GetSkillRank( this.m_skillId, true, true, true );
				if ( rank == 0 ) {
					rank = 1;
				}
				string abilityName = (string) this.SkillIdToAbilityNameForLevel( (int) rank );
				double cooldown = (double) game.actor.RxActor.GetNumberFromAbilitiesData( "coolDown", abilityName, 0 );
				object energyCost = (object) game.actor.RxActor.GetStringFromAbilitiesData( "energyCost", abilityName );
				if ( ( energyCost == null ) || cooldown == 0 ) {
					(this.m_cooldownLabel).SetLocaleId( null, null, false );
				}
				else {
					(this.m_cooldownLabel).SetLocaleId( "dialog_skill_cooldown", _root.Array_fn.Array( game.localization.RxLocalizationManager.GetStringByName( "time_format_second_letter", _root.Array_fn.Array( cooldown ) ) ), false );
				}
			}
		}

		/// <summary>
		/// Picks the title and the description text. A rune item in the skill's inventory slot
		/// takes priority for both. Passing false for considerRunes leaves the rune out and keeps
		/// m_hasSkillRuneApplied false.
		/// </summary>
		protected virtual void UpdateTitleAndDescription( bool considerRunes = true ) {
			this.m_hasSkillRuneApplied = false;
			game.actor.RxHeroLocal localHero = game.actor.RxHeroLocal.FindPlayer();
			if ( ( ( long )this.m_skillId != 0L ) && ( localHero != null ) ) {
				game.actor.RxAbilities abilities = game.actor.RxHeroLocal.GetAbilities();
				int rank = abilities.GetSkillRank( this.m_skillId, true, true, true );
				int rankCap = abilities.GetSkillLevelCap( this.m_skillId );
				string runeName = null;
				game.network.RxItemRecord runeItemRecord = null;
				if ( considerRunes ) {
					string skillName = (string) game.actor.RxAbilities.SkillIdToName( this.m_skillId );
					if ( skillName != null ) {
						// 65535 is the default returned when the skill has no inventorySlot value,
						// and it means there is no rune slot to check.
						int lInventorySlot = (int) game.asset.RxGlobalAssets.s_skillsCSV.GetMappedInt( "inventorySlot", skillName, 65535 );
						if ( lInventorySlot != 65535 ) {
							game.inventory.RxEquipmentInventory inventory = localHero.GetEquipmentInventory();
							if ( inventory != null ) {
								runeItemRecord = (game.network.RxItemRecord) inventory.GetItemAtIndex( lInventorySlot );
								if ( runeItemRecord != null ) {
									this.m_hasSkillRuneApplied = true;
									runeName = (string) game.asset.RxGlobalAssets.s_skillRunesCSV.GetMappedString( "skillDispName", runeItemRecord.GetBaseDefinition() );
								}
							}
						}
					}
				}
				if ( this.m_titleLabel != null ) {
					// Title priority is rune display name, then the elite key (the display name
					// plus "_Elite") when the rank is past the level cap, then the plain display
					// name.
					if ( runeName != null ) {
						(this.m_titleLabel).SetLocaleId( runeName, null, false );
					}
					else if ( rank > rankCap ) {
						(this.m_titleLabel).SetLocaleId( game.asset.RxGlobalAssets.s_skillsCSV.GetColString( "dispName", this.m_skillId ) + "_Elite", null, false );
					}
					else {
						(this.m_titleLabel).SetLocaleId( game.asset.RxGlobalAssets.s_skillsCSV.GetColString( "dispName", this.m_skillId ), null, false );
					}
				}
				if ( this.m_descriptionLabel != null ) {
					if ( rank == 0 ) {
						rank = 1;
					}
					string abilityName = (string) this.SkillIdToAbilityNameForLevel( (int) rank );
					// The rune record is passed on, so the rune's tooltip template and parameters
					// replace the ability's own "newdescription" text.
					string description = RxSkillsDetailInfoView.GenerateTextForAbilityName( abilityName, (game.network.RxItemRecord) runeItemRecord, "newdescription", true, null, null );
					(this.m_descriptionLabel).htmlText = description;
				}
			}
		}
		
		/// <summary>
		/// Fills the next-rank label and the stats grid. Each grid row pairs a stat description
		/// with its value, and the value shows "current --&gt; next" when a higher rank exists.
		/// </summary>
		protected virtual void UpdateUpgradeDisplay() {
			game.actor.RxHeroLocal localHero = game.actor.RxHeroLocal.FindPlayer();
			if ( this.m_nextRankLabel != null ) {
				this.m_nextRankLabel.visible = this.m_showUpgrade;
				(this.m_nextRankLabel).SetLocaleId( "dialog_skill_next_rank", null, false );
			}
			if ( ( this.m_statsGrid != null ) && ( ( long )this.m_skillId != 0L ) && ( localHero != null ) ) {
				if ( this.m_showUpgrade ) {
					this.m_statsGrid.visible = true;
					game.actor.RxAbilities abilities = game.actor.RxHeroLocal.GetAbilities();
					int rank = abilities.GetSkillRank( this.m_skillId, true, true, true );
					int rankCap = abilities.GetSkillLevelCap( this.m_skillId );
					int maxRank = abilities.GetMaxSkillRank( this.m_skillId );
					// An upgrade is shown only for a learned skill below its max rank. In that
					// case upgradeName is the ability row for rank + 1, and otherwise it is null,
					// so no arrow value is added.
					object upgradeName = (object) (( this.m_showUpgrade && ( rank > 0 ) && ( maxRank != rank ) ) ? this.SkillIdToAbilityNameForLevel( rank + 1 ) : null);
					// At max rank the heading changes to the current-rank text, because no next
					// rank exists.
					if ( ( this.m_nextRankLabel != null ) && ( maxRank == rank ) ) {
						(this.m_nextRankLabel).SetLocaleId( "skill_tooltip_current_rank", null, false );
					}
					if ( rank == 0 ) {
						rank = 1;
					}
					string abilityName = (string) this.SkillIdToAbilityNameForLevel( (int) rank );
					// The description template is localized and the value template is not. Both go
					// through GenerateTextForAbilityName, whose "|" to newline step gives the line
					// breaks used to split them.
					object description = (object) RxSkillsDetailInfoView.GenerateTextForAbilityName( abilityName, null, "upgradestatdescription", true, (string) upgradeName, null );
					object value = (object) RxSkillsDetailInfoView.GenerateTextForAbilityName( abilityName, null, "upgradestatvalue", false, (string) upgradeName, null );
					if ( ( description != null ) && ( value != null ) ) {
						// Splits on each run of newlines and the whitespace around it. Lines are
						// paired by index, so description line i goes with value line i. For
						// example, "Damage\nRange" with "10 --> 12\n5" gives two rows.
						_root.Array descriptions = _root.String.split( (string) description, new _root.RegExp( @"\s*\n+\s*", "" ), int.MaxValue );
						_root.Array values = _root.String.split( (string) value, new _root.RegExp( @"\s*\n+\s*", "" ), int.MaxValue );
						_root.Vector<object> dataSource = new _root.Vector<object>( 0u, false );
						for ( int i = 0; i < descriptions.length; i++ ) {
							dataSource.push( _root.Object_fn.Object( new [] {"text","statString"}, new object[] {descriptions[ i ],values[ i ]} ) );
						}
						(this.m_statsGrid).UpdateDataProviderWithSource( (object) dataSource );
					}
				}
				else {
					this.m_statsGrid.visible = false;
				}
			}
		}

		/// <summary>
		/// Sets the assign button's state. It is hidden with no skill, and otherwise visible but
		/// disabled at max rank, while locked by level, or when the available points are below the
		/// next rank's cost.
		/// </summary>
		public virtual void UpdateAssignPointButtonEnabled() {
			if ( this.m_assignSkillPointButton != null ) {
				if ( ( long ) this.m_skillId == 0L ) {
					this.m_assignSkillPointButton.visible = false;
				}
				else {
					game.actor.RxAbilitiesForPlayer playerAbilities = game.actor.RxHeroLocal.GetAbilities();
					if ( playerAbilities != null ) {
						int rank = playerAbilities.GetSkillRank( this.m_skillId, true, true, true );
						int maxRank = playerAbilities.GetMaxSkillRank( this.m_skillId );
						int rankLevelCap = playerAbilities.GetSkillLevelCap( this.m_skillId );
						bool isLockedDueToLevel = playerAbilities.IsSkillLockedDueToLevel( this.m_skillId );
						int availablePoints = playerAbilities.GetAvailablePoints();
						int cost = playerAbilities.GetNextRankUpgradeCost( this.m_skillId );
						if ( rank >= maxRank || isLockedDueToLevel || availablePoints < cost ) {
							(this.m_assignSkillPointButton).SetEnabled( false, true );
						}
						else {
							(this.m_assignSkillPointButton).SetEnabled( true, true );
						}
						// At the level cap with higher ranks still beyond it, the button offers to
						// unlock the elite rank and names it with the "_Elite" key. For example,
						// with cap 5, max 8 and rank 5, this shows the elite text.
						if ( rank == rankLevelCap && maxRank > rankLevelCap ) {
							string skillName = (string) game.asset.RxGlobalAssets.s_skillsCSV.GetColString( "dispName", this.m_skillId ) + "_Elite";
							(this.m_assignSkillPointButton).SetLocaleId( "dialog_skills_unlock_elite", _root.Array_fn.Array( skillName ) );
						}
						else {
							(this.m_assignSkillPointButton).SetLocaleId( "dialog_skills_assign_skill_point", null );
						}
					}
					else {
						(this.m_assignSkillPointButton).SetEnabled( false, true );
					}
					this.m_assignSkillPointButton.visible = true;
				}
			}
		}

		/// <summary>
		/// Maps the selected skill and a rank to the name of an ability-data row. It returns null
		/// when no local hero is found.
		/// </summary>
		protected virtual string SkillIdToAbilityNameForLevel( int skillRank ) {
			game.actor.RxHeroLocal localHero = game.actor.RxHeroLocal.FindPlayer();
			if ( localHero != null ) {
				game.actor.RxAbilities abilities = game.actor.RxHeroLocal.GetAbilities();
				return (string) ( abilities.SkillIdToAbilityNameForLevel( this.m_skillId, skillRank ) );
			}
			return null;
		}

		/// <summary>
		/// Calls the caller's value callback with the parameter name, the ability row and whether
		/// the value is for the upgrade. The three-argument invoker is created once and shared.
		/// </summary>
		private static object InvokeParamValueCallback( System.Delegate paramValueCallback, object paramName, string abilityName, bool isUpgrade ) {
			if ( s_paramValueCallbackInvoker == null ) {
				s_paramValueCallbackInvoker = new PlayScript.DynamicRuntime.PSInvoke( 3 );
			}
			return s_paramValueCallbackInvoker.InvokeFunc3<object, string, bool, object>( (object) paramValueCallback, paramName, abilityName, isUpgrade );
		}

		/// <summary>
		/// Builds display text from a template. The template is the rune's "skillTooltip" when a
		/// rune is given and has one, and otherwise the csvField of the ability row. If localize is
		/// true, the template is used as a locale key. Each __expr__ token becomes a green value,
		/// or "current --&gt; next" when upgradeName is set, and each "|" becomes a newline. If no
		/// template is found, the result is null.
		/// </summary>
		public static string GenerateTextForAbilityName( string abilityName, game.network.RxItemRecord skillRune, string csvField, bool localize, string upgradeName = null, System.Delegate paramValueCallback = null ) {
			engine.asset.RxAssetCSV skillRuneCSV = game.asset.RxGlobalAssets.s_skillRunesCSV;
			string description = null;
			string rawDescription = null;
			string runeName = null;
			if ( skillRune != null ) {
				runeName = skillRune.GetBaseDefinition();
				description = (string) ( game.asset.RxGlobalAssets.s_skillRunesCSV.GetMappedString( "skillTooltip", skillRune.GetBaseDefinition() ) );
			}
			if ( description == null ) {
				description = (string) game.actor.RxActor.GetStringFromAbilitiesData( csvField, abilityName );
			}
			if ( localize ) {
				description = game.localization.RxLocalizationManager.GetStringByName( description, null );
			}
			// A null or empty template skips all substitution and is returned as it is.
			if ( PlayScript.DynamicRuntime.PSConverter.ToBoolean( description ) ) {
				// Every placeholder token in the template, in order of appearance.
				_root.Array expressions = _root.String.match( description, EXPRESSION_MATCH_PATTERN );
				if ( expressions != null ) {
					int exprLength;
					double valueBase;
					double valueUpgrade;
					string statValueBase;
					string statValueUpgrade;
					string suffix;
					int expressionOffset;
					int expressionLength;
					string expression;
					_root.Array expressionArray;
					_root.Array expressionArray2;
					int j = 0;
					string s;
					foreach ( object match in expressions ) {
						s = PlayScript.DynamicRuntime.PSConverter.ToString( match );
						exprLength = _root.String.get_length( s );
						// Each match starts with "__", so the offset is 2. The next search finds
						// the closing marker. For "__dmg*2__%", the expression is "dmg*2" and the
						// suffix is "%".
						expressionOffset = _root.String.indexOf( s, EXPRESSION_START, (int) 0 ) + _root.String.get_length( EXPRESSION_START );
						expressionLength = _root.String.indexOf( s, EXPRESSION_END, expressionOffset );
						expression = (string) _root.String.substring( (string) s, (int) expressionOffset, (int) expressionLength );
						expressionArray = _root.String.split( (string) expression, (object) RxSkillsDetailInfoView.EXPRESSION_OPERATOR_PATTERN, int.MaxValue );
						// A separate copy of the operand list is needed because the base and
						// upgrade passes write numbers into their own arrays.
						expressionArray2 = expressionArray.concat();
						// The suffix is everything after the closing "__". FormatStatValue uses it
						// to choose the value's format.
						suffix = (string) _root.String.substr( (string) s, (int) ( expressionLength + 2 ), int.MaxValue );
						// A single parameter name. It is looked up in the rune row first, then in
						// the ability row.
						if ( expressionArray.length == 1 ) {
							valueBase = double.NaN;
							if ( runeName != null ) {
								// In PVP, the PVP table is used only when it has a row for this
								// name. Otherwise the normal table is used.
								if ( ( PlayScript.DynamicRuntime.PSConverter.ToBoolean( RxMaster.IsPVP() ) && PlayScript.DynamicRuntime.PSConverter.ToBoolean( game.asset.RxGlobalAssets.s_pvpSkillRunesCSV.RowExists( runeName ) ) ) ) {
									valueBase = (double) game.asset.RxGlobalAssets.s_pvpSkillRunesCSV.GetParamValue( PlayScript.DynamicRuntime.PSConverter.ToString( expressionArray[ 0 ] ), runeName, SEQ_PARAM_START_COLUMN_NAME, true );
								}
								else {
									valueBase = (double) game.asset.RxGlobalAssets.s_skillRunesCSV.GetParamValue( PlayScript.DynamicRuntime.PSConverter.ToString( expressionArray[ 0 ] ), runeName, SEQ_PARAM_START_COLUMN_NAME, true );
								}
							}
							// A NaN here means there was no rune or no rune value, so the value
							// comes from the ability data, or from the callback when one is given.
							if ( _root.isNaN_fn.isNaN( valueBase ) ) {
								if ( ( PlayScript.DynamicRuntime.PSConverter.ToBoolean( RxMaster.IsPVP() ) && PlayScript.DynamicRuntime.PSConverter.ToBoolean( game.asset.RxGlobalAssets.s_pvpabilitiesCSV.RowExists( abilityName ) ) ) ) {
									valueBase = (double) ( PlayScript.DynamicRuntime.PSConverter.ToNumber( (paramValueCallback == null) ? (object)game.asset.RxGlobalAssets.s_pvpabilitiesCSV.GetParamValue( PlayScript.DynamicRuntime.PSConverter.ToString( expressionArray[ 0 ] ), abilityName, SEQ_PARAM_START_COLUMN_NAME, true ) : RxSkillsDetailInfoView.InvokeParamValueCallback( paramValueCallback, expressionArray[ 0 ], abilityName, false ) ) );
								}
								else {
									valueBase = (double) ( PlayScript.DynamicRuntime.PSConverter.ToNumber( (paramValueCallback == null) ? (object)game.asset.RxGlobalAssets.s_abilitiesCSV.GetParamValue( PlayScript.DynamicRuntime.PSConverter.ToString( expressionArray[ 0 ] ), abilityName, SEQ_PARAM_START_COLUMN_NAME, true ) : RxSkillsDetailInfoView.InvokeParamValueCallback( paramValueCallback, expressionArray[ 0 ], abilityName, false ) ) );
								}
							}
							// The upgrade value is looked up even when upgradeName is null, but it
							// is used only when upgradeName is set.
							if ( ( PlayScript.DynamicRuntime.PSConverter.ToBoolean( RxMaster.IsPVP() ) && PlayScript.DynamicRuntime.PSConverter.ToBoolean( game.asset.RxGlobalAssets.s_pvpabilitiesCSV.RowExists( upgradeName ) ) ) ) {
								valueUpgrade = (double) ( PlayScript.DynamicRuntime.PSConverter.ToNumber( (paramValueCallback == null) ? (object)game.asset.RxGlobalAssets.s_pvpabilitiesCSV.GetParamValue( PlayScript.DynamicRuntime.PSConverter.ToString( expressionArray2[ 0 ] ), upgradeName, SEQ_PARAM_START_COLUMN_NAME, true ) : RxSkillsDetailInfoView.InvokeParamValueCallback( paramValueCallback, expressionArray2[ 0 ], upgradeName, true ) ) );
							}
							else {
								valueUpgrade = (double) ( PlayScript.DynamicRuntime.PSConverter.ToNumber( (paramValueCallback == null) ? (object)game.asset.RxGlobalAssets.s_abilitiesCSV.GetParamValue( PlayScript.DynamicRuntime.PSConverter.ToString( expressionArray2[ 0 ] ), upgradeName, SEQ_PARAM_START_COLUMN_NAME, true ) : RxSkillsDetailInfoView.InvokeParamValueCallback( paramValueCallback, expressionArray2[ 0 ], upgradeName, true ) ) );
							}
						}
						else {
							// An expression with operators. Even indices hold operands and odd
							// indices hold the operators kept by the split.
							j = 0;
							for ( ;j < expressionArray.length; j++ ) {
								if ( ( j % 2 ) == 1 ) {
									continue;
								}

								// An operand that parses as a number is a literal. Any other
								// operand is a parameter name and is looked up the same way as a
								// single token.
								valueBase = (double) PlayScript.DynamicRuntime.PSConverter.ToNumber( expressionArray[ j ] );
								if ( _root.isNaN_fn.isNaN( valueBase ) ) {
									if ( runeName != null ) {
										if ( ( PlayScript.DynamicRuntime.PSConverter.ToBoolean( RxMaster.IsPVP() ) && PlayScript.DynamicRuntime.PSConverter.ToBoolean( game.asset.RxGlobalAssets.s_pvpSkillRunesCSV.RowExists( runeName ) ) ) ) {
											valueBase = (double) game.asset.RxGlobalAssets.s_pvpSkillRunesCSV.GetParamValue( PlayScript.DynamicRuntime.PSConverter.ToString( expressionArray[ j ] ), runeName, SEQ_PARAM_START_COLUMN_NAME, true );
										}
										else {
											valueBase = (double) game.asset.RxGlobalAssets.s_skillRunesCSV.GetParamValue( PlayScript.DynamicRuntime.PSConverter.ToString( expressionArray[ j ] ), runeName, SEQ_PARAM_START_COLUMN_NAME, true );
										}
									}

									if ( _root.isNaN_fn.isNaN( valueBase ) ) {
										if ( ( PlayScript.DynamicRuntime.PSConverter.ToBoolean( RxMaster.IsPVP() ) && PlayScript.DynamicRuntime.PSConverter.ToBoolean( game.asset.RxGlobalAssets.s_pvpabilitiesCSV.RowExists( abilityName ) ) ) ) {
											valueBase = (double) ( PlayScript.DynamicRuntime.PSConverter.ToNumber( (paramValueCallback == null) ? (object)game.asset.RxGlobalAssets.s_pvpabilitiesCSV.GetParamValue( PlayScript.DynamicRuntime.PSConverter.ToString( expressionArray[ j ] ), abilityName, SEQ_PARAM_START_COLUMN_NAME, true ) : RxSkillsDetailInfoView.InvokeParamValueCallback( paramValueCallback, expressionArray[ j ], abilityName, false ) ) );
										}
										else {
											valueBase = (double) ( PlayScript.DynamicRuntime.PSConverter.ToNumber( (paramValueCallback == null) ? (object)game.asset.RxGlobalAssets.s_abilitiesCSV.GetParamValue( PlayScript.DynamicRuntime.PSConverter.ToString( expressionArray[ j ] ), abilityName, SEQ_PARAM_START_COLUMN_NAME, true ) : RxSkillsDetailInfoView.InvokeParamValueCallback( paramValueCallback, expressionArray[ j ], abilityName, false ) ) );
										}
									}
								}

								expressionArray[ j ] = (object)(valueBase);
								// Upgrade operands are looked up only in the ability data, with no
								// rune lookup.
								valueUpgrade = (double) PlayScript.DynamicRuntime.PSConverter.ToNumber( expressionArray2[ j ] );
								if ( _root.isNaN_fn.isNaN( valueUpgrade ) ) {
									if ( ( PlayScript.DynamicRuntime.PSConverter.ToBoolean( RxMaster.IsPVP() ) && PlayScript.DynamicRuntime.PSConverter.ToBoolean( game.asset.RxGlobalAssets.s_pvpabilitiesCSV.RowExists( upgradeName ) ) ) ) {
										valueUpgrade = (double) ( PlayScript.DynamicRuntime.PSConverter.ToNumber( (paramValueCallback == null) ? (object)game.asset.RxGlobalAssets.s_pvpabilitiesCSV.GetParamValue( PlayScript.DynamicRuntime.PSConverter.ToString( expressionArray2[ j ] ), upgradeName, SEQ_PARAM_START_COLUMN_NAME, true ) : RxSkillsDetailInfoView.InvokeParamValueCallback( paramValueCallback, expressionArray2[ j ], upgradeName, true ) ) );
									}
									else {
										valueUpgrade = (double) ( PlayScript.DynamicRuntime.PSConverter.ToNumber( (paramValueCallback == null) ? (object)game.asset.RxGlobalAssets.s_abilitiesCSV.GetParamValue( PlayScript.DynamicRuntime.PSConverter.ToString( expressionArray2[ j ] ), upgradeName, SEQ_PARAM_START_COLUMN_NAME, true ) : RxSkillsDetailInfoView.InvokeParamValueCallback( paramValueCallback, expressionArray2[ j ], upgradeName, true ) ) );
									}
								}

								expressionArray2[ j ] = (object)(valueUpgrade);
							}

							// Both arrays now hold numbers and operators, and each is reduced to
							// one value.
							valueBase = (double) RxSkillsDetailInfoView.EvaluateExpression( expressionArray );
							valueUpgrade = (double) RxSkillsDetailInfoView.EvaluateExpression( expressionArray2 );
						}

						if ( !_root.isNaN_fn.isNaN( valueBase ) ) {
							// Values are shown without their sign.
							valueBase = (double) System.Math.Abs( valueBase );
							statValueBase = (string) game.inventory.RxItemStatsUtils.FormatStatValue( suffix, valueBase );
							if ( upgradeName != null ) {
								valueUpgrade = (double) System.Math.Abs( valueUpgrade );
								statValueUpgrade = (string) game.inventory.RxItemStatsUtils.FormatStatValue( suffix, valueUpgrade );
								statValueBase = (string) (statValueBase + RxSkillsDetailInfoView.STAT_UPGRADE_INFIX + statValueUpgrade);
							}
							// Replacing with a string pattern changes only the first remaining
							// occurrence. Matches are handled in order, so repeated tokens are
							// replaced one at a time.
							description = (string) _root.String.replace( (string) description, (object) s, (object) ( " <font color=\'#00FF00\'>" + statValueBase + "</font>" ) );
						}
						else {
							// A token with no value found is replaced by a single space.
							description = (string) _root.String.replace( (string) description, (object) s, (object) RxSkillsDetailInfoView.SPACE_STRING );
						}
					}
				}

				if ( description != null ) {
					// The "|" markers become newlines after substitution, so the inserted values
					// never contain a "|" split.
					expressions = _root.String.split( (string) description, RxSkillsDetailInfoView.INPUT_LINE_SEPARATOR, int.MaxValue );
					description = (string) expressions.join( RxSkillsDetailInfoView.OUTPUT_LINE_SEPARATOR );
				}
			}

			return description;
		}
		
		/// <summary>
		/// Folds the array strictly left to right with no operator precedence. [10,"+",5,"*",2]
		/// gives (10+5)*2 = 30. Any operator other than + - * / is skipped, and a trailing operand
		/// with no operator is ignored.
		/// </summary>
		private static double EvaluateExpression( _root.Array exp ) {
			int i;
			string op;
			double result = (double) PlayScript.DynamicRuntime.PSConverter.ToNumber( exp[ 0 ] );
			// The bound stops the loop before i+1 goes past the end, so each operator has an
			// operand after it.
			for ( i = 1; i < exp.length - 1.0; i = ( i + 2 ) ) {
				op = PlayScript.DynamicRuntime.PSConverter.ImplicitToString( exp[ i ] );
				double val = (double) PlayScript.DynamicRuntime.PSConverter.ToNumber( exp[ i + 1 ] );
				if ( op != null ) {
					switch ( op ) {
						case "+":
							result = (double) ( result + val );
							break;
						case "-":
							result = (double) ( result - val );
							break;
						case "*":
							result = (double) ( result * val );
							break;
						case "/":
							// Division follows double rules, so dividing by 0 gives an infinity or
							// NaN and does not throw.
							result = (double) ( result / val );
							break;
					}
				}
			}

			return result;
		}
		
	}
}
