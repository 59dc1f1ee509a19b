// Stand-in for Java.Lang.JavaSystem of Mono.Android (java.lang.System): the process environment and the clock.
using System;
using System.Collections;
using System.Collections.Generic;

namespace Java.Lang
{
	public sealed class JavaSystem : Java.Lang.Object
	{
		public static long CurrentTimeMillis ()
		{
			return DateTimeOffset.UtcNow.ToUnixTimeMilliseconds ();
		}

		public static IDictionary<string, string> Getenv ()
		{
			var env = new Dictionary<string, string> ();
			foreach (DictionaryEntry entry in System.Environment.GetEnvironmentVariables ())
				env [(string) entry.Key] = (string) entry.Value;
			return env;
		}
	}
}
