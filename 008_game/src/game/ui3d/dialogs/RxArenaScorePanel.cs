/*
 * Shows the arena match-results panel. It reads the level score results from the simulation
 * scoreboard, copies the player scores and sorts them by party slot. The same sorted list feeds
 * both the results grid and the detailed-stats grid, and the first two entries fill the two score
 * columns with a place label, gold, raw score and crowns. The show animation scales the main
 * container up, and the continue button is enabled only when that animation finishes, which starts
 * a looping pulse on it. Continue leaves the party and requests a map change, and any tweens left
 * on the button are stopped when the panel leaves the stage.
 */
using System;
using _root;
using engine.tween;
using flash.events;
using engine.social;
using game.actor;
using game.asset;
using game.core;
using game.localization;
using game.messages.abilities;
using game.messages.specialevents;
using game.messages.statistics;
using game.ui.core;
using game.ui.data;
using game.ui3d.controls;
using game.ui3d.core;
using game.ui3d.hud;
using game.scoring;
using game.specialevents;
using game.network;
using game.ui3d.dialogs;
using PlayScript.DynamicRuntime;

namespace game.ui3d.dialogs
{
    public class RxArenaScorePanel : RxDialog
    {
        /// <summary>
        /// Starts at 1 and is replaced by the number of player scores when results exist.
        /// </summary>
        private int m_numPlayers;
        // The map and scores are read as the fields are made: the base constructor adds the skin parts at once when the
        // layout is already loaded (a second match).
        private string m_mapName = RxSimulationScoreboard.GetLevelScoreResults()?.updatedLevelMastery.baseMapName;
        /// <summary>
        /// Null when the scoreboard has no results. Otherwise it is a sorted copy, so the
        /// scoreboard's own vector keeps its order.
        /// </summary>
        private Vector<RxStatistics_PlayerLevelScore> m_scores = SortedScores();
        private int m_gemsReceived;        
        /// <summary>
        /// Timeline that scales the main container in; its completion re-enables the buttons.
        /// </summary>
        private Timeline m_showAnimation;
        #region UI Variable Declarations
        private RxDataGrid m_topLevelTabs;
        private RxButton m_continueButton;
        private RxUI3DElement m_resultTabView;
        private RxUI3DElement m_scoreTabView;
        private RxBitmap m_background;
        private RxDataGrid m_resultGrid;
        private RxDataGrid m_detailedStatsGrid;
        private RxDataGrid m_scoreColumnHeaders;
        private RxTextLabel m_scorePlayerColumnLabel;
        private RxTextLabel m_titleField;
        private RxUI3DElement m_mainContainer;
        private RxTextLabel m_resultsTitle;
        private RxArenaPlayerScoreElement m_scoreColumn1;
        private RxArenaPlayerScoreElement m_scoreColumn2;
        private RxArenaPlayerScoreElement m_scoreColumn3;
        #endregion
        public RxArenaScorePanel() : base("match_results", null, true)
        {
            m_numPlayers = 1;
            RxStatistics_LevelScoringResults levelScoringResults = RxSimulationScoreboard.GetLevelScoreResults();
            if (levelScoringResults != null)
            {
                m_numPlayers = (int)levelScoringResults.playerScores.length;
            }
        }
        /// <summary>
        /// Sorts with ResultPlaceCompare, so the order follows party slots, not score; column 1
        /// always shows the first party slot.
        /// </summary>
        private static Vector<RxStatistics_PlayerLevelScore> SortedScores()
        {
            RxStatistics_LevelScoringResults levelScoringResults = RxSimulationScoreboard.GetLevelScoreResults();
            if (levelScoringResults == null)
            {
                return null;
            }
            Vector<RxStatistics_PlayerLevelScore> scores = levelScoringResults.playerScores.concat();
            scores.sort(ResultPlaceCompare);
            return scores;
        }
        /// <summary>
        /// Called once per named skin part. The gold amounts and the crown multiplier are read
        /// again on every call, even for parts that do not use them. Crowns are the player's first
        /// score plus that score times the event multiplier. For example, a score of 3 with
        /// multiplier 2 gives 3 + 6 = 9. For the local player only, this is then scaled by (1 +
        /// stat), so a stat of 0.5 turns 9 into 13.5, which is then converted to an int.
        /// </summary>
        protected override void OnSkinPartAdded(string name, RxUI3DElement element)
		{
            int crownsEarned = 0;
            int arenaWinnerGold = RxServerVars.instance.GetServerVars().arenaWinnerGoldAmount;
            int arenaConsolationGold = RxServerVars.instance.GetServerVars().arenaConsolationGoldAmount;
            int multiplier;
            int crownMultiplierMissionComplete = 0;
            string statType;
            double stat;
            double numStat;

            RxSpecialEvent_EventScheduleData scheduleData = RxSpecialEventsManager.instance.GetEventDataForTag("crownMultiplierEvent");

            // With no active crown-multiplier event the multiplier stays 0 and crowns equal the
            // raw score.
            if (scheduleData != null)
            {
                crownMultiplierMissionComplete = PSConverter.ToInt(RxSpecialEventsManager.instance.GetEventTagValueNumber(scheduleData.eventId));
            }

			if (name == "resultsTitle") 
			{
                m_resultsTitle = element as RxTextLabel;
                m_resultsTitle.SetLocaleId("panel_header_arena_results");
			}
            else if (name == "continueButton")
            {
                m_continueButton = element as RxButton;
				m_continueButton.SetLocaleId("dialog_retreat_button_label_return_to_town");
                m_continueButton.SetCallback(OnContinueButtonClicked);
            }
			else if(name == "resultTabView")
			{
				m_resultTabView = element as RxUI3DElement;
			}			
			else if(name == "scoreTabView")
			{
				m_scoreTabView = element as RxUI3DElement;
			}						
			else if(name == "background")
			{
				m_background = element as RxBitmap;
			}
			else if(name == "resultGrid")
			{
				m_resultGrid = element as RxDataGrid;
				// The results grid and the detailed-stats grid share the same sorted score list,
				// each wrapped in its own collection.
				m_resultGrid.SetDataProvider(new RxArrayCollection(m_scores));
			}
			else if(name == "detailedStatsGrid")
			{
				m_detailedStatsGrid = element as RxDataGrid;
				m_detailedStatsGrid.SetDataProvider(new RxArrayCollection(m_scores));
			}
			else if(name == "scoreColumnHeaders")
			{
				m_scoreColumnHeaders = element as RxDataGrid;
				// The header row takes no mouse input, so clicks pass through it.
				m_scoreColumnHeaders.mouseEnabled = false;
				m_scoreColumnHeaders.mouseChildren = false;
			}
			else if (name == "scorePlayerColumnLabel")
            {
                m_scorePlayerColumnLabel = element as RxTextLabel;
                m_scorePlayerColumnLabel.SetLocaleId("label_score_column_player");
            }
			else if (name == "titleField")
			{
                m_titleField = element as RxTextLabel;
				// The map's display-name string id is passed as a parameter to the localized
				// title.
				m_titleField.SetLocaleId("label_score_title", Array_fn.Array((object)new string[] { RxUI.GetMapDisplayNameStringId(m_mapName) }));
			}
			else if (name == "mainContainer")
			{
				m_mainContainer = element as RxUI3DElement;
			}
			else if (name == "scoreColumn1")
			{
				m_scoreColumn1 = element as RxArenaPlayerScoreElement;

				// Column 1 wins when it is the only score or when its first score is higher: it
				// gets the banner, winner gold and the rank-1 label. Equal scores count as a draw,
				// where both columns get consolation gold and the rank-1 label and no banner.
				// Otherwise column 2 takes the win.
				if (m_scores.length < 2 || (m_scores.length > 1 && m_scores[0].scores[0] > m_scores[1].scores[0]))
				{
					m_scoreColumn1.SetGoldBannerVisibility(true);
					m_scoreColumn1.SetGoldEarned(arenaWinnerGold);
					m_scoreColumn1.SetPlaceLabelStringId("label_leaderboardreward_rank1");
				}
				else if (m_scores[0].scores[0] == m_scores[1].scores[0]) // draw
				{
					m_scoreColumn1.SetGoldBannerVisibility(false);
					m_scoreColumn1.SetGoldEarned(arenaConsolationGold);
					m_scoreColumn1.SetPlaceLabelStringId("label_leaderboardreward_rank1");
				}
				else
				{
					m_scoreColumn1.SetGoldBannerVisibility(false);
					m_scoreColumn1.SetGoldEarned(arenaConsolationGold);
					m_scoreColumn1.SetPlaceLabelStringId("label_leaderboardreward_rank2");
				}
				
				if (m_scores.length > 0)
				{
					// The name defaults to the localized "you" label and is replaced only when a
					// friend is found who is not the local player.
					string playerName = RxLocalizationManager.GetStringByName("label_you");
					RxFriend friend = RxSimulationScoreboard.GetFriendForPlayerLevelScore(m_scores[0]);
					if (friend != null)
					{
						if (friend != RxSocial.instance.GetLocalFriend())
						{
							playerName = friend.GetUILabel(false);
						}
						m_scoreColumn1.SetFriendInfo(friend);
					}
					m_scoreColumn1.SetPlayerName(playerName);

					crownsEarned = (int)m_scores[0].scores[0];
					// The column shows the raw first score; the multiplied total goes to
					// SetCrownsEarned below.
					m_scoreColumn1.SetScore(crownsEarned);

					crownsEarned += (crownsEarned * crownMultiplierMissionComplete);

					statType = RxSpecialEventsManager.instance.GetLeaderboardEventScoreMultiplierStat();
					// The stat bonus applies only when this column's friend is the local player
					// and the event names a stat type.
					if (statType != null && statType != "" && friend == RxSocial.instance.GetLocalFriend())
					{
						multiplier = RxAbilities_StatType.valueOf(statType);
						stat = RxHero.FindPlayer().GetStat((uint)multiplier);
						numStat = stat;
						crownsEarned = PSConverter.ToInt((double)crownsEarned * (1.0 + numStat));
					}

					m_scoreColumn1.SetCrownsEarned(crownsEarned);
				}
			}
			else if (name == "scoreColumn2")
			{
				m_scoreColumn2 = element as RxArenaPlayerScoreElement;

				// Mirrors the column 1 rules from the second entry's side, so exactly one column
				// has the banner unless the scores are equal.
				if (m_scores.length < 2 || (m_scores.length > 1 && m_scores[0].scores[0] > m_scores[1].scores[0]))
				{
					m_scoreColumn2.SetGoldBannerVisibility(false);
					m_scoreColumn2.SetGoldEarned(arenaConsolationGold);
					m_scoreColumn2.SetPlaceLabelStringId("label_leaderboardreward_rank2");
				}
				else if (m_scores[0].scores[0] == m_scores[1].scores[0]) // draw
				{
					m_scoreColumn2.SetGoldBannerVisibility(false);
					m_scoreColumn2.SetGoldEarned(arenaConsolationGold);
					m_scoreColumn2.SetPlaceLabelStringId("label_leaderboardreward_rank1");
				}
				else
				{
					m_scoreColumn2.SetGoldBannerVisibility(true);
					m_scoreColumn2.SetGoldEarned(arenaWinnerGold);
					m_scoreColumn2.SetPlaceLabelStringId("label_leaderboardreward_rank1");
				}
				
				// Unlike column 1, the name is set only when a friend is found for the second
				// score; otherwise the column keeps its existing name.
				if (m_scores.length > 1)
				{
					RxFriend friend = RxSimulationScoreboard.GetFriendForPlayerLevelScore(m_scores[1]);
					if (friend != null)
					{
						string playerName;
						if (friend == RxSocial.instance.GetLocalFriend())
						{
							playerName = RxLocalizationManager.GetStringByName("label_you");
						}
						else
						{
							playerName = friend.GetUILabel(false);
						}
						m_scoreColumn2.SetPlayerName(playerName);
						m_scoreColumn2.SetFriendInfo(friend);
					}
					crownsEarned = (int)m_scores[1].scores[0];
					m_scoreColumn2.SetScore(crownsEarned);
					
					crownsEarned += (crownsEarned * crownMultiplierMissionComplete);
					
					statType = RxSpecialEventsManager.instance.GetLeaderboardEventScoreMultiplierStat();
					if (statType != null && statType != "" && friend == RxSocial.instance.GetLocalFriend())
					{
						multiplier = RxAbilities_StatType.valueOf(statType);
						stat = RxHero.FindPlayer().GetStat((uint)multiplier);
						numStat = stat;
						crownsEarned = PSConverter.ToInt((double)crownsEarned * (1.0 + numStat));
					}

					m_scoreColumn2.SetCrownsEarned(crownsEarned);
				}
			}
        }
        /// <summary>
        /// Input on the button is switched off and its pulse stopped before leaving the party, so a
        /// second click cannot repeat the party leave or the map change. The map change uses the
        /// fixed id shown.
        /// </summary>
        private void OnContinueButtonClicked()
		{			
			if(m_continueButton != null)
			{
				m_continueButton.mouseEnabled = false;
				m_continueButton.mouseChildren = false;
			}
			SetButtonsEnabled(false);				
			RxPartyManager.instance.LeaveParty(true);
            RxSimulation.RequestMapChange("b01mhub");
        }
		
