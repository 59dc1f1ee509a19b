// Stand-in for jabber.Room (a multi-user chat room) of the XMPP client library the chat code uses. With no XMPP
// server, rooms meet within the process: a room that joins is listed under its bare room JID; what one of them
// sends (sendMessageWithExtension) goes, as a "groupMessage" RoomEvent, to every room joined under that JID, the
// sender's included (as a chat service echoes it), with the sender's nickname. The last messages are kept, and a
// room that joins gets up to historyCount of them (all kept ones for a negative count) after its "roomJoin".
using System;
using System.Collections.Generic;

namespace jabber
{
	public class Room : flash.events.EventDispatcher
	{
		const int MaxHistory = 50;

		sealed class Meeting
		{
			public readonly List<Room> Joined = new List<Room>();
			public readonly List<Message> History = new List<Message>();
		}

		static readonly Dictionary<string, Meeting> s_meetings = new Dictionary<string, Meeting>();

		string m_joinedKey;

		public UnescapedJID roomJID { get; set; }
		public string roomName { get; set; }
		public XMPPConnection connection { get; set; }

		/// <summary>The name this user has in the room; the connection's user name unless set.</summary>
		public string nickname { get; set; }

		public bool isActive
		{
			get { return m_joinedKey != null; }
		}

		string Nick
		{
			get { return nickname ?? (connection != null ? connection.username : null) ?? "guest"; }
		}

		static string KeyOf(UnescapedJID jid)
		{
			return jid.bareJID.ToLowerInvariant();
		}

		public bool join(bool createReserved = false, _root.Array joinPresenceExtensions = null, int historyCount = -1)
		{
			if (roomJID == null)
				return false;
			if (m_joinedKey != null)
				leave();
			string key = KeyOf(roomJID);
			Message[] history;
			lock (s_meetings)
			{
				Meeting meeting;
				if (!s_meetings.TryGetValue(key, out meeting))
				{
					meeting = new Meeting();
					s_meetings[key] = meeting;
				}
				meeting.Joined.Add(this);
				m_joinedKey = key;
				int count = historyCount < 0 ? meeting.History.Count : Math.Min(historyCount, meeting.History.Count);
				history = meeting.History.GetRange(meeting.History.Count - count, count).ToArray();
			}
			dispatchEvent(new RoomEvent(RoomEvent.ROOM_JOIN) { nickname = Nick });
			foreach (var message in history)
				Deliver(message);
			return true;
		}

		public void leave()
		{
			if (m_joinedKey == null)
				return;
			lock (s_meetings)
			{
				Meeting meeting;
				if (s_meetings.TryGetValue(m_joinedKey, out meeting))
					meeting.Joined.Remove(this);
			}
			m_joinedKey = null;
			dispatchEvent(new RoomEvent(RoomEvent.ROOM_LEAVE) { nickname = Nick });
		}

		/// <summary>Sends a message, with its extension fields, to everyone in the room.</summary>
		public void sendMessageWithExtension(Message message)
		{
			if (m_joinedKey == null)
			{
				dispatchEvent(new RoomEvent(RoomEvent.ADMIN_ERROR) { errorCode = 406, errorMessage = "not-acceptable: not in room " + roomJID });
				return;
			}
			var sent = message.Copy();
			sent.from = new UnescapedJID(roomJID.bareJID + "/" + Nick).escaped;
			sent.type = Message.TYPE_GROUPCHAT;
			sent.time = DateTimeOffset.UtcNow.ToUnixTimeMilliseconds() / 1000.0;
			Room[] receivers;
			lock (s_meetings)
			{
				var meeting = s_meetings[m_joinedKey];
				meeting.History.Add(sent);
				if (meeting.History.Count > MaxHistory)
					meeting.History.RemoveAt(0);
				receivers = meeting.Joined.ToArray();
			}
			foreach (var room in receivers)
				room.Deliver(sent);
		}

		void Deliver(Message message)
		{
			var copy = message.Copy();
			dispatchEvent(new RoomEvent(RoomEvent.GROUP_MESSAGE) { data = copy, nickname = copy.from != null ? copy.from.resource : null });
		}
	}
}
