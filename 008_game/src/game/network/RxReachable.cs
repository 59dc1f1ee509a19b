/*
 * Tracks network reachability as one static state and manages the dialogs and callbacks tied to
 * it. Status handlers (OnNotReachable, OnCell, OnWifi) set the state and show or dismiss alerts.
 * Work that should run once the network is back is stored as a pending completion delegate, which
 * runs once when the connection alert or cell alert closes. While the app is resuming, disconnects
 * are ignored and refresh requests are deferred until OnResumed decides whether to refresh or show
 * the no-internet alert.
 */
using System;
using flash.events;
using PlayScript;
using PlayScript.DynamicRuntime;
using ANE;
using game.localization;
using engine.core;
using game.ui3d.dialogs;

namespace game.network
{
	using _root;
	
	
	
	public class RxReachable : Object
	{
		public RxReachable()
		{
		}
		
		/// <summary>
		/// State codes are ordered so that "greater than NONE" means CELL or WIFI; UNDEFINED is the
		/// value before any status arrives.
		/// </summary>
		private const int UNDEFINED = 0;
		private const int NONE = 1;
		private const int CELL = 2;
		private const int WIFI = 3;

		private const uint GS_ERROR = 4;

		private static int s_reachable = UNDEFINED;

		
		private const string s_iconUrl_networkDown = "portraits/system_message_network_down.png";
		private const string s_buttonText_try_again = "client_error_button_try_again";
		private const string s_buttonText_OK = "client_error_button_OK";

		public static bool s_reachabilitySupported = false;
		public static bool s_reachabilityStarted = false;

		private static NativeDialog s_nativeDialog = null;
		private static NativeDialog s_cellDialog = null;
		private static RxClientErrorDialog s_alert3d = null;
		/// <summary>
		/// The pending action run, and then cleared, when the connection alert closes; it is
		/// swapped with s_cellDialogComplete while the cell alert is handled.
		/// </summary>
		private static Delegate s_alertComplete = null;
		private static Delegate s_cellDialogComplete = null;
		private static bool s_cellDialogShown = false;

		private static bool isResuming = false;


		private static bool resumeRefreshRequested = false;
		private static Delegate s_resumeOnReachable = null;
		
		public static void Initialize(EventDispatcher statusTarget, Delegate OnReachable)
		{
			s_alertComplete = OnReachable;
			try {
				string platform_url = RxLaunchParameters.GetString("platform_url");
				Array urlArray = String.split(platform_url, "/");
				string reachableHost = PSConverter.ImplicitToString(urlArray[2]);
				s_reachabilitySupported = ANEExit.StartPlatformReachability(statusTarget, reachableHost);
			} catch (Exception exception) {
				Error e = PlayScript.Support.ConvertException(exception);
			}
			if (!s_reachabilitySupported) {
				s_reachable = WIFI;
				OnReachable.InvokeAction0();
			}
		}
		
		public static void OnStarted()
		{
			s_reachabilityStarted = true;
		}
		
		public static void OnNotReachable()
		{
			s_reachable = NONE;
			OnDisconnected();
		}
		
		/// <summary>
		/// The pending completion is moved aside so that closing the connection alert runs nothing,
		/// then restored so that it runs once, when the cell alert closes. With a pending X, the
		/// dismissal runs nothing, and OnCellAlertClosed later clears s_alertComplete and invokes X
		/// a single time.
		/// </summary>
		public static void OnCell()
		{
			s_reachable = CELL;
			s_cellDialogComplete = s_alertComplete;
			s_alertComplete = null;
			if (IsAlertShown()) {
				DismissAlert();
			} else {
				OnAlert3DClosed();
			}
			s_alertComplete = s_cellDialogComplete;
			ShowCellAlert();
		}
		
		public static void OnWifi()
		{
			s_reachable = WIFI;
			if (IsAlertShown()) {
				DismissAlert();
			} else {
				OnAlert3DClosed();
			}
		}
		
		public static void DelayDisconnectError()
		{
		}
		
		public static bool IsReachable()
		{
			if (s_reachable == WIFI || s_reachable == CELL) {
				return true;
			}
			return false;
		}
		
		public static bool IsCell()
		{
			return s_reachable == CELL;
		}
		
		/// <summary>
		/// Ignored while resuming. If a transaction server exists, the connection is dropped, the
		/// game stopped, and a refresh queued for when the alert closes; a new alert is not stacked
		/// on one already shown.
		/// </summary>
		private static void OnDisconnected()
		{
			if (IsResuming()) {
				return;
			}
			if (RxTransactionServer.instance != null) {
				RxTransactionServer.instance.Disconnect();
				RxMain.instance.StopGame();
				s_alertComplete = new Action(OnReconnected);
			}
			if (!IsAlertShown()) {
				ShowConnectionAlert();
			}
		}
		
		private static void OnReconnected()
		{
			RxMaster.RequestRefresh();
		}
		
		private static bool IsResuming()
		{
			return isResuming;
		}
		
		/// <summary>
		/// When reachability is supported but has not started yet, this returns without invoking
		/// OnReachable. Otherwise it stores the callback for OnResumed or ResumeOnReconnected and
		/// marks resuming until OnResumed clears it.
		/// </summary>
		public static void OnResume(Delegate OnReachable)
		{
			if (s_reachabilitySupported) {
				if (!s_reachabilityStarted) {
					return;
				}
				ANEExit.ResumePlatformReachability();
				isResuming = true;
				RxReachable.resumeRefreshRequested = false;
				s_resumeOnReachable = OnReachable;
				s_alertComplete = new Action(ResumeOnReconnected);
			} else {
				OnReachable.InvokeAction0();
			}
		}
		
