/*
 * Logs the player in on mobile by one of three routes and keeps one data object per account type
 * in m_accounts. Facebook goes through the native extension and then the "me" and "me/friends"
 * graph calls. RG shows a login page in a web view and polls it with JavaScript. 101XP goes
 * through a platform wrapper callback. Init registers the device account, then picks an open
 * Facebook session, a cached RG token, or reports no login. Every route ends in LoginComplete,
 * which may request a refresh and fires the stored callback once, while tokens persist in a
 * shared-object auth cache mirrored in m_authCache.
 */
using System;
using System.Linq;
using PlayScript;
using flash.desktop;
using flash.display;
using flash.events;
using flash.geom;
using flash.media;
using flash.net;
using flash.utils;
using flash.system;
using _root;
using game;
using ANE;
using engine.core;
using Array = _root.Array;

namespace game.core
{
	public class RxAccountManagerMobile : RxAccountManager
	{
		const string DEV_FB_APP_ID = "YOUR_FACEBOOK_APP_ID";
		
		/// <summary>
		/// Shared-object file names: a history of account ids already reported as new, persisted
		/// login tokens, and the publish-permission request counter.
		/// </summary>
		const string MOBILE_ACCOUNT_HISTORY_FILENAME			= "mobile_account_history";
		const string AUTH_CACHE_FILENAME						= "mobile_auth_cache";
		const string PUBLISH_PERMISSION_CACHE_FILENAME			= "mobile_fb_publish_permission_cache";
		
		/// <summary>
		/// Auth cache keys for RG; a stored token under RG_AUTH_TOKEN_KEY makes Init log in through
		/// RG without showing the web view.
		/// </summary>
		const string RG_AUTH_TOKEN_KEY		= "rg_auth_token";
		const string RG_RUM_PLAYER_GUKEY_KEY	= "rg_rum_player_gukey";
		
		const string PLATFORM101XP_AUTH_TOKEN_KEY = "101xp_auth_token";
		const string PLATFORM101XP_AUTH_ID_KEY = "101xp_user_id";
		
		/// <summary>
		/// Counter wrap value used when the launch parameter fb_publish_permission_skip_retry_count
		/// is 0.
		/// </summary>
		const int PUBLISH_PERMISSION_SKIP_RETY_COUNT = 100;
		
		/// <summary>
		/// Whitelist of account fields copied into channel credentials; any other field of an
		/// account object is dropped.
		/// </summary>
		static readonly _Array ACCOUNT_KEYS = new _Array(new string[] { "id", "rumPlayer", "access_token", "accessToken", "social_id", "social_channel" });
		
		/// <summary>
		/// Maps channel ids to account type keys of m_accounts; "tmp" resolves to the device_id
		/// entry set in Init, and an unknown channel yields no credentials.
		/// </summary>
		static readonly object s_channelAccountMap = new _Object() {
			{"tmp",  	"device_id"},
			{"fb",		"facebook"},
			{"rg",		"rumble"},
			{"101xp",	"101xp"},
		};
		
		string m_fbAppId;
		ANE.Facebook m_fb;
		
		Timer m_rgLoginPollTimer;
		
		/// <summary>
		/// Null means logged out, which is all IsLoggedIn checks.
		/// </summary>
		string 	m_currentAccountType		= null;
		
		/// <summary>
		/// When true, a successful login calls RxMaster.RequestRefresh and the wait popup is shown;
		/// it is forced back to true after each success and when Init finds nothing to log in with.
		/// </summary>
		bool 	m_reloadLaunchParams 		= false;
		
		/// <summary>
		/// Kept until LoginComplete runs, which clears it before invoking, so each callback fires
		/// at most once.
		/// </summary>
		Delegate m_loginCallback			= null;
		Delegate m_friendInviteCallback		= null;
		
		object m_accounts					= null;
		
		object m_currentlyLogginInAccountData	= null;
		
		/// <summary>
		/// In-memory copy of the auth cache file, filled on first read by GetAuthCache; null means
		/// not loaded yet.
		/// </summary>
		object 	m_authCache				= null;
		
		/// <summary>
		/// Runs only after the app resumes from the Facebook login handoff, to catch a result that
		/// never arrives.
		/// </summary>
		Timer 	m_loginTimeoutTimer		= null;
		
		game.ui3d.controls.RxAlert m_waitPopup;
		
		Delegate m_requestFBPublishPermissionCallback = null;
		
		public RxAccountManagerMobile() : base()
		{
			m_waitPopup = null;
			
			m_accounts = new _Object();
		}
		
