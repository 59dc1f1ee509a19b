/*
 * Drives a tournament jewel-exchange panel. Skin parts are captured by name as the UI builds.
 * After that, InitializeElement, quality tab clicks and server exchange responses all go through
 * UpdateQuality, which sets m_quality, refreshes the two reward slots via UpdateRewards and
 * redraws every jewel holder via UpdateJewelDisplay. Each holder's slot number picks a "mapN"
 * column from the tournament config row, and that value plus a quality letter and a level from 1
 * to 5 forms inventory item names such as attribute_shard_<map>_<letter>_<level>. Clicking a
 * holder records the selected jewel and enables fusion or evolution, which pass that item to the
 * enchanting dialog.
 */
using System;
using PlayScript;
using PlayScript.Expando;


using _root;
using engine.core;
using engine.localization;
using game.actor;
using game.asset;
using game.inventory;
using game.localization;
using game.network;
using game.specialevents;
using game.ui3d.core;

namespace game.ui3d.controls {
	/// <summary>
	/// All skin parts must be attached before InitializeElement or any Update method runs. Those
	/// methods dereference the labels, backgrounds, buttons and reward slots without null checks.
	/// </summary>
	public class RxTournamentJewelElement : RxXFLElement
	{
	#region Methods

		/// <summary>
		/// The constructor arguments are not used, and the base is built with fixed values. The
		/// holder vector is created fixed-length from the tournamentExpectedNumberOfJewelHolders
		/// launch parameter, so only holders numbered 1 to that count can be stored.
		/// </summary>
		public RxTournamentJewelElement( string label = null, string mode = null, flash.text.TextFormat textFormat = null, string labelPlacement = null ) : base(null, null, false, 0)
		{
				m_expectedNumberOfJewelHolders = -1;
				m_expectedNumberOfJewelHolders = RxLaunchParameters.GetInt("tournamentExpectedNumberOfJewelHolders");

				// QUALITY_WORDS and QUALITY_LETTERS share the quality index 0 to 4 used by
				// m_quality and by the quality buttons' callback arguments. The words build reward
				// item names and the letters build jewel item names.
				QUALITY_WORDS = new _root.Array();
				QUALITY_WORDS[0] = ((object)("superior"));
				QUALITY_WORDS[1] = ((object)("epic"));
				QUALITY_WORDS[2] = ((object)("legendary"));
				QUALITY_WORDS[3] = ((object)("artifact"));
				QUALITY_WORDS[4] = ((object)("relic"));

				QUALITY_LETTERS = new _root.Array();
				QUALITY_LETTERS[0] = ((object)("s"));
				QUALITY_LETTERS[1] = ((object)("e"));
				QUALITY_LETTERS[2] = ((object)("l"));
				QUALITY_LETTERS[3] = ((object)("a"));
				QUALITY_LETTERS[4] = ((object)("r"));

				m_rollOverCursor = ((string)("interactive"));
				m_cursorPriority = 1;

				// The reward names stay empty until UpdateRewards fills them from the config row.
				m_reward1Name = string.Empty;
				m_reward2Name = string.Empty;

				m_jewelHolders = new Vector<RxTournamentJewelHolder>( (uint)(m_expectedNumberOfJewelHolders), true );

				// The expert-tier flag decides whether the relic tab is shown and clickable. It
				// also raises the highest quality that can still evolve in OnJewelClicked from 3
				// to 4.
				m_tier4unlocked = RxLaunchParameters.GetBoolean("unlockExpertTournaments");
		}

	//______________________________________________________________________
	//                                                            SKIN PARTS
	//______________________________________________________________________

