using System;
using System.Collections;
using System.Collections.Generic;
using System.Reflection;
using _root;
using engine.core;
using PlayScript.DynamicRuntime;
using Array = _root.Array;

namespace engine.tween
{
	/// <summary>
	/// What tweens and timelines share: a place on a parent timeline, a duration with repeats,
	/// the callbacks of the vars object, and play control. A parent renders its children each
	/// frame at their local time (parent time minus start time); the render works out the repeat
	/// cycle and lets the subclass draw that moment.
	///
	/// Vars keys read here: delay, repeat (-1 repeats for ever), repeatDelay, yoyo (every other
	/// repeat runs backwards), paused, and the callbacks onStart, onUpdate, onRepeat and
	/// onComplete, each with an optional ...Params array of arguments.
	/// </summary>
	public abstract class TweenCore : _root.Object
	{
		private static readonly PSInvoke s_callbackInvoker = new PSInvoke(0);

		/// <summary>
		/// The vars object the tween was made with (an Object, an anonymous object or a
		/// dictionary).
		/// </summary>
		public dynamic vars;

		internal Timeline m_timeline;
		internal double m_startTime;
		internal double m_delay;
		internal double m_duration;
		internal int m_repeat;
		internal double m_repeatDelay;
		internal bool m_yoyo;
		internal bool m_paused;
		internal double m_pauseTime;
		internal bool m_killed;
		internal bool m_started;
		internal bool m_completed;
		internal int m_cycle = -1;

		/// <summary>
		/// Called after onComplete; allTo and allFrom use it for onCompleteAll.
		/// </summary>
		internal Delegate m_onCompleteExtra;
		internal object m_onCompleteExtraParams;

		protected TweenCore(double duration, object vars)
		{
			this.vars = vars != null ? vars : Object_fn.Object();
			m_duration = (double.IsNaN(duration) || duration < 0) ? 0 : duration;
			m_delay = GetNumber(vars, "delay", 0);
			m_repeat = (int)GetNumber(vars, "repeat", 0);
			m_repeatDelay = GetNumber(vars, "repeatDelay", 0);
			m_yoyo = GetBoolean(vars, "yoyo", false);
			m_paused = GetBoolean(vars, "paused", false);
		}

		/// <summary>
		/// Length of one pass, without repeats or delay.
		/// </summary>
		internal virtual double Duration
		{
			get { return m_duration; }
		}

		/// <summary>
		/// Length of all passes with the gaps between them; infinite when repeating for ever.
		/// </summary>
		internal double TotalDuration
		{
			get
			{
				if (m_repeat < 0)
				{
					return double.PositiveInfinity;
				}
				return Duration * (m_repeat + 1) + m_repeatDelay * m_repeat;
			}
		}

		/// <summary>
		/// Current time of the parent timeline, in the time frame of m_startTime.
		/// </summary>
		internal double ParentTime
		{
			get { return m_timeline != null ? m_timeline.m_childTime : 0; }
		}

		// ------------------------------------------------------------------------------------
		//  Play control
		// ------------------------------------------------------------------------------------

		/// <summary>
		/// Stops the tween for good: it is taken off its timeline, renders nothing more and calls
		/// no more callbacks.
		/// </summary>
		public virtual void kill()
		{
			if (m_killed)
			{
				return;
			}
			m_killed = true;
			if (m_timeline != null)
			{
				m_timeline.RemoveChild(this);
			}
			Release();
		}

		/// <summary>
		/// Jumps to the end. Unless skipRender, the end state is drawn; unless suppressEvents,
		/// onComplete is called (once, as on a normal finish). A tween repeating for ever ends
		/// its current pass.
		/// </summary>
		public virtual void complete(bool skipRender = false, bool suppressEvents = false)
		{
			if (m_killed)
			{
				return;
			}
			if (!skipRender)
			{
				double total = TotalDuration;
				if (double.IsInfinity(total))
				{
					if (!m_started)
					{
						m_started = true;
						Start();
					}
					RenderCycle(m_yoyo && (m_cycle % 2) == 1 ? 0 : Duration, Duration, suppressEvents);
				}
				else
				{
					// Reaching the end calls onComplete, unless it was called before.
					Render(total, suppressEvents);
				}
			}
			if (!m_completed && !m_killed)
			{
				m_completed = true;
				if (!suppressEvents)
				{
					FireComplete();
				}
			}
			if (m_timeline != null && m_timeline.m_isRoot)
			{
				m_timeline.RemoveChild(this);
				Release();
			}
		}

