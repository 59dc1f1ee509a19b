/*
 * Shows one party member's portrait button: avatar, name, health bar, level, score, a death
 * overlay and a context menu of social actions. SetFriend drives it. It resolves the friend's hero
 * by player index, or waits for a hero initialization event, and then refreshes labels and
 * visibility. While auto-update is on, the portrait sits in the UI update queue, and Update polls
 * the hero's health and level on a fixed interval. Health changes show up in the health bar and in
 * death and revive effects. Calls made before the skin's children exist are queued through
 * AddInternalInitCallback and run again later.
 */
using System;
using PlayScript;

using PlayScript.Expando;



namespace game.ui3d.social {
	public class RxPVPPortrait : game.ui3d.controls.RxButton {
		/// <summary>
		/// Approximately 6 fps.
		/// </summary>
		const double UPDATE_INTERVAL = 0.15; // seconds
		/// <summary>
		/// Starts at -1, so the first real level read from a hero always differs and gets written
		/// to the level label.
		/// </summary>
		int m_level = -1;
		bool m_showHealthBar = true;
		bool m_showLevel = true;
		bool m_showNameField = true;
		/// <summary>
		/// Decides whether SetFriend adds the portrait to the UI update queue or removes it, so
		/// Update runs only while a friend is set.
		/// </summary>
		bool m_autoUpdate;
		/// <summary>
		/// Seconds collected since the last poll; Update subtracts one interval per poll and keeps
		/// the remainder.
		/// </summary>
		double m_updateTotal;
		/// <summary>
		/// Dead state from the previous poll; only a change from it fires OnPlayerDied or
		/// OnPlayerRevived.
		/// </summary>
		bool m_isDead;
		game.actor.RxHero m_hero;
		// parts
		game.ui3d.controls.RxTextLabel m_levelLabel;
		game.ui3d.controls.RxTextLabel m_inviteLabel;
		game.ui3d.controls.RxProgressBar m_healthBar;
		engine.social.RxFriend m_friend;
		game.ui3d.hud.RxNotificationText m_deathNotification;
		game.ui3d.controls.RxBitmap m_deathOverlay;
		game.ui3d.controls.RxMenu m_actionMenu;
		/// <summary>
		/// True when the menu came from the skin; HideActionMenu then keeps it for reuse instead of
		/// dropping it.
		/// </summary>
		bool m_isXFLMenu;
		game.ui3d.controls.RxBitmap m_addFriendIcon;
		game.ui3d.controls.RxCurrencyDisplay m_currencyDisplay;
		game.ui3d.controls.RxTextLabel m_scoreLabel;

		public RxPVPPortrait(string xflFileName = null, string symbolName = null, bool preloadBitmaps = false, uint frame = 0)
			 : base( xflFileName,  symbolName,  preloadBitmaps,  frame) {
			SetAutoLayoutLabel(false, false);
		}
		
		/// <summary>
		/// Stores each known skin part by name and hands it no further, so the base only sees names
		/// not matched here. Most parts are kept out of the button's bounds, but the currency
		/// display is not; its purchasing is turned off instead.
		/// </summary>
		protected override void OnSkinPartAdded(string name, game.ui3d.core.RxUI3DElement element) {
			if (name == "healthBar") {
				this.m_healthBar = element as game.ui3d.controls.RxProgressBar;
				this.m_healthBar.includeInBounds = false;
			} else if (name == "levelLabel") {
				this.m_levelLabel = element as game.ui3d.controls.RxTextLabel;
				this.m_levelLabel.includeInBounds = false;
			} else if (name == "deathOverlay") {
				this.m_deathOverlay = element as game.ui3d.controls.RxBitmap;
				this.m_deathOverlay.includeInBounds = false;
				this.m_deathOverlay.visible = false;
			} else if (name == "inviteLabel") {
				this.m_inviteLabel = element as game.ui3d.controls.RxTextLabel;
				this.m_inviteLabel.SetLocaleId("dialog_party_invite_friend", null, false);
				this.m_inviteLabel.includeInBounds = false;
			} else if (name == "menu") {
				this.m_actionMenu = element as game.ui3d.controls.RxMenu;
				this.m_actionMenu.includeInBounds = false;
				this.m_isXFLMenu = true;
			} else if (name == "addFriendIcon") {
				this.m_addFriendIcon = element as game.ui3d.controls.RxBitmap;
				this.m_addFriendIcon.includeInBounds = false;
			} else if (name == "scoreLabel") {
				this.m_scoreLabel = element as game.ui3d.controls.RxTextLabel;
				this.m_scoreLabel.includeInBounds = false;
			} else if (name == "currencyDisplay") {
				this.m_currencyDisplay = element as game.ui3d.controls.RxCurrencyDisplay;
				this.m_currencyDisplay.SetCanPurchase( false );
			} else {
				base.OnSkinPartAdded(name, element);
			}
		}

