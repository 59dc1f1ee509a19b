/*
 * Shows the local hero's death screen. It offers paid revive buttons priced in gold or gems, a
 * countdown until revive is allowed, a lives-remaining line for a tracked quest, and the name of
 * the hero who made the kill. Skin parts are captured in RegisterSkinParts, and UpdateChildren
 * then sets what is visible from the hero's revive delay type, the revive currency and the kind of
 * map. A click sets m_needReviveDate and forwards the button id to the callback from
 * SetButtonClickCallback; the next OnReviveDateMessage then fades the buttons out before
 * refreshing. Update rewrites the countdown and lives text every frame, and on PVP maps it fires
 * the revive callback itself once the five-second timer ends.
 */
using System;
using PlayScript;
using _root;
using engine.tween;
using game.ui;
using game.ui.core;
using game.actor;
using game.localization;
using game.managers;
using game.quest;
using game.ui3d.controls;
using game.ui3d.core;
using engine.core;
using engine.social;
using Array = _root.Array;
using Math = _root.Math;

namespace game.ui3d.hud
{
	public class RxReviveDialog : RxDialog
	{
		public const int BUTTON_REVIVE = 0;
		public const int BUTTON_TOWN = 1;
		
		private RxButton m_reviveButton;
		private RxButton m_reviveButtonGems;
		private RxUI3DElement m_reviveButtonContainer;
		private RxTextLabel m_timeCountdownLabel;
		private RxTextLabel m_reviveLabel;
		private RxTextLabel m_reviveTitle;
		private RxTextLabel m_livesLabel;
		private RxTextLabel m_killedByLabel;
		
		private Delegate m_callback;
		/// <summary>
		/// Set by a click and cleared by OnReviveDateMessage. While it is true, that method plays
		/// the hide-buttons fade instead of refreshing at once, and UpdateChildren keeps the
		/// buttons shown after a paid revive.
		/// </summary>
		private bool m_needReviveDate;
		/// <summary>
		/// On a "click" delay type this hides the buttons once a paid revive went through, unless a
		/// click is still waiting for its revive date.
		/// </summary>
		private bool m_paidReviveSucceeded;
		/// <summary>
		/// The first active, required "event" quest whose event mentions "playerDeath". It is only
		/// ever assigned in UpdateChildren and is not cleared when no quest matches. While set, it
		/// hides the countdown off PVP maps and drives the lives text.
		/// </summary>
		private string m_questIdToTrack;
		/// <summary>
		/// Absolute time on the RxDate.Now clock at which the PVP auto-revive fires. Show sets it,
		/// and Update zeroes it after firing so the callback runs once per showing.
		/// </summary>
		private double m_pvpReviveTime;
		private const double PVP_REVIVE_TIME = 5000;
		
		public RxReviveDialog() : base("revive_dialog", null, false, 0)
		{
			RxLog.Info("revive dialog created");
			
			this.transformCenter = "center";
			this.mouseEnabled = false;
		}
		
