/*
 * Shows the details of one skill, chosen by its row id in the skills table, with an info tab and a
 * runes tab. Named skin parts are captured in OnSkinPartAdded as the skin is built. Once the
 * children are created, the info tab is selected, which runs the first full UpdateView. UpdateView
 * reads the skills table, the local hero's equipment inventory and the hero's abilities to fill in
 * the title, icon, rank text, rune slot, rune power and the runes counter. SetContext and
 * SetSkillId change the skill being shown, and the prev and next buttons move to a neighbouring
 * skill of the same class and kind. While the panel is on stage it listens for local hero events,
 * and inventory updates trigger a refresh.
 */
using System;
using game.core;
using game.ui3d.core;
using game.ui3d.controls;
using game.asset;
using game.actor;
using engine.asset;
using game.network;
using engine.core;
using game.events;
using game.inventory;


namespace game.ui3d.skills
{
	public class RxSkillsDetailDialog : RxPanel
	{
		/// <summary>
		/// Keys that SetContext looks for on its dynamic context object. A key that is missing is
		/// simply skipped.
		/// </summary>
		public const string CONTEXT_SKILL_NAME= "skillName";
		public const string CONTEXT_VIEW     = "view";

		/// <summary>
		/// Accepted values for CONTEXT_VIEW. Any other value leaves the current tab unchanged.
		/// </summary>
		public const string VIEW_INFO        = "info";
		public const string VIEW_RUNES       = "runes";

		/// <summary>
		/// Row id in the skills table. Zero means no skill: UpdateView then skips all
		/// skill-specific setup, and SetAdjacentSkill does nothing.
		/// </summary>
		protected int m_skillId = 0;

		/// <summary>
		/// Holds either m_infoView or m_runesView. UpdateView compares it with m_runesView to
		/// decide which of the two runes tab buttons to show.
		/// </summary>
		protected RxUI3DElement       m_currentView;
		protected RxTextLabel         m_titleLabel;
		protected RxAbilityElement     m_abilityElement;
		protected RxAbilityElement     m_passiveElement;
		protected RxTextLabel         m_skillRuneTitle;
		protected RxTextLabel         m_skillRunePower;
		protected RxUI3DElement       m_skillRuneSlotContainer;
		protected RxEquipmentSlot     m_skillRuneSlot;
		protected RxButton		      m_elementalInfoButton;
		protected RxButton            m_prevButton;
		protected RxButton            m_nextButton;
		protected RxButton            m_infoSelectedButton;
		protected RxButton            m_infoUnselectedButton;
		protected RxButton            m_runesSelectedButton;
		protected RxButton            m_runesUnselectedButton;
		protected RxSkillsDetailInfoView  m_infoView;
		protected RxSkillsDetailRunesView m_runesView;

		public RxSkillsDetailDialog( string xflFileName = "skillspanel_rune", string symbolName = "skillsDetail", bool preloadBitmaps = false, uint frame = 0 ) : base( xflFileName, symbolName, preloadBitmaps, frame ) {}