		/// <summary>
		/// Returns the menu field even when ShowActionMenu created the menu at runtime rather than
		/// taking it from the skin.
		/// </summary>
		public override game.ui3d.core.RxUI3DElement getChildByName(string name) {
			if (name == "menu") {
				return this.m_actionMenu;
			}
			return base.getChildByName(name);
		}
		
		/// <summary>
		/// Runs once the skin is built: a skin menu starts hidden, and visibility is settled before
		/// any friend is set.
		/// </summary>
		protected override void OnChildrenCreated(bool success) {
			base.OnChildrenCreated( success);
			if (success) {
				if (this.m_labelField != null) {
					this.m_labelField.includeInBounds = false;
				}

				if (this.m_actionMenu != null) {
					this.m_actionMenu.Hide( false );
				}
				this.UpdateComponentVisiblity();
			}
		}
		/// <summary>
		/// The delegate and argument array are built up front so that, if children are not created
		/// yet, the same call can be queued and run again with this friend. Setting null empties
		/// the portrait: placeholder avatar, invite state, no hero, and the portrait leaves the
		/// update queue.
		/// </summary>
		public virtual void SetFriend(engine.social.RxFriend friend) {
			Action<engine.social.RxFriend> action = SetFriend;
			var cfAsArray = PlayScript.Support.CreateArgumentsArray( action, new object[]{friend});

			this.m_friend = friend;
			if (this.m_childrenCreated) {
				if (this.m_icon != null) {
					this.m_icon.SetUrlToFriendPortrait( this.m_friend );
				}
				if (this.m_friend != null) {
					// The hero may not exist yet; in that case a global RxInitialized listener
					// waits for it, and OnHeroInitialized finishes the link.
					this.SetHero( game.actor.RxHero.FindPlayerByIndex( this.m_friend.GetPlayerIndex() ) );
					if (this.m_hero == null) {
						game.actor.RxHero.AddGlobalEventListener("RxInitialized", new Action<game.events.RxHeroEvent>(this.OnHeroInitialized));
					}

					// The local user's own portrait gets a localized "you" label instead of the
					// friend's name.
					if (this.m_friend.GetRumKey() == engine.network.RxUserCredentials.GetID()) {
						this.SetLocaleId("party_label_you", null);
					} else {
						this.SetLabel( this.m_friend.GetUILabel( false ) );
					}

					if (this.m_autoUpdate) {
						game.ui.core.RxUI.AddElementToUpdateQueue(this);
					}

					if (this.m_addFriendIcon != null) {
						this.m_addFriendIcon.visible = false;
					}
				} else {
					this.SetIconUrl("coop/avatar_empty.jpg", false);
					this.SetLocaleId(null, null);
					if (this.m_autoUpdate) {
						game.ui.core.RxUI.RemoveElementFromUpdateQueue(this);
					}

					if (this.m_deathOverlay != null) {
						this.m_deathOverlay.visible = false;
					}
					if (this.m_addFriendIcon != null) {
						this.m_addFriendIcon.visible = true;
					}

					this.SetHero( null );
					game.actor.RxHero.RemoveGlobalEventListener("RxInitialized", new Action<game.events.RxHeroEvent>(this.OnHeroInitialized));
				}

				// Refreshed for both branches, so switching friends never leaves old health, level
				// or score on screen.
				this.UpdateDynamicPlayerInfo( false );
				this.UpdateLevelScoringResults();
				this.InvalidateDisplayState();
			} else {
				this.AddInternalInitCallback( action, cfAsArray );
			}
		}
		
