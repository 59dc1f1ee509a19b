/*
 * Keeps a sparse table from integer ids to objects plus a queue of missing ids; Update drains the
 * queue by sending one inventory item request per id once the socket is connected.
 */
using engine.network;
using engine.core;
using game.messages.inventory;
using _root;

namespace game.network
{
	public class RxNetIDManager
	{
		private static RxNetIDManager s_instance;
		
		public static RxNetIDManager instance
		{
			get { return s_instance; }
		}
		
		private Array     m_map = new Array();
		private Vector<int> m_fetch = new Vector<int>();
		
		public RxNetIDManager()
		{
			// The most recently constructed manager becomes the shared instance.
			s_instance = this;
		}
		
		public virtual void Reset()
		{
			m_map.length = 0;
			m_fetch.length = 0;
		}
		
		public virtual object Get(int id)
		{	
			if (id >= m_map.length)
				return null;
				
			return m_map[id];
		}
		
		public virtual void Set(int id, object obj)
		{
			// Ids of zero or below are never stored.
			if (id > 0)
			{
				m_map[id] = obj;
			}
		}
		
		public virtual void Fetch(int id)
		{
			if ((id != 0) && (Get(id) == null))
			{
				int index = m_fetch.indexOf(id);
				// Fetching an id that is already queued moves it to the front, so it is sent
				// first.
				if (index >= 0)
				{
					m_fetch.splice(index, 1);
					m_fetch.unshift(id);
				}
				else
				{
					m_fetch.push(id);
				}
			}
		}
		
		public virtual void Update(RxNetMessageSocket socket)
		{
			if ((socket != null) && socket.IsConnected() && (m_fetch.length > 0))
			{
				RxInventory_ItemRequest msg = new RxInventory_ItemRequest();
				msg.action = 1;
				
				foreach (int id in m_fetch)
				{
					msg.id = (uint)id;
					socket.SendMessage(msg);
				}
				
				m_fetch.length = 0;
			}
		}
	}
}
