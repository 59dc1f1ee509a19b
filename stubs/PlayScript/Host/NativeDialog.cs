// Stands in for the PlayScript runtime (Android host): _root.NativeDialog, a native alert with a
// title, a message and buttons. When the user presses a button (Press) its index becomes the
// result and complete is sent; a cancelable dialog closed without a button gives -1. The host
// shows open dialogs to the user through Shown.
using System;
using flash.events;

namespace _root
{
	public class NativeDialog : EventDispatcher
	{
		private readonly string m_title;
		private readonly string m_message;
		private readonly Array m_buttons;
		private readonly bool m_cancelable;
		private bool m_closed;

		/// <summary>Raised for each dialog shown, for the host to present it.</summary>
		public static event Action<NativeDialog> Shown;

		/// <summary>The index of the button pressed; -1 while open or when cancelled.</summary>
		public int result = -1;

		public NativeDialog(string title, string message, Array buttons, bool cancelable)
		{
			m_title = title;
			m_message = message;
			m_buttons = buttons;
			m_cancelable = cancelable;
			Action<NativeDialog> shown = Shown;
			if (shown != null) shown(this);
		}

		public string Title
		{
			get { return m_title; }
		}

		public string Message
		{
			get { return m_message; }
		}

		/// <summary>Whether the dialog is still shown (no button pressed, not cancelled or dismissed).</summary>
		public bool IsOpen
		{
			get { return !m_closed; }
		}

		/// <summary>The button labels; null for a dialog without buttons.</summary>
		public Array Buttons
		{
			get { return m_buttons; }
		}

		/// <summary>The user pressed button index, or -1 to cancel: complete follows on the frame loop.</summary>
		public void Press(int index)
		{
			if (m_closed) return;
			if (index < 0 && !m_cancelable) return;
			if (index >= (m_buttons == null ? 0 : (int)m_buttons.length)) return;
			m_closed = true;
			result = index;
			flash.desktop.NativeApplication.enqueueAction(() => dispatchEvent(new Event(Event.COMPLETE)));
		}

		/// <summary>The game closes the dialog itself; no complete is sent.</summary>
		public void Dismiss()
		{
			m_closed = true;
		}
	}
}
