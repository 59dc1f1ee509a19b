/*
 * Drives a per-frame callback from the stage's ENTER_FRAME event at 60 fps and keeps the global
 * frame timing. That timing is the raw frame time in seconds, a frame counter, a 15-frame moving
 * average and a resettable millisecond timer. Start must run first, since it seeds the last-time
 * values and the averaging buffer that OnFrameEvent reads. Each frame measures elapsed time from
 * getTimer, or from Date when s_useClockMethod is set, clamps it, accumulates it, and invokes the
 * callback last.
 */
using System;
using System.Runtime.CompilerServices;
using flash.display;
using flash.utils;
using flash.events;
using flash.system;
using _root;
using String = System.String;
using Object = _root.Object;

namespace engine.core
{
	public class RxFrameUpdate : Object
	{
		public RxFrameUpdate() : base()
		{
		}
		
		/// <summary>
		/// Length of the ring buffer behind the moving average.
		/// </summary>
		const int FRAMES_TO_AVERAGE				= 15;
		const double CLOCK_VALIDATION_TIME		= 5000;
		
		private static double s_vmFrameTime		= Double.NaN;
		private static double s_vmTotalTime		= Double.NaN;
		private static double s_vmLastTime		= Double.NaN;

		private static double s_clockFrameTime	= Double.NaN;
		private static double s_clockTotalTime	= Double.NaN;
		private static double s_clockLastTime	= Double.NaN;
		private static double s_clockValidationTime = Double.NaN;

		private static Stage s_stage;
		private static bool s_started;
		private static Delegate s_updateCallback;
		private static double s_frameTime		= Double.NaN;	// Raw frame time
		private static bool s_useClockMethod;
		private static Timer s_frameUpdateTimer;
		private static uint s_frameNumber;

		private static double s_averageRunningTotal = Double.NaN;
		private static double s_averageFrameTime = Double.NaN;
		private static Vector<double> s_frameTimes;

		/// <summary>
		/// Milliseconds built up from clamped frame times since the last ResetTimer, not wall time.
		/// </summary>
		private static int s_timer				= 0;
		private static double s_timerNumber		= Double.NaN;
		
		public static void Start(Stage stage, Delegate updateCallback)
		{
			s_started = true;

			s_stage = stage;
			s_updateCallback = updateCallback;

			// Seeding the last times here stops the first frame's delta from being measured
			// against NaN.
			s_vmLastTime = getTimer_fn.getTimer();
			s_vmFrameTime = 0;
			s_vmTotalTime = 0;

			s_clockLastTime = new Date().getTime();
			s_clockFrameTime = 0;
			s_clockTotalTime = 0;

			s_frameTime = 0;

			// The fixed-length buffer starts at zeros, so the average ramps up over the first 15
			// frames.
			s_frameTimes = new Vector<double>(FRAMES_TO_AVERAGE, true);
			s_averageRunningTotal = 0;
			s_averageFrameTime = 0;
			s_clockValidationTime = CLOCK_VALIDATION_TIME;

			s_timerNumber = 0;

			String os = Capabilities.os;
			String browser = RxBrowserInfo.GetName();

			bool useStageCallback = true;
			double targetFPS = 60;

			RxLog.Info("Using ENTER_FRAME update method");
			if (useStageCallback)
			{
			 	stage.frameRate = targetFPS;
				stage.addEventListener(Event.ENTER_FRAME, new Action<Event>(OnFrameEvent));
			}
			else
			{
				stage.frameRate = 30;
				s_frameUpdateTimer = new Timer(1000/targetFPS, 0);
				s_frameUpdateTimer.addEventListener("TIMER", new Action<Event>(OnFrameEvent));
				s_frameUpdateTimer.start();
			}
		}
		
		public static bool HasStarted()
		{
			return s_started;
		}
		
