/*
 * Drives the HUD's transient and social UI: the hub server status banner, queued on-screen
 * notifications, the chat window and friends panel, end-of-level score panels, and debug panels.
 * Dialogs are looked up by name with GetDialogByName, and new ones get that same name so later
 * calls reuse them. Notifications pass from per-queue lists in m_queuedNotifications into matching
 * containers in m_notificationContainers. Each removal from the stage pulls the next one in. Chat
 * open state is kept in m_chatSavedWindowState, m_chatInitialStateOnShow and m_savedChatRoomKey,
 * which SaveChatWindowState writes and ShowChatWindow reads once and then clears.
 */
using System;
using System.Linq;
using System.Text;
using _root;
using engine.core;
using engine.social;
using engine.tween;
using flash.display;
using engine.math;
using flash.events;
using String = System.String;

namespace game.ui3d.core
{
	public partial class Rx3DDialogManager : EventDispatcher
	{
		/// <summary>
		/// Shows, refreshes or hides the banner. Empty input falls back to a status message from
		/// the active special events. A message the player already closed stays hidden unless its
		/// text changes or force is set.
		/// </summary>
		public virtual void SetServerStatusMessage(string data, bool force = false)
		  {
			var serverStatusMessage = data;
			// With several active events carrying a statusMessageId, the loop overwrites
			// serverStatusMessage, so the last one in GetActiveEvents order wins. Each is wrapped
			// as JSON with type "message" and its messageId.
			if (serverStatusMessage == null || serverStatusMessage.Length == 0)
			{
				var activeEvents = game.specialevents.RxSpecialEventsManager.instance.GetActiveEvents();
				for (var i = 0; i < activeEvents.length; ++i)
				{
					var activeEventData = game.specialevents.RxSpecialEventsManager.instance.GetEventData(activeEvents[i]);
					if (activeEventData != null && activeEventData.statusMessageId != null && activeEventData.statusMessageId != "")
					{
						dynamic convtmp = Object_fn.Object();
						convtmp.type = "message";
						convtmp.messageId = activeEventData.statusMessageId;
						serverStatusMessage = JSON.stringify(convtmp);
					}
				}
			}

			var dialog = GetDialogByName("serverStatusMessage") as game.ui3d.hud.RxServerStatusMessageDialog;
			// The banner exists only in the hub, so leaving the hub or sending an empty message
			// hides any existing dialog.
			if (serverStatusMessage == null || serverStatusMessage.Length == 0 || !RxMain.InHub())
			{
				if (dialog != null)
				{
					dialog.Hide(true);
				}
				return;
			}

			dynamic parsedData;
			try
			{
				// A payload that does not parse is logged and the method returns without touching
				// the dialog or the HUD layout.
				parsedData = JSON.parse(serverStatusMessage);
			}
			catch (Exception e)
			{
				var error = PlayScript.Support.ConvertException(e);
				engine.core.RxLog.Error(error.toString(), null);
				return;
			}

			var showDialog = true;
			// s_lastConfirmedServerStatusMessage holds the data of the banner the player closed. A
			// new payload with the same message field is suppressed. A different one, or force,
			// clears the confirmation so the banner reappears.
			if (s_lastConfirmedServerStatusMessage != null)
			{
				if (((dynamic)s_lastConfirmedServerStatusMessage).message != parsedData.message || force)
				{
					s_lastConfirmedServerStatusMessage = null;
				}
				else
				{
					showDialog = false;
				}
			}
			if (showDialog)
			{
				if (dialog == null)
				{
					dialog = new game.ui3d.hud.RxServerStatusMessageDialog();
					dialog.name = "serverStatusMessage";
					dialog.SetHideCallback(OnServerStatusMessageHidden);
					dialog.SetCloseButtonCallback(OnServerStatusMessageCloseButtonClicked);
                    // The resize listener lets the HUD re-layout when banner content changes its
                    // size.
                    dialog.addEventListener("resize", game.ui.core.RxUI.TriggerHUDLayout);
				}
				dialog.SetData(parsedData);
				if (dialog.stage == null)
				{
					var hud = RxUI3DStage.instance.GetHud();
					if (hud != null)
					{
						// Inserting at the HUD's own child index keeps the banner at a fixed depth
						// among HUD elements. Without a HUD it falls back to a normal dialog show.
						dialog.ShowInElement(hud, true, false, hud.GetChildIndexForServerStatusMessage());
					}
					else
					{
						dialog.Show(true);
					}
				}
			}

            // Runs even when the dialog was suppressed, so HUD layout also reflects the hidden
            // case.
            game.ui.core.RxUI.TriggerHUDLayout(null);
		}

