/*
 * Shows one player in a PVP HUD as a portrait, a death notice and a score, all tied to one friend
 * record. SetFriend looks up that player's hero; if no hero exists yet, it waits for a global
 * hero-initialized event. SetHero then listens for the hero's deletion and refreshes death state
 * and score. With auto-update on, the element joins the UI update queue, and Update checks the
 * hero's health every 0.15 seconds. Scores are read from the scoreboard each time it raises its
 * level scoring results event.
 */
using System;
using PlayScript;

namespace game.ui3d.social
{
	public class RxPVPPlayerDisplay : game.ui3d.core.RxXFLElement
	{
		/// <summary>
		/// Polling period in seconds used by Update to throttle health checks.
		/// </summary>
		private const double UPDATE_INTERVAL = 0.15;
		protected RxPVPPortrait m_portrait = null;
		protected game.ui3d.hud.RxNotificationText m_deathNotification;
		protected game.ui3d.controls.RxTextLabel m_scoreLabel;
		protected engine.social.RxFriend m_friend;
		private game.actor.RxHero m_hero;
		private bool m_isDead = false;
		/// <summary>
		/// Seconds gathered since the last poll; Update subtracts the period instead of resetting,
		/// so any remainder carries over to the next check.
		/// </summary>
		private double m_updateTotal = 0;
		private bool m_autoUpdate = false;

		public RxPVPPlayerDisplay() : base(null, null, false, 0)
		{}

		/// <summary>
		/// Each named skin part is stored and preset here; any other name goes to the base class.
		/// </summary>
		override protected void OnSkinPartAdded(string name, game.ui3d.core.RxUI3DElement element)
		{
			if (name == "deathNotification") {
				m_deathNotification = element as game.ui3d.hud.RxNotificationText;
				m_deathNotification.SetLabel("hud_label_died", null);
				m_deathNotification.visible = false;
				m_deathNotification.includeInBounds = false;
			} else  {
				if (name == "scoreLabel") {
					m_scoreLabel = element as game.ui3d.controls.RxTextLabel;
					int score = 0;
					// The score shows 0 until results arrive, and the label stays hidden until
					// SetFriend receives a non-null friend.
					m_scoreLabel.SetLocaleId("pvp_portrait_score_value", _root.Array_fn.Array(score), false);
					m_scoreLabel.visible = false;
					// Removing before adding means a repeated call leaves a single registration,
					// because delegates built from the same method and instance compare equal.
					game.scoring.RxSimulationScoreboard.removeEventListener("levelScoringResults", new System.Action<game.events.RxGameEvent>(OnLevelScoringResults));
					game.scoring.RxSimulationScoreboard.addEventListener("levelScoringResults", new System.Action<game.events.RxGameEvent>(OnLevelScoringResults));
				} else  {
					if (name == "portrait") {
						m_portrait = element as RxPVPPortrait;
						m_portrait.SetAutoUpdateInfo(true);
						m_portrait.SetCallback(new System.Action(OnPortraitClicked), null);
					} else  {
						base.OnSkinPartAdded(name, element);
					}
				}
			}
		}
		
		override public void Update(double deltaTime)
		{
			if (!m_childrenCreated || m_friend == null) {
				return;
			}
			// Example: frames of 0.1 s give 0.1, then 0.2; 0.2 > 0.15 triggers one poll and leaves
			// 0.05. A single 0.5 s frame still polls only once and leaves 0.35, so the next frame
			// polls again.
			m_updateTotal += deltaTime;
			if (m_updateTotal > UPDATE_INTERVAL) {
				UpdateDynamicPlayerInfo(true);
				m_updateTotal -= UPDATE_INTERVAL;
			}
		}
		
		override protected void OnAddedToStage()
		{
			// Re-running SetAutoUpdateInfo calls SetFriend again, which puts the element back on
			// the update queue after it returns to the stage.
			SetAutoUpdateInfo(m_autoUpdate);
			if (m_scoreLabel != null) {
				game.scoring.RxSimulationScoreboard.removeEventListener("levelScoringResults", new System.Action<game.events.RxGameEvent>(OnLevelScoringResults));
				game.scoring.RxSimulationScoreboard.addEventListener("levelScoringResults", new System.Action<game.events.RxGameEvent>(OnLevelScoringResults));
			}
		}
		
		override protected void OnRemovedFromStage()
		{
			// The element is only queued when auto-update is on, so it is only dequeued in that
			// case.
			if (m_autoUpdate) {
				game.ui.core.RxUI.RemoveElementFromUpdateQueue(this);
			}
			game.scoring.RxSimulationScoreboard.removeEventListener("levelScoringResults", new System.Action<game.events.RxGameEvent>(OnLevelScoringResults));
		}
		
		virtual public void SetAutoUpdateInfo(bool value)
		{
			m_autoUpdate = value;
			// SetFriend reads m_autoUpdate to decide whether to join the update queue, so the flag
			// must be set first.
			SetFriend(m_friend);
		}
		
		private void OnPortraitClicked()
		{
			// With a friend bound, a click opens the portrait's action menu; without one, it opens
			// the friends panel instead.
			if (m_friend != null) {
				m_portrait.ShowActionMenu("right");
			} else  {
				game.ui3d.core.Rx3DDialogManager.instance.ShowFriendsPanel(0);
			}
		}
		
		private void OnLevelScoringResults(game.events.RxGameEvent @event)
		{
			UpdateLevelScoringResults();
		}
		
