using System;
using _root;
using flash.events;
using engine.core;
using engine.social;
using game.asset;
using game.battlepets;
using game.building;
using game.core;
using game.data;
using game.events;
using game.managers;
using game.mission;
using game.messages.battlepets;
using game.network;
using game.pvp;
using game.quest;
using game.ui;
using game.ui.core;
using game.ui.events;
using game.ui3d.controls;
using game.ui3d.core;
using game.ui3d.dialogs;
using game.ui3d.hud;
using game.ui3d.layouts;
using game.ui3d.map;
using game.ui3d.panels;
using game.ui3d.pvp;

namespace game.ui3d.core
{
	/// <summary>
	/// Provides a centralized way to handle showing and hiding UI Dialogs.
	/// </summary>
	public partial class Rx3DDialogManager : EventDispatcher
	{
		/// <summary>
		/// Registry of named dialogs, keyed by dialog.name. ExecuteShow writes an entry for every
		/// named dialog it shows, and the lazy getters below (townConfirm, clientError, map,
		/// options, buffPanel) read it back so a dialog is reused instead of being built twice.
		/// </summary>
		private dynamic m_dialogs = Object_fn.Object();
		/// <summary>
		/// The dialogs currently on stage, in the order they were shown. ExecuteShow uses indexOf
		/// on this list to ignore a second show of the same instance, and HideDialog splices the
		/// entry back out.
		/// </summary>
		private Vector<RxDialog> m_activeDialogs = new Vector<RxDialog>(0u, false);
		private dynamic m_shownMissionDialogs = Object_fn.Object();
		public const int QUEUE_STANDARD_NOTIFICATIONS = 0;
		public const int QUEUE_PARTY_INVITES = 1;
		public const int QUEUE_CENTER_NOTIFICATIONS = 2;
		public const int QUEUE_CHAT = 3;
		public const int NUM_QUEUES = 4;
		private static string s_queuedQuest;
		private static Rx3DDialogManager s_instance;
		private int m_numModalDialogs = 0;
		private bool m_checkForMissionTutorials;
		private Rx3DTimedDialogsManager m_timedDialogsManager;
		private bool m_mapNameDialogQueued;
		/// <summary>
		/// Holds one pending-notification vector per queue, indexed by the QUEUE_* constants. The
		/// constructor fills every slot, so each index from 0 to NUM_QUEUES - 1 is set after
		/// construction.
		/// </summary>
		private _root.Array m_queuedNotifications = new _root.Array( NUM_QUEUES );
		/// <summary>
		/// Holds one on-stage container per queue, at the same indices as m_queuedNotifications.
		/// </summary>
		private _root.Array m_notificationContainers = new _root.Array( NUM_QUEUES );
		private bool m_notificationsEnabled;
		private bool m_allQueuedDialogsShown;
		private bool m_voteInitiatedFromReviveDialog;
		private RxLevelScorePanel m_scorePanel;
		private RxArenaScorePanel m_arenaScorePanel;
		private RxPvPScorePanel m_pvpScorePanel;
		private RxPartyVoteDialog m_partyVoteDialog;
		private string m_activePanelVendorSpawnerName;
		private string m_activePanelId;
		private string m_lastPanelSeenId;
		private string m_lastPanelSeenContext;
		private string m_lastPanelVendorSpawnerName;
		private bool m_addFriendsDialogVisible;
		private const int kChatWindowAction_Nothing = 0;
		private const int kChatWindowAction_Open = 1;
		private const int kChatWindowAction_Close = 2;
		private const int kChatWindowAction_Focus = 3;
		private bool m_openOrToggleChatWindow = true;
		/// <summary>
		/// The value -1 means no chat window state has been saved or set yet.
		/// </summary>
		private int m_chatSavedWindowState = -1;
		private int m_chatInitialStateOnShow = -1;
		private string m_savedChatRoomKey;
		/// <summary>
		/// A counter rather than a flag, so overlapping callers can each disable and re-enable the
		/// back key without undoing each other.
		/// </summary>
		private int m_backKeyDisabledCount = 0;

		public static Rx3DDialogManager instance { get { return s_instance; } }

