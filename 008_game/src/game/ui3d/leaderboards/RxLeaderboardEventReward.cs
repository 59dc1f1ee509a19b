/*
 * Shows one leaderboard or guild-raid reward that the player can collect: the event image, title,
 * description, the player's rank and up to four reward item slots, plus a collect button and a
 * live expiry countdown. Skin parts are bound to fields during installation, and SetData then
 * fills them from either a RxSpecialEvents_ClientLeaderboardData or a RxGuild_RaidRewardData,
 * waiting until the children exist. Reward items come from rows in the global leaderboard rewards
 * CSV, chosen by rank tier, with a class-specific column put in front of the general reward.
 * Clicking collect first checks that the items fit in the inventory. It then sends the collect
 * request that matches the current data type, or else opens the add-capacity dialog. While on
 * stage the element sits in the UI update queue, so Update can redraw the expiry text every frame.
 */
using System;
using PlayScript;
using PlayScript.DynamicRuntime;

using engine.core;
using engine.localization;

using game.asset;
using game.inventory;
using game.localization;
using game.messages.guild;
using game.messages.inventory;
using game.messages.specialevents;
using game.messages.store;
using game.network;
using game.store;
using game.ui.core;
using game.ui3d.controls;
using game.ui3d.core;
using game.ui3d.store;

using _root;

using Array = _root.Array;