		protected override void OnSkinPartAdded (string name, RxUI3DElement element)
		{
			// Matches any part whose name begins with the jewel holder prefix by comparing only
			// the prefix-length characters, so "jewelHolder3" and "jewelHolder12" both land here.
			if ( global::System.String.Compare( name, 0, JEWEL_HOLDER_PREFIX, 0, JEWEL_HOLDER_PREFIX.Length ) == 0 )
			{
				var jewelHolder = element as RxTournamentJewelHolder;
				if( jewelHolder != null )
				{
					int jewelNumber;
					// The suffix after the prefix becomes the jewel number. If it does not parse,
					// TryParse leaves 0, which fails the range check and hides the holder.
					// Example: "jewelHolder3" gives 3, which is stored at index 2 with 3 as its
					// click argument.
					int.TryParse( name.Substring( JEWEL_HOLDER_PREFIX.Length ), out jewelNumber );
					if( (jewelNumber >= 1) && (jewelNumber <= m_expectedNumberOfJewelHolders) )
					{
						jewelHolder.SetCallback( new Action<int>(this.OnJewelClicked), Array_fn.Array( new int [] {jewelNumber} ) );
						m_jewelHolders[jewelNumber-1] = jewelHolder;
					}
					else {
						// Holders numbered outside 1 to m_expectedNumberOfJewelHolders are hidden
						// and never stored, so UpdateJewelDisplay treats their slots as missing.
						jewelHolder.visible = false;
					}
				}
			}
			else if ( name == ((string)("enchantJewelsButton")) )
			{
				m_enchantJewelsButton = element as RxButton;
				m_enchantJewelsButton.SetCallback( new Action(this.OnEnchantingButtonClicked), null );
				m_enchantJewelsButton.SetLocaleId( "button_label_tournament_enchant" );
			}
			else if ( name == ((string)("fuseJewelsButton")) )
			{
				m_fuseJewelsButton = element as RxButton;
				m_fuseJewelsButton.visible = true;
				m_fuseJewelsButton.SetCallback( new Action(this.OnFusionButtonClicked), null );
				m_fuseJewelsButton.SetLocaleId( "button_label_tournament_fuse" );
			}
			else if ( name == ((string)("evolveJewelsButton")) )
			{
				m_evolveJewelsButton = element as RxButton;
				m_evolveJewelsButton.visible = true;
				m_evolveJewelsButton.SetCallback( new Action(this.OnEvolutionButtonClicked), null );
				m_evolveJewelsButton.SetLocaleId( "button_label_tournament_evolve" );
			}
			else if ( name == ((string)("superiorQualitySelectButton")) )
			{
				m_superiorQualitySelectButton = element as RxButton;
				// The callback argument is the quality index. It is 0 here and 1 to 4 for the
				// epic, legendary, artifact and relic tabs, matching the QUALITY_LETTERS order.
				m_superiorQualitySelectButton.SetCallback( new Action<int>(this.OnQualityButtonClicked), Array_fn.Array( new uint [] {0} ) );
				m_superiorQualitySelectButton.SetCounterValue( 0, true );
				m_superiorQualitySelectButton.SetLocaleId( "label_tournament_superior_quality" );
			}
			else if ( name == ((string)("epicQualitySelectButton")) )
			{
				m_epicQualitySelectButton = element as RxButton;
				m_epicQualitySelectButton.SetCallback( new Action<int>(this.OnQualityButtonClicked), Array_fn.Array( new uint [] {1} ) );
				m_epicQualitySelectButton.SetCounterValue( 0, true );
				m_epicQualitySelectButton.SetLocaleId( "label_tournament_epic_quality" );
			}
			else if ( name == ((string)("legendaryQualitySelectButton")) )
			{
				m_legendaryQualitySelectButton = element as RxButton;
				m_legendaryQualitySelectButton.SetCallback( new Action<int>(this.OnQualityButtonClicked), Array_fn.Array( new uint [] {2} ) );
				m_legendaryQualitySelectButton.SetCounterValue( 0, true );
				m_legendaryQualitySelectButton.SetLocaleId( "label_tournament_legendary_quality" );
			}
			else if ( name == ((string)("artifactQualitySelectButton")) )
			{
				m_artifactQualitySelectButton = element as RxButton;
				m_artifactQualitySelectButton.SetCallback( new Action<int>(this.OnQualityButtonClicked), Array_fn.Array( new uint [] {3} ) );
				m_artifactQualitySelectButton.SetCounterValue( 0, true );
				m_artifactQualitySelectButton.SetLocaleId( "label_tournament_artifact_quality" );
			}
			else if ( name == ((string)("relicQualitySelectButton")) )
			{
				m_relicQualitySelectButton = element as RxButton;
				m_relicQualitySelectButton.SetCounterValue( 0, true );
				m_relicQualitySelectButton.SetLocaleId( "label_tournament_relic_quality" );
				// Without the expert flag the relic tab stays hidden and gets no callback, so it
				// cannot change m_quality. OnChildrenCreated then recenters the tab strip.
				m_relicQualitySelectButton.visible = m_tier4unlocked;
				if( m_tier4unlocked ){
					m_relicQualitySelectButton.SetCallback( new Action<int>(this.OnQualityButtonClicked), Array_fn.Array( new uint [] {4} ) );
				}
			}
			else if ( name == ((string)("qualityTabs")) )
			{
				m_qualityTabs = element;
			}
			else if ( name == ((string)("superiorBackground")) )
			{
				m_superiorBackground = element as RxBitmap;
			}
			else if ( name == ((string)("superiorBackground1")) )
			{
				m_superiorBackground1 = element as RxBitmap;
			}
			else if ( name == ((string)("epicBackground")) )
			{
				m_epicBackground = element as RxBitmap;
			}
			else if ( name == ((string)("epicBackground1")) )
			{
				m_epicBackground1 = element as RxBitmap;
			}
			else if ( name == ((string)("legendaryBackground")) )
			{
				m_legendaryBackground = element as RxBitmap;
			}
			else if ( name == ((string)("legendaryBackground1")) )
			{
				m_legendaryBackground1 = element as RxBitmap;
			}
			else if ( name == ((string)("artifactBackground")) )
			{
				m_artifactBackground = element as RxBitmap;
			}
			else if ( name == ((string)("artifactBackground1")) )
			{
				m_artifactBackground1 = element as RxBitmap;
			}
			else if ( name == ((string)("relicBackground")) )
			{
				m_relicBackground = element as RxBitmap;
			}
			else if ( name == ((string)("relicBackground1")) )
			{
				m_relicBackground1 = element as RxBitmap;
			}
			else if ( name == ((string)("rewardsHeader")) )
			{
				m_rewardsHeader = element as RxTextLabel;
			}
			else if ( name == ((string)("jewelsHeader")) )
			{
				m_jewelsHeader = element as RxTextLabel;
				m_jewelsHeader.SetLocaleId("label_tournament_jewel_exchange_hint", null, false);
			}
			else if ( name == ((string)("jewelCountLabel")) )
			{
				m_jewelCountLabel = element as RxTextLabel;
				// Starts at 0 collected out of the expected holder count. UpdateJewelDisplay later
				// replaces both numbers with counts taken from the config row.
				m_jewelCountLabel.SetLocaleId("label_emma_total_jewel_count", Array_fn.Array( new int [] {0, m_expectedNumberOfJewelHolders} ), false);
			}
			else if ( name == ((string)("jewelsCollectedTitle")) )
			{
				m_jewelsCollectedTitle = element as RxTextLabel;
			}
			else if ( name == ((string)("maxRewardLabel")) )
			{
				m_maxRewardLabel = element as RxTextLabel;
				m_maxRewardLabel.SetLocaleId("label_tournament_max_reward_collected", null, false);
				// Stays hidden until UpdateJewelDisplay finds the turn-in cap reached.
				m_maxRewardLabel.visible = false;
			}
			else if ( name == ((string)("timeRemainingField")) )
			{
				m_timeRemainingField = element as RxTextLabel;
			}
			else if ( name == ((string)("titleLabel")) )
			{
				m_titleLabel = element as RxTextLabel;
			}
			else if ( name == ((string)("reward1")) )
			{
				m_reward1 = element as RxEquipmentSlot;
				// Both reward slots get the same flag set and large icons. Their contents come
				// from UpdateRewards.
				m_reward1.ConfigureFlags( 49701 );
				m_reward1.SetAutoLayout( true );
				m_reward1.SetUseLargeItemIcons( true );
			}
			else if ( name == ((string)("reward2")) )
			{
				m_reward2 = element as RxEquipmentSlot;
				m_reward2.ConfigureFlags( 49701 );
				m_reward2.SetAutoLayout( true );
				m_reward2.SetUseLargeItemIcons( true );
			}
			else if ( name == ((string)("claimButton")) )
			{
				m_claimButton = element as RxButton;
				m_claimButton.SetCallback( new Action(this.OnClaimButtonClicked), null );
				m_claimButton.SetLocaleId( "label_tournament_jewel_claim" );
			}
		}

