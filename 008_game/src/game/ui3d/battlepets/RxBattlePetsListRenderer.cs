/*
 * Displays one battle pet in a list as a clickable button that mirrors the pet state object passed
 * to SetData. Skin parts are picked up by name as they are added, and most start hidden. Once the
 * children load, InitializeHero and UpdateDisplay read the pet's row in the battle pets CSV to
 * fill in the name, level, quality, icon tint, XP bar, evolution resource, frame and background
 * variant, and notification counter. UpdateCooldown runs from UpdateDisplay and on every Update.
 * It keeps the element in the UI update queue only while a summon cooldown remains and the element
 * is on stage. Clicking the entry or its open button opens the info panel for this pet.
 */
using System;
using engine.asset;
using engine.core;
using engine.localization;
using game.actor;
using game.localization;
using game.events;
using game.ui.core;
using game.ui.utils;
using game.ui3d.controls;
using game.ui3d.core;
using game.ui3d.graphics.utils;
using game.inventory;
using game.scene;
using game.battlepets;

namespace game.ui3d.battlepets
{
	/// <summary>
	/// Renders a pet in the pet list.
	/// </summary>
	public class RxBattlePetsListRenderer : RxButton
	{
		/// <summary>
		/// The current pet. It stays null until SetData receives an RxBattlePets_PetState, and the
		/// display and cooldown methods do nothing while it is null.
		/// </summary>
		protected game.messages.battlepets.RxBattlePets_PetState m_petState;
		protected RxTextLabel m_nameLabel;
		protected RxTextLabel m_qualityLabel;
		protected RxBitmap m_qualityBanner;
		protected RxTextLabel m_cooldownLabel;
		protected RxTextLabel m_levelLabel;
		protected RxButton m_openButton;
		protected RxProgressBar m_xpBar;
		protected RxCurrencyDisplay m_evoResourceDisplay;
		protected RxTextLabel m_readyLabel;
		/// <summary>
		/// These frame and background pairs are toggled together in UpdateDisplay: the summoned
		/// pair for level above zero, the summon-ready pair for level zero when the pet can evolve,
		/// and the not-summoned pair for level zero otherwise.
		/// </summary>
		protected RxUI3DElement m_frameSummoned;
		protected RxUI3DElement m_bgSummoned;
		protected RxUI3DElement m_frameNotSummoned;
		protected RxUI3DElement m_bgNotSummoned;
		protected RxUI3DElement m_frameSummonReady;
		protected RxUI3DElement m_bgSummonReady;
		
		
		/// <summary>
		/// Constructor
		/// </summary>
		public RxBattlePetsListRenderer()
		{
			// Registers the same handler as the open button, so a click anywhere on the entry
			// opens the info panel.
			this.SetCallback( this.OnOpenButtonClicked );
		}
		
		
		/// <summary>
		/// A skin part was just added
		/// </summary>
		/// <param name="name">skin name</param>
		/// <param name="element">skin element</param>
		override protected void OnSkinPartAdded( string name, RxUI3DElement element )
		{
			// Names must match exactly. Any name not handled here goes to the base class.
			if (name == "nameLabel")
			{
				m_nameLabel = element as RxTextLabel;
			}
			else if (name == "qualityLabel")
			{
				// The skin must supply this part as an RxTextLabel, because the as-cast gives null
				// otherwise and the next line then dereferences it.
				m_qualityLabel = element as RxTextLabel;
				m_qualityLabel.visible = false;
			}
			else if (name == "qualityBanner")
			{
				m_qualityBanner = element as RxBitmap;
				m_qualityBanner.visible = false;
			}
			else if ( name == "cooldownLabel")
			{
				m_cooldownLabel = element as RxTextLabel;
				m_cooldownLabel.visible = false;
			}
			else if ( name == "levelLabel")
			{
				m_levelLabel = element as RxTextLabel;
				m_levelLabel.visible = false;
			}
			else if ( name == "openButton" )
			{
				m_openButton = element as RxButton;
				m_openButton.SetCallback( this.OnOpenButtonClicked );
				m_openButton.SetLocaleId( "battlepet_list_open_button" );
				m_openButton.visible = false;
			}
			else if ( name == "xpBar" )
			{
				m_xpBar = element as RxProgressBar;
				m_xpBar.SetLocaleId( "battlepet_list_xp_label" );
				m_xpBar.visible = false;
			}
			else if ( name == "evoResourceDisplay" )
			{
				m_evoResourceDisplay = element as RxCurrencyDisplay;
				// Purchasing is turned off on this display, so it only shows the amount.
				m_evoResourceDisplay.SetCanPurchase( false );
				m_evoResourceDisplay.visible = false;
			}
			else if ( name == "readyLabel" )
			{
				m_readyLabel = element as RxTextLabel;
				m_readyLabel.visible = false;
			}
			else if ( name == "frameSummoned" )
			{
				m_frameSummoned = element;
			}
			else if ( name == "bgSummoned" )
			{
				m_bgSummoned = element;
			}
			else if ( name == "frameNotSummoned" )
			{
				m_frameNotSummoned = element;
			}
			else if ( name == "bgNotSummoned" )
			{
				m_bgNotSummoned = element;
			}
			else if ( name == "frameSummonReady" )
			{
				m_frameSummonReady = element;
			}
			else if ( name == "bgSummonReady" )
			{
				m_bgSummonReady = element;
			}
			else
			{
				base.OnSkinPartAdded(name, element);
			}
		}
		
		
		/// <summary>
		/// Children created loading
		/// </summary>
		/// <param name="success">True if loaded</param>
		override protected void OnChildrenCreated( bool success )
		{
			base.OnChildrenCreated( success );
			
			// A failed load skips both steps, leaving every part in its initial hidden state.
			if ( success )
			{
				this.InitializeHero();
				this.UpdateDisplay();
			}
		}
		
		
		/// <summary>
		/// Added to stage
		/// </summary>
		override protected void OnAddedToStage()
		{
			base.OnAddedToStage();
			// Covers the case where the local hero does not exist yet when the children are
			// created, so the evolution display gets its hero later.
			RxHero.AddGlobalEventListener( "RxLocalInitialized", OnHeroInitialized );
		}
		
		
		/// <summary>
		/// Removed from stage
		/// </summary>
		override protected void OnRemovedFromStage()
		{
			RxHero.RemoveGlobalEventListener( "RxLocalInitialized", OnHeroInitialized );
			// Stops cooldown ticking once the element is off stage. UpdateCooldown only
			// re-enqueues while stage is set.
			RxUI.RemoveElementFromUpdateQueue( this );
			
			base.OnRemovedFromStage();
		}


