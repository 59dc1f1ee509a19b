using PlayScript;
using _root;
using engine.core;
namespace _AS3_RxTimerWorker_73
{
	/// <summary>Tracks properties relevant to a single item in the {@link RxTimerWorker} task list.</summary><langversion>ActionScript 3.0</langversion><playerversion>Flash 9</playerversion>
	public class WorkerTask : _root.Object
	{
		/// <summary>
		/// Shares the callback object with the caller; its m_priority is the queued flag the worker
		/// reads.
		/// </summary>
		public RxTimerWorkerCallback m_callback;
		/// <summary>
		/// Counts toward the per-Update IO task limit.
		/// </summary>
		public bool m_isIoTask;
	}

}
