namespace engine.network
{
	using System;
	using PlayScript;
	using _root;
	
	/// <summary>
	/// Passes each incoming message to the handlers registered for its id, in the order they were
	/// added.
	/// </summary>
	public class RxNetMessageDistributor : _root.Object
	{
		private dynamic m_inboundListeners = Object_fn.Object();
		
		public RxNetMessageDistributor() : base()
		{
		}
		
		public virtual void AddListener(uint messageId, Delegate func)
		{
			Vector<Delegate> handlers = m_inboundListeners[messageId];
			
			if (handlers == null)
			{
				handlers = new Vector<Delegate>();
				m_inboundListeners[messageId] = handlers;
			}
			
			// Adding the same handler twice means it is called twice.
			handlers.push(func);
		}
		
		public virtual void RemoveListener(uint messageId, Delegate func)
		{
			Vector<Delegate> handlers = m_inboundListeners[messageId];
			
			if (handlers != null)
			{
				// Only the first match is removed.
				int i = handlers.indexOf(func);
				
				if (i >= 0)
				{
					// Removing a handler swaps in a new vector (empty for the last) rather than changing
					// the one already there, which may still be in use by a Distribute loop.
					if (handlers.length > 1)
					{
						Vector<Delegate> remaining = handlers.slice();
						remaining.splice(i, 1);
						m_inboundListeners[messageId] = remaining;
					}
					else
						m_inboundListeners[messageId] = new Vector<Delegate>();
				}
			}
		}
		
		public virtual void ClearListeners()
		{
			m_inboundListeners = Object_fn.Object();
		}
		
		/// <summary>
		/// Messages with no registered handlers are dropped without notice.
		/// </summary>
		public virtual void Distribute(RxNetMessageBase msg)
		{
			Vector<Delegate> handlers = m_inboundListeners[msg.GetId()];

			if (handlers != null)
			{
				foreach (Delegate func in handlers)
					((dynamic)func)((dynamic)msg);
			}
		}
	}
}
