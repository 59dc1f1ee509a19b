/*
 * Shows a details panel for one hero: a 3D actor preview, name and ID, party status, class levels
 * with titles, guild info, and action buttons that differ for the local hero and a remote one.
 * SetHero is the entry point. It swaps the hero event listeners, then InitFriendInfo resolves the
 * social friend record and guild record, and UpdateDisplayInfo redraws the labels and buttons.
 * Skin parts arrive through OnSkinPartAdded, and display methods return early until
 * m_childrenCreated is set; OnChildrenCreated then replays SetHero with the stored hero. While the
 * panel is on stage, online-status, party-join and locale-change events trigger refreshes, and
 * leaving the stage clears the hero and detaches these listeners.
 */
using _root;
using System;
using PlayScript;
using PlayScript.Expando;
using PlayScript.DynamicRuntime;
using engine.social;
using game.localization;
using game;
using game.actor;
using game.core;
using game.data;
using game.events;
using game.quest;
using game.store;
using game.ui;
using game.ui.core;
using game.ui3d.controls;
using game.ui3d.core;
using game.ui3d.dialogs;
using game.ui3d.hud;
using game.ui3d.social;

namespace game.ui3d.panels
{
	public class RxHeroInspector : RxPanel
	{
		/// <summary>
		/// Member-lookup sites used by GenerateClassString to read fields from its untyped entry
		/// objects. Each one is created on first use through the ?? assignment and reused on later
		/// calls.
		/// </summary>
		static private class DynamicSites
		{
			public static PSGetMember Site0;
			public static PSGetMember Site1;
			public static PSGetMember Site2;
			public static PSGetMember Site3;
		}


		protected RxBitmap m_background;

		protected RxTextLabel m_titleField;

		protected RxActorViewer m_actorViewer;

		protected RxUIElementContainer m_remotePlayerButtons;

		protected RxUIElementContainer m_localPlayerButtons;

		protected RxButton m_addFriendButton;

		protected RxButton m_chatButton;

		protected RxButton m_inviteToPartyButton;

		protected RxButton m_joinPartyButton;

		protected RxButton m_guildButton;

		protected RxButton m_changeIdButton;

		protected RxTextLabel m_nameField;

		protected RxPartyPortrait m_portrait;

		protected RxTextLabel m_rumbleIdHeader;

		protected RxTextLabel m_rumbleIdField;

		protected RxUI3DElement m_guildContainer;

		protected RxTextLabel m_guildHeader;

		protected RxUI3DElement m_guildIconContainer;

		protected RxBitmap m_guildIcon;

		protected RxTextLabel m_guildNameField;

		protected RxTextLabel m_guildRankField;

		protected RxTextLabel m_classesHeader;

		protected RxTextLabel m_classInfoField;

		protected RxTextLabel m_partyStatusHeader;

		protected RxTextLabel m_partyStatusField;

		protected RxUI3DElement m_infoPod;

		protected RxTextLabel m_classTitleHeader;

		protected RxTextLabel m_classTitleCurValue;

		/// <summary>
		/// The hero shown. It may be assigned before the skin parts exist; in that case it is only
		/// stored until OnChildrenCreated.
		/// </summary>
		protected RxHero m_hero;

		/// <summary>
		/// Social record for m_hero: the local friend for the local hero, or a lookup by player
		/// gukey for a remote hero. It is null without a hero or when the lookup returns nothing,
		/// and most text and buttons depend on it.
		/// </summary>
		protected RxFriend m_friend;

		/// <summary>
		/// Guild record for m_friend's rum key. Its GUILD_PLAYER_RECORD_UPDATE event redraws the
		/// guild section.
		/// </summary>
		protected RxGuildPlayerRecord m_targetGuildRecord;
		public RxHeroInspector() : base("hero_inspector")
		{
			SetAnimationsEnabled(false);
		}

