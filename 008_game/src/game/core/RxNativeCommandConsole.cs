using System;
using System.Text;

namespace game.core
{
	/// <summary>
	/// The device's own text console, shown over the game while the debug command console is
	/// open. It keeps the console's output; while shown, text written to it goes to the device
	/// output (standard output), and showing it prints everything it holds.
	/// </summary>
	public class RxNativeCommandConsole : _root.Object
	{
		private static RxNativeCommandConsole s_instance;

		private StringBuilder m_text = new StringBuilder();
		private bool m_visible;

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
		}

		public virtual void Hide()
		{
			m_visible = false;
		}
	}
}