		/// <summary>
		/// Each recognised part is stored and configured here, and names it does not recognise go
		/// to the base class. Parts that depend on the skill start hidden, and UpdateView reveals
		/// them once it knows the skill.
		/// </summary>
		protected override void OnSkinPartAdded( string name, RxUI3DElement element )
		{
			if (name == "titleLabel")
			{
				m_titleLabel = element as RxTextLabel;
				m_titleLabel.visible = false;
			}
			else if (name == "skillSlot")
			{
				// The ability slot is display-only. Its click action is triggered from code
				// through OnAssignSkillPoints.
				m_abilityElement = element as RxAbilityElement;
				m_abilityElement.SetApplyDisabledFilters( true );
				m_abilityElement.SetProcessOnClick( false );  // can't process on click since slot parent is not visible on stage
				m_abilityElement.mouseChildren = false;
				m_abilityElement.mouseEnabled = false;
				m_abilityElement.visible = false;
			}
			else if (name == "passiveSlot")
			{
				m_passiveElement = element as RxAbilityElement;
				m_passiveElement.SetApplyDisabledFilters( true );
				m_passiveElement.SetProcessOnClick( false );   // can't process on click since slot parent is not visible on stage
				m_passiveElement.mouseChildren = false;
				m_passiveElement.mouseEnabled = false;
				m_passiveElement.visible = false;
			}
			else if (name == "runeSlotTitle")
			{
				m_skillRuneTitle = element as RxTextLabel;
				m_skillRuneTitle.SetLocaleId("dialog_skills_equipped_rune");
			}
			else if (name == "runePowerLabel")
			{
				m_skillRunePower = element as RxTextLabel;
				m_skillRunePower.visible = false;
			}
			else if (name == "runeSlotContainer")
			{
				m_skillRuneSlotContainer = element;
				m_skillRuneSlotContainer.visible = false;
			}
			else if (name == "itemSlot")
			{
				m_skillRuneSlot = element as RxEquipmentSlot;
				m_skillRuneSlot.SetAutoLayout( true );
				// Option flags are OR-ed together as enum bits and passed as one uint.
				m_skillRuneSlot.ConfigureFlags( (uint)(RxItemSlot.FlagOption.DRAG | RxItemSlot.FlagOption.USE | RxItemSlot.FlagOption.EQUIP | RxItemSlot.FlagOption.INFO | RxItemSlot.FlagOption.INFORELICSHARD) );
			}
			else if (name == "elementalInfoButton")
			{
				m_elementalInfoButton = element as RxButton;
				m_elementalInfoButton.SetLocaleId("dialog_skills_elemental_info_button_label");
				// This button stays hidden until UpdateView finds that the skill has an item slot
				// and the launch parameter is set.
				m_elementalInfoButton.SetCallback( new Action( OnElementalInfoButtonClicked ) );
				m_elementalInfoButton.visible = false;

			}
			else if (name == "prevButton")
			{
				m_prevButton = element as RxButton;
				m_prevButton.SetLocaleId("battlepet_info_prev_button");
				m_prevButton.SetCallback(new Action(OnPrevButtonClicked));
			}
			else if (name == "nextButton")
			{
				m_nextButton = element as RxButton;
				m_nextButton.SetLocaleId("battlepet_info_next_button");
				m_nextButton.SetCallback(new Action(OnNextButtonClicked));
			}
			else if (name == "infoSelectedButton")
			{
				// Each tab has a selected and an unselected button. The selected one is a
				// non-interactive label, the unselected one is clickable, and the tab methods swap
				// which one is visible.
				m_infoSelectedButton = element as RxButton;
				m_infoSelectedButton.mouseEnabled = false;
				m_infoSelectedButton.mouseChildren = false;
				m_infoSelectedButton.SetLocaleId("dialog_skills_info");
				m_infoSelectedButton.SetApplyDisabledFilters( true );
			}
			else if (name == "infoUnselectedButton")
			{
				m_infoUnselectedButton = element as RxButton;
				m_infoUnselectedButton.SetLocaleId("dialog_skills_info");
				// The callback is wrapped as Action<bool> to match OnInfoTabSelected's parameter,
				// while the runes button uses a parameterless Action.
				m_infoUnselectedButton.SetCallback( new Action<bool>( OnInfoTabSelected ) );
				m_infoUnselectedButton.SetApplyDisabledFilters( true );
			}
			else if (name == "runesSelectedButton")
			{
				m_runesSelectedButton = element as RxButton;
				m_runesSelectedButton.mouseEnabled = false;
				m_runesSelectedButton.mouseChildren = false;
				m_runesSelectedButton.SetLocaleId("dialog_skills_runes");
				m_runesSelectedButton.SetApplyDisabledFilters( true );

				// The counter starts at 0. UpdateView sets it to 1 when at least one rune can be
				// crafted or evolved.
				m_runesSelectedButton.SetCounterValue( 0, true );
			}
			else if (name == "runesUnselectedButton")
			{
				m_runesUnselectedButton = element as RxButton;
				m_runesUnselectedButton.SetLocaleId("dialog_skills_runes");
				m_runesUnselectedButton.SetCallback( new Action( OnRunesTabSelected ) );
				m_runesUnselectedButton.SetApplyDisabledFilters( true );

				m_runesUnselectedButton.SetCounterValue( 0, true );
			}
			else if (name == "infoView")
			{
				m_infoView = element as RxSkillsDetailInfoView;
				m_infoView.SetAssignSkillPointsCallback( OnAssignSkillPoints );
				// A view may be attached after a skill id has already been stored, so it receives
				// the current id here. SetSkillId forwards any later changes.
				m_infoView.SetSkillId( m_skillId );
			}
			else if (name == "runesView")
			{
				m_runesView = element as RxSkillsDetailRunesView;
				m_runesView.SetSkillId( m_skillId );
			}
			else if (name == "closeButton")
			{
				RxButton btn = element as RxButton;
				btn.SetCallback(new Action(OnCloseButtonClicked));
			}
			else
			{
				base.OnSkinPartAdded( name, element );
			}
		}