		/// <summary>
		/// Initializes a new instance of the <see cref="Rx3DDialogManager"/> class.
		/// </summary>
		public Rx3DDialogManager()
		{
			// Listen for map change.
			RxGameEventDispatcher.instance.addEventListener("changingMap", new Action<RxGameEvent>(OnChangingMap), false, 0, true);
			// The map-change, game-load and pet-hub listeners use weak references (last argument
			// true). The mission and server-vars listeners use strong ones, so they keep this
			// manager reachable from those singletons.
			RxGameEventDispatcher.instance.addEventListener("gameLoadComplete", new Action<RxGameEvent>(OnGameLoadComplete), false, 0, true);
			// Listen for game events
			RxGameEventDispatcher.instance.addEventListener("willEnterPetHub", new Action<RxGameEvent>(WillEnterPetHub), false, 0, true);
			RxGameEventDispatcher.instance.addEventListener("enterPetHub", new Action<RxGameEvent>(DidEnterPetHub), false, 0, true);
			RxGameEventDispatcher.instance.addEventListener("exitPetHub", new Action<RxGameEvent>(ExitPetHub), false, 0, true);
			RxGameEventDispatcher.instance.addEventListener("enterPetRaid", new Action<RxGameEvent>(EnterPetRaid), false, 0, true);
			RxMissionManager.instance.addEventListener("stateUpdate", new Action<RxMissionEvent>(OnMissionStateUpdated), false, 0, false);
			RxQuestManager.addEventListener("questStateChanged", new Action<RxQuestEvent>(OnQuestStateChanged));
			RxServerVars.instance.addEventListener("UPDATE", new Action<Event>(OnServerVarsUpdated), false, 0, false);
			RxUI3DStage.instance.addEventListener("resize", new Action<RxUIEvent>(OnStageResized), false, 0, true);
			m_timedDialogsManager = new Rx3DTimedDialogsManager();
			// Each queue gets its own vertically stacked, size-to-content container on stage layer
			// 7. The containers are created here, before any notification can arrive, so later
			// code can index them without null checks.
			for ( int i = 0; i < NUM_QUEUES; ++i ) {
				m_queuedNotifications[ i ] = new Vector<RxNotification>(0u, false);
				RxLinearLayout layout = new RxLinearLayout();
				layout.SetVerticalLayout( true );
				layout.SetSizeToContent( true );
				RxUIElementContainer notificationContainer = new RxUIElementContainer();
				notificationContainer.SetLayout( layout );
				notificationContainer.name = "notificationContainer" + i;
				notificationContainer.addEventListener( "resize", new Action<RxUIEvent>(OnNotificationContainerResized), false, 0, true );
				m_notificationContainers[ i ] = notificationContainer;
				RxUI3DStage.instance.AddElementToLayer( notificationContainer, 7, -1 );
			}

			// On phones the party-invite queue shows at most one notification at a time. This
			// overrides the shared s_maxNotifications table, so every instance sees the change.
			if( RxTarget.IsPhone() ) {
				s_maxNotifications[ QUEUE_PARTY_INVITES ] = 1;
			}
		}

		/// <summary>
		/// Initializes the manager.
		/// </summary>
		public static void Initialize()
		{
			// Each call replaces the singleton. Because the constructor registers listeners, a
			// repeated call leaves the earlier instance's strong mission and server-vars listeners
			// in place alongside the new ones.
			s_instance = new Rx3DDialogManager();
		}

		/// <summary>
		/// Show a dialog.
		/// </summary>
		/// <param name="dialog">Dialog.</param>
		public virtual void ShowDialog( RxDialog dialog, int targetLayer = -1, int childIndex = -1 )
		{
			ExecuteShow( dialog, null, targetLayer, childIndex );
		}

		/// <summary>
		/// Show a dialog.
		/// </summary>
		/// <param name="dialog">Dialog.</param>
		public virtual void ShowDialogInElement( RxDialog dialog, RxUI3DElement parent, int childIndex = -1 )
		{
			ExecuteShow( dialog, parent, -1, childIndex );
		}

		/// <summary>
		/// Show a dialog.
		/// </summary>
		/// <param name="dialog">Dialog.</param>
		private void ExecuteShow( RxDialog dialog, RxUI3DElement parent, int targetLayer = -1, int childIndex = -1 )
		{
			// Make sure the dialog isn't already being shown.
			int index = m_activeDialogs.indexOf( dialog );
			// A dialog already in m_activeDialogs is ignored entirely. Its layer, parent and
			// listeners stay as they were on the first show.
			if( index == -1 ) {
				// Assuming the dialog has a name, create a reference to it in the dialogs collection.
				if( dialog.name != null ) {
					// Check if a dialog with this name already exists and show an error if it does.
					if( PlayScript.Dynamic.hasOwnProperty( m_dialogs, (object)dialog.name ) ) {
						// A name clash is only logged. The assignment below still overwrites the
						// registry entry, so lookups by name then return the newer dialog.
						RxLog.Error( "Multiple dialogs with the same name have been displayed", (object)Object_fn.Object( new string[] { "name" }, new object[] { dialog.name } ) );
					}

					m_dialogs[ dialog.name ] = dialog;
				}

				// Either add the dialog to the appropriate stage layer, or add it to the stage directly.
				if( targetLayer == -1 ) {
					// Layer 3 is the default for ordinary dialogs. ShowModalDialog passes 9, or 11
					// when topLayer is set, to place modals above it.
					targetLayer = 3;
				}

				if( parent != null ) {
					// A parent element takes precedence, and targetLayer is ignored in that case.
					parent.addChildAt(dialog, childIndex);
				} else {
					RxUI3DStage.instance.AddElementToLayer( dialog, targetLayer, childIndex );
				}

				// Listen for when the dialog is closed.
				dialog.addEventListener( "removedFromStage", new Action<Event>(OnDialogRemovedFromStage), false, 0, true );

				// Add it to the collection of active dialogs.
				m_activeDialogs.push( dialog );

				// If the dialog has been initialized, dispatch a show event.
				// Otherwise listen for when it is initialized.
				if( dialog.IsInitialized() ) {
					// The show event is dispatched only after initialization. An uninitialized
					// dialog has it deferred to OnDialogInitialized.
					DispatchDialogShow( dialog );
				} else {
					dialog.addEventListener( "RxInitialized", new Action<Event>(OnDialogInitialized), false, 0, true );
				}
			}
		}