		public override void Init(Delegate callback = null, bool reloadLaunchParams = true /*Do server refresh upon completion*/)
		{
			// Registered first so "tmp" credentials exist even when the Facebook setup below
			// throws.
			SetAccount("device_id", new _Object() { {"id", engine.mobile.RxInstallationId.GetId()} });
			
			m_reloadLaunchParams = reloadLaunchParams;
			
			try
			{
				// An ArgumentError thrown from here on lands in the catch below, which leaves m_fb
				// null and skips the login choice and the callback.
				m_fb = Facebook.getInstance();
				
				m_fbAppId = m_fb.appID;
				
				if (m_fbAppId == null)
				{
					RxLog.Info("FB: Using Default DEV FacebookAppId");
					m_fbAppId = DEV_FB_APP_ID;
				}
				else
				{
					RxLog.Info("FB: Using FacebookAppID from bundle plist", new _Object(){ {"fbAppId", m_fbAppId} });
				}
				
				m_fb.logEnabled = false;
				m_fb.init(m_fbAppId);
					
				try
				{
					// Kept in its own try so a 101XP failure doesn't stop Facebook or RG login;
					// OnPlatform101XPAuthComplete receives the results of later LogIn calls.
					IPlatform101XPWrapper.instance.Init(OnPlatform101XPAuthComplete);
				}
				catch (Error e)
				{
					RxLog.Info("101XP: Initialization Failed - " + e.message);
				}
				
				// An open Facebook session takes priority over a cached RG token.
				if (m_fb.isSessionOpen)
				{
					Login(callback, ACCOUNT_TYPE_FACEBOOK);
				}
				else
				{
					if (AuthCacheGet(RG_AUTH_TOKEN_KEY) != null)
					{
						Login(callback, ACCOUNT_TYPE_RUMBLE);
					}
					else
					{
						if (callback != null)
						{
							// With nothing to log in with, the next manual login must refresh, so
							// the flag is forced on before reporting false.
							m_reloadLaunchParams = true;
							callback.InvokeAction1(false);
						}
					}
				}
			}
			catch	(ArgumentError error)
			{
				// FB extension not defined for this environment
				m_fb = null;
			}
		}
		
		public override string GetFBAppId()
		{
			return m_fbAppId;
		}
		
		public override void Login(Delegate callback = null, string accountType = "facebook", string email = null, string password = null)
		{
			// message
			m_loginCallback = callback;
			
			// The popup is hidden by LoginComplete only on failure.
			if (m_reloadLaunchParams && accountType != ACCOUNT_TYPE_101XP)
			{
				ShowWaitPopup("login_wait_popup_message", "login_wait_popup_title");
			}
			
			if (accountType == ACCOUNT_TYPE_FACEBOOK)
			{
				if (m_fb != null && m_fb.isSupported)
				{
					Array permissions = new _Array(new string[] { "public_profile", "email", "user_friends" });
					// OnFBLoginComplete gets the result; the activate listener arms a 10 second
					// timeout once the app comes back from the Facebook handoff.
					m_fb.openSessionWithReadPermissions(permissions, OnFBLoginComplete, true);
					NativeApplication.nativeApplication.addEventListener("activate", OnAppResumed, false, 0, false);
				}
				else
				{
					// Facebook unavailable is reported as a failure, not a cancel.
					LoginComplete(false);
				}
			}
			
			// login via cached token or the login web page
			else if (accountType == ACCOUNT_TYPE_RUMBLE)
			{
				string cachedToken = AuthCacheGet(RG_AUTH_TOKEN_KEY);
				if (cachedToken != null)
				{
					string cachedPlayer = AuthCacheGet(RG_RUM_PLAYER_GUKEY_KEY);
					// Built in the same shape as the web view's JavaScript result, so
					// OnRGLoginComplete treats a cached login and a fresh one alike.
					var cachedResponse = new _Object {
						{ "status", "success" },
						{ "rumPlayer", cachedPlayer },
						{ "accessToken", cachedToken },
						{ "method", "login" }
					};
					OnRGLoginComplete(cachedResponse);
				}
				else
				{
					// Removing before adding keeps repeated Login calls from registering the
					// handlers twice.
					RemoveRGWebviewListeners();
					AddRGWebviewListeners();
					
					string loginUrl = RxLaunchParameters.GetString("mobileLoginUrl");
					// The launch parameter overrides the built-in URL; null or empty falls back to
					// it.
					if (loginUrl == null || loginUrl == string.Empty)
					{
						loginUrl = "https://login.example/krApp/login";
					}
					
					// The device id is appended with the current getTimer value, e.g. id abc at
					// 5000 ms gives "?deviceId=abc&ts=5000"; the "tmp" channel never carries
					// is_new.
					dynamic deviceCredentials = RxAccountManager.instance.GetAccountCredentialsForChannel("tmp");
					if (deviceCredentials)
					{
						string deviceId = deviceCredentials["id"];
						if (deviceId != null)
						{
							loginUrl = loginUrl + "?deviceId=" + deviceId + "&ts=" + flash.utils.getTimer_fn.getTimer();
						}
					}
					
					RxTools.getInstance().webViewSetBorderHidden(true);
					// The page may scroll only on phones.
					RxTools.getInstance().webViewSetScrollingEnabled(engine.core.RxTarget.IsPhone());
					RxTools.getInstance().openWebView(loginUrl);
				}
			}
		
			// login via platform101XPWrapper
			else if (accountType == ACCOUNT_TYPE_101XP)
			{
				// The result comes back asynchronously through OnPlatform101XPAuthComplete.
				IPlatform101XPWrapper.instance.LogIn();
			}
			
			// invalidate cached player data
			if (game.building.RxBuildingManager.instance != null)
			{
				game.building.RxBuildingManager.instance.Reset();
			}
			
			// invalidate cached battle pet data
			if (game.battlepets.RxBattlePetsManager.instance != null)
			{
				game.battlepets.RxBattlePetsManager.instance.Reset();
			}
		}
		
