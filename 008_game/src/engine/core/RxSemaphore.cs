using System;
using _root;

namespace engine.core
{
	/// <summary>
	/// Waits on a set of signals. Add every item first, then call OnReady; the callback fires once
	/// all added items have signalled.
	/// </summary>
	public class RxSemaphore : _root.Object, RxISignal
	{
		#region variables

		int m_numPending;
		bool m_primed;
		RxSignal m_signal = new RxSignal();

		#endregion variables

		#region public

		public virtual void Add(RxISignal obj)
		{
			if (m_primed)
			{
				RxLog.Error("Cannot add objects to a semaphore after it has been primed");
			}
			else if (obj != null)
			{
				m_numPending++;

				// Build a closure to call RxSemaphore.Signal when this object signals
				//
				obj.OnReady(new Action(Signal));
			}
		}

		/// <summary>
		/// Primes the semaphore, after which Add is rejected. If every item has already signalled,
		/// or none were added, it fires at once.
		/// </summary>
		public virtual void OnReady(Delegate callback)
		{
			m_primed = true;

			// Nothing to wait for
			if (m_numPending <= 0)
			{
				m_signal.Signal();
			}

			m_signal.OnReady(callback);
		}

		public virtual void RemoveReadyCallback(Delegate callback)
		{
			m_signal.RemoveReadyCallback(callback); 
		}
		#endregion public

		#region getters and setters

		public virtual int GetNumPending()
		{
			return m_numPending;
		}

		#endregion getters and setters

		#region private

		private void Signal()
		{
			m_numPending--;

			// Last one gone so we need to fire the onReady event
			if (m_primed && m_numPending <= 0)
			{
				m_signal.Signal();
			}
		}

		#endregion private
	}
}
