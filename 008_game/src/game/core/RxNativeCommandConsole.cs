using System;
using System.Text;

namespace game.core
{
	/// <summary>
	/// The device's own text console, shown over the game while the debug command console is
	/// open. It keeps the console's output; while shown, text written to it goes to the device
	/// output (standard output), and showing it prints everything it holds. Its input line is a
	/// native text field (RxTextInputProxy): a line entered there runs in the game's console.
	/// </summary>
	public class RxNativeCommandConsole : _root.Object
	{
		private static RxNativeCommandConsole s_instance;

		private StringBuilder m_text = new StringBuilder();
		private bool m_visible;
		private game.ui3d.core.RxTextInputProxy m_input;

		public static RxNativeCommandConsole instance
		{
			get
			{
				return s_instance;
			}
		}

		/// <summary>
		/// Creates the console once; later calls keep the existing one.
		/// </summary>
		public static void Initialize()
		{
			if (s_instance == null)
			{
				s_instance = new RxNativeCommandConsole();
			}
		}

		public RxNativeCommandConsole()
		{
		}

		public virtual void SetText(string text)
		{
			m_text.Clear();
			if (text != null)
			{
				m_text.Append(text);
			}
			if (m_visible)
			{
				Console.Out.Write(m_text.ToString());
			}
		}

		public virtual void Write(string text)
		{
			if (text == null)
			{
				return;
			}
			m_text.Append(text);
			if (m_visible)
			{
				Console.Out.Write(text);
			}
		}

		public virtual void ClearOutput()
		{
			m_text.Clear();
		}

		public virtual void Show()
		{
			if (!m_visible)
			{
				m_visible = true;
				Console.Out.Write(m_text.ToString());
			}
			if (m_input == null)
			{
				m_input = game.ui3d.core.RxTextInputProxy.NewInstance();
				m_input.clearOnEnter = true;
				m_input.SetEnterCallback(OnInputEnter);
			}
			m_input.visible = true;
			m_input.Focus();
		}

		private void OnInputEnter()
		{
			RxGameCommandConsole.instance.Execute(m_input.text);
		}

		public virtual void Hide()
		{
			m_visible = false;
			if (m_input != null)
			{
				m_input.EndFocus();
				m_input.visible = false;
			}
		}
	}
}
