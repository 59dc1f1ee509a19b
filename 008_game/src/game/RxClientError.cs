/*
 * Turns login failures, loading and renderer problems, uncaught exceptions and device warnings
 * into alerts, and acts on the button the user presses. Most entry points choose a telemetry
 * reason, string-table ids for the title and message, a portrait, and button label ids. They then
 * call either ShowErrorAlert, which stops the game and is latched by s_errorShown, or ShowAlert
 * directly for notices that don't stop the game. ShowAlert logs the alert and shows a 3D dialog or
 * a native dialog; both routes end in HandleResponse with the pressed label id. Refresh presses
 * try WarmRefresh first, which uses the flag OnLoginError arms from the loading and suspend/resume
 * state.
 */
using System;
using System.Runtime.CompilerServices;
using flash.events;
using flash.net;
using flash.system;
using flash.utils;
using engine.core;
using engine.resource;
using game.core;
using game.data;
using game.graphics.away3d;
using game.localization;
using game.messages.gamedata;
using game.network;
using game.pvp;
using game.store;
using game.ui;
using game.ui.core;
using game.ui3d.core;
using game.ui3d.dialogs;
using game.ui3d.panels;

namespace game
{
    /// <summary>
    /// Constructing this class runs the base constructor, which stores it as
    /// RxEngineClientError.instance, so engine-side OnLoginError calls arrive in DoLoginError here.
    /// </summary>
    public class RxClientError : RxEngineClientError
    {
        /// <summary>
        /// Title id for any alert whose case doesn't pick its own title.
        /// </summary>
        private const string s_defaultTitle = "client_error_title_default";
        /// <summary>
        /// Portrait paths passed as the icon of a 3D dialog; the native dialog path ignores them.
        /// </summary>
        private const string s_iconUrl_networkDown = "portraits/system_message_network_down.png";
        private const string s_iconUrl_technicalDifficulties = "portraits/system_message_technical_difficulties.png";
        private const string s_iconUrl_maintenance = "portraits/system_message_were_working_on_it.png";
        private const string s_iconUrl_sorry = "portraits/system_message_sorry.png";
        private const string s_iconUrl_welcome = "portraits/system_message_welcome.png";
        /// <summary>
        /// Button label ids act both as string-table keys for the button text and as the case
        /// labels in HandleResponse, so changing one of these values changes which action its
        /// button triggers.
        /// </summary>
        private const string s_buttonText_refresh = "client_error_button_refresh";
        private const string s_buttonText_try_again = "client_error_button_try_again";
        private const string s_buttonText_updateNow = "client_error_button_update";
        private const string s_buttonText_changeSettings = "client_error_button_change_settings";
        private const string s_buttonText_visitSupport = "client_error_button_visit_support";
        private const string s_buttonText_getFirefox = "client_error_button_get_firefox";
        private const string s_buttonText_dontShowAgain = "client_error_button_dont_show_again";
        /// <summary>
        /// HandleResponse has no case for this id, so pressing it only closes a 3D dialog and
        /// leaves a stopped game stopped.
        /// </summary>
        private const string s_buttonText_ok = "client_error_button_ok";

        /// <summary>
        /// Latch set by ShowErrorAlert so only the first fatal error stops the game and shows. It
        /// is cleared by ClearAlert, by OnFatalUIError(true) and by a successful WarmRefresh.
        /// </summary>
        private static bool s_errorShown;
        /// <summary>
        /// The 3D dialog now on screen, or null. Native dialogs never set it, so IsAlertVisible
        /// reports false while a native alert is up.
        /// </summary>
        private static RxClientErrorDialog s_clientErrorDialog = null;
        /// <summary>
        /// One-shot override for the visit-support button; OnNotEnoughMemory sets it and
        /// HandleResponse clears it once used.
        /// </summary>
        private static string s_supportUrl = null;


        public RxClientError()
        {
        }

        /// <summary>
        /// Reached through the base class's static OnLoginError via its instance field, and
        /// forwarded to the static handler below.
        /// </summary>
        protected override void DoLoginError(int statusCode)
        {
            OnLoginError(statusCode);
        }