		protected override void OnChildrenCreated(bool success)
		{
				base.OnChildrenCreated(success);

				// Since the relic button is a skin part, but it might not be visible,
				// we have to auto adjust the layout here as we don't do that at the skin layout time.
				if( m_qualityTabs != null && m_relicQualitySelectButton != null && m_artifactQualitySelectButton != null && ! m_relicQualitySelectButton.visible ){
					// Shifts the tabs right by half the space the hidden relic tab would have
					// used: its width plus the gap after the artifact tab. Example: with the
					// artifact tab at x=200, width 80, and the relic tab at x=300, width 80, the
					// gap is 20, so the strip moves (80+20)/2 = 50.
					m_qualityTabs.x += (m_relicQualitySelectButton.width + ( m_relicQualitySelectButton.x - (m_artifactQualitySelectButton.x + m_artifactQualitySelectButton.width ) )) / 2;
				}
		}
		
		protected override void CleanUpSkinParts ()
		{
		}

		/// <summary>
		/// Resolves the name "firstFusibleJewel" by searching the holders rather than by skin part.
		/// Every other name goes to the base lookup.
		/// </summary>
		public override RxUI3DElement getChildByName(string name)
		{
			if( name == "firstFusibleJewel" )
			{
				// Find a jewel holder that has a fusible jewel. First come first serve.
				int tournamentConfigRow = GetTournamentConfigRow();
				// Holders are scanned in slot order. A holder qualifies when its map is
				// configured, its highest owned level at the current quality is below 5, and at
				// least one copy exists at that level. Returns null when no holder qualifies.
				for( int i=0; i<m_jewelHolders.length; i++ )
				{
					if( m_jewelHolders[i] == null ){
						continue;
					}

					int jewelNumber = i + 1;
					string tournamentPrefix = RxGlobalAssets.s_tournamentconfigCSV.GetColString( "map" + global::System.Convert.ToString(jewelNumber), tournamentConfigRow);
					if( tournamentPrefix == string.Empty || tournamentPrefix == null ){
						continue;
					}

					string jewelPrefix = "attribute_shard_" + tournamentPrefix + "_";
					int highestLevelOwned = GetHighestLevelOwnedForJewelType( jewelPrefix, m_quality );
					int inventoryNumber = GetInventoryNumberForJewelTypeAndLevel( jewelPrefix, m_quality, highestLevelOwned );							
					if( highestLevelOwned < 5 && inventoryNumber > 0 ){
						return m_jewelHolders[i];
					}
				}
				return null;
			}
			else
			{
				return base.getChildByName(name);
			}
		}

		/// <summary>
		/// Stores the owning dialog so the enchant, fuse and evolve buttons can hide it after
		/// opening the enchanting dialog.
		/// </summary>
		public virtual void SetParent( RxDialog parent )
		{
			m_parentDialog = parent;
		}

		/// <summary>
		/// Clears the highlight on every stored holder. Callers follow this with OnJewelClicked so
		/// a single holder is selected again.
		/// </summary>
		private void ResetJewelSelection()
		{
			for( int i=0; i<m_jewelHolders.length; i++ )
			{
				if( m_jewelHolders[i] != null ){
					m_jewelHolders[i].SetJewelSelected( false );
				}
			}
		}

		private void OnJewelClicked( int jewelNumber )
		{
			// The guards run in this order: range, missing holder, unconfigured map. Each one logs
			// and returns before the selection is touched, leaving the previous highlight, button
			// states and m_selectedJewel unchanged.
			if( jewelNumber < 1 || jewelNumber > m_jewelHolders.length )
			{
				RxLog.Error("RxTournamentJewelElement::OnJewelClicked called with out of range jewelNumer=" + global::System.Convert.ToString(jewelNumber));
				return;
			}

			int tournamentConfigRow = GetTournamentConfigRow();

			if( m_jewelHolders[jewelNumber-1] == null )
			{
				RxLog.Error("RxTournamentJewelElement::OnJewelClicked There is no jewelHolder for jewelNumber=" + global::System.Convert.ToString(jewelNumber));
				return;
			}

			string tournamentPrefix = RxGlobalAssets.s_tournamentconfigCSV.GetColString( "map" + global::System.Convert.ToString(jewelNumber), tournamentConfigRow);
			if( tournamentPrefix == string.Empty || tournamentPrefix == null ){
				RxLog.Error("RxTournamentJewelElement::OnJewelClicked couldn't find a tournamentPrefix for map" + global::System.Convert.ToString(jewelNumber) + ", tournamentConfigRow=" + global::System.Convert.ToString(tournamentConfigRow) );
				return;
			}

			ResetJewelSelection();
			m_jewelHolders[jewelNumber-1].SetJewelSelected( true );
			
			string jewelPrefix = "attribute_shard_" + tournamentPrefix + "_";
			int highestLevelOwned = GetHighestLevelOwnedForJewelType( jewelPrefix, m_quality );
			// Evolution is offered only below the top quality, which is 3 normally and 4 when
			// expert tournaments are unlocked.
			uint maxQuality = !m_tier4unlocked ? (uint)3 : (uint)4;

			// With nothing owned, both actions are disabled and the selection falls back to the
			// level 1 item name. Example: map prefix "foo" at quality 1 gives
			// attribute_shard_foo_e_1.
			if( highestLevelOwned == 0 )
			{
				m_fuseJewelsButton.enabled = false;
				m_evolveJewelsButton.enabled = false;
				m_selectedJewel = jewelPrefix + QUALITY_LETTERS[m_quality] + "_1";
			}
			else if ( highestLevelOwned == 5 && m_quality != maxQuality )
			{
				m_fuseJewelsButton.enabled = false;
				m_evolveJewelsButton.enabled = true;
				m_selectedJewel = jewelPrefix + QUALITY_LETTERS[m_quality] + "_" + highestLevelOwned;
			}
			else if( highestLevelOwned < 5 )
			{
				m_fuseJewelsButton.enabled = true;
				m_evolveJewelsButton.enabled = false;
				m_selectedJewel = jewelPrefix + QUALITY_LETTERS[m_quality] + "_" + highestLevelOwned;
			}
		}

		/// <summary>
		/// Registered with the transaction server in OnAddedToStage. A failureFlags value of
		/// exactly 1 triggers a full refresh of the current quality, which re-reads inventory for
		/// rewards and holders. Any other value is ignored here.
		/// </summary>
		public virtual void OnTournamentExchangeResponse( game.messages.crafting.RxTournament_ExchangeResponse msg )
		{
			if( msg.failureFlags == 1 ){
				UpdateQuality(m_quality);
			}
		}

