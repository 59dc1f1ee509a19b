/*
 * Shows the player's friends in a panel with two tabs: a Friends tab and a Recent tab listing the
 * recent party members. Each friend row has a context menu for party, chat, friendship and guild
 * actions. Skin parts arrive through OnSkinPartAdded. OnChildrenCreated then binds the list to the
 * friend collection, wires the menu callbacks and subscribes to player stats. Selecting a row
 * builds the menu's item list, the menu's initialized callback enables or disables each item from
 * party, online and guild state, and a chosen item is dispatched by its string id. Being added to
 * or removed from the stage attaches or detaches social events, and a 30-second timer repaints the
 * Recent tab while it is shown.
 */
using PlayScript;

using PlayScript.DynamicRuntime;
using System;
using _root;
using flash.display;
using flash.errors;
using flash.events;
using flash.filters;
using flash.geom;
using flash.media;
using flash.net;
using flash.text;
using flash.ui;
using game.ui.core;
using game.ui.data;
using game.ui.events;
using game.core;
using game.ui3d.core;
using game.ui3d.controls;
using game.ui3d.events;
using game.ui3d.layouts;
using flash.utils;
using game.ui;
using engine.core;
using engine.social;
using game.telemetry;
using game.events;
using game.messages.playerStats;
using game.messages.gamedata;
using game.managers;


namespace game.ui3d.social
{
	public class RxFriendsPanel : RxPanel
	{
		/// <summary>
		/// Each menu id is pushed into the menu in OnFriendCellSelected and compared against button
		/// data in OnMenuSetup and OnListItemMenuSelected, so all three uses must match.
		/// </summary>
		private const string INVITE_MENU_ITEM = "friend_menu_label_invite";

		private const string JOIN_MENU_ITEM = "friend_menu_label_join";

		private const string CHAT_MENU_ITEM = "friend_menu_label_chat";

		private const string MAKE_FRIEND_MENU_ITEM = "friend_menu_label_make_friend";

		private const string UNFRIEND_MENU_ITEM = "friend_menu_label_unfriend";

		private const string INVITE_GUILD_MENU_ITEM = "friend_menu_label_invite_to_guild";

		private const string INSPECT_GUILD_MENU_ITEM = "friend_menu_label_inspect_guild";

		/// <summary>
		/// These indices follow the order of the two entries given to the tab bar's data provider
		/// in OnSkinPartAdded.
		/// </summary>
		public const int TAB_INDEX_FRIENDS = 0;

		public const int TAB_INDEX_RECENT = 1;

		/// <summary>
		/// The interval is in milliseconds: 1000 * 30 = 30000, so the Recent tab repaints every 30
		/// seconds.
		/// </summary>
		private const double REFRESH_INTERVAL = 1000 * 30d;

		protected RxBitmap m_frame;

		protected RxDataGrid m_friendsList;

		protected RxScrollBarBase m_scrollBar;

		protected RxDataGrid m_tabBar;

		protected RxButton m_addFriendByNameButton;

		protected RxButton m_inviteFriendButton;

		protected RxTextLabel m_titleLabel;

		protected RxMenu m_menu;

		private Timer m_refreshTimer;

		/// <summary>
		/// This collection is created by GenerateFriendData on the first Refresh. CommitTabChange
		/// swaps the list's data provider between it and m_recentFriendData.
		/// </summary>
		private RxArrayCollection m_friendData;

		private RxArrayCollection m_recentFriendData;

		/// <summary>
		/// This starts at 0 (Friends) and is updated by CommitTabChange. Refresh,
		/// OnMenuItemSelected and OnRefreshTimer branch on it.
		/// </summary>
		private int m_tabIndex;

		public RxFriendsPanel() : base("friends")
		{
		}

		/// <summary>
		/// Returns zero until the frame skin part has been assigned.
		/// </summary>
		public virtual double frameWidth
		{
			get
			{
				if (((object)(m_frame) != null))
				{
					return m_frame.width;
				}
				return 0;
			}
		}