        /// <summary>
        /// Maps a login status code to the alert's title, message, icon, buttons and telemetry
        /// reason, and for some codes arms s_warmRefresh. For example, code 13 selects the
        /// server-error message with the technical-difficulties icon and sets s_warmRefresh to
        /// true, so a later Refresh press first tries a silent refresh.
        /// </summary>
        public static void OnLoginError(int statusCode)
        {
            string titleId = s_defaultTitle;
            string msgId;
            string icon;
            // Every case keeps this single Refresh button except code 7, which replaces it with an
            // empty array.
            _root.Array buttonLabelIds = _root.Array_fn.Array(s_buttonText_refresh);
            string telemetryReason = "client_login_error";
            // Only the code 18 case can set this; when it is true the dialog is skipped and the
            // first button is pressed automatically.
            bool wasIdle = false;

            switch (statusCode)
            {
                // Also reached from OnLoginIncompatibleVersion.
                case 0:
                    titleId = "client_error_title_game_update";
                    msgId = "client_error_message_game_update";
                    icon = s_iconUrl_networkDown;
                    break;
                case 18:
                    // While the network is unreachable, RxReachable takes over the delayed
                    // disconnect error and nothing is shown now.
                    if (!RxReachable.IsReachable())
                    {
                        RxReachable.DelayDisconnectError();
                        return;
                    }

                    msgId = "client_error_message_disconnected";
                    icon = s_iconUrl_networkDown;
                    // A warm refresh is allowed only once loading has finished. s_isLoading starts
                    // true, so a disconnect before OnLoading(false) leads to a full browser
                    // refresh.
                    s_warmRefresh = !s_isLoading;
                    // True while suspended or within 1000 ms of resuming; the error is then
                    // handled without a dialog.
                    wasIdle = RecentlyResumed();
                    break;
                case 11:
                    // Unlike code 18, an unreachable network here drops the idle notice silently,
                    // with no delayed error.
                    if (!RxReachable.IsReachable())
                        return;

                    titleId = "client_error_title_idle";
                    msgId = "client_error_message_idle";
                    icon = s_iconUrl_welcome;
                    s_warmRefresh = !s_isLoading;
                    break;
                case 2:
                    msgId = "client_error_message_login_failed";
                    icon = s_iconUrl_technicalDifficulties;
                    break;
                case 13:
                    msgId = "client_error_message_server_error";
                    icon = s_iconUrl_technicalDifficulties;
                    // Server errors allow a warm refresh whether or not loading has finished.
                    s_warmRefresh = true;
                    break;
                case 12:
                    titleId = "client_error_title_logged_out";
                    msgId = "client_error_message_disconnected";
                    icon = s_iconUrl_technicalDifficulties;
                    s_warmRefresh = true;
                    break;
                case 6:
                    msgId = "client_error_message_failed_auth";
                    icon = s_iconUrl_technicalDifficulties;
                    break;
                case 3:
                    titleId = "client_error_title_service_unavailable";
                    msgId = "client_error_message_service_unavailable";
                    icon = s_iconUrl_maintenance;
                    break;
                case 4:
                    titleId = "client_error_title_maintenance";
                    msgId = "client_error_message_maintenance";
                    icon = s_iconUrl_maintenance;
                    break;
                case 7:
                    telemetryReason = "client_suspended";
                    titleId = "client_error_title_suspended";
                    msgId = "client_error_message_suspended";
                    icon = s_iconUrl_maintenance;
                    // No button ids at all, so the alert offers neither refresh nor retry.
                    buttonLabelIds = _root.Array_fn.Array();
                    break;
                case 5:
                    telemetryReason = "client_login_timeout";
                    msgId = "client_error_message_login_timeout";
                    icon = s_iconUrl_networkDown;
                    s_warmRefresh = true;
                    break;
                case 14:
                    telemetryReason = "client_cheating";
                    titleId = "client_error_title_cheating";
                    msgId = "client_error_message_cheating";
                    icon = s_iconUrl_networkDown;
                    break;
                case 9:
                    telemetryReason = "client_login_rate_limit";
                    titleId = "client_error_title_rate_limit";
                    msgId = "client_error_message_rate_limit";
                    icon = s_iconUrl_networkDown;
                    break;
                case 10:
                    telemetryReason = "client_newer_player_record";
                    titleId = "client_error_title_newer_player_record";
                    msgId = "client_error_message_newer_player_record";
                    icon = s_iconUrl_networkDown;
                    break;
                case 15:
                    telemetryReason = "client_player_record_flush_failed";
                    msgId = "client_error_message_server_error";
                    icon = s_iconUrl_networkDown;
                    s_warmRefresh = true;
                    break;
                case 16:
                    titleId = "client_session_expired_title_idle";
                    msgId = "client_session_expired_message_idle";
                    icon = s_iconUrl_welcome;
                    s_warmRefresh = !s_isLoading;
                    break;
                // An unknown code is logged as an error and still gets the default message with
                // the Refresh button.
                default:
                    RxLog.Error("RxClientError: Unknown login message received");
                    msgId = "client_error_message_default";
                    icon = s_iconUrl_technicalDifficulties;
                    break;
            }

            // Logs the message id, not the localized text.
            RxLog.Info("Login error: " + msgId);

            if (wasIdle)
            {
                // DefaultResponse stops the game and handles the Refresh press, so WarmRefresh can
                // reconnect without showing anything.
                DefaultResponse(buttonLabelIds);
                return;
            }

            // Going through ShowErrorAlert stops the game, and a second login error while the
            // latch is set shows nothing.
            ShowErrorAlert(telemetryReason, titleId, msgId, icon, buttonLabelIds);
        }

