/*
 * Mobile subclass of game.RxMain that wires device events (push and local notifications, suspend
 * and resume, native status events, memory warnings, unobserved errors) and holds back the base
 * startup steps behind asynchronous gates. InitializeTarget waits on a reachability signal before
 * calling base.InitializeTarget. LoadTargetParameters runs a chain: store login, then canvas
 * launch parameters (or fixed local values), then the saved asset group, and only then
 * base.LoadTargetParameters(null). Static flags shared by the static handlers decide whether the
 * next suspend exits the app and how a low-memory warning is handled.
 */
using System;
using System.Collections.Generic;
using System.Linq;
using PlayScript;
using PlayScript.DynamicRuntime;
using flash.display;
using flash.events;
using flash.geom;
using flash.accessibility;
using flash.desktop;
using flash.html;
using flash.media;
using flash.net;
using flash.system;
using flash.text;
using flash.ui;
using flash.utils;
using flash.net;

namespace _root {
	public class RxMainMobile : game.RxMain
	{

		/*===============================================================================
			Mobile Controls
		================================================================================*/

		private static bool s_exitOnSuspend;
		/// <summary>
		/// Counts LOW_MEMORY status events for OnLowMemory; it is only ever incremented, so after
		/// the second warning every later one takes the default branch.
		/// </summary>
		private static int s_lowMemoryWarnings;

		/// <summary>
		/// Each entry is read by its "Message" key and logged as a warning once the canvas launch
		/// parameters have loaded.
		/// </summary>
		private Array m_systemLogs;

		public RxMainMobile()
		{
			// Device specific stuff
			device.PushNotificationManager.SharedManager.addEventListener(device.PushNotificationEvent.DEVICE_REGISTERED, new System.Action<device.PushNotificationEvent>(OnPushNotificationsRegistered));
			device.PushNotificationManager.SharedManager.addEventListener(device.PushNotificationEvent.DEVICE_REGISTRATION_FAILED, new System.Action<device.PushNotificationEvent>(OnPushNotificationsRegistrationFailed));
			// Both registration listeners are attached before subscribing, so whichever outcome
			// event fires has a handler.
			device.PushNotificationManager.SharedManager.Subscribe();

			NativeApplication.nativeApplication.addEventListener("notificationReceived", new System.Action<LocalNotificationEvent>(OnLocalNotificationEventReceived));

			engine.core.RxLogger.Init();

			m_systemLogs = new Array();
		}

		/// <summary>
		/// Sends the new token to the platform only when a player_gukey launch parameter exists. It
		/// then replaces both registration listeners with the notification-received listener, so
		/// incoming pushes are handled only after a successful registration.
		/// </summary>
		void OnPushNotificationsRegistered( device.PushNotificationEvent evt )
		{
			engine.core.RxLog.Debug("Push Notifications Registered: " + evt.deviceToken);

			// Update the users push notification token 
			if( engine.core.RxLaunchParameters.Exists("player_gukey") )
				engine.network.RxPlatform.UpdateUserPushToken();

			device.PushNotificationManager.SharedManager.removeEventListener(device.PushNotificationEvent.DEVICE_REGISTERED, new System.Action<device.PushNotificationEvent>(OnPushNotificationsRegistered));
			device.PushNotificationManager.SharedManager.removeEventListener(device.PushNotificationEvent.DEVICE_REGISTRATION_FAILED, new System.Action<device.PushNotificationEvent>(OnPushNotificationsRegistrationFailed));
			device.PushNotificationManager.SharedManager.addEventListener(device.PushNotificationEvent.NOTIFICATION_RECIEVED, new System.Action<device.PushNotificationEvent>(OnPushNotificationReceived));
		}

		void OnPushNotificationsRegistrationFailed(device.PushNotificationEvent evt)
		{
			engine.core.RxLog.Debug("Push Notifications Registration Failed");

			device.PushNotificationManager.SharedManager.removeEventListener(device.PushNotificationEvent.DEVICE_REGISTERED, new System.Action<device.PushNotificationEvent>(OnPushNotificationsRegistered));
			device.PushNotificationManager.SharedManager.removeEventListener(device.PushNotificationEvent.DEVICE_REGISTRATION_FAILED, new System.Action<device.PushNotificationEvent>(OnPushNotificationsRegistrationFailed));
		}

