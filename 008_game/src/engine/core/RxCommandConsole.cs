using System;
using _root;
using flash.display;
using flash.events;
using flash.text;
using PlayScript.DynamicRuntime;
using Array = _root.Array;

namespace engine.core
{
	/// <summary>
	/// Text console for debug commands. Commands are registered by name with AddCommand; Execute
	/// splits a line into words and calls the handler of the first word with all the words
	/// (params[0] is the command name itself). Output is kept in a text buffer that is shown in a
	/// text field over the stage while the console is visible.
	/// </summary>
	public class RxCommandConsole : _root.Object
	{
		/// <summary>
		/// The console created last.
		/// </summary>
		public static RxCommandConsole instance = null;

		/// <summary>
		/// Oldest output is dropped once the buffer grows past this many characters.
		/// </summary>
		private const int MAX_TEXT_LENGTH = 65536;
		private const int MAX_HISTORY = 32;
		private const uint KEY_ENTER = 13;
		private const uint KEY_UP = 38;
		private const uint KEY_DOWN = 40;

		/// <summary>
		/// One word of a command line. It reads as the text of the word (implicitly), and casts to
		/// a number as ActionScript would convert the text, so handlers can write
		/// (string)@params[1], (int)@params[2], @params[1].toLowerCase() or @params[1] == "on".
		/// </summary>
		public sealed class CommandArgument
		{
			private readonly string m_text;

			public CommandArgument(string text)
			{
				m_text = text;
			}

			public static implicit operator string(CommandArgument argument)
			{
				return (object)argument == null ? null : argument.m_text;
			}

			public static explicit operator double(CommandArgument argument)
			{
				return PSConverter.ToNumber(argument.m_text);
			}

			public static explicit operator int(CommandArgument argument)
			{
				return PSConverter.ToInt(argument.m_text);
			}

			public static explicit operator uint(CommandArgument argument)
			{
				return PSConverter.ToUInt(argument.m_text);
			}

			public string toLowerCase()
			{
				return _root.String.toLowerCase(m_text);
			}

			public static explicit operator bool(CommandArgument argument)
			{
				return argument.m_text == "true" || PSConverter.ToNumber(argument.m_text) != 0;
			}

			public static bool operator ==(CommandArgument argument, string text)
			{
				return (object)argument == null ? text == null : argument.m_text == text;
			}

			public static bool operator !=(CommandArgument argument, string text)
			{
				return !(argument == text);
			}

			public static bool operator ==(string text, CommandArgument argument)
			{
				return argument == text;
			}

			public static bool operator !=(string text, CommandArgument argument)
			{
				return !(argument == text);
			}

			public override bool Equals(object other)
			{
				CommandArgument argument = other as CommandArgument;
				return (object)argument != null ? argument.m_text == m_text : (other as string) == m_text;
			}

			public override int GetHashCode()
			{
				return m_text == null ? 0 : m_text.GetHashCode();
			}

			public override string ToString()
			{
				return m_text;
			}
		}

		private class Command
		{
			public string name;
			public Delegate handler;
			public string description;
			public string usage;
		}

		private static readonly PSInvoke s_commandInvoker = new PSInvoke(1);

		protected Stage m_stage;
		protected RxTextField m_output;
		protected RxTextField m_input;
		protected bool m_visible;
		/// <summary>
		/// Set when output was written while the console was hidden, so the full text must be put
		/// back into the view the next time it is shown.
		/// </summary>
		protected bool m_updateTextOnAdd;

		private string m_text = string.Empty;
		private object m_commands = Object_fn.Object();
		private Vector<string> m_commandNames = new Vector<string>(0, false);
		private Vector<string> m_history = new Vector<string>(0, false);
		private int m_historyIndex;

		public RxCommandConsole() : this(null, null)
		{
		}

		public RxCommandConsole(string fontName, Stage stage) : base()
		{
			instance = this;
			m_stage = stage;
			int fontSize = RxScreenDPI.IsHiRes() ? 24 : 12;
			m_output = new RxTextField(fontName, true, false, fontSize);
			m_input = new RxTextField(fontName, false, true, fontSize);
			m_input.GetTextField().addEventListener(KeyboardEvent.KEY_DOWN, new Action<KeyboardEvent>(OnInputKeyDown));

			AddCommand("help", new Action<Array>(HelpCommand), "Lists the commands, or shows how to use one", "help [command]");
			AddCommand("clear", new Action<Array>(ClearCommand), "Clears the console output", "clear");
		}