		/// <summary>
		/// Called per named skin part. Each branch casts the element and keeps it in a field, and
		/// unlisted names are ignored. The listeners added here pass true as the last argument, so
		/// they are weak references.
		/// </summary>
		protected override void OnSkinPartAdded(string name, RxUI3DElement element)
		{
			if (name == "frame")
			{
				m_frame = element as RxBitmap;
				// Clicking the frame outside a row closes any open context menu.
				m_frame.addEventListener("click", (Delegate)new Action<MouseEvent>(OnFrameClick), false, 0, true);
			}
			else if (name == "friendsList")
			{
				m_friendsList = element as RxDataGrid;
				// Index -1 starts the list with no selection, so no menu opens until a row is
				// picked.
				m_friendsList.SetSelectedIndex(-1, true);
				m_friendsList.SetSelectionMode(RxAptClientSelection.SELECTION_MODE_SINGLE);
				m_friendsList.addEventListener("RxSelectionChanged", (Delegate)new Action<RxUISelectionEvent>(OnSelectionChanged), false, 0, true);
				m_friendsList.addEventListener("click", (Delegate)new Action<MouseEvent>(OnFrameClick), false, 0, true);
			}
			else if (name == "scrollBar")
			{
				m_scrollBar = element as RxScrollBarBase;
			}
			else if (name == "tabBar")
			{
				m_tabBar = element as RxDataGrid;
				// Each tab entry carries only a locale id. Their order defines TAB_INDEX_FRIENDS
				// and TAB_INDEX_RECENT.
				m_tabBar.SetDataProvider(new RxArrayCollection(_root.Array_fn.Array((object)new object[]{_root.Object_fn.Object(new string[]{"localeId"}, new object[]{"label_friends_uppercase"}), _root.Object_fn.Object(new string[]{"localeId"}, new object[]{"label_recent"})})));
				m_tabBar.SetSelectionMode(RxAptClientSelection.SELECTION_MODE_TOGGLE);
				m_tabBar.addEventListener("RxSelectionChanged", (Delegate)new Action<RxUISelectionEvent>(OnTabSelected), false, 0, true);
			}
			else if (name == "closeButton")
			{
				m_closeButton = element as RxButton;
				m_closeButton.SetCallback(new Action(OnCloseButtonClicked), null);
			}
			else if (name == "addFriendButton")
			{
				m_addFriendByNameButton = element as RxButton;
				// Both bottom buttons share this resize handler, so the list height is recomputed
				// whenever either one changes size.
				m_addFriendByNameButton.addEventListener("resize", (Delegate)new Action<Event>(OnInviteButtonResized), false, 0, true);
				m_addFriendByNameButton.SetCallback(new Action<string>(Rx3DDialogManager.instance.ShowAddFriendsPanel), null);
				m_addFriendByNameButton.SetTooltip(_root.Object_fn.Object(new string[]{"localeId"}, new object[]{"dialog_party_add_friend_button_tooltip"}), "right");
				
				// The button is hidden only when the launch parameter exists and is false. An
				// absent parameter leaves it visible, and Refresh reapplies the same rule.
				if (RxLaunchParameters.Exists("add_friends_enabled") && !RxLaunchParameters.GetBoolean("add_friends_enabled"))
				{
					m_addFriendByNameButton.visible = false;
				}
			}
			else if (name == "inviteFriendButton")
			{
				m_inviteFriendButton = element as RxButton;
				m_inviteFriendButton.SetLocaleId("guild_invite_button");
				m_inviteFriendButton.addEventListener("resize", (Delegate)new Action<Event>(OnInviteButtonResized), false, 0, true);
				m_inviteFriendButton.SetCallback(new Action(OnInviteFriendsButtonClicked), null);
				m_inviteFriendButton.SetLocaleId("dialog_party_invite_friends_button");
				// Visibility here rests on GetBoolean alone, without the Exists check used for the
				// add-friend button.
				if (!RxLaunchParameters.GetBoolean("invite_friends_enabled"))
				{
					m_inviteFriendButton.visible = false;
				}
			}
			else if (name == "titleLabel")
			{
				m_titleLabel = element as RxTextLabel;
				m_titleLabel.SetLocaleId("LABEL_FRIENDS_PANEL_TITLE", null, false);
			}
			else if (name == "menu")
			{
				m_menu = element as RxMenu;
			}
		}

		protected virtual void OnInviteButtonResized(Event @event)
		{
			LayoutChildren();
		}

