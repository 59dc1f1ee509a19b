// Stand-in for Android.Util.Log of Mono.Android (Xamarin.Android): logcat is the process's standard output here,
// one "L/tag: message" line per call. It writes to the standard output stream itself, not through Console.Out,
// because the app points Console.Out at a writer that logs through this class.
using System;
using System.IO;

namespace Android.Util
{
	public static class Log
	{
		static readonly TextWriter s_out = TextWriter.Synchronized(new StreamWriter(Console.OpenStandardOutput()) { AutoFlush = true });

		static int Write(char level, string tag, string msg)
		{
			s_out.WriteLine(level + "/" + tag + ": " + msg);
			return 0;
		}

		public static int Debug(string tag, string msg)
		{
			return Write('D', tag, msg);
		}

		public static int Info(string tag, string msg)
		{
			return Write('I', tag, msg);
		}

		public static int Error(string tag, string msg)
		{
			return Write('E', tag, msg);
		}
	}
}