		/// <summary>
		/// The alert text comes from the nested "aps" dictionary when present, otherwise from the
		/// top-level "alert" key. The debug alert is shown only when the payload carries a "debug"
		/// entry.
		/// </summary>
		private void OnPushNotificationReceived(device.PushNotificationEvent @event)
		{
			Dictionary data = @event == null ? null : @event.data;
			if (data != null)
			{
				object debug = PSConverter.UntypedToObject(data["debug"]);
				dynamic aps = PSConverter.UntypedToObject( data["aps"] );
				string alert = PSConverter.ImplicitToString( aps != null ? aps["alert"] : data["alert"]);

				if (debug != null)
					device.PushNotificationManager.SharedManager.ShowDebugAlert(alert);
			}
			else
			{
				engine.core.RxLog.Debug("Push Notification Received - Data is NULL");
			}
		}

		/// <summary>
		/// For a local launch with no contentHost parameter, asks for the server IP. It stores the
		/// trimmed IP as the contentHost launch parameter and as the file resolver host before
		/// continuing. Otherwise it continues at once.
		/// </summary>
		protected override void OnDevDialogClosed()
		{
			if (engine.core.RxLaunchEnvironment.IsLocal() && engine.core.RxLaunchParameters.GetString("contentHost") == null)
			{
				NativeInput dialog = new NativeInput("Enter Local Server IP Address", "Continue", "KR_Local_Server_Host");
				dialog.addEventListener<flash.events.Event>(flash.events.Event.COMPLETE, delegate(flash.events.Event @event)
				{
					string ip = engine.core.RxString.Trim(dialog.GetText());
					engine.core.RxLaunchParameters.WriteKey("contentHost", ip);
					engine.loader.RxFileResolver.SetContentHost(ip);
					DevDialogClosed();
				});
			}
			else
			{
				DevDialogClosed();
			}
		}

		/// <summary>
		/// Gives the dialog callback in OnDevDialogClosed a named path to the base implementation.
		/// </summary>
		private void DevDialogClosed()
		{
			base.OnDevDialogClosed();
		}

		// Mobile specific initialization
		protected override void InitializeTarget()
		{
			stage.autoOrients = true;
			SoundMixer.audioPlaybackMode = "ambient";
			// The third argument registers in the capture phase, so the handlers below can stop
			// roll events before target listeners see them.
			stage.addEventListener( MouseEvent.ROLL_OVER, new System.Action<MouseEvent>(OnMouseRollOver), true, 0, false );
			stage.addEventListener( MouseEvent.ROLL_OUT, new System.Action<MouseEvent>(OnMouseRollOut), true, 0, false );

			NativeApplication.nativeApplication.addEventListener(Event.DEACTIVATE, new System.Action<Event>(OnSuspend), false, 0, false);
			NativeApplication.nativeApplication.addEventListener(Event.ACTIVATE, new System.Action<Event>(OnResume), false, 0, false);

			// If any native extension call here throws, the registrations after it in this block
			// are skipped, and initialization still goes on.
			try
			{
				ANE.StatusEvents.GetInstance().Init();
				addEventListener( StatusEvent.STATUS, new System.Action<StatusEvent>(statusHandler), false, 0, false );
				ANE.MemoryWarning.Init();
				NativeApplication.nativeApplication.addEventListener( "memory_warning", new System.Action<MemoryWarningEvent>(memoryWarning) );
				NativeApplication.nativeApplication.addEventListener("UnobservedErrorEvent", new System.Action<Event>(OnUnobservedError));
				NativeApplication.nativeApplication.addEventListener(Event.EXITING, new System.Action<Event>(OnExiting));
			}
			catch (System.Exception ex)
			{
				Error err = Support.ConvertException(ex);
			}

			// Created before RxReachable.Initialize because the callback passed there signals it.
			m_reachable = new engine.core.RxSignal();
			game.network.RxReachable.Initialize(this, delegate ()
			{
				m_reachable.Signal();
			});

			// Outside deployed builds s_physicalMemory keeps its default of 1 and no memory
			// context is added.
			if (engine.core.RxLaunchEnvironment.IsDeployed())
			{
				s_physicalMemory = ANE.ANEExit.GetPhysicalMemory();
				engine.network.RxLoggly.AddContext("mobileMemory", engine.core.RxSystemMemory.ToSizeString(s_physicalMemory, 1));
			}

			// Copies the asset path and manifest hash saved by OnLoadedCanvasLaunchParameters on
			// an earlier run into the launch parameters.
			if (ANE.ANEExit.HasAssetSettings())
			{
				string savedAssetPath = ANE.ANEExit.GetSavedAssetPath();
				string savedManifestHash = ANE.ANEExit.GetSavedManifestHash();

				engine.core.RxLaunchParameters.WriteKey("savedAssetPath", savedAssetPath);
				engine.core.RxLaunchParameters.WriteKey("savedManifestHash", savedManifestHash);
			}

			// The LoadingReachable stage started here is finished in OnReachable, which is also
			// where base.InitializeTarget finally runs.
			engine.loader.RxLoaderProgress.Start("LoadingReachable");
			m_reachable.OnReady(delegate ()
			{
				OnReachable();
			});
		}

