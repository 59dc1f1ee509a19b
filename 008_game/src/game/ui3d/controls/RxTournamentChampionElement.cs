using System;
using PlayScript;
using PlayScript.DynamicRuntime;

using engine.core;
using engine.localization;
using game.actor;
using game.asset;
using game.localization;
using game.managers;
using game.mission;
using game.messages.specialevents;
using game.network;
using game.specialevents;
using game.messages;

using game.ui3d.core;
using game.ui3d.store;
using flash.text;
using engine.social;
using game.ui.core;
using _root;

namespace game.ui3d.controls
{
	public class RxTournamentChampionElement : RxXFLElement 
	{
		
		protected const int TIER1 =  0;
		protected const int TIER2 =  1;
		protected const int TIER3 =  2;
		protected const int TIER4 =  3;
		protected const int NUM_SUPPORTED_TIERS =  4;
		protected const int NUM_CHAMPIONS = 13;
		protected static Vector<string> DIFFICULTY_SUFFIXES;
		protected RxDialog m_parentDialog;
		
		protected Vector<RxTournamentDifficultyGroup> m_difficultyGroups;
		protected RxBitmap m_championPortrait;
		protected RxBitmap m_lockHeroic;
		protected RxBitmap m_lockChampion;
		protected RxButton m_faqButton;
		protected RxButton m_leaderboardButton;
		protected RxButton m_achievementsButton;
		protected Vector<RxChampionButton> m_championButtons;
		protected RxTextLabel m_championTitleLabel;
		protected RxTextLabel m_championDetailsLabel;
		protected RxTextLabel m_titleLabel;
		protected RxTextLabel m_descriptionLabel;
		protected RxTextLabel m_timeRemainingField;
		
		protected RxTextLabel m_elementalTypeLabel;
		protected RxTextLabel m_elementalTypeValueLabel;
		protected RxBitmap m_elementalTypeIcon;
		protected RxTextLabel m_elementalWeaknessLabel;
		protected RxTextLabel m_elementalWeaknessValueLabel;
		protected RxBitmap m_elementalWeaknessIcon;
		protected RxButton m_elementalInfoButton;
		
