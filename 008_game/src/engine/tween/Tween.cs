using System;
using System.Collections.Generic;
using _root;
using engine.core;
using engine.tween.plugins;
using flash.utils;
using PlayScript.DynamicRuntime;
using Array = _root.Array;

namespace engine.tween
{
	/// <summary>
	/// Moves properties of a target object from their current values to the values in vars over
	/// a duration in seconds (to), or from the vars values back to the current ones (from).
	/// All tweens advance from the frame loop through updateAll.
	///
	/// Besides the TweenCore keys, vars may hold: ease, a function (t, b, c, d) such as
	/// Expo.easeOut (more arguments come from easeParams or their defaults); immediateRender,
	/// to draw the first state at once; and the properties to tween. A number is the end value, a
	/// string such as "-40" an offset from the current value, anything else is set when the
	/// tween ends. Some names are handled by plugins: autoAlpha, visible, scale, colorMatrixFilter,
	/// colorTransform, transformMatrix, transformOrigin (see engine.tween.plugins).
	///
	/// When a tween starts it takes over its properties from the running tweens of the same
	/// target; a running tween left with nothing to do is killed without its onComplete.
	/// </summary>
	public class Tween : TweenCore
	{
		private static readonly string[] s_reservedNames =
		{
			"ease", "easeParams", "delay", "repeat", "repeatDelay", "yoyo", "paused", "immediateRender", "overwrite",
			"runBackwards", "startAt", "useFrames", "timeScale",
			"onStart", "onStartParams", "onUpdate", "onUpdateParams", "onRepeat", "onRepeatParams",
			"onComplete", "onCompleteParams", "onReverseComplete", "onReverseCompleteParams", "onInit", "onInitParams"
		};

		private static readonly PSInvoke s_easeInvoker = new PSInvoke(4);

		private static Timeline s_root;
		private static Dictionary s_masterList = new Dictionary();

		/// <summary>
		/// The object whose properties are tweened (the callback itself for delayedCall).
		/// </summary>
		public dynamic target;

		private readonly bool m_isFrom;
		private bool m_initted;
		private PropTween m_firstProp;
		private List<TweenPlugin> m_plugins;
		private List<KeyValuePair<string, object>> m_sets;
		private Func<double, double, double, double, double> m_ease4;
		private Func<double, double, double, double, double, double> m_ease5;
		private Func<double, double, double, double, double, double, double> m_ease6;
		private Delegate m_ease;
		/// <summary>
		/// Arguments after (t, b, c, d): from easeParams, else the defaults of the ease function.
		/// </summary>
		private object[] m_easeParams;

		public Tween(object target, double duration, object vars) : this(target, duration, vars, false, 0)
		{
		}

		internal Tween(object target, double duration, object vars, bool isFrom, double extraDelay) : base(duration, vars)
		{
			this.target = target;
			m_isFrom = isFrom;
			m_delay += extraDelay;

			m_ease = GetVar(vars, "ease") as Delegate;
			m_ease4 = m_ease as Func<double, double, double, double, double>;
			m_ease5 = m_ease as Func<double, double, double, double, double, double>;
			m_ease6 = m_ease as Func<double, double, double, double, double, double, double>;
			m_easeParams = GetEaseParams(m_ease, GetVar(vars, "easeParams"));

			if (target != null)
			{
				Array tweens = s_masterList[target] as Array;
				if (tweens == null)
				{
					tweens = Array_fn.Array();
					s_masterList[target] = tweens;
				}
				tweens.push(this);
			}

			Timeline root = RootTimeline;
			root.InsertAt(this, root.m_childTime + m_delay);

			// A from tween shows its start values at once unless told not to; a tween with no
			// duration and no delay is done at once.
			bool immediateRender = GetBoolean(vars, "immediateRender", isFrom || (m_duration == 0 && m_delay == 0));
			if (immediateRender)
			{
				if (m_duration == 0 && m_delay == 0)
				{
					Render(0, false);
					if (m_completed && m_timeline == root)
					{
						root.RemoveChild(this);
						Release();
					}
				}
				else
				{
					Init();
					RenderCycle(0, m_duration, true);
				}
			}
		}

		// ------------------------------------------------------------------------------------
		//  Creating tweens
		// ------------------------------------------------------------------------------------

		public static Tween to(object target, double duration, object vars)
		{
			return new Tween(target, duration, vars, false, 0);
		}

		/// <summary>
		/// to with the vars given in place as names and values in turn: "alpha", 1, "ease",
		/// Sine.easeOut, ...
		/// </summary>
		public static Tween to(object target, double duration, params object[] namesAndValues)
		{
			return new Tween(target, duration, new _root.Object(namesAndValues), false, 0);
		}

