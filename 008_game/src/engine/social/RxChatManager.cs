using System;
using System.Collections.Generic;
using _root;
using engine.core;
using engine.network;
using flash.events;
using game.core;
using game.ui.core;
using game.ui3d.core;
using jabber;
using PlayScript.DynamicRuntime;
using _AS3_RxChatManager_212;
using Array = _root.Array;

namespace engine.social
{
	/// <summary>
	/// The player's chat: a connection to the chat server, the group rooms the player is in (the
	/// town, the party, the guild, the global room) and private conversations with other
	/// players. Every conversation is known by its gukey: the room's identifier for a room, the
	/// other player's key for a private one. Received and sent messages are kept in a history per
	/// conversation, handed to the UI and announced with a RxChatManagerEvent.MESSAGE event.
	/// Rooms asked for before the connection is up are joined once it is.
	/// </summary>
	public class RxChatManager : EventDispatcher
	{
		public static RxChatManager instance;

		public const string TOWN_ROOM = "town";
		public const string GUILD_ROOM = "guild";
		public const string ROOM_ID_PARTY = "party";
		public const string GLOBAL_ROOM = "global";

		/// <summary>
		/// Resource name of the game's chat connections.
		/// </summary>
		private const string CONNECTION_RESOURCE = "game";

		private string m_server;
		private XMPPConnection m_connection;
		private string m_userId;

		/// <summary>
		/// Room id to RxChatRoom, room id to gukey, gukey to room id.
		/// </summary>
		private readonly Dictionary<string, RxChatRoom> m_rooms = new Dictionary<string, RxChatRoom>();
		private readonly Dictionary<string, string> m_roomGukeys = new Dictionary<string, string>();
		private readonly Dictionary<string, string> m_roomIds = new Dictionary<string, string>();
		private readonly Dictionary<string, Action<jabber.RoomEvent>> m_roomListeners = new Dictionary<string, Action<jabber.RoomEvent>>();
		private readonly List<string> m_privateConversations = new List<string>();
		private readonly Dictionary<string, ChatHistory> m_histories = new Dictionary<string, ChatHistory>();
		private readonly Dictionary<string, int> m_unread = new Dictionary<string, int>();
		private readonly List<string> m_roster = new List<string>();
		private readonly List<string> m_persistentRooms = new List<string>();

		public RxChatManager(string server) : base()
		{
			instance = this;
			m_server = server;
		}

		// ------------------------------------------------------------------------------------
		//  Connection
		// ------------------------------------------------------------------------------------

		/// <summary>
		/// Logs in to the chat server as userId and joins the rooms waiting for the connection.
		/// Connecting again as the same user while logged in does nothing.
		/// </summary>
		public virtual void Connect(string userId)
		{
			if (string.IsNullOrEmpty(userId))
			{
				return;
			}
			if (IsLoggedIn() && userId == m_userId)
			{
				return;
			}
			if (IsLoggedIn())
			{
				Disconnect(true);
			}
			m_userId = userId;
			m_connection = new XMPPConnection();
			m_connection.username = userId;
			m_connection.server = m_server;
			m_connection.resource = CONNECTION_RESOURCE;
			RxLog.Info("RxChatManager: Connecting to chat as " + userId);
			m_connection.connect();
			if (!m_connection.isLoggedIn())
			{
				RxLog.Warning("RxChatManager: Chat login failed", Object_fn.Object(new string[] { "server" }, new object[] { m_server }));
				return;
			}
			RxLog.Info("RxChatManager: Logged in to chat");
			RxUI.OnLoggedInToChat();

			// Rooms created while offline are joined now.
			foreach (KeyValuePair<string, RxChatRoom> room in new List<KeyValuePair<string, RxChatRoom>>(m_rooms))
			{
				string gukey;
				if (m_roomGukeys.TryGetValue(room.Key, out gukey))
				{
					room.Value.Join(gukey, m_connection, GetHistorySize(room.Key), true);
				}
			}
		}

		/// <summary>
		/// Leaves the rooms and closes the connection. With clearConversations false the rooms and
		/// histories are kept, so the next Connect rejoins the same rooms.
		/// </summary>
		public virtual void Disconnect(bool clearConversations = true)
		{
			foreach (RxChatRoom room in new List<RxChatRoom>(m_rooms.Values))
			{
				room.Leave();
			}
			if (m_connection != null)
			{
				m_connection.disconnect();
				m_connection = null;
			}
			if (clearConversations)
			{
				foreach (string roomId in new List<string>(m_rooms.Keys))
				{
					RemoveRoom(roomId);
				}
				m_privateConversations.Clear();
				m_histories.Clear();
				m_unread.Clear();
			}
			RxLog.Info("RxChatManager: Disconnected from chat");
		}