		public virtual engine.social.RxFriend GetFriend() {
			return this.m_friend;
		}
		public virtual void SetHealthBarVisible(bool value) {
			this.m_showHealthBar = value;
			this.InvalidateDisplayState();
		}
		public virtual void SetLevelLabelVisible(bool value) {
			this.m_showLevel = value;
			this.InvalidateDisplayState();
		}
		public virtual void SetNameFieldVisible(bool value) {
			this.m_showNameField = value;
			this.InvalidateDisplayState();
		}
		/// <summary>
		/// Runs SetFriend again with the current friend so the update-queue registration follows
		/// the new flag.
		/// </summary>
		public virtual void SetAutoUpdateInfo(bool value) {
			this.m_autoUpdate = value;
			this.SetFriend(this.m_friend);
		}
		
		/// <summary>
		/// Each element's visibility gets the flag only when a friend is set; otherwise null goes
		/// to the converter. The invite label is the reverse and shows only when no friend is set.
		/// </summary>
		void UpdateComponentVisiblity() {
			if (this.m_childrenCreated) {
				// The most important code is elsewhere, but for good measure, we set the visibility here as well.
				if (this.m_healthBar != null) {
					this.m_healthBar.visible = (PlayScript.DynamicRuntime.PSConverter.ToBoolean( ((this.m_friend == null) ? null : (object)this.m_showHealthBar) ));
				}
				if (this.m_levelLabel != null) {
					this.m_levelLabel.visible = (PlayScript.DynamicRuntime.PSConverter.ToBoolean( ((this.m_friend == null) ? null : (object)this.m_showLevel) ));
				}
				if (this.m_labelField != null) {
					this.m_labelField.visible = (PlayScript.DynamicRuntime.PSConverter.ToBoolean( ((this.m_friend == null) ? null : (object)this.m_showNameField) ));
				}
				if (this.m_inviteLabel != null) {
					this.m_inviteLabel.visible = (this.m_friend == null);
				}
			}
		}
		
		/// <summary>
		/// Compares the friend's rum key with the logged-in user's ID; with no friend, null is
		/// converted instead.
		/// </summary>
		bool IsLocalHero() {
			return PlayScript.DynamicRuntime.PSConverter.ToBoolean( this.m_friend == null ? null : (object)(this.m_friend.GetRumKey() == engine.network.RxUserCredentials.GetID()) );
		}
		
		/// <summary>
		/// Reads health, death state and level from the hero, but only after the hero reports it is
		/// initialized. Either caller can reach this: SetHero and SetFriend pass animate false, and
		/// the timed Update passes true.
		/// </summary>
		void UpdateDynamicPlayerInfo( bool animate ) {
			if (!this.m_childrenCreated || this.m_friend == null) {
				return;
			}

			if (this.m_hero != null && this.m_hero.IsInitialized()) {
				if (this.m_healthBar != null) {
					this.m_healthBar.maxValue = this.m_hero.GetMaxHealth();
					this.m_healthBar.AnimateToValue(this.m_hero.GetHealth(), 0.3);
				}
				// The previous state is kept so that only a change fires an effect. For example,
				// health going from 25 to 0 sets m_isDead and calls OnPlayerDied once; the next
				// poll at 0 does nothing.
				bool died = this.m_isDead;
				this.m_isDead = this.m_hero.GetHealth() <= 0;
				if (died && !this.m_isDead) {
					this.OnPlayerRevived( animate );
				} else if (!died && this.m_isDead) {
					this.OnPlayerDied( animate );
				}

				// The label is rewritten only when the level changes, not on every poll.
				if (this.m_level != this.m_hero.GetLevel()) {
					this.m_level = this.m_hero.GetLevel();
					if (this.m_levelLabel != null) {
						this.m_levelLabel.SetText(PlayScript.DynamicRuntime.PSConverter.ToString(this.m_level));
					}
				}
			}
		}
		