		protected RxTextLabel m_selectDifficultyLabel;
		protected string m_missionId;
		private int m_numTiers;
		protected bool m_tier4unlocked;
		
		
		public RxTournamentChampionElement( string label = null,  string mode = null,  TextFormat textFormat = null,  string labelPlacement = null):base( null,  null,  false,  0)
		{
			m_rollOverCursor = "interactive";
			m_cursorPriority = 1;
			RxTournamentDifficultyGroup tier1 = new RxTournamentDifficultyGroup();
			m_championButtons = new Vector<RxChampionButton>( (uint)(NUM_CHAMPIONS+1), false);
			
			m_difficultyGroups = new Vector<RxTournamentDifficultyGroup>( (uint)NUM_SUPPORTED_TIERS, false);
			DIFFICULTY_SUFFIXES = Vector_fn.Vector<string>( new []{ "_easy",  "_medium",  "_hard",  "_expert"} );
			m_numTiers = 0;
			m_tier4unlocked = RxLaunchParameters.GetBoolean("unlockExpertTournaments");
		}
		protected override void OnSkinPartAdded( string name,  RxUI3DElement element)
		{
			RxTournamentDifficultyGroup group;
			if(name == "difficultyGroupTier1")
			{
				group = element as RxTournamentDifficultyGroup;
				if(group != null)
				{
					group.SetButtonCallback( new Action<int>(OnPlayButtonClicked),  Array_fn.Array( (int?)TIER1 ));
					group.SetButtonLocaleId( "label_emma_valor_cost",  Array_fn.Array( 10 ));
					group.SetLabelLocaleId( "label_tournament_normal_difficulty" );
					group.SetTooltipIds( "tooltip_tournament_tier1_unlocked",  null);
					m_difficultyGroups[TIER1] = group;
					if(m_numTiers < 1)
					{
						m_numTiers = 1;
					}
				}
			}
			else if(name == "difficultyGroupTier2")
			{
				group = element as RxTournamentDifficultyGroup;
				if(group != null)
				{
					group.SetButtonCallback( new Action<int>(OnPlayButtonClicked),  Array_fn.Array( (int?)TIER2 ));
					group.SetButtonLocaleId( "label_emma_valor_cost",  Array_fn.Array( 10 ));
					group.SetLabelLocaleId( "label_tournament_heroic_difficulty");
					group.SetTooltipIds( "tooltip_tournament_tier2_unlocked",  "tooltip_tournament_tier2_locked");
					m_difficultyGroups[TIER2] = group;
					if(m_numTiers < 2)
					{
						m_numTiers = 2;
					}
				}
			}
			else if(name == "difficultyGroupTier3")
			{
				group = element as RxTournamentDifficultyGroup;
				if(group != null)
				{
					group.SetButtonCallback( new Action<int>(OnPlayButtonClicked),  Array_fn.Array( (int?)TIER3 ));
					group.SetButtonLocaleId( "label_emma_valor_cost",  Array_fn.Array( 10 ));
					group.SetLabelLocaleId( "label_tournament_champion_difficulty");
					group.SetTooltipIds( "tooltip_tournament_tier3_unlocked",  "tooltip_tournament_tier3_locked");
					m_difficultyGroups[TIER3] = group;
					if(m_numTiers < 3)
					{
						m_numTiers = 3;
					}
				}
			}
			else if(name == "difficultyGroupTier4")
			{
				group = element as RxTournamentDifficultyGroup;
				if(group != null)
				{
					m_difficultyGroups[TIER4] = group;
					group.visible = m_tier4unlocked;
					if(m_tier4unlocked)
					{
						group.SetButtonCallback( new Action<int>(OnPlayButtonClicked),  Array_fn.Array( (int?)TIER4 ));
						group.SetButtonLocaleId( "label_emma_valor_cost",  Array_fn.Array( 10 ));
						group.SetLabelLocaleId( "label_tournament_tier4_difficulty");
						group.SetTooltipIds( "tooltip_tournament_tier4_unlocked",  "tooltip_tournament_tier4_locked");
						if(m_numTiers < 4)
						{
							m_numTiers = 4;
						}
					}
				}
			}
			else if(name == "championTitleLabel")
			{
				m_championTitleLabel = element as RxTextLabel;
			}
			else if(name == "championDetailsLabel")
			{
				m_championDetailsLabel = element as RxTextLabel;
			}
			else if(name == "championPortrait")
			{
				m_championPortrait = element as RxBitmap;
			}
			else if(name == "elementalTypeLabel")
			{
				m_elementalTypeLabel = element as RxTextLabel;
				m_elementalTypeLabel.SetLocaleId("label_tournament_elemental_type");
				m_elementalTypeLabel.visible = false;
			}
			else if(name == "elementalTypeValue")
			{
				m_elementalTypeValueLabel = element as RxTextLabel;
				m_elementalTypeValueLabel.visible = false;
			}
			else if(name == "elementalTypeIcon")
			{
				m_elementalTypeIcon = element as RxBitmap;
				m_elementalTypeIcon.visible = false;
			}
			else if(name == "elementalWeaknessLabel")
			{
				m_elementalWeaknessLabel = element as RxTextLabel;
				m_elementalWeaknessLabel.SetLocaleId("label_tournament_elemental_weakness");
				m_elementalWeaknessLabel.visible = false;
			}
			else if(name == "elementalWeaknessValue")
			{
				m_elementalWeaknessValueLabel = element as RxTextLabel;
				m_elementalWeaknessValueLabel.visible = false;
			}
			else if(name == "elementalWeaknessIcon")
			{
				m_elementalWeaknessIcon = element as RxBitmap;
				m_elementalWeaknessIcon.visible = false;
			}
			else if(name == "elementalInfoButton")
			{
				m_elementalInfoButton = element as RxButton;
				m_elementalInfoButton.SetLocaleId("dialog_skills_elemental_info_button_label");
				m_elementalInfoButton.SetCallback(new Action(OnElementalInfoButtonClicked));
				m_elementalInfoButton.visible = RxLaunchParameters.GetBoolean("useElementalInfoButton");
			}
			else if(name == "faqButton")
			{
				m_faqButton = element as RxButton;
				m_faqButton.SetCallback( new Action(OnFAQButtonClicked));
			}
			else if(name == "leaderboardButton")
			{
				m_leaderboardButton = element as RxButton;
				m_leaderboardButton.SetCallback( new Action(OnLeaderboardButtonClicked));
			}
			else if(name == "achievementsButton")
			{
				m_achievementsButton = element as RxButton;
				m_achievementsButton.SetCallback( new Action(OnAchievementsButtonClicked));
				m_achievementsButton.SetLocaleId("label_achievements");
				m_achievementsButton.SetCounterValue(0, true);
			}
			else if(name == "champion1")
			{
				m_championButtons[1] = (element as RxChampionButton);
			}
			else if(name == "champion2")
			{
				m_championButtons[2] = (element as RxChampionButton);
			}
			else if(name == "champion3")
			{
				m_championButtons[3] = (element as RxChampionButton);
			}
			else if(name == "champion4")
			{
				m_championButtons[4] = (element as RxChampionButton);
			}
			else if(name == "champion5")
			{
				m_championButtons[5] = (element as RxChampionButton);
			}
			else if(name == "champion6")
			{
				m_championButtons[6] = (element as RxChampionButton);
			}
			else if(name == "champion7")
			{
				m_championButtons[7] = (element as RxChampionButton);
			}
			else if(name == "champion8")
			{
				m_championButtons[8] = (element as RxChampionButton);
			}
			else if(name == "champion9")
			{
				m_championButtons[9] = (element as RxChampionButton);
			}
			else if(name == "champion10")
			{
				m_championButtons[10] = (element as RxChampionButton);
			}
			else if(name == "champion11")
			{
				m_championButtons[11] = (element as RxChampionButton);
			}
			else if(name == "champion12")
			{
				m_championButtons[12] = (element as RxChampionButton);
			}
			else if(name == "champion13")
			{
				m_championButtons[NUM_CHAMPIONS] = (element as RxChampionButton);
			}
			else if( name == "titleLabel")
			{
				m_titleLabel = element as RxTextLabel;
			}
			else if( name == "descriptionLabel")
			{
				m_descriptionLabel = element as RxTextLabel;
			}
			else if( name == "timeRemainingField")
			{
				m_timeRemainingField = element as RxTextLabel;
			}
			else if(name == "selectDifficultyLabel")
			{
				m_selectDifficultyLabel = element as RxTextLabel;
				m_selectDifficultyLabel.SetLocaleId( "label_tournament_select_difficulty");
			}
		}
		