		/// <summary>
		/// Fires off <see cref="RxUIEvent.DIALOG_SHOW"/> when the specified dialog finishes initializing.
		/// </summary>
		/// <param name="e">The event that was fired.</param>
		protected virtual void OnDialogInitialized( Event e )
		{
			// The cast assumes "RxInitialized" is always raised as an RxUIEvent. Any other event
			// type would make evt null, and the next line would throw.
			RxUIEvent evt = e as RxUIEvent;
			RxDialog dialog = evt.target as RxDialog;
			if( dialog != null ) {
				dialog.removeEventListener( "RxInitialized", new Action<Event>(OnDialogInitialized), false );
				// If the dialog left the stage before it finished initializing, no show event is
				// sent.
				if( dialog.stage != null ) {
					DispatchDialogShow( dialog );
				}
			}
		}

		/// <summary>
		/// Dispatches a <see cref="RxUIEvent.DIALOG_SHOW"/> event when the specified dialog has been shown.
		/// </summary>
		/// <param name="dialog">The dialog that was shown.</param>
		public virtual void DispatchDialogShow( RxDialog dialog )
		{
			UpdateDebugStateInfo();
			// Skips building the event object when nothing is listening.
			if( hasEventListener( "dialogShow" ) ) {
				dispatchEvent( new RxUIEvent( "dialogShow", false, false, dialog ) );
			}
		}

		/// <summary>
		/// Show a modal dialog.
		/// </summary>
		/// <param name="dialog">Dialog.</param>
		public virtual void ShowModalDialog( RxDialog dialog, bool topLayer = false, int childIndex = -1 )
		{
			// Listen for when the dialog is closed.
			dialog.addEventListener( "removedFromStage", new Action<Event>(OnModalDialogRemovedFromStage), false, 0, true );

			// Keep track of modal dialog count.
			m_numModalDialogs++;

			// Show the dialog.
			ShowDialog( dialog, ( topLayer ? 11 : 9 ), childIndex );
		}

		/// <summary>
		/// Updates Automated
		/// </summary>
		public virtual void UpdateAutomated( double deltaTime )
		{
		}

		/// <summary>
		/// Shows (or hides) the town confirmation dialog.
		/// </summary>
		/// <param name="showDialog">Toggles showing or hiding the dialog (omitting this param shows the dialog).</param>
		/// <param name="modal">Indicates the dialog is modal (set to false when running in automation to cancel it on exit).</param>
		/// <param name="messageId">The message id of the string to display. Defaults to "dialog_message_return_to_town".</param>
		public virtual void ToggleTownConfirmationDialog( bool showDialog, bool modal = false, string messageId = "dialog_message_return_to_town" )
		{
            // The registry entry is only set once ExecuteShow runs. So the first call sees null,
            // and later calls find the existing alert.
            RxAlert dialog = m_dialogs[ "townConfirm" ];

            if( showDialog ) {

                // create it if it needs it
                if ( dialog == null ) {
                  
                  	dialog = new RxAlert();
                	dialog.name = "townConfirm";
                	dialog.SetTitleId( "dialog_title_return_to_town" );
                	dialog.SetMessageId( messageId );
                	dialog.SetDefaultButton( 1 );
                	dialog.SetAnimationsEnabled( false );
                	dialog.SetAutoCloseOnButtonClick( false );
                	dialog.ConfigureButtonVisiblity( true, true, false, true );
                	dialog.SetButtonClickCallback( OnTownConfirmationDialogButtonClicked );
                	dialog.SetHideCallback( OnTownConfirmationDialogClosed );

                    // Show or ShowModal runs only when the alert is newly created. A second toggle
                    // while it is already up only sets the hotkey flag again.
                    if( modal ) {
                        dialog.ShowModal();
                    } else {
                        dialog.Show();
                    }
                }

                // this disables hotkeys as it might interfere with the input on the confirm dialog
                RxUI.SetUIStateFlag( 8u, true );

            } else if ( dialog != null ) {

                // Hiding triggers the hide callback, which clears the hotkey-disable flag.
                dialog.Hide( true );

            }

		}
        

		/// <summary>
		/// Processes the OK button click on the town confirmation dialog.
		/// </summary>
		/// <param name="result">The result of the button click (see <see cref="RxAlert.RESULT_OK"/> and <see cref="RxAlert.RESULT_CANCEL"/> constants).</param>
		private void OnTownConfirmationDialogButtonClicked( RxAlert dialog, int result )
		{
            // if OK clicked, handle the town exit
			if( result == 0 && !RxMain.InHub() ) {
                // Only an OK result outside the hub acts. Arena and deathmatch maps leave through
                // the party or match, which drives the map change. Every other map requests a move
                // to the hub directly, with a timeout of 60 * 1000 = 60000 ms.
                string mapName     	= RxMaster.GetMapName();
                bool isArena      	= RxProgressionManager.IsArenaMap( mapName );

                if ( isArena ) {
                    // An arena map is not a deathmatch map, so it also falls into the final else.
                    // It both leaves the party and requests the hub map change.
                    RxPartyManager.instance.LeaveParty( true );
                }

                bool isDeathmatch        = RxProgressionManager.IsDeathmatchMap( mapName );
                bool isTeamDeathmatch    = RxProgressionManager.IsTeamDeathmatchMap( mapName );

                if (isDeathmatch) {
                    RxPvPManager.instance.AbandonMatch();
                    RxPartyManager.instance.LeaveParty( true );
                } else if (isTeamDeathmatch) {
                    RxPartyManager.instance.LeaveParty( true );
                } else {
                    RxSimulation.RequestMapChange( "b01mhub", -1, 60 * 1000 );
                }
				// Send off friend login messages.
				RxPartyManager.SendOnlineFriends();
			}

			// The click callback is detached before hiding because auto-close is off for this
			// alert. Hide is always called here, whatever the result.
			dialog.SetButtonClickCallback( null );
            dialog.Hide( true );
		}