		private void UpdateLevelScoringResults()
		{
			if (m_scoreLabel != null) {
				// The score defaults to 0 when there is no friend, no results, or no matching
				// entry.
				int score = 0;
				if (m_friend != null) {
					game.messages.statistics.RxStatistics_LevelScoringResults scoringResults = game.scoring.RxSimulationScoreboard.GetLevelScoreResults();
					if (scoringResults != null) {
						foreach (game.messages.statistics.RxStatistics_PlayerLevelScore scores in scoringResults.playerScores)
						{
							engine.social.RxFriend friend = game.scoring.RxSimulationScoreboard.GetFriendForPlayerLevelScore(scores);
							// Players are matched by rum key, not player index, and the first
							// match wins.
							if (friend != null && friend.GetRumKey() == m_friend.GetRumKey()) {
								// Only the first score value is shown, and the int cast truncates
								// it, so 12.7 shows as 12.
								score = (int)(scores.scores[0]);
								break;
							}
						}
					}
				}
				m_scoreLabel.SetLocaleId("pvp_portrait_score_value", _root.Array_fn.Array(score), false);
			}
		}
		
		virtual public void SetFriend(engine.social.RxFriend friend)
		{
			m_friend = friend;
			m_portrait.SetFriend(friend);
			// Before the children exist, the friend is only stored and passed to the portrait;
			// nothing else is set up.
			if (m_childrenCreated && friend != null) {
				SetHero(game.actor.RxHero.FindPlayerByIndex(m_friend.GetPlayerIndex()));
				// If the player's hero has not spawned yet, OnHeroInitialized attaches it later.
				if (m_hero == null) {
					game.actor.RxHero.AddGlobalEventListener("RxInitialized", new System.Action<game.events.RxHeroEvent>(OnHeroInitialized));
				}
				if (m_autoUpdate) {
					game.ui.core.RxUI.AddElementToUpdateQueue(this);
				}
				if (m_scoreLabel != null) {
					m_scoreLabel.visible = true;
				}
			}
		}
		
		private void SetHero(game.actor.RxHero hero)
		{
			if (m_hero != null) {
				m_hero.removeEventListener("RxDelete", new System.Action<game.events.RxHeroEvent>(OnHeroDeleted));
			}
			m_hero = hero;
			if (m_hero != null) {
				m_hero.addEventListener("RxDelete", new System.Action<game.events.RxHeroEvent>(OnHeroDeleted));
			}
			UpdateDynamicPlayerInfo(false);
			UpdateLevelScoringResults();
		}

		private void UpdateDynamicPlayerInfo(bool animate)
		{
			if (!m_childrenCreated || m_friend == null) {
				return;
			}
			// m_isDead changes only while an initialized hero is bound; otherwise it keeps its
			// last value.
			if (m_hero != null && m_hero.IsInitialized()) {
				bool wasDead = m_isDead;
				m_isDead = m_hero.GetHealth() <= 0;
				// Only the change from alive to dead fires. Health going 20 then 0 fires once,
				// staying at 0 does not fire again, and health above 0 resets the flag so a later
				// death fires again.
				if (!wasDead && m_isDead) {
					OnPlayerDied(animate);
				}
			}
		}

		virtual public void OnPlayerDied(bool animate)
		{
			// Calls with animate false, such as those coming from SetHero, show no notice.
			if (animate && m_deathNotification != null) {
				m_deathNotification.SetLabel("hud_label_died", null);
				game.actor.RxActor killedBy = m_hero.GetKilledBy();
				game.actor.RxActor killer = killedBy;
				// Follows m_owner links until it reaches a hero or runs out. A kill by an actor
				// owned by a hero is credited to that hero; if no hero is in the chain, killer
				// ends up null.
				for (; killer != null && !(killer is game.actor.RxHero); killer = killer.m_owner) {
				}
				if (killer != null) {
					game.actor.RxHero heroKiller = killer as game.actor.RxHero;
					bool isLocalKiller = heroKiller.IsLocalHero();
					// A local killer resolves to the local player's friend record; any other
					// killer is looked up in the party by player index.
					engine.social.RxFriend killerFriend = !isLocalKiller ? (engine.social.RxPartyManager.instance.GetFriendForPlayerIndex(heroKiller.GetPlayerIndex()) as engine.social.RxFriend) : engine.social.RxSocial.instance.GetLocalFriend();
					if (killerFriend != null) {
						// If no killer friend is found, the plain "died" text set above stays.
						string locale = !isLocalKiller ? "hud_label_killed_by" : "hud_label_killed_by_you";
						m_deathNotification.SetLabel(locale, _root.Array_fn.Array(killerFriend.GetUILabel(true)));
					}
				}
				
				m_deathNotification.visible = true;
				m_deathNotification.PlayShowAnimation(true);
			}
		}
		
		virtual public RxPVPPortrait GetPortrait()
		{
			return m_portrait;
		}
		
		virtual public engine.social.RxFriend GetFriend()
		{
			return m_friend;
		}
		
		private void OnHeroInitialized(game.events.RxHeroEvent @event)
		{
			// Initialization events from other heroes are ignored, and the global listener is only
			// removed once the matching hero arrives.
			if (m_friend != null && m_friend.GetPlayerIndex() == @event.hero.GetPlayerIndex()) {
				game.actor.RxHero.RemoveGlobalEventListener("RxInitialized", new System.Action<game.events.RxHeroEvent>(OnHeroInitialized));
				SetHero(@event.hero);
			}
		}
		
		private void OnHeroDeleted(game.events.RxHeroEvent @event)
		{
			// After deletion the display has no hero, so m_isDead keeps its last value until a new
			// hero is attached.
			SetHero(null);
		}
	}
	
}