		protected override void OnChildrenCreated( bool success)
		{
			base.OnChildrenCreated(success);
			for(int i = 1; i <= NUM_CHAMPIONS; i++)
			{
				if(m_championButtons[i] != null)
				{
					m_championButtons[i].SetCallback(new Action<int>(OnChampionClicked),  Array_fn.Array( (int?)i ));
				}
				else
				{
					RxLog.Warning("RxTournamentChampionElement did not get a reference to champion" + i,  null);
				}
			}
			if(m_numTiers == NUM_SUPPORTED_TIERS - 1)
			{
				if(m_difficultyGroups[TIER4] != null)
				{
					int tierOffset = (int)((m_difficultyGroups[TIER4].width + (m_difficultyGroups[TIER4].x - (m_difficultyGroups[TIER3].x + m_difficultyGroups[TIER3].width)))/2);
					for(uint i = TIER1; i < m_numTiers; i++)
					{
						if(m_difficultyGroups[i] != null)
						{
							m_difficultyGroups[i].x += tierOffset;
						}
					}
				}
			}
		}
		
		protected override void CleanUpSkinParts()
		{
		}
		
		public virtual void CleanupElement()
		{
			RxMissionManager.instance.removeEventListener( "operationResult",  new Action<RxMissionEvent>(OnMissionResultReceived),  false);
		}
		