		private void OnTownConfirmationDialogClosed()
		{
			// Only the hide callback is detached. Setting the local to null does not remove the
			// "townConfirm" registry entry.
			RxAlert dialog = m_dialogs[ "townConfirm" ];
			
			if ( dialog != null ) {
				dialog.SetHideCallback( null );
				dialog = null;
			}

            // This re-enables the hotkeys that ToggleTownConfirmationDialog disabled with the same
            // flag, 8.
            RxUI.SetUIStateFlag( 8u, false );
		}
        /// <summary>
        /// Shows the client error dialog.
        /// </summary>
        /// <param name="titleId">The string literal id for the title.</param>
        /// <param name="msgId">The string literal id for the message.</param>
        /// <param name="btnIds">An array of string literal ids for the buttons.</param>
        /// <param name="iconUrl">An optional override for the icon to dispplay.</param>
        /// <param name="cb">A callback function to be executed after the dialog closes.</param>
        /// <returns>RxClientErrorDialog</returns>
        public virtual RxClientErrorDialog ShowClientErrorDialog( string titleId, string msgId, _root.Array btnIds, string iconUrl, Delegate cb )
        {
			// Clearing any mouse restriction lets the error dialog receive input even if another
			// element had restricted it.
			RxUI3DStage.instance.RestrictMouseEventsToTargets( null );
			RxClientErrorDialog dialog = m_dialogs[ "clientError" ];
            if( dialog == null ) {
                dialog = new RxClientErrorDialog();
                dialog.name = "clientError";
            }
			
			// The same instance is reused and re-shown with new parameters on every call.
			dialog.ShowWithParams( titleId, msgId, btnIds, iconUrl, cb );
            return dialog;
        }

		/// <summary>
		/// Shows the loading screen.
		/// </summary>
		public virtual void ShowLoadingScreen()
		{
			// Make sure we don't already have one.
			RxLoadingScreen loadingScreen = GetDialogByName( "loadingScreen" ) as RxLoadingScreen;
			// If a loading screen is already up, only its hints are shown again. The HUD is not
			// touched and other dialogs are not hidden.
			if( loadingScreen != null ) {
				loadingScreen.ShowHints();
			} else {

				// Hide the hud immediately. Otherwise there is at least one frame where the hud items are drawn before the hint/loading screen is drawn.
				RxHud hud = RxUI3DStage.instance.GetHud();
				if( hud != null ) {
					// This runs before HideAll so the HUD is gone in the same frame the loading
					// screen appears.
					hud.HideHudToasters( true );
				}

				// Hide all existing dialogs.
				HideAll();

				// Set the cursor state back to the normal state (spinner).
				RxUICursor.SetState( "default", 0 );

				// Create and show the loading screen.
				loadingScreen = new RxLoadingScreen( "load_screen", null, false, 0u );
				// The name must be set before ShowModal, because registration by name happens at
				// show time. GetDialogByName and HideLoadingScreen depend on it.
				loadingScreen.name = "loadingScreen";
				loadingScreen.ShowModal( true, true );
			}
		}

		/// <summary>
		/// Shows the welcome screen.
		/// </summary>
        public virtual void ShowWelcomeScreen()
        {
            RxWelcomeScreen loadingScreen = GetDialogByName( "welcomeScreen" ) as RxWelcomeScreen;
            // A second call is a no-op while the welcome screen exists. Unlike the loading screen,
            // nothing is refreshed.
            if( loadingScreen != null ) {
                return;
            }

            // Hide all existing dialogs.
            HideAll();

            // Set the cursor state back to the normal state (spinner).
            RxUICursor.SetState( "default", 0 );

            // Create and show the welcome screen.
            loadingScreen = new RxWelcomeScreen();
            // Set before ShowModal for the same reason: HideWelcomeScreen looks it up by this
            // name.
            loadingScreen.name = "welcomeScreen";
            loadingScreen.ShowModal( true, true );
        }

		/// <summary>
		/// Hides the loading screen.
		/// </summary>
		public virtual void HideLoadingScreen()
		{
			RxDialog dialog = GetDialogByName( "loadingScreen" );
			if( dialog != null ) {
				dialog.Hide( true );
			}
		}

        /// <summary>
        /// Hides the welcome screen.
        /// </summary>
        public virtual void HideWelcomeScreen()
        {
            RxDialog dialog = GetDialogByName( "welcomeScreen" );
            if( dialog != null ) {
                dialog.Hide( true );
            }
        }

        /// <summary>
        /// Checks if a conversation sequence is being played.
        /// </summary>
        /// <returns>Boolean</returns>
        public virtual bool IsPlayingCoversationSequence()
        {
            // This only works because PlayConversation names every conversation
            // "conversationDialog". Any other name would not count as playing.
            return ( GetDialogByName( "conversationDialog" ) != null );
        }

        /// <summary>
        /// Finishes the current conversation sequences.
        /// </summary>
        public virtual void FinishConversationSequence()
        {
			RxDialog dialog = GetDialogByName( "conversationDialog" );
            if( dialog != null ) {
                dialog.Hide( true );
            }
        }

