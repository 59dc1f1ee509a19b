/*
 * Defines a Flash event that carries a chat room id, with type strings for joining, leaving and
 * receiving messages. Its clone override also copies the room id onto the new event.
 */
using jabber;
using System.Security.Cryptography;
using _root;
using flash;
using engine.core;
using flash.utils;
using flash.display;
using flash.external;
using flash.text;
using flash.system;
using flash.events;

namespace engine.social
{
	#pragma warning disable 109

	public class RxChatManagerEvent : flash.events.Event
	{
		public const string JOIN_ROOM /* = "chat_joinRoom" */ = "chat_joinRoom";
		public const string LEAVE_ROOM /* = "chat_leaveRoom" */ = "chat_leaveRoom";
		public const string MESSAGE /* = "chat_message" */ = "chat_message";
		
		public string chatRoomId /* = null */;
		
		public RxChatManagerEvent(string type, bool bubbles = false, bool cancelable = false) : base(type, bubbles, cancelable)
		{
		}
		
		public override flash.events.Event clone()
		{
			RxChatManagerEvent event_ = new RxChatManagerEvent((type), (bubbles), (cancelable));
			// Without this copy, the clone would lose the room id, because the constructor takes
			// only the type and flags.
			event_.chatRoomId = chatRoomId;
			return event_;
		}
	}
}
