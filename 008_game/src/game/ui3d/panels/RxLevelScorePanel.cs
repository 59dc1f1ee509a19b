/*
 * Shows the end-of-level score panel. The constructor reads the level's scoring results and sorts
 * a copy of the player scores by party order. OnSkinPartAdded then wires each named skin element
 * as it arrives and feeds the sorted scores to the grids. On show, a timeline scales the main
 * container up, starts each player's score animation, and tweens the mastery bar from the previous
 * score to the current one, refreshing the required-mastery label on every update. Gems added by
 * the bar's level-changed callback are awarded through a reward dialog when the timeline finishes,
 * and only then are the buttons enabled.
 */
using System;
using System.Runtime.CompilerServices;
using _root;
using engine.core;
using engine.math;
using engine.tween;
using engine.tween.easing;
using engine.social;
using game.asset;
using game.data;
using game.localization;
using game.messages;
using game.messages.statistics;
using game.network;
using game.scoring;
using game.ui;
using game.ui.core;
using game.ui.data;
using game.ui.events;
using game.ui3d.controls;
using game.ui3d.core;
using game.ui3d.dialogs;
using game.ui3d.map;
using PlayScript;
using Array = _root.Array;

namespace game.ui3d.panels
{
	public class RxLevelScorePanel : RxPanel
	{
		                /// <summary>
		                /// With no results, m_numPlayers stays 1 and m_mapName, m_masteryReqs and
		                /// m_scores stay null, so every later step that reads them receives null.
		                /// </summary>
		                public RxLevelScorePanel () : base ("scorepanel", null, true, (uint)(0)) {unchecked{
			m_numPlayers = 1;
			RxStatistics_LevelScoringResults results = RxSimulationScoreboard.GetLevelScoreResults();
			if (results != null)
			{
				m_numPlayers = (int)(results.playerScores.length);
				m_mapName = results.updatedLevelMastery.baseMapName;
				m_masteryReqs = RxSimulationScoreboard.GetMasteryRequirementsForMap(m_mapName);
				// concat() with no arguments returns a shallow copy, so sorting reorders only this
				// panel's list and not the shared results vector.
				m_scores = results.playerScores.concat();
				m_scores.sort(new Func<RxStatistics_PlayerLevelScore, RxStatistics_PlayerLevelScore, int>(ResultPlaceCompare));
			}
			transformCenter = "center";
		}}
		