		/// <summary>
		/// Plays the specified conversation. If a conversation is already playing, the new one will not play.
		/// </summary>
		/// <param name="sequenceId">The id of the sequence to play.</param>
		/// <param name="questId">The quest id associated with this convo.</param>
		/// <param name="missionSlotIndex">The mission slot index associated with this conversation.</param>
		/// <returns>The conversation, if it was started correctly.</returns>
        public virtual RxConversationDialog PlayConversation( string sequenceId, string questId, int missionSlotIndex = -1 )
        {
            if( IsPlayingCoversationSequence() ) {
                // Only one conversation can run at a time. Callers get null and must treat the
                // request as dropped, not queued.
                return null;
            }

            RxConversationDialog conversationDialog = new RxConversationDialog( "conversation_dialog", null, false, 0u );
            conversationDialog.name = "conversationDialog";
            conversationDialog.SetConversationData( sequenceId, questId, missionSlotIndex );
            conversationDialog.ShowModal( true );
            // The close listener is added after ShowModal, so a dialog removed synchronously
            // during ShowModal would not run the close handling.
            conversationDialog.addEventListener( "removedFromStage", new Action<Event>(OnConversationDialogClosed), false, 0, true );
            return conversationDialog;
        }

		/// <summary>
		/// Processes closing conversation dialogs.
		/// </summary>
		/// <param name="event">The event.</param>
        private void OnConversationDialogClosed( Event @event )
        {
            RxConversationDialog conversationDialog = @event.target as RxConversationDialog;
            conversationDialog.removeEventListener( "removedFromStage", new Action<Event>(OnConversationDialogClosed), false );

            string questId = conversationDialog.GetQuestId();
            if( questId != null ) {
                // A quest id takes priority over a mission slot. After a quest conversation, the
                // queued hub dialogs are shown.
                RxQuestManager.HandleConversationDialogClose( conversationDialog.GetQuestId() );
				ShowQueuedHubDialogs();
            } else {
                int missionSlotIndex = conversationDialog.GetMissionSlotIndex();
                if( missionSlotIndex != -1 ) {
                    string missionId = RxMissionManager.instance.GetSlotMissionId( missionSlotIndex );
                    // A mission whose task is completing map "b01m001" skips the mission dialog
                    // and sends operation 1 for that slot. All other missions open their mission
                    // dialog.
                    if( !string.IsNullOrEmpty( missionId ) && RxGlobalAssets.s_missionCSV.GetMappedString( "taskType", missionId ) == "completeMap" && RxGlobalAssets.s_missionCSV.GetMappedString( "taskArgument", missionId ) == "b01m001" ) {
						// Jump to tutorial mission.
						RxMissionManager.SendMissionOperationRequest( 1u, missionSlotIndex, null );
                    } else {
                        ShowMissionDialog( (uint)missionSlotIndex );
                    }
                }
            }
        }

        private bool ShouldShowIntroForDifficulty( int difficulty )
        {
            // Difficulty 0 is treated as normal. Any other value returns false.
            return difficulty == 0; // Only show intros for normal difficulty.
        }

        /// <summary>
        /// Play an intro conversation for a new quest (dialog_start).
        /// This needs to only play if there is a quest that we need to play the start for (usually when entering a map normally or coming back from a town portal).
        /// </summary>
        private bool PlayQueuedIntroSequence()
        {
            RxConversationDialog dialog = null;
            string sequenceId = null;

            if( s_queuedQuest != null ) {
                string mapName = RxMaster.GetMapName();
                int difficulty = RxProgressionManager.GetDifficultyForMap( mapName );
                if( RxProgressionManager.IsArenaMap( mapName ) ) {
					// sequenceId is still null at this point, so the arena panel always receives
					// null here.
					instance.ShowArenaMatchupReady( sequenceId, s_queuedQuest );
				} else if( RxProgressionManager.IsPVPMap( mapName ) ) {
					instance.ShowPvPMatchupReady( s_queuedQuest );
				} else if ( RxProgressionManager.IsMapAPetRaidMap( mapName ) ) {
                    instance.ShowPetRaidReadyPanel( s_queuedQuest );
                } else if ( ( ShouldShowIntroForDifficulty(difficulty) && !RxProgressionManager.instance.IsMapCompleted( mapName ) ) || RxProgressionManager.IsBountyMap( mapName ) ||
					RxProgressionManager.IsDungeonMap( mapName ) ) {
					string associatedMaps = RxGlobalAssets.s_questCSV.GetMappedString( "associatedMap", s_queuedQuest );
					_root.Array associatedMapList = _root.String.split( associatedMaps, ",", int.MaxValue );
					if( associatedMapList.indexOf( mapName ) != -1 ) {
	                    sequenceId = RxQuestManager.GetQuestStartDialogSequence( s_queuedQuest );
	                    if( sequenceId != null ) {
	                        dialog = PlayConversation( sequenceId, s_queuedQuest );
	                    }
	                }
                } else {
                    // On maps that get no intro, the quest is advanced as though its conversation
                    // had already closed.
                    RxQuestManager.HandleConversationDialogClose( s_queuedQuest );
                }

                // The queued quest is consumed whichever branch ran, so each intro is attempted at
                // most once.
                s_queuedQuest = null;
            }

			// True only when a conversation actually started. Arena, PvP and pet-raid panels
			// return false.
			return( dialog != null );
        }

        /// <summary>
        /// Hides the specified dialog
        /// </summary>
		/// <param name="dialog">Dialog.</param>
		public virtual void HideDialog( RxDialog dialog )
		{
			// Removal from the parent happens even for dialogs not in the active list. The name
			// registry entry is not cleared here.
			dialog.removeFromParent();
            int index = m_activeDialogs.indexOf( dialog );
            if( index != -1 ) {
                m_activeDialogs.splice( index, 1 );
            }
		}