		/// <summary>
		/// Builds the item list from who the friend is. The local user gets edit info (when the
		/// launch parameter allows it) and leave party (when in a party). Anyone else gets inspect,
		/// plus chat, friend or unfriend unless they are a Facebook friend, and guild invite when
		/// permitted. With no loaded friend or no items, nothing is shown.
		/// </summary>
		public virtual void ShowActionMenu(string placement = "right") {
			_root.Array itemsAsArray = null;

			if (this.m_friend != null && this.m_friend.IsLoaded()) {
				itemsAsArray = _root.Array_fn.Array();
				if (this.m_friend.GetRumKey() == engine.network.RxUserCredentials.GetID()) {
					if (engine.core.RxLaunchParameters.GetBoolean("update_avatar_enabled")) {
						itemsAsArray.push("label_party_menu_edit_info");
					}
					if (!engine.social.RxPartyManager.instance.IsPartyEmpty()) {
						itemsAsArray.push("label_party_menu_leave_party");
					}
				} else {
					itemsAsArray.push("label_party_menu_inspect");
					if (engine.social.RxChatManager.instance.IsChatUIEnabled()) {
						itemsAsArray.push("label_party_menu_chat");
					}
					if (!this.m_friend.IsFacebookFriend()) {
						if (!this.m_friend.IsRumbleFriend()) {
							itemsAsArray.push("label_party_menu_friend");
						} else {
							itemsAsArray.push("label_party_menu_unfriend");
						}
					}

					if (engine.social.RxGuildInviteManager.instance.IsAllowedToInvite(this.m_friend)) {
						itemsAsArray.push("label_party_menu_invite_guild");
					}
				}
			}
			
			if (itemsAsArray != null && itemsAsArray.length > 0) {
				// Without a skin menu, one is created here; HideActionMenu later drops it because
				// m_isXFLMenu stays false.
				if (this.m_actionMenu == null) {
					this.m_actionMenu = new game.ui3d.controls.RxMenu("3d_hud", "menu/(menu)basicMenu", false);
				}
				this.m_actionMenu.SetMenuItems( itemsAsArray );
				this.m_actionMenu.SetMenuSelectCallback(new Action<object>(this.OnMenuActionSelected));
				this.m_actionMenu.AnchorToUIElement(this, placement, null, false );
				this.m_actionMenu.Show(false, 11, true, -1 );
			}
		}
		
		public virtual void HideActionMenu() {
			if (this.m_actionMenu != null) {
				this.m_actionMenu.Hide( false );
				if (!this.m_isXFLMenu) {
					this.m_actionMenu = null;
				}
			}
		}

		/// <summary>
		/// Matches the same locale keys ShowActionMenu pushed as items, so adding a menu entry
		/// needs a branch here too.
		/// </summary>
		protected virtual void OnMenuActionSelected(object data) {
			if (this.m_friend != null) {
				var str = data as string;
				if (str == "label_party_menu_inspect") {
					var index = engine.social.RxPartyManager.instance.GetPartyIndexForRumKey( this.m_friend.GetRumKey() );
					// -1 means the friend's rum key has no party slot, so there is no hero to
					// inspect.
					if (index != -1) {
						var hero = engine.social.RxPartyManager.instance.GetHeroForPartyIndex( index );
						if (hero != null) {
							game.ui3d.core.Rx3DDialogManager.instance.ShowHeroInspector( hero );
						}
					}
				} else if (str == "label_party_menu_leave_party") {
					engine.social.RxPartyManager.instance.LeaveParty( true );
				} else if (str == "label_party_menu_edit_info") {
					game.ui3d.core.Rx3DDialogManager.instance.ShowUpdateAvatarDialog();
				} else if (str == "label_party_menu_friend") {
					engine.social.RxSocial.instance.OfferRumbleFriendship( this.m_friend.GetRumKey(), null, "party_portrait", false);
				} else if (str == "label_party_menu_unfriend") {
					engine.social.RxSocial.instance.WipeoutFriendship( this.m_friend.GetRumKey() );
				} else if (str == "label_party_menu_invite_guild") {
					engine.social.RxGuildInviteManager.instance.InviteToGuild( 6u, this.m_friend.GetRumKey() );
				} else if (str == "label_party_menu_chat") {
					if (this.m_friend != null) {
						game.ui3d.core.Rx3DDialogManager.instance.StartChatConversation( this.m_friend.GetRumKey() );
					}
				}
			}
		}
		
