// Stands in for the PlayScript runtime (flash API): flash.events.EventDispatcher and
// IEventDispatcher. Listeners are kept per type with their priority, capture flag and (for weak
// listeners) only a weak reference to the object whose method they call; dispatchEvent runs the
// capture, target and bubbling phases through the display list (DisplayObject.parent).
using System;
using System.Collections.Concurrent;
using System.Collections.Generic;
using System.Linq.Expressions;
using System.Reflection;
using System.Runtime.CompilerServices;

namespace flash.events
{
	public interface IEventDispatcher
	{
		void addEventListener(string type, Delegate listener, bool useCapture = false, int priority = 0, bool useWeakReference = false);
		void removeEventListener(string type, Delegate listener, bool useCapture = false);
		bool dispatchEvent(Event @event);
		bool hasEventListener(string type);
	}

	public class EventDispatcher : _root.Object, IEventDispatcher
	{
		/// <summary>One registered listener.</summary>
		private sealed class Listener
		{
			public Delegate Strong;            // held strongly (normal listeners, static methods, closures)
			public WeakReference WeakTarget;   // weak listeners: the object whose method is called
			public MethodInfo Method;
			public Type DelegateType;
			public bool UseCapture;
			public int Priority;

			public bool IsAlive
			{
				get { return Strong != null || WeakTarget.Target != null; }
			}

			public Delegate GetDelegate()
			{
				if (Strong != null) return Strong;
				object target = WeakTarget.Target;
				return target == null ? null : Delegate.CreateDelegate(DelegateType, target, Method);
			}

			public bool Matches(Delegate d, bool useCapture)
			{
				if (UseCapture != useCapture) return false;
				if (Strong != null) return Strong.Equals(d);
				return d.GetType() == DelegateType && d.Method == Method && ReferenceEquals(d.Target, WeakTarget.Target);
			}
		}

		private readonly object m_target;
		private Dictionary<string, List<Listener>> m_listeners;

		public EventDispatcher(IEventDispatcher target = null)
		{
			m_target = target;
		}

		public virtual void addEventListener(string type, Delegate listener, bool useCapture = false, int priority = 0, bool useWeakReference = false)
		{
			if (listener == null)
			{
				throw new _root.TypeError("Parameter listener must be non-null.");
			}
			if (m_listeners == null) m_listeners = new Dictionary<string, List<Listener>>();
			List<Listener> list;
			if (!m_listeners.TryGetValue(type, out list))
			{
				list = new List<Listener>();
				m_listeners[type] = list;
			}
			else
			{
				list.RemoveAll(l => !l.IsAlive);
				foreach (Listener l in list)
				{
					if (l.Matches(listener, useCapture)) return;
				}
			}
			var entry = new Listener { UseCapture = useCapture, Priority = priority };
			// A compiler-made closure lives only through its delegate, so it is always held strongly.
			object target = listener.Target;
			if (useWeakReference && target != null && listener.GetInvocationList().Length == 1 &&
				!target.GetType().IsDefined(typeof(CompilerGeneratedAttribute), false))
			{
				entry.WeakTarget = new WeakReference(target);
				entry.Method = listener.Method;
				entry.DelegateType = listener.GetType();
			}
			else
			{
				entry.Strong = listener;
			}
			// Higher priorities first; equal priorities in the order they were added.
			int index = list.Count;
			while (index > 0 && list[index - 1].Priority < priority) index--;
			list.Insert(index, entry);
			OnListenerAdded(type);
		}

		public void addEventListener<T>(string type, Action<T> listener, bool useCapture = false, int priority = 0, bool useWeakReference = false)
		{
			addEventListener(type, (Delegate)listener, useCapture, priority, useWeakReference);
		}

		public virtual void removeEventListener(string type, Delegate listener, bool useCapture = false)
		{
			List<Listener> list;
			if (listener == null || m_listeners == null || !m_listeners.TryGetValue(type, out list)) return;
			for (int i = 0; i < list.Count; i++)
			{
				if (list[i].Matches(listener, useCapture))
				{
					// Dispatches in progress hold their own copy of the list.
					list.RemoveAt(i);
					break;
				}
			}
			list.RemoveAll(l => !l.IsAlive);
			if (list.Count == 0)
			{
				m_listeners.Remove(type);
				OnListenersRemoved(type);
			}
		}

		public void removeEventListener<T>(string type, Action<T> listener, bool useCapture = false)
		{
			removeEventListener(type, (Delegate)listener, useCapture);
		}

