/*
 * Turns guild events raised by RxGuildManager into on-screen feedback. Most events queue a short
 * RxNotification with the player's guild icon, while guild creation and sent invite requests open
 * a modal RxAlert through DialogNotification. Each incoming guild invite gets an
 * RxGuildNotification with accept and decline buttons. That notification is kept in
 * m_inviteNotifications under the invite's key, so the invite's creation, errors and destruction
 * all reach the same notification. The constructor seeds that table from invites that already
 * exist, subscribes to the manager, and replays any level or grade change the manager flagged as
 * pending; removal from the stage drops the manager subscriptions.
 */
using engine.social;
using flash.events;
using game.ui3d.controls;
using game.ui3d.hud;
using game.ui3d.guild;
using game.ui3d.core;
using PlayScript;
using _root;



#pragma warning disable 109, 114, 219, 429, 168, 162

namespace game.ui3d.guilds
{
	public class RxGuildNotifications : RxUI3DElement
	{
		/// <summary>
		/// Leaderboard used by GetRankOnCreateHack to ask for a guild's rank; it stays null, and no
		/// rank request is made, until SetLeaderboardId is called.
		/// </summary>
		private string m_leaderboardId;
		/// <summary>
		/// Maps an invite's GetRumKey value to the RxGuildNotification shown for it. RegisterInvite
		/// adds entries and skips keys already present, OnInviteDestroy hides and deletes them, and
		/// OnGuildError reads them to re-queue an invite.
		/// </summary>
		private object m_inviteNotifications = Object_fn.Object();

		public RxGuildNotifications() : base()
		{
			// Added with the weak-reference flag set; its handler is the place where the manager
			// subscriptions below are removed.
			addEventListener( "removedFromStage", new System.Action(OnRemovedFromStage), false, 0, true);
			
			// Invites known before this element was built are shown now; null slots are skipped
			// because RegisterInvite calls methods on the invite.
			Vector<RxGuildInvite> invites = RxGuildInvite.GetInvitesAsVector(1);
			foreach(var invite in invites)
			{
				if (invite != null) {
					RegisterInvite( invite );
				}
			}

			// Each subscription here has a matching removeEventListener in OnRemovedFromStage, so
			// an event added to this list needs adding there too.
			RxGuildManager.instance.addEventListener("join_guild", new System.Action<Event>(OnClientJoinGuild));
			RxGuildManager.instance.addEventListener("leave_guild", new System.Action<Event>(OnClientLeaveGuild));
			RxGuildManager.instance.addEventListener("guild_invite_confirmation", new System.Action<Event>(OnPlayerSentGuildInvite));
			RxGuildManager.instance.addEventListener("guild_level_change", new System.Action<Event>(OnLevelChange));
			RxGuildManager.instance.addEventListener("guild_grade_change", new System.Action<Event>(OnGradeChange));
			RxGuildManager.instance.addEventListener("onGuildInviteError", new System.Action<Event>(OnGuildError));
			RxGuildManager.instance.addEventListener("GuildInviteCreated", new System.Action<RxGuildInviteEvent>(OnInviteCreate));
			RxGuildManager.instance.addEventListener("GuildInviteDestroyed", new System.Action<RxGuildInviteEvent>(OnInviteDestroy));
			RxGuildManager.instance.addEventListener("motd_update", new System.Action<Event>(OnMotdChange));
			RxGuildManager.instance.addEventListener("onGuildRequestInvite", new System.Action<RxGuildEvent>(OnPlayerSentInviteRequest));
			RxGuildManager.instance.addEventListener("guild_raid_activated", new System.Action<Event>(OnRaidActivated));
			RxGuildManager.instance.addEventListener("guild_raid_completed", new System.Action<Event>(OnRaidCompleted));
			RxGuildManager.instance.addEventListener("guild_raid_failed", new System.Action<Event>(OnRaidFailed));

			// GetAndReset clears the flag as it reads it, so a pending change is announced once.
			// Passing null works because neither handler reads its event.
			if(RxGuildManager.instance.GetAndResetPendingLevelChange()) {
				OnLevelChange(null); // we're back online, display that we leveled in the meantime.
			}
			if(RxGuildManager.instance.GetAndResetPendingGradeChange()) {
				OnGradeChange(null); // we're back online, display that we changed rank in the meantime.
			}
		}