		override protected void RegisterSkinParts()
		{
			// Starts hidden; UpdateChildren shows it only when the revive is paid in currency 0.
			DefineSkinPart("reviveButton", true, new Action<RxButton>(delegate(RxButton element) {
				m_reviveButton = element;
				m_reviveButton.SetCallback(new Action<int>(OnButtonClicked), new[] { BUTTON_REVIVE });
				m_reviveButton.SetLocaleId("button_label_revive");
				m_reviveButton.SetApplyDisabledFilters(true);
				m_reviveButton.visible = false;
			}));
			
			// Same as the gold button, but shown only for currency 1. Both buttons send
			// BUTTON_REVIVE.
			DefineSkinPart("reviveButtonGems", true, new Action<RxButton>(delegate(RxButton element) {
				m_reviveButtonGems = element;
				m_reviveButtonGems.SetCallback(new Action<int>(OnButtonClicked), new[] { BUTTON_REVIVE });
				m_reviveButtonGems.SetLocaleId("button_label_revive");
				m_reviveButtonGems.SetApplyDisabledFilters(true);
				m_reviveButtonGems.visible = false;
			}));
			
			DefineSkinPart("reviveButtonContainer", true, new Action<RxUI3DElement>(delegate(RxUI3DElement element) {
				m_reviveButtonContainer = element;
			}));
			
			// The town button and its container are always hidden by this dialog.
			DefineSkinPart("townButton", true, new Action<RxButton>(delegate(RxButton element) {
				element.visible = false;
			}));
			
			DefineSkinPart("townButtonContainer", true, new Action<RxUI3DElement>(delegate(RxUI3DElement element) {
				element.visible = false;
			}));
			
			DefineSkinPart("reviveCountdownLabel", true, new Action<RxTextLabel>(delegate(RxTextLabel element) {
				m_timeCountdownLabel = element;
				m_timeCountdownLabel.visible = false;
			}));
			
			DefineSkinPart("reviveLabel", true, new Action<RxTextLabel>(delegate(RxTextLabel element) {
				m_reviveLabel = element;
				m_reviveLabel.SetLocaleId("dialog_label_revive", null, false);
			}));
			
			DefineSkinPart("reviveTitle", true, new Action<RxTextLabel>(delegate(RxTextLabel element) {
				m_reviveTitle = element;
				m_reviveTitle.SetLocaleId("dialog_label_revive_title", null, false);
			}));
			
			DefineSkinPart("countdownTitle", true, new Action<RxTextLabel>(delegate(RxTextLabel element) {
				element.SetLocaleId("dialog_label_revive_countdown", null, false);
			}));
			
			DefineSkinPart("livesLabel", true, new Action<RxTextLabel>(delegate(RxTextLabel element) {
				m_livesLabel = element;
			}));
			
			// Walks the killer's m_owner chain up to the first RxHero, so an actor owned by a hero
			// credits that hero. The label is shown only when that hero is not the local one and
			// the party manager finds a friend for its player index.
			DefineSkinPart("killedByLabel", true, new Action<RxTextLabel>(delegate(RxTextLabel element) {
				m_killedByLabel = element;
				m_killedByLabel.visible = false;
				
				RxHeroLocal player = RxHeroLocal.FindPlayer();
				if (player != null) {
					RxActor killer =  player.GetKilledBy();
					if (killer != null) {
						RxActor killerOwner = killer;
						while (killerOwner != null && !(killerOwner is RxHero)) {
							killerOwner = killerOwner.m_owner;
						}
						if (killerOwner != null) {
							RxHero killerHero = killerOwner as RxHero;
							if (!killerHero.IsLocalHero()) {
								RxFriend friend = RxPartyManager.instance.GetFriendForPlayerIndex(killerHero.GetPlayerIndex());
								if (friend != null) {
									m_killedByLabel.SetLocaleId("dialog_label_revive_killed_by", new[] { friend.GetUILabel(true) });
									m_killedByLabel.visible = true;
								}
							}
						}
					}
				}
			}));
		}
		
		override protected void OnChildrenCreated(bool success)
		{
			base.OnChildrenCreated(success);
			// Registration happens only when the skin loaded; OnRemovedFromStage takes the dialog
			// out of the queue again.
			if (success) {
				RxUI.AddElementToUpdateQueue(this);
			}
		}
		
		public virtual void SetButtonsEnabled(bool value)
		{
			if (m_reviveButton != null) {
				m_reviveButton.enabled = value;
			}
			if (m_reviveButtonGems != null) {
				m_reviveButtonGems.enabled = value;
			}
		}
		
		public virtual void SetButtonClickCallback(Delegate callback)
		{
			m_callback = callback;
		}
		
		/// <summary>
		/// Hides the countdown and marks that a revive date is awaited before forwarding the id.
		/// The buttons are not disabled here.
		/// </summary>
		protected virtual void OnButtonClicked(int buttonId)
		{
			RxLog.Info("revive screen button clicked");
			m_needReviveDate = true;
			if (m_timeCountdownLabel != null) {
				m_timeCountdownLabel.visible = false;
			}
			if (this.m_callback != null) { m_callback.DynamicInvoke(buttonId); }
		}
		
		/// <summary>
		/// Re-enables both buttons so the player can try the paid revive again.
		/// </summary>
		public virtual void OnPaidReviveFailed()
		{
			SetButtonsEnabled(true);
		}
		
		public virtual void OnPaidReviveSucceeded()
		{
			m_paidReviveSucceeded = true;
		}
		