		/// <summary>
		/// Tweens from the values in vars to the current values, which are read when the tween is
		/// made (the vars values are drawn at once unless immediateRender is false).
		/// </summary>
		public static Tween from(object target, double duration, object vars)
		{
			return new Tween(target, duration, vars, true, 0);
		}

		/// <summary>
		/// Sets the values of fromVars at once, then tweens to toVars.
		/// </summary>
		public static Tween fromTo(object target, double duration, object fromVars, object toVars)
		{
			new Tween(target, 0, fromVars, false, 0);
			return new Tween(target, duration, toVars, false, 0);
		}

		/// <summary>
		/// One tween per target with the same vars, each starting stagger seconds after the one
		/// before. onCompleteAll is called when the last one completes.
		/// </summary>
		public static Array allTo(object targets, double duration, object vars, double stagger = 0, Delegate onCompleteAll = null, Array onCompleteAllParams = null)
		{
			return All(targets, duration, vars, stagger, onCompleteAll, onCompleteAllParams, false);
		}

		public static Array allFrom(object targets, double duration, object vars, double stagger = 0, Delegate onCompleteAll = null, Array onCompleteAllParams = null)
		{
			return All(targets, duration, vars, stagger, onCompleteAll, onCompleteAllParams, true);
		}

		private static Array All(object targets, double duration, object vars, double stagger, Delegate onCompleteAll, Array onCompleteAllParams, bool isFrom)
		{
			Array result = Array_fn.Array();
			// A list given as the single element of an Array stands for its own elements.
			List<object> list = new List<object>();
			foreach (object item in ToList(targets))
			{
				if (item is System.Collections.IList && !(item is string))
				{
					list.AddRange(ToList(item));
				}
				else
				{
					list.Add(item);
				}
			}
			for (int i = 0; i < list.Count; i++)
			{
				Tween tween = new Tween(list[i], duration, vars, isFrom, i * stagger);
				if (i == list.Count - 1)
				{
					tween.m_onCompleteExtra = onCompleteAll;
					tween.m_onCompleteExtraParams = onCompleteAllParams;
				}
				result.push(tween);
			}
			return result;
		}

		/// <summary>
		/// Calls callback with @params after delay seconds (never sooner than the next frame).
		/// </summary>
		public static Tween delayedCall(double delay, Delegate callback, Array @params = null)
		{
			object vars = Object_fn.Object(new string[] { "delay", "onComplete", "onCompleteParams", "immediateRender" }, new object[] { delay, callback, @params, false });
			return new Tween(callback, 0, vars, false, 0);
		}

		// ------------------------------------------------------------------------------------
		//  Managing tweens
		// ------------------------------------------------------------------------------------

		/// <summary>
		/// Every target with tweens, mapped to the Array of its tweens.
		/// </summary>
		public static Dictionary masterList
		{
			get { return s_masterList; }
		}

		/// <summary>
		/// Kills every tween of target; with complete true they first jump to their end and call
		/// onComplete.
		/// </summary>
		public static void killTweensOf(object target, bool complete = false)
		{
			if (target == null)
			{
				return;
			}
			Array tweens = s_masterList[target] as Array;
			if (tweens == null)
			{
				return;
			}
			foreach (object item in ToList(tweens))
			{
				Tween tween = item as Tween;
				if (tween == null)
				{
					continue;
				}
				if (complete)
				{
					tween.complete(false, false);
				}
				tween.kill();
			}
		}

		/// <summary>
		/// Kills the tweens of every target inside parent (its children, their children and so
		/// on, found through their parent property).
		/// </summary>
		public static void killChildTweensOf(object parent, bool complete = false)
		{
			if (parent == null)
			{
				return;
			}
			List<object> targets = new List<object>(s_masterList.Keys);
			foreach (object candidate in targets)
			{
				if (IsInside(candidate, parent))
				{
					killTweensOf(candidate, complete);
				}
			}
		}

		/// <summary>
		/// Every tween not yet killed, on the top level or in timelines.
		/// </summary>
		public static Vector<Tween> getAllTweens()
		{
			Vector<Tween> result = new Vector<Tween>(0, false);
			foreach (object tweens in new List<object>(s_masterList.Values))
			{
				foreach (object item in ToList(tweens))
				{
					Tween tween = item as Tween;
					if (tween != null && !tween.m_killed)
					{
						result.push(tween);
					}
				}
			}
			return result;
		}

		/// <summary>
		/// True while target has a tween that has started and not yet finished.
		/// </summary>
		public static bool isTweening(object target)
		{
			if (target == null)
			{
				return false;
			}
			Array tweens = s_masterList[target] as Array;
			if (tweens == null)
			{
				return false;
			}
			foreach (object item in ToList(tweens))
			{
				Tween tween = item as Tween;
				if (tween != null && !tween.m_killed && tween.m_started && !tween.m_completed && !tween.m_paused)
				{
					return true;
				}
			}
			return false;
		}

