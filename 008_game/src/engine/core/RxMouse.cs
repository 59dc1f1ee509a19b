/*
 * Tracks mouse state in static fields that Flash mouse events fill in and other code polls.
 * Initialize must run first: it stores the event object and stage and subscribes to over, out,
 * move, down, wheel and right-down on the event object. A press sets both the clicked latch and
 * the held flag, then subscribes to release and click on the stage; those handlers unsubscribe
 * again. Clicked latches and wheel totals persist until Reset, and the button getters read false
 * while the 3D UI has focus.
 */
using System;
using _root;
using engine.core;
using flash.display;
using flash.events;

namespace engine.core
{
	public class RxMouse : _root.Object
	{
		#region variables

		private static InteractiveObject s_eventObject = null;
		private static Boolean s_captureMouseDownEvents = true;
		private static Boolean s_focus = false;
		private static Boolean s_3dUIFocus = false;

		// NB - This position value bears no necessary relation to the position of the mouse on the stage, players can play
		// back clicks at different screen resolutions, and ensuing clicks will take place at the relative locations shown by
		// this variable. Where it is important to know exactly where the mouse is (e.g. when displaying the mouse cursor GUI
		// detail), the new mouse position method should be used, which will acknowledge the change in resolution and move the
		// mouse icon accordingly.
		//
		private static double s_positionX = 0;
		private static double s_positionY = 0;
		private static double s_clickX = 0;
		private static double s_clickY = 0;

		private static Boolean s_leftDown = false;
		private static Boolean s_leftClicked = false;

		private static double s_wheel = 0;
		private static double s_wheelSum = 0;

		private static Boolean s_rightDown = false;
		private static Boolean s_rightClicked = false;

		private static Stage s_stage;
		/// <summary>
		/// Re-broadcasts right-button presses to other code; see onRightMouseDown.
		/// </summary>
		private static EventDispatcher s_dispatcher = new EventDispatcher();

		#endregion variables

		#region getters and setters

		[inline]
		public static int x
		{
			// Truncates toward zero, so a stage position of 12.7 reads as 12.
			get { return (int)s_positionX; }
		}

		[inline]
		public static int y
		{
			get { return (int)s_positionY; }
		}

		public static Boolean leftDown
		{
			// While Set3DUIFocus(true) is in effect all four button getters report false, though
			// the underlying flags keep updating.
			get { return !s_3dUIFocus && s_leftDown; }
		}

		public static Boolean leftClicked
		{
			get { return !s_3dUIFocus && s_leftClicked; }
		}

		public static Boolean rightDown
		{
			get { return !s_3dUIFocus && s_rightDown; }
		}

		public static Boolean rightClicked
		{
			get { return !s_3dUIFocus && s_rightClicked; }
		}

		public static double wheel
		{
			get { return s_wheel; }
		}

		public static double wheelSum
		{
			get { return s_wheelSum; }
		}

		public static InteractiveObject eventObject
		{
			get { return s_eventObject; }
		}

		#endregion getters and setters

		public static void Initialize(InteractiveObject eventObject, Stage stage)
		{
			s_eventObject = eventObject;
			s_stage = stage;

			s_eventObject.addEventListener(MouseEvent.MOUSE_OVER, new Action<MouseEvent>(onMouseOver));
			s_eventObject.addEventListener(MouseEvent.MOUSE_OUT, new Action<MouseEvent>(onMouseOut));
			s_eventObject.addEventListener(MouseEvent.MOUSE_MOVE, new Action<MouseEvent>(onMouseMove));
			s_eventObject.addEventListener(MouseEvent.MOUSE_DOWN, new Action<MouseEvent>(onMouseDown));
			s_eventObject.addEventListener(MouseEvent.MOUSE_WHEEL, new Action<MouseEvent>(onMouseWheel));
			s_eventObject.addEventListener(RxMouseEvent.RIGHT_MOUSE_DOWN, new Action<MouseEvent>(onRightMouseDown));
		}

		public static Boolean GameWorldHasMouseFocus()
		{
			return !s_3dUIFocus;
		}

		public static void SetCaptureMouseDownEvents(Boolean value)
		{
			s_captureMouseDownEvents = value;
		}

		public static void Reset()
		{
			// Only the latches, wheel values and 3D focus are cleared. A button still held keeps
			// its down flag until its release event arrives.
			s_leftClicked = false;
			s_rightClicked = false;
			s_wheel = 0;
			s_wheelSum = 0;
			s_3dUIFocus = false;
		}

		public static void ClearMouseDown()
		{
			// Passes no event, which onMouseUp does not read, so this forces the left button up
			// and drops the stage release listeners.
			onMouseUp();
		}