		/// <summary>
		/// Listeners come off the old hero before the field is replaced, so a swapped-out hero no
		/// longer refreshes this panel. Passing the same hero removes and re-adds them, which
		/// leaves one registration. With null, button containers are hidden but the text labels
		/// keep their last values.
		/// </summary>
		public virtual void SetHero(RxHero hero)
		{
			if ((m_hero) != null)
			{
				m_hero.removeEventListener("RxDelete", new Action<RxHeroEvent>(OnHeroDeleted));
				m_hero.removeEventListener("RxLevelUp", new Action<RxHeroEvent>(OnHeroLevelUp));
			}

			m_hero = hero;
			// Before the skin parts exist only the reference is kept; OnChildrenCreated calls this
			// again to finish binding.
			if (m_childrenCreated)
			{
				if ((m_hero) != null)
				{
					m_actorViewer.SetActor(m_hero);
					m_hero.addEventListener("RxDelete", new Action<RxHeroEvent>(OnHeroDeleted));
					m_hero.addEventListener("RxLevelUp", new Action<RxHeroEvent>(OnHeroLevelUp));
				}

				InitFriendInfo();
				UpdateDisplayInfo();
			}
		}

		/// <summary>
		/// Re-binds when the joined player is the hero shown, matched either by object or by a
		/// friend with the same rum key. For example, if a remote player rejoins as a new RxHero
		/// whose friend rum key equals the current m_friend's, the panel switches to the new
		/// object. An index that resolves to no hero clears the panel, whoever it was showing.
		/// </summary>
		private void OnHeroJoinedSimulation(RxPartyManagerEvent @event)
		{
			if (@event.playerIndex != -1)
			{
				RxHero a_hero = RxHero.FindPlayerByIndex(@event.playerIndex);
				if ((a_hero) != null)
				{
					// The rum key is captured here because SetHero below may replace m_friend.
					string a_rumKey = (m_friend) == null ? null : m_friend.GetRumKey();
					RxFriend a_friend = RxPartyManager.instance.GetFriendForPlayerIndex(a_hero.GetPlayerIndex());
					if (m_hero == a_hero || ((a_friend) != null && a_friend.GetRumKey() == a_rumKey))
					{
						SetHero(a_hero);
					}

				}
				else
				{
					SetHero(null);
				}

			}

		}

		/// <summary>
		/// Only deletion of the hero shown causes a redraw.
		/// </summary>
		private void OnHeroDeleted(RxHeroEvent @event)
		{
			if (m_hero == @event.hero)
			{
				UpdateDisplayInfo();
			}

		}

		/// <summary>
		/// Only the hero shown refreshes here, so its class levels get rebuilt.
		/// </summary>
		private void OnHeroLevelUp(RxHeroEvent @event)
		{
			if (m_hero == @event.hero)
			{
				UpdateDisplayInfo();
			}

		}

		/// <summary>
		/// Maps the event's rum key back to a hero through the friend's player index. It redraws
		/// only for the hero shown, and unknown rum keys are ignored.
		/// </summary>
		private void OnOnlineStatusChangedForPlayer(RxSocialEvent @event)
		{
			RxFriend a_friend = RxSocial.instance.GetFriendWithRumKey(@event.rumKey);
			if ((a_friend) != null)
			{
				RxHero a_hero = RxHero.FindPlayerByIndex(a_friend.GetPlayerIndex());
				if (a_hero == m_hero)
				{
					UpdateDisplayInfo();
				}

			}

		}

		public virtual void Refresh()
		{
			if (m_childrenCreated)
			{
				UpdateDisplayInfo();
			}

		}

