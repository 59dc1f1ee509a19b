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
				target.dispatchEvent(new MouseEvent(MouseEvent.MOUSE_DOWN, true, false, x, y));
			});
		}

		public void OnMouseMove(double x, double y)
		{
			Guard(() => MoveMouse(x, y).dispatchEvent(new MouseEvent(MouseEvent.MOUSE_MOVE, true, false, x, y)));
		}

		public void OnMouseUp(double x, double y)
		{
			Guard(() =>
			{
				InteractiveObject target = MoveMouse(x, y);
				target.dispatchEvent(new MouseEvent(MouseEvent.MOUSE_UP, true, false, x, y));
				if (target == m_mouseDownTarget) target.dispatchEvent(new MouseEvent(MouseEvent.CLICK, true, false, x, y));
				m_mouseDownTarget = null;
			});
		}

		public void OnMouseWheel(double x, double y, int delta)
		{
			Guard(() => MoveMouse(x, y).dispatchEvent(new MouseEvent(MouseEvent.MOUSE_WHEEL, true, false, x, y, delta)));
		}

		public void OnKeyDown(uint keyCode)
		{
			Guard(() => (m_stage.focus ?? (InteractiveObject)m_stage).dispatchEvent(new KeyboardEvent(KeyboardEvent.KEY_DOWN, true, false, keyCode)));
		}

		public void OnKeyUp(uint keyCode)
		{
			Guard(() => (m_stage.focus ?? (InteractiveObject)m_stage).dispatchEvent(new KeyboardEvent(KeyboardEvent.KEY_UP, true, false, keyCode)));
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
				if (old != null) old.dispatchEvent(new MouseEvent(MouseEvent.MOUSE_OUT, true, false, x, y));
				target.dispatchEvent(new MouseEvent(MouseEvent.MOUSE_OVER, true, false, x, y));
			}
			return target;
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