		protected virtual void SetLeaderboardId(string leaderboardId)
		{
			m_leaderboardId = leaderboardId;
		}

		protected override void OnRemovedFromStage()
		{
			RxGuildManager.instance.removeEventListener("join_guild", new System.Action<Event>(OnClientJoinGuild));
			RxGuildManager.instance.removeEventListener("leave_guild", new System.Action<Event>(OnClientLeaveGuild));
			RxGuildManager.instance.removeEventListener("guild_invite_confirmation", new System.Action<Event>(OnPlayerSentGuildInvite));
			RxGuildManager.instance.removeEventListener("guild_level_change", new System.Action<Event>(OnLevelChange));
			RxGuildManager.instance.removeEventListener("guild_grade_change", new System.Action<Event>(OnGradeChange));
			RxGuildManager.instance.removeEventListener("onGuildInviteError", new System.Action<Event>(OnGuildError));
			RxGuildManager.instance.removeEventListener("GuildInviteCreated", new System.Action<RxGuildInviteEvent>(OnInviteCreate));
			RxGuildManager.instance.removeEventListener("GuildInviteDestroyed", new System.Action<RxGuildInviteEvent>(OnInviteDestroy));
			RxGuildManager.instance.removeEventListener("motd_update", new System.Action<Event>(OnMotdChange));
			RxGuildManager.instance.removeEventListener("guild_raid_activated", new System.Action<Event>(OnRaidActivated));
			RxGuildManager.instance.removeEventListener("guild_raid_completed", new System.Action<Event>(OnRaidCompleted));
			RxGuildManager.instance.removeEventListener("guild_raid_failed", new System.Action<Event>(OnRaidFailed));
			RxGuildManager.instance.removeEventListener("onGuildRequestInvite", new System.Action<RxGuildEvent>(OnPlayerSentInviteRequest));
		}

		public virtual void OnClientLeaveGuild(Event e)
		{
			var notification = new RxNotification();
			notification.SetNotificationData("guild_notification_left_guild", RxGuildManager.instance.GetMyGuildIconUrl(), null, null);
			Rx3DDialogManager.instance.QueueNotification(notification, 0);
		}

		/// <summary>
		/// Requests a rank only when the player has a guild, that guild's rank is negative or
		/// int.MaxValue, and a leaderboard id is set; any other rank is left alone.
		/// </summary>
		void GetRankOnCreateHack()
		{
			RxGuildData guild = RxGuildManager.instance.GetMyGuild();
			if(guild != null)
			{
				if(guild.GetRank() < 0 || guild.GetRank() == int.MaxValue)
				{
					if(m_leaderboardId != null)
					{
						guild.RequestRankUpdate(m_leaderboardId);
					}
				}
			}
		}

		public virtual void OnClientJoinGuild(Event e) 
		{
			RxGuildData guild = RxGuildManager.instance.GetMyGuild();
			if (guild != null) {
				// Grade 2 gets a modal dialog whose OK button opens the invite dialog and then
				// calls GetRankOnCreateHack; any other grade gets a queued notification with the
				// guild name as its message parameter.
				if (RxGuildManager.instance.GetMyGrade() == 2) {
					//founder, on creation!
					this.DialogNotification("guild_created_title", "guild_create_success_message", new Array( guild.GetName() ), null /* closeCallback */, new System.Action( () =>
					{
						Rx3DDialogManager.instance.ShowGuildInviteDialog();

						GetRankOnCreateHack();
					}));
				}
				else {
					var notification = new RxNotification();
					notification.SetNotificationData("label_you_joined_guild", RxGuildManager.instance.GetMyGuildIconUrl(), null, new Array( guild.GetName() ));
					Rx3DDialogManager.instance.QueueNotification(notification, 0);
				}
			}
		}

		public virtual void OnPlayerSentInviteRequest(RxGuildEvent e)
		{
			if ( e != null && e.GetData() != null) { //if data is null sendCreate guild failed.
				RxGuildData guild = e.GetData();
				
				// The guild carried by the event supplies the name used as the message parameter.
				this.DialogNotification("guild_invite_request_sent_title", "guild_invite_request_sent_message", new Array( guild.GetName() ));
			}
		}