		private void OnServerStatusMessageHidden()
		{
			var hud = RxUI3DStage.instance.GetHud();
			if (hud != null)
			{
				hud.InvalidateBounds(false);
			}
		}

		/// <summary>
		/// Records the current banner data as confirmed so SetServerStatusMessage suppresses it
		/// until the message text changes.
		/// </summary>
		public virtual void OnServerStatusMessageCloseButtonClicked(bool hide = false)
		{
			var dialog = GetDialogByName("serverStatusMessage");
			if (dialog != null)
			{
				s_lastConfirmedServerStatusMessage = dialog.GetData();
			}
			if (hide)
			{
				dialog.Hide(true);
			}
		}

		/// <summary>
		/// The queue index selects both the pending list and the container. An index with no list
		/// is logged and the notification is dropped.
		/// </summary>
		public virtual void QueueNotification(game.ui3d.hud.RxNotification notification, int queue = 0)
		  {
			var notifications = m_queuedNotifications[queue] as Vector<game.ui3d.hud.RxNotification>;
			if (notifications == null)
			{
				RxLog.Error("QueueNotification - bad queue", new
				{
					index = queue
				});
				return;
			}

			notifications.push(notification);

			ShowNextNotification(queue);
		}

		/// <summary>
		/// Moves pending notifications into the container until it reaches
		/// s_maxNotifications[queue], recursing once per item shown. For example, with a limit of
		/// 2, an empty container and 3 pending, two are shown and the third waits until one is
		/// removed from the stage.
		/// </summary>
		void ShowNextNotification(int queue)
		{
			// While notifications are disabled, on the "none" map, or behind a spotlight, items
			// stay pending until a later call to ShowNextNotification.
			if (!CanShowNotifications())
			{
				return;
			}

			var container = m_notificationContainers[queue] as ui3d.controls.RxUIElementContainer;
			if (container == null)
			{
				RxLog.Error("ShowNextNotification - notification container is null", null);
				return;
			}

			if (container.numChildren >= s_maxNotifications[queue])
			{
				return;
			}

			var notifications = m_queuedNotifications[queue] as Vector<game.ui3d.hud.RxNotification>;

			// Check if empty
			if (notifications == null || notifications.length == 0)
			{
				return;
			}

			var notification = notifications.shift();
			if (notification == null)
			{
				// Null entries are logged and skipped so they do not block the items behind them.
				RxLog.Error("ShowNextNotification - bad notification", null);
				ShowNextNotification(queue);
				return;
			}

			container.addChild(notification);
			// The queue type is stored on the notification so OnNotificationRemovedFromStage can
			// refill the right queue.
			notification.SetQueueType(queue);
			// Removal from the stage is what frees a slot, so this listener drives the rest of the
			// queue.
			notification.addEventListener("removedFromStage", OnNotificationRemovedFromStage);
			notification.Show();

			ShowNextNotification(queue);
		}

		bool CanShowNotifications()
		{
            return (m_notificationsEnabled && RxMaster.GetMapName() != "none" && !game.ui.core.RxUI.IsSpotlightVisible());
		}

		void OnNotificationRemovedFromStage(flash.events.Event @event)
		{
			var notification = @event.target as game.ui3d.hud.RxNotification;
			if (notification != null)
			{
				ShowNextNotification(notification.GetQueueType());
			}
		}

		void OnStageResized(game.ui.events.RxUIEvent @event)
		{
			PositionNotificationContainers(false);
			LayoutFriendsPanel();
		}

		void OnNotificationContainerResized(game.ui.events.RxUIEvent @event)
		{
			PositionNotificationContainers(true);
		}

