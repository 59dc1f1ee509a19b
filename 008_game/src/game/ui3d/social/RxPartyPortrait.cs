/*
 * Shows one party slot: avatar, name, health bar, level, death and revive notices, an optional
 * currency display and score, plus a per-player action menu. SetFriend fills the slot or clears it
 * to an empty invite state, and is deferred until the skin's children exist. As in the PVP
 * display, it finds or waits for the player's hero, attaches it with SetHero, and, with
 * auto-update on, polls health and level every 0.15 seconds from Update. Death and revive are
 * detected as changes between polls. Menu choices are turned into party, friendship, guild, chat
 * and dialog actions.
 */
using System;
using PlayScript;

namespace game.ui3d.social
{
	public class RxPartyPortrait : game.ui3d.controls.RxButton
	{
		private const double UPDATE_INTERVAL = 0.15;
		private bool m_autoUpdate = false;
		/// <summary>
		/// Seconds gathered toward the next poll; the remainder is kept after each poll.
		/// </summary>
		private double m_updateTotal = 0;
		/// <summary>
		/// Starts at -1 so the first poll of an initialized hero always writes the level label.
		/// </summary>
		private int m_level = -1;
		private bool m_isDead = false;
		private game.actor.RxHero m_hero;
		private game.ui3d.controls.RxTextLabel m_levelLabel;
		private game.ui3d.controls.RxTextLabel m_inviteLabel;
		private game.ui3d.controls.RxProgressBar m_healthBar;
		private engine.social.RxFriend m_friend;
		private game.ui3d.hud.RxNotificationText m_reviveNotification;
		private game.ui3d.hud.RxNotificationText m_deathNotification;
		private game.ui3d.controls.RxBitmap m_deathOverlay;
		private game.ui3d.controls.RxMenu m_actionMenu;
		/// <summary>
		/// True when the menu came from the skin; such a menu is reused, while a menu built in code
		/// is dropped on hide.
		/// </summary>
		private bool m_isXFLMenu;
		private game.ui3d.controls.RxBitmap m_addFriendIcon;
		private game.ui3d.controls.RxCurrencyDisplay m_currencyDisplay;
		private game.ui3d.controls.RxTextLabel m_scoreLabel;
		/// <summary>
		/// These three flags only apply while a friend is set; with no friend the matching parts
		/// are hidden whatever the flags say.
		/// </summary>
		private bool m_showHealthBar = true;
		private bool m_showLevel = true;
		private bool m_showNameField = true;

		public RxPartyPortrait(string xflFileName = null, string symbolName = null, bool preloadBitmaps = false, uint frame = 0) : base(xflFileName, symbolName, preloadBitmaps, frame)
		{
			SetAutoLayoutLabel(false, false);
		}

