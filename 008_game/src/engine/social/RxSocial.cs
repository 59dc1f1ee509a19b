/*
 * Keeps the client's social state (the local player, the friend list, recent party members, sent
 * and received friend requests, blocked and reported players, and referral data) and exposes it
 * through getters and RxSocialEvent dispatches. Every known player is cached as an RxFriend in one
 * key-to-friend map, which platform responses, transaction-server messages and party callbacks all
 * fill in and update. Open registers the handlers, creates the local player's entry, restores the
 * block list and starts a throttled friend-list load. When that load returns, it diffs the new
 * list against the previous one, then chains the invite, recent-party and stats requests.
 * Single-player lookups share one request per key, and the callbacks queued for that key are
 * replayed when the player's data arrives. Close clears the cached lists and maps so that a later
 * Open rebuilds them.
 */
using System;
using PlayScript;
using _root;
using flash.events;
using flash.net;
using engine.core;
using engine.network;
using game;
using game.constants;
using game.core;
using game.messages;
using game.messages.mission;
using game.messages.playerStats;
using game.messages.platform;
using game.messages.social;
using game.mission;
using game.network;
using game.telemetry;
using game.ui;
using game.ui.core;
using game.ui3d.controls;
using game.ui3d.core;
using String = _root.String;
using Array = _root.Array;
using Object = _root.Object;
using Math = _root.Math;
using Convert = PlayScript.DynamicRuntime.PSConverter;
using OutgoingMessage = engine.network.RxNetMessageBase;

namespace engine.social {
		/// <summary>
		/// Event source for social changes, reachable through the static instance that the most
		/// recently constructed object sets. Nearly all results arrive through asynchronous
		/// platform or transaction-server callbacks, so getters return whatever the last response
		/// left in the fields below.
		/// </summary>
		public class RxSocial : EventDispatcher {
		private const string FRIEND_REQUEST_URL = "/friends?fields=installed,name,first_name&game=";
		private static string s_graphURL;
		public const string OFFER_FRIENDSHIP_TYPE_PARTY_PORTRAIT = "party_portrait";
		public const string OFFER_FRIENDSHIP_TYPE_SCREEN_NAME = "screen_name";
		public const string OFFER_FRIENDSHIP_TYPE_RECENTLY_PLAYED = "recently_played";
		public const string OFFER_FRIENDSHIP_TYPE_SCORE_DIALOG = "score_dialog";
		public const string OFFER_FRIENDSHIP_TYPE_HERO_INSPECTOR = "hero_inspector";
		public const string OFFER_FRIENDSHIP_TYPE_CHAT = "chat_contextual";
		public const int MAX_CHARS_SCREEN_NAME = 20;
		private RxFriend m_localFriend;
		private Vector<RxFriend> m_friends;
		private Vector<RxFriend> m_uninstalledFriends;
		private Vector<RxFriend> m_recentPartyMembers;
		/// <summary>
		/// Cache of every RxFriend created so far, keyed by rum key, holding friends, the local
		/// player, recent party members and anyone looked up by key. GetFriendWithRumKey and the
		/// load callbacks are the only paths that add entries.
		/// </summary>
		private dynamic m_rumKeyToRxFriendMap;
		/// <summary>
		/// Set of installed-friend keys from the previous friend-list load, used to work out who
		/// was added and who was removed. It stays null until the first load, so that first load
		/// reports no new or removed friends.
		/// </summary>
		private dynamic m_friendRumKeyMap;
		/// <summary>
		/// Keys of online friends the player has already been shown; entries are dropped when the
		/// friend goes offline, so the friend counts as unseen again on the next login.
		/// </summary>
		private Vector<string> m_onlineFriendsSeen;
		/// <summary>
		/// Limits how often the friend list is requested; a refused request sets the pending flag
		/// below instead of being dropped.
		/// </summary>
		private RxRequestThrottle m_socialPlatformRequestThrottle;
		private bool m_isUpdateRequestPending;
		private bool m_friendsLoaded;
		/// <summary>
		/// Maps a rum key to an Array of {callback, params} objects waiting on one in-flight
		/// friend-data request for that key. Having the key present at all means a request is
		/// already pending.
		/// </summary>
		private dynamic m_friendRequestCallbacks;
		private Delegate m_updateAvatarCallback;
		private Delegate m_inviteByEmailCallback;
		private Delegate m_offerFriendshipCallback;
		private string m_offerType;
		/// <summary>
		/// Together with m_updateAvatarCallback, this acts as a busy flag that allows only one
		/// avatar update at a time; SendUpdateAvatarCallback clears it.
		/// </summary>
		private string m_requestedAvatarId;
		private string m_requestedTitle;
		/// <summary>
		/// Friends whose request this player sent and that is still open; it is re-sorted after
		/// changes and entries are removed when the request is accepted or declined.
		/// </summary>
		private Vector<RxFriend> m_sentInvites;
		/// <summary>
		/// Inbox items for incoming friend requests, collected while invites are parsed and handed
		/// to the inbox manager in one batch by SendInviteUpdateEvents.
		/// </summary>
		private Vector<RxSocial_InboxItem> m_queuedInboxMessages;
		private uint m_friendsReferred;
		/// <summary>
		/// Both maps are used as key sets, where only the presence of a rum key matters. Blocked
		/// keys are restored from local settings, while reported keys live only for the life of
		/// this object.
		/// </summary>
		private dynamic m_blockedPlayers;
		private dynamic m_reportedPlayers;
		private string m_referredByGukey;
		private string m_referredByScreenName;
		private static RxSocial s_instance;
		public static RxSocial instance {
			get { return s_instance; }
		}

		/// <summary>
		/// Registers this object as the shared instance, normalises the graph URL and subscribes to
		/// player-stat updates. It does not register transaction-server listeners, which Open adds.
		/// </summary>
		public RxSocial(string socialGraphURL) {

			m_queuedInboxMessages = new Vector<RxSocial_InboxItem>(0, false);
			m_blockedPlayers = Object_fn.Object();
			m_reportedPlayers = Object_fn.Object();
			m_referredByGukey = string.Empty;
			m_referredByScreenName = string.Empty;
			s_instance = this;
			s_graphURL = socialGraphURL;
			// A trailing slash is appended when it is missing, so a URL given as "host/api" is
			// stored as "host/api/", and later paths can be joined to it directly.
			if (String.charAt(s_graphURL, (String.get_length(s_graphURL) - 1)) != "/") {
				s_graphURL += "/";
			}

			m_socialPlatformRequestThrottle = new RxRequestThrottle(1000, null);
			m_friendRequestCallbacks = Object_fn.Object();
			m_rumKeyToRxFriendMap = Object_fn.Object();
			m_sentInvites = new Vector<RxFriend>(0, false);
			m_onlineFriendsSeen = new Vector<string>(0, false);
			m_friends = new Vector<RxFriend>(0, false);
			m_uninstalledFriends = new Vector<RxFriend>(0, false);
			flash.system.Security.loadPolicyFile("https://fbcdn-profile-a.akamaihd.net/crossdomain.xml");
			// Per-player stat changes mark the matching cached friend as changed, and a batch
			// update with changes refreshes the party panel.
			RxPlayerStatsManager.instance.AddListener(new Action<RxPlayerStats_Data>(OnPlayerStatChange));
			RxPlayerStatsManager.instance.AddUpdateListener(new Action<bool>(OnPlayerStats));
		}

		public virtual string GetGraphURL() {

			return s_graphURL;
		}

		/// <summary>
		/// Only players already cached are notified; this lookup never creates an entry or starts a
		/// load.
		/// </summary>
		public virtual void OnPlayerStatChange(RxPlayerStats_Data item) {

			RxFriend friend = instance.GetFriendWithRumKey(item.playerId);
			if (friend != null) {
				friend.RegisterPlayerStatsChange();
			}
		}

		/// <summary>
		/// Called from Open. It routes avatar changes, social notifications (which trigger a friend
		/// reload), referral counts, screen-name lookups and referral creation to this object.
		/// </summary>
		public virtual void AddTransactionServerListeners() {

			RxTransactionServer.instance.AddListener(RxPlatform_PlayerAvatarUpdated.messageId, new Action<RxPlatform_PlayerAvatarUpdated>(OnPlayerAvatarUpdated));
			RxTransactionServer.instance.AddListener(RxPlatform_SocialAONotification.messageId, new Action<RxPlatform_SocialAONotification>(RequestPlatformSocialUpdate));
			RxTransactionServer.instance.AddListener(RxSocial_FriendsReferredUpdateMessage.messageId, new Action<RxSocial_FriendsReferredUpdateMessage>(OnFriendsReferredUpdate));
			RxTransactionServer.instance.AddListener(RxSocial_GetAccountsByScreenNameResponseMessage.messageId, new Action<RxSocial_GetAccountsByScreenNameResponseMessage>(OnGetAccountsByScreenNameResponse));
			RxTransactionServer.instance.AddListener(RxSocial_ReferralCreatedMessage.messageId, new Action<RxSocial_ReferralCreatedMessage>(OnReferredByUpdate));
		}

		/// <summary>
		/// Called from Close to detach the avatar-update and social-notification handlers added by
		/// AddTransactionServerListeners.
		/// </summary>
		private void ClearTransactionServerListeners() {

			RxTransactionServer.instance.RemoveListener(RxPlatform_PlayerAvatarUpdated.messageId, new Action<RxPlatform_PlayerAvatarUpdated>(OnPlayerAvatarUpdated));
			RxTransactionServer.instance.RemoveListener(RxPlatform_SocialAONotification.messageId, new Action<RxPlatform_SocialAONotification>(RequestPlatformSocialUpdate));
		}

		public static bool ShouldPartyInterfaceBeVisible() {

			return !RxUI.IsGameLoading() && !RxUI.IsWelcomeScreenVisible() && RxMaster.GetMapName() != "b01m001" && !RxMaster.IsInPetRaid();
		}

		public static bool SocialDebugEnabled() {

			return RxLaunchParameters.GetInt("socialDebug") == 1;
		}

		private void OnPlayerStats(bool isChanged) {

			if (isChanged) {
				RxUI.UpdatePartyPanel();
			}
		}