		/// <summary>
		/// Starts the tween clock; tweens made before this also work, as the clock starts with
		/// the first tween.
		/// </summary>
		public static void Initialize()
		{
			Timeline root = RootTimeline;
		}

		/// <summary>
		/// Advances every tween by the time of the current frame. Called once per frame.
		/// </summary>
		public static void updateAll()
		{
			double frameTime = RxFrameUpdate.HasStarted() ? RxFrameUpdate.GetFrameTime() : 1.0 / 60.0;
			if (double.IsNaN(frameTime) || frameTime < 0)
			{
				frameTime = 0;
			}
			Timeline root = RootTimeline;
			root.RenderRoot(root.m_childTime + frameTime);
		}

		internal static Timeline RootTimeline
		{
			get
			{
				if (s_root == null)
				{
					s_root = new Timeline(true);
				}
				return s_root;
			}
		}

		private static bool IsInside(object candidate, object parent)
		{
			object current = candidate;
			for (int depth = 0; current != null && depth < 256; depth++)
			{
				object next;
				try
				{
					next = PlayScript.Dynamic.GetMember(current, "parent");
				}
				catch (Exception)
				{
					return false;
				}
				if (next == null)
				{
					return false;
				}
				if (next == parent)
				{
					return true;
				}
				current = next;
			}
			return false;
		}

		// ------------------------------------------------------------------------------------
		//  Rendering
		// ------------------------------------------------------------------------------------

		internal override void Start()
		{
			if (!m_initted)
			{
				Init();
			}
		}

		/// <summary>
		/// Reads the start values and sets up the plugins, then takes the properties over from
		/// other running tweens of the target.
		/// </summary>
		private void Init()
		{
			m_initted = true;
			object target = this.target;
			if (target == null)
			{
				return;
			}
			foreach (string name in GetVarNames(vars))
			{
				if (System.Array.IndexOf(s_reservedNames, name) != -1)
				{
					continue;
				}
				object value = GetVar(vars, name);
				TweenPlugin plugin = TweenPlugin.Create(name);
				if (plugin != null)
				{
					if (plugin.OnInitTween(target, value, this))
					{
						if (m_plugins == null)
						{
							m_plugins = new List<TweenPlugin>();
						}
						m_plugins.Add(plugin);
					}
					continue;
				}
				double end;
				if (TweenPlugin.TryGetNumber(value, out end))
				{
					double start = PSConverter.ToNumber(PlayScript.Dynamic.GetMember(target, name));
					if (value is string)
					{
						end = start + end;
					}
					m_firstProp = new PropTween(target, name, start, end - start, name, false, m_firstProp);
				}
				else
				{
					if (m_sets == null)
					{
						m_sets = new List<KeyValuePair<string, object>>();
					}
					m_sets.Add(new KeyValuePair<string, object>(name, value));
				}
			}
			Overwrite();
		}

		internal override void RenderCycle(double cycleTime, double duration, bool suppressEvents)
		{
			if (!m_initted)
			{
				Init();
			}
			double ratio;
			if (duration == 0 || cycleTime >= duration)
			{
				ratio = 1;
			}
			else if (cycleTime <= 0)
			{
				ratio = 0;
			}
			else
			{
				ratio = Ease(cycleTime, duration);
			}
			if (m_isFrom)
			{
				ratio = 1 - ratio;
			}
			Apply(ratio);
		}

		internal override void ResetForRepeat()
		{
			base.ResetForRepeat();
			if (m_initted)
			{
				Apply(m_isFrom ? 1 : 0);
			}
		}

		internal override void Release()
		{
			object target = this.target;
			if (target == null)
			{
				return;
			}
			Array tweens = s_masterList[target] as Array;
			if (tweens != null)
			{
				int index = tweens.indexOf(this, 0);
				if (index != -1)
				{
					tweens.splice(index, 1);
				}
				if (tweens.length == 0)
				{
					s_masterList.Remove(target);
				}
			}
		}

		/// <summary>
		/// The arguments an ease function takes after (t, b, c, d): the easeParams given, then the
		/// defaults of its parameters (such as the overshoot of Back), 0 where it has none. A
		/// delegate made from another delegate is looked through to the function itself.
		/// </summary>
		private static object[] GetEaseParams(Delegate ease, object easeParams)
		{
			List<object> given = easeParams != null ? ToList(easeParams) : new List<object>();
			if (ease == null)
			{
				return given.ToArray();
			}
			Delegate function = ease;
			while (function.Target is Delegate && function.Method.Name == "Invoke")
			{
				function = (Delegate)function.Target;
			}
			System.Reflection.ParameterInfo[] parameters = function.Method.GetParameters();
			int extra = System.Math.Max(0, parameters.Length - 4);
			object[] result = new object[System.Math.Max(extra, given.Count)];
			for (int i = 0; i < result.Length; i++)
			{
				if (i < given.Count)
				{
					result[i] = given[i];
				}
				else if (parameters[4 + i].HasDefaultValue)
				{
					result[i] = parameters[4 + i].DefaultValue;
				}
				else
				{
					result[i] = 0.0;
				}
			}
			return result;
		}