		public virtual bool IsLoggedIn()
		{
			return m_connection != null && m_connection.isLoggedIn();
		}

		/// <summary>
		/// The key of the player logged in to chat.
		/// </summary>
		public virtual string GetUserId()
		{
			return m_userId;
		}

		/// <summary>
		/// The chat service hosting the group rooms.
		/// </summary>
		public virtual string GetChatDomainForRoom(string roomId)
		{
			return "conference." + m_server;
		}

		/// <summary>
		/// Chat windows and buttons are shown unless this device model is listed in the server's
		/// mobileChatUIDisabledFilter.
		/// </summary>
		public virtual bool IsChatUIEnabled()
		{
			RxServerVars serverVars = RxServerVars.instance;
			if (serverVars == null || serverVars.GetServerVars() == null)
			{
				return true;
			}
			return !RxFlashInfo.IsHardwareStringInFilter(serverVars.GetServerVars().mobileChatUIDisabledFilter, ",");
		}

		// ------------------------------------------------------------------------------------
		//  Conversations
		// ------------------------------------------------------------------------------------

		/// <summary>
		/// Opens a conversation. With a roomId, the group room of that id (town, party, guild,
		/// global) is joined under gukey, replacing an earlier room of the same id; persist keeps
		/// the room over map changes. Without one, a private conversation with the player gukey is
		/// opened.
		/// </summary>
		public virtual void CreateConversation(string gukey, string roomId = null, bool persist = false)
		{
			if (string.IsNullOrEmpty(gukey))
			{
				return;
			}
			GetHistory(gukey);
			if (roomId == null)
			{
				if (!m_privateConversations.Contains(gukey))
				{
					m_privateConversations.Add(gukey);
				}
				return;
			}

			string currentGukey;
			if (m_roomGukeys.TryGetValue(roomId, out currentGukey))
			{
				if (currentGukey == gukey)
				{
					return;
				}
				EndConversationForRoomId(roomId);
				GetHistory(gukey);
			}

			RxChatRoom room = new RxChatRoom(roomId, persist);
			Action<jabber.RoomEvent> listener = delegate(jabber.RoomEvent @event) { OnRoomEvent(roomId, @event); };
			room.addEventListener("groupMessage", listener);
			room.addEventListener("roomJoin", listener);
			m_rooms[roomId] = room;
			m_roomGukeys[roomId] = gukey;
			m_roomIds[gukey] = roomId;
			m_roomListeners[roomId] = listener;
			if (persist)
			{
				m_persistentRooms.Add(roomId);
			}
			if (IsLoggedIn())
			{
				room.Join(gukey, m_connection, GetHistorySize(roomId), false);
			}
		}

		/// <summary>
		/// Leaves the room of that id and forgets its conversation.
		/// </summary>
		public virtual void EndConversationForRoomId(string roomId)
		{
			if (roomId == null || !m_rooms.ContainsKey(roomId))
			{
				return;
			}
			m_rooms[roomId].Leave();
			RemoveRoom(roomId);
			RxChatManagerEvent @event = new RxChatManagerEvent(RxChatManagerEvent.LEAVE_ROOM);
			@event.chatRoomId = roomId;
			dispatchEvent(@event);
		}

		/// <summary>
		/// Rooms not kept over map changes are left when the map changes.
		/// </summary>
		public virtual void OnChangingMap()
		{
			foreach (KeyValuePair<string, RxChatRoom> room in new List<KeyValuePair<string, RxChatRoom>>(m_rooms))
			{
				if (!m_persistentRooms.Contains(room.Key))
				{
					EndConversationForRoomId(room.Key);
				}
			}
		}

		public virtual string GetGukeyFromRoomId(string roomId)
		{
			string gukey;
			return roomId != null && m_roomGukeys.TryGetValue(roomId, out gukey) ? gukey : null;
		}

		/// <summary>
		/// The room id (town, party, ...) of a room gukey; null for a private conversation.
		/// </summary>
		public virtual string GetIdFromRoomGukey(string gukey)
		{
			string roomId;
			return gukey != null && m_roomIds.TryGetValue(gukey, out roomId) ? roomId : null;
		}