		private void OnCloseButtonClicked()
		{            
            Rx3DDialogManager.instance.HideEndOfLevelScorePanel(true);
        }
		
		/// <summary>
		/// Enabling starts an endless yoyo tween (repeat -1) that pushes brightness and contrast to
		/// 1.6 over 0.4 seconds with linear easing. Disabling kills every tween on the button.
		/// </summary>
		private void SetButtonsEnabled(bool value)
		{
			if(m_continueButton != null)
			{
				m_continueButton.enabled = value;
				if(value)
				{
                    engine.tween.Tween.to(m_continueButton, 0.4, Object_fn.Object(
                        new string[] { "repeat", "yoyo", "colorMatrixFilter", "ease", "immediateRender" },
                        new object[] {
                            -1,
                            true,
                            Object_fn.Object(new string[] { "brightness", "contrast" }, new object[] { 1.6, 1.6 }),
                            new Func<double, double, double, double, double>(engine.tween.easing.Linear.easeNone),
                            false
                        }));
				}
				else
				{
					engine.tween.Tween.killTweensOf(m_continueButton);
				}
			}			
		}
								
		protected override void OnChildrenCreated(bool success) {
            base.OnChildrenCreated(success);            

            if(success && m_background != null)
            {
            }
		}
		
		/// <summary>
		/// Orders scores by the party index of each score's friend. A score with no friend counts
		/// as index 0, so it ties with the party member at index 0. For example, indices 1 and 0
		/// return 1 and put the second score first.
		/// </summary>
		private static int ResultPlaceCompare(RxStatistics_PlayerLevelScore score1, RxStatistics_PlayerLevelScore score2)
        {
			RxFriend friend1 = RxSimulationScoreboard.GetFriendForPlayerLevelScore(score1);			
			RxFriend friend2 = RxSimulationScoreboard.GetFriendForPlayerLevelScore(score2);			
			int friend1Index = (friend1 == null) ? 0 : RxPartyManager.instance.GetPartyIndexForRumKey(friend1.GetRumKey());
			int friend2Index = (friend2 == null) ? 0 : RxPartyManager.instance.GetPartyIndexForRumKey(friend2.GetRumKey());
			return friend1Index < friend2Index ? -1 : (friend1Index > friend2Index ? 1 : 0);
		}

		
		protected override void RunShowAnimation()
		{
            // The container starts at one tenth of its size and grows to full size over 0.4
            // seconds with Back easing. Without a main container no timeline runs, and this method
            // leaves the buttons disabled.
            if (m_mainContainer != null)
            {
                m_mainContainer.scaleX = 0.1;
                m_mainContainer.scaleY = 0.1;

                m_showAnimation = new Timeline(Object_fn.Object(new string[] { "onComplete" }, new object[] { new Action(OnShowAnimationComplete) }));

                m_showAnimation.append(new Tween(m_mainContainer, 0.4, Object_fn.Object(new string[] { "scaleX", "scaleY", "ease" }, new object[] { 1, 1, new Func<double, double, double, double, double, double>(engine.tween.easing.Back.easeOut) })));

                m_showAnimation.play();
            }
            SetButtonsEnabled(false);
		}
		
		/// <summary>
		/// The continue button becomes clickable and starts pulsing only after the scale-in has
		/// finished.
		/// </summary>
		protected override void OnShowAnimationComplete()
		{
			base.OnShowAnimationComplete();
			SetButtonsEnabled(true);
		}
		
		/// <summary>
		/// The listener is removed before hiding, so each reward dialog handles only one click.
		/// </summary>
		protected virtual void OnRewardDialogClicked(MouseEvent event_sic)
		{						
			RxDialog dialog = event_sic.target as RxDialog;
			if(dialog != null)
			{
				dialog.removeEventListener(MouseEvent.CLICK, OnRewardDialogClicked);
				dialog.Hide(true);				
			}
		}

        /// <summary>
        /// The pulse tween repeats forever, so it is killed here or it would keep running on the
        /// button after the panel leaves the stage.
        /// </summary>
        protected override void OnRemovedFromStage()
        {
            base.OnRemovedFromStage();
            if (m_continueButton != null)
            {
                engine.tween.Tween.killTweensOf(m_continueButton);
            }
        }
    }
}