		/// <summary>
		/// Each named skin part is stored and kept out of layout bounds where set; notices and the
		/// death overlay start hidden, and any other name goes to the base class.
		/// </summary>
		override protected void OnSkinPartAdded(string name, game.ui3d.core.RxUI3DElement element)
		{
			if (name == "healthBar") {
				m_healthBar = element as game.ui3d.controls.RxProgressBar;
				m_healthBar.includeInBounds = false;
			} else  {
				if (name == "levelLabel") {
					m_levelLabel = element as game.ui3d.controls.RxTextLabel;
					m_levelLabel.includeInBounds = false;
				} else  {
					if (name == "deathOverlay") {
						m_deathOverlay = element as game.ui3d.controls.RxBitmap;
						m_deathOverlay.includeInBounds = false;
						m_deathOverlay.visible = false;
					} else  {
						if (name == "inviteLabel") {
							m_inviteLabel = element as game.ui3d.controls.RxTextLabel;
							m_inviteLabel.SetLocaleId("dialog_party_invite_friend", null, false);
							m_inviteLabel.includeInBounds = false;
						} else  {
							if (name == "reviveNotification") {
								m_reviveNotification = element as game.ui3d.hud.RxNotificationText;
								m_reviveNotification.SetLabel("hud_label_revived", null);
								m_reviveNotification.visible = false;
								m_reviveNotification.includeInBounds = false;
							} else  {
								if (name == "deathNotification") {
									m_deathNotification = element as game.ui3d.hud.RxNotificationText;
									m_deathNotification.SetLabel("hud_label_died", null);
									m_deathNotification.visible = false;
									m_deathNotification.includeInBounds = false;
								} else  {
									if (name == "menu") {
										m_actionMenu = element as game.ui3d.controls.RxMenu;
										m_actionMenu.includeInBounds = false;
										m_isXFLMenu = true;
									} else  {
										if (name == "addFriendIcon") {
											m_addFriendIcon = element as game.ui3d.controls.RxBitmap;
											m_addFriendIcon.includeInBounds = false;
										} else  {
											if (name == "currencyDisplay") {
												m_currencyDisplay = element as game.ui3d.controls.RxCurrencyDisplay;
												m_currencyDisplay.SetCanPurchase(false);
											} else  {
												if (name == "scoreLabel") {
													m_scoreLabel = element as game.ui3d.controls.RxTextLabel;
													int score = 0;
													m_scoreLabel.SetLocaleId("pvp_portrait_score_value", _root.Array_fn.Array(score), false);
													// Removing before adding keeps a single
													// registration, because delegates for the same
													// method and instance compare equal.
													game.scoring.RxSimulationScoreboard.removeEventListener("levelScoringResults", new System.Action<game.events.RxGameEvent>(OnLevelScoringResults));
													game.scoring.RxSimulationScoreboard.addEventListener("levelScoringResults", new System.Action<game.events.RxGameEvent>(OnLevelScoringResults));
												} else  {
													base.OnSkinPartAdded(name, element);
												}
											}
										}
									}
								}
							}
						}
					}
				}
			}
		}
		
		/// <summary>
		/// Lets lookups by the name "menu" find the stored menu, including one built in code by
		/// ShowActionMenu.
		/// </summary>
		override public game.ui3d.core.RxUI3DElement getChildByName(string name)
		{
			if (name == "menu") {
				return m_actionMenu;
			}
			return base.getChildByName(name);
		}
		
		override protected void OnChildrenCreated(bool success)
		{
			base.OnChildrenCreated(success);
			if (success) {
				if (m_labelField != null) {
					m_labelField.includeInBounds = false;
				}
				if (m_actionMenu != null) {
					// A menu supplied by the skin starts hidden until ShowActionMenu opens it.
					m_actionMenu.Hide(false);
				}
				UpdateComponentVisiblity();
			}
		}
		
		virtual public void SetFriend(engine.social.RxFriend friend)
		{
			// The arguments are captured so the same call can be replayed once the children are
			// created.
			_root.Array args = PlayScript.Support.CreateArgumentsArray(new System.Action<engine.social.RxFriend>(SetFriend), friend);
			m_friend = friend;
			if (m_childrenCreated) {
				if (m_icon != null) {
					m_icon.SetUrlToFriendPortrait(m_friend);
				}
				if (m_friend != null) {
					SetHero(game.actor.RxHero.FindPlayerByIndex(m_friend.GetPlayerIndex()));
					if (m_hero == null) {
						game.actor.RxHero.AddGlobalEventListener("RxInitialized", new System.Action<game.events.RxHeroEvent>(OnHeroInitialized));
					}
					
					// The local user is recognised by comparing the friend's rum key with the
					// logged-in user ID, and gets a "you" label instead of a name.
					if (m_friend.GetRumKey() == engine.network.RxUserCredentials.GetID()) {
						SetLocaleId("party_label_you", null);
					} else {
						SetLabel(m_friend.GetUILabel(false));
					}
					if (m_autoUpdate) {
						game.ui.core.RxUI.AddElementToUpdateQueue(this);
					}
					if (m_addFriendIcon != null) {
						m_addFriendIcon.visible = false;
					}
				} else {
					// An empty slot shows the placeholder avatar, clears the label, leaves the
					// update queue, hides the death overlay and shows the add-friend icon.
					SetIconUrl("coop/avatar_empty.jpg", false);
					SetLocaleId(null, null);
					if (m_autoUpdate) {
						game.ui.core.RxUI.RemoveElementFromUpdateQueue(this);
					}
					if (m_deathOverlay != null) {
						m_deathOverlay.visible = false;
					}
					if (m_addFriendIcon != null) {
						m_addFriendIcon.visible = true;
					}
					SetHero(null);
					// Also drops any pending wait for hero initialization, so a hero spawning
					// later cannot fill an empty slot.
					game.actor.RxHero.RemoveGlobalEventListener("RxInitialized", new System.Action<game.events.RxHeroEvent>(OnHeroInitialized));
				}
				UpdateDynamicPlayerInfo(false);
				UpdateLevelScoringResults();
				// Invalidating leads to UpdateDisplayState, which reapplies part visibility for
				// the new friend state.
				InvalidateDisplayState();
			} else {
				// Replayed with the same friend once the children exist.
				AddInternalInitCallback(new System.Action<engine.social.RxFriend>(SetFriend), args);
			}
		}
		
