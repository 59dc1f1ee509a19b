// Stand-in for jabber.XMPPConnection of the XMPP client library the chat code uses. There is no XMPP server here:
// the connection is the user's identity (username@server/resource) within the process, which the rooms joined with
// it use as the sender of what is sent.
namespace jabber
{
	public class XMPPConnection : flash.events.EventDispatcher
	{
		public string username { get; set; }
		public string password { get; set; }
		public string server { get; set; }
		public string resource { get; set; }

		/// <summary>Whether connect has been called (and disconnect not since).</summary>
		public bool connected { get; private set; }

		public UnescapedJID jid
		{
			get { return new UnescapedJID((username != null ? username + "@" : "") + server + (resource != null ? "/" + resource : "")); }
		}

		public void connect()
		{
			connected = true;
		}

		public void disconnect()
		{
			connected = false;
		}

		public bool isLoggedIn()
		{
			return connected;
		}
	}
}
