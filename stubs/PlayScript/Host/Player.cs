// Stands in for the PlayScript runtime (Android host): PlayScript.Player, which runs an
// application's main class on a Stage. It makes the Stage, creates the main class, adds it to
// the Stage (so it gets addedToStage), and on each frame runs the queued actions (within
// MaxLoadQueueTime milliseconds), fires the due timers, finishes sounds that have played and
// sends enterFrame. The view that hosts it passes on the keys and touches it gets: a touch is the
// mouse of the Stage (stage mouseX/mouseY), with mouseDown, mouseMove and mouseUp sent to the
// top-most InteractiveObject under it (the Stage when there is none) and bubbling, and click when
// it goes up on the object it went down on.
// An error escaping the game's code during a frame goes to the main class's
// loaderInfo.uncaughtErrorEvents when something listens there, and is thrown on otherwise.
using System;
using flash.display;
using flash.events;

namespace PlayScript
{
	public class Player
	{
		/// <summary>Milliseconds per frame spent running queued actions (loads finishing, network replies ...).</summary>
		public static double MaxLoadQueueTime = 20;

		private readonly Stage m_stage;
		private DisplayObject m_main;
		private InteractiveObject m_mouseDownTarget;

		public Player(int width, int height)
		{
			m_stage = new Stage(width, height);
			flash.system.Capabilities.screenResolutionX = width;
			flash.system.Capabilities.screenResolutionY = height;
		}

		public Stage stage
		{
			get { return m_stage; }
		}

		/// <summary>The instance of the main class.</summary>
		public DisplayObject main
		{
			get { return m_main; }
		}

		/// <summary>Creates the main class and puts it on the Stage.</summary>
		public DisplayObject LoadClass(Type mainClass)
		{
			if (mainClass == null) throw new ArgumentNullException("mainClass");
			var main = (DisplayObject)Activator.CreateInstance(mainClass);
			var info = new LoaderInfo();
			info.m_content = main;
			main.m_loaderInfo = info;
			m_main = main;
			m_stage.addChild(main);
			return main;
		}

		/// <summary>Runs one frame.</summary>
		public void OnFrame()
		{
			flash.desktop.NativeApplication.RunQueuedActions(MaxLoadQueueTime, Report);
			flash.utils.Timer.FireDueTimers(Report);
			flash.media.SoundChannel.SendCompletions(Report);
			DisplayObject.Broadcast(Event.ENTER_FRAME, Report);
		}

		// --- input -----------------------------------------------------------------------------------

		public void OnKeyDown(uint keyCode)
		{
			Guard(() => (m_stage.focus ?? m_stage).dispatchEvent(new KeyboardEvent(KeyboardEvent.KEY_DOWN, true, false, keyCode)));
		}

		public void OnKeyUp(uint keyCode)
		{
			Guard(() => (m_stage.focus ?? m_stage).dispatchEvent(new KeyboardEvent(KeyboardEvent.KEY_UP, true, false, keyCode)));
		}

		public void OnMouseDown(float x, float y)
		{
			m_mouseDownTarget = SendMouseEvent(MouseEvent.MOUSE_DOWN, x, y);
		}

		public void OnMouseMove(float x, float y)
		{
			SendMouseEvent(MouseEvent.MOUSE_MOVE, x, y);
		}

		public void OnMouseUp(float x, float y)
		{
			InteractiveObject target = SendMouseEvent(MouseEvent.MOUSE_UP, x, y);
			if (target == m_mouseDownTarget)
			{
				Guard(() => target.dispatchEvent(new MouseEvent(MouseEvent.CLICK, true, false, x, y)));
			}
			m_mouseDownTarget = null;
		}

		/// <summary>Moves the mouse to (x, y) and sends the event to what is under it; returns that.</summary>
		private InteractiveObject SendMouseEvent(string type, float x, float y)
		{
			m_stage.m_mouseX = x;
			m_stage.m_mouseY = y;
			InteractiveObject target;
			HitTest(m_stage, new flash.geom.Point(x, y), out target);
			target = target ?? m_stage;
			Guard(() => target.dispatchEvent(new MouseEvent(type, true, false, x, y)));
			return target;
		}

		/// <summary>
		/// Whether the point (on the Stage) is on what d or its children show; target is then the top-most
		/// InteractiveObject there that takes the mouse (a container with mouseChildren off stands for its children).
		/// </summary>
		private static bool HitTest(DisplayObject d, flash.geom.Point point, out InteractiveObject target)
		{
			target = null;
			if (!d.visible)
			{
				return false;
			}
			bool hit = false;
			var container = d as DisplayObjectContainer;
			if (container != null)
			{
				for (int i = container.m_children.Count - 1; i >= 0 && target == null; i--)
				{
					InteractiveObject childTarget;
					hit |= HitTest(container.m_children[i], point, out childTarget);
					target = childTarget;
				}
				if (!container.mouseChildren)
				{
					target = null;
				}
			}
			if (!hit)
			{
				flash.geom.Point local = d.globalToLocal(point);
				hit = (container != null ? container.GetOwnContentBounds() : d.GetContentBounds()).contains(local.x, local.y);
			}
			var interactive = d as InteractiveObject;
			if (hit && target == null && interactive != null && interactive.mouseEnabled)
			{
				target = interactive;
			}
			return hit;
		}

		// --- errors ------------------------------------------------------------------------------------

		private void Guard(Action action)
		{
			try
			{
				action();
			}
			catch (Exception e)
			{
				Report(e);
			}
		}

		/// <summary>Hands an error to uncaughtErrorEvents; throws it on when nothing listens there.</summary>
		private void Report(Exception error)
		{
			UncaughtErrorEvents target = m_main != null && m_main.m_loaderInfo != null ? m_main.m_loaderInfo.uncaughtErrorEvents : null;
			if (target == null || !target.hasEventListener(UncaughtErrorEvent.UNCAUGHT_ERROR))
			{
				System.Runtime.ExceptionServices.ExceptionDispatchInfo.Capture(error).Throw();
			}
			target.dispatchEvent(new UncaughtErrorEvent(UncaughtErrorEvent.UNCAUGHT_ERROR, true, true, error));
		}
	}
}