		private void OnReachable()
		{
			engine.core.RxLog.Info("OnReachable");

			engine.loader.RxLoaderProgress.Finish("LoadingReachable");

			base.InitializeTarget();
		}

		private engine.core.RxSignal m_reachable;

		private engine.asset.RxAssetGroup m_loadTargetAssetGroup;

		// Mobile specific parameters
		protected override void LoadTargetParameters(engine.asset.RxAssetGroup assetGroup)
		{
			// Kept so OnLoadedCanvasLaunchParameters can wait on this group before handing control
			// back to the base class.
			m_loadTargetAssetGroup = assetGroup;

			engine.loader.RxLoaderProgress.Start("LoadingStoreLogin");

			engine.core.RxSemaphore storeSemaphore = new engine.core.RxSemaphore();

			// OnStoreLogin runs once the Google Play Services instance reports ready through the
			// semaphore.
			storeSemaphore.Add(ANE.GooglePlayServices.instance);

			storeSemaphore.OnReady(OnStoreLogin);
		}

		private void OnStoreLogin()
		{
			engine.core.RxLog.Info("OnStoreLogin");

			engine.loader.RxLoaderProgress.Finish("LoadingStoreLogin");

			// In a local launch, fixed platform values are written and the account manager is
			// skipped. OnLoadedCanvasLaunchParameters is then called directly instead of through
			// the canvas request.
			bool canvasLookupDebugHack = false;
			if (engine.core.RxLaunchEnvironment.IsLocal())
			{
				engine.core.RxLaunchParameters.WriteKey("platform_url", "https://platform.example/platform/");
				engine.core.RxLaunchParameters.WriteKey("canvas_url", "https://canvas.example/");
				engine.core.RxLaunchParameters.WriteKey("game_gukey", "GAME_GUKEY_PLACEHOLDER");
				engine.core.RxLaunchParameters.WriteKey("rumble_graph_url", "https://platform.example/platform/social/");
				engine.core.RxLaunchParameters.WriteKey("rumble_chat_server", "chat.example");
				// Reuses the content host chosen in OnDevDialogClosed.
				engine.core.RxLaunchParameters.WriteKey("server_host", engine.loader.RxFileResolver.GetContentHost());
				engine.core.RxLaunchParameters.WriteKey("play_store_key", "PLAY_STORE_PUBLIC_KEY_PLACEHOLDER");
				engine.core.RxLaunchParameters.WriteKey("gcm_sender_id", "GCM_SENDER_ID_PLACEHOLDER");
				canvasLookupDebugHack = true;
			}

			engine.loader.RxLoaderProgress.Start("LoadingCanvasLogin");
			engine.network.RxPlatform.Initialize(engine.core.RxLaunchEnvironment.IsLocal());
			if (canvasLookupDebugHack)
			{
				OnLoadedCanvasLaunchParameters();
			}
			else
			{
				// The canvas launch parameters are requested whatever success value the account
				// manager reports.
				game.core.RxAccountManager.instance = new game.core.RxAccountManagerMobile();
				game.core.RxAccountManager.instance.Init(delegate(bool success)
				{
					engine.core.RxLog.Info("Canvas: calling gameLaunch from OnReachable (inside RxAccountManager init callback)");
					game.RxPlatform_Canvas.LoadLaunchParameters(OnLoadedCanvasLaunchParameters);
				}, false);
			}
		}