		public virtual void OnPlayerSentGuildInvite(Event e) 
		{
			var notification = new RxNotification();
			notification.SetNotificationData("message_guild_sent", RxGuildManager.instance.GetMyGuildIconUrl(), null, null);
			Rx3DDialogManager.instance.QueueNotification(notification, 0);
		}

		/// <summary>
		/// This handler and the three raid handlers below share one pattern: nothing is shown
		/// unless the player currently has a guild, and then a fixed message id is queued with the
		/// guild icon and no parameters.
		/// </summary>
		public virtual void OnMotdChange(Event e) 
		{
			RxGuildData guild = RxGuildManager.instance.GetMyGuild();
			if (guild != null) {
				var notification = new RxNotification();
				notification.SetNotificationData("message_guild_motd_change", RxGuildManager.instance.GetMyGuildIconUrl(), null, null);
				Rx3DDialogManager.instance.QueueNotification(notification, 0);
			}
		}
		
		public virtual void OnRaidActivated(Event e) 
		{
			RxGuildData guild = RxGuildManager.instance.GetMyGuild();
			if (guild != null) {
				var notification = new RxNotification();
				notification.SetNotificationData("message_guild_raid_activated", RxGuildManager.instance.GetMyGuildIconUrl(), null, null);
				Rx3DDialogManager.instance.QueueNotification(notification, 0);
			}
		}

		
		public virtual void OnRaidCompleted(Event e) 
		{
			RxGuildData guild = RxGuildManager.instance.GetMyGuild();
			if (guild != null) {
				var notification = new RxNotification();
				notification.SetNotificationData("message_guild_raid_completed", RxGuildManager.instance.GetMyGuildIconUrl(), null, null);
				Rx3DDialogManager.instance.QueueNotification(notification, 0);
			}
		}
		public virtual void OnRaidFailed(Event e) 
		{
			RxGuildData guild = RxGuildManager.instance.GetMyGuild();
			if (guild != null) {
				var notification = new RxNotification();
				notification.SetNotificationData("message_guild_raid_failed", RxGuildManager.instance.GetMyGuildIconUrl(), null, null);
				Rx3DDialogManager.instance.QueueNotification(notification, 0);
			}
		}

		public virtual void OnLevelChange(Event e) 
		{
			RxGuildData guild = RxGuildManager.instance.GetMyGuild();
			if(guild != null) {
				var notification = new RxNotification();
				// The guild's skill level is the single message parameter, so the text shows the
				// level as it stands after the change.
				notification.SetNotificationData("label_guild_level_up", RxGuildManager.instance.GetMyGuildIconUrl(), null, new Array( guild.GetSkillLevel() ));
				Rx3DDialogManager.instance.QueueNotification(notification, 0);
			}
		}

		public virtual void OnGradeChange(Event e) 
		{
			// The player's current grade is turned into a string id, which becomes the message
			// parameter.
			string gradeStr = RxGuildManager.instance.GetStringIdForGrade( RxGuildManager.instance.GetMyGrade() );
			var notification = new RxNotification();

			notification.SetNotificationData("guild_membership_status_changed", RxGuildManager.instance.GetMyGuildIconUrl(), null, new Array( gradeStr ));
			Rx3DDialogManager.instance.QueueNotification(notification, 0);
		}

		/// <summary>
		/// Shows a modal RxAlert with only an accept button labelled LABEL_OK. Both callbacks are
		/// cast to System.Action when invoked, so any delegate passed must be of that type or the
		/// cast throws.
		/// </summary>
		private void DialogNotification(string titleId, string messageId, Array messageParams = null , System.Delegate closeCallback = null, System.Delegate okCallback = null)
		{
			// display a dialog as part of notifications
			var dialog = new RxAlert(-1, null, null);
			
			dialog.SetTitleId(titleId, null);
			dialog.ConfigureButtonVisiblity(true /* accept */, false /* cancel */, false /* extra1 */, false /* extra2 */,0);
			dialog.SetAcceptButtonLabel("LABEL_OK", null);
			dialog.SetMessageId(messageId, messageParams, true, null);
			dialog.SetAutoHandleEnterKey(true);
			dialog.Show(true, 11, true, -1);
			dialog.SetButtonClickCallback( new System.Action(() =>
			{
				// On click the alert is hidden first, then okCallback runs, then closeCallback,
				// each only when non-null.
				dialog.Hide(true);
				
				if (okCallback != null) {
					((System.Action)okCallback)();
				}

				if (closeCallback != null) {
					((System.Action)closeCallback)();
				}
			}));
		}