		public override void RequestFBPublishPermissions (Delegate callback)
		{
			// Throttles the permission prompt: a request is attempted only when the stored count
			// is 0, every call adds one, and the count wraps to 0 at retry_count. With 100: call 1
			// requests (count 1), calls 2 to 100 are skipped, call 100 brings the count to 100 and
			// resets it, and call 101 requests again.
			dynamic countData = engine.core.RxSharedObject.GetData(PUBLISH_PERMISSION_CACHE_FILENAME);
			// A missing count converts to 0, so the very first call attempts the request.
			int requestCount = PlayScript.DynamicRuntime.PSConverter.ToInt(countData.requestCount);
			if (requestCount == 0)
			{	
				if (m_fb != null && m_fb.isSupported)
				{
					object accountData = GetAccount(ACCOUNT_TYPE_FACEBOOK);
					if (accountData != null && m_fb.isSessionOpen)
					{
						// The callback is answered later by OnRequestFBPublishPermisssionComplete;
						// the other branches answer at once with a null token and a reason.
						m_requestFBPublishPermissionCallback = callback;
			            Array permissions = new _Array(new string[] { "publish_actions" });
						m_fb.RequestWritePermissions(permissions, OnRequestFBPublishPermisssionComplete);
					}
					else if (callback != null)
					{
						callback.InvokeAction2(null, "Not logged into FB");
					}
				}
				else if (callback != null)
				{
					callback.InvokeAction2(null, "FB is not available on this device");
				}	
				// The count advances even when no request could be sent.
				requestCount++;
				//  Reset the counter, if we skipped this request too many times
				int retry_count = RxLaunchParameters.GetInt("fb_publish_permission_skip_retry_count");
				if (retry_count == 0)
				{
					retry_count = PUBLISH_PERMISSION_SKIP_RETY_COUNT;
				}
				if (requestCount >= retry_count)
				{
					requestCount = 0;
				}
				// Save the request count
				countData = engine.core.RxSharedObject.AcquireData(PUBLISH_PERMISSION_CACHE_FILENAME, false);
				if (countData != null)
				{
					countData.requestCount = requestCount;	
					engine.core.RxSharedObject.ReleaseData(PUBLISH_PERMISSION_CACHE_FILENAME, null, 0, true);
				}
			}
			else
			{
				// Skip this request and increment the skip count
				if (callback != null)
				{
					// A skip answers in the same (token, error) shape as a real request.
					callback.InvokeAction2(null, "Request Skipped.");
				}
				requestCount++;
				
				//  Reset the counter, if we skipped this request too many times
				int retry_count = RxLaunchParameters.GetInt("fb_publish_permission_skip_retry_count");
				if (retry_count == 0)
				{
					retry_count = PUBLISH_PERMISSION_SKIP_RETY_COUNT;
				}
				if (requestCount >= retry_count)
				{
					requestCount = 0;
				}
				// Save the count, since we have skipped this request	
				countData = engine.core.RxSharedObject.AcquireData(PUBLISH_PERMISSION_CACHE_FILENAME, false);
				if (countData != null)
				{
					countData.requestCount = requestCount;	
					engine.core.RxSharedObject.ReleaseData(PUBLISH_PERMISSION_CACHE_FILENAME, null, 0, true);
				}
			}
		}
		
