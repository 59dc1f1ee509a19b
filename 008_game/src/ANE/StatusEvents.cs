using System;
using flash.events;

namespace ANE
{
	/// <summary>
	/// Native callbacks arrive off the main thread; their events are queued here and dispatched
	/// on the game's action queue, in the order they were queued.
	/// </summary>
	public class StatusEvents
	{
		private static StatusEvents s_instance = null;

		public static StatusEvents GetInstance()
		{
			if (s_instance == null)
				s_instance = new StatusEvents();
			return s_instance;
		}

		/// <summary>
		/// Nothing to set up: the queue is the game's action queue, which runs every frame.
		/// </summary>
		public void Init()
		{
		}

		public void QueueEvent(EventDispatcher target, Event e)
		{
			flash.net.URLLoader.enqueueAction(() => { target.dispatchEvent(e); });
		}
	}

	/// <summary>
	/// Low-memory warnings are only counted when they arrive; the next frame's Update collects
	/// garbage once for all of them, outside the event callback.
	/// </summary>
	public static class MemoryWarning
	{
		private static int s_pending = 0;

		public static void Init()
		{
			s_pending = 0;
		}

		public static void Received()
		{
			++s_pending;
		}

		public static void Update()
		{
			if (s_pending > 0)
			{
				s_pending = 0;
				flash.system.System.gc();
			}
		}
	}

	public enum ACTION
	{
		NONE,
		CHECK,
		CATALOG,
		BUY
	}

	public delegate void BeginDelegate();
}
