/*
 * Runs the end-of-level dialog in two modes, victory and failure, kept in m_failed. A caller fills
 * it with SetCompleteData or SetFailureData; if the skin parts are not built yet, the call is
 * queued and replayed with the same arguments. RunShowAnimation then tweens the labels in and
 * reveals the buttons after fixed delays, and LayoutChildren stacks the labels and buttons
 * differently for each mode. In failure mode the dialog requests player immunity on stage entry
 * and blocks abilities and items every frame. It also tracks continue-purchase data from the store
 * and reacts to quest state changes. OnRemovedFromStage undoes that state.
 */
using PlayScript;
using PlayScript.DynamicRuntime;
using PlayScript.Expando;
using System;
using engine.core;
using engine.sound;
using engine.tween;
using engine.tween.easing;
using flash.events;
using game.actor;
using game.asset;
using game.battlepets;
using game.events;
using game.localization;
using game.managers;
using game.messages.abilities;
using game.messages.simulation;
using game.messages.specialevents;
using game.messages.statistics;
using game.messages.store;
using game.network;
using game.scoring;
using game.specialevents;
using game.store;
using game.ui.core;
using game.ui3d.controls;
using game.ui3d.core;
using game.ui3d.skills;

namespace game.ui3d.hud
{	
	
	/// <summary>
	/// The panel always loads the "hud/endLevelDialog" skin from "globals". Two public entry points
	/// choose the mode, and most members branch on m_failed together with the guild-raid and
	/// pet-raid checks on RxMaster.
	/// </summary>
	public class RxLevelCompleteDialog : RxPanel
	{
		/// <summary>
		/// OnQuestStateChanged compares quest old and new states against exactly these three values
		/// and no others.
		/// </summary>
		private const int QUESTSTATE_SUCCESS = 1;
		private const int QUESTSTATE_FAILED = 2;
		private const int QUESTSTATE_RUNNING = 4;
		
		private RxBitmap m_bossIcon;
		private RxUI3DElement m_bossIconContainer;
		private RxTextLabel m_victoryLabel;
		private RxTextLabel m_defeatedLabel;
		private RxTextLabel m_tipLabel;
		private RxUI3DElement m_closeButtonContainer;
		private RxUI3DElement m_failButtonContainer;
		private RxButton m_failButton;
		private RxUI3DElement m_continueButtonContainer;
		private RxButton m_continueButton;
		private RxUI3DElement m_animationContainer;
		
		/// <summary>
		/// SetFailureData sets this to true and SetCompleteData sets it to false. Both do so before
		/// their children-created check, so the mode is already fixed while a deferred call waits
		/// to replay.
		/// </summary>
		private bool m_failed;
		/// <summary>
		/// This is set only once children exist. It is used three ways: to match quest events in
		/// OnQuestStateChanged and OnQuestRowDataLoaded, and to read the quest's enableContinue
		/// value.
		/// </summary>
		private string m_failedQuestId;
		
		/// <summary>
		/// Holds the last message given to SetPlayerContinueData, and stays null until then. It is
		/// handed to the store on a continue click, and it is re-applied whenever the store reports
		/// an update.
		/// </summary>
		private RxSimulation_PlayerContinueDataMessage m_continueData;
		/// <summary>
		/// Kept so that OnQuestStateChanged can call SetFailureData again with a different quest
		/// for the same map.
		/// </summary>
		private string m_mapId;
		
		/// <summary>
		/// The parameters are not read; the base call always gets fixed values. Auto positioning is
		/// turned off because LayoutChildren places every part itself. The back key is disabled, so
		/// the dialog closes only through its buttons or quest events.
		/// </summary>
		public RxLevelCompleteDialog (string xflFileName = null, string symbolName = null, bool preloadBitmaps = false, UInt32 frame = 0):base("globals", "hud/endLevelDialog", false, 0)
		{
			mouseEnabled = false;
			m_autoPosition = false;
			SetBackKeyEnabled(false);
		}
		
		/// <summary>
		/// Each DefineSkinPart callback stores the named element in its field and sets the
		/// element's starting state. The fail and continue buttons, and their containers, start
		/// hidden; they appear only through SetFailureData or the show tweens.
		/// </summary>
		protected override void RegisterSkinParts ()
		{
			DefineSkinPart("bossIcon", true, (RxBitmap element) => {
				this.m_bossIcon = element;
			});
			
			DefineSkinPart("bossIconContainer", true, (RxUI3DElement element) => {
				this.m_bossIconContainer = element;
			});
			
			DefineSkinPart("victoryLabel", true, (RxTextLabel element) => {
				this.m_victoryLabel = element;
				this.m_victoryLabel.transformCenter = "center";
			});
			
			DefineSkinPart("defeatedLabel", true, (RxTextLabel element) => {
				this.m_defeatedLabel = element;
				this.m_defeatedLabel.transformCenter = "center";
			});
			
			DefineSkinPart("tipLabel", true, (RxTextLabel element) => {
				this.m_tipLabel = element;
				this.m_tipLabel.transformCenter = "center";
			});
			
			DefineSkinPart("closeButtonContainer", true, (RxUI3DElement element) => {
				this.m_closeButtonContainer = element;
			});
			
			// The close button's label is chosen when the part is created, from the map current at
			// that moment: arena maps get the arena text. The close and fail buttons share
			// OnCloseButtonClicked, which branches on mode.
			DefineSkinPart("closeButton", true, (RxButton element) => {		
				m_closeButton = element;
				m_closeButton.SetClickSound("uiEndLevelButtonClick");
				String mapName = RxMaster.GetMapName();
				Boolean isArena = RxProgressionManager.IsArenaMap(mapName);
				if (isArena)
				{
					m_closeButton.SetLocaleId("button_label_arena_end_level");
				}
				else
				{
					m_closeButton.SetLocaleId("button_label_end_level");
				}
				m_closeButton.SetCallback(OnCloseButtonClicked);
			});
			
			DefineSkinPart("failButtonContainer", true, (RxUI3DElement element) => {
				this.m_failButtonContainer = element;
				this.m_failButtonContainer.visible = false;
			});
			
			DefineSkinPart("failButton", true, (RxButton element) => {
				this.m_failButton = element;
				this.m_failButton.SetClickSound("uiEndLevelButtonClick");
				this.m_failButton.SetLocaleId("dialog_retreat_button_label_return_to_town");
				this.m_failButton.SetCallback(OnCloseButtonClicked);
				this.m_failButton.visible = false;
			});
			
			DefineSkinPart("continueButtonContainer", true, (RxUI3DElement element) => {
				this.m_continueButtonContainer = element;
				this.m_continueButtonContainer.visible = false;
			});
			
			DefineSkinPart("continueButton", true, (RxButton element) => {
				this.m_continueButton = element;
				this.m_continueButton.SetClickSound("uiEndLevelButtonClick");
				this.m_continueButton.SetLocaleId("button_label_continue_uppercase_colon");
				this.m_continueButton.SetCallback(OnContinueButtonClicked);
				this.m_continueButton.visible = false;
			});
			
			// Neither the container nor its children take mouse input.
			DefineSkinPart("animationContainer", true, (RxUI3DElement element) => {
				this.m_animationContainer = element;
				this.m_animationContainer.mouseChildren = false;
				this.m_animationContainer.mouseEnabled = false;
			});
		}
		