		/// <summary>
		/// Sends a line to a conversation: to the room for a room gukey, otherwise privately to
		/// the player, opening that conversation. Room messages come back through the room like
		/// everyone else's; private ones are added to the history at once.
		/// </summary>
		public virtual void SendMessageToConversation(string gukey, string message)
		{
			if (string.IsNullOrEmpty(gukey) || message == null)
			{
				return;
			}
			m_unread.Remove(gukey);
			string roomId = GetIdFromRoomGukey(gukey);
			if (roomId != null)
			{
				m_rooms[roomId].SendMessage(message);
				return;
			}
			if (!m_privateConversations.Contains(gukey))
			{
				m_privateConversations.Add(gukey);
			}
			RxChatMessage chatMessage = new RxChatMessage(m_userId, gukey, message, GetLocalScreenName(), false, RxDate.Now(true));
			OnMessage(chatMessage, null, false);
		}

		/// <summary>
		/// Tells the guild room how much the player contributed: prefix followed by the amount.
		/// </summary>
		public virtual void SendGuildContributionMessage(string prefix, double amount)
		{
			string gukey = GetGukeyFromRoomId(GUILD_ROOM);
			if (gukey != null)
			{
				SendMessageToConversation(gukey, prefix + PSConverter.ToString(amount));
			}
		}

		/// <summary>
		/// Messages received but not yet seen, over all conversations.
		/// </summary>
		public virtual int GetNumUnreadMessages()
		{
			int count = 0;
			foreach (int unread in m_unread.Values)
			{
				count += unread;
			}
			return count;
		}

		// ------------------------------------------------------------------------------------
		//  Friends
		// ------------------------------------------------------------------------------------

		public virtual void OnNewFriendAdded(string rumKey)
		{
			if (rumKey != null && !m_roster.Contains(rumKey))
			{
				m_roster.Add(rumKey);
			}
		}

		/// <summary>
		/// The player is no longer a friend: dropped from the roster, and the private conversation
		/// with them is closed.
		/// </summary>
		public virtual void WipeoutFriendship(string rumKey)
		{
			m_roster.Remove(rumKey);
			m_privateConversations.Remove(rumKey);
			m_histories.Remove(rumKey);
			m_unread.Remove(rumKey);
		}

		/// <summary>
		/// Asks whether a player is online in chat; callback gets (rumKey, online). Only players
		/// logged in to this chat connection are seen online.
		/// </summary>
		public virtual void RequestPlayerOnlineStatus(string rumKey, Delegate callback)
		{
			bool online = IsLoggedIn() && rumKey != null && rumKey == m_userId;
			if (RxSocial.instance != null)
			{
				RxSocial.instance.OnOnlineStatusChangedForFriend(rumKey, online, true);
			}
			RxUI.OnOnlineStatusChangedForFriend(rumKey, online);
			if (callback != null)
			{
				new PSInvoke(2).InvokeAction2<string, bool>(callback, rumKey, online);
			}
		}

		// ------------------------------------------------------------------------------------
		//  Formatting
		// ------------------------------------------------------------------------------------

		/// <summary>
		/// A message as HTML text for the chat window: the sender's name in bold, then the text.
		/// Game notices (a PvP kill, a guild contribution) are turned into sentences; system
		/// messages are shown as they are.
		/// </summary>
		public static string FormatMessage(RxChatMessage message)
		{
			if (message == null)
			{
				return string.Empty;
			}
			string name = EscapeHTML(message.screenName != null ? message.screenName : message.from);
			string text = message.message;
			if (message.IsSystemMessage())
			{
				return EscapeHTML(text);
			}
			if (message.IsPvPDeathActivityMessage())
			{
				Array parts = _root.String.split(text, "|", int.MaxValue);
				string killer = parts.length > 1 ? GetScreenNameFor(PSConverter.ToString(parts[1])) : string.Empty;
				return "<i>" + Localize("chat_message_pvp_deathmatch", name, EscapeHTML(killer), name + " was defeated by " + EscapeHTML(killer)) + "</i>";
			}
			if (message.IsGuildContributionMessage())
			{
				Array parts = _root.String.split(text, "|", int.MaxValue);
				string amount = parts.length > 2 ? PSConverter.ToString(parts[2]) : "0";
				return "<i>" + Localize("chat_message_guild_contribution", name, amount, name + " contributed " + amount + " to the guild") + "</i>";
			}
			return "<b>" + name + ":</b> " + EscapeHTML(text);
		}

		// ------------------------------------------------------------------------------------
		//  Private
		// ------------------------------------------------------------------------------------

