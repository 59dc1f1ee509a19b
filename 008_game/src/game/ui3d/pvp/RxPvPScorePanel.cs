/*
 * Builds the end-of-match PvP scoreboard dialog from the level scoring results that
 * RxSimulationScoreboard returns. In C#, field initializers run before the base constructor, so
 * the map name and a place-sorted copy of the player scores are ready even if skin parts arrive
 * during base construction. OnSkinPartAdded localizes the title and column headers. It binds each
 * "playerN" part to the Nth sorted score along with friend info, and it hides parts that have no
 * matching score. The continue button leaves the party, and leaving the stage kills the button's
 * tweens.
 */
using System;
using PlayScript;
using PlayScript.DynamicRuntime;

using game.messages.statistics;

using engine.core;
using engine.localization;
using engine.math;
using engine.social;
using engine.tween;
using engine.tween.easing;

using game.ui.core;
using game.ui3d.controls;
using game.ui3d.core;
using game.quest;
using game.mission;
using game.scoring;

namespace game.ui3d.pvp
{
	public class RxPvPScorePanel : RxDialog
	{
		//---------------------------------
		// CONST
		//---------------------------------
		
		private const string PLAYER_PREFIX = "player";			

		//---------------------------------
		// PRIVATE VARIABLES
		//---------------------------------
		
		private int m_numPlayers;
		
		// The map and scores are read as the fields are made: the base constructor adds the skin parts at once when the
		// layout is already loaded (a second match).
		private string m_mapName = RxSimulationScoreboard.GetLevelScoreResults()?.updatedLevelMastery.baseMapName;
		
		/// <summary>
		/// Null when no scoring results exist; otherwise a copy ordered by place.
		/// </summary>
		private _root.Vector<RxStatistics_PlayerLevelScore> m_scores = SortedScores();
		
		private int m_gemsReceived;
		
		private Timeline m_showAnimation;

		//---------------------------------
		// UI COMPONENTS
		//---------------------------------

		private RxButton m_continueButton;
		
		private RxTextLabel m_titleField;

		private RxTextLabel m_killsTitle;

		private RxTextLabel m_deathsTitle;

		private RxTextLabel m_scoreTitle;

		private RxTextLabel m_resultsTitle;
		
		private _root.Vector<RxPvPPlayerInfoScoreElement> m_players = new _root.Vector<RxPvPPlayerInfoScoreElement>();
		
		/// <summary>
		/// Runs after the field initializers and the base constructor. m_numPlayers stays 1 unless
		/// results exist, in which case it takes the number of player scores.
		/// </summary>
		public RxPvPScorePanel() : base("pvp_complete_panel")
		{			
			m_numPlayers = 1;
			
			RxStatistics_LevelScoringResults results = RxSimulationScoreboard.GetLevelScoreResults();
			if (results != null)
			{
				m_numPlayers = (int)results.playerScores.length;
			}
		}
		
		private static _root.Vector<RxStatistics_PlayerLevelScore> SortedScores()
		{
			RxStatistics_LevelScoringResults results = RxSimulationScoreboard.GetLevelScoreResults();
			if (results == null)
			{
				return null;
			}
			// concat with no arguments copies the vector, so sorting does not reorder
			// results.playerScores.
			_root.Vector<RxStatistics_PlayerLevelScore> scores = results.playerScores.concat();
			
			// Sorts ascending by place, so scores[0] is the player in first place.
			scores.sort(new Func<RxStatistics_PlayerLevelScore, RxStatistics_PlayerLevelScore, int>(ResultPlaceCompare));
			return scores;
		}
		
		protected override void OnSkinPartAdded(string name, RxUI3DElement element)
		{
			RxLog.Debug("RxPvPScorePanel.OnSkinPartAdded '"+name+"'");

			if(name == "continueButton")
			{
				m_continueButton = element as RxButton;
				m_continueButton.SetLocaleId("dialog_retreat_button_label_return_to_town");
				m_continueButton.SetCallback(OnContinueButtonClicked);
			}
			else if(name == "closeButton")
			{
				element.visible = false;
				(element as RxButton).enabled = false;
			}
			else if(name == "titleField")
			{
				m_titleField = element as RxTextLabel;
				// The title takes the map's display-name string id as a format argument. It relies
				// on m_mapName, which is already set by its initializer.
				m_titleField.SetLocaleId("pvp_score_title", _root.Array_fn.Array((object)new string[] { RxUI.GetMapDisplayNameStringId(m_mapName) }), false);
			}
			else if(name == "killsTitle")
			{
				m_killsTitle = element as RxTextLabel;
				m_killsTitle.SetLocaleId("pvp_player_kills_title");
			}
			else if(name == "deathsTitle")
			{
				m_deathsTitle = element as RxTextLabel;
				m_deathsTitle.SetLocaleId("pvp_player_deaths_title");
			}
			else if(name == "scoreTitle")
			{
				m_scoreTitle = element as RxTextLabel;
				m_scoreTitle.SetLocaleId("pvp_player_score_title");
			}
			else if(_root.String.substr(name, 0, PLAYER_PREFIX.Length) == PLAYER_PREFIX)
			{
				// The first player part sizes m_players to the party maximum, so later parts can
				// be stored by index in any order.
				if(m_players.length == 0)
				{
					m_players.length = (uint)RxPartyManager.instance.GetMaxPartyMembers();
				}
				
				string str = _root.String.substr(name, PLAYER_PREFIX.Length, int.MaxValue);
				// Part names are one-based: "player1" maps to index 0, which is the first-place
				// score.
				int index = (int)(PSConverter.ToInt(str)) - 1;
				// A part gets a score only below both limits. For example, with a party maximum of
				// 4 and 3 scores, "player4" gives index 3, which is not below 3, so it is hidden.
				int length = RxMath.MinInt((int)(m_players.length), (int)(m_scores.length));
				if(index < length)
				{
					var player =  element as RxPvPPlayerInfoScoreElement;
					m_players[index] = player;
					var score = m_scores[index];
					
					player.SetScore(score);
					var friend = RxSimulationScoreboard.GetFriendForPlayerLevelScore(score);
					player.SetFriendInfo(friend);
				}
				else
				{
					element.visible = false;
				}
			}
		}		
		
		private void OnContinueButtonClicked()
		{
			if(m_continueButton != null)
			{
				m_continueButton.enabled = false;
			}
						
			RxPartyManager.instance.LeaveParty(true);
		}
		
		protected override void OnChildrenCreated(bool success)
		{
			base.OnChildrenCreated(success);
		}
		
		/// <summary>
		/// Orders by place, ascending. The result is 0 (equal) when either entry is null or has an
		/// empty scores vector, so such entries are not ordered against the others.
		/// </summary>
		private static int ResultPlaceCompare(RxStatistics_PlayerLevelScore score1, RxStatistics_PlayerLevelScore score2)
		{
			if(score1 != null && score2 != null && score1.scores.length > 0 && score2.scores.length > 0)
			{
				if (score1.place > score2.place)
				{
					return 1;
				}
				else if (score1.place < score2.place)
				{
					return -1;
				}
			}
			return 0;
		}
		
		protected override void OnRemovedFromStage()
		{
			base.OnRemovedFromStage();
			
			if(m_continueButton != null)
			{
				// Stops any tweens still running on the continue button once the dialog leaves the
				// stage.
				Tween.killTweensOf(m_continueButton, false);
			}
		}
	}
}