		/// <summary>
		/// Lays the parts out in a vertical stack. It is skipped before children exist and while
		/// m_animating is set. The animation container is centered horizontally, and its height is
		/// set to the lowest label bottom. On victory it is centered vertically. On failure it sits
		/// at 0.3 of the free height, or at a fixed y of 60 on phones. Example: a stage height of
		/// 768 and a container height of 200 give y 284 on victory and ToInt(170.4) on failure.
		/// </summary>
		protected override void LayoutChildren ()
		{
			int currentContainerBottom = 0;

			if (!this.m_childrenCreated || m_animating) {
				return;
			}
			
			if (this.m_animationContainer != null && this.m_victoryLabel != null && this.m_defeatedLabel != null) {
				// Only a visible tip label that reaches lower than the defeated label extends the
				// content height.
				var maxLabelContentBottom = this.m_defeatedLabel.bottom;
				if (this.m_tipLabel != null && this.m_tipLabel.visible && this.m_tipLabel.bottom > maxLabelContentBottom)
					maxLabelContentBottom = this.m_tipLabel.bottom;
				
				this.m_animationContainer.x = PSConverter.ToInt(RxUI3DStage.instance.width * 0.5);
				this.m_animationContainer.height = maxLabelContentBottom;
				
				if (this.m_failed) {
					if (RxTarget.IsPhone()) {
						this.m_animationContainer.y = 60;
					}
					else {
						this.m_animationContainer.y = PSConverter.ToInt((RxUI3DStage.instance.height - this.m_animationContainer.height) * 0.3);
					}
				}
				else {
					this.m_animationContainer.y = PSConverter.ToInt((RxUI3DStage.instance.height - this.m_animationContainer.height) * 0.5);
				}
				
				// This is the running bottom edge used to stack the buttons, with a 10 px gap. If
				// any of the three label parts is missing it stays 0, and the buttons stack from
				// the top.
				currentContainerBottom = PSConverter.ToInt(this.m_animationContainer.bottom + 10);
			}
			
			// In failure mode outside guild raids, the continue button goes first and the fail
			// button below it. Adding half a container's height treats y as the container's
			// vertical center. Example: a bottom of 500 and a continue height of 60 give a
			// continue y of 540, a new bottom of 570, and a fail y of 570 plus half the fail
			// height.
			if (this.m_failed && !RxMaster.IsGuildRaid()) {
				if (this.m_continueButtonContainer != null) {
					this.m_continueButtonContainer.x = PSConverter.ToInt(RxUI3DStage.instance.width * 0.5);
					this.m_continueButtonContainer.y = currentContainerBottom + this.m_continueButtonContainer.height * 0.5 + 10;
					
					currentContainerBottom = PSConverter.ToInt(currentContainerBottom + (this.m_continueButtonContainer.height + 10));
				}
				
				if (this.m_failButtonContainer != null) {
					this.m_failButtonContainer.x = PSConverter.ToInt(RxUI3DStage.instance.width * 0.5);
					this.m_failButtonContainer.y = currentContainerBottom + this.m_failButtonContainer.height * 0.5;
				}
			}
			else  {
				// Victory, and guild-raid failure, both use the single close button. It sits above
				// the action bar's y, or 160 px above the stage bottom when there is no action
				// bar, offset up by 0.6 of its own height.
				int bottomY;
				RxActionBar actionBar = RxUI3DStage.instance.GetActionBar();
				if (actionBar != null) {
					bottomY = PSConverter.ToInt(actionBar.y);
				}
				else {
					bottomY = PSConverter.ToInt(RxUI3DStage.instance.height - 160);
				}
				
				if (this.m_closeButtonContainer != null) {
					this.m_closeButtonContainer.x = PSConverter.ToInt(RxUI3DStage.instance.width * 0.5);
					this.m_closeButtonContainer.y = bottomY - this.m_closeButtonContainer.height * 0.6;
				}
			}
		}
		