        /// <summary>
        /// Same result as code 5: the timeout telemetry reason and warm-refresh eligibility. The
        /// base class's static method of the same name reaches the same code through
        /// instance.DoLoginError.
        /// </summary>
        public static void OnLoginTimeout()
        {
            OnLoginError(5);
        }

        public static void OnLoginIdle()
        {
            OnLoginError(11);
        }

        public static void OnLoginIncompatibleVersion()
        {
            OnLoginError(0);
        }

        /// <summary>
        /// Both branches differ only in the message id; Try Again is handled like Refresh in
        /// HandleResponse.
        /// </summary>
        public static void OnLoadingFailed(bool isCorrupt = false)
        {
            RxLog.Warning("RxClientError.OnLoadingFailed with corrupted " + (isCorrupt ? "true" : "false"));
            if (isCorrupt)
            {
                ShowErrorAlert("client_error", "client_error_loading_failed_title", "client_error_loading_failed_corrupt_message", s_iconUrl_technicalDifficulties, _root.Array_fn.Array(s_buttonText_try_again));
            }
            else
            {
                ShowErrorAlert("client_error", "client_error_loading_failed_title", "client_error_loading_failed_message", s_iconUrl_technicalDifficulties, _root.Array_fn.Array(s_buttonText_try_again));
            }
        }

        public static void OnUIPanelLoadError(bool requireRefresh, string telemetryReason = null)
        {
            // Only the blocking path stops the game and passes the telemetry reason. The other
            // path uses the LABEL_OK id, which HandleResponse doesn't match, so it just closes.
            if (requireRefresh)
            {
                ShowErrorAlert(telemetryReason, "client_error_ui_load_error_title", "client_error_loading_failed_message", s_iconUrl_sorry, _root.Array_fn.Array(s_buttonText_refresh));
            }
            else
            {
                // show alert with non-blocking functionality
                ShowAlert("client_error_ui_load_error_title", "client_error_ui_load_error_message", s_iconUrl_sorry, _root.Array_fn.Array("LABEL_OK"));
            }
        }

        public static void OnLocaleChanged()
        {
            // Override is true, so this replaces any visible alert, but it neither stops the game
            // nor sets the fatal latch.
            ShowAlert("client_error_refresh_title", "client_error_refresh_message", s_iconUrl_welcome, _root.Array_fn.Array(s_buttonText_refresh), -1, true);
        }

        public static void OnLocaleLoadFailed()
        {
            ShowErrorAlert("client_locale_load_failed", "client_error_loading_failed_title", "client_error_loading_failed_message", s_iconUrl_technicalDifficulties, _root.Array_fn.Array(s_buttonText_refresh));
        }

        /// <summary>
        /// Reads the renderer's driver description and warns only when it contains the exact-case
        /// text "Software Hw_disabled"; otherwise nothing is shown. The reason is then found in the
        /// lowercased text, checked in the order userdisabled, olddriver, unavailable. For example,
        /// a driver text containing both "Software Hw_disabled" and "userDisabled" matches the
        /// first check, so it gets the hardware-disabled message and the change-settings button.
        /// </summary>
        public static void OnSoftwareRendering()
        {
            string titleId = s_defaultTitle;
            string msgId, icon;
            string buttonId = s_buttonText_refresh;
            string context = RxRenderer.GetInstance().GetDriver();
            // This check runs on the raw string, so it is case-sensitive; the reason checks below
            // run after lowercasing.
            if (context.IndexOf("Software Hw_disabled") != -1)
            {
                context = context.ToLower();
                if (context.IndexOf("userdisabled") != -1)
                {
                    titleId = "client_error_hw_disabled_title";
                    msgId = "client_error_hw_disabled_message";
                    icon = s_iconUrl_technicalDifficulties;
                    buttonId = s_buttonText_changeSettings;
                }
                else if (context.IndexOf("olddriver") != -1)
                {
                    titleId = "client_error_old_driver_title";
                    msgId = "client_error_old_driver_message";
                    icon = s_iconUrl_technicalDifficulties;
                }
                else if (context.IndexOf("unavailable") != -1)
                {
                    titleId = "client_error_hw_unsupported_title";
                    icon = s_iconUrl_sorry;
                    // For the two browser names checked here, the button is one that opens an
                    // external download page. Other browsers get the support button.
                    if (RxBrowserInfo.GetName() == "Chrome" || RxBrowserInfo.GetName() == "Chromium")
                    {
                        msgId = "client_error_hw_unsupported_message_chrome";
                        buttonId = s_buttonText_getFirefox;
                    }
                    else
                    {
                        msgId = "client_error_hw_unsupported_message";
                        buttonId = s_buttonText_visitSupport;
                    }
                }
                else
                {
                    // An unrecognised reason is logged together with the driver text and then
                    // treated like an old driver.
                    RxLog.Error("RxClientError: Unknown software rendering reason", _root.Object_fn.Object(new string[] { "driver" }, new object[] { context }));
                    titleId = "client_error_old_driver_title";
                    msgId = "client_error_old_driver_message";
                    icon = s_iconUrl_technicalDifficulties;
                }

                // Shares its telemetry reason with OnRendererInitializationFailed.
                ShowErrorAlert("client_software_rendering", titleId, msgId, icon, _root.Array_fn.Array(buttonId));
            }
        }