		/// <summary>
		/// Sets up the panel at the superior quality. UpdateQuality(0) must come first because it
		/// sets m_quality, which the reward refresh, the jewel click and the display update all
		/// read.
		/// </summary>
		public virtual void InitializeElement()
		{
			if( m_rewardsHeader != null ){
				m_rewardsHeader.SetLocaleId("label_emma_jewel_superior_reward", null, false);
			}

			if( m_jewelsCollectedTitle != null ){
				m_jewelsCollectedTitle.SetLocaleId("label_emma_jewels_collected_title_superior", null, false);
			}

			UpdateQuality( 0 );

			RxHeroLocal localPlayer = game.network.RxJoin.GetLocalHero();
			if( localPlayer != null ){
				uint playerClass = localPlayer.GetPlayerClass();
				int playerLevel = localPlayer.GetLevel();
				UpdateRewards( playerClass, playerLevel, m_quality );
			}

			ResetJewelSelection();
			// Selecting jewel 1 sets the fuse and evolve button states and m_selectedJewel. If
			// map1 is not configured, it only logs and leaves them as they were.
			OnJewelClicked(1);

			UpdateJewelDisplay();
		}

		/// <summary>
		/// Fills m_reward1Name, m_reward2Name and both reward slots for a quality. When the config
		/// row has a rewardPrefix, names are built from that prefix, the quality word, a
		/// class-specific id root and the clamped player level. Otherwise they are read directly
		/// from per-quality columns.
		/// </summary>
		private void UpdateRewards( uint playerClass, int playerLevel, int quality )
		{
			int tournamentConfigRow = GetTournamentConfigRow();

			game.network.RxItemRecord itemRecord1 = default(game.network.RxItemRecord);
			game.network.RxItemRecord itemRecord2 = default(game.network.RxItemRecord);

			string rewardPrefix = RxGlobalAssets.s_tournamentconfigCSV.GetColString("rewardPrefix", tournamentConfigRow);
			if( rewardPrefix != null && rewardPrefix != string.Empty )
			{
				rewardPrefix += "_";

				string rewardId1Root = null;
				string rewardId2Root = null;
				int minPlayerLevel = 0;
				int maxPlayerLevel = 0;

				//NOTE:
				// We assume rewards are different per class (3 outcomes)

				if( quality == (int)game.messages.mission.RxTournament_JewelQualities.SUPERIOR ){
					// The level is clamped into a per-quality window before it becomes part of the
					// item name. Example: EPIC uses 20 to 40, so a level 45 hero gets a name
					// ending in _40 and a level 12 hero one ending in _20.
					minPlayerLevel = 20;
					maxPlayerLevel = 30;
				}
				else if( quality == (int)game.messages.mission.RxTournament_JewelQualities.EPIC ){
					minPlayerLevel = 20;
					maxPlayerLevel = 40;
				}
				else if( quality == (int)game.messages.mission.RxTournament_JewelQualities.LEGENDARY ){
					minPlayerLevel = 20;
					maxPlayerLevel = 60;
				}
				else if( quality == (int)game.messages.mission.RxTournament_JewelQualities.ARTIFACT ){
					minPlayerLevel = 20;
					maxPlayerLevel = 60;
				}
				else if( quality == (int)game.messages.mission.RxTournament_JewelQualities.RELIC ){
					minPlayerLevel = 20;
					maxPlayerLevel = 60;
				}

				if( playerLevel < minPlayerLevel ){
					playerLevel = minPlayerLevel;
				}
				else if( playerLevel > maxPlayerLevel ){
					playerLevel = maxPlayerLevel;
				}

				// A class other than these three leaves both roots null, and the concatenation
				// below turns each one into a bare underscore.
				if ( playerClass == (uint)game.asset.RxGlobalConsts.KNIGHT_CLASS ){		// KNIGHT
					rewardId1Root = RxGlobalAssets.s_tournamentconfigCSV.GetColString("knightRewardId1", tournamentConfigRow);
					rewardId2Root = RxGlobalAssets.s_tournamentconfigCSV.GetColString("knightRewardId2", tournamentConfigRow);
				}
				else if ( playerClass == (uint)game.asset.RxGlobalConsts.ARCHER_CLASS ){	// ARCHER
					rewardId1Root = RxGlobalAssets.s_tournamentconfigCSV.GetColString("archerRewardId1", tournamentConfigRow);
					rewardId2Root = RxGlobalAssets.s_tournamentconfigCSV.GetColString("archerRewardId2", tournamentConfigRow);
				}
				else if ( playerClass == (uint)game.asset.RxGlobalConsts.WIZARD_CLASS ){	// WIZARD
					rewardId1Root = RxGlobalAssets.s_tournamentconfigCSV.GetColString("wizardRewardId1", tournamentConfigRow);
					rewardId2Root = RxGlobalAssets.s_tournamentconfigCSV.GetColString("wizardRewardId2", tournamentConfigRow);
				}

				rewardId1Root = rewardId1Root + "_";
				rewardId2Root = rewardId2Root + "_";

				// Example: rewardPrefix "foo", quality 1, root "bar" and level 35 give "foo_" +
				// "epic" + "_" + "bar_" + 35 = foo_epic_bar_35.
				m_reward1Name = rewardPrefix + QUALITY_WORDS[quality] + "_" + rewardId1Root + playerLevel;
				m_reward2Name = rewardPrefix + QUALITY_WORDS[quality] + "_" + rewardId2Root + playerLevel;

				itemRecord1 = game.network.RxItemRecord.CreateFromObject( rewardPrefix + QUALITY_WORDS[quality] + "_" + rewardId1Root + playerLevel );
				itemRecord2 = game.network.RxItemRecord.CreateFromObject( rewardPrefix + QUALITY_WORDS[quality] + "_" + rewardId2Root + playerLevel );
			}
			else
			{
				// This path reads ready-made item names from columns ending in the quality letter.
				// A quality outside the five leaves the names as they were and the item records at
				// their defaults.
				if ( quality == (int)game.messages.mission.RxTournament_JewelQualities.SUPERIOR ){
					m_reward1Name = RxGlobalAssets.s_tournamentconfigCSV.GetColString("jewelReward1_s", tournamentConfigRow);
					m_reward2Name = RxGlobalAssets.s_tournamentconfigCSV.GetColString("jewelReward2_s", tournamentConfigRow);

					itemRecord1 = game.network.RxItemRecord.CreateFromObject( RxGlobalAssets.s_tournamentconfigCSV.GetColString("jewelReward1_s", tournamentConfigRow) );
					itemRecord2 = game.network.RxItemRecord.CreateFromObject( RxGlobalAssets.s_tournamentconfigCSV.GetColString("jewelReward2_s", tournamentConfigRow) );
				}
				else if ( quality == (int)game.messages.mission.RxTournament_JewelQualities.EPIC ){
					m_reward1Name = RxGlobalAssets.s_tournamentconfigCSV.GetColString("jewelReward1_e", tournamentConfigRow);
					m_reward2Name = RxGlobalAssets.s_tournamentconfigCSV.GetColString("jewelReward2_e", tournamentConfigRow);

					itemRecord1 = game.network.RxItemRecord.CreateFromObject( RxGlobalAssets.s_tournamentconfigCSV.GetColString("jewelReward1_e", tournamentConfigRow) );
					itemRecord2 = game.network.RxItemRecord.CreateFromObject( RxGlobalAssets.s_tournamentconfigCSV.GetColString("jewelReward2_e", tournamentConfigRow) );
				}
				else if ( quality == (int)game.messages.mission.RxTournament_JewelQualities.LEGENDARY ){
					m_reward1Name = RxGlobalAssets.s_tournamentconfigCSV.GetColString("jewelReward1_l", tournamentConfigRow);
					m_reward2Name = RxGlobalAssets.s_tournamentconfigCSV.GetColString("jewelReward2_l", tournamentConfigRow);

					itemRecord1 = game.network.RxItemRecord.CreateFromObject( RxGlobalAssets.s_tournamentconfigCSV.GetColString("jewelReward1_l", tournamentConfigRow) );
					itemRecord2 = game.network.RxItemRecord.CreateFromObject( RxGlobalAssets.s_tournamentconfigCSV.GetColString("jewelReward2_l", tournamentConfigRow) );
				}
				else if ( quality == (int)game.messages.mission.RxTournament_JewelQualities.ARTIFACT ){
					m_reward1Name = RxGlobalAssets.s_tournamentconfigCSV.GetColString("jewelReward1_a", tournamentConfigRow);
					m_reward2Name = RxGlobalAssets.s_tournamentconfigCSV.GetColString("jewelReward2_a", tournamentConfigRow);

					itemRecord1 = game.network.RxItemRecord.CreateFromObject( RxGlobalAssets.s_tournamentconfigCSV.GetColString("jewelReward1_a", tournamentConfigRow) );
					itemRecord2 = game.network.RxItemRecord.CreateFromObject( RxGlobalAssets.s_tournamentconfigCSV.GetColString("jewelReward2_a", tournamentConfigRow) );
				}
				else if ( quality == (int)game.messages.mission.RxTournament_JewelQualities.RELIC ){
					m_reward1Name = RxGlobalAssets.s_tournamentconfigCSV.GetColString("jewelReward1_r", tournamentConfigRow);
					m_reward2Name = RxGlobalAssets.s_tournamentconfigCSV.GetColString("jewelReward2_r", tournamentConfigRow);

					itemRecord1 = game.network.RxItemRecord.CreateFromObject( RxGlobalAssets.s_tournamentconfigCSV.GetColString("jewelReward1_r", tournamentConfigRow) );
					itemRecord2 = game.network.RxItemRecord.CreateFromObject( RxGlobalAssets.s_tournamentconfigCSV.GetColString("jewelReward2_r", tournamentConfigRow) );
				}
			}

			// Each slot's preview flag and tooltip are reset before the new record is set. Both
			// slots are dereferenced without a check, so the reward skin parts must exist.
			m_reward1.SetHasPreviewInfo( false );
			m_reward1.SetTooltip( null );
			m_reward1.SetData( itemRecord1 );
			m_reward1.SetTryToUsePreviewItemForTooltip( true );

			m_reward2.SetHasPreviewInfo( false );
			m_reward2.SetTooltip( null );
			m_reward2.SetData( itemRecord2 );
			m_reward2.SetTryToUsePreviewItemForTooltip( true );
		}