		/// <summary>
		/// Anchors container 2 at the horizontal centre of the stage. Containers 1 and 0 are
		/// right-aligned and stacked upward from the action bar top, or from the stage bottom when
		/// there is no action bar.
		/// </summary>
		void PositionNotificationContainers(bool animate)
		{
			var x = 0;
			var y = (int)RxUI3DStage.instance.height;

			var hud = RxUI3DStage.instance.GetHud();
			var bar = hud == null ? null : hud.GetActionBar();
			if (bar != null)
			{
				x = (int)bar.x;
				y = (int)bar.y;
			}

			var systemContainer = m_notificationContainers[2] as ui3d.controls.RxUIElementContainer;
			systemContainer.x = (int)(game.ui.core.RxUI.stageWidth * .5);
			systemContainer.y = y;

			var width = (int)RxUI3DStage.instance.width;

			if(hud != null && hud.GetAutoplayButton()!=null)
			{
				var showAutoplayButton = !RxMaster.IsInHub() && !RxMaster.IsInPetRaid() && !RxMaster.IsInPetHub();
				var isAutoplayEnabled = showAutoplayButton && managers.RxProgressionManager.IsMapAutoplayEnabled(RxMaster.GetMapName());

				if (isAutoplayEnabled)
				{
					// With autoplay on, this reduces to autoplayButton.x + optionsButton.width, so
					// the right-aligned containers end at the autoplay options. For example, stage
					// 1280, button x 1100 and options width 60 give a width of 1160.
					width = (int)(width - (RxUI3DStage.instance.width - hud.GetAutoplayButton().x - hud.GetAutoplayOptionsButton().width));
				}
			}
			
			var infoContainer = m_notificationContainers[1] as ui3d.controls.RxUIElementContainer;
			var competitionContainer = m_notificationContainers[0] as ui3d.controls.RxUIElementContainer;

			// On web, once the action bar starts more than 300 px in, the stack rests 10 px above
			// the stage bottom instead of on the bar.
			y = (int)(!RxTarget.IsWeb() || x <= 300 ? y : RxUI3DStage.instance.height - 10);
			y = (int)(y - infoContainer.height);

			// Container 0 sits 5 px above container 1. For example, y 700 and an info height of
			// 120 put info at 580, and a competition height of 80 puts it at 495.
			var y2 = (int)(y - 5 - competitionContainer.height);

			infoContainer.x = width - infoContainer.width;
			competitionContainer.x = width - competitionContainer.width;

            animate = false;
			
			// Stops running tweens first so a late tween cannot overwrite the positions set below.
			Tween.killTweensOf(competitionContainer, false);
			Tween.killTweensOf(infoContainer, false);

			if (animate && competitionContainer.numChildren > 1)
			{
				Tween.to(competitionContainer, .2, new { y = y2 });
			}
			else
			{
				competitionContainer.y = y2;
			}

			if (animate && infoContainer.numChildren > 1)
			{
				Tween.to(infoContainer, .2, new { y = y });
			}
			else
			{
				infoContainer.y = y;
			}
		}

		/// <summary>
		/// Blocks social popups on arena, PvP and pet raid maps, while the PvP main view or battle
		/// pets raid panel is open, and for blocked players. The map and dialog checks repeat
		/// GetAllowShowFriendsPanel.
		/// </summary>
		public virtual bool GetAllowShowSocialNotification(string rumKey)
		{
			var mapName = RxMaster.GetMapName();

			if (managers.RxProgressionManager.IsArenaMap(mapName))
			{
				return false;
			}

			var mainView = GetDialogByName("pvp_main") as game.ui3d.pvp.RxPvPMainView;
			if (mainView != null)
			{
				return false;
			}

			if (managers.RxProgressionManager.IsPVPMap(mapName))
			{
				return false;
			}

			var battlePetsPanel = GetDialogByName("battlepets_raid_panel") as game.ui3d.battlepets.RxBattlePetsRaidPanel;
			if (battlePetsPanel != null)
			{
				return false;
			}

			if (managers.RxProgressionManager.IsMapAPetRaidMap(mapName))
			{
				return false;
			}

			if (RxSocial.instance.IsPlayerBlocked(rumKey))
			{
				return false;
			}

			return true;
		}

		public virtual void ShowSocialNotification(string rumKey, int type)
		{
			if (!GetAllowShowSocialNotification(rumKey))
			{
				return;
			}

			var friend = RxSocial.instance.GetFriendWithRumKey(rumKey, true, null, null, "ShowSocialNotification");
			// An unloaded friend cannot populate the notification yet, so the else branch defers
			// until it initializes.
			if (friend.IsLoaded())
			{
				var notification = new game.ui3d.hud.RxSocialNotification(type, friend);

				// Type 0 notifications never auto-hide (NaN duration). A second one for the same
				// rumKey is dropped while one is already shown in container 1.
				if (type == 0)
				{
					notification.SetAutoHideDuration(double.NaN);
					if(IsPartyInviteQueuedForRumKey(rumKey))
					{
						return;
					}
				}
				int queue;
				// The launch parameter routes every social notification to queue 1. Otherwise type
				// 0 goes to queue 1 and the rest to queue 0.
				if (RxLaunchParameters.GetBoolean("showSocialNotificationsInSingleQueue"))
				{
					queue = 1;
				}
				else
				{
					queue = type == 0 ? 1 : 0;
				}
				QueueNotification(notification, queue);
			}
			else
			{
				// initFunc starts as null so the lambda can refer to itself and unregister after
				// the first initialization. Then it retries with the same type.
				Action<engine.social.RxFriendEvent> initFunc = null;
				initFunc = (@event) =>
				{
					@event.friend.removeEventListener("RxFriend_initialized", initFunc);
					ShowSocialNotification(@event.friend.GetRumKey(), type);
				};
				friend.addEventListener("RxFriend_initialized", initFunc);
			}
		}