        public static void OnRendererInitializationFailed()
        {
            string titleId = "client_error_gpu_init_failed_title";
            string msgId = "client_error_gpu_init_failed_message";
            string icon = s_iconUrl_sorry;
            string buttonId = s_buttonText_refresh;

            ShowErrorAlert("client_software_rendering", titleId, msgId, icon, _root.Array_fn.Array(buttonId));
        }

        /// <summary>
        /// Not fatal, and with override left false it won't replace a 3D dialog already showing.
        /// </summary>
        public static void OnFakeLogin()
        {
            ShowAlert(s_defaultTitle, "client_error_platform_login_failed_message", s_iconUrl_sorry, _root.Array_fn.Array("LABEL_OK"));
        }

        public static void OnFailedToConnectToServer()
        {
            ShowErrorAlert("client_connect_failed", s_defaultTitle, "client_error_login_game_server_failed", s_iconUrl_networkDown, _root.Array_fn.Array(s_buttonText_refresh));
        }

        public static void OnGeoblocked()
        {
            // The OK id has no action in HandleResponse, so the dialog closes while the game stays
            // stopped.
            ShowErrorAlert("geoblocked", "client_error_title_geoblocked", "client_error_message_geoblocked", s_iconUrl_maintenance, _root.Array_fn.Array(s_buttonText_ok));
        }

        /// <summary>
        /// Stops the game directly, bypassing the s_errorShown latch. When the 3D dialog manager
        /// exists, it logs the alert data the same way ShowAlert does and shows the maintenance
        /// dialog instead of an error alert; otherwise it falls back to a latched error alert.
        /// </summary>
        public static void OnFailedToConnectToMobileCanvas(string reason)
        {
            RxMain.instance.StopGame(reason);
            if (Rx3DDialogManager.instance != null)
            {
                // Built the same way as the telemetry data in ShowAlert, so both kinds of alert
                // log the same fields.
                dynamic data = _root.Object_fn.Object();
                if (RxTransactionServer.instance != null)
                {
                    data.serverAddress = RxTransactionServer.instance.GetURL();
                    data.serverPort = RxTransactionServer.instance.GetPort();
                }

                if (!string.IsNullOrEmpty(reason))
                    data.telemetryReason = reason;

                RxLog.Alert("Client Alert: client_error_message_mobile_canvas_failed", (object)data);
                Rx3DDialogManager.instance.ShowMaintenanceDialog();
            }
            else
            {
                ShowErrorAlert(reason, "client_error_title_mobile_canvas_failed", "client_error_message_mobile_canvas_failed", s_iconUrl_maintenance, _root.Array_fn.Array(s_buttonText_refresh));
            }
        }

        public static void OnNotEnoughMemory()
        {
            ShowErrorAlert("mobile_client_not_enough_memory", "client_error_title_not_enough_memory", "client_error_message_not_enough_memory", s_iconUrl_technicalDifficulties, _root.Array_fn.Array(s_buttonText_visitSupport));
            String currentLocale = RxLocalizationManager.GetLocale();
            // A locale with no entry in the table falls back to "en".
            if (!PlayScript.Dynamic.hasOwnProperty(notEnoughMemoryFaq, currentLocale))
            {
                currentLocale = "en";
            }
            // Set after the alert is shown, which still works because the URL is read only when
            // the support button is pressed.
            s_supportUrl = ((dynamic)notEnoughMemoryFaq)[currentLocale];
        }

        /// <summary>
        /// Local-settings key that the don't-show-again button writes true to. Each warning below
        /// sets it before showing, so the button disables the warning that was on screen.
        /// </summary>
        private static string s_dontShowAgainSetting = "disableUnsupportedDeviceWarning";