		/// <summary>
		/// Pet raids skip every tween and go straight to the raid-complete dialog. Otherwise all
		/// button containers are hidden first, so the delayed tweens can reveal them. Tween.from
		/// animates from the given values back to each element's current ones, so the icon shrinks
		/// in from six times its scale and the labels fade in.
		/// </summary>
		protected override void RunShowAnimation ()
		{
			if (!this.m_childrenCreated) {
				return;
			}
			
			if (RxMaster.IsInPetRaid())
			{
				this.OnDisplayDelayComplete();
				return;
			}
			
			if (this.m_closeButtonContainer != null) {
				this.m_closeButtonContainer.visible = false;
			}
			
			if (this.m_failButtonContainer != null) {
				this.m_failButtonContainer.visible = false;
			}
			
			if (this.m_continueButtonContainer != null) {
				this.m_continueButtonContainer.visible = false;
			}
			
			Tween.from(this.m_bossIconContainer, 0.4, _root.Object_fn.Object(new string [] { "scaleX", "scaleY", "ease" }, new object [] { 6, 6, new Func<double, double, double, double, double>(Expo.easeOut) }));
			Tween.from(this.m_victoryLabel, 0.3, _root.Object_fn.Object(new string [] { "delay", "scaleX", "scaleY", "alpha", "ease" }, new object [] { 0.1, 2, 2, 0, new Func<double, double, double, double, double>(Expo.easeOut) }));
			Tween.from(this.m_defeatedLabel, 0.5, _root.Object_fn.Object(new string [] { "delay", "alpha" }, new object [] { 0.5, 0 }));
			
			// The tip label fades in only when it holds non-empty text.
			if (this.m_tipLabel != null && PSConverter.ToBoolean(this.m_tipLabel.text) && this.m_tipLabel.text.Length > 0) {
				Tween.from(this.m_tipLabel, 0.5, _root.Object_fn.Object(new string [] { "delay", "alpha" }, new object [] { 0.5, 0 }));
			}
			
			// On victory the icon and labels fade out from 3 s onward, leaving only the close
			// button.
			if (!this.m_failed) {
				Tween.to(this.m_animationContainer, 0.5, _root.Object_fn.Object(new string [] { "delay", "alpha" }, new object [] { 3, 0 }));
			}
			
			// The close container is revealed at 2.5 s by a zero-length autoAlpha tween whose
			// onStart runs OnCloseButtonShow. A scale pop and a brightness flash follow. From 3.5
			// s the button pulses endlessly, since repeat is -1 with yoyo, until
			// OnRemovedFromStage kills its tweens.
			if (!this.m_failed || RxMaster.IsGuildRaid()) {
				if (this.m_closeButtonContainer != null) {
					Tween.to(this.m_closeButtonContainer, 0.0, _root.Object_fn.Object(new string [] { "delay", "autoAlpha", "onStart" }, new object [] { 2.5, 1, new Action(OnCloseButtonShow) }));
					Tween.from(this.m_closeButtonContainer, 0.3, _root.Object_fn.Object(new string [] { "delay", "scaleX", "scaleY", "ease" }, new object [] { 2.5, 2, 2, new Func<double, double, double, double, double>(Expo.easeOut) }));
					Tween.from(this.m_closeButtonContainer, 0.5, _root.Object_fn.Object(new string [] { "delay", "colorMatrixFilter", "immediateRender", "ease" }, new object [] { 2.5, _root.Object_fn.Object(new string [] { "brightness", "contrast" }, new object [] { 3, 3 }), false, new Func<double, double, double, double, double>(Sine.easeOut) }));
				}
				
				if (this.m_closeButton != null) {
					Tween.to(this.m_closeButton, 0.4, _root.Object_fn.Object(new string [] { "delay", "repeat", "yoyo", "colorMatrixFilter", "ease", "immediateRender" }, new object [] { 3.5, -1, true, _root.Object_fn.Object(new string [] { "brightness", "contrast" }, new object [] { 1.6, 1.6 }), new Func<double, double, double, double, double>(Linear.easeNone), false }));
				}
			}
			else {
				// In failure mode the fail button appears at 3.0 s. The continue button appears at
				// 2.5 s, but only when the failed quest's enableContinue value is 1. Each reveal's
				// onStart calls OnCloseButtonShow, so that method can run once per button shown.
				RxLog.Info("level complete failed run show anim");
				if (this.m_failButtonContainer != null) {
					Tween.to(this.m_failButtonContainer, 0.0, _root.Object_fn.Object(new string [] { "delay", "autoAlpha", "onStart" }, new object [] { 3.0, 1, new Action(OnCloseButtonShow) }));
					Tween.from(this.m_failButtonContainer, 0.3, _root.Object_fn.Object(new string [] { "delay", "scaleX", "scaleY", "ease" }, new object [] { 3.0, 2, 2, new Func<double, double, double, double, double>(Expo.easeOut) }));
					Tween.from(this.m_failButtonContainer, 0.5, _root.Object_fn.Object(new string [] { "delay", "colorMatrixFilter", "immediateRender", "ease" }, new object [] { 3.0, _root.Object_fn.Object(new string [] { "brightness", "contrast" }, new object [] { 3, 3 }), false, new Func<double, double, double, double, double>(Sine.easeOut) }));
				}
				
				if (RxGlobalAssets.s_questCSV.GetMappedInt("enableContinue", this.m_failedQuestId, 1) == 1 && !RxMaster.IsInPetRaid()) {
					if (this.m_continueButtonContainer != null) {
						Tween.to(this.m_continueButtonContainer, 0.0, _root.Object_fn.Object(new string [] { "delay", "autoAlpha", "onStart" }, new object [] { 2.5, 1, new Action(OnCloseButtonShow) }));
						Tween.from(this.m_continueButtonContainer, 0.3, _root.Object_fn.Object(new string [] { "delay", "scaleX", "scaleY", "ease" }, new object [] { 2.5, 2, 2, new Func<double, double, double, double, double>(Expo.easeOut) }));
						Tween.from(this.m_continueButtonContainer, 0.5, _root.Object_fn.Object(new string [] { "delay", "colorMatrixFilter", "immediateRender", "ease" }, new object [] { 2.5, _root.Object_fn.Object(new string [] { "brightness", "contrast" }, new object [] { 3, 3 }), false, new Func<double, double, double, double, double>(Sine.easeOut) }));
					}
					
					if (this.m_continueButton != null) {
						Tween.to(this.m_continueButton, 0.4, _root.Object_fn.Object(new string [] { "delay", "repeat", "yoyo", "colorMatrixFilter", "ease", "immediateRender" }, new object [] { 3.5, -1, true, _root.Object_fn.Object(new string [] { "brightness", "contrast" }, new object [] { 1.6, 1.6 }), new Func<double, double, double, double, double>(Linear.easeNone), false })); 
					}
				}
			}			
			// Plays on every non-pet-raid show, for victory and failure alike.
			RxSoundTable.Play("ui", "uiBountyComplete", 0);
		}
		
