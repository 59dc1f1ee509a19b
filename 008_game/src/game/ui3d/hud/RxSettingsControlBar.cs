/*
 * Hosts three HUD buttons (fullscreen, options and notifications), binding each from a named skin
 * part in RegisterSkinParts and refreshing them from game events. While on stage it listens for
 * map changes, game load, frame open and close, and pet hub entry and exit, and each of these
 * reruns both Update methods, so enabled state, toggles and tooltips follow the current game
 * state. Server status message shown and hidden events only flip the notification toggle, keeping
 * it in step with messages opened or closed elsewhere. The fullscreen switch is not a button
 * callback; it runs from a stage-level click handler when the press began on the fullscreen
 * button.
 */
using playscript;

using engine.asset;
using engine.core;
using game.core;
using game.events;
using game.asset;
using game.messages.inventory;
using game.mission;
using game.ui.core;
using game.ui3d.core;
using game.ui3d.controls;

using flash.ui;
using flash.net;
using flash.display;
using flash.geom;
using flash.events;

namespace game.ui3d.hud
{
	public class RxSettingsControlBar : RxXFLElement
	{
		private RxToggleButton m_fullScreenButton;
		private RxButton m_optionsButton;
		private RxToggleButton m_notificationButton;

		public RxSettingsControlBar(string xflFileName=null, string symbolName=null, bool preloadBitmaps=false, uint frame=0) : base(xflFileName, symbolName, preloadBitmaps, frame)
		{
		}

		protected override void RegisterSkinParts()
		{
			// The fullscreen button gets disabled filters but no click callback here; its clicks
			// are handled through OnStageMouseClick.
			DefineSkinPart("fullScreenButton", true, delegate(RxToggleButton element) {
				m_fullScreenButton = element;
				m_fullScreenButton.SetApplyDisabledFilters(true);
			});
			
			DefineSkinPart("optionsButton", true, delegate(RxButton element) {
				m_optionsButton = element;
				m_optionsButton.SetCallback(OnOptionsButtonClicked);
				m_optionsButton.SetTooltip("LABEL_OPTIONS", "bottom");
			});
			
			DefineSkinPart("notificationButton", true, delegate(RxToggleButton element) {
				m_notificationButton = element;
				m_notificationButton.SetApplyDisabledFilters(true);
				m_notificationButton.SetCallback(OnNotificationsButtonClicked);
			});	
		}

		public virtual void UpdateFullScreenButton()
		{
			// Stays null until the skin part is bound, so events that arrive earlier are ignored.
			if(m_fullScreenButton == null) return;

			m_fullScreenButton.SetEnabled(RxGameEventDispatcher.instance.CanEnterFullScreen(), true);

			// Two display states count as fullscreen; the toggle and tooltip are read from the
			// stage on every call, not from the last click.
			if (RxStage.stage.displayState == "fullScreen" || RxStage.stage.displayState == "fullScreenInteractive") 
			{
				//In fullscreen mode
				m_fullScreenButton.toggled = true;
				m_fullScreenButton.SetTooltip("tooltip_exit_fullscreen", "bottom");
			}
			else 
			{
				m_fullScreenButton.toggled = false;
				m_fullScreenButton.SetTooltip("tooltip_enter_fullscreen", "bottom");
			}
		}

		private void OnFullscreenButtonClicked() 
		{
			RxUI.SetFullScreen(!RxUI.IsFullScreen());
		}

		private void OnNotificationsButtonClicked() 
		{
			// Branches on the toggle state the button has when this callback runs: on requests the
			// server status message, off closes it, and the tooltip switches to the opposite
			// action.
			if (m_notificationButton.IsToggled())
			{
				Rx3DDialogManager.instance.CheckForServerStatusMessage(true);
				m_notificationButton.SetTooltip("tooltip_exit_notifications", "bottom");
			}
			else
			{
				Rx3DDialogManager.instance.OnServerStatusMessageCloseButtonClicked(true);
				m_notificationButton.SetTooltip("tooltip_enter_notifications", "bottom");
			}
		}

