using System;
using engine.core;

namespace game.ui3d.core
{
	/// <summary>
	/// The native text field that RxTextInputManager places over the focused RxTextInput. A
	/// platform class derives from it and registers itself by setting s_instanceGenerator in its
	/// static Init. This base keeps the field's state in memory only, with no field on screen, and
	/// is what NewInstance gives when no platform class is present.
	/// </summary>
	public class RxTextInputProxy : _root.Object
	{
		/// <summary>
		/// Builds the platform proxy. Set by the platform class's static Init.
		/// </summary>
		protected static Func<RxTextInputProxy> s_instanceGenerator;

		private TextInputCallback m_enterCallback;
		private TextInputCallback m_focusOutCallback;
		private TextInputChangedCallback m_textChangedCallback;

		private string m_text = string.Empty;
		private bool m_visible;
		private bool m_clearOnEnter;
		private bool m_selectOnFocus;
		private float m_x;
		private float m_y;
		private float m_width;
		private float m_height;
		private int m_maxChars = -1;
		private string m_restrict;
		private string m_alignment;

		public RxTextInputProxy()
		{
		}

		/// <summary>
		/// The platform proxy, or the in-memory base when no platform class has registered.
		/// </summary>
		public static RxTextInputProxy NewInstance()
		{
			if (s_instanceGenerator != null)
			{
				return s_instanceGenerator();
			}
			return new RxTextInputProxy();
		}

		public virtual void SetEnterCallback(TextInputCallback callback)
		{
			m_enterCallback = callback;
		}

		public virtual void SetFocusOutCallback(TextInputCallback callback)
		{
			m_focusOutCallback = callback;
		}

		public virtual void SetTextChangedCallback(TextInputChangedCallback callback)
		{
			m_textChangedCallback = callback;
		}

		/// <summary>
		/// Reports enter to the callback, then clears the text when clearOnEnter is set, so the
		/// callback still reads what was typed.
		/// </summary>
		public virtual void ExecuteEnterCallback()
		{
			if (m_enterCallback != null)
			{
				m_enterCallback();
			}
			if (clearOnEnter)
			{
				text = string.Empty;
			}
		}

		public virtual void ExecuteFocusOutCallback()
		{
			if (m_focusOutCallback != null)
			{
				m_focusOutCallback();
			}
		}

		protected virtual void ExecuteTextChangedCallback(string newText)
		{
			if (m_textChangedCallback != null)
			{
				m_textChangedCallback(newText);
			}
		}

		public virtual void SetTextFormat(uint pointSize, string face, bool bold)
		{
		}

		public virtual void SetTextColor(float r, float g, float b, float a)
		{
		}

		public virtual void SetMultiline(bool multiline)
		{
		}

		public virtual void Focus()
		{
		}

		public virtual void EndFocus()
		{
			StopEditing();
		}

		public virtual void StopEditing()
		{
			visible = false;
		}

		/// <summary>
		/// There is no on-screen keyboard here.
		/// </summary>
		public virtual void CloseKeyboard()
		{
		}

		public virtual bool clearOnEnter
		{
			get { return m_clearOnEnter; }
			set { m_clearOnEnter = value; }
		}

		public virtual bool selectOnFocus
		{
			get { return m_selectOnFocus; }
			set { m_selectOnFocus = value; }
		}

		/// <summary>
		/// Setting text that differs from the current text reports the change, as a native field
		/// does after an edit. maxChars cuts it to length.
		/// </summary>
		public virtual string text
		{
			get { return m_text; }
			set
			{
				string newText = value ?? string.Empty;
				if (m_maxChars > 0 && newText.Length > m_maxChars)
				{
					newText = newText.Substring(0, m_maxChars);
				}
				if (newText != m_text)
				{
					m_text = newText;
					ExecuteTextChangedCallback(m_text);
				}
			}
		}

		public virtual bool visible
		{
			get { return m_visible; }
			set { m_visible = value; }
		}

		public virtual float x
		{
			get { return m_x; }
			set { m_x = value; }
		}

		public virtual float y
		{
			get { return m_y; }
			set { m_y = value; }
		}

		public virtual float width
		{
			get { return m_width; }
			set { m_width = value; }
		}

		public virtual float height
		{
			get { return m_height; }
			set { m_height = value; }
		}

		public virtual int maxChars
		{
			get { return m_maxChars; }
			set { m_maxChars = value; }
		}

		public virtual string restrict
		{
			get { return m_restrict; }
			set { m_restrict = value; }
		}

		public virtual string alignment
		{
			get { return m_alignment; }
			set { m_alignment = value; }
		}
	}
}