		/// <summary>
		/// Counts one exact item name in local inventory 0. Example: prefix attribute_shard_foo_,
		/// quality 2 and level 5 look up attribute_shard_foo_l_5.
		/// </summary>
		private int GetInventoryNumberForJewelTypeAndLevel( string jewelPrefix, int quality, int level )
		{
			int total = 0;
			RxInventory inventory = RxInventoryManager.GetLocalPlayerInventory(0);

			string jewelName = jewelPrefix + QUALITY_LETTERS[quality] + "_" + level;
			total += inventory.CountTotalQuantityByName( jewelName );

			return total;
		}

		/// <summary>
		/// Returns the last level from 1 to 5 with a nonzero count, or 0 when none is owned. Owned
		/// levels need not be contiguous: owning levels 2 and 4 returns 4.
		/// </summary>
		private int GetHighestLevelOwnedForJewelType( string jewelPrefix, int quality )
		{
			int highestLevelOwned = 0;
			int quantityOwed = 0;

			RxInventory inventory = RxInventoryManager.GetLocalPlayerInventory(0);
			string jewelName;

			// Find the highest level that you own
			for( int i=1; i<=5; i++ ){
				jewelName = jewelPrefix + QUALITY_LETTERS[quality] + "_" + i;
				quantityOwed = inventory.CountTotalQuantityByName( jewelName );
				if( quantityOwed > 0 ){
					highestLevelOwned = i;
				}
			}

			return highestLevelOwned;
		}

		/// <summary>
		/// Row 1 is used when no special event carries the tournament tag. Otherwise the event's
		/// tag value is looked up in the config table's first column, and the row number that
		/// lookup returns is used as is.
		/// </summary>
		public virtual int GetTournamentConfigRow()
		{
			int tournamentConfigRow = 1;
			var eventData = RxSpecialEventsManager.instance.GetEventDataForTag( "tournament" );
			
			if( eventData != null ){
				string tournamentType = RxSpecialEventsManager.instance.GetEventTagValueString(eventData.eventId);
				tournamentConfigRow = RxGlobalAssets.s_tournamentconfigCSV.GetRowNumberFromFirstColumnMapping( tournamentType );
			}

			return tournamentConfigRow;
		}

