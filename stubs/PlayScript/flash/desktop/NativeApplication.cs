// Stands in for the PlayScript runtime (flash API): flash.desktop.NativeApplication, the
// application object. It holds the action queue (actions other threads hand to the frame loop,
// which runs them each frame within a time budget), the launch parameters, and sends the
// application's events: pause (PauseEvent), activate/deactivate (also to display objects that
// listen), UnobservedErrorEvent, and whatever the host dispatches on it.
using System;
using System.Collections.Concurrent;
using System.Collections.Generic;
using System.Diagnostics;
using flash.events;

namespace flash.desktop
{
	public class NativeApplication : EventDispatcher
	{
		private static readonly NativeApplication s_instance = new NativeApplication();
		private static readonly ConcurrentQueue<Action> s_actions = new ConcurrentQueue<Action>();
		private readonly Dictionary<string, string> m_launchParameters = new Dictionary<string, string>();
		private bool m_active = true;

		private NativeApplication()
		{
		}

		public static NativeApplication nativeApplication
		{
			get { return s_instance; }
		}

		/// <summary>Hands an action to the frame loop (safe from any thread).</summary>
		public static void enqueueAction(Action action)
		{
			if (action != null) s_actions.Enqueue(action);
		}

		/// <summary>
		/// Runs queued actions in order until the queue is empty or maxMilliseconds have passed
		/// (at least one runs); actions queued meanwhile wait for the next call. An action's error
		/// goes to onError when one is given (the others still run). Returns how many ran.
		/// </summary>
		public static int RunQueuedActions(double maxMilliseconds = double.PositiveInfinity, Action<Exception> onError = null)
		{
			var clock = Stopwatch.StartNew();
			int count = s_actions.Count;
			int ran = 0;
			Action action;
			while (ran < count && s_actions.TryDequeue(out action))
			{
				ran++;
				if (onError == null)
				{
					action();
				}
				else
				{
					try { action(); }
					catch (Exception e) { onError(e); }
				}
				if (clock.Elapsed.TotalMilliseconds >= maxMilliseconds) break;
			}
			return ran;
		}

		/// <summary>
		/// Sends UnobservedErrorEvent for an exception a task left unobserved; its error is an
		/// Array of the message, the exception's type name and its stack trace.
		/// </summary>
		public static void dispatchUnobservedException(Exception exception)
		{
			var info = new _root.Array();
			info.push(exception == null ? "" : exception.Message);
			info.push(exception == null ? "" : exception.GetType().FullName);
			info.push(exception == null ? "" : (exception.StackTrace ?? ""));
			s_instance.dispatchEvent(new UnobservedErrorEvent(UnobservedErrorEvent.UNOBSERVED_ERROR, false, false, info));
		}

		/// <summary>
		/// The application was paused (true) or resumed (false): sends pause, then deactivate or
		/// activate, to the application and to the display objects that listen.
		/// </summary>
		public static void DispatchPauseEvent(bool paused)
		{
			s_instance.dispatchEvent(new PauseEvent(PauseEvent.PAUSE, false, false, paused));
			if (paused == !s_instance.m_active) return;
			s_instance.m_active = !paused;
			string type = paused ? Event.DEACTIVATE : Event.ACTIVATE;
			s_instance.dispatchEvent(new Event(type));
			flash.display.DisplayObject.Broadcast(type);
		}

		// --- launch parameters (how the application was started, e.g. from a notification) --------

		public string GetLaunchParameter(string name)
		{
			lock (m_launchParameters)
			{
				string value;
				return name != null && m_launchParameters.TryGetValue(name, out value) ? value : null;
			}
		}

		/// <summary>The parameter as a number; NaN when it is missing or not a number.</summary>
		public double GetLaunchParameterAsNumber(string name)
		{
			string value = GetLaunchParameter(name);
			double number;
			return value != null && double.TryParse(value, System.Globalization.NumberStyles.Float, System.Globalization.CultureInfo.InvariantCulture, out number)
				? number : double.NaN;
		}

		public void SetLaunchParameter(string name, string value)
		{
			lock (m_launchParameters)
			{
				if (value == null) m_launchParameters.Remove(name);
				else m_launchParameters[name] = value;
			}
		}

		public void RemoveLaunchParameter(string name)
		{
			SetLaunchParameter(name, null);
		}


	}
}