		/// <summary>
		/// Registers a command; the name is matched without regard to case. A second registration
		/// under the same name replaces the first.
		/// </summary>
		public virtual void AddCommand(string name, Delegate handler, string description = null, string usage = null)
		{
			if (name == null || handler == null)
			{
				return;
			}
			string key = _root.String.toLowerCase(name);
			if (!PlayScript.Dynamic.hasOwnProperty(m_commands, key))
			{
				m_commandNames.push(name);
			}
			Command command = new Command();
			command.name = name;
			command.handler = handler;
			command.description = description;
			command.usage = usage;
			PlayScript.Dynamic.SetIndex(m_commands, key, command);
		}

		/// <summary>
		/// Runs one command line. Words are separated by spaces; a word in double quotes may hold
		/// spaces. The handler gets an Array of the words as CommandArguments. The line is echoed
		/// first. An unknown command, or a handler that fails, is reported in the output.
		/// </summary>
		public virtual void Execute(string commandLine)
		{
			if (commandLine == null)
			{
				return;
			}
			Array words = SplitCommandLine(commandLine);
			if (words.length == 0)
			{
				return;
			}
			Write("> " + commandLine + "\n");
			AddToHistory(commandLine);

			string name = PSConverter.ToString(words[0]);
			Command command = PlayScript.Dynamic.GetIndex(m_commands, _root.String.toLowerCase(name)) as Command;
			if (command == null)
			{
				Write("Unknown command '" + name + "'. Type help for the list of commands.\n");
				return;
			}
			try
			{
				s_commandInvoker.InvokeAction1<Array>(command.handler, words);
			}
			catch (Exception e)
			{
				Write("Command '" + name + "' failed: " + e.Message + "\n");
				if (command.usage != null)
				{
					Write(command.usage + "\n");
				}
			}
		}

		/// <summary>
		/// Appends text to the output. Returns true when the text went straight into the visible
		/// view, false when the console is hidden and only the buffer took it.
		/// </summary>
		public virtual bool Write(string text)
		{
			if (string.IsNullOrEmpty(text))
			{
				return false;
			}
			m_text += text;
			if (m_text.Length > MAX_TEXT_LENGTH)
			{
				// Whole lines are dropped from the front, so the view never starts mid-line.
				int cut = m_text.IndexOf('\n', m_text.Length - MAX_TEXT_LENGTH);
				m_text = cut == -1 ? m_text.Substring(m_text.Length - MAX_TEXT_LENGTH) : m_text.Substring(cut + 1);
				m_updateTextOnAdd = true;
			}
			if (!m_visible)
			{
				m_updateTextOnAdd = true;
				return false;
			}
			if (m_updateTextOnAdd)
			{
				m_output.SetText(m_text);
				m_updateTextOnAdd = false;
			}
			else
			{
				m_output.AddText(text);
			}
			return true;
		}

		public virtual void ClearOutput()
		{
			m_text = string.Empty;
			m_output.ClearText();
			m_updateTextOnAdd = false;
		}

		/// <summary>
		/// All output kept in the buffer, also while the console is hidden.
		/// </summary>
		public virtual string GetText()
		{
			return m_text;
		}

		public virtual void SetColors(uint textColor, uint backgroundColor, uint borderColor, double alpha)
		{
			m_output.SetColors(textColor, backgroundColor, borderColor, alpha);
			m_input.SetColors(textColor, backgroundColor, borderColor, alpha);
		}

		/// <summary>
		/// RxLog listener: writes each event as a line "[TYPE] message".
		/// </summary>
		public virtual void LogListener(string type, string message, object data, string callstack, int timestamp)
		{
			Write("[" + type + "] " + message + "\n");
		}

		public virtual void Toggle()
		{
			ToggleConsole();
		}

		public virtual void ToggleConsole()
		{
			SetVisible(!IsVisible(), true);
		}

		public virtual bool IsVisible()
		{
			return m_visible;
		}

