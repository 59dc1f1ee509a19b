/*
 * Defines a custom mouse event with an optional related object and duration, created non-bubbling
 * and non-cancelable. Its type constants are plain strings matched by Flash event dispatch, and
 * RxMouse dispatches RIGHT_MOUSE_DOWN through its own dispatcher.
 */
using System;
using flash.events;

namespace engine.core
{
	public class RxMouseEvent : Event
	{
		#region constants

		public const String ROLL_OVER = "rollOver";
		public const String ROLL_OUT = "rollOut";
		public const String CLICK = "click";
		public const String LONG_CLICK = "longClick";
		public const String MOUSE_DOWN = "mouseDown";
		public const String MOUSE_UP = "mouseUp";
		public const String RIGHT_MOUSE_DOWN = "rightMouseDown";
		public const String WHEEL = "wheel";
		public const String SCROLLER_CLICK = "scrollerClick";

		#endregion constants

		#region variables

		Object m_relatedObject;
		double m_duration;

		#endregion variables

		#region getters and setters

		public virtual Object relatedObject
		{
			get { return m_relatedObject; }
		}

		public virtual double duration
		{
			get { return m_duration; }
		}

		#endregion getters and setters

		public RxMouseEvent(String type, Object relatedObject, double duration = 0) : base(type, false, false)
		{
			m_relatedObject = relatedObject;
			m_duration = duration; 
		}

		#region inherited

		public override Event clone()
		{
			// The copy keeps the type and related object, but its duration is 0.
			return new RxMouseEvent(type, m_relatedObject, 0);
		}

		#endregion inherited
	}
}