		public virtual bool hasEventListener(string type)
		{
			List<Listener> list;
			if (type == null || m_listeners == null || !m_listeners.TryGetValue(type, out list)) return false;
			foreach (Listener l in list)
			{
				if (l.IsAlive) return true;
			}
			return false;
		}

		public virtual bool dispatchEvent(Event @event)
		{
			if (@event == null)
			{
				throw new _root.TypeError("Parameter event must be non-null.");
			}
			object target = m_target ?? this;
			@event.ResetForDispatch(target);

			EventDispatcher parent = GetEventParent();
			if (parent == null)
			{
				// No display list ancestors: only the target phase.
				InvokeListeners(@event, false);
			}
			else
			{
				var path = new List<EventDispatcher>();
				for (EventDispatcher d = parent; d != null; d = d.GetEventParent()) path.Add(d);
				// Capture phase, from the root down to the parent.
				for (int i = path.Count - 1; i >= 0 && !@event.m_stopPropagation; i--)
				{
					path[i].InvokeListeners(@event, true);
				}
				if (!@event.m_stopPropagation)
				{
					InvokeListeners(@event, false);
				}
				if (@event.bubbles)
				{
					for (int i = 0; i < path.Count && !@event.m_stopPropagation; i++)
					{
						path[i].InvokeListeners(@event, false);
					}
				}
			}
			@event.m_currentTarget = null;
			return !@event.isDefaultPrevented();
		}

		/// <summary>Prints the listeners of every type to the console.</summary>
		public void dumpListeners()
		{
			if (m_listeners == null)
			{
				Console.WriteLine(GetType().Name + ": no listeners");
				return;
			}
			foreach (var pair in m_listeners)
			{
				foreach (Listener l in pair.Value)
				{
					Delegate d = l.GetDelegate();
					if (d == null) continue;
					Console.WriteLine(GetType().Name + ": " + pair.Key + " -> " +
						(d.Method.DeclaringType != null ? d.Method.DeclaringType.FullName + "." : "") + d.Method.Name +
						" priority=" + l.Priority + (l.UseCapture ? " capture" : "") + (l.Strong == null ? " weak" : ""));
				}
			}
		}

		public override string toString()
		{
			return "[object " + GetType().Name + "]";
		}

		/// <summary>The next object up the display list (null for objects that are not on it).</summary>
		internal virtual EventDispatcher GetEventParent()
		{
			return null;
		}

		/// <summary>Called after a listener for the type was added.</summary>
		internal virtual void OnListenerAdded(string type)
		{
		}

		/// <summary>Called after the last listener for the type was removed.</summary>
		internal virtual void OnListenersRemoved(string type)
		{
		}

		internal void InvokeListeners(Event @event, bool capture)
		{
			List<Listener> list;
			if (m_listeners == null || !m_listeners.TryGetValue(@event.type, out list) || list.Count == 0) return;
			Listener[] snapshot = list.ToArray();
			@event.m_currentTarget = m_target ?? this;
			foreach (Listener l in snapshot)
			{
				if (l.UseCapture != capture) continue;
				Delegate d = l.GetDelegate();
				if (d == null) continue;
				Invoke(d, @event);
				if (@event.m_stopImmediatePropagation) break;
			}
		}

		// --- calling a listener of any delegate type -----------------------------------------------

		private static readonly ConcurrentDictionary<Type, Action<Delegate, Event>> s_invokers = new ConcurrentDictionary<Type, Action<Delegate, Event>>();

		internal static void Invoke(Delegate listener, Event @event)
		{
			var common = listener as Action<Event>;
			if (common != null)
			{
				common(@event);
				return;
			}
			s_invokers.GetOrAdd(listener.GetType(), BuildInvoker)(listener, @event);
		}

		private static Action<Delegate, Event> BuildInvoker(Type delegateType)
		{
			MethodInfo invoke = delegateType.GetMethod("Invoke");
			ParameterInfo[] parameters = invoke == null ? null : invoke.GetParameters();
			if (parameters == null || parameters.Length > 1)
			{
				return (d, e) => d.DynamicInvoke(e);
			}
			ParameterExpression dParam = Expression.Parameter(typeof(Delegate), "d");
			ParameterExpression eParam = Expression.Parameter(typeof(Event), "e");
			Expression call;
			if (parameters.Length == 0)
			{
				call = Expression.Invoke(Expression.Convert(dParam, delegateType));
			}
			else
			{
				call = Expression.Invoke(Expression.Convert(dParam, delegateType), Expression.Convert(eParam, parameters[0].ParameterType));
			}
			return Expression.Lambda<Action<Delegate, Event>>(call, dParam, eParam).Compile();
		}
	}
}