		/// <summary>
		/// The null default lets this method serve both as the guild-record event listener and as a
		/// direct call. The guild button takes one of two modes. It shows "invite" when inviting is
		/// allowed and the target has no guild, and "inspect" when a guild is known, the guild UI
		/// button is on and there is no emergency shutdown. Example: a guildless target who is
		/// already invited gets a visible, disabled button with the pending label.
		/// </summary>
		private void UpdateGuildDisplayInfo(flash.events.Event e = null)
		{
			if (!m_childrenCreated)
			{
				return;
			}

			bool a_show_switch_button = RxGuildManager.instance.IsShowGuildUIButton() && !RxGuildManager.instance.IsEmergencyShutdown();
			RxGuildData a_guild_data = null;
			if ((m_targetGuildRecord) != null && (m_targetGuildRecord.GetGuild()) != null)
			{
				a_guild_data = m_targetGuildRecord.GetGuild();
				string a_rank_name = RxGuildManager.instance.GetStringIdForGrade((int)(m_targetGuildRecord.GetGrade()));
				m_guildNameField.text = a_guild_data.GetName();
				m_guildIconContainer.visible = true;
				m_guildIcon.url = RxGuildManager.instance.BuildGuildIconUrl(a_guild_data.GetIcon(), "jxr");
				m_guildRankField.SetLocaleId("label_guild_rank", Array_fn.Array(a_rank_name));
			}
			else
			{
				// With no guild data, the name shows "coming soon" when the guild UI button is off
				// and "none" otherwise. The inspect mode is forced off because there is nothing to
				// inspect.
				m_guildNameField.SetLocaleId(!RxGuildManager.instance.IsShowGuildUIButton() ? "label_coming_soon" : "label_none");
				m_guildIconContainer.visible = false;
				m_guildIcon.url = null;
				m_guildRankField.text = string.Empty;
				a_show_switch_button = false;
			}

			if ((m_friend) != null)
			{
				bool a_show_invite_button = RxGuildInviteManager.instance.IsAllowedToInvite(m_friend) && (a_guild_data) == null;
				// The button is visible when either mode applies; if neither applies, its enabled
				// state and label are left as they were.
				m_guildButton.visible = a_show_switch_button ? true : a_show_invite_button;
				if (a_show_invite_button)
				{
					if (RxGuildInvite.IsPlayerInvited(m_friend.GetRumKey()))
					{
						m_guildButton.enabled = false;
						m_guildButton.SetLocaleId("dialog_inspector_guild_invite_pending");
					}
					else
					{
						m_guildButton.enabled = true;
						m_guildButton.SetLocaleId("dialog_inspector_invite_to_guild");
					}

				}
				else if (a_show_switch_button && (a_guild_data) != null)
				{
					m_guildButton.enabled = true;
					m_guildButton.SetLocaleId("dialog_inspector_inspect_guild");
				}

			}
			else
			{
				m_guildButton.visible = false;
			}

		}

		/// <summary>
		/// The listener on the previous guild record is removed first so that an old target cannot
		/// redraw this panel. For a remote hero the lookup also passes OnFriendLoaded, which
		/// re-runs SetHero once the friend becomes available.
		/// </summary>
		private void InitFriendInfo()
		{
			if ((m_targetGuildRecord) != null)
			{
				m_targetGuildRecord.removeEventListener("GUILD_PLAYER_RECORD_UPDATE", new Action<flash.events.Event>(UpdateGuildDisplayInfo));
			}

			if ((m_hero) != null)
			{
				m_friend = !m_hero.IsLocalHero() ? RxSocial.instance.GetFriendWithRumKey(m_hero.GetPlayerGukey(), true, new Action<RxFriend>(OnFriendLoaded)) : RxSocial.instance.GetLocalFriend();
				if ((m_friend) != null)
				{
					m_targetGuildRecord = RxGuildPlayerRecord.GetRecord(m_friend.GetRumKey(), true);
					m_targetGuildRecord.addEventListener("GUILD_PLAYER_RECORD_UPDATE", new Action<flash.events.Event>(UpdateGuildDisplayInfo));
				}

			}
			else
			{
				m_friend = null;
				m_targetGuildRecord = null;
			}

		}

		/// <summary>
		/// Re-running SetHero with the current hero redoes listener registration, the friend lookup
		/// and the whole display.
		/// </summary>
		private void OnFriendLoaded(RxFriend friend)
		{
			SetHero(m_hero);
		}

		private void OnLocaleChange(flash.events.Event @event)
		{
			UpdateDisplayInfo();
		}

