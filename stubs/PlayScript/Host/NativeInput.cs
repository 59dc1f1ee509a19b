// Stands in for the PlayScript runtime (Android host): _root.NativeInput, a native dialog with a
// title, one text field and one button. The text field starts with the text last entered under
// the dialog's preference key; when the user presses the button (Submit) the text is remembered
// and complete is sent. The host shows open dialogs to the user through Shown.
using System;
using flash.events;

namespace _root
{
	public class NativeInput : EventDispatcher
	{
		private readonly string m_title;
		private readonly string m_buttonLabel;
		private readonly string m_preferenceKey;
		private string m_text;
		private bool m_submitted;

		/// <summary>Raised for each dialog shown, for the host to present it.</summary>
		public static event Action<NativeInput> Shown;

		public NativeInput(string title, string buttonLabel, string preferenceKey)
		{
			m_title = title;
			m_buttonLabel = buttonLabel;
			m_preferenceKey = preferenceKey;
			m_text = preferenceKey == null ? "" : (flash.net.SharedObject.readPreference(preferenceKey) ?? "");
			Action<NativeInput> shown = Shown;
			if (shown != null) shown(this);
		}

		public string Title
		{
			get { return m_title; }
		}

		public string ButtonLabel
		{
			get { return m_buttonLabel; }
		}

		/// <summary>The text in the field.</summary>
		public string GetText()
		{
			return m_text;
		}

		/// <summary>The user pressed the button with text in the field: the text is remembered and complete follows on the frame loop.</summary>
		public void Submit(string text)
		{
			if (m_submitted) return;
			m_submitted = true;
			m_text = text ?? "";
			if (m_preferenceKey != null) flash.net.SharedObject.writePreference(m_preferenceKey, m_text);
			flash.desktop.NativeApplication.enqueueAction(() => dispatchEvent(new Event(Event.COMPLETE)));
		}
	}
}