		/// <summary>
		/// Moves the RxDelete listener from the old hero to the new one, so a deleted hero clears
		/// itself through OnHeroDeleted. It keeps the currency display on the same hero and
		/// refreshes the dynamic info and score.
		/// </summary>
		void SetHero(game.actor.RxHero hero) {
			if (this.m_hero != null) {
				this.m_hero.removeEventListener("RxDelete", new Action<game.events.RxHeroEvent>(this.OnHeroDeleted));
			}
			this.m_hero = hero;
			if (this.m_hero != null) {
				this.m_hero.addEventListener("RxDelete", new Action<game.events.RxHeroEvent>(this.OnHeroDeleted));
			}
			if (this.m_currencyDisplay != null) {
				this.m_currencyDisplay.SetHero( hero );
			}

			this.UpdateDynamicPlayerInfo( false );
			this.UpdateLevelScoringResults();
		}
		/// <summary>
		/// Like SetFriend, this is queued through AddInternalInitCallback when the currency display
		/// part is not there yet.
		/// </summary>
		public  virtual void SetCurrencyItemName(string itemName) {
			Action<string> action = SetCurrencyItemName;
			var cfAsArray = PlayScript.Support.CreateArgumentsArray( action, new object[]{itemName});

			if (this.m_currencyDisplay != null) {
				this.m_currencyDisplay.SetCurrencyItemName( itemName );
			} else {
				this.AddInternalInitCallback( action, cfAsArray );
			}
		}
		
		/// <summary>
		/// The global listener hears every hero's initialization; only the one whose player index
		/// matches the friend is taken, and the listener is removed before linking.
		/// </summary>
		void OnHeroInitialized(game.events.RxHeroEvent @event) {
			if (this.m_friend != null && this.m_friend.GetPlayerIndex() == @event.hero.GetPlayerIndex()) {
				game.actor.RxHero.RemoveGlobalEventListener("RxInitialized", new Action<game.events.RxHeroEvent>(this.OnHeroInitialized));
				this.SetHero( @event.hero );
			}
		}

		void OnHeroDeleted(game.events.RxHeroEvent @event) {
			this.SetHero(null);
		}
		/// <summary>
		/// With animation the overlay fades to alpha 0 but stays visible; without it, it is hidden
		/// at once.
		/// </summary>
		public virtual void OnPlayerRevived(bool animate) {
			if (animate) {
				if (this.m_deathOverlay != null) {
					engine.tween.Tween.to(this.m_deathOverlay, 0.3, _root.Object_fn.Object(new string[]{"alpha"}, new object[]{0.0}));
				}
			} else {
				if (this.m_deathOverlay != null) {
					this.m_deathOverlay.visible = false;
				}
			}
		}
		/// <summary>
		/// With animation this shows the death notification, naming the killer when one can be
		/// found, and flashes the overlay. The overlay's alpha is set to 0 before the from-tween,
		/// which starts at 0.6 and repeats 3 times with yoyo. Without animation the overlay is
		/// simply shown at 0.6.
		/// </summary>
		public virtual void OnPlayerDied(bool animate) {
			if (animate) {
				if (this.m_deathNotification != null) {
					this.m_deathNotification.SetLabel("hud_label_died", null);
					game.actor.RxActor killer = this.m_hero.GetKilledBy();
					// find the first RxHero in the killedBy chain
					game.actor.RxActor originalBy;
					// Follows m_owner links from the killing actor, so a kill by something owned
					// by a hero is credited to that hero.
					for (originalBy = killer; originalBy != null && !(originalBy is game.actor.RxHero); originalBy = originalBy.m_owner) {

					}
					if (originalBy != null) {
						var originalHero = originalBy as game.actor.RxHero;
						var isSelf = originalHero.IsLocalHero();
						// A self-kill takes the local friend; otherwise the friend comes from the
						// party by the killer's player index. If none is found, only the plain
						// died label stays.
						var killedByFriend = isSelf == true ? engine.social.RxSocial.instance.GetLocalFriend() : engine.social.RxPartyManager.instance.GetFriendForPlayerIndex( originalHero.GetPlayerIndex(), false, null);
						if (killedByFriend != null) {
							string key = isSelf == true ? "hud_label_killed_by_you" : "hud_label_killed_by";
							this.m_deathNotification.SetLabel(key, _root.Array_fn.Array((object)killedByFriend.GetUILabel(true)));
						}
					}
					this.m_deathNotification.visible = true;
					this.m_deathNotification.PlayShowAnimation( true );
				}
				if (this.m_deathOverlay != null) {
					this.m_deathOverlay.visible = true;
					this.m_deathOverlay.alpha = 0.0;
					engine.tween.Tween.from(this.m_deathOverlay, 0.3, _root.Object_fn.Object(new string[]{"alpha", "repeat", "yoyo"}, new object[]{0.6, 3, true}));
				}
			} else {
				if (this.m_deathOverlay != null) {
					this.m_deathOverlay.visible = true;
					this.m_deathOverlay.alpha = 0.6;
				}
			}
		}
		