        private static void SetDontShowAgainSetting(string setting)
        {
            s_dontShowAgainSetting = setting;
        }

        /// <summary>
        /// Maps a locale code to the support page used by the not-enough-memory alert.
        /// </summary>
        private static object notEnoughMemoryFaq = _root.Object_fn.Object(new string[] { "en", "fr", "de" },
                                                                         new object[] { "https://support.example/entries/34679330",
                                                                                        "https://support.example/entries/34204184",
                                                                                        "https://support.example/entries/34679470" });
        /// <summary>
        /// Non-blocking with no icon. The OK id has no case in HandleResponse, so pressing it only
        /// closes the dialog, while the second button stores the setting.
        /// </summary>
        public static void OnDeviceNotSupported()
        {
            SetDontShowAgainSetting("disableUnsupportedDeviceWarning");
            ShowAlert("client_error_title_not_optimized_for_device", "client_error_message_not_optimized_for_device", null, _root.Array_fn.Array("client_error_button_OK", s_buttonText_dontShowAgain), -1, false, "mobile_client_device_not_supported");
        }

        public static void OnAndroidOSNotRecommended()
        {
            SetDontShowAgainSetting("disableUnsupportedDeviceWarning");
            ShowAlert("client_error_title_android_os_not_recommended", "client_error_message_android_os_not_recommended", null, _root.Array_fn.Array("client_error_button_OK", s_buttonText_dontShowAgain), -1, false, "mobile_client_os_not_recommended");
        }

        public static void OnAndroidOSKnownBugFixed()
        {
            SetDontShowAgainSetting("disableOSKnownBugWarning");
            // Uses the same telemetry reason as OnDeviceNotSupported but a different setting key.
            ShowAlert("client_error_title_android_os_known_bug_fixed", "client_error_message_android_os_known_bug_fixed", null, _root.Array_fn.Array("client_error_button_OK", s_buttonText_dontShowAgain), -1, false, "mobile_client_device_not_supported");
        }

        public static void BandwidthTooLow()
        {
            ShowErrorAlert("client_bandwidth_too_low", "client_bandwidth_too_low_title", "client_bandwidth_too_low_message", s_iconUrl_technicalDifficulties, _root.Array_fn.Array(s_buttonText_try_again));
        }

        public static void OnClientObsolete()
        {
            // The update button opens the app-store page and asks the app to exit when suspended.
            ShowErrorAlert("mobile_client_obsolete", "client_error_title_obsolete", "client_error_message_obsolete", s_iconUrl_welcome, _root.Array_fn.Array(s_buttonText_updateNow));
        }

        public static void OnGenericError(string titleId, string msgId, bool overrideExisting = false, string telemetryReason = null)
        {
            // Override lets callers replace a visible dialog with this one, and it never stops the
            // game.
            ShowAlert(titleId, msgId, s_iconUrl_sorry, _root.Array_fn.Array("LABEL_OK"), 0, overrideExisting, telemetryReason);
        }

        public static void OnFatalUIError(bool force)
        {
            // Clearing the latch lets this alert show and stop the game even after an earlier
            // fatal error.
            if (force)
                s_errorShown = false;

            ShowErrorAlert("client_error_bad_ui_state", "client_error_uncaught_title", "client_error_uncaught_message", s_iconUrl_technicalDifficulties, _root.Array_fn.Array(s_buttonText_refresh));
        }

        public static void OnStoreError(string telemetryReason)
        {
            // Not fatal: the store error leaves the game running and won't replace a visible 3D
            // dialog.
            ShowAlert("client_error_purchased_failed_title", "client_error_purchased_failed_message", s_iconUrl_sorry, _root.Array_fn.Array("LABEL_OK"), 0, false, telemetryReason);
        }

        public static void OnStorePlatformError()
        {
            ShowErrorAlert("client_error_purchase_platform_error", "client_error_purchase_platform_error_title", "client_error_purchase_platform_error_message", s_iconUrl_technicalDifficulties, _root.Array_fn.Array(s_buttonText_refresh));
        }

        /// <summary>
        /// Same content as login code 14, but with no button ids, so the alert offers no refresh
        /// action.
        /// </summary>
        public static void OnTOSViolation()
        {
            string reason = "client_cheating";
            string titleId = "client_error_title_cheating";
            string bodyId = "client_error_message_cheating";
            string icon = s_iconUrl_networkDown;
            RxClientError.ShowErrorAlert(reason, titleId, bodyId, icon);
        }