		/// <summary>
		/// Shows or hides the console. updateFocus gives the input line the keyboard focus when
		/// shown.
		/// </summary>
		public virtual void SetVisible(bool visible, bool updateFocus = false)
		{
			if (visible == m_visible)
			{
				return;
			}
			m_visible = visible;
			if (visible)
			{
				AddToStage(updateFocus);
				m_updateTextOnAdd = false;
			}
			else
			{
				RemoveFromStage();
			}
		}

		/// <summary>
		/// Puts the output and input fields over the top half of the stage.
		/// </summary>
		protected virtual void AddToStage(bool updateFocus)
		{
			if (m_updateTextOnAdd)
			{
				m_output.SetText(m_text);
			}
			if (m_stage == null)
			{
				return;
			}
			int width = (int)m_stage.stageWidth;
			int inputHeight = RxScreenDPI.IsHiRes() ? 40 : 20;
			int outputHeight = (int)(m_stage.stageHeight / 2) - inputHeight;
			if (outputHeight < inputHeight)
			{
				outputHeight = inputHeight;
			}
			m_output.SetDimensions(0, 0, width, outputHeight);
			m_input.SetDimensions(0, outputHeight, width, inputHeight);
			m_stage.addChild(m_output.GetTextField());
			m_stage.addChild(m_input.GetTextField());
			m_output.ScrollToBottom();
			if (updateFocus)
			{
				m_stage.focus = m_input.GetTextField();
			}
		}

		protected virtual void RemoveFromStage()
		{
			if (m_stage == null)
			{
				return;
			}
			if (m_output.GetTextField().parent == m_stage)
			{
				m_stage.removeChild(m_output.GetTextField());
			}
			if (m_input.GetTextField().parent == m_stage)
			{
				m_stage.removeChild(m_input.GetTextField());
			}
		}

		private void OnInputKeyDown(KeyboardEvent @event)
		{
			switch (@event.keyCode)
			{
				case KEY_ENTER:
				{
					string line = m_input.GetText();
					m_input.ClearText();
					Execute(line);
					break;
				}
				case KEY_UP:
				{
					if (m_historyIndex > 0)
					{
						m_historyIndex--;
						m_input.SetText(m_history[m_historyIndex]);
					}
					break;
				}
				case KEY_DOWN:
				{
					if (m_historyIndex < (int)m_history.length - 1)
					{
						m_historyIndex++;
						m_input.SetText(m_history[m_historyIndex]);
					}
					else
					{
						m_historyIndex = (int)m_history.length;
						m_input.ClearText();
					}
					break;
				}
			}
		}

		private void AddToHistory(string commandLine)
		{
			if (m_history.length == 0 || m_history[(int)m_history.length - 1] != commandLine)
			{
				m_history.push(commandLine);
				if (m_history.length > MAX_HISTORY)
				{
					m_history.shift();
				}
			}
			m_historyIndex = (int)m_history.length;
		}

		private static Array SplitCommandLine(string commandLine)
		{
			Array words = Array_fn.Array();
			string word = null;
			bool quoted = false;
			for (int i = 0; i < commandLine.Length; i++)
			{
				char c = commandLine[i];
				if (c == '"')
				{
					quoted = !quoted;
					if (word == null)
					{
						word = string.Empty;
					}
				}
				else if (!quoted && char.IsWhiteSpace(c))
				{
					if (word != null)
					{
						words.push(new CommandArgument(word));
						word = null;
					}
				}
				else
				{
					word = (word ?? string.Empty) + c;
				}
			}
			if (word != null)
			{
				words.push(new CommandArgument(word));
			}
			return words;
		}

		private void HelpCommand(Array @params)
		{
			if (@params.length > 1)
			{
				Command command = PlayScript.Dynamic.GetIndex(m_commands, _root.String.toLowerCase(PSConverter.ToString(@params[1]))) as Command;
				if (command == null)
				{
					Write("Unknown command '" + @params[1] + "'\n");
				}
				else
				{
					Write(command.name + (command.description != null ? " -- " + command.description : string.Empty) + "\n");
					if (command.usage != null)
					{
						Write(command.usage + "\n");
					}
				}
				return;
			}
			foreach (string name in m_commandNames)
			{
				Command command = PlayScript.Dynamic.GetIndex(m_commands, _root.String.toLowerCase(name)) as Command;
				Write(" " + name + (command.description != null ? " -- " + command.description : string.Empty) + "\n");
			}
		}

		private void ClearCommand(Array @params)
		{
			ClearOutput();
		}
	}
}
