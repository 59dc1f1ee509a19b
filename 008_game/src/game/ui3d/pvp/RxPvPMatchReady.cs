/*
 * Shows the PvP match-ready panel. As the skin loads, party members fill numbered player slots.
 * Each frame, a countdown to match start is computed from the time sync held by RxPvPManager.
 * Pressing ready sends a ready message to the server and swaps the button for a waiting label. The
 * panel joins the update queue when added to stage and leaves it when hidden or removed; removal
 * also clears the slot list, so the next skin load resizes it.
 */
using System;
using engine.core;
using engine.tween;
using engine.tween.easing;
using game.actor;
using game.core;
using engine.social;
using game.mission;
using game.messages.mission;
using game.network;
using game.ui;
using game.ui.core;
using game.ui3d.controls;
using game.ui3d.core;
using PlayScript;
using _root;
using game.pvp;
using String = System.String;
using Object = _root.Object;
using Array = _root.Array;
using Number = System.Double;

namespace game.ui3d.pvp
{
	public class RxPvPMatchReady : RxPanel
	{
		/// <summary>
		/// Centers the transform and disables the back key, so the back key cannot dismiss this
		/// panel.
		/// </summary>
		public RxPvPMatchReady(String xflFileName = "pvp_match_ready", String symbolName = null, Boolean preloadBitmaps = true) : base(xflFileName, symbolName, preloadBitmaps)
		{
			transformCenter = "center";
			SetBackKeyEnabled(false);
		}

		public virtual void SetQuestId(String questId)
		{
			m_questId = questId;
		}
		
		public virtual String GetQuestId()
		{
			return m_questId;
		}

		/// <summary>
		/// Custom parts are handled first and return early, so only unrecognized names reach the
		/// base handler.
		/// </summary>
		override protected void OnSkinPartAdded(String name, RxUI3DElement element)
		{
			if (name == "playButton") {
				m_playButton = element as RxButton;
				m_playButton.SetLocaleId("label_pvp_ready");
				m_playButton.SetCallback(OnPlayButtonClicked);
				return;
			}
			if (name == "waitingLabel") {
				m_waitingLabel = element as RxTextLabel;
				m_waitingLabel.visible = false;
				return;
			}
			if (name == "titleField") {
				m_titleField = element as RxTextLabel;

				String mapName = RxMaster.GetMapName();
				m_titleField.SetLocaleId("label_pvp_hold_the_elementals_title",new Array(RxUI.GetMapDisplayNameStringId(mapName)),false);
				return;
			}
			if (name == "matchStartsField") {
				m_matchStartsField = element as RxTextLabel;
				m_matchStartsField.SetLocaleId("label_pvp_match_starts_in", null, false);
				m_matchStartsField.visible = false;
				return;
			}
			if (name == "timeRemainingField") {
				m_timeRemainingField = element as RxTextLabel;
				m_timeRemainingField.visible = false;
				return;
			}
			if (name == "vsField") {
				m_vsField = element as RxTextLabel;
				m_vsField.SetLocaleId("arena_vs_label", null, false);
				return;
			}
			// Names starting with "player" are slots. For example, player3 gives postfix "3" and
			// index 2. A slot whose index is past the list length, or that has no friend at that
			// party index, is hidden.
			if (_root.String.substr(name, 0, _root.String.get_length(PLAYER_PREFIX)) == PLAYER_PREFIX) {
				// player slot
				if (m_players.length <= 0) {
					// Sized once per skin load to the maximum party size. OnRemovedFromStage sets
					// it back to 0.
					m_players.length = (uint)RxPartyManager.instance.GetMaxPartyMembers(); 
				}
				
				// player2, player 3, player 4, etc..
				String postfix = _root.String.substr(name, _root.String.get_length(PLAYER_PREFIX));
				
				Int32 playerIndex = PlayScript.DynamicRuntime.PSConverter.ToInt(postfix) - 1;	// 0 indexed array, offset by 1
				if (playerIndex < m_players.length) {
					m_players[playerIndex] = element as RxPvPReadyPlayerElement;
					m_players[playerIndex].m_playerIndex = playerIndex;
					
					// See if we can associate a friend up with the list element.
					RxFriend friend = RxPartyManager.instance.GetFriendForPartyIndex(playerIndex);
					if (friend != null) {
						m_players[playerIndex].SetFriendInfo(friend);
					}
					else {
						element.visible = false;
					}
				}
				else {
					element.visible = false;
				}
				
				return;
			}
			
			// done w/ all the custom stuff, process base class skin parts
			base.OnSkinPartAdded(name, element);
		}
		
		/// <summary>
		/// A sync of -1 or below means none has been received, and nothing is shown.
		/// </summary>
		override public void Update(Number deltaTime)
		{
			Number timeSync = RxPvPManager.instance.GetReadyTimeSync ();
			if (timeSync > -1)
			{
				// For example, a sync of 10000, a 10-second timer and a current time of 13500 give
				// 6500 ms, or 6.5 s, shown as 7 after the ceiling. A negative result is clamped to
				// 0.
				Number millisecondsRemaining = timeSync + (m_timerLengthInSeconds * 1000) - RxDate.Now(false) ;
				Number secondsRemaining = (Number) millisecondsRemaining / 1000;
				
				if(secondsRemaining < 0)
				{
					secondsRemaining = 0;
				}
				
				if(m_matchStartsField != null)
				{
					m_matchStartsField.visible = true;
				}
				
				if(m_timeRemainingField != null)
				{
					m_timeRemainingField.SetLocaleId("label_pvp_match_starts_in_value",  new Array (_root.Math.ceil(secondsRemaining)) , false);
					m_timeRemainingField.visible = true;
				}
			}
		}