		/// <summary>
		/// The countdown shows only with a valid revive date, time still left and no tracked quest.
		/// A valid date also hides the lives label.
		/// </summary>
		public virtual void OnReviveDateMessage()
		{
			const bool animRequired = true;
			RxLog.Info("revive screen on revive date message");
			RxHeroLocal player = RxHeroLocal.FindPlayer();
			bool hasReviveDate = player != null && player.IsReviveDateValid();
			 
			if (m_timeCountdownLabel != null) {
				m_timeCountdownLabel.visible = hasReviveDate && 
					GetSecondsLeftForRevive() > 0 && m_questIdToTrack == null;
				if (hasReviveDate || m_timeCountdownLabel.visible) {
					if (m_livesLabel != null) {
						m_livesLabel.visible = false;
					}
				}
			}
			// After a click, the button container fades out and UpdateChildren runs when the fade
			// ends; otherwise the refresh is immediate. The flag is cleared on both paths.
			if (m_needReviveDate == animRequired) {
				m_needReviveDate = false;
				RunHideButtonsAnimation();
			} else {
				m_needReviveDate = false;
				UpdateChildren();
			}
		}
		
		/// <summary>
		/// Whole seconds left, rounded up and never negative: 4200 ms left gives ceil(4.2) = 5, and
		/// a past time gives 0. PVP maps count down to m_pvpReviveTime, other maps to the hero's
		/// revive date. Without a hero the result is 0.
		/// </summary>
		private double GetSecondsLeftForRevive()
		{
			RxHeroLocal player = RxHeroLocal.FindPlayer();
			if (player != null) {
				if (RxProgressionManager.IsPVPMap( RxMaster.GetMapName() )) {
					return Math.max(0, Math.ceil((m_pvpReviveTime - RxDate.Now(false)) / 1000));
				}
				return  Math.max(0, Math.ceil((player.GetReviveDate() - RxDate.Now(false)) / 1000));
			}
			return 0;
		}
		
		override public void Update(double deltaTime)
		{
			base.Update(deltaTime);
			
			if (!m_childrenCreated) { return; }
			
			RxHeroLocal player = RxHeroLocal.FindPlayer();
			if (player != null && m_timeCountdownLabel != null && m_timeCountdownLabel.visible ) { 
				// Picks a singular or plural string for each unit. For example, 125 s gives mins 2
				// and secs 5, which uses "label_revive_mins_secs"; 61 s gives 1 and 1, which uses
				// "label_revive_min_sec".
				uint secondsLeft = (uint)GetSecondsLeftForRevive();
				uint mins = (uint)(secondsLeft / 60);
				uint secs = secondsLeft % 60;
				string labelText;
				if (mins > 0) {
					if (mins == 1) {
						if (secs == 1) {
							labelText = RxLocalizationManager.GetStringByName("label_revive_min_sec", Array_fn.Array(new[] { mins, secs }));
						} else {
							labelText = RxLocalizationManager.GetStringByName("label_revive_min_secs", Array_fn.Array(new[] { mins, secs }));
						}
					} else {
						if (secs == 1) {
							labelText = RxLocalizationManager.GetStringByName("label_revive_mins_sec", Array_fn.Array(new[] { mins, secs }));
						} else {
							labelText = RxLocalizationManager.GetStringByName("label_revive_mins_secs", Array_fn.Array(new[] { mins, secs }));
						}
					}
				} else {
					if (secs == 1) {
						labelText = RxLocalizationManager.GetStringByName("label_revive_sec", Array_fn.Array(new[] { secs }));
					} else {
						labelText = RxLocalizationManager.GetStringByName("label_revive_secs", Array_fn.Array(new[] { secs }));
					}
				}
				m_timeCountdownLabel.htmlText = labelText;
				
				if (RxProgressionManager.IsPVPMap( RxMaster.GetMapName() )) {
					m_timeCountdownLabel.x = (int)((width - m_timeCountdownLabel.width) * 0.5);
					// The m_pvpReviveTime > 0 check makes this fire once. It invokes the callback
					// as a revive click would, without setting m_needReviveDate.
					if (m_pvpReviveTime > 0 && secondsLeft == 0) {
						m_pvpReviveTime = 0;
						m_timeCountdownLabel.visible = false;
						if (this.m_callback != null) { m_callback.DynamicInvoke(BUTTON_REVIVE); }
					}
				}
			}
			
			if (m_livesLabel != null && m_livesLabel.visible && m_questIdToTrack != null) {
				// Lives left is required progress minus current progress. For example, 3 and 1
				// give 2 and the plural string; exactly 1 uses the singular one.
				int livesLeft = RxQuestManager.GetQuestRequiredProgress(m_questIdToTrack) - RxQuestManager.GetQuestProgress(m_questIdToTrack);
				if (livesLeft != 1) {
					m_livesLabel.SetLocaleId("dialog_label_revive_lives", new[] { livesLeft }, false);
				} else {
					m_livesLabel.SetLocaleId("dialog_label_revive_lives_singular", null, false);
				}
			}
		}
		
