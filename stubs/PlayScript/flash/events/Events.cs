// Stands in for the PlayScript runtime (flash API): the event classes of flash.events that the
// runtime dispatches or the game creates. The type strings are the ones the PlayScript runtime
// uses (several differ from the browser player's, e.g. TimerEvent.TIMER is "TIMER").
using System;

namespace flash.events
{
	public class ErrorEvent : Event
	{
		public const string ERROR = "error";

		public string text;
		private readonly int m_errorID;

		public ErrorEvent(string type, bool bubbles = false, bool cancelable = false, string text = "", int id = 0) : base(type, bubbles, cancelable)
		{
			this.text = text;
			m_errorID = id;
		}

		public int errorID
		{
			get { return m_errorID; }
		}

		public override Event clone()
		{
			return new ErrorEvent(type, bubbles, cancelable, text, m_errorID);
		}

		public override string toString()
		{
			return formatToString(GetType().Name, "type", "bubbles", "cancelable", "text");
		}
	}

	public class IOErrorEvent : ErrorEvent
	{
		public const string IO_ERROR = "ioError";

		public IOErrorEvent(string type, bool bubbles = false, bool cancelable = false, string text = "", int id = 0) : base(type, bubbles, cancelable, text, id)
		{
		}

		public override Event clone()
		{
			return new IOErrorEvent(type, bubbles, cancelable, text, errorID);
		}
	}

	public class SecurityErrorEvent : ErrorEvent
	{
		public const string SECURITY_ERROR = "SecurityErrorEvent";

		public SecurityErrorEvent(string type, bool bubbles = false, bool cancelable = false, string text = "", int id = 0) : base(type, bubbles, cancelable, text, id)
		{
		}

		public override Event clone()
		{
			return new SecurityErrorEvent(type, bubbles, cancelable, text, errorID);
		}
	}

	public class AsyncErrorEvent : ErrorEvent
	{
		/// <summary>
		/// Takes no error object and has no error property, unlike Flash's AsyncErrorEvent, whose
		/// constructor takes an Error and exposes it.
		/// </summary>
		public AsyncErrorEvent(string type, bool bubbles = false, bool cancelable = false, string text = "") : base(type, bubbles, cancelable, text)
		{
		}

		public override Event clone()
		{
			return new AsyncErrorEvent(type, bubbles, cancelable, text);
		}
	}

	public class MouseEvent : Event
	{
		public const string CLICK = "click";
		public const string MOUSE_DOWN = "mouseDown";
		public const string MOUSE_MOVE = "mouseMove";
		public const string MOUSE_OUT = "mouseOut";
		public const string MOUSE_OVER = "mouseOver";
		public const string MOUSE_UP = "mouseUp";
		public const string MOUSE_WHEEL = "mouseWheel";
		public const string RIGHT_CLICK = "rightClick";
		public const string RIGHT_MOUSE_DOWN = "rightMouseDown";
		public const string RIGHT_MOUSE_UP = "rightMouseUp";
		public const string ROLL_OUT = "rollOut";
		public const string ROLL_OVER = "rollOver";

		private readonly double m_stageX;
		private readonly double m_stageY;
		public int delta;

		/// <summary>
		/// The fourth and fifth arguments set stageX and stageY directly, whereas in Flash they are
		/// localX and localY and the stage position is worked out from the target. The remaining
		/// arguments also differ: Flash's constructor takes relatedObject and the modifier key
		/// flags before delta, and this stub has none of them.
		/// </summary>
		public MouseEvent(string type, bool bubbles = true, bool cancelable = false, double stageX = 0, double stageY = 0, int delta = 0)
			: base(type, bubbles, cancelable)
		{
			m_stageX = stageX;
			m_stageY = stageY;
			this.delta = delta;
		}

		/// <summary>Where the mouse is on the stage.</summary>
		public double stageX
		{
			get { return m_stageX; }
		}

		public double stageY
		{
			get { return m_stageY; }
		}

		public override Event clone()
		{
			return new MouseEvent(type, bubbles, cancelable, m_stageX, m_stageY, delta);
		}

		public override string toString()
		{
			return formatToString("MouseEvent", "type", "bubbles", "cancelable", "stageX", "stageY", "delta");
		}
	}

	public class KeyboardEvent : Event
	{
		public const string KEY_DOWN = "keyDown";
		public const string KEY_UP = "keyUp";

		public uint keyCode;

		/// <summary>
		/// The fourth argument here is the key code, whereas Flash's constructor takes
		/// charCodeValue fourth and keyCodeValue fifth. This class also has no charCode,
		/// keyLocation or modifier key flags.
		/// </summary>
		public KeyboardEvent(string type, bool bubbles = true, bool cancelable = false, uint keyCodeValue = 0) : base(type, bubbles, cancelable)
		{
			keyCode = keyCodeValue;
		}

		public override Event clone()
		{
			return new KeyboardEvent(type, bubbles, cancelable, keyCode);
		}

		public override string toString()
		{
			return formatToString("KeyboardEvent", "type", "bubbles", "cancelable", "keyCode");
		}
	}