		/// <summary>
		/// Fades the whole dialog out over 0.3 s, then hands over to the base
		/// OnHideAnimationComplete.
		/// </summary>
		protected override void RunHideAnimation ()
		{
			Tween.to(this, 0.3, _root.Object_fn.Object(new string [] { "alpha", "ease", "onComplete" }, new object [] { 0, new Func<double, double, double, double, double>(Sine.easeIn), new Action(OnHideAnimationComplete) }));
		}
		
		/// <summary>
		/// Acts only in pet raids. It opens the raid-complete dialog for the current match and
		/// fades this dialog out. When that dialog leaves the stage, OnScorePanelRemovedFromStage
		/// requests the hub map. In Flash's addEventListener, the final true asks for a weak
		/// reference.
		/// </summary>
		private void OnDisplayDelayComplete ()
		{				
			if (RxMaster.IsInPetRaid())
			{
				var raidMatch = RxBattlePetsManager.instance.GetCurrentRaidMatch();
				RxDialog scoreDialog = Rx3DDialogManager.instance.ShowRaidCompleteDialog(raidMatch);		
				if (scoreDialog != null) {
					scoreDialog.addEventListener(Event.REMOVED_FROM_STAGE, new Action<Event>(OnScorePanelRemovedFromStage), false, 0, true);
				}
				Tween.to(this, 0.3, _root.Object_fn.Object(new string [] { "alpha" }, new object [] { 0 }));
				return;
			}
		}
		
		/// <summary>
		/// Signals the base class that the show animation is complete once a button appears, and
		/// plays the spawn sound.
		/// </summary>
		private void OnCloseButtonShow ()
		{
			OnShowAnimationComplete();
			RxSoundTable.Play("ui", "uiEndLevelButtonSpawn");
		}
		
		/// <summary>
		/// In failure mode outside pet raids, the dialog asks the simulation for player immunity
		/// and raises the mouse shield. It then listens for store updates, so the continue price
		/// can refresh once the store's offer is available.
		/// </summary>
		protected override void OnAddedToStage ()
		{
			base.OnAddedToStage();
			if (this.m_failed && !RxMaster.IsInPetRaid()) {
				RxLog.Info("level complete failed added to stage");
				RxSimulation.SendPlayerImmunityRequest(true);
				ToggleMouseShield(true, true);
				
				RxStore.instance.addEventListener("RxStoreUpdated", new Action<RxStoreEvent>(OnStoreReceived), false, 0, true);
			}
		}
		
		// layout
		//--------------------------------------
		protected override void OnStageResized (Event @event)
		{
			// Stage size feeds every x and y in LayoutChildren, so the whole layout is rebuilt.
			LayoutChildren();
		}
		
		/// <summary>
		/// Undoes what failure mode set up. It removes the store listener and restores the ability
		/// and item flags that Update turns off. It kills the button tweens, including the endless
		/// pulses, and cancels immunity. It then leaves the update queue, so Update stops running.
		/// </summary>
		protected override void OnRemovedFromStage ()
		{
			base.OnRemovedFromStage();
			RxStore.instance.removeEventListener("RxStoreUpdated", new Action<RxStoreEvent>(OnStoreReceived), false);
			RxHeroLocal localPlayer = RxHero.FindPlayer() as RxHeroLocal;
			if (localPlayer != null) {
				localPlayer.abilitiesUsable = true;
				localPlayer.itemsUsable = true;
			}
			if (this.m_closeButton != null) {
				Tween.killTweensOf(this.m_closeButton, false);
			}
			if (this.m_failButton != null) {
				Tween.killTweensOf(this.m_failButton, false);
			}
			if (this.m_continueButton != null) {
				Tween.killTweensOf(this.m_continueButton, false);
			}
			if (this.m_failed) {
				RxLog.Info("level complete failed removed from stage");
				RxSimulation.SendPlayerImmunityRequest(false);
			}
			RxUI.RemoveElementFromUpdateQueue(this);
		}
		
		/// <summary>
		/// Re-runs OnPlayerContinueData with the stored message, so a newly arrived offer can fill
		/// in the price. Nothing happens until continue data has been received once.
		/// </summary>
		private void OnStoreReceived (RxStoreEvent @event)
		{
			if (this.m_continueData != null) {
				OnPlayerContinueData(this.m_continueData);
			}
		}

		/// <summary>
		/// This handles three cases. In a guild raid, the hub transition runs directly. In failure
		/// mode, the town confirmation dialog opens. On victory, the continue button is disabled,
		/// the score panel opens, and this dialog fades to 0 until that panel leaves the stage.
		/// </summary>
		private void OnCloseButtonClicked ()
		{		
			if (RxMaster.IsGuildRaid())
			{
				// we dont want to go to town
				OnScorePanelRemovedFromStage(null);
				return;
			}
			if (this.m_failed) {
				Rx3DDialogManager.instance.ToggleTownConfirmationDialog(true, true, "dialog_message_return_to_town");
				return;
			}
			
			if (this.m_continueButton != null) {
				this.m_continueButton.enabled = false;
			}
			
			RxDialog scoreDialog = Rx3DDialogManager.instance.ShowEndOfLevelScorePanel();
			if (scoreDialog != null) {
				scoreDialog.addEventListener(Event.REMOVED_FROM_STAGE, new Action<Event>(OnScorePanelRemovedFromStage), false, 0, true);
			}
			Tween.to(this, 0.3, _root.Object_fn.Object(new string [] { "alpha" }, new object [] { 0 }));
		}
		