		/// <summary>
		/// Maps each failure reason to a social notification type. An unknown reason is logged and
		/// uses the same type as reason 1, so the player still gets feedback.
		/// </summary>
		public virtual void OnJoinRequestFailed(messages.party.RxParty_AcceptInviteFailed invite)
		  {
			var type = -1;

			switch (invite.reason)
			{
			case 0:
				type = 14;
				break;
			case 1:
				type = 13;
				break;
			case 2:
				type = 19;
				break;
			case 3:
				type = 16;
				break;
			case 4:
				type = 17;
				break;
			case 5:
				type = 18;
				break;
			case 6:
				type = 20;
				break;
			default:
				type = 13;
				RxLog.Error("invalid party accept invite failed reason", new
				{
					inviteName = invite.name,
					reason = invite.reason
				});
				break;
			}

			if (type != -1)
			{
				ShowSocialNotification(invite.name, type);
			}
		}

		/// <summary>
		/// Only inspects notifications already on stage in container 1, not ones still pending in
		/// the queue.
		/// </summary>
		private bool IsPartyInviteQueuedForRumKey(string rumKey)
		{
			for (var i = 0; i < m_notificationContainers[1].numChildren; i++)
			{
				var notification = m_notificationContainers[1].getChildAt(i) as game.ui3d.hud.RxSocialNotification;
				if(notification != null)
				{
					if(notification.GetType() == 0)
					{
						var friend = notification.GetFriend() as engine.social.RxFriend;
						if(friend != null)
						{
							if(friend.GetRumKey() == rumKey)
							{
								return true;
							}
						}
					}
				}
			}

			return false;
		}

		/// <summary>
		/// Walks containers 0 to 3 and hides only the RxSocialNotification children, leaving other
		/// notification kinds in place.
		/// </summary>
		public virtual void HideSocialNotifications()
		{
			for (var i = 0; i < 4; ++i)
			{
				for (var j = 0; j < m_notificationContainers[i].numChildren; j++)
				{
					var notification = m_notificationContainers[i].getChildAt(j) as ui3d.hud.RxSocialNotification;
					if (notification != null)
					{
						notification.Hide(true);
					}
				}
			}
		}

		public virtual void ShowInAppPurchaseDialog()
		  {
			var dialog = GetDialogByName("mobilePaywall") as ui3d.dialogs.RxInAppPurchaseDialog;
			if (dialog == null)
			{
				dialog = new ui3d.dialogs.RxInAppPurchaseDialog();
				dialog.name = "mobilePaywall";
			}
			// The dialog is cached by name, so repeated calls reshow the same instance modally.
			dialog.ShowModal();
		}

		/// <summary>
		/// Returns true when the message should count as unread: either no chat window exists, or
		/// the window reports its conversation is not open.
		/// </summary>
		public virtual bool OnChatMessageReceived(RxChatMessage message, bool showNotification)
		  {
			if (message == null)
			{
				return false;
			}

			var markAsUnread = false;

			var chatWindow = GetDialogByName("chat") as ui3d.social.RxChatWindow;
			if (chatWindow != null)
			{
				var convoOpen = chatWindow.OnChatMessageReceived(message, showNotification);

				markAsUnread = !convoOpen;
			}
			else
			{
				markAsUnread = true;
			}

			if (showNotification)
			{
				ShowChatSpeechBubbleForMessage(message);
			}

			return markAsUnread;
		}