		/// <summary>
		/// Sets the last panel seen.
		/// </summary>
		/// <param name="id">The panel id.</param>
		/// <param name="context">The panel context.</param>
		public virtual void SetLastPanelSeen( string id, string context )
		{
			m_lastPanelSeenId = id;
			m_lastPanelSeenContext = context;
			// This captures the vendor spawner of the panel active at this moment, so
			// GotoLastPanelSeen can reopen it in the same context.
			m_lastPanelVendorSpawnerName = m_activePanelVendorSpawnerName;
		}

		/// <summary>
		/// Clears the last panel seen.
		/// </summary>
		public virtual void ClearLastPanelSeen()
		{
			// Empty strings, not null, mark the cleared state, because GotoLastPanelSeen compares
			// against "".
			m_lastPanelSeenId = "";
			m_lastPanelSeenContext = "";
			m_lastPanelVendorSpawnerName = "";
		}

		/// <summary>
		/// Goes to last panel seen.
		/// </summary>
		public virtual void GotoLastPanelSeen()
		{
			// Before any call to SetLastPanelSeen or ClearLastPanelSeen, the id is null. Null is
			// not equal to "", so this would call ShowGamePanel with a null id.
			if( m_lastPanelSeenId != "" ) {
				// The panel is reopened without animation. Its state is cleared afterwards, so the
				// last-seen panel is restored only once.
				ShowGamePanel( m_lastPanelSeenId, m_lastPanelSeenContext, m_lastPanelVendorSpawnerName, -1, false );
				ClearLastPanelSeen();
			}
		}

        /// <summary>
        /// Shows a main panel.
        /// </summary>
        /// <param name="id">The panel id.</param>
        /// <param name="context">The panel context.</param>
        /// <param name="vendorSpawnerName">The name of the spawner that was clicked on to spawn the vendor panel</param>
		/// <param name="layerOverride">Optional layer target.</param>
		/// <param name="animate">A flag to indicate whether or not to animate to the panel.</param>
		public virtual void ShowGamePanel( string id, object context = null, string vendorSpawnerName = null, int layerOverride = -1, bool animate = true )
		{
			// Hide the hero inspector.
			HideHeroInspector();

			// Hide assign action dialog
			HideAssignActionDialog();

			// Hide any panel that is already active.
			if( !string.IsNullOrEmpty( m_activePanelId ) ) {
				// The previous panel is hidden without animation before the new one is shown, so
				// only one game panel is open at a time.
				HideGamePanels( false );
			}

			// Collapse the hud drawers.
			RxHud hud = RxUI3DStage.instance.GetHud();
			if( hud != null ) {
				hud.CloseDrawers( true );
			}

            // These fields are set before dispatch so the Show* methods and GetActivePanel can see
            // the new panel id.
            m_activePanelVendorSpawnerName = vendorSpawnerName;
            m_activePanelId = id;

            if( id == "inventory" ) {
                ShowInventoryPanel( context as string );
            } else if( id == "skills" ) {
                ShowSkillsPanel();
            } else if( id == "skillsDetail" ) {
                ShowSkillsDetailPanel( context as string );
            } else if( id == "options" ) {
                // A layer above 9 means the options dialog is opened over modal dialogs, for
                // example from the pause menu.
                ShowOptionsDialog( ( layerOverride > 9 ) );
            } else if( id == "map" ) {
                ShowMapPanel( context as string );
            } else if( id == "tavern" ) {
                ShowClassSelector();
            } else if( id == "guild" ) {
                ShowGuildDialog( context as string );
            } else if( id == "bounty" ) {
                ShowBountyDialog();
            } else if( id == "achievements" ) {
                ShowAchievementPanel( context as string );
            } else if( id == "refer_a_friend" ) {
                ShowReferAFriendPanel( animate );
            } else if( id == "dungeon" ) {
                ShowDungeonPanel();
            } else if( id == "arena" ) {
                ShowArenaPanel();
			} else if( id == "pvp_main" ) {
				ShowPvPMainPanel();
            } else if( id == "battlewings" ) {
                ShowWingsPanel();
            } else if( id == "offline_progression" ) {
                ShowOfflineProgressionDialog();
            } else if( id == "champion_tournament" ) {
                ShowChampionTournamentPanel();
            } else if( id == "event_champions" ) {
                ShowEventChampionsPanel();
			} else if( id == "shop" ) {
				ShowShopPanel( context as string, layerOverride );
			} else if( id == "combinedLeaderboard" ) {
				ShowLeaderboardPanel( context as string );
			} else if( id == "leaderboard_faq" ) {
				ShowLeaderboardFAQ();
			} else if( id == "refer_a_friend_faq" ) {
				ShowReferAFriendFAQ();
			} else if( id == "reportBug" )	{
				ShowReportBugPanel();
            } else if( id == "daily_login_bonus_panel" )	{
                ShowDailyLoginBonusDialog();
            } else if( id == "battlepets_raid_panel" )	{
                ShowBattlePetsRaidPanel( animate );
            } else if( id == "battlepets_raid_panel_defense" )	{
                ShowBattlePetsRaidDefensePanel( animate );
            } else if( id == "battlepets_list" )	{
                ShowBattlePetListPanel();
            } else if( id == "buildingInfoPanel" )	{
                ShowBuildingInfoPanel( context as RxBuilding );
            } else if( id == "buildingUpgrade" )	{
                ShowBuildingUpgradePanel( context as RxBuilding );
            } else if( id == "buildingScrollProduction" )	{
                ShowScrollBuildingProductionPanel( context as RxScrollLibraryBuilding );
            } else if( id == "buildingUpgradeScrollLibrary" )	{
                ShowScrollLibraryUpgradePanel( context as RxScrollLibraryBuilding );
            } else if( id == "buildingFisheryUpgrade" )	{
                ShowFisheryUpgradePanel( context as RxBuilding );
            } else if( id == "buildingFishstorageInfo" )	{
                ShowFishStorageInfoPanel( context as RxBuilding );
            } else if( id == "buildingFishstorageUpgrade" )	{
                ShowFishStorageUpgradePanel( context as RxBuilding );
            } else if( id == "buildingSpeedup" )	{
                ShowBuildingSpeedupPanel( context as RxBuilding );
            } else if( id == "buildingFishstorage" ) {
                ShowFishStoragePanel( context as RxBuilding );
            } else if( id == "buildingNewUpgrade" ) {
                ShowBuildingNewUpgradePanel( context as RxBuilding);
            } else if( id == "buildingCurrencyProduction" ) {
                ShowCurrencyBuildingProductionPanel( context as RxCurrencyBuilding );
            } else if( id == "buildingRefineryProduction" ) {
                ShowRefineryProductionPanel( context as RxRefineryBuilding );
            } else if( id == "buildingRefineryUpgrade" ) {
                ShowRefineryUpgradePanel( context as RxRefineryBuilding );
            } else if( id == "battlepets_hatch_result" ) {
                ShowBattlepetHatchResultPanel( context as RxBattlePets_PetState);
            } else if( id == "classPromo" ) {
                ShowClassPromotion();
            } else if( id == "classPromoCalc" ) {
                ShowClassPromotionCalculation();
            } else if( id == "classPromoSuccess" ) {
                ShowClassPromotionSuccessResult();
            } else if( id == "classPromoFailure" ) {
                // An unknown id opens nothing, but m_activePanelId keeps that id.
                ShowClassPromotionFailureResult();
            }

			// If showMouseShieldBehindPanels is set, turn on the mouse shield for the panel that was just shown.
			if( RxLaunchParameters.GetBoolean( "showMouseShieldBehindPanels" ) ) {
				// The shield is applied after dispatch, so GetActivePanel returns the panel just
				// shown.
				RxDialog panel = GetActivePanel();
				if( panel != null ) {
					panel.ToggleMouseShield( true, true, false );
				}
			}
        }