        /// <summary>
        /// Sorts the uncaught payload into a message, a callstack and extra data. ErrorEvent
        /// payloads are logged as plain errors and show no alert; every other kind is logged as an
        /// exception and raises the fatal uncaught-error alert. Any exception thrown while doing
        /// this is caught and logged as re-entrant, so the handler itself does not throw.
        /// </summary>
        public static void OnUncaughtError(UncaughtErrorEvent @event)
        {
            // Stays false until logging has finished, so the re-entrant log shows whether the
            // original error was already recorded.
            bool breakpointMarker = false;

            bool report = true;
            try
            {
                String errorString;
                String callstack = null;
                object exceptionData = null;
                if (@event.error is _root.Error) // flash classic exception
                {
                    _root.Error e = @event.error as _root.Error;
                    errorString = "Uncaught Exception : " + e;
                    callstack = e.getStackTrace();
                }
                else if (@event.error is ErrorEvent) // flash classic error
                {
                    // Error events are logged but don't stop the game or show an alert.
                    report = false;
                    ErrorEvent error = @event.error as ErrorEvent;
                    errorString = "Uncaught Error Event [" + error.errorID + "] : " + error.text;
                    exceptionData = _root.Object_fn.Object(new string[] { "target", "currentTarget", "errorType" }, new object[] { error.target, error.currentTarget, error.type });
                }
                else if (@event.error is RxException) // handled exception (new) - may contain context data at key location
                {
                    RxException e = @event.error as RxException;
                    errorString = "Thrown Exception: " + e.GetMessage();
                    callstack = e.GetCallstack();
                    exceptionData = e.GetData();
                }
                else if (@event.error is _root.Array) // handled error (old) - uses old system where array contains two strings, first one is a message, second one is the callstack
                {
                    _root.Array error = @event.error as _root.Array;
                    errorString = error[0];
                    callstack = error[1];
                }
                else
                {
                    errorString = "Uncaught Exception on " + @event.error;
                }

                if (report)
                    RxLog.Exception(errorString, _root.Object_fn.Object(new string[] { "exceptionStack", "exceptionData" }, new object[] { callstack, exceptionData }));
                else
                    RxLog.Error(errorString, exceptionData);

                breakpointMarker = true;

                if (report)
                    ShowErrorAlert("client_error", "client_error_uncaught_title", "client_error_uncaught_message", s_iconUrl_technicalDifficulties, _root.Array_fn.Array(s_buttonText_refresh));

            }
            catch(System.Exception exception)
            {
                // Converted so its errorID and message can be logged.
                _root.Error error = PlayScript.Support.ConvertException(exception);
                RxLog.Exception("Re-entrant Exception", _root.Object_fn.Object(
                    new string[] { "original", "originalLogged", "reentrantID", "reentrantMessage" },
                    new object[] { Convert.ToString(@event.error), breakpointMarker, error.errorID, error.message }));
            }
        }

        /// <summary>
        /// The first call stops the game and shows the alert with override on, replacing any
        /// visible dialog; later calls do nothing until the latch is cleared. forceNative is
        /// honoured only on mobile targets.
        /// </summary>
        private static void ShowErrorAlert(string telemetryReason, string titleId, string msgId, string icon, _root.Array buttonLabelIds = null, int defaultIndex = -1, bool forceNative = true)
        {
            if (!s_errorShown)
            {
                s_errorShown = true;

                RxMain.instance.StopGame(telemetryReason);
                ShowAlert(titleId, msgId, icon, buttonLabelIds, defaultIndex, true, telemetryReason, forceNative);
            }
        }

        /// <summary>
        /// Resets only the latch; a dialog already on screen stays up.
        /// </summary>
        public static void ClearAlert()
        {
            s_errorShown = false;
        }

        private static bool IsAlertVisible()
        {
            if (s_clientErrorDialog != null)
            {
                return true;
            }

            return false;
        }

