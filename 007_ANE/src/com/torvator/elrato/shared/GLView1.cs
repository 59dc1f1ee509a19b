using System;

using Android.Content;
using Android.Graphics;
using Android.Views;

namespace com.torvator.elrato.shared
{
	/// <summary>
	/// The app's game view: the GL surface the PlayScript player draws the main class's Stage on.
	/// Android's render thread calls RenderFrame for every frame while the surface is up; the first
	/// frame makes the player at the screen's size and puts the main class on its Stage. Frames stop
	/// while the activity is paused (from Pause until Resume).
	/// </summary>
	public class GLView1 : View
	{
		readonly Type m_mainClass;
		PlayScript.Player m_player;
		bool m_paused = true;

		public GLView1 (Context context, Type mainClass) : base (context)
		{
			m_mainClass = mainClass;
		}

		public void Pause ()
		{
			m_paused = true;
		}

		public void Resume ()
		{
			m_paused = false;
		}

		/// <summary>
		/// One frame of the render thread; does nothing while paused.
		/// </summary>
		public void RenderFrame ()
		{
			if (m_paused) {
				return;
			}
			if (m_player == null) {
				var size = new Point ();
				((IWindowManager)Context.GetSystemService (Context.WindowService)).DefaultDisplay.GetSize (size);
				m_player = new PlayScript.Player (size.X, size.Y);
				m_player.LoadClass (m_mainClass);
			}
			m_player.OnFrame ();
		}

		/// <summary>
		/// A touch goes to the game as the Stage's mouse (down, moved, up) at its point, on the render
		/// thread's next frame.
		/// </summary>
		public override bool OnTouchEvent (MotionEvent e)
		{
			PlayScript.Player player = m_player;
			if (player == null) {
				return false;
			}
			float x = e.GetX ();
			float y = e.GetY ();
			switch (e.Action) {
			case MotionEventActions.Down:
				flash.desktop.NativeApplication.enqueueAction (() => player.OnMouseDown (x, y));
				break;
			case MotionEventActions.Move:
				flash.desktop.NativeApplication.enqueueAction (() => player.OnMouseMove (x, y));
				break;
			case MotionEventActions.Up:
			case MotionEventActions.Cancel:
				flash.desktop.NativeApplication.enqueueAction (() => player.OnMouseUp (x, y));
				break;
			}
			return true;
		}

		/// <summary>
		/// The back key goes to the game as the Flash back key (a key down and up on the Stage), on the
		/// render thread's next frame.
		/// </summary>
		public void OnBackButtonPressed ()
		{
			PlayScript.Player player = m_player;
			if (player == null) {
				return;
			}
			flash.desktop.NativeApplication.enqueueAction (() => {
				player.OnKeyDown (flash.ui.Keyboard.BACK);
				player.OnKeyUp (flash.ui.Keyboard.BACK);
			});
		}
	}
}