	    /// <summary>
	    /// Shows the gear enchanting view directly.
	    /// </summary>
	    /// <param name="context">options are "main" and "info"</param>
	    public virtual void ShowEnchantingDialog( string context = "main", RxItemRecord itemRecord = null )
	    {
			HideHeroInspector();

			// Hide any panel that is already active.
			if( m_activePanelId != null ) {
				HideGamePanels( false );
			}

			// Collapse the hud drawers.
			RxHud hud = RxUI3DStage.instance.GetHud();
			if( hud != null ) {
				hud.CloseDrawers( true );
			}

			m_activePanelVendorSpawnerName = null;
			// Enchanting is a view of the inventory panel, so the active id is recorded as
			// "inventory".
			m_activePanelId = "inventory";
		    ShowInventoryPanel("enchanting", context, itemRecord);
	    }

	    /// <summary>
	    /// Shows the gear forge view directly.
	    /// </summary>
	    /// <param name="context">options are "main" and "info"</param>
	    public virtual void ShowForgeDialog( string context = "main", RxItemRecord itemRecord = null )
	    {
			HideHeroInspector();

			// Hide any panel that is already active.
			if( m_activePanelId != null ) {
				HideGamePanels( false );
			}

			// Collapse the hud drawers.
			RxHud hud = RxUI3DStage.instance.GetHud();
			if( hud != null ) {
				hud.CloseDrawers( true );
			}

			m_activePanelVendorSpawnerName = null;
			// The forge is also an inventory view, recorded under "inventory".
			m_activePanelId = "inventory";
		    ShowInventoryPanel("forge", context, itemRecord);
	    }

        /// <summary>
        /// Process game event on will enter pet hub.
        /// </summary>
        /// <param name="event">Event.</param>
        public virtual void WillEnterPetHub( RxGameEvent @event )
        {
            // Close out all open panels as we enter the Pet Hub.
            HideGamePanels();

            // Check for up-to-date server status messaging, which appears over other messages, when we enter the Pet Hub.
            RxDialog statusDialog = GetDialogByName( "serverStatusMessage" );
            // The server status dialog draws over other messages. It is closed on entering the
            // hub, and ExitPetHub checks for it again.
            if( statusDialog != null ) {
                statusDialog.Hide( true );
            }
        }

        /// <summary>
        /// Process game event on did enter pet hub.
        /// </summary>
        /// <param name="event">Event.</param>
        public virtual void DidEnterPetHub( RxGameEvent @event )
        {
            // Hub tutorials wait until all queued dialogs have been shown, so they never
            // interleave with them.
            if( m_allQueuedDialogsShown ) {
                CheckForPetHubTutorials();
            }
        }