		static void OnFrameEvent(Event e)
		{
			engine.profile.RxProfiler.BeginSection("OnFrameEvent");
			if (s_useClockMethod)
			{
				UpdateClockTime();
				// The measured deltas are in milliseconds, while frame time is kept in seconds;
				// for example, 33 ms becomes 0.033.
				s_frameTime = s_clockFrameTime * 0.001;
				UpdateVMTime();
			}
			else
			{
				UpdateVMTime();
				s_frameTime = s_vmFrameTime * 0.001;
			}
			
			// The timer advances by the clamped frame time, so a one-second stall adds only 0.2 s.
			s_timerNumber += s_frameTime;
			s_timer = (int)(s_timerNumber * 1000);

			s_frameNumber++;

			// The running total adds the new sample and subtracts the one it overwrites in the
			// ring slot, so it always covers the last 15 frames. The average divides by 15 even
			// before 15 frames have run.
			int frameIndex = (int)(s_frameNumber % FRAMES_TO_AVERAGE);
			s_averageRunningTotal += s_frameTime - s_frameTimes[frameIndex];
			s_frameTimes[frameIndex] = s_frameTime;
			s_averageFrameTime = s_averageRunningTotal / FRAMES_TO_AVERAGE;
			
			// Force an update
			if (s_frameUpdateTimer != null)
			{
				TimerEvent te = e as TimerEvent;
				te.updateAfterEvent();
			}

			if (s_updateCallback != null)
			{
				// The callback runs after all timing updates, so GetFrameTime and
				// GetAverageFrameTime already reflect this frame.
				s_updateCallback.DynamicInvoke();
			}
			engine.profile.RxProfiler.EndSection("OnFrameEvent");
		}

		private static void UpdateVMTime()
		{
			int currTime = getTimer_fn.getTimer();
			// The last time is advanced before clamping, so the clamp alters only the reported
			// delta and not the baseline.
			s_vmFrameTime = currTime - s_vmLastTime;
			s_vmTotalTime += s_vmFrameTime;
			s_vmLastTime = currTime;

			// Trap errors for weird frame times
			if (s_vmFrameTime < 16)
			{
				// A 5 ms frame reports 16 ms, and a 500 ms frame reports 200 ms.
				s_vmFrameTime = 16;
			}
			if (s_vmFrameTime > 200)
			{
				s_vmFrameTime = 200;
			}
		}

		private static void UpdateClockTime()
		{
			double currTime = new Date().getTime();
			s_clockFrameTime = currTime - s_clockLastTime;
			s_clockTotalTime += s_clockFrameTime;
			s_clockLastTime = currTime;

			// Trap errors for weird frame times
			if (s_clockFrameTime < 16)
			{
				s_clockFrameTime = 16;
			}
			if (s_clockFrameTime > 200)
			{
				s_clockFrameTime = 200;
			}
		}

		[MethodImpl(MethodImplOptions.AggressiveInlining), InlineAttribute]
		public static double GetFrameTime()
		{
			return s_frameTime;
		}

		[MethodImpl(MethodImplOptions.AggressiveInlining), InlineAttribute]
		public static uint GetFrameNumber()
		{
			return s_frameNumber;
		}

		[MethodImpl(MethodImplOptions.AggressiveInlining), InlineAttribute]
		public static int GetIntraFrameTime()
		{
			// Milliseconds elapsed since this frame's timing update read the clock.
			return (int)getTimer_fn.getTimer() - (int)s_vmLastTime;
		}
		
		/// <summary>
		/// With the ENTER_FRAME path, this is 1000 / frameRate truncated, which is 16 ms at 60 fps.
		/// </summary>
		public static int GetFrameBudget()
		{
			// Frame budget basically becomes the smoothed FPS value (most of the time)
			return (int)((s_frameUpdateTimer == null) ? (int)(1000 / s_stage.frameRate) : s_frameUpdateTimer.delay);
		}

		[MethodImpl(MethodImplOptions.AggressiveInlining), InlineAttribute]
		public static double GetAverageFrameTime()
		{
			return s_averageFrameTime;
		}

		[MethodImpl(MethodImplOptions.AggressiveInlining), InlineAttribute]
		public static int GetTimer()
		{
			return s_timer;
		}
		
		public static void ResetTimer()
		{
			// Only the accumulator is cleared; GetTimer keeps returning the old value until the
			// next frame recomputes it.
			s_timerNumber = 0;
		}
	}
}