		private void OnLoadedCanvasLaunchParameters()
		{
			engine.core.RxLog.Info("OnLoadedCanvasLaunchParameters");

			engine.loader.RxLoaderProgress.Finish("LoadingCanvasLogin");

			string assetPath = engine.core.RxLaunchParameters.GetString("assetPath");
			string clientManifest = engine.core.RxLaunchParameters.GetString("clientManifest");
			// Saved so the next launch's InitializeTarget can restore them through
			// HasAssetSettings.
			ANE.ANEExit.SaveAssetSettings(assetPath, clientManifest);

			// Any entry whose "Message" key is missing is still logged, with the value it yields.
			for (int i = 0; i < (m_systemLogs.length); i++)
			{
				dynamic info = PSConverter.UntypedToObject(m_systemLogs[i] );
				engine.core.RxLog.Warning("m_systemLogs: " + info["Message"], info);
			}

			string androidStoreType = engine.core.RxLaunchParameters.GetString("android_store_type");

			// Only the exact value "samsung" selects Samsung purchasing. Any other value,
			// including null, uses Google Play with the play_store_key parameter.
			if (androidStoreType == "samsung")
			{
				engine.samsung.RxInAppPurchasing_Samsung.Init();
			}
			else
			{
				string play_store_key = engine.core.RxLaunchParameters.GetString("play_store_key");
				ANE.RxGooglePlayStore.instance.SetPublicKey(play_store_key);
				engine.core.RxLog.Info("Google Play Store public key = " + play_store_key);
				new engine.android.RxInAppPurchasing_Android();
			}

			// Waits on the asset group stored by LoadTargetParameters before completing the base
			// call.
			engine.core.RxSemaphore assetSemaphore = new engine.core.RxSemaphore();
			assetSemaphore.Add(m_loadTargetAssetGroup);
			assetSemaphore.OnReady(OnLoadedAssetGroup);
		}

		private void OnLoadedAssetGroup()
		{
			// The asset group has already been awaited above, so the base call is given null.
			base.LoadTargetParameters(null);
		}

		/// <summary>
		/// Defaults to 1 and is replaced by the device's physical memory only in deployed builds.
		/// </summary>
		static private double s_physicalMemory = 1;


		// global status handler
		static private void statusHandler(StatusEvent @event)
		{
			// Reachability levels map to RxReachable callbacks, and any unrecognized level counts
			// as not reachable. LOW_MEMORY goes to OnLowMemory, and every other code is only
			// logged.
			engine.core.RxLog.Info("got status event: code(" + @event.code + ") + level(" + @event.level + ")");

			switch (@event.code)
			{
				// platform reachablity notification
				case "platformReachability":

					{
						switch (@event.level)
						{
							case "ReachableStarted":
								game.network.RxReachable.OnStarted();
								break;

							case "ReachableResumed":
								game.network.RxReachable.OnResumed();
								break;

							case "ReachableViaWiFi":
								game.network.RxReachable.OnWifi();
								break;

							case "ReachableViaWWAN":
								game.network.RxReachable.OnCell();
								break;

							default:
								game.network.RxReachable.OnNotReachable();
								break;
						}
						
					}
					break;

				// memory pressure notification
				case "LOW_MEMORY":
					OnLowMemory();
					break;

				// no default case
			}
		}

		/// <summary>
		/// Unlike OnLowMemory, this acknowledges the native warning and sends telemetry on every
		/// event, with no counting.
		/// </summary>
		static private void memoryWarning(MemoryWarningEvent @event)
		{
			ANE.MemoryWarning.Received();
			string eventId = "mobile_client_low_memory";
			game.telemetry.RxErrorTelemetry.SendGameErrorEvent(eventId);
		}