		/// <summary>
		/// Parts can arrive in any order. Both grids read m_scores and the title reads m_mapName,
		/// which the constructor has already set. UpdateRequiredMasteryLabel returns early until
		/// both the label and the requirements exist.
		/// </summary>
		protected override void OnSkinPartAdded(string name, RxUI3DElement element)
		{
			if (name == "topLevelTabs")
			{
				m_topLevelTabs = element as RxDataGrid;
				m_topLevelTabs.SetSelectionMode(RxSelectionMode.SINGLE);
				m_topLevelTabs.SetDataProvider(GetTopLevelTabData(), null, null);
				m_topLevelTabs.addEventListener("RxSelectionChanged", new Action<RxUISelectionEvent>(OnTabSelected), false, 0, true);
				// Any selection event raised here reaches SetSelectedTab, which ignores it until
				// children are created; OnChildrenCreated then selects tab 0 itself.
				m_topLevelTabs.SetSelectedIndex(0, true);
			}
			else if (name == "continueButton")
			{
				m_continueButton = element as RxButton;
				m_continueButton.SetLocaleId("dialog_retreat_button_label_return_to_town");
				m_continueButton.SetCallback(OnContinueButtonClicked);
			}
			else if (name == "resultTabView")
			{
				m_resultTabView = element;
			}
			else if (name == "scoreTabView")
			{
				m_scoreTabView = element;
			}
			else if (name == "background")
			{
				m_background = element as RxBitmap;
			}
			else if (name == "resultGrid")
			{
				m_resultGrid = element as RxDataGrid;
				m_resultGrid.SetDataProvider(new RxArrayCollection(m_scores), null, null);
			}
			else if (name == "detailedStatsGrid")
			{
				m_detailedStatsGrid = element as RxDataGrid;
				m_detailedStatsGrid.SetDataProvider(new RxArrayCollection(m_scores), null, null);
			}
			else if (name == "masteryBar")
			{
				m_masteryBar = element as RxMasteryBar;
				// The bar starts at the previous mastery score, so the show timeline can tween it
				// up to the current score.
				m_masteryBar.SetMapGroupIdentifier(m_mapName, (int)RxSimulationScoreboard.GetPreviousMasteryScore());
				m_masteryBar.SetMasteryLevelChangedCallback(OnMasteryLevelGained);
				UpdateRequiredMasteryLabel();
			}
			else if (name == "scoreColumnHeaders")
			{
				m_scoreColumnHeaders = element as RxDataGrid;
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
				m_titleField.SetLocaleId("label_score_title", new Array(RxUI.GetMapDisplayNameStringId(m_mapName)));
			}
			else if (name == "masteryTitleField")
			{
				m_masteryTitleField = element as RxTextLabel;
				m_masteryTitleField.SetLocaleId("label_map_mastery");
			}
			else if (name == "mainContainer")
			{
				m_mainContainer = element;
			}
			else if (name == "requiredMasteryLabel")
			{
				m_requiredMasteryLabel = element as RxTextLabel;
			}
			else if (name == "closeButton")
			{
				m_closeButton = element as RxButton;
				m_closeButton.SetCallback(OnCloseButtonClicked);
			}
			else if (name == "masteryDescriptionLabel")
			{
				m_masteryDescriptionLabel = element as RxTextLabel;
				m_masteryDescriptionLabel.SetLocaleId("label_mastery_description");
			}
		}
		
		private void OnContinueButtonClicked ()
		{
			// Input is cut before the map change is requested so that a second click cannot issue
			// another request; SetButtonsEnabled(false) also stops the pulse tween.
			m_continueButton.mouseEnabled = false;
			m_continueButton.mouseChildren = false;
			SetButtonsEnabled(false);
			RxSimulation.RequestMapChange("b01mhub", -1, 60000);
		}
		
		private void OnCloseButtonClicked ()
		{
			Rx3DDialogManager.instance.HideEndOfLevelScorePanel(true);
		}
		
		/// <summary>
		/// Enabling also starts an endless brightness and contrast pulse on the continue button;
		/// disabling kills that tween, and OnRemovedFromStage kills it too.
		/// </summary>
		private void SetButtonsEnabled (bool value)
		{
			m_continueButton.enabled = value;
			m_closeButton.enabled = value;
			
			if (value)
			{
				// A repeat of -1 with yoyo makes the 0.4 s brighten-and-return cycle loop until
				// the tween is killed.
				Tween.to(m_continueButton, 0.4, Object_fn.Object(new string[] { "repeat", "yoyo", "colorMatrixFilter", "ease", "immediateRender" },
					new object[] { -1, true, Object_fn.Object(new string[] { "brightness", "contrast" }, new object[] { 1.6, 1.6 }), new Func<double, double, double, double, double>(Linear.easeNone), false }));
			}
			else
			{
				Tween.killTweensOf(m_continueButton);
			}
		}
		
		/// <summary>
		/// Tab 0 shows the results view; tabs 1 to 3 show the score view with stat group newIndex -
		/// 1. For example, tab 2 (damage) loads GetStatsForTab(1): damageDealt, damageSingleHitMax,
		/// crits and superCrits.
		/// </summary>
		private void SetSelectedTab (int newIndex)
		{
			if (!m_childrenCreated)
			{
				return;
			}
			
			m_resultTabView.visible = (newIndex == 0);
			m_scoreTabView.visible = (newIndex != 0);
			
			if (newIndex > 0 && m_detailedStatsGrid != null)
			{
				int playerIndex = newIndex - 1;
				RxScoreResultSubView cell;
				for (int i = 0; i < m_detailedStatsGrid.GetDataProvider().GetLength(); i++)
				{
					cell = m_detailedStatsGrid.GetCellForIndex(i) as RxScoreResultSubView;
					if (cell != null)
					{
						cell.UpdateScoresForTab(newIndex - 1);
					}
				}
				
				Array stats = GetStatsForTab(playerIndex);
				for (int i = 0; i < stats.length; i++)
				{
					// Each stat name is replaced in place with its locale id, so the header grid
					// receives label ids rather than raw stat keys.
					stats[i] = GetLabelForStat(PlayScript.DynamicRuntime.PSConverter.ToString(stats[i]));
				}
				
				m_scoreColumnHeaders.SetDataProvider(new RxArrayCollection(stats), null, null);
			}
		}
		
