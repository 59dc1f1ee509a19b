/*
 * Binds the Java SDK's static entry class so C# can hand it an activity and listener, then ask it
 * to authorize or log out. Each method looks up its static Java method id on first use, keeps it
 * in a static field, and calls it on the class handle from class_ref.
 */
using System;
using Android.Runtime;

namespace Com.Platform101xp.Sdk
{
	/// <summary>
	/// The SDK's entry point: the app hands it its activity and the listener that receives the authorization
	/// result, then asks it to authorize the player or to log the player out. All members are static.
	/// </summary>
	[global::Android.Runtime.Register("com/platform101xp/sdk/Platform101XP", DoNotGenerateAcw = true)]
	public class Platform101XP : Java.Lang.Object
	{
		/// <summary>
		/// Holds the class handle that FindClass fills on the first read of class_ref and reuses
		/// afterwards.
		/// </summary>
		internal static IntPtr java_class_handle;
		internal static IntPtr class_ref
		{
			get { return JNIEnv.FindClass("com/platform101xp/sdk/Platform101XP", ref java_class_handle); }
		}

		/// <summary>
		/// Used by the runtime to wrap an existing Java object, with transfer saying who releases
		/// the reference.
		/// </summary>
		protected Platform101XP(IntPtr javaReference, JniHandleOwnership transfer) : base(javaReference, transfer)
		{
		}

		static IntPtr id_init_Landroid_app_Activity_Lcom_platform101xp_sdk_Platform101XPListener_;
		[Register("init", "(Landroid/app/Activity;Lcom/platform101xp/sdk/Platform101XPListener;)V", "")]
		public static void Init(Android.App.Activity activity, IPlatform101XPListener listener)
		{
			// Zero means the method id has not been looked up yet.
			if (id_init_Landroid_app_Activity_Lcom_platform101xp_sdk_Platform101XPListener_ == IntPtr.Zero)
				id_init_Landroid_app_Activity_Lcom_platform101xp_sdk_Platform101XPListener_ = JNIEnv.GetStaticMethodID(class_ref, "init", "(Landroid/app/Activity;Lcom/platform101xp/sdk/Platform101XPListener;)V");
			// The activity and listener go to Java by their existing handles.
			JNIEnv.CallStaticVoidMethod(class_ref, id_init_Landroid_app_Activity_Lcom_platform101xp_sdk_Platform101XPListener_, new JValue(activity), new JValue(listener));
		}

		static IntPtr id_authorize;
		[Register("authorize", "()V", "")]
		public static void Authorize()
		{
			// Same one-time lookup as in Init, without arguments.
			if (id_authorize == IntPtr.Zero)
				id_authorize = JNIEnv.GetStaticMethodID(class_ref, "authorize", "()V");
			JNIEnv.CallStaticVoidMethod(class_ref, id_authorize);
		}

		static IntPtr id_logout;
		[Register("logout", "()V", "")]
		public static void Logout()
		{
			if (id_logout == IntPtr.Zero)
				id_logout = JNIEnv.GetStaticMethodID(class_ref, "logout", "()V");
			JNIEnv.CallStaticVoidMethod(class_ref, id_logout);
		}
	}
}