		/// <summary>
		/// Resumes after stop; the time spent stopped is not counted.
		/// </summary>
		public virtual void play()
		{
			if (m_paused)
			{
				m_paused = false;
				m_startTime += ParentTime - m_pauseTime;
			}
		}

		/// <summary>
		/// Freezes the tween where it is until play.
		/// </summary>
		public virtual void stop()
		{
			if (!m_paused)
			{
				m_paused = true;
				m_pauseTime = ParentTime;
			}
		}

		// ------------------------------------------------------------------------------------
		//  Rendering
		// ------------------------------------------------------------------------------------

		/// <summary>
		/// Draws the moment time (seconds since the start, delay not counted). Negative times are
		/// before the start and draw nothing.
		/// </summary>
		internal void Render(double time, bool suppressEvents)
		{
			if (m_killed || time < 0)
			{
				return;
			}
			double total = TotalDuration;
			// A child's time is its parent's less its start: 1.4 - 0.4 falls short of 1 by a rounding error, still its end.
			bool reachedEnd = time >= total - 0.0000001;
			if (reachedEnd)
			{
				time = total;
			}
			if (!m_started)
			{
				m_started = true;
				Start();
				if (m_killed)
				{
					return;
				}
				if (!suppressEvents)
				{
					Fire("onStart");
					if (m_killed)
					{
						return;
					}
				}
			}

			double duration = Duration;
			double cycleLength = duration + m_repeatDelay;
			int cycle = 0;
			double cycleTime = time;
			if (reachedEnd)
			{
				cycle = m_repeat;
				cycleTime = duration;
			}
			else if (m_repeat != 0 && cycleLength > 0)
			{
				cycle = (int)System.Math.Floor(time / cycleLength);
				cycleTime = time - cycle * cycleLength;
				// Inside the gap between passes the end of the pass stays drawn.
				if (cycleTime > duration)
				{
					cycleTime = duration;
				}
			}
			if (m_cycle >= 0 && cycle != m_cycle)
			{
				OnCycleChanged(m_cycle, suppressEvents);
				if (!suppressEvents)
				{
					Fire("onRepeat");
				}
				if (m_killed)
				{
					return;
				}
			}
			m_cycle = cycle;
			if (m_yoyo && (cycle % 2) == 1)
			{
				cycleTime = duration - cycleTime;
			}

			RenderCycle(cycleTime, duration, suppressEvents);
			if (m_killed)
			{
				return;
			}
			if (!suppressEvents)
			{
				Fire("onUpdate");
				if (m_killed)
				{
					return;
				}
			}
			if (reachedEnd && !m_completed)
			{
				m_completed = true;
				if (!suppressEvents)
				{
					FireComplete();
				}
			}
		}

		/// <summary>
		/// Runs once, at the first render at or after the start.
		/// </summary>
		internal virtual void Start()
		{
		}

		/// <summary>
		/// Draws the moment cycleTime of one pass of length duration.
		/// </summary>
		internal abstract void RenderCycle(double cycleTime, double duration, bool suppressEvents);

		/// <summary>
		/// Called when a new repeat begins, before it is drawn.
		/// </summary>
		internal virtual void OnCycleChanged(int previousCycle, bool suppressEvents)
		{
		}

		/// <summary>
		/// Puts the tween back to its state before its first render, so a repeating parent can
		/// play it again.
		/// </summary>
		internal virtual void ResetForRepeat()
		{
			m_completed = false;
			m_started = false;
			m_cycle = -1;
		}

		/// <summary>
		/// Called once the tween is gone from the timelines (killed, or finished at the top
		/// level).
		/// </summary>
		internal virtual void Release()
		{
		}

		// ------------------------------------------------------------------------------------
		//  Callbacks
		// ------------------------------------------------------------------------------------

		private void FireComplete()
		{
			Fire("onComplete");
			if (m_onCompleteExtra != null)
			{
				Invoke(m_onCompleteExtra, m_onCompleteExtraParams, "onCompleteAll");
			}
		}