		public virtual void OnGuildError(Event e) 
		{
			var ge = e as RxGuildErrorEvent;
			var msgId = ge == null ? null : ge.GetMessageId();
			// An error with a missing or empty message id queues no text but still goes on to the
			// invite handling below.
			if (msgId != null && ((string)msgId).Length > 0) {
				var notification = new RxNotification();
				notification.SetNotificationData(msgId, RxGuildManager.instance.GetMyGuildIconUrl(), null, null);
				Rx3DDialogManager.instance.QueueNotification(notification, 0);
			}

			// ge is null when the event is not an RxGuildErrorEvent, and there are then no
			// invite ids to walk.
			if (ge == null) {
				return;
			}
			// Only ids that still name a live invite and already have a stored notification are
			// handled; that notification is queued again and its buttons are rebound to this
			// invite.
			foreach(var id in ge.GetIds()) {
				var invite = RxGuildInvite.GetInvite(id);
				if (invite != null && Dynamic.hasOwnProperty(m_inviteNotifications, id))
				{
					var notification = ((dynamic)m_inviteNotifications)[id] as RxGuildNotification;
					if (notification != null) {
						// Add/move invitation notification to top
						Rx3DDialogManager.instance.QueueNotification(notification, 1);
						
						notification.SetAcceptButtonCallback( new System.Action(() =>
						{
							// Accept sends 0u and decline sends 1u to InviteResponse, the same
							// codes RegisterInvite binds.
							RxGuildInviteManager.instance.InviteResponse(invite, 0u);
						}));

						notification.SetDeclineButtonCallback( new System.Action(() =>
						{
							RxGuildInviteManager.instance.InviteResponse(invite, 1u);
						}));
					}
				}
			}
		}

		private void OnInviteCreate(RxGuildInviteEvent e)
		{
			var invite = e.GetInvite();
			RegisterInvite(invite);
		}

		
		private void RegisterInvite(RxGuildInvite invite)
		{
			// Only invites sent by a guild to this player, from a guild other than the player's
			// own, and not yet tracked get a notification, so a second call for the same key does
			// nothing.
			if (invite.IsGuildToPlayer() && invite.IsMe() && !invite.IsMyGuild() && !Dynamic.hasOwnProperty(m_inviteNotifications,invite.GetRumKey()))
			{
				// Add invitation notification
				var notification = new RxGuildNotification("globals", "notifications/friendInviteNotification");
				
				// The icon URL is built from the inviting guild's icon with a jxr argument; the
				// two button labels and the guild name are passed as arrays.
				notification.SetNotificationData("message_guild_invite", RxGuildManager.instance.BuildGuildIconUrl(invite.GetGuild().GetIcon(), "jxr"), new Array( "label_accept", "LABEL_DECLINE" ), new Array( invite.GetGuild().GetName() ));
				notification.SetAcceptButtonCallback( new System.Action(() =>
				{
					RxGuildInviteManager.instance.InviteResponse(invite, 0u);
				}));

				notification.SetDeclineButtonCallback( new System.Action(() =>
				{
					RxGuildInviteManager.instance.InviteResponse(invite, 1u);
				}));
				
				// Invites are queued with 1, while the status messages in this class use 0.
				Rx3DDialogManager.instance.QueueNotification(notification, 1);
				
				((dynamic)m_inviteNotifications)[invite.GetRumKey() ] = notification;
			}
		}

		private void OnInviteDestroy(RxGuildInviteEvent e)
		{
			RxGuildInvite invite = e.GetInvite();

			// Invites that were never registered, such as ones that failed the checks in
			// RegisterInvite, have no entry and are ignored.
			if (Dynamic.hasOwnProperty(m_inviteNotifications, invite.GetRumKey()))
			{
				var notification = ((dynamic)m_inviteNotifications)[invite.GetRumKey()] as RxGuildNotification;
				if (notification != null) {
					notification.Hide(true);
				}

				// Deleting the key lets a later invite with the same key be registered again.
				Support.Delete(m_inviteNotifications, invite.GetRumKey());
			}
		}
	}
}
