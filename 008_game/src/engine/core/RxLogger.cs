using System;
using _root;

namespace engine.core
{
	/// <summary>
	/// Sends every RxLog event to the device log (trace), one line per event, so logs can be read
	/// on the device without the in-game console.
	/// </summary>
	public class RxLogger : _root.Object
	{
		private static bool s_initialized;

		public RxLogger() : base()
		{
		}

		/// <summary>
		/// Registers the listener once; later calls do nothing.
		/// </summary>
		public static void Init()
		{
			if (s_initialized)
			{
				return;
			}
			s_initialized = true;
			RxLog.RegisterListener(new Action<string, string, object, string, int>(LogListener),
				Vector_fn.Vector<string>(new string[] { "TERMINATED", "EXCEPTION", "ERROR", "WARNING", "ALERT", "INFO", "DEBUG", "CHEAT", "DATA" }));
		}

		/// <summary>
		/// Formats one event as "[TYPE] message" followed by the data and the call stack when the
		/// event carries them.
		/// </summary>
		public static void LogListener(string type, string message, object data, string callstack, int timestamp)
		{
			string line = "[" + type + "] " + message;
			if (data != null)
			{
				string dataText;
				try
				{
					dataText = JSON.stringify(data);
				}
				catch (Exception)
				{
					dataText = PlayScript.DynamicRuntime.PSConverter.ImplicitToString(data);
				}
				line += " " + dataText;
			}
			if (!string.IsNullOrEmpty(callstack))
			{
				line += "\n" + callstack;
			}
			trace_fn.trace(line);
		}
	}
}