		/// <summary>
		/// Children and data are wired only on success. Refresh builds m_friendData here too: a
		/// layout already loaded creates the children before the panel is added to the stage.
		/// </summary>
		protected override void OnChildrenCreated(bool success)
		{
			base.OnChildrenCreated(success);
			if (success)
			{
				// This Refresh runs before SetDataProvider so that GenerateFriendData has already
				// created m_friendData for the list to bind to.
				Refresh(false);
				m_tabBar.SetSelectedIndex(0, true);
				m_friendsList.SetDataProvider(m_friendData);
				m_friendsList.SetTouchScrollingEnabled(true, true);
				if (((object)(m_scrollBar) != null))
				{
					m_friendsList.SetScrollBarComponent(m_scrollBar, false);
				}
				if (((object)(m_menu) == null))
				{
					// A fallback menu is built when the skin supplied none, so the callbacks below
					// always have a target.
					m_menu = new RxMenu("friends", "(menu)menu", true);
				}
				m_menu.Hide(false);
				m_menu.SetHideCallback(new Action(OnMenuHidden));
				m_menu.SetMenuSelectCallback(new Action<object>(OnMenuItemSelected));
				m_menu.SetMenuInitializedCallback(new Action(OnMenuSetup));
				// When stats arrive for a friend, OnPlayerStatsData repaints only that friend's
				// visible row.
				RxPlayerStatsManager.instance.AddListener(new Action<RxPlayerStats_Data>(OnPlayerStatsData));
				Refresh(false);
				if (!RxTarget.IsMobile())
				{
					// Off mobile the measured height is reset to NaN. LayoutChildren likewise
					// sizes the list only off mobile.
					m_measuredHeight = double.NaN;
				}
			}
		}

		private void OnSelectionChanged(RxUISelectionEvent @event)
		{
			// A negative index means the selection was cleared, for example by OnMenuHidden or
			// Hide, so the menu closes instead of opening.
			if (@event.newIndex < 0)
			{
				if (((object)(m_menu) != null))
				{
					m_menu.Hide(false);
				}
				return;
			}
			OnFriendCellSelected(m_friendsList.GetCellForIndex(@event.newIndex) as RxFriendListCell);
		}

		/// <summary>
		/// Builds only the list of item ids for the chosen row. Enabling and disabling happens
		/// later in OnMenuSetup, once the menu has created its buttons.
		/// </summary>
		private void OnFriendCellSelected(RxFriendListCell cell)
		{
			if (((object)(m_menu) != null))
			{
				RxFriend friend = cell.GetFriend();
				bool isAllowedToInvite = RxGuildInviteManager.instance.IsAllowedToInvite(friend);
				if (((object)(friend) != null))
				{
					string rumKey = friend.GetRumKey();
					RxPartyManager partyManager = RxPartyManager.instance;
					RxPlayerStats_Data stats = RxPlayerStatsManager.instance.Get(friend.GetRumKey());
					// Invite and Join are always listed, while chat, friendship and guild items
					// are appended conditionally. Item positions therefore vary, and the handlers
					// match by id rather than index.
					_root.Array menuItems = Array_fn.Array((object)new string[]{INVITE_MENU_ITEM, JOIN_MENU_ITEM});
					if (RxChatManager.instance.IsChatUIEnabled())
					{
						menuItems.push(CHAT_MENU_ITEM);
					}
					RxFriend asBase = friend;
					// Facebook friends get neither friendship item. Other friends get make-friend
					// when they are not yet a Rumble friend, and unfriend otherwise.
					if (asBase != null && !asBase.IsFacebookFriend())
					{
						if (!asBase.IsRumbleFriend())
						{
							menuItems.push(MAKE_FRIEND_MENU_ITEM);
						}
						else if (!asBase.IsFacebookFriend())
						{
							menuItems.push(UNFRIEND_MENU_ITEM);
						}
					}
					
					if (RxGuildManager.instance.IsShowGuildUIButton())
					{
						menuItems.push(INVITE_GUILD_MENU_ITEM);
						if ((object)stats != null && stats.guildId != null && _root.String.get_length(stats.guildId) > 0)
						{
							isAllowedToInvite = false;
						}
						menuItems.push(INSPECT_GUILD_MENU_ITEM);
					}
					// Stats for this one friend are requested only when the cell is not already
					// marked selected. The guild items and the row repaint depend on those stats.
					if (!cell.IsSelected() && (object)friend != null)
					{
						Vector<string> friends = new Vector<string>(0, false);
						friends.push(friend.GetRumKey());
						RxPlayerStatsManager.instance.RequestStats(friends, true, false);
					}
					m_menu.SetMenuItems(menuItems);
					// Shifts the menu 10 units left of its anchor on the cell's right side.
					m_menu.SetPositionOffset(new Point(-10, 0));
					m_menu.AnchorToUIElement(cell, RxUIMenuAnchorLocation.RIGHT);
					m_menu.Show(false);
				}
			}
		}