		/// <summary>
		/// Caps how many recipients one invite request may carry: 25 when the browser name contains
		/// "MSIE", otherwise 50.
		/// </summary>
		public static uint GetMaxFacebookInviteRequests() {

			string browserName = RxBrowserInfo.GetName();
			if (String.indexOf(browserName, "MSIE", 0) != -1) {
				return 25;
			}
			return 50;
		}

		public virtual Vector<RxFriend> GetFriends() {

			return m_friends;
		}

		public virtual Vector<RxFriend> GetUninstalledFriends() {

			return m_uninstalledFriends;
		}

		/// <summary>
		/// The loop stops at the first friend with status 0 instead of filtering. This relies on
		/// m_friends being sorted by FriendListCompareFunction, which puts online friends (status
		/// 1) before all others.
		/// </summary>
		public virtual Vector<RxFriend> GetOnlineFriends() {

			if (m_friends == null) {
				return null;
			}
			RxFriend friend;
			Vector<RxFriend> onlineFriends = new Vector<RxFriend>(0, false);
			for (int i = 0; i < m_friends.length; i++) {
				friend = m_friends[i];
				if (friend.GetOnlineStatus() == 0) {
					break;
				}
				onlineFriends.push(friend);
			}
			return onlineFriends;
		}

		public virtual RxFriend GetLocalFriend() {

			return m_localFriend;
		}

		/// <summary>
		/// Plain lookup by default. With createAndLoad it also inserts an empty RxFriend holding
		/// just the key, and requests its data if it is not loaded yet, so callers get a non-null
		/// object at once while the details arrive later through loadCallback.
		/// </summary>
		public virtual RxFriend GetFriendWithRumKey(string rumKey, bool createAndLoad = false, Delegate loadCallback = null, Array callbackParams = null, string caller = null) {

			RxFriend friend = m_rumKeyToRxFriendMap[rumKey];
			if (createAndLoad) {
				if (friend == null) {
					friend = new RxFriend();
					friend.SetRumKey(rumKey);
					m_rumKeyToRxFriendMap[rumKey] = friend;
				}
				if (!friend.IsLoaded()) {
					LoadFriendData(rumKey, loadCallback, callbackParams, caller, true);
				}
			}
			return friend;
		}

		/// <summary>
		/// Scans the whole cache, not just the friend list, and returns the first exact,
		/// case-sensitive screen-name match; a null or empty name returns null without scanning.
		/// </summary>
		public virtual RxFriend GetFriendByScreenName(string screenName) {

			if (screenName == null || String.get_length(screenName) == 0) {
				return null;
			}
			RxFriend friend;
			foreach (var entry in m_rumKeyToRxFriendMap) {
				friend = (RxFriend)m_rumKeyToRxFriendMap[entry];
				if (screenName == friend.GetScreenName()) {
					return friend;
				}
			}
			return null;
		}

		public virtual int GetNumberOfFriends() {

			return Convert.ToInt((m_friends == null ? (object)0 : (object)m_friends.length));
		}

		/// <summary>
		/// Counts friends whose status is exactly 1 (online).
		/// </summary>
		public virtual int GetNumberOfFriendsOnline() {

			int numOnline = 0;
			RxFriend friend;
			foreach (RxFriend entry in m_friends) {
				friend = entry;
				if (friend.GetOnlineStatus() == 1) {
					numOnline++;
				}
			}
			return numOnline;
		}

		/// <summary>
		/// Unseen means online but not yet recorded by MarkOnlineFriendsAsSeen. For example, three
		/// friends online with one already marked returns 2.
		/// </summary>
		public virtual int GetNumberOfUnseenFriendsOnline() {

			int numOnline = 0;
			RxFriend friend;
			foreach (RxFriend entry in m_friends) {
				friend = entry;
				if (friend.GetOnlineStatus() == 1 && m_onlineFriendsSeen.indexOf(friend.GetRumKey()) == -1) {
					numOnline++;
				}
			}
			return numOnline;
		}

		/// <summary>
		/// Records every currently online friend, so GetNumberOfUnseenFriendsOnline drops to 0
		/// until someone new comes online or a marked friend goes offline and returns.
		/// </summary>
		public virtual void MarkOnlineFriendsAsSeen() {

			RxFriend friend;
			foreach (RxFriend entry in m_friends) {
				friend = entry;
				if (friend.GetOnlineStatus() == 1 && m_onlineFriendsSeen.indexOf(friend.GetRumKey()) == -1) {
					m_onlineFriendsSeen.push(friend.GetRumKey());
				}
			}
		}

		public virtual Vector<RxFriend> GetRecentPartyList() {

			return m_recentPartyMembers;
		}

		/// <summary>
		/// False when the recent party list has not been received yet; otherwise a linear search by
		/// key.
		/// </summary>
		public virtual bool HasRecentlyPlayedWithUser(string rumKey) {

			if (m_recentPartyMembers == null) {
				return false;
			}
			RxFriend recentFriend;
			foreach (RxFriend entry in m_recentPartyMembers) {
				recentFriend = entry;
				if (recentFriend.GetRumKey() == rumKey) {
					return true;
				}
			}
			return false;
		}

		/// <summary>
		/// Sent only when the local player has an "fb" network profile. The explicit flag travels
		/// as an unsigned 1 for true and 0 for false.
		/// </summary>
		public virtual void TriggerOpenGraphStory(string storyId, bool @explicit) {

			if (m_localFriend == null || !m_localFriend.HasNetworkProfile("fb")) {
				return;
			}
			RxSocial_TriggerOpenGraphStory networkMessage = new RxSocial_TriggerOpenGraphStory();
			networkMessage.storyId = storyId;
			networkMessage.@explicit = (uint)(!@explicit ? 0 : 1);
			RxTransactionServer.instance.SendMessage((OutgoingMessage)networkMessage);
		}

		/// <summary>
		/// A player can be reported once per session, because ReportPlayerInternal records each key
		/// in m_reportedPlayers.
		/// </summary>
		public virtual bool CanReportPlayer(string rumKey) {

			return !Dynamic.hasOwnProperty(m_reportedPlayers, rumKey);
		}

		/// <summary>
		/// Acts only on a cached, loaded player. With showUI, a confirmation alert carries the
		/// friend and panel id as its data and does not auto-close, so its handler can reuse the
		/// same alert to show the result.
		/// </summary>
		public virtual void ReportPlayer(string rumKey, string panelId, bool showUI = true) {

			RxFriend friend = GetFriendWithRumKey(rumKey);
			if (friend != null && friend.IsLoaded()) {
				if (showUI) {
					RxAlert alert = new RxAlert();
					alert.ConfigureButtonVisiblity(true, true, false, false, 1);
					alert.SetAcceptButtonLabel("dialog_inspector_report_abuse");
					alert.SetTitleId("dialog_report_player_title");
					alert.SetMessageId("dialog_report_player_message", Array_fn.Array(friend.GetUILabel(true)));
					alert.SetButtonClickCallback(new Action<RxAlert, int>(OnReportAbuseConfirmationButtonClicked));
					alert.SetAutoCloseOnButtonClick(false);
					alert.SetData(Object_fn.Object("friend", friend, "panelId", panelId));
					alert.ShowModal();
				}
				else {
					ReportPlayerInternal(rumKey, panelId);
				}
			}
		}

		/// <summary>
		/// Result 0 is the accept button. On accept, the report is filed and the open alert is
		/// turned into a single-button success message whose click simply hides it; any other
		/// result closes the alert.
		/// </summary>
		private void OnReportAbuseConfirmationButtonClicked(RxAlert alert, int result) {

			RxFriend friend = null;
			if (result == 0) {
				string label = string.Empty;
				string panelId = null;
				dynamic data = alert.GetData();
				if (Convert.ToBoolean(data)) {
					friend = data.friend;
					panelId = data.panelId;
				}
				if (friend != null) {
					label = friend.GetUILabel(true);
				}
				instance.ReportPlayerInternal(friend.GetRumKey(), panelId);
				alert.ConfigureButtonVisiblity(true, false, false, false, 0);
				alert.SetAcceptButtonLabel("LABEL_OK");
				alert.SetMessageId("dialog_report_player_message_success", Array_fn.Array(label));
				alert.SetButtonClickCallback(new Action<RxAlert, int>(OnAlertConfirmed));
			}
			else {
				alert.Hide();
			}
		}

		/// <summary>
		/// Records the key, sends complaint telemetry and notifies listeners; a repeated report of
		/// the same key does nothing.
		/// </summary>
		private void ReportPlayerInternal(string rumKey, string panelId) {

			if (CanReportPlayer(rumKey)) {
				m_reportedPlayers[(rumKey)] = true;
				RxTelemetry.SendPlayerComplaintEvent(panelId, "report_abuse", rumKey);
				if (hasEventListener("playerReported")) {
					dispatchEvent(new RxSocialEvent("playerReported", false, false, null, false, rumKey));
				}
			}
		}

		/// <summary>
		/// Rebuilds the in-memory block set from local settings. When the block feature launch
		/// parameter is off, GetBlockedPlayers returns null and the set stays empty.
		/// </summary>
		private void RetrieveBlockedPlayers() {

			m_blockedPlayers = Object_fn.Object();
			Array blockedPlayers = GetBlockedPlayers();
			if (blockedPlayers != null) {
				string rumKey;
				foreach (var entry in blockedPlayers) {
					rumKey = Convert.ToString(entry);
					m_blockedPlayers[(rumKey)] = true;
				}
			}
		}

		public virtual Array GetBlockedPlayers() {

			if (RxLaunchParameters.GetBoolean("blockFeatureEnabled")) {
				return RxLocalSettings.GetArray("blockList");
			}
			return null;
		}