		public virtual void UpdateNotificationButton()
		{
			if(m_notificationButton == null) return;

			string serverStatusMessageUnlockMission = RxLaunchParameters.GetString("serverStatusMessageUnlockMission");
			// Enabled only when every condition holds: the mission named by the unlock launch
			// parameter is completed, server status messages are enabled, the player is in a hub
			// other than the pet hub, and the welcome screen is hidden.
			m_notificationButton.enabled = RxMissionManager.instance.IsMissionCompleted(serverStatusMessageUnlockMission) && RxLaunchParameters.GetBoolean("serverStatusMessagesEnabled") && RxMain.InHub() && !RxMaster.IsInPetHub() && !RxUI.IsWelcomeScreenVisible();
		}

		private void OnOptionsButtonClicked()
		{
			// Example: a root layer index of 5 or 9 gives depth 9, and an index of 10 gives 11.
			int layerDepth = GetIndexOfRootLayer() <= 9 ? 9 : 11; //We want to use the jsframes layer depth if possible

			Rx3DDialogManager.instance.ShowGamePanel("options", null, null, layerDepth);
		}

		private void OnGameEvent(RxGameEvent  @event)
		{
			UpdateFullScreenButton();
			UpdateNotificationButton();
		}

		private void OnShowServerMessageEvent(RxGameEvent  @event)
		{
			if(m_notificationButton == null) return;
			m_notificationButton.toggled = true;
		}

		private void OnHideServerMessageEvent(RxGameEvent  @event)
		{
			if(m_notificationButton == null) return;
			m_notificationButton.toggled = false;
		}

		private void OnStageMouseClick(MouseEvent @event)
		{

			// Checks the stage's recorded mouse-down target, so a click toggles fullscreen only
			// when the press started on this button.
			if( m_fullScreenButton != null && RxUI3DStage.instance.mouseDownTarget == m_fullScreenButton) OnFullscreenButtonClicked();
		}

		protected override void OnAddedToStage()
		{
			// The game dispatcher listeners are registered with weak references (last argument
			// true); the stage click listener below uses a normal reference and is removed in
			// OnRemovedFromStage.
			RxGameEventDispatcher.instance.addEventListener("changingMap", OnGameEvent, false, 0, true);
			RxGameEventDispatcher.instance.addEventListener("gameLoadComplete", OnGameEvent, false, 0, true);
			RxGameEventDispatcher.instance.addEventListener("serverStatusMessageShown", OnShowServerMessageEvent, false, 0, true);
			RxGameEventDispatcher.instance.addEventListener("serverStatusMessageHidden", OnHideServerMessageEvent, false, 0, true);
			RxGameEventDispatcher.instance.addEventListener("jsFrameOpened", OnGameEvent, false, 0, true);
			RxGameEventDispatcher.instance.addEventListener("jsFrameClosed", OnGameEvent, false, 0, true);
			RxGameEventDispatcher.instance.addEventListener("enterPetHub", OnGameEvent, false, 0, true);
			RxGameEventDispatcher.instance.addEventListener("exitPetHub", OnGameEvent, false, 0, true);
			RxStage.stage.addEventListener("click", OnStageMouseClick);
		}

		protected override void OnRemovedFromStage()
		{
			// Mirrors each registration in OnAddedToStage, so any listener added there needs a
			// matching removal here.
			RxGameEventDispatcher.instance.removeEventListener("changingMap", OnGameEvent);
			RxGameEventDispatcher.instance.removeEventListener("gameLoadComplete", OnGameEvent);
			RxGameEventDispatcher.instance.removeEventListener("serverStatusMessageShown", OnShowServerMessageEvent);
			RxGameEventDispatcher.instance.removeEventListener("serverStatusMessageHidden", OnHideServerMessageEvent);
			RxGameEventDispatcher.instance.removeEventListener("jsFrameOpened", OnGameEvent);
			RxGameEventDispatcher.instance.removeEventListener("jsFrameClosed", OnGameEvent);
			RxGameEventDispatcher.instance.removeEventListener("enterPetHub", OnGameEvent);
			RxGameEventDispatcher.instance.removeEventListener("exitPetHub", OnGameEvent);
			RxStage.stage.removeEventListener("click", OnStageMouseClick);
		}
	}
}