		private void OnRequestFBPublishPermisssionComplete(string newAccessToken, string error = null)
		{
			if (m_requestFBPublishPermissionCallback != null)
			{
				m_requestFBPublishPermissionCallback.InvokeAction2(newAccessToken, error);
			}
			// Cleared after the call so a repeated completion cannot invoke it again.
			m_requestFBPublishPermissionCallback = null;
		}
		
		public override void RequestFBPermissions()
		{
			// try to get FB account
			if (m_fb != null && m_fb.isSupported)
			{
				object accountData = GetAccount(ACCOUNT_TYPE_FACEBOOK);
				if (accountData != null && m_fb.isSessionOpen)
				{
		            // Refreshed only with Facebook account data and an open session; otherwise
		            // m_fbPermissions keeps its old value.
		            m_fbPermissions = m_fb.GetPermissions();
				}
			}
		}
		
		public override void Logout(bool reload = true)
		{
			if (reload)
			{
				ShowWaitPopup("logout_wait_popup_message", "logout_wait_popup_title");
			}
			
			if (m_fb != null)
			{
				m_fb.closeSessionAndClearTokenInformation();
			}
			
			// Every provider is signed out, whatever the current account type.
			IPlatform101XPWrapper.instance.LogOut();
			
			// Only the current account's entry is cleared; the device_id entry stays.
			SetAccount(m_currentAccountType, null);
			m_currentAccountType = null;
			
			// Removes the cached RG token and player key so the next Init doesn't log back in
			// through RG.
			AuthCacheClear();
			
			// close any Social connections
			if (engine.social.RxSocial.instance != null)
			{
				engine.social.RxSocial.instance.Close();
			}
			
			// clear stored leaderboard ranks
			if (game.arena.RxArenaManager.instance != null)
			{
				game.arena.RxArenaManager.instance.ClearLeaderboardRanks();
			}

			// invalidate cached player data
			if (game.building.RxBuildingManager.instance != null)
			{
				game.building.RxBuildingManager.instance.Reset();
			}
			// invalidate cached battle pet data
			if (game.battlepets.RxBattlePetsManager.instance != null)
			{
				game.battlepets.RxBattlePetsManager.instance.Reset();
			}
			
			if (game.dailyloginbonus.RxDailyLoginBonusManager.instance != null)
			{
				game.dailyloginbonus.RxDailyLoginBonusManager.instance.Reset();
			}
			
			// skip reload during intro
			if (reload)
			{
				// The refresh comes last, after all cached state has been reset.
				RxMaster.RequestRefresh();
			}
		}
		
		public override bool IsLoggedIn()
		{
			return (m_currentAccountType != null); 
		}
		
		public override object GetAccount(string accountType)
		{
			object accountData = ((dynamic)m_accounts)[accountType];
			return accountData;	
		}
		
		protected override void SetAccount(string accountType, object data)
		{
			((dynamic)m_accounts)[accountType] = data;
		}
		
		public override string GetCurrentAccountType()
		{
			return m_currentAccountType;
		}
		
		/* --- FB --- */
		
		private void OnAppResumed(Event e)
		{
			// Removed on the first activate, so the timeout is armed once per Facebook login.
			NativeApplication.nativeApplication.removeEventListener("activate", OnAppResumed, false);
			
			if (m_loginTimeoutTimer != null)
			{
				m_loginTimeoutTimer.stop();
			}
			
			// check again after 10 seconds
			m_loginTimeoutTimer = new Timer(10000, 0);
			m_loginTimeoutTimer.addEventListener("TIMER", OnLoginTimeoutTimerTick, false, 0, false);
			m_loginTimeoutTimer.start();
		}
		
		private void OnLoginTimeoutTimerTick(TimerEvent e)
		{
			KillLoginTimeoutTimer();
			
			// Acts only if no login finished meanwhile: an open session counts as success,
			// otherwise it is reported as a cancel.
			if (m_currentAccountType == null)
			{
				if (m_fb.isSessionOpen)
				{
					OnFBLoginComplete(true, false);
				}
				else
				{
					LoginComplete(false, true);
				}
			}
		}
		
		private void KillLoginTimeoutTimer()
		{
			if (m_loginTimeoutTimer != null)
			{
				m_loginTimeoutTimer.stop();
				m_loginTimeoutTimer = null;
			}
		}
		