		/// <summary>
		/// Same confirm-then-act flow as ReportPlayer, but the confirmed action adds the player to
		/// the saved block list.
		/// </summary>
		public virtual void BlockPlayer(string rumKey, string panelId, bool showUI = true) {

			RxFriend friend = GetFriendWithRumKey(rumKey);
			if (friend != null && friend.IsLoaded()) {
				if (showUI) {
					RxAlert alert = new RxAlert();
					alert.ConfigureButtonVisiblity(true, true, false, false, 1);
					alert.SetAcceptButtonLabel("dialog_inspector_block");
					alert.SetTitleId("dialog_block_player_title");
					alert.SetMessageId("dialog_block_player_message", Array_fn.Array(friend.GetUILabel(true)));
					alert.SetButtonClickCallback(new Action<RxAlert, int>(OnBlockConfirmationButtonClicked));
					alert.SetAutoCloseOnButtonClick(false);
					alert.SetData(Object_fn.Object("friend", friend, "panelId", panelId));
					alert.ShowModal();
				}
				else {
					BlockPlayerInternal(rumKey, panelId);
				}
			}
		}

		private void OnBlockConfirmationButtonClicked(RxAlert alert, int result) {

			RxFriend friend = null;
			if (result == 0) {
				string label = string.Empty;
				string panelId = null;
				dynamic data = alert.GetData();
				if (Convert.ToBoolean(data)) {
					friend = data.friend;
					panelId = data.panelId;
				}
				if (friend != null) {
					label = friend.GetUILabel(true);
				}
				instance.BlockPlayerInternal(friend.GetRumKey(), panelId);
				alert.ConfigureButtonVisiblity(true, false, false, false, 0);
				alert.SetAcceptButtonLabel("LABEL_OK");
				alert.SetMessageId("dialog_block_player_message_success", Array_fn.Array(label));
				alert.SetButtonClickCallback(new Action<RxAlert, int>(OnAlertConfirmed));
			}
			else {
				alert.Hide();
			}
		}

		/// <summary>
		/// Updates the in-memory set and appends the key to the "blockList" array in local
		/// settings, creating the array when none is saved. Telemetry is sent only when a panel id
		/// is given.
		/// </summary>
		private void BlockPlayerInternal(string rumKey, string panelId) {

			if (!IsPlayerBlocked(rumKey)) {
				Array blockedPlayers = RxLocalSettings.GetArray("blockList");
				if (blockedPlayers == null) {
					blockedPlayers = Array_fn.Array();
				}
				m_blockedPlayers[(rumKey)] = true;
				blockedPlayers.push(rumKey);
				RxLocalSettings.SetArray("blockList", blockedPlayers);
				if (panelId != null) {
					RxTelemetry.SendPlayerComplaintEvent(panelId, "block", rumKey);
				}
				if (hasEventListener("playerBlocked")) {
					dispatchEvent(new RxSocialEvent("playerBlocked", false, false, null, false, rumKey));
				}
			}
		}

		/// <summary>
		/// Blocks directly without a dialog; with the default null panel id no complaint telemetry
		/// is sent.
		/// </summary>
		public virtual void DEBUG_BlockPlayer(string rumKey, string panelId = null) {

			BlockPlayerInternal(rumKey, panelId);
		}

		private void OnAlertConfirmed(RxAlert alert, int result) {

			alert.Hide();
		}

		/// <summary>
		/// Clears both the in-memory set and the saved list, so the unblocking persists.
		/// </summary>
		public virtual void UnblockAllPlayers() {

			m_blockedPlayers = Object_fn.Object();
			RxLocalSettings.SetArray("blockList", Array_fn.Array());
		}

		public virtual bool IsPlayerBlocked(string rumKey) {

			return Dynamic.hasOwnProperty(m_blockedPlayers, rumKey);
		}

		/// <summary>
		/// Collects social ids from at most GetMaxFacebookInviteRequests friends and sends one
		/// request to all of them through the external interface, with the local player's label in
		/// the message.
		/// </summary>
		public virtual void SendGameInvitesToFriends(Vector<RxFriend> friends) {

			if (friends == null) {
				return;
			}
			string socialId;
			RxFriend friend;
			string logMessage;
			Vector<string> allFriendIds = new Vector<string>(0, false);
			int resultsCount;
			int i;
			// The cap applies to the friends examined, not to the ids collected: with 60 friends
			// in a non-IE browser only the first 50 are read, and friends without a social id are
			// skipped without being replaced.
			for (resultsCount = Convert.ToInt(Math.min((double)friends.length, (double)(GetMaxFacebookInviteRequests()))), i = 0; i < resultsCount; i++) {
				friend = friends[i];
				socialId = friend.GetSocialId();
				if (socialId != null) {
					allFriendIds.push(socialId);
				}
			}
			RxFriend localFriend = GetLocalFriend();
			logMessage = allFriendIds.join(",");
			RxExternalInterface.sendFbRequestToRecipients(localFriend.GetUILabel(true) + " would like to play ElraTo with you!", logMessage);
			RxLog.Debug("Send Game invites to: " + logMessage, null);
		}

		/// <summary>
		/// The response's "to" list holds the social ids that actually received the invite; those
		/// friends are removed from the uninstalled list so they are not offered again, and the UI
		/// is told who was invited.
		/// </summary>
		public virtual void OnSendGameInviteRequestResult(bool success, dynamic response) {

			if (success) {
				Array results = response.to;
				if (results != null && results.length > 0) {
					dynamic resultsLookup = Object_fn.Object();
					string sentId;
					RxFriend friend;
					int itIndex;
					foreach (var entry in results) {
						sentId = Convert.ToString(entry);
						resultsLookup[(sentId)] = 1;
					}
					// The index is stepped back after each splice so that the element shifted into
					// the removed slot is not skipped.
					for (itIndex = 0; itIndex < m_uninstalledFriends.length; itIndex++) {
						friend = m_uninstalledFriends[itIndex];
						if (resultsLookup[friend.GetSocialId()]) {
							m_uninstalledFriends.splice(itIndex, 1);
							itIndex--;
						}
					}
					RxLog.Info("Game invites sent to " + results.join(", "), null);
					RxUI.OnGameInvitesSent("facebook", results);
				}
				return;
			}
			RxLog.Info("Failed to send game invites!", null);
		}

		/// <summary>
		/// Returns at once while another update is in flight. A changed screen name is first sent
		/// to the platform, and the avatar is sent only if that succeeds; otherwise the avatar is
		/// sent right away.
		/// </summary>
		public virtual void UpdatePlayerAvatar(string screenName, string avatarId, string currentTitle, Delegate updateCallback) {

			if (m_updateAvatarCallback != null || m_requestedAvatarId != null) {
				return;
			}
			m_updateAvatarCallback = updateCallback;
			m_requestedAvatarId = avatarId;
			m_requestedTitle = currentTitle;
			if (screenName != null && screenName != m_localFriend.GetScreenName()) {
				RxPlatform.UpdateRumPlayer(m_localFriend.GetRumKey(), screenName, new Action<object, URLVariables, int>(OnUpdateRumPlayerResponse));
			}
			else {
				DoAvatarUpdate(m_requestedAvatarId, m_requestedTitle);
			}
		}

		/// <summary>
		/// On a successful rename, it updates the missions and the local player's screen name from
		/// the returned object, then continues with the avatar update. Failures report the
		/// platform's error text through the update callback.
		/// </summary>
		private void OnUpdateRumPlayerResponse(object ret, URLVariables variables, int status) {

			if (ret == null) {
				SendUpdateAvatarCallback(false, "request returned null object");
			}
			else {
				if (((dynamic)(ret)).success == true) {
					RxMissionManager.instance.HandleChangedScreenName();
					dynamic obj = ((dynamic)(ret)).@object;
					if (m_localFriend != null) {
						m_localFriend.SetScreenName(((dynamic)(obj)).screenName);
					}
					DoAvatarUpdate(m_requestedAvatarId, m_requestedTitle);
				}
				else {
					bool success = false;
					SendUpdateAvatarCallback(success, ((dynamic)(ret)).errorText);
				}
			}
		}

		/// <summary>
		/// Sends the new avatar id, writes it into the local stats cache at once so the UI shows it
		/// before any server echo, reports success, then stores the class title on the local
		/// player.
		/// </summary>
		private void DoAvatarUpdate(string avatarId, string titleStr) {

			RxPlatform_UpdateAvatar message = new RxPlatform_UpdateAvatar();
			message.avatarId = avatarId;
			RxTransactionServer.instance.SendMessage(message);
			UpdateAvatarIdForPlayer(RxUserCredentials.GetID(), avatarId);
			if (m_updateAvatarCallback != null) {
				SendUpdateAvatarCallback(true, null);
			}
			if (m_localFriend != null) {
				m_localFriend.SetCurrentClassTitle(titleStr);
			}
		}

		/// <summary>
		/// Only players whose stats are already cached are updated; the matching friend is flagged
		/// so views redraw.
		/// </summary>
		private void UpdateAvatarIdForPlayer(string rumKey, string avatarId) {

			RxPlayerStats_Data stats = RxPlayerStatsManager.instance.Get(rumKey);
			if (stats != null) {
				stats.avatarId = avatarId;
				RxFriend friend = GetFriendWithRumKey(stats.playerId);
				if (friend != null) {
					friend.RegisterPlayerStatsChange();
				}
			}
		}

		/// <summary>
		/// Another player's avatar changed, so their cached stats are patched, their full friend
		/// data is reloaded and the party panel is redrawn.
		/// </summary>
		private void OnPlayerAvatarUpdated(RxPlatform_PlayerAvatarUpdated msg) {

			UpdateAvatarIdForPlayer(msg.player, msg.avatarId);
			LoadFriendData(msg.player, null, null, "OnPlayerAvatarUpdated", true);
			RxUI.UpdatePartyPanel();
		}

		/// <summary>
		/// Invokes the stored callback once and then drops it, and always clears the requested
		/// avatar id, which releases the single-update guard in UpdatePlayerAvatar.
		/// </summary>
		private void SendUpdateAvatarCallback(bool success, string error) {

			if (m_updateAvatarCallback != null) {
				((dynamic)m_updateAvatarCallback)(success, error);
				m_updateAvatarCallback = null;
			}
			m_requestedAvatarId = null;
			RxUI.UpdatePartyPanel();
		}

		private void RetrieveRecentPartyMemberList() {

			RxPartyManager.instance.RequestRecentPlayersList();
		}