        // titleId and msgId are the name of entries in the string table
        private static void ShowAlert(string titleId, string msgId, string icon, _root.Array buttonLabelIds = null, int defaultIndex = -1, bool @override = false, string telemetryReason = null, bool forceNative = true)
        {
            // Shows only when no 3D dialog is up, unless override is set, in which case the
            // current 3D dialog is hidden first.
            if (!IsAlertVisible() || @override)
            {
                if (s_clientErrorDialog != null)
                {
                    s_clientErrorDialog.Hide();
                }

                // Hides the boot logo so the alert is visible.
                RxMain.instance.HideBootLogo();
                dynamic data = _root.Object_fn.Object();
                if (RxTransactionServer.instance != null)
                {
                    data.serverAddress = RxTransactionServer.instance.GetURL();
                    data.serverPort = RxTransactionServer.instance.GetPort();
                }
                if (!string.IsNullOrEmpty(telemetryReason))
                    data.telemetryReason = telemetryReason;
                // Logged before display, so the alert is recorded whichever dialog ends up showing
                // it.
                RxLog.Alert("Client Alert: " + msgId, (object)data);

                // On desktop, forceNative is ignored and the 3D dialog is used whenever the checks
                // below pass.
                forceNative = forceNative && RxTarget.IsMobile();

                // The 3D dialog needs a usable stage, both managers, the stack-error limit not
                // reached, and frame updates started. The disconnected message always goes native.
                if (!forceNative && RxUI3DStage.IsUsable()
                    && Rx3DDialogManager.instance != null && RxUI3DStage.instance != null
                    && !RxUI3DStage.instance.StackErrorCountLimitReached()
                    && RxFrameUpdate.HasStarted()
                    && !IsNativeAlert(msgId))
                {
                    // Kept so later calls see a visible alert and HandleResponse can hide it.
                    s_clientErrorDialog = Rx3DDialogManager.instance.ShowClientErrorDialog(titleId, msgId, buttonLabelIds, icon, HandleResponse);
                }
                else
                {
                    // Native path: the title, the message and each button id are localized, with
                    // the button order kept so the dialog's result index maps back to the original
                    // label id.
                    string title = RxLocalizationManager.GetStringByName(titleId);
                    string message = RxLocalizationManager.GetStringByName(msgId);

                    String name = null;
                    _root.Array buttonLabels = null;
                    if (buttonLabelIds != null && buttonLabelIds.length > 0)
                    {
                        buttonLabels = _root.Array_fn.Array();
                        var labelEnumerator = _root.Array.GetValueEnumerator(buttonLabelIds);
                        while (labelEnumerator.MoveNext())
                        {
                            name = labelEnumerator.Current;
                            buttonLabels.push(RxLocalizationManager.GetStringByName(name));
                        }
                    }
                    // Nothing is stored for a native dialog, so IsAlertVisible stays false while
                    // it is open.
                    _root.NativeDialog dialog = new _root.NativeDialog(title, message, buttonLabels, false);
                    dialog.addEventListener<Event>("complete", (Event @event) =>
                    {
                        if (buttonLabelIds != null)
                        {
                            // Index of the pressed button, used to look the label id up again.
                            int buttonIndex = dialog.result;
                            if (buttonIndex != -1 && buttonIndex < buttonLabelIds.length)
                            {
                                name = buttonLabelIds[buttonIndex];
                            }
                        }
                        
                        HandleResponse(name);
                        return;
                    }
                    , false, 0, false);
                }
            }
        }
        
        /// <summary>
        /// Acts on a button's label id. Matched actions return early; a null or unmatched label
        /// falls through to hiding and forgetting the 3D dialog.
        /// </summary>
        private static void HandleResponse(string label)
        {
            if (label != null)
            {
                switch (label)
                {
                    case s_buttonText_refresh:
                    case s_buttonText_try_again:
                        // A successful warm refresh has already hidden the dialog and requested a
                        // reconnect; otherwise the whole page is reloaded.
                        if(WarmRefresh())
                            return;
                        RxExternalInterface.RefreshBrowser();
                       return; //refresh
                    case s_buttonText_updateNow:
                        URLRequest url = null;
                        url = new URLRequest(RxAppStoreUtils.GetAppStoreURL("google_android"));
                        if (url != null)
                        {
                            RxLog.Info("Opening URL: " + url);
                            // Requested before navigating away, so leaving for the store ends the
                            // app when it is suspended.
                            _root.RxMainMobile.RequestExitOnSuspend();
                            RxUI.NavigateToUrl(url, null, false, true);
                        }
                        return; //update
                    case s_buttonText_changeSettings:
                        Security.showSettings(SecurityPanel.DISPLAY);
                        // Opens the display settings and then replaces the alert with a refresh
                        // prompt, so the next press reloads.
                        RxClientError.ShowAlert("client_error_refresh_title", "client_error_refresh_message", s_iconUrl_technicalDifficulties, _root.Array_fn.Array(s_buttonText_refresh), -1, true);
                        return; 
                    case s_buttonText_visitSupport:
                        String url2 = "https://support.example/entries/22526491-error-received-unsupported-hardware";
                        // Uses the locale-specific page set by OnNotEnoughMemory once, then falls
                        // back to the general support page.
                        if (s_supportUrl != null)
                        {
                            url2 = s_supportUrl;
                            s_supportUrl = null;
                        }
                        RxUI.NavigateToUrl(new URLRequest(url2), null, true, true);
                        return; 
                    case s_buttonText_getFirefox:
                        RxUI.NavigateToUrl(new URLRequest("https://mozilla.org/"), null, false, true);
                        return;
                    case s_buttonText_dontShowAgain:
                        // Writes the key chosen by the last SetDontShowAgainSetting call and
                        // returns without hiding a 3D dialog.
                        RxLocalSettings.SetBoolean(s_dontShowAgainSetting, true);
                        return;
                }
            }

            if (s_clientErrorDialog != null)
            {
                s_clientErrorDialog.Hide(true);
                s_clientErrorDialog = null;
            }
        }
        