		protected virtual void ShowChatSpeechBubbleForMessage(RxChatMessage message)
		  {
			actor.RxHero hero = null;

			var roomId = RxChatManager.instance.GetIdFromRoomGukey(message.to);
			// Rooms whose id resolves to null, "global" or "guild" never produce bubbles.
			if (roomId == null || roomId == "global" || roomId == "guild")
			{
				return;
			}

			if (message.from == RxChatManager.instance.GetUserId())
			{
				hero = actor.RxHeroLocal.FindPlayer();
			}
			else
			{
				var rumKey = message.from;

				// In the party room the sender must still be in the party (index not -1). Other
				// room ids accept any sender who resolves to a friend with a player index.
				var privateMsgIsFromPartyMemberOrFriend = (roomId != "party" || RxPartyManager.instance.GetPartyIndexForRumKey(rumKey) != -1);
				if (privateMsgIsFromPartyMemberOrFriend)
				{
					var friend = RxSocial.instance.GetFriendWithRumKey(rumKey, false, null, null, null);
					if (friend != null)
					{
						hero = actor.RxHero.FindPlayerByIndex(friend.GetPlayerIndex());
					}
				}
			}

			// PvP death activity and guild contribution messages are system-style entries, so they
			// get no bubble even with a hero in range.
			if (hero != null && !message.IsPvPDeathActivityMessage() && !message.IsGuildContributionMessage())
			{
				hero.ShowSpeechBubble3D(new
				{
					text = message.message,
					width = double.NaN,
					minWidth = 50
				}, null, 5, true, true, null, new flash.geom.Point(0, 20), true);
			}
		}

		public virtual ui3d.social.RxChatWindow GetChatWindow()
		  {
			return GetDialogByName("chat") as ui3d.social.RxChatWindow;
		  }

		public virtual bool IsChatConversationOpen(String gukey)
		  {
			var chatWindow = GetChatWindow();
			return chatWindow != null && (bool)chatWindow.IsTabSelected(gukey);
		  }

		public virtual string GetSelectedChatConversation()
		  {
			var chatWindow = GetChatWindow();
			if (chatWindow != null)
			{
				return chatWindow.GetSelectedTabGukey();
			}
			return null;
		}

		public virtual void ToggleChatWindow()
		  {
			if (!RxSocial.ShouldPartyInterfaceBeVisible()) {
				return;
			}

			const int SHOW_CHAT = 1;
			const int HIDE_CHAT = 2;
			const int FOCUS_CHAT = 3;
			var chatWindow = GetChatWindow();
			var toggleOption = 0;

			// Mobile always reshows. On desktop, an absent or off-stage window is shown, a window
			// with blank input or already closing is hidden, and one with typed text is focused,
			// so the draft is kept.
			if (RxTarget.IsMobile() || (chatWindow == null || chatWindow.stage == null))
			{
				toggleOption = SHOW_CHAT;
			}
			else if (chatWindow.InputBlank() || chatWindow.closing)
			{
				toggleOption = HIDE_CHAT;
			}
			else
			{
				toggleOption = FOCUS_CHAT;
			}

			switch (toggleOption)
			{
			case SHOW_CHAT:
				ShowChatWindow();
				break;
			case FOCUS_CHAT:
				chatWindow.SetFocus();
				break;
			case HIDE_CHAT:
				HideChatWindow();
				break;
			}
		}

		public virtual void SaveChatWindowState(String selectedChatGukey, int state, int initialStateOnShow)
		  {
			m_chatSavedWindowState = state;
			m_chatInitialStateOnShow = initialStateOnShow;
			m_savedChatRoomKey = selectedChatGukey;
		  }