		/// <summary>
		/// Replaces the recent-party list with the given keys. Players already cached and loaded
		/// are added at once; the others are loaded and appended by OnRecentFriendLoaded when their
		/// data arrives, so the list can grow after this returns.
		/// </summary>
		public virtual void OnPartyRecentPlayers(Vector<string> recentPlayerIDs) {

			if (m_recentPartyMembers == null) {
				m_recentPartyMembers = new Vector<RxFriend>(0, false);
			}
			else {
				m_recentPartyMembers.length = 0;
			}
			RxFriend recentFriend;
			string recentPlayerId;
			foreach (string entry in recentPlayerIDs) {
				recentPlayerId = entry;
				recentFriend = GetFriendWithRumKey(recentPlayerId);
				if (recentFriend != null && recentFriend.IsLoaded()) {
					m_recentPartyMembers.push(recentFriend);
				}
				else {
					LoadFriendData(recentPlayerId, new Action<RxFriend>(OnRecentFriendLoaded), null, "OnPartyRecentPlayers", true);
				}
			}
			m_recentPartyMembers.sort(new Func<RxFriend, RxFriend, int>(FriendListCompareFunction));
			RxUI.UpdatePartyPanel();
		}

		/// <summary>
		/// Appends a late-loading recent player and re-sorts so the list keeps the online, level,
		/// name order.
		/// </summary>
		private void OnRecentFriendLoaded(RxFriend friend) {

			m_recentPartyMembers.push(friend);
			m_recentPartyMembers.sort(new Func<RxFriend, RxFriend, int>(FriendListCompareFunction));
			RxUI.UpdatePartyPanel();
		}

		/// <summary>
		/// Queues the callback under the key and sends a request only for the first caller; later
		/// callers for the same key wait on that one request. A null key invokes the callback with
		/// null at once.
		/// </summary>
		public virtual void LoadFriendData(string rumKey, Delegate callback = null, Array @params = null, string caller = null, bool loadRumPlayerOnFail = true) {

			if (SocialDebugEnabled() && caller != null) {
				RxLog.Info("RxSocial: LoadFriendData called from: " + caller, null);
			}
			if (rumKey == null) {
				if (callback != null) {
					((dynamic)callback)(null);
				}
				return;
			}
			// The presence check is taken before the queue is created, because creating the queue
			// makes the key present.
			bool alreadyPending = Dynamic.hasOwnProperty(m_friendRequestCallbacks, rumKey);
			Array callbackList = m_friendRequestCallbacks[(rumKey)];
			if (callbackList == null) {
				callbackList = Array_fn.Array();
				m_friendRequestCallbacks[(rumKey)] = callbackList;
			}
			callbackList.push(Object_fn.Object("callback", callback, "params", @params));
			if (!alreadyPending) {
				MakeRequest(rumKey, null, new Action<dynamic, dynamic>((data, fail) => {

					if (Convert.ToBoolean(data)) {
						string rumKey_callback = rumKey;
						if (Dynamic.hasOwnProperty(data, "success")) {
							// A response with success set to false means the social lookup found
							// no linked account; when allowed, the game's own player record is
							// loaded instead, and OnRumPlayerLoaded feeds it into the same
							// completion path.
							if (!data.success) {
								if (loadRumPlayerOnFail) {
									RxLog.Debug("RxSocial: " + rumKey_callback + " does not have a facebook account.  Loading rumPlayer object.", null);
									RxPlatform.LoadRumPlayer(rumKey_callback, new Action<object, URLVariables, int>(OnRumPlayerLoaded));
								}
								return;
							}
						}
						OnSingleFriendLoadedFB(data, fail);
					}
					else {
						// On a null response the queue for this key is dropped without invoking
						// its callbacks, so the next LoadFriendData for the key starts a fresh
						// request.
						RxLog.Error("RxSocial: Platform returned null response for social query", "requestUrl: " + RxPlatform.GetPlatformURL() + "social/" + rumKey);
						m_friendRequestCallbacks[(rumKey)] = null;
						Support.Delete(m_friendRequestCallbacks, rumKey);
					}
				}));
			}
		}

		public virtual void LoadRumPlayer(string playerRumKey) {

			RxPlatform.LoadRumPlayer(playerRumKey, new Action<object, URLVariables, int>(OnRumPlayerLoaded));
		}

		/// <summary>
		/// Wraps a successfully loaded player record as {rumPlayer, installed: true}, the shape
		/// OnSingleFriendLoadedFB expects, so both load paths share one completion handler.
		/// </summary>
		private void OnRumPlayerLoaded(object ret, URLVariables variables, int status) {

			if (ret != null && ((dynamic)(ret)).success == true) {
				dynamic createObject = Object_fn.Object();
				var rumPlayer = ((dynamic)(ret)).@object;
				if (Convert.ToBoolean(rumPlayer)) {
					createObject.rumPlayer = ((dynamic)(ret)).@object;
					createObject.installed = true;
					OnSingleFriendLoadedFB(createObject, null);
				}
				else {
					RxLog.Error("Platform returned an invalid rum player object");
				}
			}
			else {
				RxLog.Error("Failed to load rum player");
			}
		}

		/// <summary>
		/// Builds a friend from a response that has a rumPlayer field and no error field, caches it
		/// (replacing any placeholder for that key), then runs every callback queued for the key.
		/// </summary>
		private void OnSingleFriendLoadedFB(object data, object fail) {

			RxFriend friend;
			string rumKey = null;
			if (Convert.ToBoolean(data) && Dynamic.hasOwnProperty(data, "rumPlayer") && !Dynamic.hasOwnProperty(data, "error")) {
				friend = RxFriend.CreateFriendFromObjectFB(data, true, false);
				if (friend != null) {
					rumKey = friend.GetRumKey();
					m_rumKeyToRxFriendMap[(friend.GetRumKey())] = friend;
				}
				// Queued callbacks run only when the loaded key is not the local player's own ID.
				if (Convert.ToBoolean(rumKey) && rumKey != RxUserCredentials.GetID()) {
					Delegate singleCallback;
					Array callbackParams;
					Array singleCallbackList = m_friendRequestCallbacks[(rumKey)];
					if (singleCallbackList != null) {
						for (int currentCallback = 0; currentCallback < singleCallbackList.length; currentCallback++) {
							dynamic callbackObject = Convert.UntypedToObject(singleCallbackList[currentCallback]);
							singleCallback = (Delegate)Convert.UntypedToObject((callbackObject != null ? callbackObject.callback : null));
							callbackParams = (Array)Convert.UntypedToObject((callbackObject != null ? callbackObject.@params : null));
							if (singleCallback != null) {
								if (callbackParams == null) {
									((dynamic)singleCallback)(friend);
								}
								else {
									// Stored params are passed after the friend, so params [a, b]
									// produce the call callback(friend, a, b).
									callbackParams = Array_fn.Array(friend).concat(callbackParams);
									Function.apply(singleCallback, null, callbackParams);
								}
							}
						}
					}
					m_friendRequestCallbacks[(rumKey)] = null;
					Support.Delete(m_friendRequestCallbacks, rumKey);
					RxUI.UpdatePartyPanel();
				}
			}
			else {
				if (RxUserCredentials.GetChannel() != "local") {
					RxLog.Error("RxSocial: Error loading individual friend data");
				}
			}
		}

		/// <summary>
		/// Same completion flow as OnSingleFriendLoadedFB, but the friend is built with
		/// RxFriend.CreateFriendFromObject and its extra argument.
		/// </summary>
		private void OnSingleFriendLoaded(object data, object fail) {

			RxFriend friend;
			string rumKey = null;
			if (Convert.ToBoolean(data) && Dynamic.hasOwnProperty(data, "rumPlayer") && !Dynamic.hasOwnProperty(data, "error")) {
				friend = RxFriend.CreateFriendFromObject(data, true, false, true);
				if (friend != null) {
					rumKey = friend.GetRumKey();
					m_rumKeyToRxFriendMap[(friend.GetRumKey())] = friend;
				}
				if (Convert.ToBoolean(rumKey) && rumKey != RxUserCredentials.GetID()) {
					Delegate singleCallback;
					Array callbackParams;
					Array singleCallbackList = m_friendRequestCallbacks[(rumKey)];
					if (singleCallbackList != null) {
						for (int currentCallback = 0; currentCallback < singleCallbackList.length; currentCallback++) {
							dynamic callbackObject = Convert.UntypedToObject(singleCallbackList[currentCallback]);
							singleCallback = (Delegate)Convert.UntypedToObject((callbackObject != null ? callbackObject.callback : null));
							callbackParams = (Array)Convert.UntypedToObject((callbackObject != null ? callbackObject.@params : null));
							if (singleCallback != null) {
								if (callbackParams == null) {
									((dynamic)singleCallback)(friend);
								}
								else {
									callbackParams = Array_fn.Array(friend).concat(callbackParams);
									Function.apply(singleCallback, null, callbackParams);
								}
							}
						}
					}
					m_friendRequestCallbacks[(rumKey)] = null;
					Support.Delete(m_friendRequestCallbacks, rumKey);
					RxUI.UpdatePartyPanel();
				}
			}
			else {
				if (RxUserCredentials.GetChannel() != "local") {
					RxLog.Error("RxSocial: Error loading individual friend data");
				}
			}
		}

		/// <summary>
		/// Case-insensitive substring match on the display label, returning the first hit in list
		/// order; searching for "an" would match a label such as "Daniel".
		/// </summary>
		public virtual RxFriend GetFriendByName(string name) {

			name = String.toLowerCase(name);
			RxFriend friend = null;
			foreach (var entry in m_friends) {
				friend = entry;
				if (String.indexOf(String.toLowerCase(friend.GetUILabel(true)), name, 0) != -1) {
					return friend;
				}
			}
			return null;
		}

		/// <summary>
		/// Requests the friend list through the throttle. A refused request is remembered and
		/// retried when the current load completes. With clearCurrentFlags, every cached player's
		/// friendship flags are reset first, so the response alone decides them.
		/// </summary>
		public virtual void LoadFriends(bool clearCurrentFlags = false) {
			if (!m_socialPlatformRequestThrottle.TryRequest()) {
				m_isUpdateRequestPending = true;
				return;
			}
			if (clearCurrentFlags) {
				RxFriend friend;
				foreach (string entry in m_rumKeyToRxFriendMap) {
					friend = m_rumKeyToRxFriendMap[entry];
					friend.SetIsFacebookFriend(false);
					friend.SetIsRumbleFriend(false);
					friend.SetReceivedFriendRequestGukey(null);
					friend.SetSentFriendRequestGukey(null);
				}
			}
			m_friendsLoaded = false;
			// Cleared here and set again by OnFriendsLoadedV2, so IsFriendsLoaded stays false
			// while a load is in flight.
			RxPlatform.ListFriendshipsV2(new Action<object, URLVariables, int>(OnFriendsLoadedV2));
		}