		/// <summary>
		/// Buttons are always refreshed first. The text fields are filled only when both hero and
		/// friend exist, and the guild section is drawn for any hero because it handles a null
		/// friend itself by hiding the guild button.
		/// </summary>
		private void UpdateDisplayInfo()
		{
			if (!m_childrenCreated)
			{
				return;
			}

			UpdateButtonStates();
			if ((m_hero) != null)
			{
				if ((m_friend) != null)
				{
					string a_targetRumKey = m_friend.GetRumKey();
					m_infoPod.visible = true;
					m_portrait.SetFriend(m_friend);
					m_portrait.SetLabel(string.Empty);
					m_titleField.text = m_friend.GetUILabel(true);
					m_nameField.text = m_friend.GetUILabel(true);
					m_rumbleIdField.text = m_friend.GetScreenName();
					m_classInfoField.text = GenerateClassString();
					if (RxPartyManager.instance.IsPlayerInParty(a_targetRumKey))
					{
						m_partyStatusField.SetLocaleId("dialog_inspector_in_party");
					}
					else
					{
						m_partyStatusField.SetLocaleId("dialog_inspector_not_in_party");
					}

				}

				UpdateGuildDisplayInfo();
			}

		}

		/// <summary>
		/// Without a friend, inParty and online stay false, so chat, invite and join are disabled
		/// and add-friend is hidden. For the local hero the remote container is hidden, and its
		/// buttons' visibility is not recomputed. Example: a remote friend who is online, is not in
		/// a party, with the party not full and join supported, gets visible invite and join
		/// buttons, enabled when CanInviteFriendsToParty is true.
		/// </summary>
		private void UpdateButtonStates()
		{
			if (!m_childrenCreated)
			{
				return;
			}

            var a_serverVars = RxServerVars.instance.GetServerVars();
			// The server flag counts as supported for any nonzero value.
			bool a_joinPartySupported = a_serverVars.joinPartySupported != 0;
			if ((m_hero) == null)
			{
				m_remotePlayerButtons.visible = false;
				m_localPlayerButtons.visible = false;
			}
			else
			{
				string a_targetRumKey;
				bool a_inParty = false;
				bool a_online = false;
				bool a_isLocalHero = m_hero.IsLocalHero();
				if ((m_friend) != null)
				{
					a_targetRumKey = m_friend.GetRumKey();
					// A party index of -1 means the rum key is not in the party.
					a_inParty = RxPartyManager.instance.GetPartyIndexForRumKey(a_targetRumKey) != -1;
					a_online = m_friend.IsOnline();
				}

				m_remotePlayerButtons.visible = !a_isLocalHero;
				m_localPlayerButtons.visible = a_isLocalHero;
				if (!a_isLocalHero)
				{
					m_addFriendButton.visible = (m_friend) != null && m_friend.IsFacebookFriend() == false && m_friend.IsRumbleFriend() == false;
					m_inviteToPartyButton.visible = !a_inParty && !RxPartyManager.instance.IsPartyFull();
					m_joinPartyButton.visible = a_inParty ? false : a_joinPartySupported;
				}

				m_chatButton.enabled = a_online && RxChatManager.instance.IsChatUIEnabled();
				m_inviteToPartyButton.enabled = (m_friend) != null && a_online && RxPartyManager.instance.CanInviteFriendsToParty();
				m_joinPartyButton.enabled = (m_friend) != null && a_online && RxPartyManager.instance.CanInviteFriendsToParty() && a_joinPartySupported;
			}

		}