		/// <summary>
		/// Restores the dialog's alpha after the score panel closes. In guild raids and pet raids
		/// it then requests a change to the hub map. Pet raids also flag the pet hub to show on the
		/// next load.
		/// </summary>
		protected virtual void OnScorePanelRemovedFromStage (Event @event)
		{
			Tween.to(this, 0.3, _root.Object_fn.Object(new string [] { "alpha" }, new object [] { 1 }));
			
			if (RxMaster.IsGuildRaid())
			{
				RxSimulation.RequestMapChange("b01mhub", -1, 60000);
			}
			
			if (RxMaster.IsInPetRaid())
			{
				RxMaster.SetShowPetHubOnNextLoad(true);
				RxSimulation.RequestMapChange("b01mhub", -1, 60000);
			}
		}
		
		/// <summary>
		/// The store decides whether a payment request went out. Only then are both buttons
		/// disabled and the continue pulse stopped, which blocks a second purchase or a retreat
		/// while it is pending. OnPaidContinueFailed turns them back on.
		/// </summary>
		private void OnContinueButtonClicked ()
		{
			RxLog.Info("level complete failed continue button clicked");
			bool paymentRequested = RxStore.instance.RequestContinuePurchase(this.m_continueData);
			if (paymentRequested) {
				if (this.m_continueButton != null) {
					this.m_continueButton.enabled = false;
					Tween.killTweensOf(this.m_continueButton, true);
				}
				
				if (this.m_failButton != null) {
					this.m_failButton.enabled = false;
				}
			}
		}

		/// <summary>
		/// Overwrites the message's price with the store's continue offer. The currency is set to
		/// 1, and the price comes from the offer's first currency entry; for example, an entry
		/// priced 50 puts 50 on the button. When there is no offer, the error is logged and the
		/// message keeps its own price, which then decides what SetPlayerContinueData shows.
		/// </summary>
		public virtual void OnPlayerContinueData (RxSimulation_PlayerContinueDataMessage msg)
		{		
			RxStore_OfferInfo offer = RxStore.instance.GetPlayerContinueOffer();
			if (offer != null) {
				msg.paidContinueCurrency = (uint)1;
				msg.paidContinuePrice = (int)offer.currencies[0].price;
			}
			else {
				RxLog.Error("can not find player continue offer");
			}
			
			SetPlayerContinueData(msg);
		}
		
		/// <summary>
		/// A price above 0 is drawn on the continue button. A price of 0 or below hides the
		/// continue button and its container and stops their tweens. OnQuestStateChanged relies on
		/// this by passing a price of 0 to remove the continue option.
		/// </summary>
		private void SetPlayerContinueData (RxSimulation_PlayerContinueDataMessage msg)
		{
			this.m_continueData = msg;
			
			if (0 < this.m_continueData.paidContinuePrice) {
				if (this.m_continueButton != null) {
					this.m_continueButton.SetPriceValue(this.m_continueData.paidContinuePrice, (int)this.m_continueData.paidContinueCurrency, false, null, false, true);
				}
			} 
			else {
				if (this.m_continueButton != null) {
					Tween.killTweensOf(this.m_continueButton, false);
					this.m_continueButton.visible = false;
				}
				
				if (this.m_continueButtonContainer != null) {
					Tween.killTweensOf(this.m_continueButtonContainer, false);
					this.m_continueButtonContainer.visible = false;
				}
				
				// leave the fail button as default position
			}
		}
		
		/// <summary>
		/// Reverses the disabling done in OnContinueButtonClicked. It restarts the continue pulse
		/// with no delay, unlike the 3.5 s delay used in the show animation.
		/// </summary>
		public virtual void OnPaidContinueFailed ()
		{		
			RxLog.Info("level complete failed paid continue failed");
			if (this.m_continueButton != null) {
				this.m_continueButton.enabled = true;
				// Animate continue button
				Tween.to(this.m_continueButton, 0.4, _root.Object_fn.Object(new string [] { "delay", "repeat", "yoyo", "colorMatrixFilter", "ease", "immediateRender" }, new object [] { 0, -1, true, _root.Object_fn.Object(new string [] { "brightness", "contrast" }, new object [] { 1.6, 1.6 }), new Func<double, double, double, double, double>(Linear.easeNone), false }));
			}
			
			if (this.m_failButton != null) {
				this.m_failButton.enabled = true;
			}
		}

		/// <summary>
		/// This runs only while the dialog is in the update queue, which SetFailureData joins.
		/// While failed, it turns off the local hero's abilities and items on every frame, so
		/// anything that turns them back on is overridden. OnRemovedFromStage restores them.
		/// </summary>
		public override void Update(double deltaTime)
		{		
			base.Update(deltaTime);
			if (this.m_failed) {
				RxHeroLocal localPlayer = RxHero.FindPlayer() as RxHeroLocal;
				if (localPlayer != null) {
					localPlayer.abilitiesUsable = false;
					localPlayer.itemsUsable = false;
				}
			}
		}
		
		public virtual Boolean IsFailScreen ()
		{
			return this.m_failed;
		}
		