		/// <summary>
		/// Allows one email invite in flight at a time; a second call is logged and ignored. The
		/// callback later receives success and the HTTP status.
		/// </summary>
		public virtual void SendGameInviteToEmail(string email, Delegate callback = null) {

			if (m_inviteByEmailCallback != null) {
				RxLog.Error("Attempted to send an email invite while one was in flight.");
				return;
			}
			RxAdTracking.TrackFriendInvite();
			m_inviteByEmailCallback = callback;
			RxPlatform.SendKRInviteToEmail(email, new Action<object, URLVariables, int>(OnEmailInviteSent));
		}

		private void OnEmailInviteSent(object ret, URLVariables variables, int status) {

			bool success = status == 200;
			if (m_inviteByEmailCallback != null) {
				((dynamic)m_inviteByEmailCallback)(success, status);
				m_inviteByEmailCallback = null;
			}
		}

		/// <summary>
		/// Accepts either a gukey or a screen name. The value is lowercased; if it has exactly 32
		/// characters it is offered directly, otherwise a screen-name lookup is sent and
		/// OnGetAccountsByScreenNameResponse makes the offer later.
		/// </summary>
		public virtual void OfferRumbleFriendship(string toPlayer, Delegate callback = null, string offerType = null, bool isAutoFriend = false) {

			if (toPlayer != null) {
				string toPlayerGukey = String.toLowerCase(toPlayer);
				// Inside this branch the length is never 32, so the regex, which needs exactly 32
				// hex characters, does not match and the screen-name path is taken.
				if (String.get_length(toPlayerGukey) != 32) {
					RegExp matchGukey = new RegExp("^[0-9a-f]{32}$", string.Empty);
					if (matchGukey.test(toPlayerGukey)) {
						RxLog.Info("gukey " + toPlayerGukey, null);
					} else {
						RxLog.Info("screen name " + toPlayerGukey, null);
						RxSocial_GetAccountsByScreenNameRequestMessage msg = new RxSocial_GetAccountsByScreenNameRequestMessage();
						msg.screenName = toPlayer;
						msg.isAutoFriend = isAutoFriend;
						msg.offerType = offerType;
						RxTransactionServer.instance.SendMessage((OutgoingMessage)msg);
						toPlayerGukey = null;
					}
				}
				// A callback already waiting from an earlier offer is kept, and the new one is not
				// stored.
				if (callback != null && m_offerFriendshipCallback == null) {
					m_offerFriendshipCallback = callback;
				}
				m_offerType = offerType;
				if (toPlayerGukey != null) {
					// Automatic offers and offers without a type use the plain handler;
					// player-initiated offers use a wrapper that also tells the UI and sends
					// telemetry.
					RxPlatform.OfferFriendshipV2(toPlayerGukey, ((isAutoFriend || offerType == null)) ? (Delegate)new Func<object, URLVariables, int, bool>(OnRumbleInviteSentV2) : (Delegate)new Action<object, URLVariables, int>(OnPlayerInitiatedRumbleInviteSentV2));
				}
			}
		}

		/// <summary>
		/// Runs the shared handling, then on success notifies the UI and sends request-opened
		/// telemetry with the friend count plus one for the new request.
		/// </summary>
		private void OnPlayerInitiatedRumbleInviteSentV2(object ret, URLVariables variables, int status) {

			bool success = OnRumbleInviteSentV2(ret, variables, status);
			if (success) {
				string toPlayer = (variables != null && ((Object)variables).hasOwnProperty("toPlayer")) ? ((dynamic)(variables)).toPlayer : null;
				RxUI.OnRumbleInviteSent(toPlayer);
				RxUI.SendFriendRequestOpenedTelemetryEvent(m_offerType, toPlayer, toPlayer, GetNumberOfFriends() + 1);
			}
		}

		/// <summary>
		/// The target key comes from the request's variables. On HTTP 200 the target is recorded as
		/// a sent invite unless they are already a linked social friend or already recorded. The
		/// callback always receives a null response object, and the offer type is cleared either
		/// way.
		/// </summary>
		private bool OnRumbleInviteSentV2(object ret, URLVariables variables, int status) {

			bool success = false;
			object responseObject = null;
			string toPlayer = (variables != null && ((Object)variables).hasOwnProperty("toPlayer")) ? ((dynamic)(variables)).toPlayer : null;
			if (!IsSuccess(status)) {
				RxLog.Error("RxSocial: Failed to send game invite.", Object_fn.Object("status", status, "variables", variables));
			}
			else {
				RxFriend friend = GetFriendWithRumKey(toPlayer, true);
				if (!friend.IsFacebookFriend() && !friend.WasInviteSentToFriendable()) {
					friend.SetSentFriendRequestGukey(toPlayer);
					m_sentInvites.push(friend);
				}
				success = true;
			}
			if (m_offerFriendshipCallback != null) {
				((dynamic)m_offerFriendshipCallback)(success, responseObject);
				m_offerFriendshipCallback = null;
			}
			m_offerType = null;
			return success;
		}

		/// <summary>
		/// Clears the invite's seen mark, then accepts using the request gukey stored on the
		/// friend; nothing is sent if no incoming request was recorded. Automatic accepts skip the
		/// telemetry and event handling.
		/// </summary>
		public virtual void AcceptRumbleFriendship(string rumKey, bool isAutoFriend = false) {

			RemoveFriendInviteSeen(rumKey);
			RxFriend friend = GetFriendWithRumKey(rumKey);
			if (friend != null) {
				string receivedGukey = friend.GetReceivedFriendRequestGukey();
				if (receivedGukey != null) {
					RxPlatform.AcceptFriendshipV2(receivedGukey, ((isAutoFriend)) ? (Delegate)new Func<object, URLVariables, int, bool>(OnRumbleFriendshipAcceptedV2) : (Delegate)new Action<object, URLVariables, int>(OnPlayerAcceptedRumbleFriendshipV2));
				}
			}
		}

		/// <summary>
		/// Sends accept telemetry on success and dispatches friendshipAcceptResponse with the
		/// success flag and the sender's friend object, if one is known.
		/// </summary>
		private void OnPlayerAcceptedRumbleFriendshipV2(object ret, URLVariables variables, int status) {

			bool success = OnRumbleFriendshipAcceptedV2(ret, variables, status);
			string fromPlayer = (variables != null && ((Object)variables).hasOwnProperty("fromPlayer")) ? ((dynamic)(variables)).fromPlayer : null;
			if (success && fromPlayer != null) {
				RxUI.SendFriendRequestClosedTelemetryEvent(RxUserCredentials.GetID(), fromPlayer, GetNumberOfFriends() + 1, "accept");
			}
			if (hasEventListener("friendshipAcceptResponse")) {
				RxSocialEvent friendshipEvent = new RxSocialEvent("friendshipAcceptResponse", false, false, null, false, null);
				friendshipEvent.success = success;
				Vector<RxFriend> friends = new Vector<RxFriend>(0, false);
				if (fromPlayer != null) {
					friends.push(GetFriendWithRumKey(fromPlayer));
				}
				friendshipEvent.friends = friends;
				dispatchEvent(friendshipEvent);
			}
		}

		/// <summary>
		/// On success, marks the sender as a game friend, removes them from the sent-invite list,
		/// flushes invite events and reloads the friend list so the new friendship shows up there.
		/// </summary>
		private bool OnRumbleFriendshipAcceptedV2(object ret, URLVariables variables, int status) {

			bool success = false;
			string fromPlayer = (variables != null && ((Object)variables).hasOwnProperty("fromPlayer")) ? ((dynamic)(variables)).fromPlayer : null;
			if (IsSuccess(status)) {
				RxFriend friend = GetFriendWithRumKey(fromPlayer, true);
				friend.SetIsRumbleFriend(true);
				friend = GetFriendWithRumKey(fromPlayer, true);
				if (friend.WasInviteSentToFriendable()) {
					int index = m_sentInvites.indexOf(friend);
					if (index != -1) {
						m_sentInvites.splice(index, 1);
					}
				}
				m_sentInvites.sort(new Func<RxFriend, RxFriend, int>(FriendListCompareFunction));
				SendInviteUpdateEvents();
				success = true;
				LoadFriends();
			}
			else {
				RxLog.Error("RxSocial: Failed to accept rumble friendship.", Object_fn.Object("status", status, "variables", variables));
			}
			return success;
		}

		/// <summary>
		/// Called for each key found new in a friend-list diff; it shows a social notification of
		/// type 4, informs chat and dispatches friendAdded.
		/// </summary>
		private void OnNewFriendAdded(string rumKey) {

			ShowSocialNotification(rumKey, 4);
			RxChatManager.instance.OnNewFriendAdded(rumKey);
			if (hasEventListener("friendAdded")) {
				dispatchEvent(new RxSocialEvent("friendAdded", false, false, null, false, rumKey));
			}
		}

		private void OnFriendRemoved(string rumKey) {

			if (hasEventListener("friendRemoved")) {
				dispatchEvent(new RxSocialEvent("friendRemoved", false, false, null, false, rumKey));
			}
		}

		/// <summary>
		/// Mirror of AcceptRumbleFriendship for declining; it also clears the seen mark and needs a
		/// stored incoming request gukey.
		/// </summary>
		public virtual void DeclineRumbleFriendship(string rumKey) {

			RemoveFriendInviteSeen(rumKey);
			RxFriend friend = GetFriendWithRumKey(rumKey);
			if (friend != null) {
				string receivedGukey = friend.GetReceivedFriendRequestGukey();
				if (receivedGukey != null) {
					RxPlatform.DeclineFriendshipV2(receivedGukey, new Action<object, URLVariables, int>(OnRumbleFriendshipDeclinedV2));
				}
			}
		}