		/// <summary>
		/// Builds one line per class identifier with that class's level and active title, joined by
		/// newlines. The entries are untyped objects, so their fields are read back through
		/// DynamicSites. With no hero the result is empty.
		/// </summary>
		private string GenerateClassString()
		{
			if ((m_hero) == null)
			{
				return string.Empty;
			}

			int a_level = 0;
			string a_title = string.Empty;
			uint a_classId = 0;
			_root.Array a_classIds = RxPlayerClassUtils.GetClassIdentifierList();
			_root.Array comp = Array_fn.Array();
			object a_entry;

			_root.Array.ArrayEnumeratorStruct a_classEnumerator = _root.Array.GetValueEnumerator(a_classIds);
			
			while (a_classEnumerator.MoveNext())
			{
				a_classId = PSConverter.ToUInt((object)a_classEnumerator.Current);
				a_level = m_hero.GetLevelForClass(a_classId);
				a_title = m_hero.GetActiveTitleIDForClass(a_classId);
				comp.push(Object_fn.Object(new string[] { "playerClass", "level", "title" }, new object[] { a_classId, a_level, a_title }));
			}

			// The flag 2 is Flash's Array.DESCENDING, so entries are ordered on the level key in
			// descending order.
			comp.sortOn("level", 2u);
			string a_message = string.Empty;
			for (int i = 0; i < comp.length; i++)
			{
				a_entry = PSConverter.UntypedToObject(comp[i]);
				string a_className = RxLocalizationManager.GetStringByName(
					RxPlayerClassUtils.GetStringIdForPlayerClassTitle((DynamicSites.Site0 ?? (DynamicSites.Site0 = new PSGetMember("playerClass"))).GetMemberToUInt(a_entry)));
				string a_titleName;
				// A title of "label_no_title" is shown as the literal "No Title" instead of being
				// looked up; any other title id is localized.
				if ((DynamicSites.Site1 ?? (DynamicSites.Site1 = new PSGetMember("title"))).GetMemberImplicitToString(a_entry) != "label_no_title")
				{
					a_titleName = 
						RxLocalizationManager.GetStringByName((DynamicSites.Site2 ?? (DynamicSites.Site2 = new PSGetMember("title"))).GetMemberToString(a_entry));
				}
				else
				{
					a_titleName = "No Title";
				}
				a_message = a_message + RxLocalizationManager.GetStringByName(
					"label_hero_inspector_class_level", 
					Array_fn.Array(a_className, 
						(object)(DynamicSites.Site3 ?? (DynamicSites.Site3 = new PSGetMember("level"))).GetMemberToUntyped(a_entry))) + RxLocalizationManager.GetStringByName(
						"label_hero_inspector_class_title", 
						Array_fn.Array(a_titleName)) + "\n";
			}
			return a_message;
		}