		/// <summary>
		/// Centres the countdown horizontally. On PVP maps it also places the countdown 30 units
		/// below the killed-by label.
		/// </summary>
		override protected void LayoutChildren()
		{
			if (m_timeCountdownLabel != null) {
				m_timeCountdownLabel.x = (int)((width - m_timeCountdownLabel.width) * 0.5);
				if (RxProgressionManager.IsPVPMap( RxMaster.GetMapName() ) && m_killedByLabel != null) {
					m_timeCountdownLabel.y = 30 + m_killedByLabel.y + m_killedByLabel.height;
				}
			}
			
			if (m_timeCountdownLabel != null) {
				m_timeCountdownLabel.x = (int)((width - m_timeCountdownLabel.width) * 0.5);
				if (RxProgressionManager.IsPVPMap( RxMaster.GetMapName() ) && m_killedByLabel != null) {
					m_timeCountdownLabel.y = 30 + m_killedByLabel.y + m_killedByLabel.height;
				}
			}
		}
		
		/// <summary>
		/// Looks for the quest to track first, because the countdown rule below depends on it.
		/// </summary>
		protected virtual void UpdateChildren()
		{
			RxHeroLocal player = RxHeroLocal.FindPlayer();
			if (player != null) {
				Vector<string> activeQuests = RxQuestManager.GetActiveQuests();
				foreach (string questId in activeQuests) {
					if (RxQuestManager.GetQuestType(questId) == "event" &&
					    RxQuestManager.GetQuestEvent(questId).indexOf("playerDeath") != -1 &&
					    RxQuestManager.IsQuestRequired(questId)) {
						m_questIdToTrack = questId;
						break;
					}
				}
				
				string titleId = null;
				string start = player.GetReviveDelayStartType();
				// Currency 0 shows only the gold button and 1 shows only the gems button; any
				// other value shows neither.
				bool costsGold = player.GetPaidReviveCurrency() == 0;
				bool costsGems = player.GetPaidReviveCurrency() == 1;
				// By default the countdown shows while time remains, on PVP maps or when no quest
				// is tracked.
				bool countdown = GetSecondsLeftForRevive() > 0 && (RxProgressionManager.IsPVPMap( RxMaster.GetMapName() ) || m_questIdToTrack == null);
				bool showButtons = true;
				
				// "death" keeps the buttons up with the countdown. "click" hides the buttons after
				// a paid revive that has no pending click, or else drops the countdown off PVP
				// maps. Any other type leaves titleId null.
				if (start == "death") {
					titleId = "button_label_revive_now_colon";
				} else if (start == "click") {
					titleId = "button_label_revive";
					if (m_paidReviveSucceeded && !m_needReviveDate) {
						showButtons = false;
					} else {
						if (!RxProgressionManager.IsPVPMap( RxMaster.GetMapName() )) {
							countdown = false;
						}
					}
				}
				
				if (m_timeCountdownLabel != null) {
					m_timeCountdownLabel.visible = countdown;
				}
				
				if (m_reviveButton != null) {
					m_reviveButton.SetLocaleId(titleId);
					m_reviveButton.visible = costsGold && showButtons;
					RxLog.Info("revive screen update children  visible " + m_reviveButton.visible +
					    "  revive costs gold " + costsGold + "  show buttons " + showButtons);
					if (costsGold) {
						m_reviveButton.SetPriceValue(player.GetPaidRevivePrice(), (int)player.GetPaidReviveCurrency(), false, null, false, true);
					}
				}
				
				if (m_reviveButtonGems != null) {
					m_reviveButtonGems.SetLocaleId(titleId);
					m_reviveButtonGems.visible = costsGems && showButtons;
					if (costsGems) {
						m_reviveButtonGems.SetPriceValue(player.GetPaidRevivePrice(), (int)player.GetPaidReviveCurrency(), false, null, false, true);
					}
				}
				
				if (m_reviveButtonContainer != null) {
					// PVP maps never show the button container, so only the countdown and
					// auto-revive remain.
					m_reviveButtonContainer.visible = showButtons && ! RxProgressionManager.IsPVPMap( RxMaster.GetMapName() );
				}
				
				if (m_reviveLabel != null) {
					m_reviveLabel.visible = showButtons;
				}
				
				if (m_livesLabel != null) {
					// The lives line is hidden on arena and PVP maps as well as when the buttons
					// are hidden.
					m_livesLabel.visible = showButtons && !RxProgressionManager.IsArenaMap( RxMaster.GetMapName() ) && !RxProgressionManager.IsPVPMap( RxMaster.GetMapName() );
				}
			}
		}
		