	public class TimerEvent : Event
	{
		public const string TIMER = "TIMER";
		public const string TIMER_COMPLETE = "TIMER_COMPLETE";

		public TimerEvent(string type, bool bubbles = false, bool cancelable = false) : base(type, bubbles, cancelable)
		{
		}

		/// <summary>Asks for a redraw after this event; the frame loop redraws every frame anyway.</summary>
		public void updateAfterEvent()
		{
		}

		public override Event clone()
		{
			return new TimerEvent(type, bubbles, cancelable);
		}
	}

	public class ProgressEvent : Event
	{
		public const string SOCKET_DATA = "socketData";

		public double bytesLoaded;
		public double bytesTotal;

		public ProgressEvent(string type, bool bubbles = false, bool cancelable = false, double bytesLoaded = 0, double bytesTotal = 0) : base(type, bubbles, cancelable)
		{
			this.bytesLoaded = bytesLoaded;
			this.bytesTotal = bytesTotal;
		}

		public override Event clone()
		{
			return new ProgressEvent(type, bubbles, cancelable, bytesLoaded, bytesTotal);
		}
	}

	public class HTTPStatusEvent : Event
	{
		public const string HTTP_STATUS = "HttpStatusEvent";

		private readonly int m_status;

		public HTTPStatusEvent(string type, bool bubbles = false, bool cancelable = false, int status = 0) : base(type, bubbles, cancelable)
		{
			m_status = status;
		}

		public int status
		{
			get { return m_status; }
		}

		public override Event clone()
		{
			return new HTTPStatusEvent(type, bubbles, cancelable, m_status);
		}
	}

	public class NetStatusEvent : Event
	{
		public _root.Object info;

		public NetStatusEvent(string type, bool bubbles = false, bool cancelable = false, _root.Object info = null) : base(type, bubbles, cancelable)
		{
			this.info = info;
		}

		public override Event clone()
		{
			return new NetStatusEvent(type, bubbles, cancelable, info);
		}
	}

	public class StatusEvent : Event
	{
		public const string STATUS = "status";

		public string code;
		public string level;

		public StatusEvent(string type, bool bubbles = false, bool cancelable = false, string code = "", string level = "") : base(type, bubbles, cancelable)
		{
			this.code = code;
			this.level = level;
		}

		public override Event clone()
		{
			return new StatusEvent(type, bubbles, cancelable, code, level);
		}

		public override string toString()
		{
			return formatToString("StatusEvent", "type", "bubbles", "cancelable", "code", "level");
		}
	}

	/// <summary>Sent by NativeApplication when the application is paused (state true) or resumed (false).</summary>
	public class PauseEvent : Event
	{
		public const string PAUSE = "pause";

		public bool state;

		public PauseEvent(string type, bool bubbles = false, bool cancelable = false, bool state = false) : base(type, bubbles, cancelable)
		{
			this.state = state;
		}

		public override Event clone()
		{
			return new PauseEvent(type, bubbles, cancelable, state);
		}
	}

	/// <summary>Sent to LoaderInfo.uncaughtErrorEvents when an error escapes the game's code; error is the thrown object.</summary>
	public class UncaughtErrorEvent : ErrorEvent
	{
		public const string UNCAUGHT_ERROR = "UncaughtErrorEvent";

		private readonly object m_error;

		public UncaughtErrorEvent(string type = UNCAUGHT_ERROR, bool bubbles = true, bool cancelable = true, object error_in = null) : base(type, bubbles, cancelable)
		{
			m_error = error_in;
		}

		public object error
		{
			get { return m_error; }
		}

		public override Event clone()
		{
			return new UncaughtErrorEvent(type, bubbles, cancelable, m_error);
		}
	}

	/// <summary>The dispatcher that LoaderInfo.uncaughtErrorEvents hands out.</summary>
	public class UncaughtErrorEvents : EventDispatcher
	{
	}

	/// <summary>
	/// Sent by NativeApplication for an exception that a task left unobserved; error is an Array of
	/// the message, the exception's type name and its stack trace.
	/// </summary>
	public class UnobservedErrorEvent : Event
	{
		public const string UNOBSERVED_ERROR = "UnobservedErrorEvent";

		private readonly object m_error;

		public UnobservedErrorEvent(string type = UNOBSERVED_ERROR, bool bubbles = false, bool cancelable = false, object error = null) : base(type, bubbles, cancelable)
		{
			m_error = error;
		}

		public object error
		{
			get { return m_error; }
		}

		public override Event clone()
		{
			return new UnobservedErrorEvent(type, bubbles, cancelable, m_error);
		}
	}

	/// <summary>Sent by NativeApplication when a local notification arrives; launchedApp tells whether it started the application.</summary>
	public class LocalNotificationEvent : Event
	{
		public string id;
		public bool launchedApp;

		public LocalNotificationEvent(string type, bool bubbles = false, bool cancelable = false, string id = null, bool launchedApp = false) : base(type, bubbles, cancelable)
		{
			this.id = id;
			this.launchedApp = launchedApp;
		}

		public override Event clone()
		{
			return new LocalNotificationEvent(type, bubbles, cancelable, id, launchedApp);
		}
	}
}