		/// <summary>
		/// Maps quality index 0 to 4 to the tournament manager's per-quality turn-in count. Any
		/// other value gives -1, which UpdateJewelDisplay treats as below every positive cap.
		/// </summary>
		public virtual int GetCurrentNumberOfTradeInsForQuality( int quality )
		{
			switch (quality)
			{
				case 0: return game.tournament.RxTournamentManager.instance.GetNumberOfSuperiorTurnIns();
				case 1: return game.tournament.RxTournamentManager.instance.GetNumberOfEpicTurnIns();
				case 2: return game.tournament.RxTournamentManager.instance.GetNumberOfLegendaryTurnIns();
				case 3: return game.tournament.RxTournamentManager.instance.GetNumberOfArtifactTurnIns();
				case 4: return game.tournament.RxTournamentManager.instance.GetNumberOfRelicTurnIns();
			}

			return -1;
		}

		/// <summary>
		/// Redraws every holder for m_quality, then the panel totals. Each holder shows its map's
		/// level 5 item as the icon, its highest owned level, and a complete mark when at least one
		/// level 5 copy is owned.
		/// </summary>
		public virtual void UpdateJewelDisplay()
		{
			int inventoryNumber = 0;
			int highestLevelOwned = 0;
			string jewelPrefix;
			int numPrefixesConfiguredToMap = 0;
			int numPrefixesAvailable = 0;
			int tournamentConfigRow = GetTournamentConfigRow();

			int currentNumberOfTurnIns = GetCurrentNumberOfTradeInsForQuality(m_quality);
			string titleLocId = RxGlobalAssets.s_tournamentconfigCSV.GetColString( "jewelTitleId", tournamentConfigRow );
			string tournamentPrefix;
			Vector<int> skippedOverNumbers = new Vector<int>();
			
			m_titleLabel.SetLocaleId( titleLocId );

			for( int i=0; i<m_jewelHolders.length; i++ )
			{
				int jewelNumber = i+1;
				string jewelMap = "map" + global::System.Convert.ToString(jewelNumber);
				RxTournamentJewelHolder jewelHolder = m_jewelHolders[i];
				if( jewelHolder == null ){
					RxLog.Warning("RxTournamentJewelElement::UpdateJewelDisplay Missing jewelHolder for jewelNumber=" + global::System.Convert.ToString(jewelNumber) );
					continue;
				}

				// Maps are expected to be filled from map1 upward. A blank column hides the holder
				// and its number is remembered; a later configured map logs the gap and resets the
				// list. Example: with map1 set, map2 blank and map3 set, reaching holder 3 logs an
				// error naming 2.
				tournamentPrefix = RxGlobalAssets.s_tournamentconfigCSV.GetColString( jewelMap, tournamentConfigRow );
				if( tournamentPrefix == string.Empty || tournamentPrefix == null ){
					skippedOverNumbers.push( jewelNumber );
					jewelHolder.visible = false;
					continue;
				}
				else if( skippedOverNumbers.length > 0 ){
					RxLog.Error("RxTournamentJewelElement::UpdateJewelDisplay discovered missing tournaments. We have tournament " + global::System.Convert.ToString(jewelNumber) + ", but skipped over: " + skippedOverNumbers.toString() );
					skippedOverNumbers = new Vector<int>();
				}

				jewelPrefix = "attribute_shard_" + tournamentPrefix + "_";

				jewelHolder.SetJewel( jewelPrefix + QUALITY_LETTERS[m_quality] + "_5" );

				inventoryNumber = GetInventoryNumberForJewelTypeAndLevel( jewelPrefix, m_quality, 5);
				highestLevelOwned = GetHighestLevelOwnedForJewelType( jewelPrefix, m_quality );

				jewelHolder.SetJewelLevel( highestLevelOwned );
				jewelHolder.SetJewelComplete( inventoryNumber > 0 );
				jewelHolder.visible = true;

				if( inventoryNumber >= 1 ){
					// numPrefixesConfiguredToMap counts holders that own a level 5 jewel, and
					// numPrefixesAvailable counts every holder with a configured map. Together
					// they feed the collected label and the claim rule.
					numPrefixesConfiguredToMap++;
				}
				numPrefixesAvailable++;
			}

			m_jewelCountLabel.SetLocaleId("label_emma_total_jewel_count", Array_fn.Array( new int [] {numPrefixesConfiguredToMap, numPrefixesAvailable} ), false);

			// A maxTurnIns of 0 or less, including the 0 default, means there is no cap. Below the
			// cap, the claim button shows and is enabled only when every configured map is
			// complete, for example 4 of 4. At or above the cap, the max-reward label replaces the
			// button.
			int maxTurnIns = RxGlobalAssets.s_tournamentconfigCSV.GetColInt( "maxTurnIns", tournamentConfigRow, 0 );
			if( maxTurnIns <= 0 || currentNumberOfTurnIns < maxTurnIns ){
				m_maxRewardLabel.visible = false;
				m_claimButton.visible = true;

				if( numPrefixesConfiguredToMap == numPrefixesAvailable ){
					m_claimButton.enabled = true;
				}
				else{
					m_claimButton.enabled = false;
				}
			}
			else{
				m_maxRewardLabel.visible = true;
				m_claimButton.visible = false;
			}
		}

		/// <summary>
		/// Refreshes the countdown from the master event named in the config row. Nothing changes
		/// when that event is missing, the field is absent or the end date is not positive.
		/// </summary>
		public virtual void UpdateElement()
		{
			int tournamentConfigRow = GetTournamentConfigRow();
			string masterEventId = RxGlobalAssets.s_tournamentconfigCSV.GetColString( "masterEventId", tournamentConfigRow );
			var eventData = RxSpecialEventsManager.instance.GetEventData( masterEventId );
			if( eventData != null ){
				double endTime = eventData.endDate;

				if( m_timeRemainingField != null && endTime > 0){
					double currentTime = RxDate.Now();
					m_timeRemainingField.text = RxLocalizationManager.GetStringByName("dialog_arena_time_remaining")+" "+RxLocalizedDate.GetDateString(endTime, currentTime);
				}
			}
		}
		
