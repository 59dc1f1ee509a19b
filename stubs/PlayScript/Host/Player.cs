// Stands in for the PlayScript runtime (Android host): PlayScript.Player, which runs an
// application's main class on a Stage. It makes the Stage, creates the main class, adds it to
// the Stage (so it gets addedToStage), and on each frame runs the queued actions (within
// MaxLoadQueueTime milliseconds), fires the due timers, finishes sounds that have played and
// sends enterFrame. The view that hosts it passes on the keys it gets.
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
			Guard(() => (m_stage.focus ?? (InteractiveObject)m_stage).dispatchEvent(new KeyboardEvent(KeyboardEvent.KEY_DOWN, true, false, keyCode)));
		}

		public void OnKeyUp(uint keyCode)
		{
			Guard(() => (m_stage.focus ?? (InteractiveObject)m_stage).dispatchEvent(new KeyboardEvent(KeyboardEvent.KEY_UP, true, false, keyCode)));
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