		/// <summary>
		/// Keeps the list in step with the menu: once the menu hides, no row stays selected.
		/// </summary>
		protected virtual void OnMenuHidden()
		{
			if (((object)(m_friendsList) != null))
			{
				m_friendsList.SetSelectedIndex(-1, false);
			}
		}

		/// <summary>
		/// Runs after the menu has created its buttons. Flags are computed from party, online,
		/// server and map state, then applied to each button by its id.
		/// </summary>
		private void OnMenuSetup()
		{
			int numItems = m_menu.GetNumMenuItems();
			RxFriendListCell selectedCell = m_friendsList.GetSelectedElement() as RxFriendListCell;
			if (selectedCell == null)
			{
				return;
			}
			RxFriend friend = selectedCell.GetFriend();
			bool partyInviteEnabled = false;
			bool unJoinedPartyInviteEnabled = false;
			bool chatInviteEnabled = false;
			bool canInviteToGuild = RxGuildInviteManager.instance.IsAllowedToInvite(friend);
			RxGameData_ServerTuningVariables serverVars = RxServerVars.instance.GetServerVars();
			// joinPartySupported is an integer flag, and any non-zero value allows Join.
			bool canJoin = ((serverVars.joinPartySupported != 0) ? true : false);
			RxPlayerStats_Data stats = null;
			if ((object)friend != null)
			{
				string rumKey = friend.GetRumKey();
				RxPartyManager partyManager = RxPartyManager.instance;
				stats = RxPlayerStatsManager.instance.Get(friend.GetRumKey());
				// The checks run in priority order. Matchmaking disables invite, a pending invite
				// to this friend keeps it enabled, and a friend already in the party disables it.
				// Otherwise invite is enabled only if the party is not full.
				if (partyManager.IsMatchmaking())
				{
					partyInviteEnabled = false;
				}
				else if (partyManager.WasPartyInviteSentToFriend(rumKey))
				{
					partyInviteEnabled = true;
				}
				else if (partyManager.GetPartyIndexForRumKey(rumKey) != -1)
				{
					partyInviteEnabled = false;
				}
				else
				{
					partyInviteEnabled = !partyManager.IsPartyFull();
				}
				// Online status then overrides the result above. Online friends get invite only
				// when they are not in the party and the party manager allows invites. Offline
				// friends get no invite, join or chat.
				if (friend.IsOnline())
				{
					chatInviteEnabled = true;
					partyInviteEnabled = (partyManager.GetPartyIndexForRumKey(rumKey) == -1) && partyManager.CanInviteFriendsToParty();
					unJoinedPartyInviteEnabled = true;
				}
				else
				{
					chatInviteEnabled = false;
					partyInviteEnabled = false;
					unJoinedPartyInviteEnabled = false;
				}
				string mapName = RxMaster.GetMapName();
				// Arena maps and maps with social presence turned off disable party invite
				// regardless of everything above.
				if (RxProgressionManager.IsArenaMap(mapName) || RxProgressionManager.IsSpecialMapWithSocialPresenceTurnedOff(mapName))
				{
					partyInviteEnabled = false;
				}
			}
			else
			{
				partyInviteEnabled = false;
				unJoinedPartyInviteEnabled = false;
			}
			for (int i = 0; i < numItems; i++)
			{
				RxButton item = m_menu.GetMenuItemAtIndex(i) as RxButton;
				if (((object)(item) == null))
				{
					continue;
				}
				// Every button starts enabled with no tooltip. Ids not matched below, such as
				// make-friend and unfriend, therefore stay enabled.
				item.SetTooltip(null);
				item.SetApplyDisabledFilters(true);
				item.mouseEnabled = true;
				item.enabled = true;
				item.SetApplyMouseOverFilters(true);
				string itemId = item.GetData() as string;
				if (itemId == INVITE_MENU_ITEM)
				{
					item.mouseEnabled = partyInviteEnabled;
					item.enabled = partyInviteEnabled;
				}
				else if (itemId == JOIN_MENU_ITEM)
				{
					// Join needs both an online friend and server support.
					item.mouseEnabled = (unJoinedPartyInviteEnabled && canJoin);
					item.enabled = (unJoinedPartyInviteEnabled && canJoin);
				}
				else if (itemId == CHAT_MENU_ITEM)
				{
					item.mouseEnabled = chatInviteEnabled;
					item.enabled = chatInviteEnabled;
				}
				else if (itemId == INVITE_GUILD_MENU_ITEM)
				{
					RxGuildData guildData = (((object)(stats) != null) && (stats.guildId != null)) ? RxGuildManager.instance.GetSeenGuild(stats.guildId) : null;
					item.SetEnabled(canInviteToGuild);
					item.SetApplyMouseOverFilters(canInviteToGuild);
					if (!canInviteToGuild)
					{
						// When guild invite is disallowed, the tooltip shows the reason id
						// supplied by the guild invite manager.
						item.SetTooltip(RxGuildInviteManager.instance.GetNotAllowedToInviteMessageId(friend));
					}
				}
				else if (itemId == INSPECT_GUILD_MENU_ITEM)
				{
					bool enabled;
					if ((object)(stats) != null)
					{
						// Inspect needs known stats, a non-empty guild id and no guild emergency
						// shutdown. The tooltip distinguishes a shutdown from the friend having no
						// guild.
						enabled = PSConverter.ToBoolean(stats.guildId) && _root.String.get_length(stats.guildId) > 0 && !RxGuildManager.instance.IsEmergencyShutdown();
					}
					else
					{
						enabled = false;
					}
					item.SetEnabled(enabled);
					item.SetApplyMouseOverFilters(enabled);
					if (!enabled)
					{
						if (RxGuildManager.instance.IsEmergencyShutdown())
						{
							item.SetTooltip("guild_shutdown_message");
						}
						else
						{
							item.SetTooltip("guild_invite_request_disabled_no_guild");
						}
					}
				}
			}
		}

