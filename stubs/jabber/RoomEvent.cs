// Stand-in for jabber.RoomEvent of the XMPP client library the chat code uses: what a room tells its listeners
// (joined, left, a group message with the message as data and the sender's nickname, an error).
namespace jabber
{
	public class RoomEvent : flash.events.Event
	{
		public const string ROOM_JOIN = "roomJoin";
		public const string ROOM_LEAVE = "roomLeave";
		public const string GROUP_MESSAGE = "groupMessage";
		public const string ADMIN_ERROR = "adminError";

		public RoomEvent(string type, bool bubbles = false, bool cancelable = false) : base(type, bubbles, cancelable)
		{
		}

		public Message data { get; set; }
		public string nickname { get; set; }
		public string subject { get; set; }
		public int errorCode { get; set; }
		public string errorMessage { get; set; }

		public override flash.events.Event clone()
		{
			return new RoomEvent(type, bubbles, cancelable)
			{
				data = data,
				nickname = nickname,
				subject = subject,
				errorCode = errorCode,
				errorMessage = errorMessage,
			};
		}

		public override string toString()
		{
			return "[RoomEvent type=\"" + type + "\" bubbles=" + (bubbles ? "true" : "false") + " cancelable=" + (cancelable ? "true" : "false")
				+ " nickname=" + (nickname != null ? "\"" + nickname + "\"" : "null") + " errorCode=" + errorCode
				+ " errorMessage=" + (errorMessage != null ? "\"" + errorMessage + "\"" : "null") + "]";
		}
	}
}