		/// <summary>
		/// Used to clear and all registered listeners
		/// </summary>
		override public void ResetData()
		{
			base.ResetData();

			if ( m_evoResourceDisplay != null )
			{
				m_evoResourceDisplay.Reset();
			}
		}
		
		
		/// <summary>
		/// Handles initailizing hero when locals available
		/// </summary>
		/// <param name="event">RxHeroEvent</param>
		protected virtual void OnHeroInitialized( RxHeroEvent @event )
		{
			this.InitializeHero();
		}
		
		
		/// <summary>
		/// Initialize the hero
		/// </summary>
		protected virtual void InitializeHero()
		{
			RxHeroLocal hero = RxHeroLocal.FindPlayer();
			
			// Hides the display when there is no local hero. When called from OnChildrenCreated,
			// the UpdateDisplay that follows decides the final visibility from level and quality.
			if ( m_evoResourceDisplay != null )
			{
				if ( hero != null )
				{
					m_evoResourceDisplay.SetHero( hero );
					m_evoResourceDisplay.visible = true;
				}
				else
				{
					m_evoResourceDisplay.visible = false;
				}
			}
		}
		
		
		/// <summary>
		/// Sets the data/value object
		/// </summary>
		/// <param name="value">data object</param>
		override public void SetData( object value )
		{
			// This is a reference comparison, so passing the same object again does not refresh
			// the display.
			if (value == this._data)
			{
				return;
			}
			
			// Dequeued before the swap. UpdateDisplay then calls UpdateCooldown, which enqueues
			// again only if the new pet has a cooldown. A value that is not a pet state is still
			// stored, but m_petState keeps the previous pet.
			RxUI.RemoveElementFromUpdateQueue( this );
			
			this._data = value;

			if ( this._data is game.messages.battlepets.RxBattlePets_PetState )
			{
				m_petState = this._data as game.messages.battlepets.RxBattlePets_PetState;
				this.UpdateDisplay();
			}
		}