		/// <summary>
		/// Turns the selected row into a friend. The bounds check uses the collection for the
		/// current tab, while the item is read from the list's current data provider.
		/// </summary>
		private void OnMenuItemSelected(object data)
		{
			int selectedIndex = m_friendsList.GetSelectedIndex();
			RxArrayCollection collection = ((m_tabIndex != TAB_INDEX_FRIENDS) ? m_recentFriendData : m_friendData);
			int numFriends = collection.GetLength();
			if ((((selectedIndex >= 0)) && ((selectedIndex < numFriends))))
			{
				RxFriend selectedFriend = m_friendsList.GetDataProvider().GetItemAt(selectedIndex) as RxFriend;
				if ((((object)(selectedFriend) != null)))
				{
					OnListItemMenuSelected(selectedFriend, data);
				}
			}
		}

		/// <summary>
		/// Dispatches on the menu item id. A falsy menuData skips every action but still clears the
		/// selection and hides the menu.
		/// </summary>
		private void OnListItemMenuSelected(RxFriend friend, object menuData)
		{
			if (PSConverter.ToBoolean((menuData)))
			{
				RxPlayerStats_Data stat = null;
				var dataItem = (menuData as string);
				if ((object)friend != null)
				{
					string rumKey = friend.GetRumKey();
					if (((dataItem == UNFRIEND_MENU_ITEM)))
					{
						RxSocial.instance.WipeoutFriendship(rumKey);
					}
					else if (((dataItem == "__INFO__")))
					{
						RxSocial.instance.TraceFriendInfo(rumKey);
					}
					else if (((dataItem == "__PRESENCE__")))
					{
						RxChatManager.instance.RequestPlayerOnlineStatus(rumKey, new Action<string, bool>(Debug_OnPlayerStatusResponse));
					}
					else if (((dataItem == INVITE_MENU_ITEM)))
					{
						// Invite and Join make the same call and differ only in the type string:
						// "normal" here, "request" for Join.
						RxPartyManager.instance.SendPartyInvite(rumKey, "normal");
					}
					else if (((dataItem == JOIN_MENU_ITEM)))
					{
						RxPartyManager.instance.SendPartyInvite(rumKey, "request");
					}
					else if (((dataItem == CHAT_MENU_ITEM)))
					{
						Rx3DDialogManager.instance.StartChatConversation(rumKey);
					}
					else if (((dataItem == MAKE_FRIEND_MENU_ITEM)))
					{
						RxSocial.instance.OfferRumbleFriendship(rumKey, null, "recently_played");
					}
					else if (((dataItem == INVITE_GUILD_MENU_ITEM)))
					{
						RxGuildInviteManager.instance.InviteToGuild(0, rumKey);
					}
					else if (((dataItem == INSPECT_GUILD_MENU_ITEM)))
					{
						stat = RxPlayerStatsManager.instance.Get(rumKey);
						// Repeats the conditions OnMenuSetup used to enable this item before
						// asking for guild data and opening the inspector.
						if ((object)stat != null && PSConverter.ToBoolean((stat.guildId)) && _root.String.get_length(stat.guildId) > 0 && !RxGuildManager.instance.IsEmergencyShutdown())
						{
							RxGuildData guildData = RxGuildData.Request(stat.guildId);
							if ((object)guildData != null)
							{
								Rx3DDialogManager.instance.ShowGuildInspector(guildData, true);
							}
						}
					}
				}
			}
			// Runs for every outcome, so the list never keeps a selection after a menu choice.
			m_friendsList.SetSelectedIndex(-1, true);
			if (((object)(m_menu) != null))
			{
				m_menu.Hide(false);
			}
		}