		virtual public engine.social.RxFriend GetFriend()
		{
			return m_friend;
		}
		
		virtual public void SetHealthBarVisible(bool value)
		{
			m_showHealthBar = value;
			InvalidateDisplayState();
		}
		
		virtual public void SetLevelLabelVisible(bool value)
		{
			m_showLevel = value;
			InvalidateDisplayState();
		}
		
		virtual public void SetNameFieldVisible(bool value)
		{
			m_showNameField = value;
			InvalidateDisplayState();
		}
		
		virtual public void SetAutoUpdateInfo(bool value)
		{
			m_autoUpdate = value;
			// Re-running SetFriend applies the new flag by joining or leaving the update queue.
			SetFriend(m_friend);
		}
		
		private void UpdateComponentVisiblity()
		{
			if (m_childrenCreated) {
				if (m_healthBar != null) {
					// Convert.ToBoolean on a null object returns false, so with no friend the part
					// is hidden; otherwise the matching show flag decides.
					m_healthBar.visible = Convert.ToBoolean(m_friend == null ? (object)m_friend : (object)m_showHealthBar);
				}
				if (m_levelLabel != null) {
					m_levelLabel.visible = Convert.ToBoolean(m_friend == null ? (object)m_friend : (object)m_showLevel);
				}
				if (m_labelField != null) {
					m_labelField.visible = Convert.ToBoolean(m_friend == null ? (object)m_friend : (object)m_showNameField);
				}
				if (m_inviteLabel != null) {
					// The invite text is the reverse of the other parts: it is shown only for an
					// empty slot.
					m_inviteLabel.visible = m_friend == null;
				}
			}
		}
		
		private bool IsLocalHero()
		{
			return Convert.ToBoolean(m_friend == null ? (object)m_friend : (object)(m_friend.GetRumKey() == engine.network.RxUserCredentials.GetID()));
		}
		
		private void UpdateDynamicPlayerInfo(bool animate)
		{
			if (!m_childrenCreated || m_friend == null) {
				return;
			}
			// Nothing changes until the bound hero is initialized; until then, health, death state
			// and level keep their last values.
			if (m_hero != null && m_hero.IsInitialized()) {
				if (m_healthBar != null) {
					m_healthBar.maxValue = m_hero.GetMaxHealth();
					// The bar's maximum is set first so the 0.3 second animation targets a value
					// within range.
					m_healthBar.AnimateToValue(m_hero.GetHealth(), 0.3);
				}
				bool wasDead = m_isDead;
				m_isDead = m_hero.GetHealth() <= 0;
				// Only changes between polls fire. Health going 0 then 35 fires a revive, health
				// going 35 then 0 fires a death, and unchanged state fires nothing.
				if (wasDead && !m_isDead) {
					OnPlayerRevived(animate);
				} else  {
					if (!wasDead && m_isDead) {
						OnPlayerDied(animate);
					}
				}
				
				// The label is only rewritten when the level changes, for example 4 becoming 5.
				if (m_level != m_hero.GetLevel()) {
					m_level = m_hero.GetLevel();
					if (m_levelLabel != null) {
						m_levelLabel.SetText(Convert.ToString(m_level));
					}
				}
			}
		}
		