		/// <summary>
		/// Update this UI element
		/// </summary>
		/// <param name="deltaTime">time since the last update</param>
		override public void Update( double deltaTime )
		{
			base.Update( deltaTime );
			
			// Each tick refreshes the countdown text. When it reaches zero, UpdateCooldown also
			// drops this element from the queue.
			this.UpdateCooldown();
		}
		
		
		/// <summary>
		/// Update the rendering
		/// </summary>
		virtual protected void UpdateDisplay()
		{
			if ( m_petState != null )
			{
				RxAssetCSV battlePetsCSV = game.asset.RxGlobalAssets.s_battlePetsCSV;
				
				string petGroup = battlePetsCSV.GetColString( "group", m_petState.csvRow );
				int level = battlePetsCSV.GetColInt( "level", m_petState.csvRow );
				// Passing true supplies the purchasable resource item names to the manager.
				// canEvolve is true only when no failure bits come back.
				uint evolveFailureReasons = GetEvolveFailureReasons(true);
				bool canEvolve = 0u == evolveFailureReasons;
				
				if ( m_nameLabel != null )
				{
					m_nameLabel.SetLocaleId( battlePetsCSV.GetColString( "displayName", m_petState.csvRow ) );
				}
				
				if ( m_levelLabel != null )
				{
					// A level of zero hides the label, though its text is still set.
					m_levelLabel.visible = level > 0;
					m_levelLabel.text = RxLocalizationManager.FormatNumber( level );					
				}
				
				string quality = battlePetsCSV.GetColString( "quality", m_petState.csvRow );
				
				if (m_qualityLabel != null)
				{
					string locId = RxInventoryUtils.GetLocIdForQualityIdentifier(quality);
					
					// An unknown quality is logged with the CSV row, and the quality label is
					// hidden.
					if (locId != null)
					{
						m_qualityLabel.SetLocaleId("battlepet_list_quality_format", new _root.Array(locId));
						m_qualityLabel.StyleForItemQuality(quality);
						m_qualityLabel.visible = true;
					}
					else
					{
						RxLog.Error("invalid quality for pet", new { qualityName = quality, csvRow = m_petState.csvRow });
						m_qualityLabel.visible = false;
					}
				}
				
				if( m_qualityBanner != null )
				{
					m_qualityBanner.SetColorTransform( RxUIColorUtils.GetItemBannerColorTransformForQuality( quality ) );
					m_qualityBanner.visible = true;
				}
				
				if ( m_icon != null )
				{
					string iconName = battlePetsCSV.GetColString( "icon", m_petState.csvRow );
					string iconUrl = RxItemPackageAsset.GetInventoryImageUrlFromIconName( iconName );
					
					m_icon.SetUrl( iconUrl );
					// Pets at level zero or below get the black-and-white and dark matrices. Any
					// other level removes both, so a reused renderer loses the tint when it shows
					// a hatched pet.
					if ( level > 0 )
					{
						m_icon.RemoveColorMatrix( RxColorMatrixConstants.BLACK_AND_WHITE_FILTER );
						m_icon.RemoveColorMatrix( RxColorMatrixConstants.DARK_TRANSFORM );
					}
					else
					{
						m_icon.AddColorMatrix( RxColorMatrixConstants.BLACK_AND_WHITE_FILTER );
						m_icon.AddColorMatrix( RxColorMatrixConstants.DARK_TRANSFORM );
					}
					m_icon.visible = true;
				}
				
				if ( m_xpBar != null )
				{
					// Hidden first, so pets at level zero keep it hidden.
					m_xpBar.visible = false;
					
					if ( level > 0 )
					{
						string xpToNextLevel = "xpToNextLevel";
						int xpForNextLevel = battlePetsCSV.GetColInt( xpToNextLevel, m_petState.csvRow );
						
						// Example: xpToNextLevel 500 with currentXP 120 shows 120 of 500. A value
						// of 0 or less is treated as max level and shows a full 1-of-1 bar with
						// the max-level format.
						if (xpForNextLevel > 0)
						{
							m_xpBar.maxValue = xpForNextLevel;
							m_xpBar.value = m_petState.currentXP;
							m_xpBar.SetValueLabelFormat("battlepet_list_xp_progress");
						}
						else
						{
							m_xpBar.maxValue = 1;
							m_xpBar.value = 1;
							m_xpBar.SetValueLabelFormat("battlepet_list_xp_progress_max_level");
						}
						
						m_xpBar.visible = true;
					}
				}
				
				if ( m_evoResourceDisplay != null )
				{
					m_evoResourceDisplay.visible = false;
					
					// Shown for an unhatched pet, or when CompareQuality reports the current
					// quality as lower than maxQuality. For a group named wolf, the currency item
					// becomes battlepet_evolution_wolf, and the amount comes from
					// GetEvolutionResourceAmount, wired to the manager with the stateReceived
					// name.
					if ( level == 0 || RxInventoryUtils.CompareQuality(quality, m_petState.maxQuality) < 0 )
					{
						string loyaltyResition = "battlepet_evolution_" + petGroup;
						m_evoResourceDisplay.SetCurrencyItemName( loyaltyResition );
						m_evoResourceDisplay.SetCustomCurrencyData( RxBattlePetsManager.instance, "stateReceived", GetEvolutionResourceAmount );
						m_evoResourceDisplay.visible = true;
					}
				}
				
				if ( m_readyLabel != null )
				{
					// Level zero or below shows the hatch text, and any higher level shows the
					// evolve text. The label is visible only when nothing blocks evolution.
					m_readyLabel.SetLocaleId( level <= 0 ? "battlepet_list_ready_hatch" : "battlepet_list_ready_evolve" );
					m_readyLabel.visible = canEvolve;
				}
				
				// Example: level 3 gives summoned. Level 0 with no failure bits gives
				// summon-ready. Level 0 with any failure bit gives not-summoned.
				bool isSummoned = level > 0;
				bool isSummonReady = level == 0 && canEvolve;
				bool isNotSummoned = level == 0 && !canEvolve;
				
				if ( m_frameSummoned != null )
				{
					m_frameSummoned.visible = isSummoned;
				}
				
				if ( m_bgSummoned != null )
				{
					m_bgSummoned.visible = isSummoned;
				}
				
				if ( m_frameNotSummoned != null )
				{
					m_frameNotSummoned.visible = isNotSummoned;
				}
				
				if ( m_bgNotSummoned != null )
				{
					m_bgNotSummoned.visible = isNotSummoned;
				}
				
				if ( m_frameSummonReady != null )
				{
					m_frameSummonReady.visible = isSummonReady;
				}
				
				if ( m_bgSummonReady != null )
				{
					m_bgSummonReady.visible = isSummonReady;
				}
				
				// The && short-circuits, so CanFuse is not called when there are no fusion items.
				// The counter is 1 if the pet can evolve, fuse or upgrade any skill, and 0
				// otherwise.
				bool canFuse = RxBattlePetsManager.instance.GetAvailableFusionItems().length > 0 &&
				RxBattlePetsManager.instance.CanFuse( petGroup );
				bool canUpgradeAnySkill = RxBattlePetsManager.instance.CanUpgradeAnySkill( petGroup );
				if ( canEvolve || canFuse || canUpgradeAnySkill )
				{
					this.SetCounterValue( 1, true );
				}
				else
				{
					this.SetCounterValue( 0, true );
				}
				
				this.UpdateCooldown();
			}
		}
		
		
		/// <summary>
		/// Updates the summon ability cooldown
		/// </summary>
		virtual protected void UpdateCooldown()
		{
			if ( m_petState != null )
			{
				// Stays 0, meaning no cooldown, when there is no local hero or when the summon
				// ability is not in the abilities CSV (or in the PVP abilities CSV during PVP).
				double remainingCooldown = 0;
				RxHeroLocal hero = RxHeroLocal.FindPlayer();
				
				if ( hero != null )
				{
					RxAssetCSV battlePetsCSV = game.asset.RxGlobalAssets.s_battlePetsCSV;
					string groupOfCsv = battlePetsCSV.GetColString( "group", m_petState.csvRow );
					string heroSummonAbility = battlePetsCSV.GetColString( "heroSummonAbility", m_petState.csvRow );
					
					if ( game.asset.RxGlobalAssets.s_abilitiesCSV.RowExists( heroSummonAbility ) ||
						( RxMaster.IsPVP() && game.asset.RxGlobalAssets.s_pvpabilitiesCSV.RowExists( heroSummonAbility ) ) )
					{
						// The cooldown is looked up by the pet's group, not by the ability name.
						remainingCooldown = hero.GetRemainingCooldown( groupOfCsv );
					}
				}
				
				// True when no cooldown time remains (0 or less). The label shows only when it is
				// false.
				bool summonOnCooldown = remainingCooldown <= 0;
				
				if ( m_cooldownLabel != null )
				{
					m_cooldownLabel.visible = !summonOnCooldown;
					// The int cast truncates, so 12.7 seconds displays as 12. The text is set even
					// while the label is hidden.
					m_cooldownLabel.SetText( engine.localization.RxLocalizedDate.SecondsFormattedWithPreset(  (int)remainingCooldown, 11 ) );
				}
				
				// Enqueuing requires stage, so a renderer that is not on stage is never ticked.
				if ( summonOnCooldown )
				{
					RxUI.RemoveElementFromUpdateQueue( this );
				}
				else if ( this.stage != null )
				{
					RxUI.AddElementToUpdateQueue( this );
				}
			}
		}
		
		
		/// <summary>
		/// Open Button was clicked
		/// </summary>
		virtual protected void OnOpenButtonClicked()
		{
			// The panel is shown before it is looked up by the battlepets_info name. If that
			// lookup is not an RxBattlePetsInfoPanel, the pet state is not passed on.
			Rx3DDialogManager.instance.ShowBattlePetInfoPanel();
			
			RxBattlePetsInfoPanel panel = Rx3DDialogManager.instance.GetDialogByName( "battlepets_info" ) as RxBattlePetsInfoPanel;
			
			if ( panel != null )
			{
				panel.SetPetState( m_petState );
			}
		}
		
		
		/// <summary>
		/// A pet's state was received
		/// </summary>
		/// <param name="event">RxBattlePetsEvent</param>
		virtual protected void OnStateReceived(RxBattlePetsEvent @event)
		{
			// Fetches the manager's current state for this pet's group and hands it to SetData,
			// which skips the refresh if it is the same object.
			if ( m_petState != null )
			{
				RxAssetCSV battlePetsCSV = game.asset.RxGlobalAssets.s_battlePetsCSV;
				
				string petGroup = battlePetsCSV.GetColString( "group", m_petState.csvRow );
				
				this.SetData( RxBattlePetsManager.instance.GetPet( petGroup ) );
			}
		}
		
		
		/// <summary>
		/// Evolution resource amount
		/// </summary>
		virtual public int GetEvolutionResourceAmount()
		{
			if ( m_petState != null )
			{
				// This value feeds the evolution resource display through the callback registered
				// in UpdateDisplay. It returns 0 when there is no pet.
				return m_petState.numEvolutionResource;
			}
			
			return 0;
		}
		
		
		/// <summary>
		/// Returns the failure reasons that prevent this pet from evolving
		/// </summary>
		/// <param name="exemptItems">True to ignore purchasable items</param>
		/// <returns>Evolve failure reasons</returns>
		virtual protected uint GetEvolveFailureReasons( bool exemptItems = false )
		{
			// m_petState is read without a null check, so callers must have set a pet.
			// UpdateDisplay only calls this inside its own null check.
			RxAssetCSV battlePetsCSV = game.asset.RxGlobalAssets.s_battlePetsCSV;
			string groupOfCsv = battlePetsCSV.GetColString( "group", m_petState.csvRow );
			
			// With exemptItems true, the purchasable resource item names are passed to the
			// manager. Otherwise only the group is passed.
			if ( exemptItems )
			{
				return RxBattlePetsManager.instance.GetEvolveFailureReasons( groupOfCsv, RxBattlePetsManager.GetPurchasableResourceItemNames() );
			}
			else
			{
				return RxBattlePetsManager.instance.GetEvolveFailureReasons( groupOfCsv );
			}
		}
	}
}