		private void OnFBLoginComplete(bool success, bool userCancelled, string error = null)
		{
			// Stops the timeout so it can't report a second result for the same login.
			KillLoginTimeoutTimer();
			
			if (success)
			{
				// The account type is set before the profile loads; LoginComplete(true) only
				// follows once "me" and then "me/friends" have returned.
				m_currentAccountType	= ACCOUNT_TYPE_FACEBOOK;	
			
				// request user account info
				if (m_fb != null)
				{
					m_fb.requestWithGraphPath("me", null, "GET", OnFBAccountLoaded);
				}
			}
			else
			{
				// The error string is logged only when non-empty.
				if (PlayScript.DynamicRuntime.PSConverter.ToBoolean(error))
				{
					RxLog.Warning("FB: login error", new _Object {{ "error", error }});
				}
				
				LoginComplete(false, userCancelled);
			}
		}
		
		virtual public void OnFBAccountLoaded(object data)
		{
			SetAccount(ACCOUNT_TYPE_FACEBOOK, data);
			RequestFBPermissions();
			
			// request friends list
			m_fb.requestWithGraphPath("me/friends", null, "GET", OnFBFriendsListLoaded);
		}
		
		private void OnFBFriendsListLoaded(dynamic data)
		{
			dynamic account = GetAccount(ACCOUNT_TYPE_FACEBOOK);
			if (account)
			{
				// The friend list from the response's data field is attached to the stored
				// Facebook account.
				account.friends = data.data;
			}
			
			// Reported as success even when no Facebook account is stored.
			LoginComplete(true, false);
		}
		
		/* --- RG --- */
		
		private void RemoveRGWebviewListeners()
		{
			RxTools.getInstance().removeEventListener(RxWebViewEvent.WEB_VIEW_OPENED, OnRGWebViewOpened, false);
			RxTools.getInstance().removeEventListener(RxWebViewEvent.WEB_VIEW_CLOSED, OnRGWebViewClosed, false);
			RxTools.getInstance().removeEventListener(RxWebViewEvent.WEB_VIEW_LOAD_COMPLETE, OnRGWebViewLoadComplete, false);
			RxTools.getInstance().removeEventListener(RxWebViewEvent.WEB_VIEW_LOAD_FAILED, OnRGWebViewLoadFailed, false);
		}
		
		private void AddRGWebviewListeners()
		{
			RxTools.getInstance().addEventListener(RxWebViewEvent.WEB_VIEW_OPENED, OnRGWebViewOpened, false, 0, false);
			RxTools.getInstance().addEventListener(RxWebViewEvent.WEB_VIEW_CLOSED, OnRGWebViewClosed, false, 0, false);
			RxTools.getInstance().addEventListener(RxWebViewEvent.WEB_VIEW_LOAD_COMPLETE, OnRGWebViewLoadComplete, false, 0, false);
			RxTools.getInstance().addEventListener(RxWebViewEvent.WEB_VIEW_LOAD_FAILED, OnRGWebViewLoadFailed, false, 0, false);
		}
		
		private void OnRGWebViewOpened(RxWebViewEvent e)
		{
		}
		
		private void OnRGWebViewClosed(RxWebViewEvent e)
		{
			// Only a close with context "cancel" ends the login; other closes leave the poll
			// running.
			if(e.context == "cancel")
			{
				StopRGLoginPollTimer();
				LoginComplete(false, true);
			}
		}
		
		private void OnRGWebViewLoadComplete(RxWebViewEvent e)
		{
			var url = e.url;
			
			// poll for login status when navigating within login flow
			if ((_String.indexOf(url, "login", 0) != -1) || _String.indexOf(url, "signup", 0) != -1)
			{
				StartRGLoginPollTimer();
			}
			
			// stop polling on other flows (privacy)
			else
			{
				StopRGLoginPollTimer();
			}
		}
		
		private void OnRGWebViewLoadFailed(RxWebViewEvent e)
		{
		}
		
		private void StartRGLoginPollTimer()
		{
			if (m_rgLoginPollTimer != null)
			{
				m_rgLoginPollTimer.stop();
			}
			
			// Polls every 300 ms; a restart stops the previous timer first.
			m_rgLoginPollTimer = new Timer(300, 0);
			m_rgLoginPollTimer.addEventListener("TIMER", OnRGLoginPollTimerTick, false, 0, false);
			m_rgLoginPollTimer.start();
		}
		
		private void StopRGLoginPollTimer()
		{
			if (m_rgLoginPollTimer != null)
			{
				m_rgLoginPollTimer.stop();
				m_rgLoginPollTimer.removeEventListener("TIMER", OnRGLoginPollTimerTick, false);
				m_rgLoginPollTimer = null;
			}
		}
		