		virtual public void ShowActionMenu(string placement = "right")
		{
			_root.Array items = null;
			// Items are only built for a loaded friend; otherwise items stays null and no menu
			// opens.
			if (m_friend != null && m_friend.IsLoaded()) {
				items = _root.Array_fn.Array();
				// For the local user, "edit info" depends on a launch parameter and "leave party"
				// appears only when the party is not empty.
				if (m_friend.GetRumKey() == engine.network.RxUserCredentials.GetID()) {
					if (engine.core.RxLaunchParameters.GetBoolean("update_avatar_enabled")) {
						items.push("label_party_menu_edit_info");
					}
					if (!engine.social.RxPartyManager.instance.IsPartyEmpty()) {
						items.push("label_party_menu_leave_party");
					}
				} else  {
					items.push("label_party_menu_inspect");
					if (engine.social.RxChatManager.instance.IsChatUIEnabled()) {
						items.push("label_party_menu_chat");
					}
					// Facebook friends get neither a friend nor an unfriend entry; other players
					// get whichever matches their current state.
					if (!m_friend.IsFacebookFriend()) {
						if (!m_friend.IsRumbleFriend()) {
							items.push("label_party_menu_friend");
						} else  {
							items.push("label_party_menu_unfriend");
						}
					}
					if (engine.social.RxGuildInviteManager.instance.IsAllowedToInvite(m_friend)) {
						items.push("label_party_menu_invite_guild");
					}
				}
			}
			
			// An empty list opens no menu, for example the local user with avatar editing off and
			// an empty party.
			if (items != null && items.length > 0) {
				if (m_actionMenu == null) {
					// Built on demand when the skin supplied no menu; m_isXFLMenu stays false, so
					// HideActionMenu discards it.
					m_actionMenu = new game.ui3d.controls.RxMenu("3d_hud", "menu/(menu)basicMenu", false);
				}
				m_actionMenu.SetMenuItems(items);
				m_actionMenu.SetMenuSelectCallback(new System.Action<object>(OnMenuActionSelected));
				m_actionMenu.AnchorToUIElement(this, placement, null, false);
				m_actionMenu.Show(false, 11, true, -1);
			}
		}
		
		virtual public void HideActionMenu()
		{
			if (m_actionMenu != null) {
				m_actionMenu.Hide(false);
				if (!m_isXFLMenu) {
					m_actionMenu = null;
				}
			}
		}
		
		virtual protected void OnMenuActionSelected(object data)
		{
			if (m_friend != null) {
				string action = data as string;
				// Actions are matched by the same label strings that ShowActionMenu pushed.
				if (action == "label_party_menu_inspect") {
					int partyIndex = engine.social.RxPartyManager.instance.GetPartyIndexForRumKey(m_friend.GetRumKey());
					// A party index of -1 means the rum key is not in the party, so there is
					// nothing to inspect.
					if (partyIndex != -1) {
						game.actor.RxHero heroToInspect = engine.social.RxPartyManager.instance.GetHeroForPartyIndex(partyIndex);
						if (heroToInspect != null) {
							game.ui3d.core.Rx3DDialogManager.instance.ShowHeroInspector(heroToInspect);
						}
					}
				} else  {
					if (action == "label_party_menu_leave_party") {
						engine.social.RxPartyManager.instance.LeaveParty(true);
					} else  {
						if (action == "label_party_menu_edit_info") {
							game.ui3d.core.Rx3DDialogManager.instance.ShowUpdateAvatarDialog();
						} else  {
							if (action == "label_party_menu_friend") {
								engine.social.RxSocial.instance.OfferRumbleFriendship(m_friend.GetRumKey(), null, "party_portrait", false);
							} else  {
								if (action == "label_party_menu_unfriend") {
									engine.social.RxSocial.instance.WipeoutFriendship(m_friend.GetRumKey());
								} else  {
									if (action == "label_party_menu_invite_guild") {
										engine.social.RxGuildInviteManager.instance.InviteToGuild(6, m_friend.GetRumKey());
									} else  {
										if (action == "label_party_menu_chat" && m_friend != null) {
											game.ui3d.core.Rx3DDialogManager.instance.StartChatConversation(m_friend.GetRumKey());
										}
									}
								}
							}
						}
					}
				}
			}
		}
		