        /// <summary>
        /// Test-and-clear: reports a pending request once and resets the flag, so a second call
        /// returns false.
        /// </summary>
        [_root.InlineAttribute][MethodImpl(MethodImplOptions.AggressiveInlining)]
        public static bool CheckWarmRefresh() 
        {
            if (!RxClientError.s_warmRefreshRequested)
                return false;

            RxClientError.s_warmRefreshRequested = false;
            return true;
        }

        /// <summary>
        /// Armed by OnLoginError for each error that allows a silent refresh, and used up by the
        /// next WarmRefresh call.
        /// </summary>
        private static bool s_warmRefresh = false;
        /// <summary>
        /// Warm refreshes attempted in the current 180-second window.
        /// </summary>
        private static int s_warmRefreshCount = 0;
        private static bool s_warmRefreshRequested = false;
        /// <summary>
        /// getTimer value in milliseconds when the current window started.
        /// </summary>
        private static int s_warmRefreshLastTimer = 0;
        /// <summary>
        /// Returns false when server tuning disables warm refresh or no error armed it. Otherwise
        /// it disarms the flag, restarts the window after more than 180 s, and allows five attempts
        /// per window. For example, with the window started at 0 ms, a call at 200000 ms gives a
        /// diff of 200 s, so the count is reset and attempts with counts 0 to 4 succeed; the sixth
        /// within 180 s returns false and the browser reloads.
        /// </summary>
        private static bool WarmRefresh()
        {
            RxGameData_ServerTuningVariables serverVars = RxServerVars.instance.GetServerVars();
            bool warmRefreshDisabled = serverVars.disableWarmRefresh != 0;
            if (warmRefreshDisabled)
                return false;

            if (s_warmRefresh)
            {
                s_warmRefresh = false;
                int timer = getTimer_fn.getTimer();
                // Milliseconds converted to seconds.
                double diff = (timer - s_warmRefreshLastTimer)/1000.0;
                if (diff > 180) // time since last warm refresh for it to reset..
                {
                    RxLog.Info("cleared warm refresh counter");
                    s_warmRefreshCount = 0;
                    s_warmRefreshLastTimer = timer;
                }
                
                // Post-increment compares the old value, and the count grows even when the attempt
                // is refused.
                if (s_warmRefreshCount++ < 5) // attempt to silently refresh
                {
                    if (s_clientErrorDialog != null)
                    {
                        s_clientErrorDialog.Hide(true);
                        s_clientErrorDialog = null;
                    }

                    // Clears the latch so an error after the refresh can show its alert again.
                    s_errorShown = false;
                    RxReachable.RequestRefresh();
                    return true;
                }
            }
            return false;
        }

        private static bool s_suspended = false;
        /// <summary>
        /// getTimer value in milliseconds at the last OnResume.
        /// </summary>
        private static int s_resumeTime = 0;
        public static void OnSuspend()
        {
            s_suspended = true;
        }

        public static void OnResume()
        {
            s_suspended = false;
            s_resumeTime = getTimer_fn.getTimer();
        }

        /// <summary>
        /// Starts true, so a warm refresh isn't offered for idle or disconnect errors until
        /// OnLoading(false) has been called.
        /// </summary>
        private static bool s_isLoading = true;
        public static void OnLoading(bool isLoading)
        {
            s_isLoading = isLoading;
        }

        /// <summary>
        /// True while suspended, or when fewer than 1000 ms have passed since resuming. For
        /// example, resuming at 5000 ms and failing at 5600 ms gives 600, which is true.
        /// </summary>
        private static bool RecentlyResumed()
        {
            if (s_suspended)
                return true;

            int ago = getTimer_fn.getTimer() - s_resumeTime;
            return (ago < 1000);
        }

        /// <summary>
        /// Stops the game and behaves as if the first button had been pressed; the array must have
        /// at least one element.
        /// </summary>
        private static void DefaultResponse(_root.Array buttons)
        {
            RxMain.instance.StopGame(null);
            HandleResponse(buttons[0]);
        }

        /// <summary>
        /// Only the disconnected message forces a native dialog; login codes 18 and 12 both use it.
        /// </summary>
        private static bool IsNativeAlert(string msgId)
        {
            if (msgId == "client_error_message_disconnected")
                return true;

            return false;
        }
    }
}
