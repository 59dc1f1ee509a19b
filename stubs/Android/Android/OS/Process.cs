// Stand-in for Android.OS.Process of Mono.Android (Xamarin.Android): this process's id, and killing it.
using System;

namespace Android.OS
{
	public class Process : Java.Lang.Object
	{
		public static int MyPid()
		{
			return System.Environment.ProcessId;
		}

		/// <summary>Killing this process's own id ends it at once, as on Android; any other id is left alone.</summary>
		public static void KillProcess(int pid)
		{
			if (pid == System.Environment.ProcessId)
				System.Environment.Exit(0);
		}
	}
}