		protected virtual void OnTabSelected (RxUISelectionEvent @event)
		{
			SetSelectedTab(@event.newIndex);
		}
		
		protected override void OnChildrenCreated (bool success)
		{
			base.OnChildrenCreated(success);
			
			if (success)
			{
				SetSelectedTab(0);
				UpdateMasteryDescriptionLabel();
			}
		}
		
		/// <summary>
		/// Can run several times during one mastery tween, and each gained level adds its reward.
		/// For example, index 2 reads "masteryPlatinumReward2" from this map's row.
		/// </summary>
		private void OnMasteryLevelGained (int index)
		{
			// update earned gems
			m_gemsReceived += (int)(RxGlobalAssets.s_levelScoringCSV.GetMappedUInt("masteryPlatinumReward" + index, m_mapName));
			UpdateMasteryDescriptionLabel();
		}
		
		/// <summary>
		/// Orders scores by party index, lowest first. A score with no matching friend counts as
		/// index 0, and equal indices compare as 0.
		/// </summary>
		private int ResultPlaceCompare (RxStatistics_PlayerLevelScore score1, RxStatistics_PlayerLevelScore score2)
		{
			RxFriend friend1 = RxSimulationScoreboard.GetFriendForPlayerLevelScore(score1);
			RxFriend friend2 = RxSimulationScoreboard.GetFriendForPlayerLevelScore(score2);
			
			int index1 = (friend1 == null) ? 0 : engine.social.RxPartyManager.instance.GetPartyIndexForRumKey(friend1.GetRumKey());
			int index2 = (friend2 == null) ? 0 : engine.social.RxPartyManager.instance.GetPartyIndexForRumKey(friend2.GetRumKey());
			
			if (index1 < index2)
			{
				return -1;
			}
			if (index1 > index2)
			{
				return 1;
			}
			return 0;
		}
		
		private RxArrayCollection GetTopLevelTabData ()
		{
			Array data = new Array("label_score_column_results",
								 "label_score_column_kills",
								 "label_score_column_damage",
								 "label_score_column_defense");
			return new RxArrayCollection(data);
		}
		
		/// <summary>
		/// The timeline plays in sequence: a 0.4 s Back.easeOut scale from 0.1 to 1, whose
		/// completion starts the score animations, then a 1 s linear mastery tween to the current
		/// value. Finishing the timeline calls OnShowAnimationComplete. The buttons remain disabled
		/// for the whole sequence.
		/// </summary>
		override protected void RunShowAnimation ()
		{
			int masteryValue = (int)RxSimulationScoreboard.GetMasteryForMap(m_mapName);
			
			m_mainContainer.scaleX = 0.1;
			m_mainContainer.scaleY = 0.1;
			m_showAnimation = new Timeline(Object_fn.Object(new string[] { "onComplete" }, new object[] { new Action(OnShowAnimationComplete) }));
			m_showAnimation.append(new Tween(m_mainContainer, 0.4, Object_fn.Object(new string[] { "scaleX", "scaleY", "ease", "onComplete" },
				new object[] { 1, 1, new Func<double, double, double, double, double, double>(Back.easeOut), new Action(RunResultAnimations) })));
			if (m_masteryBar != null)
			{
				m_showAnimation.append(new Tween(m_masteryBar, 1, Object_fn.Object(new string[] { "masteryValue", "ease", "onUpdate" },
					new object[] { masteryValue, new Func<double, double, double, double, double>(Linear.easeNone), new Action(UpdateRequiredMasteryLabel) })));
			}
			
			m_showAnimation.play();
			
			SetButtonsEnabled(false);
		}
		