		private void SetHero(game.actor.RxHero hero)
		{
			// The deletion listener moves from the old hero to the new one, so only the bound hero
			// can clear the slot.
			if (m_hero != null) {
				m_hero.removeEventListener("RxDelete", new System.Action<game.events.RxHeroEvent>(OnHeroDeleted));
			}
			m_hero = hero;
			if (m_hero != null) {
				m_hero.addEventListener("RxDelete", new System.Action<game.events.RxHeroEvent>(OnHeroDeleted));
			}
			if (m_currencyDisplay != null) {
				// The currency display gets the same hero, including null, which keeps it in step
				// with the slot.
				m_currencyDisplay.SetHero(hero);
			}
			UpdateDynamicPlayerInfo(false);
			UpdateLevelScoringResults();
		}
		
		virtual public void SetCurrencyItemName(string itemName)
		{
			_root.Array args = PlayScript.Support.CreateArgumentsArray(new System.Action<string>(SetCurrencyItemName), itemName);
			// The name is applied once the currency display exists; until then the call is queued
			// and replayed.
			if (m_currencyDisplay != null) {
				m_currencyDisplay.SetCurrencyItemName(itemName);
			} else  {
				AddInternalInitCallback(new System.Action<string>(SetCurrencyItemName), args);
			}
		}
		
		private void OnHeroInitialized(game.events.RxHeroEvent @event)
		{
			// Initialization events from other heroes are ignored; the global listener is removed
			// only for the matching player.
			if (m_friend != null && m_friend.GetPlayerIndex() == @event.hero.GetPlayerIndex()) {
				game.actor.RxHero.RemoveGlobalEventListener("RxInitialized", new System.Action<game.events.RxHeroEvent>(OnHeroInitialized));
				SetHero(@event.hero);
			}
		}
		
		private void OnHeroDeleted(game.events.RxHeroEvent @event)
		{
			SetHero(null);
		}
		
		virtual public void OnPlayerRevived(bool animate)
		{
			// When animated, the revive notice plays and the overlay fades to alpha 0 over 0.3
			// seconds while staying visible; otherwise the overlay is simply hidden.
			if (animate) {
				if (m_reviveNotification != null) {
					m_reviveNotification.visible = true;
					m_reviveNotification.PlayShowAnimation(true);
				}
				if (m_deathOverlay != null) {
					engine.tween.Tween.to(m_deathOverlay, 0.3, _root.Object_fn.Object(new string[] { "alpha" }, new object[] { 0.0 }));
				}
			} else  {
				if (m_deathOverlay != null) {
					m_deathOverlay.visible = false;
				}
			}
		}
		