        /// <summary>
        /// Process the game event on exit pet hub.
        /// </summary>
        /// <param name="event">Event.</param>
        public virtual void ExitPetHub( RxGameEvent @event )
        {
            // Check for to see if the server is in maintenance mode, to halt the game through messaging.
            CheckForServerStatusMessage( false );

			// Show whatever dialogs did not get shown from being in the pet hub.
			ShowQueuedHubDialogs();
        }

        /// <summary>
        /// Process the game event on enter pet raid.
        /// </summary>
        /// <param name="event">Event.</param>
        public virtual void EnterPetRaid( RxGameEvent @event )
        {
            // Friend and social overlays are removed before a pet raid starts.
            HideFriendsPanel();
            HideSocialNotifications();
        }

		/// <summary>
		/// Hides all active game panels.
		/// </summary>
		public virtual void HideGamePanels( bool animate = false )
		{
			// Remove the vendor spawner name.
			m_activePanelVendorSpawnerName = null;

			// Make sure there is an active panel.
			RxDialog panelDialog = GetActivePanel(); 
			// Only the panel GetActivePanel reports is hidden. m_activePanelId itself is not reset
			// here.
			if( panelDialog != null ) {
				panelDialog.Hide( animate );
			}
			
			HideHeroInspector();
		}

        /// <summary>
        /// Shows the map panel.
        /// </summary>
        /// <param name="context">The context for the map's info panel, which defaults to a field if omitted.</param>
        public virtual void ShowMapPanel( string context = null )
        {
            RxMapPanel mapPanel = m_dialogs[ "map" ];
            if( mapPanel == null ) {
                mapPanel = new RxMapPanel( "3d_map", null, false );
                mapPanel.name = "map";
            }
            
            // The map panel goes on layer 6. The info panel opens modally on top only when a
            // context is given.
            mapPanel.Show( false, 6 );
            if( context != null ) {
                ShowMapInfoPanel( context );
            }
        }
        
		/// <summary>
		///  returns true if map panel is showing
		/// </summary>
		public virtual bool IsMapVisible()
		{
			RxMapPanel map = m_dialogs[ "map" ];
            // A cached map panel that has left the stage counts as not visible.
            if( map != null && map.stage != null ) {
				return true;
			}
			return false;
		}
		
        /// <summary>
        /// Shows the map information panel.
        /// </summary>
        /// <param name="context">The context of the map's info panel to load.</param>
        public virtual void ShowMapInfoPanel( string context = null )
        {
            RxMapInfoPanel mapInfoPanel = m_dialogs[ "mapInfo" ];
            if( mapInfoPanel == null ) {
                mapInfoPanel = new RxMapInfoPanel( "3d_map", "mapInfoPanel", false, 0u );
                mapInfoPanel.name = "mapInfo";
            }
            
            // A null context is passed through, and the panel then uses its default field group.
            mapInfoPanel.SetMapGroupIdentifier( context );
            mapInfoPanel.ShowModal( true );
        }

        /// <summary>
        /// Turns off the map information panel.
        /// </summary>
        public virtual void CloseMapInfoPanel()
        {
            RxMapInfoPanel mapInfoPanel = m_dialogs[ "mapInfo" ];
            if( mapInfoPanel != null ) {
                mapInfoPanel.Hide( true );
                // Only the local variable is cleared. The "mapInfo" entry stays registered for
                // reuse.
                mapInfoPanel = null;
            }
        }

		/// <summary>
		/// Shows the options dialog.
		/// </summary>
		/// <param name="showOnTopLayer">Show options menu above other dialogs (for settings dialog from pause menu)</param>
        private void ShowOptionsDialog( bool showOnTopLayer = false )
        {
            RxOptionsDialog optionsDialog = m_dialogs[ "options" ];
            if( optionsDialog == null ) {
                optionsDialog = new RxOptionsDialog();
                optionsDialog.name = "options";
            }
            // The same instance is reused. Each call re-shows it modally on the chosen layer.
            optionsDialog.ShowModal( true, showOnTopLayer );
        }

		/// <summary>
		/// Shows the buff panel.
		/// </summary>
        public virtual RxBuffPanel ShowBuffPanel()
        {
            RxBuffPanel buffPanel = m_dialogs[ "buffPanel" ];
            if( buffPanel == null ) {
                buffPanel = new RxBuffPanel();
                buffPanel.name = "buffPanel";
            }
            // The buff panel is shown on layer 6. The instance is returned so callers can
            // configure it.
            buffPanel.Show( true, 6, true );
            return buffPanel;
        }

		/// <summary>
		/// Closes the buff panel.
		/// </summary>
        private void CloseBuffPanel()
        {
            RxBuffPanel buffPanel = m_dialogs[ "buffPanel" ];
            if( buffPanel != null ) {
                buffPanel.Hide( true );
            }
        }

        /// <summary>
        /// Called when the level is completed.
        /// </summary>
		/// <param name="failedQuest">The id of the quest that failed, if the level is completed due to quest failure.</param>
        public virtual void OnLevelComplete( string failedQuest )
        {
            string mapName = RxMaster.GetMapName();
            if( RxProgressionManager.IsPVPMap( mapName ) ) {
                // PvP maps get the score panel and never the level-complete dialog. failedQuest is
                // ignored for them.
                ShowEndOfLevelScorePanel();
            } else {
				ShowLevelCompleteDialog( mapName, failedQuest );
            }

			// The timed-dialog manager is notified after either panel is shown.
			m_timedDialogsManager.OnLevelComplete();
        }
	}
}