		/// <summary>
		/// The initial tab is selected only when the children were created successfully. Because
		/// the update argument is true, this call also performs the first full refresh.
		/// </summary>
		protected override void OnChildrenCreated( bool success )
		{
			base.OnChildrenCreated( success );

			if (success)
			{
				OnInfoTabSelected( true );
			}
		}

		public virtual void OnAbilitiesUpdated( RxGameEvent @event )
		{}

		/// <summary>
		/// An inventory change can swap or remove the rune held in the skill's slot, so the whole
		/// view is rebuilt.
		/// </summary>
		public virtual void OnInventoryUpdated( RxGameEvent @event )
		{
			UpdateView();
		}

		/// <summary>
		/// Handed to the info view as its assign-points callback. It picks the slot by skill type
		/// using the same mapping as UpdateView, and types outside that mapping do nothing.
		/// </summary>
		public virtual void OnAssignSkillPoints()
		{
			RxAbilityElement slot = null;
			string type = RxGlobalAssets.s_skillsCSV.GetColString( "type", m_skillId );
			if (type == "active" || type == "toggle" || type == "equipment")
				slot = m_abilityElement;
			else if (type == "passive")
				slot = m_passiveElement;

			if (slot != null)
			{
				slot.ProcessClick();
			}
		}

		/// <summary>
		/// Rebuilds every skill-dependent part from the current m_skillId. It returns early until
		/// the children exist.
		/// </summary>
		private void UpdateView()
		{
			if (!m_childrenCreated )
				return;

			// Both slots are hidden first, and only the one matching the skill's type is shown
			// again below. So at most one is visible, and SetAdjacentSkill relies on that to tell
			// the skill's kind.
			if (m_abilityElement != null)  m_abilityElement.visible = false;
			if (m_passiveElement != null)  m_passiveElement.visible = false;

			RxItemRecord itemRecord = null;

			bool isValidSkill = (m_skillId != 0);

			if ( isValidSkill )
			{
				RxHeroLocal            player  = RxHeroLocal.FindPlayer();
				string                 skillName  = RxAbilities.SkillIdToName( m_skillId );
				// 65535 is the default passed to GetColInt, and it is treated as meaning the skill
				// has no inventory slot for a rune.
				int                    skillSlotIndex = RxGlobalAssets.s_skillsCSV.GetColInt( "inventorySlot", m_skillId, 65535 );

				bool supportsSkillItem = (skillSlotIndex != 65535);

				if (m_skillRuneSlotContainer != null)    	    m_skillRuneSlotContainer.visible = supportsSkillItem;
				if (m_elementalInfoButton    != null)
					m_elementalInfoButton.visible = supportsSkillItem && RxLaunchParameters.GetBoolean ("useElementalInfoButton");

				// The rune item is read from the player's equipment inventory at the index given
				// by the skill row. With no player or no inventory, itemRecord stays null.
				if (m_skillRuneSlot != null && player != null)
				{
					int skillInventorySlot = RxGlobalAssets.s_skillsCSV.GetColInt( "inventorySlot", m_skillId, 65535 );
					if (skillInventorySlot != 65535)
					{
						RxEquipmentInventory equipInventory = player.GetEquipmentInventory() as RxEquipmentInventory;
						if (equipInventory != null)
							itemRecord = equipInventory.GetItemAtIndex(skillInventorySlot);
					}
				}

				if (m_skillRunePower != null)
				{
					m_skillRunePower.visible = false;

					if (itemRecord != null)
					{
						// The power score comes from the item's base definition and defaults to 0.
						// Only a positive score is shown: for example, 120 is passed as the format
						// argument to the rune power text.
						int powerScore = RxGlobalAssets.s_itemCSV.GetMappedInt("powerScore", itemRecord.GetBaseDefinition(), 0);
						if (powerScore > 0)
						{
							m_skillRunePower.SetLocaleId("dialog_skills_equipped_rune_power", _root.Array_fn.Array( new int[] { powerScore } ) );
							m_skillRunePower.visible = true;
						}
					}
				}

				bool canCraftAnyRune    = (m_runesView != null && m_runesView.CanCraftAnyRune());
				bool canEvolveAnyRune   = (m_runesView != null && m_runesView.CanEvolveAnyRune());

				if (m_runesUnselectedButton != null)
				{
					// Runes buttons appear only when the skill has an item slot. This overrides
					// whatever the tab methods set, so a skill without one shows neither runes
					// button.
					m_runesUnselectedButton.visible   = ( (m_runesView != null) && (m_currentView != m_runesView) && supportsSkillItem );
					m_runesUnselectedButton.SetCounterValue( ((canCraftAnyRune || canEvolveAnyRune) ? 1 : 0), true );  // show counter if we have at least one actionable rune
				}
				if (m_runesSelectedButton   != null)
				{
					m_runesSelectedButton.visible     = ( (m_runesView != null) && (m_currentView == m_runesView) && supportsSkillItem );
					m_runesSelectedButton.SetCounterValue( ((canCraftAnyRune || canEvolveAnyRune) ? 1 : 0), true );  // show counter if we have at least one actionable rune
				}

				// Init Skill

				string className = RxGlobalAssets.s_skillsCSV.GetColString("type", m_skillId );

				if (m_titleLabel != null)
				{
					string name = RxGlobalAssets.s_skillsCSV.GetColString("dispName", m_skillId );
					m_titleLabel.SetLocaleId(name);
					m_titleLabel.visible = true;
				}

				RxAbilityElement slot = null;
				// Same type mapping as OnAssignSkillPoints. Types other than these four leave both
				// slots hidden.
				if (className == "active" || className == "toggle" || className == "equipment")
					slot = m_abilityElement;
				else if (className == "passive")
					slot = m_passiveElement;

				if (slot != null)
				{
					string iconFilename = "icons/abilities/" + RxGlobalAssets.s_skillsCSV.GetColString("icon", m_skillId );
					slot.SetIconUrl( iconFilename );
					slot.SetAbilityName( skillName );

					RxAbilitiesForPlayer playerAbilities = RxHeroLocal.GetAbilities();

					int skillRankWithItemBonus = playerAbilities.GetSkillRank( m_skillId );
					int maxSkillRank           = playerAbilities.GetMaxSkillRank( m_skillId );
					int skillLevelCap 		   = playerAbilities.GetSkillLevelCap( m_skillId );

					// The second number is the level cap while the rank is within it, otherwise
					// the max rank. For example, rank 7 with cap 10 gives 7 and 10, and rank 12
					// with cap 10 and max 15 gives 12 and 15.
					_root.Array args = skillRankWithItemBonus <= skillLevelCap ? _root.Array_fn.Array( new int[] { skillRankWithItemBonus, skillLevelCap } ) : _root.Array_fn.Array( new int[] { skillRankWithItemBonus, maxSkillRank } );
					slot.SetAbilityLevelText( "skill_label_rank_progress", args);

					slot.visible = true;
				}
			}

			// This runs even when the skill id is 0, in which case the slot is given null.
			if (m_skillRuneSlot != null)   m_skillRuneSlot.SetData( itemRecord );
		}