		override protected void OnShowAnimationComplete ()
		{
			base.OnShowAnimationComplete();
			
			// When gems were earned, the buttons stay disabled until the reward dialog hides; its
			// hide callback calls SetButtonsEnabled(true). The dialog opens after a 1 s delay and
			// hides on its own after 2.5 s, or earlier when clicked.
			if (m_gemsReceived > 0)
			{
				// award earned gems
				int masteryLevel = RxSimulationScoreboard.GetMasteryLevel(m_mapName);
				RxMasteryRewardDialog earnGemDlg = new RxMasteryRewardDialog();
				earnGemDlg.SetGemRewardAmount((int)masteryLevel, (uint)m_gemsReceived);
				earnGemDlg.SetAutoHideDuration(2.5);
				earnGemDlg.SetHideCallback(SetButtonsEnabled, new Array(true));
				earnGemDlg.addEventListener("click", new Action<RxMouseEvent>(OnRewardDialogClicked), false, 0, true);
				Tween.delayedCall(1.0, new Action<bool, int, bool, int>(earnGemDlg.Show), new Array(true, 9));
				
				// hide the score view's gem box (if any) to prevent the confusing double-gem effect
				RxUI3DElement cell = m_resultGrid.GetCellForIndex(0);
				RxScoreResultSubView scoreView = cell as RxScoreResultSubView;			// assumes local player is always the first element
				scoreView.ShowMasteryRewardBox(masteryLevel, m_gemsReceived);
			}
			else
			{
				SetButtonsEnabled(true);
			}
		}
		
		/// <summary>
		/// A click hides the dialog early. The listener is removed first so that a repeated click
		/// cannot call Hide again.
		/// </summary>
		protected virtual void OnRewardDialogClicked(RxMouseEvent @event)
		{
			RxDialog dialog = @event.target as RxDialog;
			if (dialog != null)
			{
				dialog.removeEventListener("click", new Action<RxMouseEvent>(OnRewardDialogClicked), false);
				dialog.Hide(true);
			}
		}
		
		/// <summary>
		/// Stops the endless pulse tween and detaches the tab listener when the panel leaves the
		/// stage.
		/// </summary>
		override protected void OnRemovedFromStage ()
		{
			base.OnRemovedFromStage();
			
			if (m_continueButton != null)
			{
				Tween.killTweensOf(m_continueButton);
			}
			
			if (m_topLevelTabs != null)
			{
				m_topLevelTabs.removeEventListener("RxSelectionChanged", new Action<RxUISelectionEvent>(OnTabSelected), false);
			}
		}
		
		/// <summary>
		/// Uses the first requirement the current mastery has not reached. For example, with
		/// requirements [100, 250, 500] and mastery 180, it shows 70. When mastery meets every
		/// requirement, the label keeps its previous text. The label is refreshed on each update of
		/// the mastery tween.
		/// </summary>
		private void UpdateRequiredMasteryLabel ()
		{
			if (m_requiredMasteryLabel == null || m_masteryReqs == null)
			{
				return;
			}
			
			uint mastery = (uint)(m_masteryBar == null ? 0 : m_masteryBar.masteryValue);
			for (int i = 0; i < (int)(m_masteryReqs.length); i++)
			{
				if (mastery < m_masteryReqs[i])
				{
					int numRequired = (int)(m_masteryReqs[i] - mastery);
					m_requiredMasteryLabel.SetLocaleId("label_score_mastery_needed", Array_fn.Array(new int[] { numRequired }));
					break;
				}
			}
		}
		