		/// <summary>
		/// Returns without effect if either id is null. The icon for bounty, dungeon and pet-raid
		/// maps comes from the map id; other maps use their map group id. Quest texts come from the
		/// quest table. If the quest row is absent, it is requested from the server; both labels
		/// stay hidden until OnQuestRowDataLoaded fills them in.
		/// </summary>
		public virtual void SetFailureData (String mapId, String failedQuestId)
		{
			if (mapId == null || failedQuestId == null)
				return;

			RxLog.Info("level complete set failure data");
			this.m_failed = true;
			if (this.m_childrenCreated) {
				this.m_mapId = mapId;
				String iconUrl = null;
				String mapGroupId = RxUI.GetMapGroupIdentifier(mapId);
				
				this.m_failedQuestId = failedQuestId;
				
				if (this.m_victoryLabel != null) {
					this.m_victoryLabel.SetLocaleId("label_level_complete_failure");
					if (RxMaster.IsGuildRaid())
					{
						this.m_victoryLabel.SetLocaleId("mission_progress_title_complete");
					}
				}
				
				if (RxProgressionManager.IsBountyMap(mapId) || RxProgressionManager.IsDungeonMap(mapId) || RxProgressionManager.IsMapAPetRaidMap(mapId)) { // note: can't support arenas unless we pull from '*CSV['globals/levels'].data.guide'?
					iconUrl = RxGlobalAssets.s_levelsCSV.GetMappedString("icon", mapId);
				}
				else {
					iconUrl = RxGlobalAssets.s_levelsCSV.GetMappedString("icon", mapGroupId);
				}
				
				String failedText = null;
				String failedHint = null;
				
				if (RxGlobalAssets.s_questCSV.RowExists(failedQuestId)) {
					failedText = RxGlobalAssets.s_questCSV.GetMappedString("failText", failedQuestId);
					failedHint = RxGlobalAssets.s_questCSV.GetMappedString("hintText", failedQuestId);
				}
				else {
					RxServerHostedTabularGameData.Request("quest", failedQuestId, OnQuestRowDataLoaded);
				}
				
				if (this.m_defeatedLabel != null) {
					if (failedText != null) {
						this.m_defeatedLabel.visible = true;
						this.m_defeatedLabel.SetLocaleId(failedText);
					}
					else {
						this.m_defeatedLabel.visible = false;
					}
					
					// Guild raids replace the quest text with the damage dealt by player index 0.
					// A missing statistic shows as 0, and the tip is hidden.
					if (RxMaster.IsGuildRaid())
					{
						this.m_defeatedLabel.visible = true;
						RxStatistics_Statistic damageStatistic = RxSimulationScoreboard.GetSpecificStatisticForPlayerIndex(0, "damageDealt");
						double damageRecorded = (double)(damageStatistic == null ? 0 : damageStatistic.value);
						this.m_defeatedLabel.SetLocaleId("guild_raid_damage_recorded_label" , _root.Array_fn.Array((object)new double []{damageRecorded}));
					}
				}
				if (this.m_tipLabel != null) {
					if (failedHint != null) {
						this.m_tipLabel.visible = true;
						this.m_tipLabel.SetLocaleId(failedHint);
					}
					else {
						this.m_tipLabel.visible = false;
					}
					
					if (RxMaster.IsGuildRaid())
					{
						this.m_tipLabel.visible = false;
					}
				}
				
				if (this.m_bossIcon != null) {
					this.m_bossIcon.url = iconUrl;
				}
				
				if (this.m_bossIconContainer != null) {
					this.m_bossIconContainer.visible = iconUrl != null && iconUrl.Length > 0;
				}
				
				// Guild raids show the close button instead of the fail and continue pair. Pet
				// raids also hide continue.
				if (this.m_closeButtonContainer != null) {
					if (RxMaster.IsGuildRaid())
					{
						this.m_closeButtonContainer.visible = true;
					}
					else{
						this.m_closeButtonContainer.visible = false;
					}
				}        
				
				if (this.m_closeButton != null) {
					if (RxMaster.IsGuildRaid()) {
						this.m_closeButton.visible = true;
					}
					else {
						this.m_closeButton.visible = false;
					}
				}
				
				if (this.m_failButtonContainer != null) {
					if (RxMaster.IsGuildRaid())
					{
						this.m_failButtonContainer.visible = false;
					}
					else
					{
						this.m_failButtonContainer.visible = true;
					}
				} 
				
				if (this.m_failButton != null) {
					if (RxMaster.IsGuildRaid())
					{
						this.m_failButton.visible = false;
					}
					else
					{
						this.m_failButton.visible = true;
					}
				}
				
				if (this.m_continueButtonContainer != null) {
					if (RxMaster.IsGuildRaid())
					{
						this.m_continueButtonContainer.visible = false;
					}
					else
					{
						this.m_continueButtonContainer.visible = !RxMaster.IsInPetRaid();
					}
				}
				
				if (this.m_continueButton != null) {
					if (RxMaster.IsGuildRaid())
					{
						this.m_continueButton.visible = false;
					}
					else
					{
						this.m_continueButton.visible = !RxMaster.IsInPetRaid();
					}
				}
				
				// Off stage, the shield is raised later by OnAddedToStage instead.
				if (stage != null) {
					ToggleMouseShield(true, true);
				}				
				
				// This starts the per-frame Update that keeps abilities and items disabled.
				RxUI.AddElementToUpdateQueue(this);
			}
			else {
				// The arguments are queued and replayed through this same method once the skin
				// parts exist.
				AddInternalInitCallback(new Action<string, string>(SetFailureData), _root.Array_fn.Array((object)new string[] { mapId, failedQuestId }));
			}
		}
		
