// Stands in for the PlayScript runtime (flash API): flash.utils.Timer. Running timers are fired
// from the frame loop (PlayScript.Player calls Timer.FireDueTimers each frame): a due timer
// sends TimerEvent.TIMER and, after repeatCount ticks, TimerEvent.TIMER_COMPLETE.
using System;
using System.Collections.Generic;
using flash.events;

namespace flash.utils
{
	public class Timer : EventDispatcher
	{
		private static readonly List<Timer> s_running = new List<Timer>();

		private double m_delay;
		private int m_repeatCount;
		private int m_currentCount;
		private bool m_running;
		private double m_nextTime;

		public Timer(double delay, int repeatCount = 0)
		{
			if (delay < 0 || double.IsInfinity(delay))
			{
				throw new _root.RangeError("Error #2066: The Timer delay specified is out of range.");
			}
			m_delay = delay;
			m_repeatCount = repeatCount;
		}

		public double delay
		{
			get { return m_delay; }
			set
			{
				if (value < 0 || double.IsInfinity(value))
				{
					throw new _root.RangeError("Error #2066: The Timer delay specified is out of range.");
				}
				m_delay = value;
				if (m_running) m_nextTime = getTimer_fn.Now + m_delay;
			}
		}

		public bool running
		{
			get { return m_running; }
		}

		public void start()
		{
			if (m_running) return;
			m_running = true;
			m_nextTime = getTimer_fn.Now + m_delay;
			lock (s_running) s_running.Add(this);
		}

		public void stop()
		{
			if (!m_running) return;
			m_running = false;
			lock (s_running) s_running.Remove(this);
		}

		public void reset()
		{
			stop();
			m_currentCount = 0;
		}

		/// <summary>Fires every running timer whose time has come (once per call at most); a listener's error goes to onError when one is given.</summary>
		public static void FireDueTimers(Action<Exception> onError = null)
		{
			Timer[] timers;
			lock (s_running) timers = s_running.ToArray();
			double now = getTimer_fn.Now;
			foreach (Timer t in timers)
			{
				if (t.m_running && now >= t.m_nextTime)
				{
					if (onError == null)
					{
						t.Tick(now);
					}
					else
					{
						try { t.Tick(now); }
						catch (Exception e) { onError(e); }
					}
				}
			}
		}

		private void Tick(double now)
		{
			m_currentCount++;
			// The next tick is one delay after this one was due; a timer that fell behind starts over from now.
			m_nextTime += m_delay;
			if (m_nextTime < now) m_nextTime = now + m_delay;
			bool complete = m_repeatCount > 0 && m_currentCount >= m_repeatCount;
			if (complete) stop();
			dispatchEvent(new TimerEvent(TimerEvent.TIMER));
			if (complete)
			{
				dispatchEvent(new TimerEvent(TimerEvent.TIMER_COMPLETE));
			}
		}
	}
}
