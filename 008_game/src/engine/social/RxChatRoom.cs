/*
 * Wraps one XMPP chat room for a given room id. Join creates the Room on first use, wires up its
 * events and asks it to join. The room's join and group-message events are passed on to this
 * object's own listeners. m_initialized becomes true only when the join event arrives, and Leave
 * resets it. Leave also drops the Room, so the next Join builds a new one. SendMessage addresses
 * its messages to an escaped room JID that Join prepares.
 */
using engine.core;
using engine.network;
using _root;
using flash;
using flash.display;
using flash.events;
using flash.geom;
using flash.media;
using flash.net;
using flash.text;
using jabber;
using PlayScript;

using System;
using System.Collections.Generic;

namespace engine.social
{
	#pragma warning disable 109

	public class RxChatRoom : EventDispatcher
	{
		private string m_roomId /* = null */;
		private bool m_persist /* = false */;
		private bool m_initialized /* = false */;
		private Room m_room /* = null */;
		private EscapedJID m_uncachedEscapedRoomJID /* = null */;
		
		public RxChatRoom(string id, bool persist)
		{
			m_roomId = id;
			m_persist = persist;
			m_initialized = false;
		}
		
		public virtual void Join(string identifier, XMPPConnection connection, int historyCount = -1, bool isReconnect = false)
		{
			RxLog.Debug("RxChatRoom::Join() - Joining room '" + identifier + "'");
			if (identifier == null)
			{
				RxLog.Warning("Invalid room identifier");
				return ;
			}
			// A second join to the same room node is skipped unless this is a reconnect. A
			// reconnect rejoins the existing Room.
			if (!isReconnect && m_room != null && GetJID() == identifier)
			{
				return ;
			}
			// The Room is built once and then reused across reconnects. Its JID is the identifier
			// joined with the domain that the chat manager returns for this room id, as in
			// identifier@domain.
			if (m_room == null)
			{
				string domain = RxChatManager.instance.GetChatDomainForRoom(m_roomId);
				m_room = new Room();
				m_room.roomJID = new UnescapedJID(identifier + "@" + (domain), false);
				m_room.roomName = identifier;
				m_room.connection = connection;
				m_room.addEventListener("groupMessage", new Action<RoomEvent>(this.OnGroupMessage));
				m_room.addEventListener("adminError", new Action<RoomEvent>(this.OnRoomError));
				m_room.addEventListener("roomJoin", new Action<RoomEvent>(this.OnRoomJoin));
				// The escaped room JID is stored, switched to uncached use and stripped of its
				// resource. SendMessage uses it as the recipient address.
				m_uncachedEscapedRoomJID = m_room.roomJID.escaped;
				m_uncachedEscapedRoomJID.UseUncachedJID(null);
				m_uncachedEscapedRoomJID.ClearResource();
			}
			RxLog.Info("RxChatManager: Attempt to join chat room: " + m_roomId);
			m_room.join(true, null, historyCount);
		}
		
		public virtual string GetRoomId()
		{
			return m_roomId;
		}
		
		public virtual string GetJID()
		{
			if (m_room != null)
			{
				return m_room.roomJID.node;
			}
			return null;
		}
		
		public virtual void Leave()
		{
			if (m_room != null)
			{
				m_room.leave();
				m_room.removeEventListener("groupMessage", new Action<RoomEvent>(this.OnGroupMessage), false);
				m_room.removeEventListener("adminError", new Action<RoomEvent>(this.OnRoomError), false);
				m_room.removeEventListener("roomJoin", new Action<RoomEvent>(this.OnRoomJoin), false);
				// Clearing the Room makes the next Join create a new one and look up the domain
				// again.
				m_room = null;
				m_initialized = false;
			}
		}
		
		public virtual void SendMessage(string message)
		{
			// Does nothing when no Room exists, which is the case before Join and after Leave.
			if (m_room != null)
			{
				EscapedJID to = m_uncachedEscapedRoomJID;
				RxFriend screenName = RxSocial.instance.GetLocalFriend();
				RxXIFFMessage xiff = new RxXIFFMessage(screenName.GetScreenName(), to, null, message, null, "groupchat", null, null);
				m_room.sendMessageWithExtension(xiff);
			}
		}
		
		public virtual bool IsInitialized()
		{
			return m_initialized;
		}
		
		protected virtual void OnRoomError(RoomEvent event_)
		{
			RxLog.Error("RxChatRoom: Room Error", new Dictionary<string, object> { {"event", event_.toString()} });
		}
		
		protected virtual void OnRoomJoin(RoomEvent event_)
		{
			RxLog.Info("RxChatRoom: Successfully joined chat room " + m_room.roomJID.node + ", roomId: " + m_roomId);
			m_initialized = true;
			// The RoomEvent is forwarded unchanged, and only when something is listening for its
			// type.
			if (hasEventListener(event_.type))
			{
				dispatchEvent(event_);
			}
		}
		
		protected virtual void OnGroupMessage(RoomEvent event_)
		{
			if (hasEventListener(event_.type))
			{
				dispatchEvent(event_);
			}
		}
	}
}
