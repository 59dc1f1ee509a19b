// Stand-in for jabber.EscapedJID of the XMPP client library the chat code uses: a JID as it goes on the wire, its
// node escaped.
namespace jabber
{
	public class EscapedJID : AbstractJID
	{
		public EscapedJID(string inJID, bool validate = false) : base(inJID)
		{
		}

		public UnescapedJID unescaped
		{
			get
			{
				return new UnescapedJID((m_node != null ? unescapedNode(m_node) + "@" : "") + m_domain + (m_resource != null ? "/" + m_resource : ""));
			}
		}

		public bool equals(EscapedJID testJID, bool shouldTestBareJID = false)
		{
			if (testJID == null)
				return false;
			return shouldTestBareJID ? testJID.bareJID == bareJID : testJID.toString() == toString();
		}
	}
}
