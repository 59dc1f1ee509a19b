/*
 * Shows the pre-match ready screen for a pet raid: the local player against the opponent, a "match
 * starts in" countdown and a ready button. When children exist the local player is filled from the
 * hero and social data, and the opponent from the manager's current raid match, which is filled
 * again when match data arrives. Adding the panel to the stage sets the start time one minute
 * ahead and joins the update queue; Update shows the time left each frame and, once it runs out,
 * acts as if the button was pressed, which hides the panel.
 */
using PlayScript;
using PlayScript.Expando;
using PlayScript.DynamicRuntime;
namespace game.ui3d.battlepets
{
	using game.asset;
	using game.actor;
	using game.battlepets;
	using game.messages.petraiding;
	using game.ui3d.core;
	using game.ui3d.events;
	using game.ui3d;
	using game.ui3d.controls;
	using engine.core;
	using engine.social;
	using engine.localization;
using System;
using flash.display;
using flash.errors;
using flash.events;
using flash.filters;
using flash.geom;
using flash.media;
using flash.net;
using flash.net.drm;
using flash.system;
using flash.text;
using flash.ui;
using flash.utils;

	
	public class RxBattlePetsRaidReadyPanel : RxPanel
	{
		protected RxTextLabel m_titleField = null;
		protected RxTextLabel m_matchStartsField = null;
		protected RxTextLabel m_timeRemainingField = null;
		protected RxTextLabel m_vsField = null;
		protected RxButton m_playButton = null;
		
		protected RxBattlePetsRaidPlayerElement m_player1 = null;
		protected RxBattlePetsRaidPlayerElement m_player2 = null;
		
		protected string m_questId;
		
		protected double m_raidStartTime = double.NaN;
		
		public RxBattlePetsRaidReadyPanel(string xflFileName="pet_match_ready", string symbolName=null, bool preloadBitmaps=true, uint frame=0) : base(xflFileName, symbolName, preloadBitmaps, frame)
		{
			transformCenter = "center";
			SetBackKeyEnabled(false);
		}
		
		protected override void OnSkinPartAdded(string name, RxUI3DElement element)
		{
			// The base handler runs first for every part, then the parts below are also captured
			// here.
			base.OnSkinPartAdded(name, element);
			if(name == "playButton")
			{
				m_playButton = element as RxButton;
				m_playButton.SetLocaleId("label_arena_ready");
				m_playButton.SetCallback(OnPlayButtonClicked, null);
			}
			else if(name == "matchStartsField")
			{
				m_matchStartsField = element as RxTextLabel;
				m_matchStartsField.SetLocaleId("label_arena_match_starts_in");
			}
			else if(name == "timeRemainingField")
			{
				m_timeRemainingField = element as RxTextLabel;
				m_timeRemainingField.visible = false;
			}
			else if(name == "vsField")
			{
				m_vsField = element as RxTextLabel;
				m_vsField.SetLocaleId("arena_vs_label");
			}
			else if(name == "titleField")
			{
				m_titleField = element as RxTextLabel;
				m_titleField.SetLocaleId("pet_match_ready_title");
			}
			else if(name == "player1")
			{
				m_player1 = element as RxBattlePetsRaidPlayerElement;
				m_player1.visible = false;
			}
			else if(name == "player2")
			{
				m_player2 = element as RxBattlePetsRaidPlayerElement;
				m_player2.visible = false;
			}
		}
		
		protected override void OnChildrenCreated(bool success)
		{
			base.OnChildrenCreated(success);
			if (success)
			{
				// Player 1 is always the local player.
				m_player1.SetHero(RxHeroLocal.FindPlayer());
				m_player1.InitFromFriendData(RxSocial.instance.GetLocalFriend());
				m_player1.visible = true;
				
				
				// Match data may not be in yet; OnMatchDataReceived calls this again when it
				// arrives.
				SetOpponentNameAndIcon();
				m_player2.visible = true;
				
			}
		}
		
		protected virtual void SetOpponentNameAndIcon()
		{
			if (m_player2 == null)
			{
				return ;
			}
			if (RxBattlePetsManager.instance == null)
			{
				return ;
			}
			RxPetRaiding_MatchData matchData = RxBattlePetsManager.instance.GetCurrentRaidMatch();
			if (matchData != null)
			{
				m_player2.SetRaidMedalCount(matchData.opponentMedals);
				// NPC opponents carry their own icon and name; player opponents are looked up by
				// key, and if no friend data is found only the medal count is shown.
				if (matchData.opponentIsNPC)
				{
					m_player2.SetPortrait(matchData.opponentIcon);
					m_player2.SetPlayerName(matchData.opponentName);
				}
				else if (PSConverter.ToBoolean(matchData.opponentGukey) && _root.String.length(matchData.opponentGukey) > 0)
				{
					RxFriend friend = RxBattlePetsManager.instance.GetOpponentFriendDataByGukey(matchData.opponentGukey);
					if(friend != null)
					{
						m_player2.InitFromFriendData(friend);
					}
				}
			}
		}
		
		protected override void OnAddedToStage()
		{
			base.OnAddedToStage();
			RxBattlePetsManager.instance.addEventListener("raidMatchDataReceived", new Action<Event>(OnMatchDataReceived), false, 0, false);
			// RxDate.Now is in milliseconds, so 60000 puts the start one minute after the panel is
			// added.
			m_raidStartTime = RxDate.Now(false) + 60000; // millis since epoch
			AddToUpdateQueue();
		}
		
		protected override void OnRemovedFromStage()
		{
			base.OnRemovedFromStage();
			RxBattlePetsManager.instance.removeEventListener("raidMatchDataReceived", new Action<Event>(OnMatchDataReceived), false);
			RemoveFromUpdateQueue();
		}
		
		protected virtual void OnMatchDataReceived(Event @event)
		{
			SetOpponentNameAndIcon();
		}
		
		public override void Update(double deltaTime)
		{
			if (visible && m_timeRemainingField != null)
			{
					double now = RxDate.Now(false);
					// For example 12500 ms left gives 12.5 seconds, converted to an unsigned whole
					// number before formatting.
					double timeLeft = (double)(m_raidStartTime - now);
					if (timeLeft > 0)
					{
						double seconds = timeLeft / 1000.0;
						m_timeRemainingField.text = RxLocalizedDate.SecondsToLocalizedTimeString(PSConverter.ToUInt(seconds));
						m_timeRemainingField.visible = true;
					}
					else
					{
						m_timeRemainingField.text = "--";
						// The panel leaves the update queue before the auto-press, so the timeout
						// fires only once.
						RemoveFromUpdateQueue();
						OnPlayButtonClicked();
					}
			}
		}
		
		public virtual void SetQuestId(string questId)
		{
			m_questId = questId;
		}
		
		public virtual string GetQuestId()
		{
			return m_questId;
		}
		
		private void OnPlayButtonClicked()
		{
			// Disabling the button first keeps a manual press and the timeout from both hiding the
			// panel.
			if (m_playButton != null && m_playButton.enabled)
			{
				m_playButton.enabled = false;
				Hide(true);
			}
		}
	}
	
}