		virtual public void OnPlayerDied(bool animate)
		{
			// When animated, the notice and overlay effect play; otherwise the overlay is just set
			// to a steady 0.6 alpha.
			if (animate) {
				if (m_deathNotification != null) {
					m_deathNotification.SetLabel("hud_label_died", null);
					game.actor.RxActor killedBy = m_hero.GetKilledBy();
					game.actor.RxActor killer = killedBy;
					// Follows m_owner links until it reaches a hero or runs out, so a kill by an
					// actor owned by a hero is credited to that hero.
					for (; killer != null && !(killer is game.actor.RxHero); killer = killer.m_owner) {
					}
					if (killer != null) {
						game.actor.RxHero heroKiller = killer as game.actor.RxHero;
						bool isLocalKiller = heroKiller.IsLocalHero();
						// The local killer uses the local friend record; any other killer is
						// looked up in the party by player index. If neither is found, the "died"
						// text stays.
						engine.social.RxFriend killerFriend = !isLocalKiller ? (engine.social.RxPartyManager.instance.GetFriendForPlayerIndex(heroKiller.GetPlayerIndex()) as engine.social.RxFriend) : engine.social.RxSocial.instance.GetLocalFriend();
						if (killerFriend != null) {
							string locale = !isLocalKiller ? "hud_label_killed_by" : "hud_label_killed_by_you";
							m_deathNotification.SetLabel(locale, _root.Array_fn.Array(killerFriend.GetUILabel(true)));
						}
					}
					
					m_deathNotification.visible = true;
					m_deathNotification.PlayShowAnimation(true);
				}
				if (m_deathOverlay != null) {
					m_deathOverlay.visible = true;
					// Alpha is set to 0 before Tween.from runs, so the tween plays from 0.6 toward
					// 0, with repeat 3 and yoyo set.
					m_deathOverlay.alpha = 0;
					engine.tween.Tween.from(m_deathOverlay, 0.3, _root.Object_fn.Object(new string[] { "alpha", "repeat", "yoyo" }, new object[] { 0.6, 3, true }));
				}
			} else  {
				if (m_deathOverlay != null) {
					m_deathOverlay.visible = true;
					m_deathOverlay.alpha = 0.6;
				}
			}
		}
		
		override public void Update(double deltaTime)
		{
			if (!m_childrenCreated || m_friend == null) {
				return;
			}
			m_updateTotal += deltaTime;
			// Example: frames of 0.1 s give 0.1, then 0.2; 0.2 > 0.15 polls once and leaves 0.05.
			if (m_updateTotal > UPDATE_INTERVAL) {
				UpdateDynamicPlayerInfo(true);
				m_updateTotal -= UPDATE_INTERVAL;
			}
		}
		
		override protected void OnAddedToStage()
		{
			// Reapplying the auto-update flag runs SetFriend again, which puts the slot back on
			// the update queue after it returns to the stage.
			SetAutoUpdateInfo(m_autoUpdate);
			if (m_scoreLabel != null) {
				game.scoring.RxSimulationScoreboard.removeEventListener("levelScoringResults", new System.Action<game.events.RxGameEvent>(OnLevelScoringResults));
				game.scoring.RxSimulationScoreboard.addEventListener("levelScoringResults", new System.Action<game.events.RxGameEvent>(OnLevelScoringResults));
			}
		}
		
		override protected void OnRemovedFromStage()
		{
			// Hides any open menu and drops one built in code, so none is left anchored to a
			// removed portrait.
			HideActionMenu();
			if (m_autoUpdate) {
				game.ui.core.RxUI.RemoveElementFromUpdateQueue(this);
			}
			game.scoring.RxSimulationScoreboard.removeEventListener("levelScoringResults", new System.Action<game.events.RxGameEvent>(OnLevelScoringResults));
		}
		
		override protected void UpdateDisplayState()
		{
			UpdateComponentVisiblity();
		}
		
		private void OnLevelScoringResults(game.events.RxGameEvent @event)
		{
			UpdateLevelScoringResults();
		}
		
		private void UpdateLevelScoringResults()
		{
			if (m_scoreLabel != null) {
				int score = 0;
				// The score defaults to 0 when there is no friend, no results, or no matching
				// entry.
				if (m_friend != null) {
					game.messages.statistics.RxStatistics_LevelScoringResults scoringResults = game.scoring.RxSimulationScoreboard.GetLevelScoreResults();
					if (scoringResults != null) {
						foreach (game.messages.statistics.RxStatistics_PlayerLevelScore scores in scoringResults.playerScores)
						{
							engine.social.RxFriend friend = game.scoring.RxSimulationScoreboard.GetFriendForPlayerLevelScore(scores);
							// Players are matched by rum key and the first match wins; only its
							// first score is shown, truncated, so 12.7 shows as 12.
							if (friend != null && friend.GetRumKey() == m_friend.GetRumKey()) {
								score = (int)(scores.scores[0]);
								break;
							}
						}
					}
				}
				m_scoreLabel.SetLocaleId("pvp_portrait_score_value", _root.Array_fn.Array(score), false);
			}
		}
	}
	
}