namespace game.ui3d.leaderboards
	{
	public partial class RxLeaderboardEventReward : RxXFLElement
		{
		
		//-----------------------------------------------------------------------------------------------------------
		// Constants
		//-----------------------------------------------------------------------------------------------------------
		private static readonly int MAX_REWARDS = 4;
		
		
		//-----------------------------------------------------------------------------------------------------------
		// Data Members
		//-----------------------------------------------------------------------------------------------------------
		
		// Child elements
		private RxBitmap m_eventImage;
		private RxTextLabel m_eventTitle;
		private RxTextLabel m_eventDescription;
		private RxTextLabel m_yourRankLabel;
		private RxTextLabel m_rankNumber;
		private RxBitmap m_guildRankIcon;
		private RxBitmap m_soloRankIcon;
		private RxTextLabel m_rankNumberLabel;
		private RxButton m_collectButton;
		private RxTextLabel m_expiresInLabel;
		/// <summary>
		/// Holds the four reward slots at indices 0 to 3, set by the rewardItem skin part
		/// callbacks. SetData reads all four by index with a literal bound of 4, so every slot must
		/// be registered before data is applied.
		/// </summary>
		private Array m_itemRewards = new Array(MAX_REWARDS);

		//-----------------------------------------------------------------------------------------------------------
		// Methods - Constructors
		//-----------------------------------------------------------------------------------------------------------

		public RxLeaderboardEventReward() : base(null, null, false, 0 )
			{
			}

		//-----------------------------------------------------------------------------------------------------------
		// Methods - Installation
		//-----------------------------------------------------------------------------------------------------------
		
		protected override void RegisterSkinParts()
			{
			// Each DefineSkinPart links a named skin element to a field or sets it up in place.
			// The rank icons, rank number and reward slots start hidden, and SetData shows only
			// those that apply to the data.
			DefineSkinPart( 
				"eventImage",
				true,
				 ( RxBitmap element ) =>
				 {
					m_eventImage = element;
				 } );
			DefineSkinPart( 
				"eventTitleLabel",
				true,
				 ( RxTextLabel element ) =>
				 {
					m_eventTitle = element;
				 } );
			DefineSkinPart( 
				"eventDescriptionLabel",
				true,
				 ( RxTextLabel element ) =>
				 {
					m_eventDescription = element;
				 } );
			DefineSkinPart( 
				"yourRankLabel",
				true,
				 ( RxTextLabel element ) =>
				 {
					m_yourRankLabel = element;
				 } );
			DefineSkinPart( 
				"guildRankIcon",
				true,
				 ( RxBitmap element ) =>
				 {
					 m_guildRankIcon = element;
					 // Stays hidden until SetData picks the guild or solo icon from the
					 // participation type.
					 m_guildRankIcon.visible = false;
				 } );
			DefineSkinPart( 
				"soloRankIcon",
				true,
				 ( RxBitmap element ) =>
				 {
					 m_soloRankIcon = element;
					 m_soloRankIcon.visible = false;
				 } );
			DefineSkinPart( 
				"rankNumberLabel",
				true,
				 ( RxTextLabel element ) =>
				 {
					m_rankNumber = element;
					m_rankNumber.visible = false;
				 } );
			DefineSkinPart( 
				"rewardsLabel",
				true,
				 ( RxTextLabel element ) =>
				 {
					// The rewards header only gets fixed localized text, so no field keeps a
					// reference to it.
					element.SetLocaleId( "leaderboard_header_rewards");
				 } );
				DefineSkinPart(
				"rewardItem1",
				true,
				( RxEquipmentSlot element ) =>
				{
					// All four reward slots get the same flag value and start hidden until SetData
					// gives them a record.
					m_itemRewards[0] = element;
					(m_itemRewards[0] as dynamic).ConfigureFlags( 49964u );
					m_itemRewards[0].visible = false;
				} );
			DefineSkinPart(
				"rewardItem2",
				true,
				( RxEquipmentSlot element ) =>
				{
					m_itemRewards[1] = element;
					(m_itemRewards[1] as dynamic).ConfigureFlags( 49964u );
					m_itemRewards[1].visible = false;
				} );
			DefineSkinPart(
				"rewardItem3",
				true,
				( RxEquipmentSlot element ) =>
				{
					m_itemRewards[2] = element;
					(m_itemRewards[2] as dynamic).ConfigureFlags( 49964u );
					m_itemRewards[2].visible = false;
				} );
			DefineSkinPart(
				"rewardItem4",
				true,
				( RxEquipmentSlot element ) =>
				{
					m_itemRewards[3] = element;
					(m_itemRewards[3] as dynamic).ConfigureFlags( 49964u );
					m_itemRewards[3].visible = false;
				} );
			DefineSkinPart( 
				"collectButton",
				true,
				 ( RxButton element ) =>
				 {
					m_collectButton = element;
					m_collectButton.SetLocaleId( "label_collect");
					// Clicks go to OnCollectButtonClicked, which works from whatever _data the
					// last SetData left.
					m_collectButton.SetCallback( new Action( OnCollectButtonClicked ) );
				 } );
			DefineSkinPart( 
				"expiresInLabel",
				true,
				 ( RxTextLabel element ) =>
				 {
					m_expiresInLabel = element;
				 } );
			}
		
		//-----------------------------------------------------------------------------------------------------------
		// Methods - Callbacks
		//-----------------------------------------------------------------------------------------------------------
		
		private void OnCollectButtonClicked()
			{
			// Gathers the inventory descriptions of the records now in the reward slots, so the
			// capacity check covers exactly the items on show. Empty slots and records without a
			// description are skipped.
			Vector<RxInventory_ItemDescription> itemDescriptions = new Vector<RxInventory_ItemDescription>();
			int i;
			for ( i = 0; i < MAX_REWARDS; i++ )
				{
				RxEquipmentSlot slot = m_itemRewards[i] as RxEquipmentSlot;
				if ( slot != null )
					{
					RxItemRecord rewardRecord = slot.GetData() as RxItemRecord;
					if ( rewardRecord != null && rewardRecord.GetInventoryItemDescription() != null )
						{
						itemDescriptions.push( rewardRecord.GetInventoryItemDescription() );
						}
					}
				}
			// A result of zero means the rewards fit in the inventory as it is, so the request can
			// be sent. Any positive count sends the player to the capacity purchase path instead.
			int slotsNeededForReward = RxInventoryManager.CalculateCapacityNeededForItems( itemDescriptions );
			if ( slotsNeededForReward == 0 )
				{
				{
				// Each type block runs only when _data is that type, so one click sends at most
				// one of the two requests.
				RxSpecialEvents_ClientLeaderboardData clientLeaderboardData = _data as RxSpecialEvents_ClientLeaderboardData;
				if ( clientLeaderboardData != null )
					{
					RxSpecialEvents_CollectLeaderboardReward request = new RxSpecialEvents_CollectLeaderboardReward();
					request.leaderboardName = clientLeaderboardData.participatingData.name;
					RxTransactionServer.instance.SendMessage( request );
					// The button is disabled with a busy indicator after the request is sent.
					// Within this class, only a later SetData with leaderboard or raid data
					// enables it again.
					m_collectButton.SetEnabled( false, true );
					m_collectButton.ToggleBusyIndicator( true );
					engine.sound.RxSoundTable.Play( 
						"ui", 
						"uiAchievementCollect" );
					}
				}
				{
				RxGuild_RaidRewardData raidRewardData = _data as RxGuild_RaidRewardData;
				if ( raidRewardData != null )
					{
					RxGuild_CollectRaidRewardRequest request = new RxGuild_CollectRaidRewardRequest();
					request.raidLeaderboardId = raidRewardData.leaderboardId;
					RxTransactionServer.instance.SendMessage( request );
					m_collectButton.SetEnabled( false, true );
					m_collectButton.ToggleBusyIndicator( true );
					engine.sound.RxSoundTable.Play( 
						"ui", 
						"uiAchievementCollect" );
					}
				}
				}
			else
				{
				// The missing slot count is passed to the dialog so that it can offer enough extra
				// capacity for these rewards.
				RxStore_OfferInfo inventoryOffer = RxStore.instance.GetInventoryCapacityOffer( slotsNeededForReward );
				RxPurchaseManager3D.ShowAddInventoryCapacityDialog( false, slotsNeededForReward );
				}
			}
		
		//-----------------------------------------------------------------------------------------------------------
		// Methods - Game Logic
		//-----------------------------------------------------------------------------------------------------------
		
		public override void SetData( object data )
			{
			// Runs before the children check, so the base receives the data even when the visual
			// update is put off.
			base.SetData( data );
			
			// Before the skin children exist the fields are still null. The call is then queued
			// through AddInternalInitCallback, and the same data is applied again after creation.
			if ( m_childrenCreated )
				{
				if ( data is RxSpecialEvents_ClientLeaderboardData )
					{
					RxSpecialEvents_ClientLeaderboardData data_as_leaderboardReward = data as RxSpecialEvents_ClientLeaderboardData;
					// The is-check above means the cast never gives null here, so leaderboard data
					// always enables the button.
					m_collectButton.SetEnabled( data_as_leaderboardReward != null );
					if ( data_as_leaderboardReward != null )
					{
					string eventTitleText = RxLocalizationManager.GetStringByName( data_as_leaderboardReward.announceheader_id );
					m_eventTitle.text = eventTitleText;
					
					// Any nonzero participation type uses the guild texts. The icons below test
					// type == 1 and type == 0, though, so a type of 2 or more gets guild labels
					// with neither icon shown.
					string descriptionStrId =
						data_as_leaderboardReward.participatingData.type != 0
							? "label_guildLeaderboardReward"
							: "label_soloLeaderboardReward";
					m_eventDescription.SetLocaleId( descriptionStrId, new Array( eventTitleText ));
					
					m_eventImage.SetUrl( data_as_leaderboardReward.leaderboardImage );
					
					m_yourRankLabel.SetLocaleId( data_as_leaderboardReward.participatingData.type != 0 ? "label_yourGuildRank" : "label_arenaYourRank" );
					m_guildRankIcon.visible = data_as_leaderboardReward.participatingData.type == 1;
					m_soloRankIcon.visible = data_as_leaderboardReward.participatingData.type == 0;
					// For example, rank 3 shows "3" followed by whatever GetSuffixForPlace returns
					// for 3.
					m_rankNumber.text = Convert.ToString( data_as_leaderboardReward.participatingData.rank ) + RxLocalizationManager.GetSuffixForPlace( (uint)data_as_leaderboardReward.participatingData.rank );
					m_rankNumber.visible = true;
					
					string rewardString = GetRewardStringForRank( data_as_leaderboardReward.participatingData.rank, data_as_leaderboardReward.rewardId );
					if ( rewardString == null )
					{
						// This returns without touching the reward slots, so they keep what an
						// earlier SetData put in them. That happens only when neither a rank tier
						// nor the participation column gives a string.
						return;
					}
					string extraClassRewardString = GetRewardStringForRankWithLocalClass( data_as_leaderboardReward.participatingData.rank, data_as_leaderboardReward.rewardId );
					if ( extraClassRewardString != null && extraClassRewardString != string.Empty )
					{
						// The class-specific items go first, so after parsing they take the
						// earliest slots.
						rewardString = extraClassRewardString + "," + rewardString;
					}
					Vector<RxItemRecord> rewards = RxInventoryUtils.ParseRewardString(rewardString);
					for ( int i = 0; i < 4; i++ )
					{
					RxEquipmentSlot slot = m_itemRewards[i] as RxEquipmentSlot;
					slot.SetHasPreviewInfo(false);
					// Parsed records fill slots in order. With two records, slots 0 and 1 are
					// shown and slots 2 and 3 are cleared and hidden. Any records after the fourth
					// are never shown.
					slot.SetData( rewards == null || i >= rewards.length ? null : rewards[i] );
					slot.visible = slot.GetData() != null;
					 }
					}
					}
				else if ( data is RxGuild_RaidRewardData )
					{
					RxGuild_RaidRewardData data_as_raidReward = data as RxGuild_RaidRewardData;
					m_collectButton.SetEnabled( data_as_raidReward != null );
					if ( data_as_raidReward != null )
					{
					string eventTitleText = RxLocalizationManager.GetStringByName( data_as_raidReward.raidTitleId );
					m_eventTitle.text = eventTitleText;
					
					
					// Raid rewards always use the solo description, label and icon, whatever guild
					// context there is.
					string descriptionStrId = "label_soloLeaderboardReward";
					m_eventDescription.SetLocaleId( descriptionStrId, new Array( eventTitleText ));
					
					m_eventImage.SetUrl( data_as_raidReward.raidImagePath );
					
					m_yourRankLabel.SetLocaleId( "label_arenaYourRank" );
					m_guildRankIcon.visible = false;
					m_soloRankIcon.visible = true;
					m_rankNumber.text = Convert.ToString( data_as_raidReward.place ) + RxLocalizationManager.GetSuffixForPlace( (uint)data_as_raidReward.place );
					m_rankNumber.visible = true;
					
					string rewardString = GetRewardStringForRank( data_as_raidReward.place, data_as_raidReward.raidId );
					if ( rewardString == null )
					{
						// Unlike the leaderboard branch, a missing tier string becomes empty, so
						// the class-specific rewards can still be shown on their own.
						rewardString = string.Empty;
					}
					string extraClassRewardString = GetRewardStringForRankWithLocalClass( data_as_raidReward.place, data_as_raidReward.raidId );
					if ( extraClassRewardString != null && extraClassRewardString != string.Empty )
					{
						rewardString = extraClassRewardString + "," + rewardString;
					}
					Vector<RxItemRecord> rewards = RxInventoryUtils.ParseRewardString(rewardString);
					for ( int i = 0; i < 4; i++ )
					{
					RxEquipmentSlot slot = m_itemRewards[i] as RxEquipmentSlot;
					slot.SetHasPreviewInfo(false);
					slot.SetData( rewards == null || i >= rewards.length ? null : rewards[i] );
					slot.visible = slot.GetData() != null;
					}					
					}
					}
				else
					{
					// Unknown data types only disable collecting. The labels and slots keep the
					// content they had before.
					m_collectButton.SetEnabled( false );
					}
				}
			else
				{
				AddInternalInitCallback(new Action<object>(SetData), new Array( data ));
				}
			}
			
		/// <summary>
		/// GetRewardStringForRank
		///  Returns a string containing the item name and quantity for the leaderboard and reward provided
		/// </summary>
		private string GetRewardStringForRank( int myRank, string rewardRow )
			{
			// Walks the rank thresholds rank1 to rank12 of the given CSV row in order and takes
			// the reward column of the first threshold the rank does not exceed. For example, with
			// rank1 = 1 and rank2 = 5, rank 1 gets reward1 and rank 3 gets reward2.
			string rewardString = null;
			if ( myRank <= RxGlobalAssets.s_leaderboardRewardsCSV.GetMappedInt( "rank1", rewardRow ) )
				{
				rewardString = RxGlobalAssets.s_leaderboardRewardsCSV.GetMappedString( "reward1", rewardRow );
				}
			else if ( myRank <= RxGlobalAssets.s_leaderboardRewardsCSV.GetMappedInt( "rank2", rewardRow ) )
				{
				rewardString = RxGlobalAssets.s_leaderboardRewardsCSV.GetMappedString( "reward2", rewardRow );
				}
			else if ( myRank <= RxGlobalAssets.s_leaderboardRewardsCSV.GetMappedInt( "rank3", rewardRow ) )
				{
				rewardString = RxGlobalAssets.s_leaderboardRewardsCSV.GetMappedString( "reward3", rewardRow );
				}
			else if ( myRank <= RxGlobalAssets.s_leaderboardRewardsCSV.GetMappedInt( "rank4", rewardRow ) )
				{
				rewardString = RxGlobalAssets.s_leaderboardRewardsCSV.GetMappedString( "reward4", rewardRow );
				}
			else if ( myRank <= RxGlobalAssets.s_leaderboardRewardsCSV.GetMappedInt( "rank5", rewardRow ) )
				{
				rewardString = RxGlobalAssets.s_leaderboardRewardsCSV.GetMappedString( "reward5", rewardRow );
				}
			else if ( myRank <= RxGlobalAssets.s_leaderboardRewardsCSV.GetMappedInt( "rank6", rewardRow ) )
				{
				rewardString = RxGlobalAssets.s_leaderboardRewardsCSV.GetMappedString( "reward6", rewardRow );
				}
			else if ( myRank <= RxGlobalAssets.s_leaderboardRewardsCSV.GetMappedInt( "rank7", rewardRow ) )
				{
				rewardString = RxGlobalAssets.s_leaderboardRewardsCSV.GetMappedString( "reward7", rewardRow );
				}
			else if ( myRank <= RxGlobalAssets.s_leaderboardRewardsCSV.GetMappedInt( "rank8", rewardRow ) )
				{
				rewardString = RxGlobalAssets.s_leaderboardRewardsCSV.GetMappedString( "reward8", rewardRow );
				}
			else if ( myRank <= RxGlobalAssets.s_leaderboardRewardsCSV.GetMappedInt( "rank9", rewardRow ) )
				{
				rewardString = RxGlobalAssets.s_leaderboardRewardsCSV.GetMappedString( "reward9", rewardRow );
				}
			else if ( myRank <= RxGlobalAssets.s_leaderboardRewardsCSV.GetMappedInt( "rank10", rewardRow ) )
				{
				rewardString = RxGlobalAssets.s_leaderboardRewardsCSV.GetMappedString( "reward10", rewardRow );
				}
			else if ( myRank <= RxGlobalAssets.s_leaderboardRewardsCSV.GetMappedInt( "rank11", rewardRow ) )
				{
				rewardString = RxGlobalAssets.s_leaderboardRewardsCSV.GetMappedString( "reward11", rewardRow );
				}
			else if ( myRank <= RxGlobalAssets.s_leaderboardRewardsCSV.GetMappedInt( "rank12", rewardRow ) )
				{
				rewardString = RxGlobalAssets.s_leaderboardRewardsCSV.GetMappedString( "reward12", rewardRow );
				}
			// A rank above every threshold, or a matched tier with an empty cell, falls back to
			// the row's participationReward column.
			return !string.IsNullOrEmpty( rewardString ) ? rewardString : RxGlobalAssets.s_leaderboardRewardsCSV.GetMappedString( "participationReward", rewardRow );
			}

		/// <summary>
		/// GetRewardStringForRank With local hero's class
		///  Returns a string containing the item name and quantity for the leaderboard and reward provided
		/// </summary>
		private string GetRewardStringForRankWithLocalClass( int myRank, string rewardRow )
			{
			// Returns null when there is no local hero, which SetData treats the same as having no
			// class-specific reward.
			if ( RxJoin.GetLocalHero() == null )
			{
				return null;
			}
			string className = "";
			uint playerClass = RxJoin.GetLocalHero().GetPlayerClass();
			// Class 0, 1 and 2 map to a column prefix. For any other class value the prefix stays
			// empty, so the lookup uses the bare "Reward1"-style column.
			if ( playerClass == 0u ) className = "knight" ;
			else if ( playerClass == 1u ) className = "archer" ;
			else if ( playerClass == 2u ) className = "wizard" ;
			
			string rewardString = null;
			// Uses the same tier thresholds as GetRewardStringForRank, so both reward strings
			// always come from the same tier.
			if ( myRank <= RxGlobalAssets.s_leaderboardRewardsCSV.GetMappedInt( "rank1", rewardRow ) )
				{
				rewardString = "Reward1";
				}
			else if ( myRank <= RxGlobalAssets.s_leaderboardRewardsCSV.GetMappedInt( "rank2", rewardRow ) )
				{
				rewardString = "Reward2";
				}
			else if ( myRank <= RxGlobalAssets.s_leaderboardRewardsCSV.GetMappedInt( "rank3", rewardRow ) )
				{
				rewardString = "Reward3";
				}
			else if ( myRank <= RxGlobalAssets.s_leaderboardRewardsCSV.GetMappedInt( "rank4", rewardRow ) )
				{
				rewardString = "Reward4";
				}
			else if ( myRank <= RxGlobalAssets.s_leaderboardRewardsCSV.GetMappedInt( "rank5", rewardRow ) )
				{
				rewardString = "Reward5";
				}
			else if ( myRank <= RxGlobalAssets.s_leaderboardRewardsCSV.GetMappedInt( "rank6", rewardRow ) )
				{
				rewardString = "Reward6";
				}
			else if ( myRank <= RxGlobalAssets.s_leaderboardRewardsCSV.GetMappedInt( "rank7", rewardRow ) )
				{
				rewardString = "Reward7";
				}
			else if ( myRank <= RxGlobalAssets.s_leaderboardRewardsCSV.GetMappedInt( "rank8", rewardRow ) )
				{
				rewardString = "Reward8";
				}
			else if ( myRank <= RxGlobalAssets.s_leaderboardRewardsCSV.GetMappedInt( "rank9", rewardRow ) )
				{
				rewardString = "Reward9";
				}
			else if ( myRank <= RxGlobalAssets.s_leaderboardRewardsCSV.GetMappedInt( "rank10", rewardRow ) )
				{
				rewardString = "Reward10";
				}
			else if ( myRank <= RxGlobalAssets.s_leaderboardRewardsCSV.GetMappedInt( "rank11", rewardRow ) )
				{
				rewardString = "Reward11";
				}
			else if ( myRank <= RxGlobalAssets.s_leaderboardRewardsCSV.GetMappedInt( "rank12", rewardRow ) )
				{
				rewardString = "Reward12";
				}
			// The column name is the prefix plus the tier, for example "archerReward2" for an
			// archer who matched tier 2. With no matching tier this returns null, and there is no
			// participation fallback.
			return !string.IsNullOrEmpty( rewardString ) ? RxGlobalAssets.s_leaderboardRewardsCSV.GetMappedString( className + rewardString, rewardRow ) : null;
			}
			
		//-----------------------------------------------------------------------------------------------------------
		// Methods - Updating
		//-----------------------------------------------------------------------------------------------------------

		protected override void OnAddedToStage()
			{
			base.OnAddedToStage();
			// Joining the update queue is what makes Update run. It is paired with the removal
			// below, so Update stops being called once the element is off stage.
			RxUI.AddElementToUpdateQueue(this);
			}

		protected override void OnRemovedFromStage()
			{
			base.OnRemovedFromStage();
			RxUI.RemoveElementFromUpdateQueue(this);
			}

		public override void Update(double deltaTime)
			{
			// One client timestamp per frame is the reference point for the countdown text.
			double clientTime = RxDate.Now(true);
			if ( _data is RxSpecialEvents_ClientLeaderboardData )
				{
				RxSpecialEvents_ClientLeaderboardData data_as_leaderboardReward = _data as RxSpecialEvents_ClientLeaderboardData;
				// An expiresAt of zero or less leaves the label as it is, so rewards with no
				// expiry show no countdown.
				if ( m_expiresInLabel != null && data_as_leaderboardReward != null && data_as_leaderboardReward.expiresAt > 0 )
					{
					m_expiresInLabel.SetLocaleId( "dialog_leaderboard_rewards_expires_in",  new Array(RxLocalizedDate.GetDateString(data_as_leaderboardReward.expiresAt, clientTime, 105) ));
					}
				}
			else if ( _data is RxGuild_RaidRewardData )
				{
				RxGuild_RaidRewardData data_as_raidReward = _data as RxGuild_RaidRewardData;
				if ( m_expiresInLabel != null && data_as_raidReward != null && data_as_raidReward.expiresAt > 0 )
					{
					m_expiresInLabel.SetLocaleId( "dialog_leaderboard_rewards_expires_in", new Array(RxLocalizedDate.GetDateString(data_as_raidReward.expiresAt, clientTime, 105) ));
					}
				}
			}
		}
	}
