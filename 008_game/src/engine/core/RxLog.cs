/*
 * Routes log events, identified by a type string, to registered listeners. Every public helper
 * passes through _SendEvent. It drops the event when logging is disabled or a dispatch is already
 * running, and suppresses repeated messages for the error-like calls. It then captures a stack
 * trace and timestamp and calls each listener whose type list contains the event type.
 */
using System;
using _root;
using engine.network;
using flash.utils;
using PlayScript.DynamicRuntime;
using Object = System.Object;
using String = System.String;

namespace engine.core
{
	public static class RxLog
	{
		#region variables

		static Boolean s_disable = false;
		/// <summary>
		/// Stays set for the whole of a dispatch, so any event logged from inside a listener is
		/// discarded instead of recursing.
		/// </summary>
		static Boolean s_reentrant = false;
		/// <summary>
		/// Parallel to s_eventTypes: the listener at index i receives events whose type is in
		/// s_eventTypes[i]. Registering the same listener twice makes it fire twice.
		/// </summary>
		static Vector<Delegate> s_listeners = new Vector<Delegate>();
		static Vector<Vector<String>> s_eventTypes = new Vector<Vector<String>>();
		/// <summary>
		/// Keyed by message text alone: once a unique event's message is recorded here, later
		/// unique events with that text are dropped whatever their type.
		/// </summary>
		static Object s_limiter = Object_fn.Object();
		static Object s_traceChannels = Object_fn.Object();

		static Boolean s_disableLogLimiter = false;
		static Boolean s_cheatTriggered = false;

		static PSSetIndex s_traceChannelSetter = new PSSetIndex();
		static PSGetIndex s_limiterGetter = new PSGetIndex();
		static PSSetIndex s_limiterSetter = new PSSetIndex();
		static PSInvoke s_listenerInvoker = new PSInvoke(5);

		#endregion variables

		public static void Disable(Boolean disable)
		{
			s_disable = disable;
		}

		public static void DisableLogLimiter(Boolean disable)
		{
			s_disableLogLimiter = disable;
		}

		// You can listen for multiple types in one listener. Pass in a Vector of strings detailing the types.
		public static void RegisterListener(Delegate listener, Vector<String> types)
		{
			s_eventTypes.push(types);
			s_listeners.push(listener);
		}

		public static void EnableTraceChannel(String name, Boolean state)
		{
			s_traceChannelSetter.SetIndexToBoolean(s_traceChannels, name, state);
		}

		public static void SendEvent(String type, String message)
		{
			_SendEvent(type, message);
		}

		public static void Terminated(String message, Object data = null)
		{
			_SendEvent("TERMINATED", message, data);
		}

		public static void Exception(String message, Object data = null, Boolean sendCurrentCallstack = true)
		{
			RxError error = null;
			if (sendCurrentCallstack)
				error = new RxError();
			_SendEvent("EXCEPTION", message, data, error, true);
		}

		public static void Error(String message, Object data  = null)
		{
			RxError error  = new RxError();
			_SendEvent("ERROR", message, data, error, true);
		}

		public static void Warning(String message, Object data = null)
		{
			RxError error = new RxError();
			_SendEvent("WARNING", message, data, error, true);
		}

		public static void Alert(String message, Object data = null)
		{
			_SendEvent("ALERT", message, data);
		}

		public static void Info(String message, Object data = null)
		{
			_SendEvent("INFO", message, data);
		}

		public static void Data(String message, Object data, int percentage)
		{
			// Example: if GetBucket returns 59, bucket becomes 9 after truncation, so the event is
			// sent when percentage is 9 or more.
			int bucket = (int)(RxUserCredentials.GetBucket() / 6);
			if (bucket <= percentage)
			{
				_SendEvent("DATA", message, data);
            }
		}

		public static void Debug(String message, Object data = null)
		{
		}

		public static void Cheat(String message, Object data = null)
		{
			s_cheatTriggered = true;
			_SendEvent("CHEAT", message, data, null, true);
		}

		public static Boolean HasCheatTriggered()
		{
			return s_cheatTriggered;
		}

		public static void Trace(String channel, String message, Object data = null)
		{
		}

		#region private

		/// <summary>
		/// Listeners must accept five arguments in this order: type, message, data, stack trace
		/// (null when no error object is given) and the getTimer timestamp in milliseconds.
		/// </summary>
		private static void _SendEvent(String type, String message, Object data = null, RxError errorObject = null, Boolean unique = false)
		{
			if (s_disable || s_reentrant)
				return;

			s_reentrant = true;

			if(unique && !s_disableLogLimiter)
			{
				if (!PSUnaryOperation.UntypedEqualsNull(s_limiterGetter.GetIndexToUntyped(s_limiter, message)))
				{
					// The guard is already set, so it has to be cleared on this early exit or all
					// later logging would be blocked.
					s_reentrant = false;
					return;
				}
					
				// The message is recorded before dispatch, so it stays suppressed even if a
				// listener throws.
				s_limiterSetter.SetIndexToBoolean(s_limiter, message, true);
			}

			String stackTrace = errorObject == null ? null : errorObject.getStackTrace();
			int timestamp = getTimer_fn.getTimer();

			try
			{
				for (int i = 0; i < s_listeners.length; i++)
				{
					Vector<String> types = s_eventTypes[i];
					if (types.indexOf(type) != -1)
					{
						Delegate listener = s_listeners[i];
						// We use PS invokes here to work around a bug in the PS compiler.
						s_listenerInvoker.InvokeAction5<String, String, Object, String, int>(listener, type, message, data, stackTrace, timestamp);
					}
				}
			}
			finally
			{
				// Runs even when a listener throws, so one failing listener does not silence the
				// log for good. The exception still reaches the caller.
				s_reentrant = false;
			}
		}

		#endregion private
	}
}