		private void Debug_OnPlayerStatusResponse(string rumKey, bool online)
		{
			RxLog.Info(("Player " + rumKey + ((!online) ? " is OFFLINE" : " is ONLINE")));
		}

		/// <summary>
		/// Does nothing until the tab bar skin part has been assigned.
		/// </summary>
		public virtual void SelectTab(int tabIndex)
		{
			if (((object)(m_tabBar) != null))
			{
				m_tabBar.SetSelectedIndex(tabIndex, true);
			}
		}

		/// <summary>
		/// Requires m_tabBar to have been assigned.
		/// </summary>
		public virtual int GetSelectedTab()
		{
			return m_tabBar.GetSelectedIndex();
		}

		private void OnTabSelected(RxUISelectionEvent @event)
		{
			// The change is committed first so that Refresh branches on the new m_tabIndex.
			CommitTabChange(@event.newIndex);
			Refresh(false);
		}

		/// <summary>
		/// Before children exist, only m_tabIndex is updated. The Friends tab reloads from
		/// GetFriends and stops the timer, and the Recent tab loads the recent party list and
		/// starts it. Other indices swap no data. An actual tab change also requests stats for
		/// every friend, not for the recent list.
		/// </summary>
		private void CommitTabChange(int newIndex)
		{
			if (m_childrenCreated)
			{
				if (newIndex == TAB_INDEX_FRIENDS)
				{
					m_friendData.SetSource((RxSocial.instance.GetFriends()), true);
					m_friendsList.SetDataProvider(m_friendData);
					StopRefreshTimer();
				}
				else if (newIndex == TAB_INDEX_RECENT)
				{
					m_recentFriendData.SetSource((RxSocial.instance.GetRecentPartyList()), true);
					m_friendsList.SetDataProvider(m_recentFriendData);
					StartRefreshTimer();
				}
			}
			if (m_tabIndex != newIndex)
			{
				m_tabIndex = newIndex;
				Vector<string> requestList = new Vector<string>(0u, false);
				Vector<RxFriend>.VectorEnumeratorStruct friendEnumerator = Vector<RxFriend>.GetValueEnumerator(RxSocial.instance.GetFriends());
				while (friendEnumerator.MoveNext())
				{
					RxFriend friend = friendEnumerator.Current;
					requestList.push(friend.GetRumKey());
				}
				RxPlayerStatsManager.instance.RequestStats(requestList, true, false);
				m_tabIndex = newIndex;
			}
		}

		/// <summary>
		/// Replaces both collections. The recent collection stays empty until CommitTabChange fills
		/// it, and the friend collection is filled only when GetFriends returns a vector.
		/// </summary>
		private void GenerateFriendData()
		{
			Vector<RxFriend> friends = RxSocial.instance.GetFriends();
			m_recentFriendData = new RxArrayCollection(null);
			m_friendData = new RxArrayCollection(null);
			if (((object)(friends) != null))
			{
				m_friendData.SetSource((friends), true);
			}
		}