		/// <summary>
		/// Called once for each named skin part. It caches the reference and applies one-time setup
		/// such as locale ids, callbacks and layout gaps, and unrecognized names are ignored. The
		/// guild button starts hidden until UpdateGuildDisplayInfo decides its mode.
		/// </summary>
		protected override void OnSkinPartAdded(string name, RxUI3DElement element)
		{
			if (name == "background")
			{
				m_background = element as RxBitmap;
				m_background.SetHideCenterScale9Piece(true);
			}
			else if (name == "titleField")
			{
				m_titleField = element as RxTextLabel;
				m_titleField.text = string.Empty;
			}
			else if (name == "closeButton")
			{
				RxButton a_closeButton = element as RxButton;
				a_closeButton.SetCallback(OnCloseButtonClicked);
			}
			else if (name == "actorViewer")
			{
				m_actorViewer = element as RxActorViewer;
				m_actorViewer.SetDragEnabled(false);
				m_actorViewer.SetViewportIndex(1);
			}
			else if (name == "localPlayerButtons")
			{
				m_localPlayerButtons = element as RxUIElementContainer;
				m_localPlayerButtons.GetLayout().SetVerticalGap(3);
			}
			else if (name == "remotePlayerButtons")
			{
				m_remotePlayerButtons = element as RxUIElementContainer;
				m_remotePlayerButtons.GetLayout().SetVerticalGap(3);
			}
			else if (name == "addFriendButton")
			{
				m_addFriendButton = element as RxButton;
				m_addFriendButton.SetLocaleId("dialog_inspector_make_friend");
				m_addFriendButton.SetCallback(OnAddFriendButtonClicked);
			}
			else if (name == "chatButton")
			{
				m_chatButton = element as RxButton;
				m_chatButton.SetLocaleId("dialog_inspector_chat");
				m_chatButton.SetCallback(OnChatButtonClicked);
			}
			else if (name == "inviteToPartyButton")
			{
				m_inviteToPartyButton = element as RxButton;
				m_inviteToPartyButton.SetLocaleId("dialog_inspector_invite_to_party");
				m_inviteToPartyButton.SetCallback(OnInviteToPartyButtonClicked);
			}
			else if (name == "joinPartyButton")
			{
				m_joinPartyButton = element as RxButton;
				m_joinPartyButton.SetLocaleId("dialog_inspector_join_party");
				m_joinPartyButton.SetCallback(OnJoinButtonClicked);
			}
			else if (name == "guildButton")
			{
				m_guildButton = element as RxButton;
				m_guildButton.SetLocaleId("dialog_inspector_invite_to_guild");
				m_guildButton.visible = false;
				m_guildButton.SetCallback(OnGuildButtonClicked);
			}
			else if (name == "changeIdButton")
			{
				m_changeIdButton = element as RxButton;
				m_changeIdButton.SetLocaleId("dialog_inspector_change_rumble_id");
				m_changeIdButton.SetCallback(OnChangeIdButtonClicked);
			}
			else if (name == "nameField")
			{
				m_nameField = element as RxTextLabel;
				m_nameField.SetMaxLines(1);
			}
			else if (name == "portrait")
			{
				m_portrait = element as RxPartyPortrait;
				m_portrait.SetHealthBarVisible(false);
				// The portrait is display-only here, so it takes no mouse input.
				m_portrait.mouseChildren = false;
				m_portrait.mouseEnabled = false;
			}
			else if (name == "rumbleIdHeader")
			{
				m_rumbleIdHeader = element as RxTextLabel;
				m_rumbleIdHeader.SetLocaleId("dialog_inspector_rumble_id", null, false);
			}
			else if (name == "rumbleIdField")
			{
				m_rumbleIdField = element as RxTextLabel;
				m_rumbleIdField.SetMaxLines(1);
			}
			else if (name == "guildContainer")
			{
				m_guildContainer = element;
			}
			else if (name == "guildHeader")
			{
				m_guildHeader = element as RxTextLabel;
				m_guildHeader.SetLocaleId("dialog_inspector_guild");
			}
			else if (name == "guildIconContainer")
			{
				m_guildIconContainer = element;
			}
			else if (name == "guildIcon")
			{
				m_guildIcon = element as RxBitmap;
			}
			else if (name == "guildNameField")
			{
				m_guildNameField = element as RxTextLabel;
			}
			else if (name == "guildRankField")
			{
				m_guildRankField = element as RxTextLabel;
			}
			else if (name == "classesHeader")
			{
				m_classesHeader = element as RxTextLabel;
				m_classesHeader.SetLocaleId("dialog_inspector_classes", null, false);
			}
			else if (name == "classInfoField")
			{
				m_classInfoField = element as RxTextLabel;
			}
			else if (name == "partyStatusHeader")
			{
				m_partyStatusHeader = element as RxTextLabel;
				m_partyStatusHeader.SetLocaleId("dialog_inspector_party_status");
			}
			else if (name == "partyStatusField")
			{
				m_partyStatusField = element as RxTextLabel;
			}
			else if (name == "infoPod")
			{
				m_infoPod = element;
			}
			else if (name == "classTitleCurValue")
			{
				m_classTitleCurValue = element as RxTextLabel;
			}
			else if (name == "classTitleHeader")
			{
				m_classTitleHeader = element as RxTextLabel;
			}

		}

		private void OnChangeIdButtonClicked()
		{
			Rx3DDialogManager.instance.ShowUpdateAvatarDialog();
		}

		/// <summary>
		/// Follows the button's two modes. If the target has a guild, the guild inspector opens and
		/// the section is redrawn. Otherwise, if the local player has a guild, an invite is sent,
		/// and the section is redrawn only when the call returns 13.
		/// </summary>
		private void OnGuildButtonClicked()
		{
			if ((m_friend) == null)
			{
				return;
			}

			RxGuildData a_guild_data = (m_targetGuildRecord) == null ? null : m_targetGuildRecord.GetGuild();
			if ((a_guild_data) != null)
			{
				Rx3DDialogManager.instance.ShowGuildInspector(a_guild_data, true);
				UpdateGuildDisplayInfo();
			}
			else if ((RxGuildManager.instance.GetMyGuild()) != null)
			{
                int result = RxGuildInviteManager.instance.InviteToGuild(1u, m_friend.GetRumKey());
                if (result == 13) UpdateGuildDisplayInfo();
			}

		}

		/// <summary>
		/// Sends the invite with type "request", while the invite button uses "normal".
		/// </summary>
		private void OnJoinButtonClicked()
		{
			if ((m_friend) != null)
			{
				RxPartyManager.instance.SendPartyInvite(m_friend.GetRumKey(), "request");
			}

		}