		/// <summary>
		/// Besides sending the ready message, treats slot 0 as the local player and marks it ready
		/// with the local hero's class.
		/// </summary>
		private void OnPlayButtonClicked() 
		{
			RxPvP_ReadyForMatch msg = new RxPvP_ReadyForMatch();
			RxTransactionServer.instance.SendMessage(msg);

			if(m_playButton != null)
			{
				m_playButton.visible = false;
			}
			if(m_waitingLabel != null)
			{
				m_waitingLabel.visible = true;
			}
			if(m_players[0] != null)
			{
				m_players[0].PlayerIsReady( RxJoin.GetLocalHero().GetPlayerClass());
			}
		}
		
		/// <summary>
		/// Restores the button and waiting label for the next show, then leaves the update queue.
		/// </summary>
		public override void Hide(Boolean animate = true)
		{
			base.Hide(animate);

			if(m_playButton != null)
			{
				m_playButton.visible = true;
			}
			if(m_waitingLabel != null)
			{
				m_waitingLabel.visible = false;
			}

			RxUI.RemoveElementFromUpdateQueue (this);
		}
		
		/// <summary>
		/// Starts fully transparent at 0.1 scale and tweens to full size over 0.4 s with a Back
		/// ease-out. The base completion handler runs at the end.
		/// </summary>
		override protected void RunShowAnimation()
		{
			alpha = 0;
			
			scaleX = SCALE_SHOW_START;
			scaleY = SCALE_SHOW_START;
			
			Tween.to(this, ANIMATION_TIME_SHOW, new Object()
			         {
				{"autoAlpha",1},
				{"scaleX", SCALE_SHOW_END},
				{"scaleY", SCALE_SHOW_END},
				{"ease", Back.easeOut},
				{"onComplete", OnShowAnimationComplete}
			});
		}

		/// <summary>
		/// Once the base creates the shield, it is moved to UI_LAYER.
		/// </summary>
		protected override void CreateMouseShield()
		{
			base.CreateMouseShield();
			
			if(m_mouseShield != null)
			{
				RxUI3DStage.instance.AddElementToLayer(m_mouseShield, UI_LAYER, -1);
			}
		}
		
		/// <summary>
		/// Fades out and shrinks to 0.1 scale over 0.4 s with a Back ease-in, then calls the base
		/// completion handler.
		/// </summary>
		override protected void RunHideAnimation()
		{
			Tween.to(this, ANIMATION_TIME_HIDE, new Object()
			         {
				{"alpha",0},
				{"scaleX", SCALE_HIDE_END},
				{"scaleY", SCALE_HIDE_END},
				{"ease", Back.easeIn},
				{"onComplete", OnHideAnimationComplete}
			});
		}

		override protected void OnAddedToStage()
		{
			base.OnAddedToStage();
			
			RxUI.AddElementToUpdateQueue (this);
		}
		
		override protected void OnRemovedFromStage()
		{
			RxUI.RemoveElementFromUpdateQueue (this);
			
			// Clearing the slot list makes the next skin load size it again from the party
			// manager.
			m_players.length = 0;
			
			base.OnRemovedFromStage();
		}

		
		private RxButton m_playButton;
		
		private RxTextLabel m_waitingLabel;
		private RxTextLabel m_titleField;
		private RxTextLabel m_descriptionTitleLabel;
		private RxTextLabel m_descriptionDetailsLabel;
		private RxCurrencyDisplay m_entryCurrencyDisplay;
		protected string m_questId;
		
		private const String PLAYER_PREFIX = "player";
		// Show and hide run the same scale and timing as the RxDialog defaults; the mouse shield
		// goes to layer 6, the layer the dialog manager shows this panel on.
		private const double SCALE_SHOW_START = 0.1;
		private const double SCALE_SHOW_END = 1;
		private const double SCALE_HIDE_END = 0.1;
		private const double ANIMATION_TIME_SHOW = 0.4;
		private const double ANIMATION_TIME_HIDE = 0.4;
		private const int UI_LAYER = 6;
		/// <summary>
		/// Slot elements indexed by party index, so index 0 matches party index 0.
		/// </summary>
		private Vector<RxPvPReadyPlayerElement> m_players = new Vector<RxPvPReadyPlayerElement>();
		
		private RxTextLabel m_matchStartsField;
		private RxTextLabel m_timeRemainingField;
		private RxTextLabel m_vsField;

		/// <summary>
		/// Read from server vars once per instance. The countdown in Update adds this length to the
		/// sync time.
		/// </summary>
		protected Int32 m_timerLengthInSeconds = RxServerVars.instance.GetServerVars().deathmatchMatchReadyTimer;

	}
}