		private void OnRGLoginPollTimerTick(TimerEvent e)
		{
			var code = "getLoginStatus()";
			// Asks the page's getLoginStatus(); the answer arrives as a JSON string.
			RxTools.getInstance().webViewExecuteJavascript(code, HandleWebviewJavascriptResult);
		}
		
		private void HandleWebviewJavascriptResult(string result)
		{
			// An empty answer, an unknown status, "error" or unparsable JSON leaves polling
			// running; success and both spellings of cancel stop it.
			if(result != null && result != string.Empty)
			{
				try
				{
					var data = JSON.parse(result);
					
					if (hasOwnProperty(data, "status"))
					{
						if (data.status == "success")
						{
							// Polling stops before completion so no further tick can report a
							// second result.
							StopRGLoginPollTimer();
							OnRGLoginComplete(data);
							RxTools.getInstance().closeWebView();
						}
						else if (data.status == "cancelled" || data.status == "canceled")
						{
							RxTools.getInstance().closeWebView();
							StopRGLoginPollTimer();
							LoginComplete(false, true);
						}
						else if (data.status == "error")
						{
							RxLog.Debug("RG.com Login Error", data);
						}
					}
				}
				catch (Error e)
				{
					RxLog.Debug("Error: Unable to Process RG.com login Javascript", new _Object {{ "error", e }});
				}
			}
		}
		
		
		private void OnRGLoginComplete(dynamic response)
		{
			// A null response or any status other than success falls through to the failure path.
			if (response)
			{
				if (response.status == "success")
				{
					RxLog.Debug("RG: Login Successful", new _Object {{ "response", response }});
					string rumPlayer = response.rumPlayer;
					string accessToken = response.accessToken;
					string method = response.method; // login or register
					
					// Persisting the token and player key lets the next Init log in without the
					// web view.
					AuthCachePut(RG_AUTH_TOKEN_KEY, accessToken);
					AuthCachePut(RG_RUM_PLAYER_GUKEY_KEY, rumPlayer);
					
					// The token is stored as "access_token" rather than "accessToken".
					var data = new _Object {
						{ "access_token", accessToken },
						{ "rumPlayer", rumPlayer },
						{ "method", method }
					};
					
					SetAccount(ACCOUNT_TYPE_RUMBLE, data);
					m_currentAccountType = ACCOUNT_TYPE_RUMBLE;
					
					LoginComplete(true);
					
					return;
				}
			}
			
			RxLog.Debug("RG: Login Failed", new _Object {{ "response", response }});
			LoginComplete(false);
		}
		
		/* 101XP */
		private void OnPlatform101XPAuthComplete(string userId, string token, string socialId, string socialChannel, string error)
		{
			// Both the user id and the token are required; the social fields are optional.
			if (userId != null && token != null)
			{
				AuthCachePut(PLATFORM101XP_AUTH_TOKEN_KEY, token);
				AuthCachePut(PLATFORM101XP_AUTH_ID_KEY, userId);
				
				dynamic data = new _Object {
					{ "access_token", token },
					{ "id", userId }
				};
				
				// if the user is logged in with a social channel, add that data also
				if (socialId != null) data.social_id = socialId;
				if (socialChannel != null) data.social_channel = socialChannel;
				
				SetAccount(ACCOUNT_TYPE_101XP, data);
				m_currentAccountType = ACCOUNT_TYPE_101XP;
				LoginComplete(true);
			}
			else
			{
				RxLog.Debug("101XP: Login Failed", new _Object {{ "error", error }});
				LoginComplete(false);
			}
		}
		
		private void OnLaunchParamsLoaded()
		{
			LoginComplete(true);
		}
		
		/* --- Manager Fn --- */
		
		private void LoginComplete(bool success, bool canceled = false)
		{
			// Success closes social connections, refreshes only if flagged, and then turns the
			// flag on for later logins; failure only hides the wait popup.
			if (success)
			{
				// close any social connections
				if (engine.social.RxSocial.instance != null)
				{
					engine.social.RxSocial.instance.Close();
				}
				
				if (m_reloadLaunchParams)
				{
					RxMaster.RequestRefresh();
				}
				m_reloadLaunchParams = true;
			}
			else
			{
				HideWaitPopup();
			}
			
			// message
			if (m_loginCallback != null)
			{
				// Cleared before the call so the callback can start a new Login without its own
				// callback being wiped.
				var c = m_loginCallback;
				m_loginCallback = null;
				c.InvokeAction2(success, canceled);
			}
		}
		