		/// <summary>
		/// Reopens the skills panel first, so that closing the detail view returns the player to
		/// it.
		/// </summary>
		protected virtual void OnCloseButtonClicked()
		{
			// Bring the skills panel back if it isn't showing
			if (!Rx3DDialogManager.instance.IsDialogVisible( "skills", null ))
			{
				Rx3DDialogManager.instance.ToggleSkillsPanel ("hud_skills");
			}

			Hide();
		}

		public virtual void AssignSkillPointButtonClicked()
		{
		}

		protected override void OnAddedToStage()
		{
			base.OnAddedToStage();

			// Subscriptions are tied to being on stage and are removed in OnRemovedFromStage.
			RxGameEventDispatcher.instance.addEventListener( "localHeroAbilitiesUpdated", new Action<RxGameEvent>( OnAbilitiesUpdated ), false, 0, true );
			RxGameEventDispatcher.instance.addEventListener( "localHeroInventoryUpdated", new Action<RxGameEvent>( OnInventoryUpdated ), false, 0, true );
		}

		protected override void OnRemovedFromStage()
		{
			RxGameEventDispatcher.instance.removeEventListener( "localHeroInventoryUpdated", new Action<RxGameEvent>( OnInventoryUpdated ) );
			RxGameEventDispatcher.instance.removeEventListener( "localHeroAbilitiesUpdated", new Action<RxGameEvent>( OnAbilitiesUpdated ) );

			base.OnRemovedFromStage();
		}