		/// <summary>
		/// Three gates come first: chat UI enabled, party interface visible, and the mission named
		/// by the chatUnlockMission launch parameter completed when one is set.
		/// </summary>
		public virtual void ShowChatWindow(String gukey = null, bool restoreState = false)
		  {
			if (!RxChatManager.instance.IsChatUIEnabled())
			{
				return;
			}

			if(!RxSocial.ShouldPartyInterfaceBeVisible()) {
				return;
			}

			var chatUnlockedMissionName = RxLaunchParameters.GetString("chatUnlockMission");
			if(!string.IsNullOrEmpty(chatUnlockedMissionName))
			{
				if(!game.mission.RxMissionManager.instance.IsMissionCompleted(chatUnlockedMissionName))
				{
					return;
				}
			} 

			var showDialog = true;
			var stateOut = -1;


			// Restoring uses the saved state only when one exists (not -1). PvP maps force state
			// 0, the saved room key overrides gukey, and on web state 0 means the window is not
			// shown at all.
			if (restoreState)
			{
				if (m_chatSavedWindowState != -1)
				{
					var state = managers.RxProgressionManager.IsPVPMap(RxMaster.GetMapName()) ? 0 : m_chatSavedWindowState;

					if (m_savedChatRoomKey != null)
					{
						gukey = m_savedChatRoomKey;
					}

					if (RxTarget.IsWeb() && state == 0)
					{
						showDialog = false;
					}
					else
					{
						stateOut = state;
					}
				}
			}
			else
			{
				// The initial state applies to one ordinary show only, then resets to -1.
				if (m_chatInitialStateOnShow != -1)
				{
					stateOut = m_chatInitialStateOnShow;
				}
				m_chatInitialStateOnShow = -1;
			}
			if (showDialog)
			{
				var chatWindow = GetChatWindow();
				if (chatWindow == null)
				{
					chatWindow = new game.ui3d.social.RxChatWindow("chat");
					chatWindow.name = "chat";
				}
				if (gukey != null)
				{
					chatWindow.SelectTab(gukey);
				}
				if (stateOut != -1)
				{
					chatWindow.SetState((uint)stateOut, true);
				}
				HideFriendsPanel();
				chatWindow.Show();
			}

			// Clears the saved state and room key so a restore applies once. The initial-state
			// argument passes its current value through unchanged.
			SaveChatWindowState(null, -1, m_chatInitialStateOnShow);

			// Called even when restore decided not to show the window.
			game.ui.core.RxUI.OnGamePanelToggled(true);
		  }

		public virtual void HideChatWindow()
		  {
			var chatWindow = GetDialogByName("chat") as ui3d.social.RxChatWindow;
			// On mobile the window is never hidden here. The flag asks the window to save its
			// state when it is next removed.
			if (chatWindow != null && !RxTarget.IsMobile())
			{
				chatWindow.SetShouldSaveStateOnNextRemove();
				chatWindow.Hide(false);
			}
		  }

		  public virtual void LayoutChatWindow()
		  {
				var chatWindow = GetDialogByName("chat") as ui3d.social.RxChatWindow;
				if (chatWindow != null)
				{
					// Left edge 70 px on desktop and 15 px on mobile. The bottom is then fitted
					// above the action bar if the window's right edge overlaps it.
					chatWindow.x = !RxTarget.IsMobile() ? 70 : 15;
					var chatWindowMaxWidth = chatWindow.x + chatWindow.width;
					var totalHeight = GetTotalHeightForWidth((int)chatWindowMaxWidth);
					var yOffset = 0;
					if (RxTarget.IsMobile())
					{
						if (RxMaster.IsInPetHub() || RxMaster.IsInPetRaid())
						{
							// On mobile in the pet hub or pet raid, the window is raised a further
							// 30 px.
							yOffset = -30;
						}
					}
					chatWindow.y = totalHeight - chatWindow.height + yOffset;
				}
		  }

        public virtual void ToggleAutoplayButton()
        {
            bool showAutoplayButton = !RxMaster.IsInHub() && !RxMaster.IsInPetRaid() && !RxMaster.IsInPetHub();

            if (showAutoplayButton)
            {
                game.ui3d.hud.RxHudButtonController.instance.OnAutoplayButtonClicked();
            }
        }

        /// <summary>
        /// A panel that exists but is invisible counts as closed, so this shows it again.
        /// </summary>
        public virtual void ToggleFriendsPanel()
		  {
			var isOpen = false;
			var panel = GetDialogByName("friends") as ui3d.social.RxFriendsPanel;
			if (panel != null)
			{
				isOpen = panel.visible;
			}
			
			if (!isOpen)
			{
				ShowFriendsPanel();
			}
			else
			{
				HideFriendsPanel();
			}
		  }
		  
		private bool GetAllowShowFriendsPanel()
		{
			var mapName = RxMaster.GetMapName();
			if (managers.RxProgressionManager.IsArenaMap(mapName))
			{
				return false;
			}

			var mainView = GetDialogByName("pvp_main") as game.ui3d.pvp.RxPvPMainView;
			if (mainView != null)
			{
				return false;
			}

			if (managers.RxProgressionManager.IsPVPMap(mapName))
			{
				return false;
			}

			var battlePetsPanel = GetDialogByName("battlepets_raid_panel") as game.ui3d.battlepets.RxBattlePetsRaidPanel;
			if (battlePetsPanel != null)
			{
				return false;
			}

			if (managers.RxProgressionManager.IsMapAPetRaidMap(mapName))
			{
				return false;
			}

			return true;
		}

