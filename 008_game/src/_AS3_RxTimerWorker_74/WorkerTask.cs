/*
 * A timer-worker callback paired with a flag marking it as an I/O task.
 */
namespace _AS3_RxTimerWorker_74
{
	public class WorkerTask : global::_root.Object
	{
		public global::engine.core.RxTimerWorkerCallback m_callback;
		public bool m_isIoTask;
		public    WorkerTask()
		{
		}
	}
}