		private void OnLocalNotificationEventReceived(flash.events.LocalNotificationEvent @event)
		{
			HandleReceivedLocalNotification(@event.id, @event.launchedApp);
		}

		private static void OnUnobservedError(Event @event)
		{
			// Expects the error payload to be an array of message, exception type and stack, in
			// that order.
			UnobservedErrorEvent ue = @event as UnobservedErrorEvent;
			Array errorInfo = ue.error as Array;
			string msg = PSConverter.ImplicitToString(errorInfo[0]);

			engine.core.RxLog.Exception("UnobservedError", Object_fn.Object(
				new string[] { "exceptionMessage", "exceptionType", "exceptionStack" },
				new object[] { msg, errorInfo[1], errorInfo[2] }));
		}

		/// <summary>
		/// Clears the debug shared-object file on exit, the same as on suspend.
		/// </summary>
		private static void OnExiting(Event @event)
		{
			if (game.RxMain.instance != null)
				game.RxMain.instance.ClearDebugSharedObjectFile();
		}

		private static void OnLowMemory()
		{
			++s_lowMemoryWarnings;

			string eventId = "mobile_client_low_memory";
			// Trace: the first warning (count 1) logs and collects garbage. The second sends
			// telemetry only, with no collection. The third and later log and collect again.
			switch (s_lowMemoryWarnings)
			{
				// The first time we hit this, simply do a garbage collect
				case 1:

					// Always log the error for Loggly
					engine.core.RxLog.Error("Low memory");

					flash.system.System.gc();
					break;

				// If we hit this multiple times, it's not effectively doing anything so
				// send off our Telemetry event.
				case 2:
					game.telemetry.RxErrorTelemetry.SendGameErrorEvent(eventId);
					break;

				// On any further warning, simply GC again as we do if the first warning is thrown.
				default:
					// Always log the error for Loggly
					engine.core.RxLog.Error("Low memory");
					flash.system.System.gc();
					break;
			}
		}


		protected virtual void OnMouseRollOver(MouseEvent @event)
		{
			// Stops roll events captured at stage level from reaching any other listener.
			@event.stopImmediatePropagation();
		}

		protected virtual void OnMouseRollOut(MouseEvent @event)
		{
			@event.stopImmediatePropagation();
		}


		// Mobile specific utilities

		static public void SetRefresh()
		{
			engine.core.RxLog.Info("set refresh");

			// Restarts the app through the native extension.
			ANE.ANEExit.Restart();
		}


		/// <summary>
		/// Makes the next OnSuspend exit the app.
		/// </summary>
		static public void RequestExitOnSuspend()
		{
			s_exitOnSuspend = true;
		}


		/*===============================================================================
			OnSuspend
		================================================================================*/
		protected static void OnSuspend(Event @event)
		{
			// Runs on deactivate. It clears debug state, notifies client errors and local
			// notifications, mutes music, pauses sound channels, drops any launch notification,
			// and may then exit.
			engine.core.RxLog.Info("suspended");

			if (game.RxMain.instance != null)
				game.RxMain.instance.ClearDebugSharedObjectFile();

			//Handle Kount errors for go backgrounded session.
			game.RxClientError.OnSuspend();

			//Local Notifications
			game.core.RxLocalNotificationManager.instance.OnSuspend();

			game.ui.core.RxUI.SetMusicEnabled(false,false);
			engine.sound.RxSoundChannel.OnApplicationPaused( new flash.events.PauseEvent("pause",false,false,true));

			device.PushNotificationManager.SharedManager.LaunchNotification = null;

			if (game.ui3d.core.Rx3DDialogManager.instance != null)
			{
				game.ui3d.core.Rx3DDialogManager.instance.ClearLastServerStatusMessage();
			}

			// after a certain time, when the app is resumed, we'll automatically refresh/reload
			if (flash.utils.getTimer_fn.getTimer() / 60000 > 45)
			{
				s_exitOnSuspend = true;
			}

			if ( s_exitOnSuspend )
			{
				engine.core.RxLog.Info("refresh");

				// s_exitOnSuspend is never cleared here, so once set every later suspend also
				// takes this path.
				ExitGame();
			}
		}