		public virtual void SetParent( RxDialog parent)
		{
			m_parentDialog = parent;
		}
		
		public virtual int GetTournamentConfigRow()
		{
			int row = 1;
			RxSpecialEvent_EventScheduleData eventData = RxSpecialEventsManager.instance.GetEventDataForTag( "tournament");
			if(eventData != null)
			{
				string eventDef = RxSpecialEventsManager.instance.GetEventTagValueString(eventData.eventId);
				row = RxGlobalAssets.s_tournamentconfigCSV.GetRowNumberFromFirstColumnMapping(eventDef);
			}
			return row;
		}
		
		public virtual void InitializeElement()
		{
			RxMissionManager.instance.addEventListener( "operationResult",  new Action<RxMissionEvent>(OnMissionResultReceived),  false,  0,  true);
			int row = GetTournamentConfigRow();
			string masterId = RxGlobalAssets.s_tournamentconfigCSV.GetColString( "masterEventId",  row);
			RxSpecialEvent_EventScheduleData tournamentEventData = RxSpecialEventsManager.instance.GetEventData( masterId);
			string titleId = RxGlobalAssets.s_tournamentconfigCSV.GetColString( "titleId",  row);
			string description = RxGlobalAssets.s_tournamentconfigCSV.GetColString( "descriptionId",  row);
			
			//tier titles
			m_titleLabel.SetLocaleId( titleId);
			m_descriptionLabel.SetLocaleId( description);
			
			//icons
			string mapId =  RxGlobalAssets.s_tournamentconfigCSV.GetColString( "map1",  row);
			string missionId;
			bool complete;
			bool availableChampionFound = true;
			double startTime = 0;
			double timeStampInterval = 24*60*60*1000;
			if(tournamentEventData != null)
			{
				startTime = tournamentEventData.startDate;
			}
			//set the tournament icons
			int i;
			string mapKey;
			string championMapId = null;
			int selectedChampion = 0;
			for(i = 1; i <= NUM_CHAMPIONS; i++)
			{
				mapKey = "map" + i;
				if(m_championButtons[i] != null)
				{
					m_championButtons[i].SetIconUrl( RxGlobalAssets.s_tournamentconfigCSV.GetColString( mapKey + "SmallImage",  row),  true);
					m_championButtons[i].SetJewelUrl( RxGlobalAssets.s_tournamentconfigCSV.GetColString( mapKey + "JewelImage",  row));
					championMapId = RxGlobalAssets.s_tournamentconfigCSV.GetColString( mapKey,  row);
					if(championMapId != string.Empty && championMapId != null)
					{
						missionId = championMapId + DIFFICULTY_SUFFIXES[TIER1];
						complete = RxMissionManager.instance.IsMissionAvailable( missionId);
						m_championButtons[i].SetIsActive( complete, availableChampionFound, (startTime + timeStampInterval*(i-1)));
						if(complete)
						{
							selectedChampion = i;
						}
						availableChampionFound = complete;
					}
					else
					{
						m_championButtons[i].visible = false;
					}
				}
			}
			OnChampionClicked(selectedChampion);
		}
		