		/// <summary>
		/// On success, removes the sender from sent invites, updates invite listeners and the UI,
		/// sends decline telemetry using the current friend count and reloads the friend list.
		/// </summary>
		private void OnRumbleFriendshipDeclinedV2(object ret, URLVariables variables, int status) {

			string fromPlayer = (variables != null && ((Object)variables).hasOwnProperty("fromPlayer")) ? ((dynamic)(variables)).fromPlayer : null;
			if (IsSuccess(status)) {
				int thisIndex;
				RxFriend friend = GetFriendWithRumKey(fromPlayer, true);
				if (friend.WasInviteSentToFriendable()) {
					thisIndex = m_sentInvites.indexOf(friend);
					if (thisIndex != -1) {
						m_sentInvites.splice(thisIndex, 1);
					}
				}
				SendInviteUpdateEvents();
				RxUI.OnRumbleInviteDeclined(fromPlayer);
				RxUI.SendFriendRequestClosedTelemetryEvent(RxUserCredentials.GetID(), fromPlayer, GetNumberOfFriends(), "decline");
				LoadFriends();
			}
			else {
				RxLog.Error("RxSocial: Failed to decline game invite.", Object_fn.Object("status", status, "variables", variables));
			}
		}

		/// <summary>
		/// Clears the cached friend's flags and the chat state right away, without waiting for the
		/// platform response; the response handler then reloads the list.
		/// </summary>
		public virtual void WipeoutFriendship(string rumkey) {

			RxLog.Debug("Attempting to clear friendship between " + rumkey);
			RxPlatform.WipeoutFriendshipV2(rumkey, new Action<object, URLVariables, int>(OnWipeoutFriendshipV2));
			RxFriend friend = GetFriendWithRumKey(rumkey);
			if (friend != null) {
				friend.SetIsFacebookFriend(false);
				friend.SetIsRumbleFriend(false);
				friend.SetSentFriendRequestGukey(null);
				friend.SetReceivedFriendRequestGukey(null);
			}
			RxChatManager.instance.WipeoutFriendship(rumkey);
		}

		/// <summary>
		/// Reloads with clearCurrentFlags, so every cached player's friendship flags are rebuilt
		/// from the fresh list.
		/// </summary>
		private void OnWipeoutFriendshipV2(object ret, URLVariables variables, int status) {

			if (IsSuccess(status)) {
				instance.LoadFriends(true);
				RxLog.Debug("Cleared friendship");
			}
		}

		public virtual void TraceFriendInfo(string rumKey) {

			RxFriend friend = GetFriendWithRumKey(rumKey);
			if (friend != null) {
				string traceText = "Information about selected friend:" + "\n" + "ui label:" + friend.GetUILabel(true) + "\n" + "rumKey: " + friend.GetRumKey() + "\n" + "screenName: " + friend.GetScreenName() + "\n" + "isFacebookFriend: " + Convert.ToString((friend.IsFacebookFriend())) + "\n" + "isRumbleFriend: " + Convert.ToString((friend.IsRumbleFriend())) + "\n";
				RxLog.Debug(traceText);
			}
		}

		/// <summary>
		/// Skipped when the credentials token is "local"; otherwise the platform's pending and sent
		/// invites arrive in OnInvitesLoadedV2.
		/// </summary>
		public virtual void LoadGameInvites() {
			if (RxUserCredentials.GetToken() != "local") {
				RxPlatform.ListFriendshipInvitesV2(new Action<object, URLVariables, int>(OnInvitesLoadedV2));
			}
		}

		public virtual void ShowSocialNotification(string rumKey, int type) {

			Rx3DDialogManager.instance.ShowSocialNotification(rumKey, type);
		}

		/// <summary>
		/// Parses incoming invites, which may auto-accept, decline or queue inbox items, then
		/// parses sent invites. Invite events, sorting and the panel refresh run on every outcome,
		/// including failures.
		/// </summary>
		private void OnInvitesLoadedV2(object ret, URLVariables variables, int status) {

			if (ret != null) {
				if (IsSuccess(status)) {
					Array objects = ((dynamic)(ret)).pendingInvites;
					if (objects != null) {
						bool sentNotification;
						string rumKey_ppfr;
						RxFriend friend;
						Vector<string> pendingFriends = new Vector<string>(0, false);
						foreach (var entry in objects) {
							dynamic pendingFriendObject = Convert.UntypedToObject(entry);
							sentNotification = ParsePendingFriendRequestV2(pendingFriendObject);
							if (sentNotification) {
								rumKey_ppfr = pendingFriendObject.gukey;
								pendingFriends.push(rumKey_ppfr);
								friend = GetFriendWithRumKey(rumKey_ppfr, true, null, null, "OnInvitesLoaded");
								// A type 2 notification is shown only once per sender across
								// sessions, as tracked by the stored seen list, and only when the
								// sender's data is already loaded. Otherwise GetFriendWithRumKey
								// starts a load and no notification is shown on this pass.
								if (friend != null && friend.IsLoaded() && !IsFriendInviteSeen(rumKey_ppfr)) {
									ShowSocialNotification(rumKey_ppfr, 2);
									MarkFriendInviteSeen(rumKey_ppfr);
								}
							}
						}
						// Sent invites are parsed only when the pending-invites array was present.
						objects = ((dynamic)(ret)).sentInvites;
						if (objects != null) {
							foreach (var entry in objects) {
								dynamic sentFriendObject = Convert.UntypedToObject(entry);
								ParseSentFriendRequestV2(sentFriendObject);
							}
						}
					}
					else {
						RxLog.Error("RxSocial: Failed to load game invites, platform returned empty objects array");
					}
				}
				else {
					RxLog.Error("RxSocial: Failed to load game invites", Object_fn.Object("error", ((dynamic)(ret)).errorText));
				}
			}
			else {
				RxLog.Error("RxSocial: Failed to load game invites, platform returned null object");
			}
			SendInviteUpdateEvents();
			m_sentInvites.sort(new Func<RxFriend, RxFriend, int>(FriendListCompareFunction));
			RxUI.UpdatePartyPanel();
		}

		/// <summary>
		/// An invite from a linked social friend is accepted automatically, and one from a blocked
		/// player is declined. Any other invite is recorded on the friend and queued as an inbox
		/// item. True is returned only in that last case.
		/// </summary>
		private bool ParsePendingFriendRequestV2(dynamic data) {

			string rumKey = data.gukey;
			bool sentNotification = false;
			RxFriend friend = GetFriendWithRumKey(rumKey, true);
			if (friend.IsFacebookFriend()) {
				AcceptRumbleFriendship(rumKey, true);
			}
			else {
				if (!friend.WasInviteReceivedFromFriend()) {
					friend.SetReceivedFriendRequestGukey(rumKey);
				}
				if (IsPlayerBlocked(rumKey)) {
					DeclineRumbleFriendship(rumKey);
				}
				else {
					sentNotification = true;
					RxSocial_InboxItem incoming = new RxSocial_InboxItem();
					incoming.type = "friendRequest";
					incoming.itemId = rumKey;
					incoming.creationDate = RxDate.Now(false);
					incoming.persist = 0;
					incoming.sender = rumKey;
					m_queuedInboxMessages.push(incoming);
				}
			}
			return sentNotification;
		}

		/// <summary>
		/// Records an outgoing request once per friend, skipping linked social friends.
		/// </summary>
		private void ParseSentFriendRequestV2(dynamic data) {

			string rumKey = data.gukey;
			RxFriend friend = GetFriendWithRumKey(rumKey, true);
			if (!friend.IsFacebookFriend() && !friend.WasInviteSentToFriendable()) {
				friend.SetSentFriendRequestGukey(rumKey);
				m_sentInvites.push(friend);
			}
		}

		/// <summary>
		/// Classifies one request record by its two acceptance states. Differing states mean a
		/// decline (drop from sent invites), an outgoing proposal (record as sent) or an incoming
		/// proposal (record as received and queue an inbox item). For example, from "accepted" and
		/// to "proposed" records a sent invite.
		/// </summary>
		private bool ParseFriendRequest(dynamic data) {
			string gukey_ppfr = data.gukey;
			string fromAcceptanceStatus = data.fromAcceptanceStatus;
			string toPlayer = data.toPlayer;
			string toAcceptanceStatus = data.toAcceptanceStatus;
			bool sentNotification = false;
			bool removeFriend_ppfr = false;
			if (fromAcceptanceStatus != toAcceptanceStatus) {
				RxFriend friend_ppfr;
				if (fromAcceptanceStatus == "declined" || toAcceptanceStatus == "declined") {
					removeFriend_ppfr = true;
				}
				else if (toAcceptanceStatus == "proposed") {
					friend_ppfr = GetFriendWithRumKey(toPlayer, true);
					if (!friend_ppfr.IsFacebookFriend() && !friend_ppfr.WasInviteSentToFriendable()) {
						friend_ppfr.SetSentFriendRequestGukey(gukey_ppfr);
						m_sentInvites.push(friend_ppfr);
					}
				}
				else if (fromAcceptanceStatus == "proposed") {
					friend_ppfr = GetFriendWithRumKey(toPlayer, true);
					if (friend_ppfr.IsFacebookFriend()) {
						AcceptRumbleFriendship(toPlayer, true);
					} else {
						if (!friend_ppfr.WasInviteReceivedFromFriend()) {
							friend_ppfr.SetReceivedFriendRequestGukey(gukey_ppfr);
							sentNotification = true;
						}
						RxSocial_InboxItem incoming = new RxSocial_InboxItem();
						incoming.type = "friendRequest";
						incoming.itemId = gukey_ppfr;
						incoming.creationDate = RxDate.Now(false);
						incoming.persist = 0;
						incoming.sender = toPlayer;
						m_queuedInboxMessages.push(incoming);
					}
				}
			}
			else if (fromAcceptanceStatus == "accepted") {
				// When both sides agree on "accepted", the player becomes a game friend and no
				// longer counts as an open sent invite.
				RxFriend friend_ppfr = GetFriendWithRumKey(toPlayer, true);
				friend_ppfr.SetIsRumbleFriend(true);
				removeFriend_ppfr = true;
			}
			// Removal from the sent-invite list applies only when the friend is still flagged as
			// having been sent an invite.
			if (removeFriend_ppfr) {
				RxFriend friend_ppfr = GetFriendWithRumKey(toPlayer, true);
				if (friend_ppfr.WasInviteSentToFriendable()) {
					int index = m_sentInvites.indexOf(friend_ppfr);
					if (index != -1) {
						m_sentInvites.splice(index, 1);
					}
				}
			}
			return sentNotification;
		}