		/// <summary>
		/// Counts the completion currency across inventories 0 and 1 and claims only while that
		/// count is below the item's inventoryMax. At or above the limit, an OK-only alert is shown
		/// and no message is sent. With an inventoryMax of 0, every claim takes the alert path.
		/// </summary>
		private void OnClaimButtonClicked()
		{
			// Make sure we have enough inventory space 
			string itemShortName = "tournamentCompletionCurrency";
			
			uint invMax = RxGlobalAssets.s_itemCSV.GetMappedUInt( "inventoryMax", itemShortName, 0);
			dynamic numCurrency = game.inventory.RxInventoryManager.CountItemsInInventories( Vector_fn.Vector<string>( Array_fn.Array( new string [] {itemShortName} ) ), Vector_fn.Vector<int>( Array_fn.Array( new int [] {0,1} ) ), null );
			if( numCurrency[itemShortName] < invMax ){
				// The claim carries the current quality index. The button is disabled at once, and
				// the reward dialog opens with the names from the last UpdateRewards, without
				// waiting for a server reply.
				game.messages.mission.RxTournament_ClaimReward msg = new game.messages.mission.RxTournament_ClaimReward();
				msg.jewelQuality = (uint)m_quality;
				game.network.RxTransactionServer.instance.SendMessage( msg );
				m_claimButton.enabled = false;
				game.ui3d.core.Rx3DDialogManager.instance.ShowTournamentRewardDialog( m_reward1Name, m_reward2Name );
			}
			else {
				RxAlert alert = new RxAlert();
				alert.SetTitleId( "dialog_title_tournament_turn_in_error" );
				alert.SetMessageId( "dialog_message_tournament_turn_in_error" );
				alert.ConfigureButtonVisiblity( true, false, false, false );
				alert.SetAcceptButtonLabel( "LABEL_OK" );
				alert.SetAutoCloseOnButtonClick( true );
				alert.ShowModal();
			}
		}

		/// <summary>
		/// Switches the panel to a quality index. m_quality is set first because
		/// UpdateJewelDisplay, called last, reads it. With no local hero, rewards are computed for
		/// class 0 at level 20.
		/// </summary>
		private void UpdateQuality( int quality )
		{
			m_quality = quality;

			// Hide the background and show only the active piece
			m_superiorBackground.visible = false;
			m_superiorBackground1.visible = false;
			m_epicBackground.visible = false;
			m_epicBackground1.visible = false;
			m_legendaryBackground.visible = false;
			m_legendaryBackground1.visible = false;
			m_artifactBackground.visible = false;
			m_artifactBackground1.visible = false;

			RxHeroLocal localPlayer = game.network.RxJoin.GetLocalHero();
			uint playerClass = 0;
			uint playerLevel = 20;
			if( localPlayer != null ){
				playerClass = localPlayer.GetPlayerClass();
				playerLevel = (uint)localPlayer.GetLevel();
			}
			UpdateRewards(playerClass, (int)playerLevel, quality);

			RxButton newQualityButton = null;

			if ( quality == (int)game.messages.mission.RxTournament_JewelQualities.SUPERIOR )
			{
				m_superiorBackground.visible = true;
				m_superiorBackground1.visible = true;

				m_rewardsHeader.SetLocaleId("label_emma_jewel_superior_reward", null, false);

				m_jewelsCollectedTitle.SetLocaleId("label_emma_jewels_collected_title_superior", null, false);

				newQualityButton = m_superiorQualitySelectButton;
			}
			else if ( quality == (int)game.messages.mission.RxTournament_JewelQualities.EPIC )
			{
				m_epicBackground.visible = true;
				m_epicBackground1.visible = true;

				m_rewardsHeader.SetLocaleId("label_emma_jewel_epic_reward", null, false);

				m_jewelsCollectedTitle.SetLocaleId("label_emma_jewels_collected_title_epic", null, false);

				newQualityButton = m_epicQualitySelectButton;
			}
			else if ( quality == (int)game.messages.mission.RxTournament_JewelQualities.LEGENDARY )
			{
				m_legendaryBackground.visible = true;
				m_legendaryBackground1.visible = true;

				m_rewardsHeader.SetLocaleId("label_emma_jewel_legendary_reward", null, false);

				m_jewelsCollectedTitle.SetLocaleId("label_emma_jewels_collected_title_legendary", null, false);

				newQualityButton = m_legendaryQualitySelectButton;
			}
			else if ( quality == (int)game.messages.mission.RxTournament_JewelQualities.ARTIFACT )
			{
				m_artifactBackground.visible = true;
				m_artifactBackground1.visible = true;

				m_rewardsHeader.SetLocaleId("label_emma_jewel_artifact_reward", null, false);

				m_jewelsCollectedTitle.SetLocaleId("label_emma_jewels_collected_title_artifact", null, false);

				newQualityButton = m_artifactQualitySelectButton;
			}
			else if( quality == (int)game.messages.mission.RxTournament_JewelQualities.RELIC ){
				m_artifactBackground.visible = true;
				m_artifactBackground1.visible = true;

				m_rewardsHeader.SetLocaleId("label_emma_jewel_relic_reward", null, false);

				m_jewelsCollectedTitle.SetLocaleId("label_emma_jewels_collected_title_relic", null, false);

				newQualityButton = m_relicQualitySelectButton;
			}

			// Each of the four tabs checked here is marked selected only when it is the tab for
			// the new quality. Each is null-checked because the skin may omit it.
			if( m_superiorQualitySelectButton != null ){
				m_superiorQualitySelectButton.SetSelected( newQualityButton == m_superiorQualitySelectButton );
			}

			if( m_epicQualitySelectButton != null ){
				m_epicQualitySelectButton.SetSelected( newQualityButton == m_epicQualitySelectButton );
			}

			if( m_legendaryQualitySelectButton != null ){
				m_legendaryQualitySelectButton.SetSelected( newQualityButton == m_legendaryQualitySelectButton );
			}

			if( m_artifactQualitySelectButton != null ){
				m_artifactQualitySelectButton.SetSelected( newQualityButton == m_artifactQualitySelectButton );
			}

			UpdateJewelDisplay();
		}

		/// <summary>
		/// Changing tabs redraws the panel, then clears the highlight and reselects jewel 1 so the
		/// fuse and evolve buttons match the new quality.
		/// </summary>
		private void OnQualityButtonClicked( int quality )
		{
			UpdateQuality(quality);
			ResetJewelSelection();
			OnJewelClicked(1);
		}
		
