/*
 * Holds one chat message: sender, recipient, text, screen name, system flag and timestamp. The
 * constructor sets all of them once, and the class exposes them only through read-only getters.
 * Helper methods find the other party in the conversation relative to the local user and classify
 * the text by its leading prefix.
 */
using _root;
using engine.network;
using jabber;
using System.Linq;
using PlayScript;

namespace engine.social
{
	#pragma warning disable 109

	public class RxChatMessage : _root.Object
	{
		private string m_to /* = null */;
		private string m_from /* = null */;
		private string m_message /* = null */;
		private string m_screenName /* = null */;
		private bool m_isSystemMessage /* = false */;
		private double m_timestamp = double.NaN;
		
		public RxChatMessage(string from, string to, string message, string screenName, bool isSystemMessage, double ts)
		{
			m_from = from;
			m_to = to;
			m_message = message;
			m_screenName = screenName;
			m_isSystemMessage = isSystemMessage;
			m_timestamp = ts;
		}
		
		public virtual string to
		{
			get
			{
				return m_to;
			}
		}
		
		public virtual string message
		{
			get
			{
				return m_message;
			}
		}
		
		public virtual string from
		{
			get
			{
				return m_from;
			}
		}
		
		public virtual string screenName
		{
			get
			{
				return m_screenName;
			}
		}
		
		public virtual double timestamp
		{
			get
			{
				return m_timestamp;
			}
		}
		
		public virtual string GetTargetGukey()
		{
			// If the local user's ID equals the recipient, the other party is the sender;
			// otherwise it is the recipient. For example, with local ID "a", a message from "b" to
			// "a" gives "b", and a message from "a" to "b" also gives "b".
			return RxUserCredentials.GetID() == to ?(from):(to);
		}
		
		public virtual bool IsSystemMessage()
		{
			return m_isSystemMessage;
		}
		
		public virtual bool IsPvPDeathActivityMessage()
		{
			// This matches only when the text starts with the prefix (index 0). The same prefix
			// found later in the text does not count.
			return _root.String.indexOf(m_message, "pvp_deathmatch|", 0) == 0;
		}
		
		public virtual bool IsGuildContributionMessage()
		{
			return _root.String.indexOf(m_message, "guild_contribute|", 0) == 0;
		}
	}
}