		/// <summary>
		/// The skill name is applied before the view key, so a tab switch acts on the newly set
		/// skill.
		/// </summary>
		public virtual void SetContext(object context, bool showUpgrade = true)
		{
			if (PlayScript.Dynamic.hasOwnProperty(context, CONTEXT_SKILL_NAME))
			{
				string skillName = ((dynamic)context)[CONTEXT_SKILL_NAME];
				int skillId = RxAbilities.SkillNameToId(skillName);
				SetSkillId(skillId, showUpgrade);
			}

			if (PlayScript.Dynamic.hasOwnProperty(context, CONTEXT_VIEW))
			{
				string view = ((dynamic)context)[CONTEXT_VIEW];
				switch (view)
				{
					case VIEW_INFO:  OnInfoTabSelected();  break;
					case VIEW_RUNES: OnRunesTabSelected(); break;
				}
			}
		}

		/// <summary>
		/// An unchanged id does nothing: the views are not reset and there is no refresh.
		/// </summary>
		public virtual void SetSkillId( int skillId, bool showUpgrade = true)
		{
			if ( m_skillId != skillId )
			{
				m_skillId = skillId;

				if (m_infoView  != null)	m_infoView.SetSkillId (m_skillId);
				if (m_runesView != null)	m_runesView.SetSkillId (m_skillId);

				UpdateView();
			}
		}

		/// <summary>
		/// Passing false switches the tab without rebuilding the view.
		/// </summary>
		protected virtual void OnInfoTabSelected(bool update = true)
		{
			m_currentView = m_infoView;

			if (m_infoSelectedButton   != null)   m_infoSelectedButton.visible   = true;
			if (m_infoUnselectedButton != null)   m_infoUnselectedButton.visible = false;
			if (m_infoView             != null)   m_infoView.visible             = true;
			if (m_runesSelectedButton  != null)   m_runesSelectedButton.visible  = false;
			if (m_runesUnselectedButton!= null)   m_runesUnselectedButton.visible= true;
			if (m_runesView            != null)   m_runesView.visible            = false;

			if ( update )	UpdateView();
		}

		/// <summary>
		/// Unlike the info tab, this does not call UpdateView, so the runes buttons keep the
		/// visibility set here until the next refresh.
		/// </summary>
		protected virtual void OnRunesTabSelected()
		{
			m_currentView = m_runesView;

			if (m_infoSelectedButton   != null)   m_infoSelectedButton.visible   = false;
			if (m_infoUnselectedButton != null)   m_infoUnselectedButton.visible = true;
			if (m_infoView             != null)   m_infoView.visible             = false;
			if (m_runesSelectedButton  != null)   m_runesSelectedButton.visible  = true;
			if (m_runesUnselectedButton!= null)   m_runesUnselectedButton.visible= false;
			if (m_runesView            != null)   m_runesView.visible            = true;
		}

		protected virtual void OnElementalInfoButtonClicked()
		{
			Rx3DDialogManager.instance.ShowElementalInfoPanel();
		}

		protected virtual void OnPrevButtonClicked()
		{
			SetAdjacentSkill( true );
		}