		/// <summary>
		/// Calls the callback named in vars, with the arguments of name + "Params".
		/// </summary>
		internal void Fire(string name)
		{
			object callback = GetVar(vars, name);
			if (callback != null)
			{
				Invoke(callback, GetVar(vars, name + "Params"), name);
			}
		}

		/// <summary>
		/// A failing callback is logged, so the other tweens of the frame still run.
		/// </summary>
		private static void Invoke(object callback, object parameters, string name)
		{
			object[] args = ToArgumentList(parameters);
			try
			{
				s_callbackInvoker.InvokeOverflow(callback, args);
			}
			catch (Exception exception)
			{
				_root.Error error = PlayScript.Support.ConvertException(exception);
				RxLog.Error("Tween: " + name + " callback failed", Object_fn.Object(new string[] { "error" }, new object[] { error.toString() }));
			}
		}

		// ------------------------------------------------------------------------------------
		//  Vars helpers
		// ------------------------------------------------------------------------------------

		/// <summary>
		/// The value named in vars, or null when vars has no such entry.
		/// </summary>
		internal static object GetVar(object vars, string name)
		{
			if (vars == null)
			{
				return null;
			}
			IDictionary<string, object> dictionary = vars as IDictionary<string, object>;
			if (dictionary != null)
			{
				object dictionaryValue;
				return dictionary.TryGetValue(name, out dictionaryValue) ? dictionaryValue : null;
			}
			if (!PlayScript.Dynamic.hasOwnProperty(vars, name))
			{
				return null;
			}
			return PlayScript.Dynamic.GetMember(vars, name);
		}

		internal static bool HasVar(object vars, string name)
		{
			if (vars == null)
			{
				return false;
			}
			IDictionary<string, object> dictionary = vars as IDictionary<string, object>;
			if (dictionary != null)
			{
				return dictionary.ContainsKey(name);
			}
			return PlayScript.Dynamic.hasOwnProperty(vars, name);
		}

		internal static double GetNumber(object vars, string name, double defaultValue)
		{
			object value = GetVar(vars, name);
			return value == null ? defaultValue : PSConverter.ToNumber(value);
		}

		internal static bool GetBoolean(object vars, string name, bool defaultValue)
		{
			object value = GetVar(vars, name);
			return value == null ? defaultValue : PSConverter.ToBoolean(value);
		}

		/// <summary>
		/// The entry names of vars: the dynamic properties of an Object or the keys of a
		/// dictionary; for any other object (such as an anonymous object) its public fields and
		/// properties.
		/// </summary>
		internal static List<string> GetVarNames(object vars)
		{
			List<string> names = new List<string>();
			if (vars == null)
			{
				return names;
			}
			IDictionary<string, object> dictionary = vars as IDictionary<string, object>;
			if (dictionary != null)
			{
				names.AddRange(dictionary.Keys);
				return names;
			}
			if (vars is _root.Object || vars is IDictionary || vars is PlayScript.Expando.IDynamicObject)
			{
				IEnumerator keys = PlayScript.Dynamic.GetKeyEnumerator(vars);
				while (keys.MoveNext())
				{
					names.Add(PSConverter.ToString(keys.Current));
				}
				return names;
			}
			foreach (PropertyInfo property in vars.GetType().GetProperties(BindingFlags.Public | BindingFlags.Instance))
			{
				if (property.GetIndexParameters().Length == 0)
				{
					names.Add(property.Name);
				}
			}
			foreach (FieldInfo field in vars.GetType().GetFields(BindingFlags.Public | BindingFlags.Instance))
			{
				names.Add(field.Name);
			}
			return names;
		}

		/// <summary>
		/// The items of an Array, a Vector or any other list.
		/// </summary>
		internal static List<object> ToList(object items)
		{
			List<object> list = new List<object>();
			if (items == null)
			{
				return list;
			}
			Array array = items as Array;
			if (array != null)
			{
				for (int i = 0; i < (int)array.length; i++)
				{
					list.Add(array[i]);
				}
				return list;
			}
			IEnumerable enumerable = items as IEnumerable;
			if (enumerable != null && !(items is string))
			{
				foreach (object item in enumerable)
				{
					list.Add(item);
				}
				return list;
			}
			list.Add(items);
			return list;
		}

		private static object[] ToArgumentList(object parameters)
		{
			if (parameters == null)
			{
				return new object[0];
			}
			return ToList(parameters).ToArray();
		}
	}
}