		public static void SetPlaybackValues(double x, double y, Boolean lc, Boolean ld)
		{
			// Overwrites the live input state directly, so real mouse events arriving afterwards
			// replace these values.
			s_positionX = x;
			s_positionY = y;
			s_leftClicked = lc;
			s_leftDown = ld;
		}

		public static Boolean LeftWasDownThisFrame()
		{
			// True if the button is held now or was pressed since the last Reset, so a press and
			// release that both fall between polls are still seen.
			return leftDown || leftClicked;
		}

		public static Boolean RightWasDownThisFrame()
		{
			return rightDown || rightClicked;
		}

		public static Boolean WheelWasChangedThisFrame()
		{
			// Example: wheel deltas of 3 then -3 since Reset sum to 0, so this reports no change.
			return s_wheelSum != 0;
		}

		public static void Set3DUIFocus(Boolean value)
		{
			s_3dUIFocus = value;
		}

		public static EventDispatcher GetEventDispatcher()
		{
			return s_dispatcher;
		}


		#region private

		/////////////////////////////// Mouse Down ///////////////////////////////

		private static void onMouseDown(MouseEvent e)
		{
			// With capture off the press is ignored entirely: no state changes and no stage
			// release listeners are added.
			if (s_captureMouseDownEvents)
			{
				s_leftClicked = true;
				s_clickX = e.stageX;
				s_clickY = e.stageY;
				UpdatePosition(e.stageX, e.stageY);
				AddMouseDownResponseListeners();
				s_leftDown = true;
			}
		}

		private static void onRightMouseDown(MouseEvent e)
		{
			if (s_captureMouseDownEvents)
			{
				s_rightClicked = true;
				s_rightDown = true;
				AddRightMouseDownResponseListeners();
			}

			// Dispatched whether or not capture is on, with no related object.
			s_dispatcher.dispatchEvent(new RxMouseEvent(RxMouseEvent.RIGHT_MOUSE_DOWN, null));
		}

		/////////////////////////////// Mouse Position ///////////////////////////////

		private static void UpdatePosition(double x, double y)
		{
			s_positionX = x;
			s_positionY = y;
		}

		private static void onMouseOver(MouseEvent e)
		{
			s_focus = true;
			UpdatePosition(e.stageX, e.stageY);
		}

		private static void onMouseOut(MouseEvent e)
		{
			s_focus = false;
		}

		private static void onMouseMove(MouseEvent e)
		{
			UpdatePosition(e.stageX, e.stageY);
		}

		/////////////////////////////// Mouse Response ///////////////////////////////

		static void AddMouseDownResponseListeners()
		{
			// Listening on the stage instead of the event object lets a release anywhere on the
			// stage clear the held flag.
			s_stage.addEventListener(MouseEvent.MOUSE_UP, new Action<MouseEvent>(onMouseUp));
			s_stage.addEventListener(MouseEvent.CLICK, new Action<MouseEvent>(onMouseClick));
		}

		static void RemoveMouseDownResponseListeners()
		{
			s_stage.removeEventListener(MouseEvent.MOUSE_UP, new Action<MouseEvent>(onMouseUp));
			s_stage.removeEventListener(MouseEvent.CLICK, new Action<MouseEvent>(onMouseClick));
		}

		static void AddRightMouseDownResponseListeners()
		{
			s_stage.addEventListener(MouseEvent.RIGHT_MOUSE_UP, new Action<MouseEvent>(onRightMouseUp));
			s_stage.addEventListener(MouseEvent.RIGHT_CLICK, new Action<MouseEvent>(onRightMouseClick));
		}

		static void RemoveRightMouseDownResponseListeners()
		{
			s_stage.removeEventListener(MouseEvent.RIGHT_MOUSE_UP, new Action<MouseEvent>(onRightMouseUp));
			s_stage.removeEventListener(MouseEvent.RIGHT_CLICK, new Action<MouseEvent>(onRightMouseClick));
		}

		static void onMouseUp(MouseEvent e = null)
		{
			s_leftDown = false;
			RemoveMouseDownResponseListeners();
		}

		static void onMouseClick(MouseEvent e)
		{
			RemoveMouseDownResponseListeners();
		}

		static void onRightMouseUp(MouseEvent e = null)
		{
			s_rightDown = false;
			RemoveRightMouseDownResponseListeners();
		}

		static void onRightMouseClick(MouseEvent e)
		{
			RemoveRightMouseDownResponseListeners();
		}

		/////////////////////////////// Mouse Wheel ///////////////////////////////

		static void onMouseWheel(MouseEvent e)
		{
			// s_wheel keeps only the latest delta while s_wheelSum adds up every delta until
			// Reset. Deltas 3 then -1 leave wheel at -1 and wheelSum at 2.
			s_wheel = e.delta;
			s_wheelSum += s_wheel;
		}

		#endregion private
	}
}
