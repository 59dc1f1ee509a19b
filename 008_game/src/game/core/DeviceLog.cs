using System;

namespace game.core
{
	/// <summary>
	/// Writes straight to the device's own log (standard output and standard error of the
	/// process), bypassing RxLog and its listeners.
	/// </summary>
	public class DeviceLog : _root.Object
	{
		public DeviceLog()
		{
		}

		public static void Print(string msg)
		{
			Console.Out.WriteLine(msg);
		}

		public static void PrintWarning(string msg)
		{
			Console.Error.WriteLine("WARNING: " + msg);
		}

		public static void PrintError(string msg)
		{
			Console.Error.WriteLine("ERROR: " + msg);
		}
	}
}