		/// <summary>
		/// Sets up victory mode, replaying through the init callback if children are not ready. The
		/// label text, icon and optional leaderboard score depend on the map type. A map that falls
		/// in no branch keeps a null icon, which hides the icon container.
		/// </summary>
		public virtual void SetCompleteData (String mapId)
		{		
			if (mapId == null)
				return;
			
			this.m_failed = false;
			if (this.m_childrenCreated) {
				String mapGroupId = RxUI.GetMapGroupIdentifier(mapId);
				
				if (this.m_defeatedLabel != null) {
					// The defeated label is hidden in pet raids and guild raids.
					this.m_defeatedLabel.visible = ! (RxMaster.IsInPetRaid() || RxMaster.IsGuildRaid());
				}

				if (this.m_tipLabel != null) {
					this.m_tipLabel.visible = false;
				}

				if (this.m_victoryLabel != null) {
					this.m_victoryLabel.SetLocaleId("label_level_complete_victory");
					if (RxMaster.IsGuildRaid())
					{
						this.m_victoryLabel.SetLocaleId("label_level_complete_raid");
					}
				}
				
				if (this.m_failButtonContainer != null) {
					this.m_failButtonContainer.visible = false;
				}
				
				if (this.m_failButton != null) {
					this.m_failButton.visible = false;
				}
				
				if (this.m_continueButton != null) {
					this.m_continueButton.visible = false;
				}
				
				if (this.m_continueButtonContainer != null) {
					this.m_continueButtonContainer.visible = false;
				}
				
				String iconUrl = null;
				
				// The leaderboard score is base plus bonus, times 1 plus the hero's multiplier
				// stat plus the guild skill effect. The event and tournament types then apply
				// their own meta-event factor. Example: base 1000 and bonus 200 make 1200. A stat
				// of 0.256 rounds to 0.26; with a skill effect of 0.1, 1200 × 1.36 gives 1632. An
				// event tag of 0.5 then gives 2448.
				if (RxSpecialEventsManager.instance.IsLeaderboardEventActive() && RxSpecialEventsManager.instance.IsLeaderboardMissionPendingCompletion())
				{
					String leaderboardType = RxSpecialEventsManager.instance.GetMissionLeaderboardType();
					int baseLeaderboardValue = RxSpecialEventsManager.instance.GetBaseMissionLeaderboardScore();
					int scoreBonus = RxSpecialEventsManager.instance.GetBonusLeaderboardScoreEarned();
					int statType = RxAbilities_StatType.valueOf(RxSpecialEventsManager.instance.GetLeaderboardEventScoreMultiplierStat());
					// update base score 
					baseLeaderboardValue += scoreBonus;
					
					// Rounds the stat to two decimals by scaling by 100, rounding, then dividing
					// back.
					double leaderboardMultiplier =((double)_root.Math.round(RxHero.FindPlayer().GetStat((uint)statType) * 100 )/100);
					
					// pull the guild skill stat here
					double guildSkillMultiplier = 0;
					
					// Apply multiplier for event
					if (leaderboardType == "event") 
					{
						guildSkillMultiplier = RxGuildSkillManager.instance.GetGuildSkillEffectForStatType(RxAbilities_StatType.SKILL_101_EVENT_LEADERBOARD_SCORE_MULTIPLIER);
						baseLeaderboardValue = PSConverter.ToInt(baseLeaderboardValue * (1 + leaderboardMultiplier + guildSkillMultiplier));
						
						RxSpecialEvent_EventScheduleData metaEventData = RxSpecialEventsManager.instance.GetEventDataForTag ("leaderboardMultiplierEvent");
						if (metaEventData != null){
							double eventLeaderboardMultiplier = RxSpecialEventsManager.instance.GetEventTagValueNumber(metaEventData.eventId);
							baseLeaderboardValue = PSConverter.ToInt(baseLeaderboardValue * (1 + eventLeaderboardMultiplier));
						}
					}
					else if (leaderboardType == "tournament")
					{ 
						guildSkillMultiplier = RxGuildSkillManager.instance.GetGuildSkillEffectForStatType(RxAbilities_StatType.SKILL_103_TOURNAMENT_LEADERBOARD_SCORE_MULTIPLIER);
						baseLeaderboardValue = PSConverter.ToInt(baseLeaderboardValue * (1 + leaderboardMultiplier + guildSkillMultiplier));
						
						// tournament multipliers
						RxSpecialEvent_EventScheduleData metaTournamentEventData = RxSpecialEventsManager.instance.GetEventDataForTag ("leaderboardMultiplierMetaEvent");
						if (metaTournamentEventData != null){
							double tournamentLeaderboardMultiplier = RxSpecialEventsManager.instance.GetEventTagValueNumber(metaTournamentEventData.eventId);
							baseLeaderboardValue = PSConverter.ToInt(baseLeaderboardValue * (1 + tournamentLeaderboardMultiplier));
						}
					} 
					else if ( leaderboardType == "arena")
					{ 
						guildSkillMultiplier = RxGuildSkillManager.instance.GetGuildSkillEffectForStatType(RxAbilities_StatType.SKILL_102_ARENA_LEADERBOARD_SCORE_MULTIPLIER);
						baseLeaderboardValue = PSConverter.ToInt(baseLeaderboardValue * (1 + leaderboardMultiplier + guildSkillMultiplier));
					}
					
					// Arena scores are computed but not shown; the tip label is used only for the
					// other types.
					if(leaderboardType != "arena")
					{
						this.m_tipLabel.visible = true;
						this.m_tipLabel.SetLocaleId("label_leaderboard_mission_score", _root.Array_fn.Array((object)new int [] { baseLeaderboardValue }));
					}
				}
				
				// This map group gets its own text and sets no icon, so the icon container is
				// hidden.
				if (mapGroupId == "b01m001") {
					if (this.m_defeatedLabel != null) {
						this.m_defeatedLabel.SetLocaleId("label_level_complete_first_map");
					}
				}
				else if (RxProgressionManager.IsBountyMap(mapId) || RxProgressionManager.IsDungeonMap(mapId) || RxProgressionManager.IsArenaMap(mapId) || RxProgressionManager.IsMapAPetRaidMap(mapId)) {
					String levelCompleteText = RxGlobalAssets.s_levelsCSV.GetMappedString("levelCompleteLabel", mapId);
					// When the level row has no label of its own, a default is chosen. Arena maps
					// get the arena text and pet-raid maps an empty id. Any difficulty other than
					// "dungeon", including none, gets the bounty text.
					if(levelCompleteText == null || levelCompleteText.Length == 0)
					{
						
						String difficultyTag = RxGlobalAssets.s_levelsCSV.GetMappedString("difficulty", mapId); 
						if (RxProgressionManager.IsArenaMap(mapId)) 
						{
							levelCompleteText = "levelComplete_arenaDefault";		
						}
						else if (RxProgressionManager.IsMapAPetRaidMap(mapId))
						{
							levelCompleteText = string.Empty;	
						}
						else if (difficultyTag == null || difficultyTag != "dungeon")
						{
							levelCompleteText = "levelComplete_bountyDefault";
						}
						else 
						{
							levelCompleteText = "levelComplete_dungeonDefault";
						}
						
					}
					if (this.m_defeatedLabel != null) {
						this.m_defeatedLabel.SetLocaleId(levelCompleteText); 	
					}					
					iconUrl = RxGlobalAssets.s_levelsCSV.GetMappedString("icon", mapId);
				}
				else if (!RxMaster.IsGuildRaid())
				{
					String bossName = RxGlobalAssets.s_levelsCSV.GetMappedString("bossName", mapGroupId);
					String scopedLocalizedBossName = RxLocalizationManager.GetStringByName(bossName);
					if (scopedLocalizedBossName != null && scopedLocalizedBossName.Length > 0)
					{
						bossName = scopedLocalizedBossName;
					}
					if (bossName != null) {
						if (this.m_defeatedLabel != null) {
							this.m_defeatedLabel.SetLocaleId("label_level_complete_defeated", _root.Array_fn.Array((object)new string [] { bossName }));
						}
					}
					else {
						RxLog.Error("null boss name in level complete dialog", _root.Object_fn.Object(new string [] { "mapGroupId", "mapId" }, new object [] { mapGroupId, mapId }));
					}
					
					iconUrl = RxGlobalAssets.s_levelsCSV.GetMappedString("icon", mapGroupId);
				}
				
				if (this.m_bossIcon != null) {
					this.m_bossIcon.url = iconUrl;
				}
				
				if (this.m_bossIconContainer != null) {
					this.m_bossIconContainer.visible = iconUrl != null && iconUrl.Length > 0;
				}
				
				// The shield comes down, since victory mode has no immunity or input blocking.
				ToggleMouseShield(false, true);
			}
			else {
				AddInternalInitCallback(new Action<string>(SetCompleteData), _root.Array_fn.Array((object)new string[] { mapId }));
			}
		}
		