		/// <summary>
		/// Polls at most once per call. For example, with frames of 0.1 s the total is 0.1, then
		/// 0.2, which passes 0.15, polls and leaves 0.05. A single large delta such as 0.5 leaves
		/// 0.35, so the next call polls again.
		/// </summary>
		public override void Update(double deltaTime) {
			if (!this.m_childrenCreated || this.m_friend == null) {
				return;
			}

			this.m_updateTotal += deltaTime;
			if (this.m_updateTotal > UPDATE_INTERVAL) {
				// animate the progress bar updates
				this.UpdateDynamicPlayerInfo(true);
				this.m_updateTotal -= UPDATE_INTERVAL;
			}
		}
		
		/// <summary>
		/// Joining the stage reapplies the auto-update setting via SetFriend. The scoreboard
		/// listener is removed before it is added so repeated stage entries do not register it
		/// twice.
		/// </summary>
		protected override void OnAddedToStage() {
			this.SetAutoUpdateInfo(this.m_autoUpdate);
			if (this.m_scoreLabel != null) {
				game.scoring.RxSimulationScoreboard.removeEventListener("levelScoringResults", new Action<game.events.RxGameEvent>(this.OnLevelScoringResults));
				game.scoring.RxSimulationScoreboard.addEventListener("levelScoringResults", new Action<game.events.RxGameEvent>(this.OnLevelScoringResults));
			}
		}
		/// <summary>
		/// Leaving the stage closes the menu and takes the portrait out of the update queue and the
		/// scoring event, undoing OnAddedToStage.
		/// </summary>
		protected override void OnRemovedFromStage() {
			this.HideActionMenu();
			if (this.m_autoUpdate) {
				game.ui.core.RxUI.RemoveElementFromUpdateQueue(this);
			}
			game.scoring.RxSimulationScoreboard.removeEventListener("levelScoringResults", new Action<game.events.RxGameEvent>(this.OnLevelScoringResults));
		}
		
		protected override void UpdateDisplayState() {
			// It is necessary to re-validate the visibility of supporting elements after resize.
			this.UpdateComponentVisiblity();
		}
		void OnLevelScoringResults(game.events.RxGameEvent @event) {
			this.UpdateLevelScoringResults();
		}
		
		/// <summary>
		/// Finds the scoreboard entry whose friend has this portrait's rum key and shows the first
		/// value in its scores. With no friend, no results or no match, the label shows 0.
		/// </summary>
		void UpdateLevelScoringResults() {
			if (this.m_scoreLabel != null) {
				int score = 0;
				if (this.m_friend != null) {
					var results = game.scoring.RxSimulationScoreboard.GetLevelScoreResults();
					if (results != null) {
						foreach (var totes in results.playerScores) {
							var levelFriend = game.scoring.RxSimulationScoreboard.GetFriendForPlayerLevelScore( totes );
							if (levelFriend != null && levelFriend.GetRumKey() == this.m_friend.GetRumKey()) {
								score = (int)totes.scores[0];
								break;
							}
						}
					}
				}
				this.m_scoreLabel.SetLocaleId("pvp_portrait_score_value", _root.Array_fn.Array((object)score), false);
			}
		}
	}
}
