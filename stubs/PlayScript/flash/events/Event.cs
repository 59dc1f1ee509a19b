// Stands in for the PlayScript runtime (flash API): flash.events.Event, the base of every event
// object. The type strings are the ones the PlayScript runtime uses.
using System;

namespace flash.events
{
	public class Event : _root.Object
	{
		public const string ACTIVATE = "activate";
		public const string ADDED_TO_STAGE = "addedToStage";
		public const string CHANGE = "change";
		public const string CLOSE = "close";
		public const string COMPLETE = "complete";
		public const string CONNECT = "connect";
		public const string CONTEXT3D_CREATE = "context3DCreate";
		public const string DEACTIVATE = "deactivate";
		public const string ENTER_FRAME = "enterFrame";
		public const string EXITING = "exiting";
		public const string OPEN = "open";
		public const string REMOVED_FROM_STAGE = "removedFromStage";
		public const string RESIZE = "resize";
		public const string SOUND_COMPLETE = "soundComplete";
		public const string TEXTURE_READY = "textureReady";

		private readonly string m_type;
		private readonly bool m_bubbles;
		private readonly bool m_cancelable;
		internal object m_target;
		internal object m_currentTarget;
		internal bool m_stopPropagation;
		internal bool m_stopImmediatePropagation;
		internal bool m_defaultPrevented;

		public Event(string type, bool bubbles = false, bool cancelable = false)
		{
			m_type = type;
			m_bubbles = bubbles;
			m_cancelable = cancelable;
		}

		public string type
		{
			get { return m_type; }
		}

		public bool bubbles
		{
			get { return m_bubbles; }
		}

		public bool cancelable
		{
			get { return m_cancelable; }
		}

		/// <summary>The object the event was dispatched to.</summary>
		public object target
		{
			get { return m_target; }
		}

		/// <summary>The object whose listeners are being called.</summary>
		public object currentTarget
		{
			get { return m_currentTarget; }
		}

		public virtual Event clone()
		{
			return new Event(m_type, m_bubbles, m_cancelable);
		}

		/// <summary>
		/// Of Flash's three propagation controls, this class has only this one; stopPropagation and
		/// preventDefault are absent.
		/// </summary>
		public void stopImmediatePropagation()
		{
			m_stopPropagation = true;
			m_stopImmediatePropagation = true;
		}

		/// <summary>
		/// Internal here, while Flash makes isDefaultPrevented public, so game code cannot call it.
		/// </summary>
		internal bool isDefaultPrevented()
		{
			return m_defaultPrevented;
		}

		/// <summary>"[ClassName name=value ...]" with the named properties of this event.</summary>
		internal string formatToString(string className, params string[] arguments)
		{
			var sb = new System.Text.StringBuilder();
			sb.Append('[').Append(className);
			if (arguments != null)
			{
				foreach (string name in arguments)
				{
					object value = this[name];
					sb.Append(' ').Append(name).Append('=');
					if (value is string)
					{
						sb.Append('"').Append((string)value).Append('"');
					}
					else if (value is bool)
					{
						sb.Append((bool)value ? "true" : "false");
					}
					else
					{
						sb.Append(value == null ? "null" : Convert.ToString(value, System.Globalization.CultureInfo.InvariantCulture));
					}
				}
			}
			sb.Append(']');
			return sb.ToString();
		}

		public override string toString()
		{
			return formatToString(GetType().Name, "type", "bubbles", "cancelable");
		}

		internal void ResetForDispatch(object target)
		{
			m_target = target;
			m_currentTarget = null;
			m_stopPropagation = false;
			m_stopImmediatePropagation = false;
		}
	}

}