		private double Ease(double time, double duration)
		{
			if (m_ease4 != null)
			{
				return m_ease4(time, 0, 1, duration);
			}
			if (m_ease5 != null && m_easeParams.Length >= 1)
			{
				return m_ease5(time, 0, 1, duration, PSConverter.ToNumber(m_easeParams[0]));
			}
			if (m_ease6 != null && m_easeParams.Length >= 2)
			{
				return m_ease6(time, 0, 1, duration, PSConverter.ToNumber(m_easeParams[0]), PSConverter.ToNumber(m_easeParams[1]));
			}
			if (m_ease == null)
			{
				// Default: quadratic ease out.
				double t = time / duration;
				return -t * (t - 2);
			}
			object[] args = new object[4 + m_easeParams.Length];
			args[0] = time;
			args[1] = 0.0;
			args[2] = 1.0;
			args[3] = duration;
			System.Array.Copy(m_easeParams, 0, args, 4, m_easeParams.Length);
			return PSConverter.ToNumber(s_easeInvoker.InvokeOverflow(m_ease, args));
		}

		private void Apply(double ratio)
		{
			object target = this.target;
			for (PropTween prop = m_firstProp; prop != null; prop = prop.nextNode)
			{
				PlayScript.Dynamic.SetMember(target, prop.property, prop.start + prop.change * ratio);
			}
			if (m_plugins != null)
			{
				foreach (TweenPlugin plugin in m_plugins)
				{
					plugin.SetRatio(ratio);
				}
			}
			if (m_sets != null && ratio >= 1)
			{
				foreach (KeyValuePair<string, object> set in m_sets)
				{
					PlayScript.Dynamic.SetMember(target, set.Key, set.Value);
				}
			}
		}

		/// <summary>
		/// Names of the target properties this tween drives.
		/// </summary>
		private List<string> GetPropertyNames()
		{
			List<string> names = new List<string>();
			for (PropTween prop = m_firstProp; prop != null; prop = prop.nextNode)
			{
				names.Add(prop.property);
			}
			if (m_plugins != null)
			{
				foreach (TweenPlugin plugin in m_plugins)
				{
					names.AddRange(plugin.OverwriteProps);
				}
			}
			if (m_sets != null)
			{
				foreach (KeyValuePair<string, object> set in m_sets)
				{
					names.Add(set.Key);
				}
			}
			return names;
		}

		private bool HasProperties()
		{
			return m_firstProp != null || (m_plugins != null && m_plugins.Count > 0) || (m_sets != null && m_sets.Count > 0);
		}

		/// <summary>
		/// Stops driving the named properties.
		/// </summary>
		private void KillProps(List<string> names)
		{
			PropTween prop = m_firstProp;
			PropTween previous = null;
			while (prop != null)
			{
				PropTween next = prop.nextNode;
				if (names.Contains(prop.property))
				{
					if (previous == null)
					{
						m_firstProp = next;
					}
					else
					{
						previous.nextNode = next;
					}
					if (next != null)
					{
						next.prevNode = previous;
					}
				}
				else
				{
					previous = prop;
				}
				prop = next;
			}
			if (m_plugins != null)
			{
				for (int i = m_plugins.Count - 1; i >= 0; i--)
				{
					if (m_plugins[i].KillProps(names))
					{
						m_plugins.RemoveAt(i);
					}
				}
			}
			if (m_sets != null)
			{
				m_sets.RemoveAll(delegate(KeyValuePair<string, object> set) { return names.Contains(set.Key); });
			}
		}

		/// <summary>
		/// Takes this tween's properties away from the other running tweens of the target.
		/// </summary>
		private void Overwrite()
		{
			if (!HasProperties())
			{
				return;
			}
			Array tweens = s_masterList[this.target] as Array;
			if (tweens == null)
			{
				return;
			}
			List<string> names = GetPropertyNames();
			foreach (object item in ToList(tweens))
			{
				Tween other = item as Tween;
				if (other == null || other == this || other.m_killed || !other.m_initted || !other.m_started || other.m_completed)
				{
					continue;
				}
				if (!other.HasProperties())
				{
					continue;
				}
				other.KillProps(names);
				if (!other.HasProperties())
				{
					other.kill();
				}
			}
		}
	}
}