		/// <summary>
		/// Fades the button container to alpha 0 over 0.75 s. The completion handler refreshes the
		/// children and restores alpha to 1 so the container is visible the next time it is shown.
		/// With no container, completion runs at once.
		/// </summary>
		private void RunHideButtonsAnimation()
		{
			Array timelineChildren = new Array();
			if (m_reviveButtonContainer != null) {
				timelineChildren.push(Tween.to(m_reviveButtonContainer, 0.75, new { alpha = 0 }));
			}
			if (timelineChildren.length > 0) {
				Timeline tl = new Timeline(new { onComplete = new Action(OnHideButtonsAnimationComplete) });
				tl.appendMultiple(timelineChildren, 0, "normal", 0);
			} else {
				OnHideButtonsAnimationComplete();
			}
		}
		
		/// <summary>
		/// On PVP maps this starts the five-second auto-revive timer from now and refreshes, so the
		/// countdown appears straight away.
		/// </summary>
		override public void Show(bool animate = true, int targetLayer = -1, bool checkForEnvironmentClicks = false, int childIndex = -1)
		{
			base.Show(animate, targetLayer, checkForEnvironmentClicks, childIndex);
			if (RxProgressionManager.IsPVPMap( RxMaster.GetMapName() )) {
				m_pvpReviveTime = RxDate.Now(false) + PVP_REVIVE_TIME;
				UpdateChildren();
			}
			ToggleMouseShield(true, animate);
		}
		
		override protected void OnShowAnimationComplete()
		{
			RxLog.Info("revive screen on show buttons anim complete");
			base.OnShowAnimationComplete();
		}
		
		private void OnHideButtonsAnimationComplete()
		{
			RxLog.Info("revive screen on hide buttons anim complete");
			UpdateChildren();
			if (m_reviveButtonContainer != null) {
				m_reviveButtonContainer.alpha = 1.0;
			}
		}
		
		/// <summary>
		/// Refreshes before fading in. The dialog stays fully transparent for 2.2 s, then fades in
		/// over 1 s.
		/// </summary>
		override protected void RunShowAnimation()
		{
			RxLog.Info("revive screen run show anim");
			UpdateChildren();
			alpha = 0;
			Tween.to(this, 1.0, new { delay = 2.2, alpha = 1, onComplete = new Action(OnShowAnimationComplete) } );
		}
		
		/// <summary>
		/// Fades out over 0.5 s before the base hide completion runs.
		/// </summary>
		override protected void RunHideAnimation()
		{
			Tween.to(this, 0.5, new { alpha = 0, onComplete = new Action(OnHideAnimationComplete) } );
		}
		
		override protected void OnAddedToStage()
		{
			RxLog.Info("revive dialog added to stage");
			base.OnAddedToStage();
		}
		
		override protected void OnRemovedFromStage()
		{
			base.OnRemovedFromStage();
			RxUI.RemoveElementFromUpdateQueue(this);
		}
		
	}
}