		/// <summary>
		/// Null ids only log warnings; matching continues. If the failed quest leaves the running
		/// state for success or failure, the dialog hides. If another quest starts running when the
		/// failed quest allowed continue but the new one does not, the screen is rebuilt for the
		/// new quest, and a zero price removes the continue option.
		/// </summary>
		public virtual void OnQuestStateChanged (String questId, int oldState, int newState, Boolean taskProgressChanged)
		{		
			if (questId == null) {
				RxLog.Warning("quest id is null", _root.Object_fn.Object(new string [] { "failed", "failedQuestId" }, new object [] { this.m_failed, this.m_failedQuestId }));
			}

			if (this.m_failedQuestId == null) {
				RxLog.Warning("failed quest id is null", _root.Object_fn.Object(new string [] { "failed", "questId" }, new object [] { this.m_failed, questId }));
			}

			if (this.m_failed && questId == this.m_failedQuestId && oldState == QUESTSTATE_RUNNING) {
				if (newState == QUESTSTATE_SUCCESS) {
					RxLog.Info("level complete failed quest state changed from " + oldState + " to " + newState + " for '" + questId + "'");
					Hide(true);
				}
				else if (newState == QUESTSTATE_FAILED) {
					RxLog.Info("level complete failed quest state changed from " + oldState + " to " + newState + " for '" + questId + "'");
					Hide(true);
				}
			}
			else if (oldState != QUESTSTATE_RUNNING && newState == QUESTSTATE_RUNNING && RxGlobalAssets.s_questCSV.GetMappedInt("enableContinue", this.m_failedQuestId, 1) == 1 && RxGlobalAssets.s_questCSV.GetMappedInt("enableContinue", questId, 1) == 0) {
				this.SetFailureData(this.m_mapId, questId);
				RxSimulation_PlayerContinueDataMessage msg = new RxSimulation_PlayerContinueDataMessage();
				msg.paidContinuePrice = 0;
				this.SetPlayerContinueData(msg);
			}
		}
		
		/// <summary>
		/// This is the callback for the server request made in SetFailureData. It acts only on the
		/// "quest" namespace and the row of the current failed quest, and applies the same label
		/// and guild-raid rules that SetFailureData uses for locally available rows.
		/// </summary>
		public virtual void OnQuestRowDataLoaded (String nameSpace, String row)
		{		
			if ("quest" == nameSpace && this.m_failedQuestId != null && row == this.m_failedQuestId) {
				String failedText = RxGlobalAssets.s_questCSV.GetMappedString("failText", this.m_failedQuestId);
				String failedHint = RxGlobalAssets.s_questCSV.GetMappedString("hintText", this.m_failedQuestId);
				
				if (failedText != null) {
					this.m_defeatedLabel.visible = true;
					this.m_defeatedLabel.SetLocaleId(failedText);
				} 
				else {
					this.m_defeatedLabel.visible = false;
				}
				
				if (failedHint != null) {
					this.m_tipLabel.visible = true;
					this.m_tipLabel.SetLocaleId(failedHint);
				} 
				else {
					this.m_tipLabel.visible = false;
				}
				
				if (RxMaster.IsGuildRaid())
				{
					this.m_defeatedLabel.visible = true;
					RxStatistics_Statistic damageStatistic = RxSimulationScoreboard.GetSpecificStatisticForPlayerIndex(0, "damageDealt");
					double damageRecorded = (double)(damageStatistic == null ? 0 : damageStatistic.value);
					this.m_defeatedLabel.SetLocaleId("guild_raid_damage_recorded_label" , _root.Array_fn.Array((object)new double []{damageRecorded}));
					this.m_tipLabel.visible = false;
				}
			}
		}
	}
	
	
}