		public override void ShowInviteFriendsDialog(Delegate callback = null)
		{
			// Only Facebook accounts get a dialog; for any other case nothing happens and the
			// callback is not invoked.
			if (IsLoggedIn())
			{			
				if (GetCurrentAccountType() == ACCOUNT_TYPE_FACEBOOK)
				{
					ShowFBInviteFriendsDialog(callback);
				}
			}
		}

		private void ShowFBInviteFriendsDialog(Delegate callback = null)
		{
			m_friendInviteCallback = callback;
			if (m_fb != null)
			{
				dynamic dialogParams = new _Object { {"title","Invite Friends" }, {"message","Join me in ElraTo for real-time co-op action!" }};
				// An expired token or closed session is reopened first; a cancel or failure
				// answers the callback with null and shows no dialog.
				if (RxDate.IsABeforeB(m_fb.expirationTimestamp, RxDate.Now()) || !m_fb.isSessionOpen)
				{
					Array permissions = new _Array(new string[] { "basic_info", "email", "read_friendlists" });
					m_fb.openSessionWithReadPermissions(permissions, delegate(bool success, bool canceled, string error) {
					                                    	if (canceled)
					                                    	{
					                                    		if (m_friendInviteCallback != null)
																{
																	m_friendInviteCallback.InvokeAction1(null);
																	m_friendInviteCallback = null;
																}
					                                    	}
															else if (!success)
															{
																if (m_friendInviteCallback != null)
																{
																	m_friendInviteCallback.InvokeAction1(null);
																	m_friendInviteCallback = null;
																}
															}
															else 
															{
																// The dialog result goes to
																// OnFBInviteFriendsComplete.
																m_fb.dialog("apprequests", dialogParams, new Action<object>(OnFBInviteFriendsComplete), true);
															}
					                                    }, true);
				}
				else
				{
					m_fb.dialog("apprequests", dialogParams, new Action<object>(OnFBInviteFriendsComplete), true);
				}
			}
			else
			{
				if (m_friendInviteCallback != null)
				{
					m_friendInviteCallback.InvokeAction1(null);
				}
				m_friendInviteCallback = null;
			}
		}
		
		private void OnFBInviteFriendsComplete(dynamic data)
		{
			// Each occurrence of "to" in the params string counts as one invite, e.g.
			// "to[0]=1&to[1]=2" gives two, while a string containing "error_code" counts none.
			if (hasOwnProperty(data, "params"))
			{
				string paramStr = data.@params as string;
				if (paramStr != null && paramStr != "" && paramStr.IndexOf("error_code") == -1)
				{
					// count invites
					int indexCursor = 0;
					Array recipients = new Array();
					while (indexCursor != -1)
					{
						indexCursor = paramStr.IndexOf("to", indexCursor);
						if (indexCursor != -1)
						{
							// increment start to 2 past the found instance of "to" (guaranteed to be invite)
							indexCursor = indexCursor + 2;
							engine.RxAdTracking.TrackFriendInvite();
							// Only the length of recipients carries meaning; each entry is 0.
							recipients.push(0);
						}
					}
					
					// send game invite to backend to assign rewards
					game.ui.core.RxUI.OnGameInvitesSent("ios_facebook", recipients);
				}
			}
			
			// The callback gets the raw dialog data whether or not invites were counted.
			if (m_friendInviteCallback != null)
			{
				var c = m_friendInviteCallback;
				m_friendInviteCallback = null;
				c.InvokeAction1((object)data);
			}
		}
		
		private void ShowWaitPopup(string msgId, string titleId = null)
		{
			// Hiding first keeps at most one wait popup on screen.
			HideWaitPopup();
			
			m_waitPopup = new game.ui3d.controls.RxAlert();
			m_waitPopup.SetTitleId(titleId);
			m_waitPopup.SetMessageId(msgId);
			m_waitPopup.ToggleBusyIndicator(true);
			m_waitPopup.ConfigureButtonVisiblity();
			m_waitPopup.ShowModal();
		}
		
		private void HideWaitPopup()
		{
			if (m_waitPopup != null)
			{
				m_waitPopup.Hide();
			}
			m_waitPopup = null;
		}
		
		private object GetAuthCache()
		{
			// Loads the file once and copies each of its keys into a fresh object, so later reads
			// stay in memory until the cache is reset to null.
			if (!PlayScript.DynamicRuntime.PSConverter.ToBoolean(m_authCache))
			{
				object data = engine.core.RxSharedObject.GetData(AUTH_CACHE_FILENAME);
				
				m_authCache = new _Object();
				string key;
				foreach (object key_loopVar in PlayScript.Dynamic.KeyList(data))
				{
					key = Convert.ToString(key_loopVar);
					((dynamic)m_authCache)[key] = ((dynamic)data)[key];
				}
			}
			