		private void OnInviteToPartyButtonClicked()
		{
			if ((m_friend) != null)
			{
				RxPartyManager.instance.SendPartyInvite(m_friend.GetRumKey(), "normal");
			}

		}

		/// <summary>
		/// Starting a chat also hides this panel.
		/// </summary>
		private void OnChatButtonClicked()
		{
			if ((m_hero) != null && (m_friend) != null)
			{
				Rx3DDialogManager.instance.StartChatConversation(m_friend.GetRumKey());
				Hide(false);
			}

		}

		private void OnAddFriendButtonClicked()
		{
			if ((m_friend) != null)
			{
				RxSocial.instance.OfferRumbleFriendship(m_friend.GetRumKey(), null, "hero_inspector", false);
			}

		}

		private void OnCloseButtonClicked()
		{
			Hide(false);
		}

		protected virtual void OnActorViewerInitialized(flash.events.Event @event)
		{
			m_actorViewer.removeEventListener("RxInitialized", new Action<flash.events.Event>(OnActorViewerInitialized));
		}

		/// <summary>
		/// Replays SetHero so that a hero assigned before the skin finished loading is bound and
		/// displayed. On failure the panel stays unbound.
		/// </summary>
		protected override void OnChildrenCreated(bool success)
		{
			base.OnChildrenCreated(success);
			if (success)
			{
				SetHero(m_hero);
			}

		}

		/// <summary>
		/// Runs only while the actor viewer is on stage. The mouse shield gets a cut-out at the
		/// viewer's bounds: the position is multiplied by RxUI.rootInverseScaleFactor, and the
		/// viewer's width and height are used as they are.
		/// </summary>
		protected override void LayoutChildren()
		{
			if ((m_actorViewer) != null && (m_actorViewer.stage) != null)
			{
				m_actorViewer.LayoutActorViewport();
				if ((m_mouseShield) != null)
				{
					flash.geom.Rectangle a_actorViewportDimensions = m_actorViewer.GetBounds();
					m_mouseShield.SetCutoutRect(new flash.geom.Rectangle(a_actorViewportDimensions.x * RxUI.rootInverseScaleFactor, a_actorViewportDimensions.y * RxUI.rootInverseScaleFactor, m_actorViewer.width, m_actorViewer.height));
				}

			}

		}

		/// <summary>
		/// These listeners exist only while the panel is on stage and are removed in
		/// OnRemovedFromStage.
		/// </summary>
		protected override void OnAddedToStage()
		{
			base.OnAddedToStage();
			RxSocial.instance.addEventListener("onlineStatusChanged", new Action<RxSocialEvent>(OnOnlineStatusChangedForPlayer));
			RxPartyManager.instance.addEventListener("playerJoin", new Action<RxPartyManagerEvent>(OnHeroJoinedSimulation));
			RxLocalizationManager.AddLocaleChangeCallback(this, OnLocaleChange);
		}

		/// <summary>
		/// SetHero(null) runs first. It detaches the hero and guild-record listeners and drops the
		/// friend and guild references before the global listeners are removed.
		/// </summary>
		protected override void OnRemovedFromStage()
		{
			base.OnRemovedFromStage();
			SetHero(null);
			RxSocial.instance.removeEventListener("onlineStatusChanged", new Action<RxSocialEvent>(OnOnlineStatusChangedForPlayer));
			RxPartyManager.instance.removeEventListener("playerJoin", new Action<RxPartyManagerEvent>(OnHeroJoinedSimulation));
			RxLocalizationManager.RemoveLocaleChangeCallback(this, OnLocaleChange);
			if ((m_hero) != null)
			{
				m_hero.removeEventListener("RxDelete", new Action<RxHeroEvent>(OnHeroDeleted));
				m_hero.removeEventListener("RxLevelUp", new Action<RxHeroEvent>(OnHeroLevelUp));
			}

			if ((m_targetGuildRecord) != null)
			{
				m_targetGuildRecord.removeEventListener("GUILD_PLAYER_RECORD_UPDATE", new Action<flash.events.Event>(UpdateGuildDisplayInfo));
			}

		}
	}
}