		/// <summary>
		/// Stats for players who are not friends are ignored. For a friend, only visible rows whose
		/// data is that friend are repainted.
		/// </summary>
		private void OnPlayerStatsData(RxPlayerStats_Data data)
		{
			RxFriend friend = RxSocial.instance.GetFriendWithRumKey(data.playerId, false);
			if ((object)m_friendData != null && (object)friend != null)
			{
				RxFriendListCell cell;
				Vector<int> visibleRenderers = m_friendsList.GetVisibleRenderers();
				Vector<int>.VectorEnumeratorStruct rendererEnumerator = Vector<int>.GetValueEnumerator(visibleRenderers);
				while (rendererEnumerator.MoveNext())
				{
					int index = rendererEnumerator.Current;
					cell = m_friendsList.GetCellForIndex(index) as RxFriendListCell;
					if ((object)cell != null && PSBinaryOperation.EqualityObjObj(cell.GetData(), friend))
					{
						m_friendsList.RefreshCells(index);
					}
				}
			}
		}

		private void OnCloseButtonClicked()
		{
			Rx3DDialogManager.instance.HideFriendsPanel();
		}

		private void OnInviteFriendsButtonClicked()
		{
			Rx3DDialogManager.instance.HideFriendsPanel();
			Rx3DDialogManager.instance.ShowGamePanel("refer_a_friend");
		}

		private void OnFrameClick(MouseEvent @event)
		{
			if (((object)(m_menu) != null))
			{
				m_menu.Hide(false);
			}
		}

		/// <summary>
		/// Off mobile, once children exist, the list fills the panel height minus the list's top,
		/// the invite button height and a 15-unit margin. For example, height 600, list y 80 and
		/// button height 40 give 465. Both buttons sit 9 units above the bottom, and the frame
		/// stretches from its y to the bottom.
		/// </summary>
		protected override void LayoutChildren()
		{
			if (m_childrenCreated && !RxTarget.IsMobile())
			{
				int listHeight = PSConverter.ToInt((height - m_friendsList.y - m_inviteFriendButton.height - 15));
				RxLinearLayout listLayout = m_friendsList.GetLayout() as RxLinearLayout;
				listLayout.visibleHeight = listHeight;
				m_friendsList.InvalidateLayout(true);
				if (((object)(m_scrollBar) != null))
				{
					m_scrollBar.height = listLayout.visibleHeight;
				}
				m_inviteFriendButton.y = (height - m_inviteFriendButton.height - 9);
				m_addFriendByNameButton.y = (height - m_addFriendByNameButton.height - 9);
				m_frame.height = (height - (m_frame.y));
			}
		}

		/// <summary>
		/// Can run before children exist: it builds the collections and touches the list only when
		/// on stage with children created. On the Friends tab a resize invalidates layout and
		/// re-sorts before repainting, while the Recent tab only invalidates layout.
		/// </summary>
		public virtual void Refresh(bool dataProviderResized = false)
		{
			if (((object)(m_friendData) == null))
			{
				GenerateFriendData();
			}
			if (((object)(stage) != null) && m_childrenCreated)
			{
				if (m_tabIndex == TAB_INDEX_FRIENDS)
				{
					if (dataProviderResized)
					{
						m_friendsList.InvalidateLayout(true);
						SortFriendsData();
					}
					m_friendsList.RefreshCells(-1);
				}
				else
				{
					m_friendsList.InvalidateLayout(true);
				}
			}
			if (m_addFriendByNameButton != null)
			{
				// Reapplies the add-friend visibility rule from OnSkinPartAdded on every refresh.
				m_addFriendByNameButton.visible = !RxLaunchParameters.Exists("add_friends_enabled") || RxLaunchParameters.GetBoolean("add_friends_enabled");
			}
		}

		private void SortFriendsData()
		{
			m_friendData.SortWithCompare(new Func<RxFriend, RxFriend, int>(CompareFriends));
		}

		/// <summary>
		/// Online friends sort before offline ones, and each group is ordered by a locale-aware
		/// comparison of uiLabel. For example, online "Zed" precedes offline "Amy", and two online
		/// friends "Amy" and "Zed" sort with Amy first.
		/// </summary>
		private int CompareFriends(RxFriend f1, RxFriend f2)
		{
			if (f1.IsOnline())
			{
				if (f2.IsOnline())
				{
					return _root.String.localeCompare(f1.uiLabel, f2.uiLabel, new object[0]);
				}
				return -1;
			}
			if (f2.IsOnline())
			{
				return 1;
			}
			return _root.String.localeCompare(f1.uiLabel, f2.uiLabel, new object[0]);
		}