		public virtual void ShowFriendsPanel(int tabIndex = 0)
		{
			if (!GetAllowShowFriendsPanel())
			{
				return;
			}

			// On desktop the friends panel and chat window are exclusive. On mobile both can stay
			// up.
			if (!RxTarget.IsMobile())
			{
				HideChatWindow();
			}

			var dialog = GetDialogByName("friends") as ui3d.social.RxFriendsPanel;
			if (dialog == null)
			{
				dialog = new ui3d.social.RxFriendsPanel();
				dialog.name = "friends";
			}
			
			dialog.Show(false, 7);
			dialog.SelectTab(tabIndex);
			LayoutFriendsPanel();

			// Opening the panel counts as the player seeing online friends, so their unseen
			// markers are cleared.
			if (RxSocial.instance != null)
			{
				RxSocial.instance.MarkOnlineFriendsAsSeen();
			}
		}

		public virtual void HideFriendsPanel()
		{
			var dialog = GetDialogByName("friends") as ui3d.social.RxFriendsPanel;
			if (dialog != null)
			{
				dialog.Hide(true);
			}
			// Hiding the panel frees space, so both the chat window and the panel are re-laid out.
			LayoutFriendAndChatWindow();
		}

		void LayoutFriendsPanel()
		{
			var dialog = GetDialogByName("friends") as ui3d.social.RxFriendsPanel;
			if (dialog == null)
			{
				return;
			}

			if (RxTarget.IsPhone())
			{
				dialog.x = 0;
				dialog.y = 0;
			}
			else
			{
				// Outside phones the panel is fixed at (117, 60) and stretched to 5 px above the
				// bottom limit from GetTotalHeightForWidth.
				dialog.x = 117;
				dialog.y = 60;

				var maxWidth = dialog.x + dialog.frameWidth;
				var height = GetTotalHeightForWidth((int)maxWidth);
				dialog.height = height - dialog.y - 5;
			}
		}

		public virtual void LayoutFriendAndChatWindow()
		{
			LayoutChatWindow();
			LayoutFriendsPanel();
		}

		/// <summary>
		/// Returns the usable bottom edge for a UI column of the given width. This is the action
		/// bar top when the bar is visible, the map is hidden, and the bar starts left of width;
		/// otherwise it is the full stage height. For example, stage 720 with the bar at x 400, y
		/// 640 gives 720 for width 370 and 640 for width 500.
		/// </summary>
		int GetTotalHeightForWidth(int width)
		{
			var result = (int)RxUI3DStage.instance.height;

			var actionBar = RxUI3DStage.instance.GetActionBar();
			if (actionBar as object != null && actionBar.visible && !IsMapVisible() && actionBar.x < width)
			{
				result = (int)actionBar.y;
			}

			return result;
		}

		public virtual controls.RxDialog ShowEndOfLevelScorePanel()
		  {
			var mapInfo = RxMaster.GetMapName();

			// For that map, or when no score results exist, the player is sent to the hub map and
			// no panel is returned.
			if(mapInfo == "b01m001" || game.scoring.RxSimulationScoreboard.GetLevelScoreResults() == null)
			  {
				game.network.RxSimulation.RequestMapChange("b01mhub", -1, 60000u);
				return null;
			  }

			// Immunity is requested while the score panel is up. HideEndOfLevelScorePanel sends
			// the matching release.
			game.network.RxSimulation.SendPlayerImmunityRequest(true);

			instance.HideGamePanels(false);
			ui.tutorial.RxUITutorialRunner.EndAll();

			// The map type picks the arena, PvP or level score panel. Each listens for its own
			// removal.
			if (managers.RxProgressionManager.IsArenaMap(mapInfo))
			{
				m_arenaScorePanel = new ui3d.dialogs.RxArenaScorePanel();
				m_arenaScorePanel.addEventListener("removedFromStage", OnLevelScoresDialogHidden);
				m_arenaScorePanel.ShowModal(true, false);
				return m_arenaScorePanel;					
			}
			else if (managers.RxProgressionManager.IsPVPMap(mapInfo))
			{
				m_pvpScorePanel = new ui3d.pvp.RxPvPScorePanel();
				m_pvpScorePanel.addEventListener("removedFromStage", OnLevelScoresDialogHidden);
				m_pvpScorePanel.ShowModal(true, false);
				return m_pvpScorePanel;
			}
			else
			{
				m_scorePanel = new ui3d.panels.RxLevelScorePanel();
				m_scorePanel.addEventListener("removedFromStage", OnLevelScoresDialogHidden);
				m_scorePanel.ShowModal(true, false);
				return m_scorePanel;					
			}
		}