		private void OnChampionClicked(int championNumber)
		{
			string mapKey = "map" + championNumber;
			int row = GetTournamentConfigRow();
			string chosenChampionMap = RxGlobalAssets.s_tournamentconfigCSV.GetColString( mapKey,  row);
			if(chosenChampionMap == null)
			{
				RxLog.Error( "invalid champion selected in tournament",  Object_fn.Object( new string[]{ "mapId", "championNumber"}, new object[]{ mapKey, championNumber}));
				return;
			}
			
			m_missionId = chosenChampionMap;
			for(int i = 1; i <= NUM_CHAMPIONS; i++)
			{
				if(m_championButtons[i] != null)
				{
					m_championButtons[i].SetChampionSelected(i == championNumber);
				}
			}
			
			if (m_championPortrait != null)
			{
				m_championPortrait.SetUrl(RxGlobalAssets.s_tournamentconfigCSV.GetColString(mapKey + "LargeImage", row), false);
			}
			
			UpdatePlayButtonAvailabilities(mapKey, row);
			
			if(m_championTitleLabel != null)
			{
				m_championTitleLabel.SetLocaleId(m_missionId + "_championTitle");
			}
			if(m_championDetailsLabel != null)
			{
				m_championDetailsLabel.SetLocaleId(m_missionId + "_championDetails");
			}
			
			if (m_elementalTypeIcon != null)
			{
				string typeIcon = RxGlobalAssets.s_missionCSV.GetMappedString("elementalTypeIcon", m_missionId + DIFFICULTY_SUFFIXES[TIER1]);
				m_elementalTypeIcon.SetUrl(typeIcon, false);
				m_elementalTypeIcon.visible = typeIcon != null;
			}
			
			if (m_elementalTypeValueLabel != null)
			{
				string typeText = RxGlobalAssets.s_missionCSV.GetMappedString("elementalTypeTextId", m_missionId + DIFFICULTY_SUFFIXES[TIER1]);
				m_elementalTypeValueLabel.SetLocaleId(typeText);
				m_elementalTypeValueLabel.visible = typeText != null;
			}
			
			if (m_elementalTypeLabel != null)
			{
				m_elementalTypeLabel.visible = (((m_elementalTypeIcon != null) && (m_elementalTypeIcon.visible)) || ((m_elementalTypeValueLabel != null) && (m_elementalTypeValueLabel.visible)));
			}
			
			if (m_elementalWeaknessIcon != null)
			{
				string iconUrl = RxGlobalAssets.s_missionCSV.GetMappedString("elementalWeaknessIcon", m_missionId + DIFFICULTY_SUFFIXES[TIER1]);
				m_elementalWeaknessIcon.SetUrl(iconUrl, false);
				m_elementalWeaknessIcon.visible = iconUrl != null;
			}
			
			if (m_elementalWeaknessValueLabel != null)
			{
				string labelId = RxGlobalAssets.s_missionCSV.GetMappedString("elementalWeaknessTextId", m_missionId + DIFFICULTY_SUFFIXES[TIER1]);
				m_elementalWeaknessValueLabel.SetLocaleId(labelId);
				m_elementalWeaknessValueLabel.visible = labelId != null;
			}
			
			if (m_elementalWeaknessLabel != null)
			{
				m_elementalWeaknessLabel.visible = (((m_elementalWeaknessIcon != null) && (m_elementalWeaknessIcon.visible)) || ((m_elementalWeaknessValueLabel != null) && (m_elementalWeaknessValueLabel.visible)));
			}
			
			RxItemRecord rewardItem;
			for(int i = 0; i < m_numTiers; i++)
			{
				rewardItem = RxItemRecord.CreateFromObject("lockbox_" + m_missionId + DIFFICULTY_SUFFIXES[i]);
				m_difficultyGroups[i].SetLockboxReward(rewardItem);
			}
		}
		
		public virtual void UpdateElement()
		{
			int row = GetTournamentConfigRow();
			string masterId = RxGlobalAssets.s_tournamentconfigCSV.GetColString( "masterEventId",  row);
			RxSpecialEvent_EventScheduleData tournamentEventData = RxSpecialEventsManager.instance.GetEventData( masterId);
			int finalSeconds;
			if(tournamentEventData != null)
			{
				double closeDate = tournamentEventData.endDate;
				if(m_timeRemainingField != null && closeDate > 0)
				{
					double currentTime = RxDate.Now(true);
					finalSeconds = (int)_root.Math.ceil((closeDate-currentTime)/1000);
					if(finalSeconds < 0)
					{
						finalSeconds = 0;
					}
					
					m_timeRemainingField.text = RxLocalizationManager.GetStringByName("dialog_arena_time_remaining") + " " + RxLocalizedDate.SecondsFormattedWithPreset(finalSeconds,  11);
				}
				
				for(int i = 1; i <= NUM_CHAMPIONS; i++)
				{
					if(m_championButtons[i] != null)
					{
						m_championButtons[i].UpdateTimeLabel();
					}
				}
			}
		}
		