		/// <summary>
		/// A refresh is requested if one was deferred during the resume or the game is in state
		/// GS_ERROR; when the network is down, the resume callback waits behind the no-internet
		/// alert instead.
		/// </summary>
		public static void OnResumed() 
		{
			isResuming = false;
			if (s_reachable > NONE) {
				uint gameState = RxMaster.GetGameState();
				if (RxReachable.resumeRefreshRequested || gameState == GS_ERROR) {
					RxLog.Info("Resume requesting refresh");
					RxMaster.RequestRefresh();
				}
				if (s_resumeOnReachable != null) {
					s_resumeOnReachable.InvokeAction0();
					s_resumeOnReachable = null;
				}
			} else {
				s_alertComplete = new Action(ResumeOnReconnected);
				if (!IsAlertShown()) {
					ShowConnectionAlert();
				}
			}
		}
		
		/// <summary>
		/// Does nothing if a resume is still in progress; otherwise it refreshes and runs the
		/// stored resume callback once.
		/// </summary>
		private static void ResumeOnReconnected()
		{
			if (IsResuming()) {
				return;
			}
			RxMaster.RequestRefresh();
			if (s_resumeOnReachable != null) {
				s_resumeOnReachable.InvokeAction0();
				s_resumeOnReachable = null;
			}
		}
		
		/// <summary>
		/// During a resume the refresh is only flagged, and OnResumed performs it later.
		/// </summary>
		public static void RequestRefresh()
		{
			if (isResuming) {
				RxReachable.resumeRefreshRequested = true;
			} else {
				RxMaster.RequestRefresh();
			}
		}
		
		private static void ShowConnectionAlert()
		{
			ShowAlert("client_error_title_no_internet","client_error_message_no_internet", s_iconUrl_networkDown, Array_fn.Array(s_buttonText_try_again));
		}
		
		private static bool IsAlertShown()
		{
			if (s_alert3d != null) {
				return true;
			}
			if (s_nativeDialog != null) {
				return true;
			}
			return false;
		}
		
		/// <summary>
		/// A native dialog is dismissed and its completion run immediately; a 3D alert only has its
		/// action button enabled, so its completion waits until that alert closes.
		/// </summary>
		private static void DismissAlert()
		{
			if (s_alert3d != null) {
				s_alert3d.SetActionButtonEnabled(true);
			}
			if (s_nativeDialog != null) {
				s_nativeDialog.Dismiss();
				s_nativeDialog = null;
				OnAlert3DClosed();
			}
		}
		
		/// <summary>
		/// Builds the dialog from localized strings only; the icon and computed default index are
		/// not passed to it, and closing it routes to OnAlert3DClosed.
		/// </summary>
		private static void ShowAlert(string titleId, string msgId, string icon, Array buttonLabelIds = null, int defaultIndex = -1, bool _override = false)
		{
			if (buttonLabelIds != null && defaultIndex == -1) {
				defaultIndex = PSConverter.ToInt(buttonLabelIds.length - 1);
			}
			
			
			string title = RxLocalizationManager.GetStringByName(titleId);
			string msg = RxLocalizationManager.GetStringByName(msgId);
			s_nativeDialog = new NativeDialog(title, msg, null, false);
			s_nativeDialog.addEventListener(Event.COMPLETE, (Event @event)=>{OnAlert3DClosed();});
		}
		
		private static void OnAlert3DClosed(string action = null)
		{
			s_alert3d = null;
			if (s_alertComplete != null) {
				s_alertComplete.InvokeAction0();
				s_alertComplete = null;
			}
		}

		/// <summary>
		/// The cell warning is shown at most once, since s_cellDialogShown is set here and never
		/// cleared; later calls go straight to OnCellAlertClosed, which runs the pending completion
		/// without a dialog.
		/// </summary>
		private static void ShowCellAlert(int defaultIndex = -1, bool _override = false)
		{
			if (s_cellDialogShown) {
				OnCellAlertClosed();
				return;
			}
			s_cellDialogShown = true;
			string titleId;
			string msgId;
			string icon;
			string buttonId;
			titleId = "client_error_title_cell_internet";
			msgId = "client_error_message_cell_internet";
			icon = s_iconUrl_networkDown;
			buttonId = s_buttonText_OK;
			if (defaultIndex == -1) {
				defaultIndex = 0;
			}
			
			string title = RxLocalizationManager.GetStringByName(titleId);
			string msg = RxLocalizationManager.GetStringByName(msgId);
			string button = RxLocalizationManager.GetStringByName(buttonId);

			s_cellDialog = new NativeDialog(title, msg, Array_fn.Array(button), false);
			s_cellDialog.addEventListener(Event.COMPLETE, (Event @event)=>{OnCellAlertClosed();});
		}
		
		/// <summary>
		/// If s_alertComplete still holds the same delegate, it is cleared first, so the
		/// connection-alert path cannot invoke it a second time.
		/// </summary>
		private static void OnCellAlertClosed(string action = null)
		{
			if (s_cellDialog != null) {
				s_cellDialog.Dismiss();
				s_cellDialog = null;
			}
			if (s_cellDialogComplete != null) {
				if (s_alertComplete == s_cellDialogComplete) {
					s_alertComplete = null;
				}
				s_cellDialogComplete.InvokeAction0();
				s_cellDialogComplete = null;
			}
		}
	}
}
