// Stands in for the PlayScript runtime (Android host): PlayScript.Player, which runs an
// application's main class on a Stage. It makes the Stage, creates the main class, adds it to
// the Stage (so it gets addedToStage), and on each frame runs the queued actions (within
// MaxLoadQueueTime milliseconds), fires the due timers, finishes sounds that have played and
// sends enterFrame. The view that hosts it passes on its size and the touches and keys it gets.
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
		private InteractiveObject m_overTarget;
		private int m_frameCount;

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

		/// <summary>Frames run so far.</summary>
		public int FrameCount
		{
			get { return m_frameCount; }
		}

		/// <summary>Creates the main class and puts it on the Stage.</summary>
		public DisplayObject LoadClass(Type mainClass)
		{
			if (mainClass == null) throw new ArgumentNullException("mainClass");
			var main = (DisplayObject)Activator.CreateInstance(mainClass);
			var info = new LoaderInfo();
			info.m_content = main;
			info.m_url = "app:/" + mainClass.Name;
			info.m_width = m_stage.stageWidth;
			info.m_height = m_stage.stageHeight;
			main.m_loaderInfo = info;
			m_main = main;
			m_stage.addChild(main);
			return main;
		}

		/// <summary>Runs one frame.</summary>
		public void OnFrame()
		{
			m_frameCount++;
			flash.desktop.NativeApplication.RunQueuedActions(MaxLoadQueueTime, Report);
			flash.utils.Timer.FireDueTimers(Report);
			flash.media.SoundChannel.SendCompletions(Report);
			DisplayObject.Broadcast(Event.ENTER_FRAME, Report);
		}

		/// <summary>The view's new size.</summary>
		public void OnResize(int width, int height)
		{
			flash.system.Capabilities.screenResolutionX = width;
			flash.system.Capabilities.screenResolutionY = height;
			Guard(() => m_stage.SetSize(width, height));
		}

		// --- input -----------------------------------------------------------------------------------

		public void OnMouseDown(double x, double y)
		{
			Guard(() =>
			{
				InteractiveObject target = MoveMouse(x, y);
				m_mouseDownTarget = target;
				Send(target, MouseEvent.MOUSE_DOWN, x, y, true);
			});
		}

		public void OnMouseMove(double x, double y, bool buttonDown)
		{
			Guard(() =>
			{
				InteractiveObject target = MoveMouse(x, y);
				Send(target, MouseEvent.MOUSE_MOVE, x, y, buttonDown);
			});
		}

		public void OnMouseUp(double x, double y)
		{
			Guard(() =>
			{
				InteractiveObject target = MoveMouse(x, y);
				Send(target, MouseEvent.MOUSE_UP, x, y, false);
				if (target == m_mouseDownTarget) Send(target, MouseEvent.CLICK, x, y, false);
				m_mouseDownTarget = null;
			});
		}

		public void OnMouseWheel(double x, double y, int delta)
		{
			Guard(() =>
			{
				InteractiveObject target = MoveMouse(x, y);
				var e = new MouseEvent(MouseEvent.MOUSE_WHEEL, true, false, double.NaN, double.NaN, null, false, false, false, false, delta);
				SendMouse(target, e, x, y);
			});
		}

		public void OnKeyDown(uint keyCode, uint charCode = 0)
		{
			Guard(() => (m_stage.focus ?? (InteractiveObject)m_stage).dispatchEvent(new KeyboardEvent(KeyboardEvent.KEY_DOWN, true, false, charCode, keyCode)));
		}

		public void OnKeyUp(uint keyCode, uint charCode = 0)
		{
			Guard(() => (m_stage.focus ?? (InteractiveObject)m_stage).dispatchEvent(new KeyboardEvent(KeyboardEvent.KEY_UP, true, false, charCode, keyCode)));
		}

		/// <summary>Moves the mouse to a stage point, sending mouseOut/mouseOver when the object under it changes.</summary>
		private InteractiveObject MoveMouse(double x, double y)
		{
			m_stage.m_mouseX = x;
			m_stage.m_mouseY = y;
			InteractiveObject target = m_stage.HitTest(x, y) ?? m_stage;
			if (target != m_overTarget)
			{
				InteractiveObject old = m_overTarget;
				m_overTarget = target;
				if (old != null) Send(old, MouseEvent.MOUSE_OUT, x, y, false);
				Send(target, MouseEvent.MOUSE_OVER, x, y, false);
			}
			return target;
		}

		private void Send(InteractiveObject target, string type, double x, double y, bool buttonDown)
		{
			SendMouse(target, new MouseEvent(type, true, false, double.NaN, double.NaN, null, false, false, false, buttonDown), x, y);
		}

		private static void SendMouse(InteractiveObject target, MouseEvent e, double x, double y)
		{
			flash.geom.Point local = target.globalToLocal(new flash.geom.Point(x, y));
			e.localX = local.x;
			e.localY = local.y;
			e.m_stageX = x;
			e.m_stageY = y;
			target.dispatchEvent(e);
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