		static public void ExitGame()
		{
			// The log line after Exit is written only if the native exit call returns.
			ANE.ANEExit.Exit();

			engine.core.RxLog.Info("post exit");
		}


		static public void ShowNativeExitDialog()
		{
			string titleString = game.localization.RxLocalizationManager.GetStringByName("backbutton_dialog_title");
			string messageString = game.localization.RxLocalizationManager.GetStringByName("backbutton_dialog_message");
			Array buttonStrings = new Array();
			buttonStrings.Add(game.localization.RxLocalizationManager.GetStringByName("backbutton_dialog_ok"));
			buttonStrings.Add(game.localization.RxLocalizationManager.GetStringByName("backbutton_dialog_cancel"));
			// Button indexes follow the order added: 0 is OK and exits, and 1 (Cancel) just closes
			// the dialog.
			NativeDialog dialog = new NativeDialog(titleString, messageString, buttonStrings, true);
			dialog.addEventListener(Event.COMPLETE, delegate(Event @event)
			{
				if (dialog.result == 0)
				{
					ExitGame();
				}
			});
		}


		/*===============================================================================
			OnResume
		================================================================================*/
		protected static void OnResume( Event @event )
		{
			// Mirrors OnSuspend. Music is re-enabled unless the musicDisabled local setting is
			// true, sound channels are unpaused by the final false, and the reopen telemetry waits
			// for reachability.
			engine.core.RxLog.Info("resumed");

			//Handle Kount errors for go backgrounded session.
			game.RxClientError.OnResume();

			//Local Notifications
			game.core.RxLocalNotificationManager.instance.OnResume();
			
			game.ui.core.RxUI.SetMusicEnabled(!game.core.RxLocalSettings.GetBoolean("musicDisabled"),false);
			engine.sound.RxSoundChannel.OnApplicationPaused( new flash.events.PauseEvent("pause",false,false,false));

			game.network.RxReachable.OnResume(OnReachableResume);

			if (game.RxMain.instance != null)
				game.RxMain.instance.CheckDebugStateFromLastSession();
		}

		private static void OnReachableResume()
		{
			// Telemetry: RESUMED APP
			game.telemetry.RxFunnelTelemetry.SendEvent("game_load_01_mobile_open_app", "reopen");
		}

		/// <summary>
		/// After the base call, starts ad tracking keyed by the rumble_id parameter, records the
		/// install, notifies in-app purchasing and preloads offers when the dialog manager exists.
		/// </summary>
		public override void OnGameShownToUser()
		{
			base.OnGameShownToUser();

			string id = engine.core.RxLaunchParameters.GetString("rumble_id");
			engine.RxAdTracking.Init(id);
			engine.RxAdTracking.TrackInstall();

			engine.mobile.RxInAppPurchasing.instance.OnGameShownToUser();
			
			if (game.ui3d.core.Rx3DDialogManager.instance != null)
			{
				game.ui3d.core.Rx3DDialogManager.instance.GetTimedDialogsManager().PreloadAllIAPOffers();
			}
		}

		/// <summary>
		/// Builds one line of the form "[time] type: message". Truthy data is appended as JSON
		/// indented by 4 spaces, and a non-empty callstack is appended on its own line.
		/// </summary>
		public static void LogListener( string type, string message, object data, string callstack, int timestamp )
		{
			string s = "[" + engine.core.RxDate.ToTimeString(timestamp) + "] " + type + ": " + message;
			
			if( PSConverter.ToBoolean(data) )
			{
				try 
				{
					s += "\n" + JSON.stringify(data, null, 4);
				}
				catch (System.Exception ex)
				{
					// If serializing the data throws, the line keeps its header without the data
					// and a trace is written.
					Error err = Support.ConvertException(ex);
					trace_fn.trace("RxDebugger.LogListener: Exception on object parsing");
				}
			}

			// Handle Callstack For Mobile
			if( PSConverter.ToBoolean(callstack) )
			{
				s += "\n" + callstack;
			}
		}
	}
}