		public override void Show(bool animate = false, int targetLayer = 4, bool checkForEnvironmentClicks = false, int childIndex = -1)
		{
			base.Show(animate, targetLayer, checkForEnvironmentClicks, childIndex);
		}

		/// <summary>
		/// Ends scrolling, clears the selection and closes the menu once children exist. The base
		/// hide always receives false, whatever animate is passed.
		/// </summary>
		public override void Hide(bool animate = true)
		{
			if (m_childrenCreated)
			{
				if (((object)(m_scrollBar) != null))
				{
					m_scrollBar.EndScroll();
				}
				if (((object)(m_friendsList) != null))
				{
					m_friendsList.SetSelectedIndex(-1, true);
				}
				if (((object)(m_menu) != null))
				{
					m_menu.Hide(false);
				}
			}
			base.Hide(false);
		}

		/// <summary>
		/// Each time the panel is added, it refreshes, scrolls to the top and clears the selection.
		/// The RxSocial listeners are strong (last argument false) and are removed in
		/// OnRemovedFromStage.
		/// </summary>
		protected override void OnAddedToStage()
		{
			base.OnAddedToStage();
			Refresh(false);
			if (((object)(m_friendsList) != null))
			{
				m_friendsList.scrollPosition = 0;
				m_friendsList.SetSelectedIndex(-1, true);
			}
			RxSocial.instance.addEventListener("onlineStatusChanged", (Delegate)new Action<Event>(OnOnlineStatusChangedForFriend), false, 0, false);
			RxSocial.instance.addEventListener("friendsLoaded", (Delegate)new Action<Event>(OnFriendsLoaded), false, 0, false);
		}

		/// <summary>
		/// Mirrors OnAddedToStage and also stops the refresh timer, so it does not tick while the
		/// panel is off stage.
		/// </summary>
		protected override void OnRemovedFromStage()
		{
			base.OnRemovedFromStage();
			if (((object)(m_scrollBar) != null))
			{
				m_scrollBar.EndScroll();
			}
			if (((object)(m_friendsList) != null))
			{
				m_friendsList.SetSelectedIndex(-1, true);
			}
			RxSocial.instance.removeEventListener("onlineStatusChanged", (Delegate)new Action<Event>(OnOnlineStatusChangedForFriend), false);
			RxSocial.instance.removeEventListener("friendsLoaded", (Delegate)new Action<Event>(OnFriendsLoaded), false);
			StopRefreshTimer();
		}

		protected virtual void OnInvitesChanged(Event @event)
		{
			Refresh(false);
		}

		protected virtual void OnFriendsLoaded(Event e)
		{
			RxSocialEvent socialEvent = e as RxSocialEvent;
			bool listSizeChanged = false;
			// The flag is true only when friends were added or removed, which makes Refresh
			// re-sort the Friends tab. Any other update just repaints.
			if ((socialEvent.newFriends != null && socialEvent.newFriends.length > 0) || (socialEvent.removedFriends != null) && socialEvent.removedFriends.length > 0)
			{
				listSizeChanged = true;
			}
			Refresh(listSizeChanged);
		}

		protected virtual void OnOnlineStatusChangedForFriend(Event @event)
		{
			Refresh(false);
		}

		/// <summary>
		/// Only one timer exists at a time. A repeat count of 0 makes it tick until
		/// StopRefreshTimer.
		/// </summary>
		protected virtual void StartRefreshTimer()
		{
			if (((object)(m_refreshTimer) == null))
			{
				m_refreshTimer = new Timer(REFRESH_INTERVAL, 0);
				m_refreshTimer.addEventListener("TIMER", (Delegate)new Action<TimerEvent>(OnRefreshTimer));
				m_refreshTimer.start();
			}
		}

		protected virtual void StopRefreshTimer()
		{
			if (m_refreshTimer != null)
			{
				m_refreshTimer.stop();
				m_refreshTimer.removeEventListener("TIMER", (Delegate)new Action<TimerEvent>(OnRefreshTimer));
				m_refreshTimer = null;
			}
		}

		protected virtual void OnRefreshTimer(TimerEvent @event)
		{
			// Stops itself if the Recent tab is no longer shown when it fires.
			if (m_tabIndex == TAB_INDEX_RECENT)
			{
				m_friendsList.RefreshCells(-1);
			}
			else
			{
				StopRefreshTimer();
			}
		}
	}
}
