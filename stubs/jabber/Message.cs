// Stand-in for jabber.Message of the XMPP client library the chat code uses: a message stanza (recipient, sender,
// id, body, HTML body, type, subject, chat state) with named extension fields (getField/setField) that travel with
// it.
using System.Collections.Generic;

namespace jabber
{
	public class Message
	{
		public const string TYPE_CHAT = "chat";
		public const string TYPE_ERROR = "error";
		public const string TYPE_GROUPCHAT = "groupchat";
		public const string TYPE_HEADLINE = "headline";
		public const string TYPE_NORMAL = "normal";

		readonly Dictionary<string, string> m_fields = new Dictionary<string, string>();

		public Message(EscapedJID recipient = null, string msgID = null, string msgBody = null, string msgHTMLBody = null, string msgType = null, string msgSubject = null, string chatState = null)
		{
			to = recipient;
			id = msgID;
			body = msgBody;
			htmlBody = msgHTMLBody;
			type = msgType;
			subject = msgSubject;
			state = chatState;
		}

		public EscapedJID to { get; set; }
		public EscapedJID from { get; set; }
		public string id { get; set; }
		public string body { get; set; }
		public string htmlBody { get; set; }
		public string type { get; set; }
		public string subject { get; set; }
		public string state { get; set; }

		/// <summary>Seconds since the epoch when the message went through the room, for messages replayed as history.</summary>
		public double time { get; set; }

		public string getField(string name)
		{
			string value;
			return m_fields.TryGetValue(name, out value) ? value : null;
		}

		public void setField(string name, string value)
		{
			if (value == null)
				m_fields.Remove(name);
			else
				m_fields[name] = value;
		}

		/// <summary>A copy as each receiver gets it (the fields go along).</summary>
		internal Message Copy()
		{
			var copy = (Message)MemberwiseClone();
			foreach (var f in m_fields)
				copy.m_fields[f.Key] = f.Value;
			return copy;
		}
	}
}
