// Stand-in for the 101XP SDK's service, as the Java VM (Android/Runtime/JNIEnv.cs) holds the library that 001_Com binds
// (com.platform101xp.sdk: Platform101XP and the Platform101XPError it answers with). There is no 101XP account on this
// device: init keeps the app's listener, authorize answers it at once with no token and an error whose exception says
// so, logout has nothing to end.
using System;
using Android.Runtime;

namespace Platform101xp
{
	static class Platform101XPServiceStandIn
	{
		const string SdkClass = "com/platform101xp/sdk/Platform101XP";
		const string ErrorClass = "com/platform101xp/sdk/Platform101XPError";
		const string Refusal = "Authorization failed: no 101XP login on this device";

		/// <summary>The app's listener, held as the SDK holds it (its Java peer stays alive).</summary>
		static IJavaObject s_listener;

		[System.Runtime.CompilerServices.ModuleInitializer]
		internal static void Register ()
		{
			JNIEnv.AddJavaClass (SdkClass, CallSdk);
			JNIEnv.AddJavaClass (ErrorClass, (self, name, signature, args) =>
				name == "getException" ? (object) JNIEnv.NewLocalValue ("java/lang/Exception", JNIEnv.PeekValue (self)) : null);
		}

		static object CallSdk (IntPtr self, string name, string signature, JValue[] args)
		{
			switch (name) {
			case "init": // (activity, listener)
				s_listener = Java.Lang.Object.GetObject (args [1].Handle, JniHandleOwnership.DoNotTransfer, null);
				break;
			case "authorize":
				Console.WriteLine ("Platform101XP: authorize: " + Refusal);
				if (s_listener != null)
					JNIEnv.CallVoidMethod (s_listener.Handle, JNIEnv.GetMethodID (JNIEnv.GetObjectClass (s_listener.Handle), "onAuthorizeResult",
						"(Lcom/platform101xp/sdk/Platform101XPToken;Lcom/platform101xp/sdk/Platform101XPError;)V"),
						new JValue (IntPtr.Zero), new JValue (JNIEnv.NewLocalValue (ErrorClass, Refusal)));
				break;
			}
			return null;
		}
	}
}
