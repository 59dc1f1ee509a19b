using PlayScript;
using _root;
namespace engine.core
{
	/// <summary>
	/// A one-shot ready signal: callbacks queue until Signal, after which the object stays signaled
	/// and new callbacks run at once.
	/// </summary>
	public class RxSignal : global::_root.Object, global::engine.core.RxISignal
	{
		/// <summary>
		/// Null once signaled; that null is the only "already signaled" state.
		/// </summary>
		private Vector<global::System.Delegate> m_callbacks;

		public RxSignal() : base()
		{
			m_callbacks = new Vector<global::System.Delegate>((uint)(0), false);
		}
		
		public virtual void OnReady(global::System.Delegate callback)
		{
			// If a null callback is passed in, just ignore it
			if (callback != null)
			{
				// If the callbacks list exists, add the callback to the end of the list
				if (m_callbacks != null)
					m_callbacks.push(callback);
				else
					// If this object has already been signaled, just call the callback directly
					callback.DynamicInvoke();
			}
		}
		
		/// <summary>
		/// Only removes callbacks still queued; once signaled there is nothing to remove. Only the
		/// first matching entry is removed if one was added twice.
		/// </summary>
		public virtual void RemoveReadyCallback(global::System.Delegate callback)
		{
			if (callback != null && m_callbacks != null)
			{
				int index = m_callbacks.indexOf(callback);
				
				if (index != -1)
					m_callbacks.splice(index, (uint)(1));
			}
		}
		
		/// <summary>
		/// Calling Signal again after the first time does nothing.
		/// </summary>
		public virtual void Signal()
		{
			// If the callbacks list exists...
			if (m_callbacks != null)
			{
				// Null out the list so additional calls to OnReady will just be
				// handled directly instead of being added to the list.
				var callbacks = m_callbacks;
				// Cleared before invoking, so a callback that calls OnReady runs its new callback
				// immediately and a nested Signal is a no-op.
				m_callbacks = null;
				
				// Notify the callbacks that this object is ready to be used
				foreach (global::System.Delegate callback in callbacks)
				{
					// An exception thrown by a callback stops the remaining callbacks, and they
					// are not retried because the list is already dropped.
					callback.DynamicInvoke();
				}
			}
		}
	
	}
}