			return m_authCache;
		}
		
		private void AuthCachePut(string key, string value)
		{
			dynamic data = engine.core.RxSharedObject.AcquireData(AUTH_CACHE_FILENAME);
			if (data != null)
			{
				// The file is always updated; the in-memory copy only if already loaded, since
				// otherwise the next GetAuthCache reads the new value from the file.
				data[key] = value;
				
				if (PlayScript.DynamicRuntime.PSConverter.ToBoolean(m_authCache))
				{
					((dynamic)m_authCache)[key] = value;
				}
				
				engine.core.RxSharedObject.ReleaseData(AUTH_CACHE_FILENAME, null, 0, true);
			}
		}
		
		private string AuthCacheGet(string key)
		{
			var cache = GetAuthCache();
			return ((dynamic)cache)[key];
		}
		
		private void AuthCacheClear()
		{
			// Acts only when the cache was loaded: it writes null for both RG keys, then drops the
			// copy so the next read reloads from the file.
			if (PlayScript.DynamicRuntime.PSConverter.ToBoolean(m_authCache))
			{
				AuthCachePut(RG_AUTH_TOKEN_KEY, null);
				AuthCachePut(RG_RUM_PLAYER_GUKEY_KEY, null);
				m_authCache = null;
			}
		}

		private bool HasSeenAccount (string id)
		{
			var history		= engine.core.RxSharedObject.GetData(MOBILE_ACCOUNT_HISTORY_FILENAME);
			// Any property with the id as its name counts as seen.
			var seenBefore	= (history != null && hasOwnProperty(history, id));
			
			return seenBefore;
		}
		
		private void SetHasSeenAccount (string id)
		{
			var history = engine.core.RxSharedObject.AcquireData(MOBILE_ACCOUNT_HISTORY_FILENAME);
			((dynamic)history)[id] = "true";
			
			engine.core.RxSharedObject.ReleaseData(MOBILE_ACCOUNT_HISTORY_FILENAME, null, 0, true);
		}
		
		public override object GetAccountCredentialsForChannel (string channelId)
		{
			// The device channel is never flagged new, and neither is an account created by
			// "register".
			var checkID = channelId != "tmp";
			
			var accountId = GetAccountIdForChannel(channelId);
			
			if (accountId != null)
			{
				dynamic channelData = null;
				dynamic account = GetAccount(accountId);
				if(PlayScript.DynamicRuntime.PSConverter.ToBoolean(account))
				{
					if (account.method == "register")
					{
						checkID = false;
					}
					
					RxLog.Debug("Account '" + channelId + "':");
					channelData = new _Object { { "channel", channelId } } ;
					string uniqueId = null;
					
					// Only whitelisted fields are copied; the unique id comes from the id or
					// rumPlayer field.
					foreach (object key in PlayScript.Dynamic.KeyList(account))
					{
						var k = Convert.ToString(key);
						
						// don't send PII
						if (ACCOUNT_KEYS.indexOf(k) == -1)
						{
							continue;
						}
						
						if (k == "id" || k == "user_id" || k == "rumPlayer")
						{
							uniqueId = account[k];
						}
						
						channelData[k] = account[key];
					}
					
					// E.g. a Facebook account with id 123 seen first gets is_new "true" and 123 is
					// recorded, so later calls omit is_new.
					if (!HasSeenAccount(uniqueId))
					{
						// add is_new field
						if (checkID)
						{
							channelData.is_new = "true";
							SetHasSeenAccount(uniqueId);
						}
					}
				}
				
				// With no stored account for the mapped type, this is null.
				return channelData;
			}
			
			return null;
		}
		
		private string GetAccountIdForChannel (string channelId)
		{
			return ((dynamic)s_channelAccountMap)[channelId];
		}
		
		public override bool OnBackKeyPressed()
		{
			var consumed = false;
			
			// if webview is open, close it and log in/out is canceled
			var isOpen = RxTools.getInstance().webViewIsOpen();
			// Back while the web view is open cancels the login and returns true so the key press
			// goes no further.
			if (isOpen)
			{
				RxTools.getInstance().closeWebView();
				StopRGLoginPollTimer();
				LoginComplete(false, true);
				
				consumed = true;
			}
			
			return consumed;
		}
	}
}