		/// <summary>
		/// Acts only on the panel held in m_scorePanel. Passing false keeps immunity active.
		/// </summary>
		public virtual void HideEndOfLevelScorePanel(bool disableImmunity = true)
		  {
			if (m_scorePanel != null)
            {
                m_scorePanel.Hide(true);
            }

			if(disableImmunity){
				game.network.RxSimulation.SendPlayerImmunityRequest(false);
			}
			
		  }

		  /// <summary>
		  /// Drops the listener and reference so a later ShowEndOfLevelScorePanel starts from an
		  /// empty m_scorePanel.
		  /// </summary>
		  protected virtual void OnLevelScoresDialogHidden(Event @event)
		  {
			if (m_scorePanel != null)
			{
				m_scorePanel.removeEventListener("removedFromStage", OnLevelScoresDialogHidden);
				m_scorePanel = null;
			}
		  }

		/// <summary>
		/// A new debug panel is shown only when it is created. A call while one already exists only
		/// hides the render group panel.
		/// </summary>
		public virtual void ShowDebugPanel()
		{
			if (!game.network.RxTransactionServer.instance.AllowDebugPanelDisplay())
			{
				return;
			}

			HideDebugRenderGroupPanel();

			var dialog = GetDialogByName("debug") as ui3d.debug.RxDebugPanel;
			if (dialog == null)
			{
				dialog = new ui3d.debug.RxDebugPanel();
				dialog.name = "debug";
				dialog.Show(false, 11);
			}
		}

		/// <summary>
		/// Unlike ShowDebugPanel, an existing designer dialog is shown again on every call.
		/// </summary>
		public virtual void Show3DTextDesignerDialog()
		{
			if (!game.network.RxTransactionServer.instance.AllowDebugPanelDisplay())
			{
				return;
			}

			var dialog = GetDialogByName("textdesigner") as ui3d.debug.RxTextDesignerDialog;
			if (dialog == null)
			{
				dialog = new ui3d.debug.RxTextDesignerDialog();
				dialog.name = "textdesigner";
			}
			dialog.Show(false, 11);
		}

	  	/// <summary>
	  	/// Does nothing when the debug panel is not open.
	  	/// </summary>
	  	public virtual void UpdateDebugPanelEventInfo()
		{
			var panel = GetDialogByName("debug") as ui3d.debug.RxDebugPanel;
			if (panel != null)
			{
				panel.UpdateEventInfo();
			}
		}

		/// <summary>
		/// Gated by the same transaction-server check as the other debug panels.
		/// </summary>
		public virtual void ShowDebugRenderGroupPanel()
		{
			if (!game.network.RxTransactionServer.instance.AllowDebugPanelDisplay())
			{
				return;
			}

			var dialog = GetDialogByName("renderGroupDebug") as ui3d.debug.RxRenderGroupDebugPanel;
			if (dialog == null)
			{
				dialog = new ui3d.debug.RxRenderGroupDebugPanel("debug_panel", "renderGroupDialog");
				dialog.name = "renderGroupDebug";
			}
			dialog.Show(false, 11);
		}

		public virtual void HideDebugRenderGroupPanel()
		{
			var dialog = GetDialogByName("renderGroupDebug") as ui3d.debug.RxRenderGroupDebugPanel;
			if (dialog as object != null)
			{
				dialog.Hide(false);
			}
		}
		/// <summary>
		/// Reuses any existing panel found by name and shows it on every call.
		/// </summary>
		public virtual void ShowDebugTextSmoothingPanel()
		{
			if (!game.network.RxTransactionServer.instance.AllowDebugPanelDisplay())
			{
				return;
			}

			var dialog = GetDialogByName("textSmoothing") as ui3d.debug.RxTextSmoothingPanel;
			if (dialog == null)
			{
				dialog = new ui3d.debug.RxTextSmoothingPanel("debug_panel", "textSmoothingPanel");
				dialog.name = "textSmoothing";
			}
			dialog.Show(false, 11);
		}

		public virtual  void HideDebugTextSmoothingPanel()
		{
			var dialog = GetDialogByName("textSmoothing") as ui3d.debug.RxTextSmoothingPanel;
			if (dialog as object != null)
			{
				dialog.Hide(false);
			}
		}
	}
}
