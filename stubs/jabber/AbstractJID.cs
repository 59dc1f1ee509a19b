// Stand-in for the JID classes of the XMPP client library the chat code uses (jabber.*): the parts of a Jabber id
// "node@domain/resource", kept apart, and its text, which is cached once built. Escaping of the node follows
// XEP-0106 (e.g. a space is \20 in the escaped form).
using System.Text;

namespace jabber
{
	public abstract class AbstractJID
	{
		static readonly string s_escapable = " \"&'/:<>@";

		protected string m_node;
		protected string m_domain;
		protected string m_resource;
		string m_cached;

		protected AbstractJID(string inJID)
		{
			Parse(inJID ?? "");
		}

		void Parse(string jid)
		{
			int slash = jid.IndexOf('/');
			string bare = slash >= 0 ? jid.Substring(0, slash) : jid;
			m_resource = slash >= 0 ? jid.Substring(slash + 1) : null;
			int at = bare.LastIndexOf('@');
			m_node = at >= 0 ? bare.Substring(0, at) : null;
			m_domain = at >= 0 ? bare.Substring(at + 1) : bare;
		}

		public string node
		{
			get { return m_node; }
		}

		public string domain
		{
			get { return m_domain; }
		}

		public string resource
		{
			get { return m_resource; }
		}

		public string bareJID
		{
			get { return (m_node != null ? m_node + "@" : "") + m_domain; }
		}

		/// <summary>
		/// Makes the JID give the given text from now on instead of the one cached; null drops the cache, so the text
		/// is built again from the parts.
		/// </summary>
		public void UseUncachedJID(string jid)
		{
			m_cached = jid;
		}

		/// <summary>Drops the resource part, so the JID names the bare node@domain.</summary>
		public void ClearResource()
		{
			m_resource = null;
			m_cached = null;
		}

		public string toString()
		{
			if (m_cached == null)
				m_cached = bareJID + (m_resource != null ? "/" + m_resource : "");
			return m_cached;
		}

		public override string ToString()
		{
			return toString();
		}

		public static string escapedNode(string n)
		{
			if (n == null)
				return null;
			var sb = new StringBuilder();
			for (int i = 0; i < n.Length; i++)
			{
				char c = n[i];
				if (s_escapable.IndexOf(c) >= 0 || (c == '\\' && IsEscape(n, i)))
					sb.Append('\\').Append(((int)c).ToString("x2"));
				else
					sb.Append(c);
			}
			return sb.ToString();
		}

		public static string unescapedNode(string n)
		{
			if (n == null)
				return null;
			var sb = new StringBuilder();
			for (int i = 0; i < n.Length; i++)
			{
				if (n[i] == '\\' && IsEscape(n, i))
				{
					sb.Append((char)System.Convert.ToInt32(n.Substring(i + 1, 2), 16));
					i += 2;
				}
				else
					sb.Append(n[i]);
			}
			return sb.ToString();
		}

		/// <summary>Whether the backslash at i starts one of the XEP-0106 escape sequences.</summary>
		static bool IsEscape(string n, int i)
		{
			if (i + 2 >= n.Length)
				return false;
			string code = n.Substring(i + 1, 2).ToLowerInvariant();
			return code == "20" || code == "22" || code == "26" || code == "27" || code == "2f" || code == "3a"
				|| code == "3c" || code == "3e" || code == "40" || code == "5c";
		}
	}
}