		private void OnRoomEvent(string roomId, jabber.RoomEvent @event)
		{
			if (@event.type == "roomJoin")
			{
				RxChatManagerEvent joinEvent = new RxChatManagerEvent(RxChatManagerEvent.JOIN_ROOM);
				joinEvent.chatRoomId = roomId;
				dispatchEvent(joinEvent);
				return;
			}
			if (@event.type != "groupMessage" || @event.data == null)
			{
				return;
			}
			string gukey = GetGukeyFromRoomId(roomId);
			if (gukey == null)
			{
				return;
			}
			jabber.Message data = @event.data;
			string from = data.from != null ? data.from.resource : null;
			if (from != null && RxSocial.instance != null && RxSocial.instance.IsPlayerBlocked(from))
			{
				return;
			}
			string screenName = data.getField("rumble_screenName");
			double timestamp = data.time > 0 ? data.time * 1000 : RxDate.Now(true);
			RxChatMessage chatMessage = new RxChatMessage(from, gukey, data.body, screenName, from == null, timestamp);
			OnMessage(chatMessage, roomId, from != m_userId);
		}

		/// <summary>
		/// Keeps the message, hands it to the UI (which says whether it was seen) and announces
		/// it.
		/// </summary>
		private void OnMessage(RxChatMessage chatMessage, string roomId, bool showNotification)
		{
			string gukey = roomId != null ? chatMessage.to : chatMessage.GetTargetGukey();
			GetHistory(gukey).AddMessage(chatMessage);

			bool markAsUnread = showNotification;
			if (Rx3DDialogManager.instance != null)
			{
				markAsUnread = Rx3DDialogManager.instance.OnChatMessageReceived(chatMessage, showNotification) && showNotification;
			}
			RxUI.OnChatMessageReceived(chatMessage, showNotification);
			if (markAsUnread)
			{
				int unread;
				m_unread.TryGetValue(gukey, out unread);
				m_unread[gukey] = unread + 1;
			}

			RxChatManagerEvent @event = new RxChatManagerEvent(RxChatManagerEvent.MESSAGE);
			@event.chatRoomId = roomId;
			dispatchEvent(@event);
		}

		private ChatHistory GetHistory(string gukey)
		{
			ChatHistory history;
			if (!m_histories.TryGetValue(gukey, out history))
			{
				history = new ChatHistory();
				m_histories[gukey] = history;
			}
			return history;
		}

		private void RemoveRoom(string roomId)
		{
			RxChatRoom room;
			if (m_rooms.TryGetValue(roomId, out room))
			{
				Action<jabber.RoomEvent> listener;
				if (m_roomListeners.TryGetValue(roomId, out listener))
				{
					room.removeEventListener("groupMessage", listener);
					room.removeEventListener("roomJoin", listener);
					m_roomListeners.Remove(roomId);
				}
				m_rooms.Remove(roomId);
			}
			m_persistentRooms.Remove(roomId);
			string gukey;
			if (m_roomGukeys.TryGetValue(roomId, out gukey))
			{
				m_roomGukeys.Remove(roomId);
				m_roomIds.Remove(gukey);
				m_histories.Remove(gukey);
				m_unread.Remove(gukey);
			}
		}

		/// <summary>
		/// How many earlier messages a room sends on joining, from the server tuning values; -1
		/// is the room's default.
		/// </summary>
		private static int GetHistorySize(string roomId)
		{
			RxServerVars serverVars = RxServerVars.instance;
			if (serverVars == null || serverVars.GetServerVars() == null)
			{
				return -1;
			}
			switch (roomId)
			{
				case GLOBAL_ROOM:
					return serverVars.GetServerVars().globalChatHistorySize;
				case TOWN_ROOM:
					return serverVars.GetServerVars().townChatHistorySize;
				case GUILD_ROOM:
					return serverVars.GetServerVars().guildChatHistorySize;
				default:
					return -1;
			}
		}

		private string GetLocalScreenName()
		{
			RxFriend local = RxSocial.instance != null ? RxSocial.instance.GetLocalFriend() : null;
			return local != null ? local.GetScreenName() : m_userId;
		}

		private static string GetScreenNameFor(string rumKey)
		{
			RxFriend friend = RxSocial.instance != null && rumKey != null ? RxSocial.instance.GetFriendWithRumKey(rumKey, false, null, null, null) : null;
			string screenName = friend != null ? friend.GetScreenName() : null;
			return string.IsNullOrEmpty(screenName) ? rumKey : screenName;
		}

		/// <summary>
		/// The string of that id with the two parameters, or the English text when the string
		/// table lacks it.
		/// </summary>
		private static string Localize(string stringId, string first, string second, string english)
		{
			if (game.localization.RxLocalizationManager.StringIdExists(stringId))
			{
				return game.localization.RxLocalizationManager.GetStringByName(stringId, Array_fn.Array(first, second));
			}
			return english;
		}

		private static string EscapeHTML(string text)
		{
			if (text == null)
			{
				return string.Empty;
			}
			return text.Replace("&", "&amp;").Replace("<", "&lt;").Replace(">", "&gt;");
		}
	}
}
