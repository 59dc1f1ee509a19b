// Stand-in for jabber.UnescapedJID of the XMPP client library the chat code uses: a JID as people write it.
namespace jabber
{
	public class UnescapedJID : AbstractJID
	{
		public UnescapedJID(string inJID, bool validate = false) : base(inJID)
		{
		}

		public EscapedJID escaped
		{
			get
			{
				return new EscapedJID((m_node != null ? escapedNode(m_node) + "@" : "") + m_domain + (m_resource != null ? "/" + m_resource : ""));
			}
		}
	}
}