		protected virtual void OnNextButtonClicked()
		{
			SetAdjacentSkill( false );
		}

		/// <summary>
		/// First tries the row next to the current skill. If that row's class or kind differs, it
		/// restarts from the far end of the table: prev scans down from the last row, next scans up
		/// from row 1, and it takes the first match found. For example, if next is pressed on id 5
		/// and row 6 does not match, the result is the first matching row at or above 1. If nothing
		/// matches, the loop ends at 0 or at skills.rows, and that value is passed to SetSkillId.
		/// </summary>
		protected virtual void SetAdjacentSkill(bool isPrev)
		{
			if ( m_skillId == 0 )
			{
				return;
			}

			// Get current player's class ID

			RxHeroLocal player = RxHeroLocal.FindPlayer ();

			if (player == null)
			{
				return;
			}

			RxAssetCSV skills = RxGlobalAssets.s_skillsCSV;

			string className = player.GetClass();

			int     skillInterationIncrement = isPrev ? -1 : +1;
			int     skillToExamine           = m_skillId + skillInterationIncrement;

			// We need to match the class and type of the existing skill, so that
			// the player is only seeing skills of the same kind

			bool			activeSkill			= m_abilityElement.visible;
			// The skill's kind is taken from which slot UpdateView made visible, not from the
			// table.
			bool			passiveSkill		= m_passiveElement.visible;

			// We should always have an exclusive type, otherwise bail out
			if ( activeSkill == passiveSkill )
			{
				RxLog.Error( "skill must be either active or passive", _root.Object_fn.Object
				(
					new string[] { "skillId", "activeSkillId", "passiveSkillId" },
					new object[] { m_skillId, m_abilityElement.GetSkillId (), m_passiveElement.GetSkillId () }
				));

				return;
			}

			// Ids outside 1 to rows-1 give a null type, so neither kind matches and the code falls
			// through to the full scan.
			string			rowType				= skillToExamine > 0 && skillToExamine < skills.rows ?
												  skills.GetColString( "type", skillToExamine ) : null;

			bool			activeFound			= rowType == "active" ||
												  rowType == "toggle" ||
												  rowType == "equipment";

			bool			passiveFound		= rowType == "passive";

			string 			skillClassNameRow	= skills.GetColString( "className", skillToExamine );
			// The row's class identifier is converted to the legacy class string so that it can be
			// compared with player.GetClass().
			string 			skillClassNameRowCorrected = RxPlayerClassUtils.GetLegacyClassStringForClassIdentifier(skillClassNameRow);

			// check for matching class and type

			if ( skillClassNameRowCorrected != className   ||
				 activeFound  != activeSkill ||
				 passiveFound != passiveSkill )
			{
				// Seek skill first of the appropriate class and type

				if ( isPrev )
				{
					// Scanning stops at row 1, so row 0 is never examined.
					skillToExamine = (int) (skills.rows - 1);

					for (; skillToExamine > 0; skillToExamine--)
					{
						skillClassNameRowCorrected = RxPlayerClassUtils.GetLegacyClassStringForClassIdentifier(skills.GetColString("className", skillToExamine));

						if (skillClassNameRowCorrected == className)
						{
							rowType      = skills.GetColString("type", skillToExamine);
							activeFound  = rowType == "active" || rowType == "toggle" || rowType == "equipment";
							passiveFound = rowType == "passive";

							if (activeFound == activeSkill && passiveFound == passiveSkill)
							{
								break;
							}
						}
					}
				}
				else
				{
					skillToExamine = (int) 1;

					for (; skillToExamine < skills.rows; skillToExamine++)
					{
						skillClassNameRowCorrected = RxPlayerClassUtils.GetLegacyClassStringForClassIdentifier(skills.GetColString("className", skillToExamine));

						if (skillClassNameRowCorrected == className)
						{
							rowType      = skills.GetColString("type", skillToExamine);
							activeFound  = rowType == "active" || rowType == "toggle" || rowType == "equipment";
							passiveFound = rowType == "passive";

							if (activeFound == activeSkill && passiveFound == passiveSkill)
							{
								break;
							}
						}
					}
				}
			}

			SetSkillId(skillToExamine);
		}
	}
}