		private static int CompareInvites(RxFriend left, RxFriend right) {

			return left.Compare(right);
		}

		/// <summary>
		/// Flushes queued friend-request inbox items in one call, then tells listeners that invites
		/// changed, even when nothing was queued.
		/// </summary>
		public virtual void SendInviteUpdateEvents() {

			if (m_queuedInboxMessages.length > 0) {
				RxInboxManager.instance.AddLocalMessages("friendRequest", m_queuedInboxMessages);
				m_queuedInboxMessages.length = 0;
			}
			if (hasEventListener("invitesChanges")) {
				dispatchEvent(new RxSocialEvent("invitesChanges", false, false, null, false, null));
			}
		}

		public virtual bool WasFriendRequestSentToPlayer(string rumKey) {

			RxFriend friend = GetFriendWithRumKey(rumKey);
			return friend != null && friend.WasInviteSentToFriendable();
		}

		public virtual bool IsFriendsLoaded() {

			return m_friendsLoaded;
		}

		/// <summary>
		/// Runs once per session, as later calls return early. The local player's entry is cached
		/// before its data is requested, so responses find it, and both the social data and the
		/// game's player record are loaded.
		/// </summary>
		private void CreateFriendForLocalUser() {

			if (m_localFriend != null) {
				return;
			}
			string rumKey = RxUserCredentials.GetID();
			m_localFriend = new RxFriend();
			m_localFriend.SetRumKey(rumKey);
			RxPlayerStatsManager.instance.RequestStats(Vector_fn.Vector<string>(Array_fn.Array(rumKey)), false, false);
			m_rumKeyToRxFriendMap[(rumKey)] = m_localFriend;
			LoadFriendData(rumKey, null, null, "CreateFriendForLocalUser", true);
			LoadRumPlayer(rumKey);
		}

		/// <summary>
		/// Creates and loads the player if they are unknown, stores the new status (with a
		/// timestamp only for chat probes) and re-sorts both lists because the sort puts online
		/// players first.
		/// </summary>
		public virtual void OnOnlineStatusChangedForFriend(string rumKey, bool online, bool isChatProbe = false) {

			RxFriend friend = GetFriendWithRumKey(rumKey, true, null, null, "OnOnlineStatusChangedForFriend");
			if (friend != null) {
				int prevStatus = friend.GetOnlineStatus();
				int newStatus = ((!online)) ? 0 : 1;
				friend.SetOnlineStatus(newStatus, ((!isChatProbe)) ? double.NaN : RxDate.Now(true));
				if (m_friends != null) {
					m_friends.sort(new Func<RxFriend, RxFriend, int>(FriendListCompareFunction));
				}
				if (m_recentPartyMembers != null) {
					m_recentPartyMembers.sort(new Func<RxFriend, RxFriend, int>(FriendListCompareFunction));
				}
				if (prevStatus != newStatus) {
					if (friend.IsLoaded()) {
						DispatchOnlineStatusChangedEvent(rumKey, online);
					}
					// Going offline removes the player from the seen list, so their next login
					// counts as unseen.
					if (newStatus == 0) {
						int index = m_onlineFriendsSeen.indexOf(friend.GetRumKey());
						if (index != -1) {
							m_onlineFriendsSeen.splice(index, 1);
						}
					}
				}
			}
			else {
				RxLog.Info("RxChatManager: Received Presence Update for friend that has not been loaded.", Object_fn.Object("friend", rumKey));
			}
		}

		/// <summary>
		/// Adds the token and channel as query parameters, joined with "&amp;" if the request
		/// already has a "?" and with "?" otherwise. A request of "/friends?fields=x" gets
		/// "&amp;access_token=...", while a bare key gets "?access_token=...".
		/// </summary>
		private string CreateRequestURL(string request, bool prefixWithPlatformUrl = false) {

			string url = (!prefixWithPlatformUrl) ? string.Empty : (RxPlatform.GetPlatformURL() + "social");
			string accessToken = (String.indexOf(request, "?", 0) >= 0) ? "&" : "?";
			url += request + accessToken + "access_token=" + escape_fn.escape(RxUserCredentials.GetToken()) + "&channel=" + RxUserCredentials.GetChannel();
			return url;
		}

		/// <summary>
		/// Sends the request through RxFacebook.Call without the platform prefix and always returns
		/// true; results arrive only through commandCallback.
		/// </summary>
		private bool MakeRequest(string request, object @params = null, Delegate commandCallback = null) {

			string url = CreateRequestURL(request);
			RxFacebook.Call(url, commandCallback);
			if (SocialDebugEnabled()) {
				RxLog.Info("RxSocial - Platform Call: " + RxPlatform.GetPlatformURL() + "social" + request);
			}
			return true;
		}

		/// <summary>
		/// Rebuilds the installed and uninstalled friend lists from the response. It diffs
		/// installed keys against the previous set, dispatches friendAdded, friendRemoved and
		/// friendsLoaded, and reports the friend count to the server. The follow-up requests and
		/// the throttle reset below run even when the response is empty.
		/// </summary>
		private void OnFriendsLoadedV2(dynamic data, URLVariables variables, int status) {

			Vector<string> friendsToLoad = null;
			Vector<string> newFriends = null;
			Vector<string> removedFriends = null;
			if (Convert.ToBoolean(data)) {
				if (Convert.ToBoolean((data.friends))) {
					if (SocialDebugEnabled()) {
						RxLog.Info("RxSocial - Friend data received:\n" + JSON.stringify(data, null, null));
					}
					m_friends.length = 0;
					m_uninstalledFriends.length = 0;
					if (m_localFriend != null) {
						m_rumKeyToRxFriendMap[(m_localFriend.GetRumKey())] = m_localFriend;
					}
					dynamic friendObj;
					uint numFriends = Convert.ToUInt((data.friends.length));
					string rumKey = null;
					dynamic currentFriendRumKeys = Object_fn.Object();
					friendsToLoad = new Vector<string>(0, false);
					RxFriend friend;
					for (int i = 0; i < numFriends; i++) {
						friendObj = data.friends[i];
						friend = RxFriend.CreateFriendFromObjectV2(friendObj, false);
						if (friend != null) {
							rumKey = friend.GetRumKey();
							if (rumKey != null) {
								m_friends.push(friend);
								friendsToLoad.push(rumKey);
								m_rumKeyToRxFriendMap[rumKey] = friend;
								// Each current friend found in the previous set is deleted from
								// it, so the keys left afterwards are the removed friends. With a
								// previous set {A, B} and a new list A, C, the result is C new and
								// B removed.
								if (m_friendRumKeyMap != null) {
									if (!Dynamic.hasOwnProperty(m_friendRumKeyMap, rumKey)) {
										if (newFriends == null) {
											newFriends = new Vector<string>(0, false);
										}
										newFriends.push(rumKey);
									} else {
										Support.Delete(m_friendRumKeyMap, rumKey);
									}
								}
								currentFriendRumKeys[(rumKey)] = true;
							}
							else {
								m_uninstalledFriends.push(friend);
							}
						}
					}
					if (Convert.ToBoolean(m_friendRumKeyMap)) {
						removedFriends = RxUtilities.GetKeys(m_friendRumKeyMap);
					}
					m_friends.sort(new Func<RxFriend, RxFriend, int>(FriendListCompareFunction));
					m_uninstalledFriends.sort(new Func<RxFriend, RxFriend, int>(FriendListCompareFunction));
					m_friendsLoaded = true;
					// The current keys become the baseline for the next load's diff.
					m_friendRumKeyMap = currentFriendRumKeys;
					if (RxTransactionServer.instance.IsLoggedIn() && !RxChatManager.instance.IsLoggedIn()) {
						RxChatManager.instance.Connect(RxUserCredentials.GetID());
					}
					RxSocialEvent eventVariable;
					RxMission_FriendsListUpdated loadEvent;
					if (newFriends != null) {
						foreach (string entry in newFriends) {
							rumKey = entry;
							OnNewFriendAdded(rumKey);
						}
					}
					if (removedFriends != null) {
						foreach (string entry in removedFriends) {
							rumKey = entry;
							OnFriendRemoved(rumKey);
						}
					}
					if (hasEventListener("friendsLoaded")) {
						eventVariable = new RxSocialEvent("friendsLoaded", false, false, m_friends, false, null);
						eventVariable.newFriends = newFriends;
						eventVariable.removedFriends = removedFriends;
						dispatchEvent(eventVariable);
					}
					loadEvent = new RxMission_FriendsListUpdated();
					loadEvent.numFriends = GetNumberOfFriends();
					RxTransactionServer.instance.SendMessage((OutgoingMessage)loadEvent);
				}
			}
			// Invites, recent party members and stats for the new friend list are requested after
			// every load, so these stay in step with the friend list.
			LoadGameInvites();
			RetrieveRecentPartyMemberList();
			RxPlayerStatsManager.instance.RequestStats(friendsToLoad);
			RxUI.UpdatePartyPanel();
			m_socialPlatformRequestThrottle.Reset();
			if (m_isUpdateRequestPending) {
				m_isUpdateRequestPending = false;
				LoadFriends();
			}
		}

