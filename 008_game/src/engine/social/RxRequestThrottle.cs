/*
 * Allows one outstanding request at a time: TryRequest grants the slot and stamps the time, Reset
 * frees it, and a slot held past the timeout is freed automatically, optionally with an error log.
 */
using System;

using PlayScript;
using PlayScript.Expando;
using PlayScript.RegExp;



namespace engine.social {
	public class RxRequestThrottle : global::_root.Object {
		public RxRequestThrottle(int timeoutMS, string timeoutLogMessage = null) { // constructor
			m_lastRequest = 0;
			m_timeoutMS = timeoutMS;
			m_timeoutLogMessage = timeoutLogMessage;

		}

		public virtual void Reset () // method RxRequestThrottle.Reset
		{
			m_lastRequest = 0;

		}

		public virtual void RestartTimer () // method RxRequestThrottle.RestartTimer
		{
			m_lastRequest = global::flash.utils.getTimer_fn.getTimer();

		}

		public virtual bool TryRequest () // method RxRequestThrottle.TryRequest
		{
			global::System.Int32 timeNow = global::flash.utils.getTimer_fn.getTimer();

			// A stamp of 0 means no request is pending; e.g. timeout 5000, stamp 1000, now 7000
			// gives 6000 ≥ 5000, so the stale slot is cleared and granted again.
			if (m_lastRequest > 0 && timeNow - m_lastRequest >= m_timeoutMS)
			{
				if (m_timeoutLogMessage != null)
				{
					global::engine.core.RxLog.Error("RxGuildManager timeout", (global::_root.Object_fn.Object(new string[]{"timeout", "message" }, new object[]{timeNow - m_lastRequest, m_timeoutLogMessage })));
				}

				m_lastRequest = 0;
			}

			if (m_lastRequest == 0)
			{
				m_lastRequest = timeNow;
				return true;
			}
			else
			{
				return false;
			}
		}

		private int m_lastRequest;
		private int m_timeoutMS;
		private string m_timeoutLogMessage;
	}
}