		private void UpdateMasteryDescriptionLabel ()
		{
			if (m_masteryDescriptionLabel != null && m_masteryBar != null && !string.IsNullOrEmpty(m_mapName))
			{
				Vector<uint> masteryReqs = RxSimulationScoreboard.GetMasteryRequirementsForMap(m_mapName);
				// Mastery counts as complete once the bar's value reaches the last requirement in
				// the list.
				bool masteryComplete = masteryReqs != null && m_masteryBar.masteryValue >= masteryReqs[masteryReqs.length - 1];
				m_masteryDescriptionLabel.text = RxLocalizationManager.GetStringByName(!masteryComplete ? "label_mastery_description" : "label_mastery_description_complete");
			}
		}
		
		/// <summary>
		/// Cells that are missing or are not RxScoreResultSubView are skipped. The loop bound comes
		/// from the data provider, which holds m_scores.
		/// </summary>
		private void RunResultAnimations ()
		{
			// play mastery bar and score animations
			RxScoreResultSubView cell;
			int len = m_resultGrid.GetDataProvider().GetLength();
			for (int i = 0; i < len; i++)
			{
				cell = m_resultGrid.GetCellForIndex(i) as RxScoreResultSubView;
				if (cell != null)
				{
					cell.AnimateScore();
				}
			}
		}
		
		/// <summary>
		/// Returns the stat keys for groups 0 to 2 (kills, damage, defense). Any other index
		/// returns null.
		/// </summary>
		static public Array GetStatsForTab (int tabIndex)
		{
			if (tabIndex == 0)
			{
				return new Array("killsEnemyNPC",
								  "killsChicken",
								  "killsProp");
			}
			else if (tabIndex == 1)
			{
				return new Array("damageDealt",
								  "damageSingleHitMax",
								  "crits",
								  "superCrits");
			}
			else if (tabIndex == 2)
			{
				return new Array("damageReceived",
								  "deaths");
			}
			return null;
		}
		
		/// <summary>
		/// Maps a stat key to its locale id. killsChicken uses the critters label, and unknown keys
		/// return null. timePlayedSec has a label but appears in no group.
		/// </summary>
		private string GetLabelForStat (string stat)
		{
			switch (stat)
			{
				case "timePlayedSec":
				{
					return "label_score_timePlayedSec";
				}
				case "deaths":
				{
					return "label_score_deaths";
				}
				case "killsEnemyNPC":
				{
					return "label_score_killsEnemyNPC";
				}
				case "killsChicken":
				{
					return "label_score_killsCritters";
				}
				case "killsProp":
				{
					return "label_score_killsProp";
				}
				case "damageDealt":
				{
					return "label_score_damageDealt";
				}
				case "damageReceived":
				{
					return "label_score_damageReceived";
				}
				case "crits":
				{
					return "label_score_crits";
				}
				case "superCrits":
				{
					return "label_score_superCrits";
				}
				case "damageSingleHitMax":
				{
					return "label_score_damageSingleHitMax";
				}
			}
			return null;
		}
		
		private int m_numPlayers;
		private string m_mapName;
		private Vector<RxStatistics_PlayerLevelScore> m_scores;
		/// <summary>
		/// Sum of the gem rewards for all mastery levels gained during this show; it is checked
		/// once when the show timeline completes.
		/// </summary>
		private int m_gemsReceived;
		private Timeline m_showAnimation;
		/// <summary>
		/// Mastery thresholds for m_mapName, scanned in list order by UpdateRequiredMasteryLabel.
		/// </summary>
		private Vector<uint> m_masteryReqs;
		
		private RxDataGrid m_topLevelTabs;
		private global::game.ui3d.controls.RxButton m_continueButton;
		private RxUI3DElement m_resultTabView;
		private RxUI3DElement m_scoreTabView;
		private RxBitmap m_background;
		private RxDataGrid m_resultGrid;
		private RxDataGrid m_detailedStatsGrid;
		private RxMasteryBar m_masteryBar;
		private RxDataGrid m_scoreColumnHeaders;
		private RxTextLabel m_scorePlayerColumnLabel;
		private RxTextLabel m_titleField;
		private RxTextLabel m_masteryTitleField;
		private RxTextLabel m_requiredMasteryLabel;
		private RxUI3DElement m_mainContainer;
		private RxTextLabel m_masteryDescriptionLabel;
	}
	
	
}
