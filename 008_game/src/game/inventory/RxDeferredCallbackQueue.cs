using System;
using System.Collections.Generic;

namespace game.inventory
{
	/// <summary>
	/// Callbacks put off until the next frame update. A callback already waiting is not queued a
	/// second time (delegates compare by target and method), so several inventory updates in one
	/// frame refresh a hero once. ExecuteAll runs what was queued before it started; anything the
	/// callbacks queue waits for the following call.
	/// </summary>
	public class RxDeferredCallbackQueue : _root.Object
	{
		private static List<Action> s_queue = new List<Action>();

		public RxDeferredCallbackQueue()
		{
		}

		public static void Push(Action callback)
		{
			if (callback != null && !s_queue.Contains(callback))
			{
				s_queue.Add(callback);
			}
		}

		public static void ExecuteAll()
		{
			if (s_queue.Count == 0)
			{
				return;
			}
			List<Action> callbacks = s_queue;
			s_queue = new List<Action>();
			foreach (Action callback in callbacks)
			{
				callback();
			}
		}
	}
}