		/// <summary>
		/// Records champion_tournament as the last panel seen and opens the enchanting dialog in
		/// main mode. It then hides the parent dialog if one was set through SetParent.
		/// </summary>
		private void OnEnchantingButtonClicked()
		{
			// Close Arena dialog and open Enchanting dialog
			game.ui3d.core.Rx3DDialogManager.instance.SetLastPanelSeen( "champion_tournament", string.Empty );
			game.ui3d.core.Rx3DDialogManager.instance.ShowEnchantingDialog( "main", null );

			if( m_parentDialog != null ){
				m_parentDialog.Hide();
			}
		}

		private void OnFusionButtonClicked()
		{
			// Close Arena dialog and open Enchanting dialog
			game.ui3d.core.Rx3DDialogManager.instance.SetLastPanelSeen( "champion_tournament", string.Empty );

			// Looks up the item named by m_selectedJewel, which OnJewelClicked set, and passes it
			// to the enchanting dialog in fusion mode.
			game.inventory.RxInventory inventory = RxInventoryManager.GetLocalPlayerInventory(0);
			game.network.RxItemRecord selectedJewelIR = inventory.GetItemByName( m_selectedJewel );
			game.ui3d.core.Rx3DDialogManager.instance.ShowEnchantingDialog( "fusion", selectedJewelIR );
			
			if( m_parentDialog != null ){
				m_parentDialog.Hide();
			}
		}

		private void OnEvolutionButtonClicked()
		{
			// Close Arena dialog and open Enchanting dialog
			game.ui3d.core.Rx3DDialogManager.instance.SetLastPanelSeen( "champion_tournament", string.Empty ); 
			
			// Same flow as fusion but in evolution mode. The button is enabled only when a level 5
			// jewel below the top quality is selected.
			game.inventory.RxInventory inventory = RxInventoryManager.GetLocalPlayerInventory(0);
			game.network.RxItemRecord selectedJewelIR = inventory.GetItemByName( m_selectedJewel );
			game.ui3d.core.Rx3DDialogManager.instance.ShowEnchantingDialog( "evolution", selectedJewelIR );
			
			if( m_parentDialog != null ){
				m_parentDialog.Hide();
			}
		}
		
		protected override void OnAddedToStage()
		{
			base.OnAddedToStage();
			// The exchange-response handler is registered only while the element is on stage, and
			// OnRemovedFromStage removes it again.
			game.network.RxTransactionServer.instance.AddListener( 64520u, new Action<game.messages.crafting.RxTournament_ExchangeResponse>(OnTournamentExchangeResponse) );
		}
		
		protected override void OnRemovedFromStage()
		{
			base.OnRemovedFromStage();
			game.network.RxTransactionServer.instance.RemoveListener( 64520u, new Action<game.messages.crafting.RxTournament_ExchangeResponse>(OnTournamentExchangeResponse) );
		}
		/// <summary>
		/// The prefix OnSkinPartAdded strips from a part name to read the holder's slot number.
		/// </summary>
		private static string JEWEL_HOLDER_PREFIX = ((string)("jewelHolder"));
	#endregion


	#region Properties

		/// <summary>
		/// The holder count from the launch parameters. It sizes m_jewelHolders and bounds the
		/// valid holder numbers.
		/// </summary>
		protected int m_expectedNumberOfJewelHolders;

		//////////////////////
		//                  //
		//      OWNER       //
		//                  //
		//////////////////////
		
		protected RxDialog m_parentDialog;

		//////////////////////
		//                  //
		//     BUTTONS      //
		//                  //
		//////////////////////

		protected RxButton m_enchantJewelsButton;
		protected RxButton m_fuseJewelsButton;
		protected RxButton m_evolveJewelsButton;

		/// <summary>
		/// Indexed by jewel number minus 1. Entries stay null for holders the skin did not supply
		/// or that fell out of range.
		/// </summary>
		protected Vector<RxTournamentJewelHolder> m_jewelHolders;

		protected RxButton m_superiorQualitySelectButton;
		protected RxButton m_epicQualitySelectButton;
		protected RxButton m_legendaryQualitySelectButton;
		protected RxButton m_artifactQualitySelectButton;
		protected RxButton m_relicQualitySelectButton;
		protected RxButton m_claimButton;
		/// <summary>
		/// The tab container, moved in OnChildrenCreated when the relic tab is hidden.
		/// </summary>
		protected RxUI3DElement m_qualityTabs;

		protected RxBitmap m_superiorBackground;
		protected RxBitmap m_superiorBackground1;
		protected RxBitmap m_epicBackground;
		protected RxBitmap m_epicBackground1;
		protected RxBitmap m_legendaryBackground;
		protected RxBitmap m_legendaryBackground1;
		protected RxBitmap m_artifactBackground;
		protected RxBitmap m_artifactBackground1;
		protected RxBitmap m_relicBackground;
		protected RxBitmap m_relicBackground1;

		///////////////////
		//               //
		//     TIME      //
		//               //
		///////////////////

		protected RxTextLabel m_timeRemainingField;

		//////////////////////
		//                  //
		//      LABELS      //
		//                  //
		//////////////////////
		
		protected RxTextLabel m_rewardsHeader;
		protected RxTextLabel m_jewelsHeader;
		protected RxTextLabel m_jewelCountLabel;
		protected RxTextLabel m_jewelsCollectedTitle;
		protected RxTextLabel m_maxRewardLabel;
		protected RxTextLabel m_titleLabel;

		//////////////////////////
		//                      //
		//        REWARDS       //
		//                      //
		//////////////////////////
		
		protected RxEquipmentSlot m_reward1;
		protected RxEquipmentSlot m_reward2;
		/// <summary>
		/// The reward item names passed to the reward dialog when claiming.
		/// </summary>
		protected string m_reward1Name;
		protected string m_reward2Name;

		//////////////////////////
		//                      //
		//          MISC        //
		//                      //
		//////////////////////////
		private static _root.Array QUALITY_WORDS;
		/// <summary>
		/// One letter per quality index, used in jewel item names. The index must be 0 to 4.
		/// </summary>
		private static _root.Array QUALITY_LETTERS;
		
		/// <summary>
		/// The current quality index, 0 to 4, shared by every jewel name and reward lookup.
		/// </summary>
		protected int m_quality;
		/// <summary>
		/// The inventory name of the clicked jewel, read by the fusion and evolution buttons.
		/// </summary>
		protected string m_selectedJewel;
		protected bool m_tier4unlocked;
	#endregion
	}
}
