// Stand-in for the Adjust SDK, as the Java VM (Android/Runtime/JNIEnv.cs) holds the library that 003_ComAdjustSdk binds
// (com.adjust.sdk.Adjust). There is no attribution server here: the launch, each event and each revenue the app tracks
// goes to the log under the tag Adjust, with its arguments (strings, numbers, the parameters' map), and nothing else.
using System;
using System.Collections.Generic;
using System.Linq;
using Android.Runtime;

namespace AdjustSdk
{
	static class AdjustServiceStandIn
	{
		const string AdjustClass = "com/adjust/sdk/Adjust";

		[System.Runtime.CompilerServices.ModuleInitializer]
		internal static void Register ()
		{
			JNIEnv.AddJavaClass (AdjustClass, (self, name, signature, args) => {
				Android.Util.Log.Info ("Adjust", name + " " + string.Join (" ", Describe (signature, args)));
				return null;
			});
		}

		/// <summary>Each argument as the signature types it: a number, a flag, a string, a map's entries (an activity is left out).</summary>
		static IEnumerable<string> Describe (string signature, JValue[] args)
		{
			int at = 1;
			foreach (JValue arg in args) {
				char kind = signature [at];
				int end = kind == 'L' ? signature.IndexOf (';', at) : at;
				string type = signature.Substring (at, end - at + 1);
				at = end + 1;
				if (type == "D")
					yield return ((double) arg.As (typeof (double))).ToString (System.Globalization.CultureInfo.InvariantCulture);
				else if (type == "Z")
					yield return arg.As (typeof (bool)).ToString ().ToLowerInvariant ();
				else if (type == "Ljava/lang/String;")
					yield return (string) JNIEnv.PeekValue (arg.Handle) ?? "null";
				else if (type == "Ljava/util/Map;") {
					var map = JNIEnv.PeekPeer (arg.Handle) as IDictionary<string, string>;
					yield return map == null ? "null" : "{" + string.Join (",", map.Select (p => p.Key + "=" + p.Value)) + "}";
				}
			}
		}
	}
}
