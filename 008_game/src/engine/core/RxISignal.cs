using System;
using _root;

namespace engine.core
{
	/// <summary>
	/// Something that becomes ready once (an asset, a semaphore, a signal). OnReady queues the
	/// callback until then, and runs it at once when the object is already ready.
	/// </summary>
	public interface RxISignal
	{
		void OnReady(Delegate callback);
	}
}