		/// <summary>
		/// Sort order: online (status 1) before anyone else, then higher player level first (a
		/// missing stat counts as level 0), then the case-insensitive display label in ordinal
		/// order. For example, two online friends at levels 30 and 12 sort as 30 then 12.
		/// </summary>
		private int FriendListCompareFunction(RxFriend friend1, RxFriend friend2) {

			int status1 = friend1.GetOnlineStatus();
			int status2 = friend2.GetOnlineStatus();
			if (status1 != status2) {
				if (status1 == 1) {
					return -1;
				}
				return 1;
			}
			int playerLevel1 = 0;
			var stat1 = RxPlayerStatsManager.instance.Get(friend1.GetRumKey());
			if (stat1 != null && stat1.playerLevel != 0) {
				playerLevel1 = (int)stat1.playerLevel;
			}
			int playerLevel2 = 0;
			var stat2 = RxPlayerStatsManager.instance.Get(friend2.GetRumKey());
			if (stat2 != null && stat2.playerLevel != 0) {
				playerLevel2 = (int)stat2.playerLevel;
			}
			// A positive result places friend1 later, so the lower-level player moves down the
			// list.
			if (playerLevel1 < playerLevel2) {
				return 1;
			}
			if (playerLevel1 > playerLevel2) {
				return -1;
			}
			string lowercase1 = String.toLowerCase(friend1.GetUILabel(true));
			string lowercase2 = String.toLowerCase(friend2.GetUILabel(true));
			if (string.CompareOrdinal(lowercase1, lowercase2) < 0) {
				return -1;
			}
			else if (string.CompareOrdinal(lowercase1, lowercase2) > 0) {
				return 1;
			}
			return 0;
		}

		public static bool IsValidScreenName(string screenName) {
			return ((screenName != null) && (String.get_length(screenName) > 0));
		}

		private static bool IsSuccess(int status) {

			return status == 200;
		}

		/// <summary>
		/// Drops the local player, lists and cache and resets the loaded flag, so the next Open
		/// starts from scratch; it also detaches the server handlers and disconnects chat.
		/// </summary>
		public virtual void Close() {

			m_localFriend = null;
			m_friends.length = 0;
			m_uninstalledFriends.length = 0;
			m_rumKeyToRxFriendMap = Object_fn.Object();
			m_friendRumKeyMap = null;
			m_friendsLoaded = false;
			ClearTransactionServerListeners();
			RxChatManager.instance.Disconnect();
		}

		/// <summary>
		/// Does nothing once friends have loaded. The order matters: handlers are registered before
		/// requests go out, and the local player is cached before the friend list can arrive.
		/// </summary>
		public virtual void Open() {

			if (!m_friendsLoaded) {
				AddTransactionServerListeners();
				CreateFriendForLocalUser();
				RetrieveBlockedPlayers();
				RequestPlatformSocialUpdate();
			}
		}

		public virtual void DispatchOnlineStatusChangedEvent(string rumKey, bool online) {

			RxUI.OnOnlineStatusChangedForFriend(rumKey, online);
			if (hasEventListener("onlineStatusChanged")) {
				dispatchEvent(new RxSocialEvent("onlineStatusChanged", false, false, null, online, rumKey));
			}
		}

		/// <summary>
		/// Any social notification from the server triggers a friend reload, subject to the
		/// throttle.
		/// </summary>
		public virtual void RequestPlatformSocialUpdate(RxPlatform_SocialAONotification msg = null) {

			LoadFriends();
		}

		private void OnFriendsReferredUpdate(RxSocial_FriendsReferredUpdateMessage msg) {
			m_friendsReferred = msg.friendsReferred;
			if (hasEventListener("playerReferralsUpdated")) {
				dispatchEvent(new RxSocialEvent("playerReferralsUpdated", false, false, null, false, null));
			}
		}

		/// <summary>
		/// A non-empty referrer key triggers a load of that player, so their screen name can be
		/// stored for GetReferredByScreenName.
		/// </summary>
		private void OnReferredByUpdate(RxSocial_ReferralCreatedMessage msg) {
			m_referredByGukey = msg.referredBy;
			if (m_referredByGukey != null && m_referredByGukey != string.Empty) {
				RxPlatform.LoadRumPlayer(m_referredByGukey, new Action<object, URLVariables, int>(OnReferredPlayerLoaded));
			}
			else {
				RxLog.Info("ReferralCreatedMessage referredBy field is returned null");
			}
		}

		public virtual string GetReferredByGukey() {
			return m_referredByGukey;
		}

		public virtual void SetReferredByGukey(string rgukey) {
			m_referredByGukey = rgukey;
		}

		public virtual string GetReferredByScreenName() {
			return m_referredByScreenName;
		}

		/// <summary>
		/// Stores the referrer's screen name from the loaded record before dispatching the event.
		/// </summary>
		private void OnReferredPlayerLoaded(object ret, URLVariables variables, int status) {

			if (ret != null && ((dynamic)(ret)).success == true) {
				var rumPlayer = ((dynamic)(ret)).@object;
				if (Convert.ToBoolean(rumPlayer)) {
					m_referredByScreenName = (string)(rumPlayer.screenName);
					RxLog.Info("m_referredByScreenName" + m_referredByScreenName);
					// playerReferred is only sent once the referrer's screen name is known; listeners are checked through onlineStatusChanged.
					if (hasEventListener("onlineStatusChanged")) {
						dispatchEvent(new RxSocialEvent("playerReferred", false, false, null, false, null));
					}
				}
				else {
					RxLog.Error("Platform returned an invalid rum player object");
				}
			}
			else {
				RxLog.Error("Failed to load rum player", ret);
			}
		}

		public virtual uint GetNumFriendsReferred() {
			return m_friendsReferred;
		}

		public virtual void DEBUG_SetNumFriendsReferred(uint value) {
			m_friendsReferred = value;
		}

		/// <summary>
		/// Exactly one account for the screen name gets the offer, with the original request's
		/// auto-friend flag and offer type. No match fails the pending callback and sends
		/// failed-request telemetry. More than one match does nothing.
		/// </summary>
		private void OnGetAccountsByScreenNameResponse(RxSocial_GetAccountsByScreenNameResponseMessage msg) {
			if (msg.accounts.length == 1) {
				bool isAutoFriend = msg.request.isAutoFriend;
				string offerType = msg.request.offerType;
				string rumKey = msg.accounts[0];
				RxPlatform.OfferFriendshipV2(rumKey, ((isAutoFriend || offerType == null)) ? (Delegate)new Func<object, URLVariables, int, bool>(OnRumbleInviteSentV2) : (Delegate)new Action<object, URLVariables, int>(OnPlayerInitiatedRumbleInviteSentV2));
			}
			else if (msg.accounts.length == 0) {
				if (m_offerFriendshipCallback != null) {
					((dynamic)m_offerFriendshipCallback)(false, null);
					m_offerFriendshipCallback = null;
				}
				RxUI.SendFriendRequestOpenedFailedTelemetryEvent(msg.request.offerType, m_localFriend.GetRumKey(), msg.request.screenName, GetNumberOfFriends() + 1);
			}
		}

		private static string s_validScreenNameCharacters;
		/// <summary>
		/// Builds the allowed-character ranges once from launch parameters and caches them, so
		/// later changes to those parameters have no effect.
		/// </summary>
		public static string GetValidScreenNameCharacters()
		{
			if (s_validScreenNameCharacters == null)
			{
				s_validScreenNameCharacters = "0-9_";
				if (RxLaunchParameters.GetBoolean("restricted_character_english"))
				{
					// English allows all upper and lowercase letters of a-z.
					s_validScreenNameCharacters += "a-zA-Z";
				}
				if (RxLaunchParameters.GetBoolean("restricted_character_russian"))
				{
					// Russian characters include:
					// 	А-Я (all capital Russian)
					//	а-я (all lowercase Russian)
					//	Ёё (capital and lowercase Russian)
					s_validScreenNameCharacters += "ЁА-яё";
				}
				if (RxLaunchParameters.GetBoolean("restricted_character_cjk"))
				{
					// CJK characters include all chinese and japanese characters used in kanji.
					s_validScreenNameCharacters += "一-鿿";
				}
			}
			return s_validScreenNameCharacters;
		}

		private const string FRIEND_INVITES_SEEN_KEY = "friend_invites_seen";
		/// <summary>
		/// Reads the shared "seenInvites" array without writing it, and releases the acquired data
		/// before returning.
		/// </summary>
		private bool IsFriendInviteSeen(string rumPlayerGukey) {
			bool isFriendInviteSeen = false;
			dynamic seenInvites = RxSharedObject.AcquireData(FRIEND_INVITES_SEEN_KEY);
			if (seenInvites == null) {
				seenInvites = Object_fn.Object();
			}
			Array seenInvitesKeys = seenInvites.seenInvites as Array;
			if (seenInvitesKeys != null) {
				isFriendInviteSeen = seenInvitesKeys.indexOf(rumPlayerGukey, 0) >= 0;
			}
			RxSharedObject.ReleaseData(FRIEND_INVITES_SEEN_KEY);
			return isFriendInviteSeen;
		}
		/// <summary>
		/// Appends the key to the stored seen list, creating the list when missing, and assigns it
		/// back before release.
		/// </summary>
		private void MarkFriendInviteSeen(string rumPlayerGukey) {
			dynamic seenInvites = RxSharedObject.AcquireData(FRIEND_INVITES_SEEN_KEY);
			if (seenInvites == null) {
				seenInvites = Object_fn.Object("seenInvites", Array_fn.Array());
			}
			Array seenInvitesKeys = seenInvites.seenInvites as Array;
			if (seenInvitesKeys != null) {
				seenInvitesKeys.push(rumPlayerGukey);
			}
			else {
				seenInvitesKeys = Array_fn.Array(rumPlayerGukey);
			}
			seenInvites.seenInvites = seenInvitesKeys;
			RxSharedObject.ReleaseData(FRIEND_INVITES_SEEN_KEY);
		}
		/// <summary>
		/// Removes one occurrence of the key so the sender's next invite can trigger a notification
		/// again.
		/// </summary>
		private void RemoveFriendInviteSeen(string rumPlayerGukey) {
			dynamic seenInvites = RxSharedObject.AcquireData(FRIEND_INVITES_SEEN_KEY);
			if (seenInvites == null) {
				seenInvites = Object_fn.Object("seenInvites", Array_fn.Array());
			}
			Array seenInvitesKeys = seenInvites.seenInvites as Array;
			if (seenInvitesKeys != null) {
				int index = seenInvitesKeys.indexOf(rumPlayerGukey, 0);
				if (index >= 0) {
					seenInvitesKeys.splice(index, 1);
				}
				seenInvites.seenInvites = seenInvitesKeys;
			}
			RxSharedObject.ReleaseData(FRIEND_INVITES_SEEN_KEY);
		}
	}
}