		private void OnFAQButtonClicked()
		{
			int row = GetTournamentConfigRow();
			string faqTitle = RxGlobalAssets.s_tournamentconfigCSV.GetColString( "faqTitle",  row);
			string faqDescription = RxGlobalAssets.s_tournamentconfigCSV.GetColString( "faqDescription",  row);
			Rx3DDialogManager.instance.SetLastPanelSeen( "champion_tournament",  string.Empty);
			Rx3DDialogManager.instance.ShowFAQDialog( "solsticeEventFAQ",  faqTitle,  faqDescription);
			
			if( m_parentDialog != null)
			{
				m_parentDialog.Hide(true);
			}
		}
		
		private void OnLeaderboardButtonClicked()
		{
			Rx3DDialogManager.instance.ShowLeaderboardPanel( "tournament", "champion_tournament");
		}
		
		private void OnAchievementsButtonClicked()
		{
			Rx3DDialogManager.instance.SetLastPanelSeen( "champion_tournament",  string.Empty);
			Rx3DDialogManager.instance.ShowGamePanel( "achievements",  "achievements_06_tournament",  null,  -1,  true);
			if(m_parentDialog != null)
			{
				m_parentDialog.Hide(true);
			}
		}
		
		
		
		private void UpdatePlayButtonAvailabilities(string mapId, int tournamentConfigRow)
		{
			m_difficultyGroups[TIER1].SetEnabled(true);
			for(int i = 1; i < m_numTiers; i++)
			{
				if(m_difficultyGroups[i] != null)
				{
					bool enabled = RxMissionManager.instance.IsMissionCompleted( RxGlobalAssets.s_tournamentconfigCSV.GetColString( mapId,  tournamentConfigRow) + DIFFICULTY_SUFFIXES[i - 1] + "_complete");
					m_difficultyGroups[i].SetEnabled(enabled);
				}
			}
		}
		
		private void OnMissionResultReceived( RxMissionEvent @event)
		{
			if(@event.operation == 4)
			{
				if(@event.result == 0 || @event.result == 8)
				{
					string levelName = RxMissionManager.GetMapNameForMission( @event.missionId);
					if(levelName != null)
					{
						if(RxProgressionManager.CheckPartySizeForMap( levelName,  true))
						{
							RxSimulation.RequestMapChange( levelName);
						}
					}
				}
				else
				{
					Rx3DDialogManager.ShowErrorDialogForMissionResult( @event.operation,  @event.result,  @event.missionId);
				}
			}
		}
		
		private void OnPlayButtonClicked(int tier)
		{
			if(tier < 0 || tier >= m_numTiers)
			{
				return;
			}
			
			string suffix = DIFFICULTY_SUFFIXES[tier];
			if(!string.IsNullOrEmpty(suffix))
			{
				RxHeroLocal hero = RxHeroLocal.FindPlayer();
				if(hero != null)
				{
					if(hero.metaEventEnergy >= 10)
					{
						int missionSlotNum = RxMissionManager.instance.GetSlotForMission( m_missionId + suffix);
						RxMissionManager.SendMissionOperationRequest( 4,  missionSlotNum,  null);
					}
					else
					{
						//launch shop energy conversion dialog
						RxPurchaseManager3D.ShowBuyMetaEventEnergyDialog(false);
					}
				}
			}
		}
		
		protected virtual void OnElementalInfoButtonClicked()
		{
			Rx3DDialogManager.instance.ShowElementalInfoPanel();
		}
	}
}
