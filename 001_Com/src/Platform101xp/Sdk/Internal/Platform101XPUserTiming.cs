/*
 * Exposes a Java timing object to managed code through JNI, in both directions. Each public member
 * looks up its Java method ID once, caches it in a static field, and calls into the Java instance
 * held by Handle. Java calls into managed code through static n_ callbacks. Each callback finds
 * the managed wrapper for the incoming native pointer and forwards to the matching managed member.
 * The Get...Handler methods build and cache those callback delegates, and the Register attributes
 * name them as connectors. The nested TimeSession type follows the same pattern for a single
 * Calculate method returning a long.
 */
using System;
using Android.Runtime;
namespace Com.Platform101xp.Sdk.Internal {
	/// <java-name>
	/// com/platform101xp/sdk/internal/Platform101XPUserTiming
	/// </java-name>
	[global::Android.Runtime.Register ("com/platform101xp/sdk/internal/Platform101XPUserTiming", DoNotGenerateAcw=true)]
	public partial class Platform101XPUserTiming : global::Java.Lang.Object {
		/// <summary>
		/// Cached JNI class reference; it stays zero until class_ref is first read.
		/// </summary>
		internal static IntPtr java_class_handle;

		/// <summary>
		/// Used by the runtime to wrap an existing Java object; transfer states whether this
		/// wrapper takes over the JNI reference or leaves it with the caller.
		/// </summary>
		protected Platform101XPUserTiming (IntPtr javaReference, JniHandleOwnership transfer)
			: base (javaReference, transfer)
		{
		}

		internal static IntPtr class_ref {
			get {
				// The field is passed by ref so FindClass can store the resolved class, and later
				// reads reuse it instead of looking the class up again.
				return JNIEnv.FindClass ("com/platform101xp/sdk/internal/Platform101XPUserTiming", ref java_class_handle);
			}
		}
#pragma warning disable 0169
		static IntPtr id_ctor_J;
		static IntPtr id_ctor_Z;
		static Delegate cb_GetTime;
		static IntPtr id_GetTime;
#pragma warning restore 0169

		/// <summary>
		/// ThresholdClass and ThresholdType identify the Java class and managed type this binding
		/// stands for; the member calls below compare against them to pick virtual or nonvirtual
		/// dispatch.
		/// </summary>
		protected override IntPtr ThresholdClass {
			get { return class_ref; }
		}

		protected override global::System.Type ThresholdType {
			get { return typeof (Platform101XPUserTiming); }
		}

		static Delegate cb_CalculateSessionSum_J;
#pragma warning disable 0169
		/// <summary>
		/// Entry point when Java calls GetTime on this object: DoNotTransfer means resolving the
		/// wrapper does not take ownership of native__this, which the Java caller still owns.
		/// </summary>
		static long n_GetTime (IntPtr jnienv, IntPtr native__this)
		{
			global::Com.Platform101xp.Sdk.Internal.Platform101XPUserTiming __this = global::Java.Lang.Object.GetObject<global::Com.Platform101xp.Sdk.Internal.Platform101XPUserTiming> (jnienv, native__this, JniHandleOwnership.DoNotTransfer);
			return __this.Time;
		}
#pragma warning restore 0169

		static IntPtr id_CalculateSessionSum_J;
		static Delegate cb_ClearSession_J;
#pragma warning disable 0169
		/// <summary>
		/// The delegate is created on the first request and reused afterwards, so each registration
		/// of GetTime shares one wrapped callback.
		/// </summary>
		static Delegate GetGetTimeHandler ()
		{
			if (cb_GetTime == null)
				cb_GetTime = JNINativeWrapper.CreateDelegate ((Func<IntPtr, IntPtr, long>) n_GetTime);
			return cb_GetTime;
		}

		/// <summary>
		/// The long argument is passed through unchanged, and the managed result goes back to Java
		/// as a jlong.
		/// </summary>
		static long n_CalculateSessionSum_J (IntPtr jnienv, IntPtr native__this, long p0)
		{
			global::Com.Platform101xp.Sdk.Internal.Platform101XPUserTiming __this = global::Java.Lang.Object.GetObject<global::Com.Platform101xp.Sdk.Internal.Platform101XPUserTiming> (jnienv, native__this, JniHandleOwnership.DoNotTransfer);
			return __this.CalculateSessionSum (p0);
		}
#pragma warning restore 0169

		static IntPtr id_ClearSession_J;
		/// <summary>
		/// The signature "()J" means a Java method with no arguments returning a long.
		/// </summary>
		public virtual unsafe long Time {
			[Register ("GetTime", "()J", "GetGetTimeHandler")]
			get {
				// The method ID is resolved once and kept in the static field, so later reads skip
				// the lookup.
				if (id_GetTime == IntPtr.Zero)
					id_GetTime = JNIEnv.GetMethodID (class_ref, "GetTime", "()J");
				try {
					// When the object is exactly this type, a normal virtual call lets Java
					// overrides run. For a managed subclass, the nonvirtual call runs this class's
					// Java body, so a subclass override calling base does not loop back into
					// itself. That branch looks the ID up on every call.
					if (GetType () == ThresholdType)
						return JNIEnv.CallLongMethod (Handle, id_GetTime);
					else
						return JNIEnv.CallNonvirtualLongMethod (Handle, ThresholdClass, JNIEnv.GetMethodID (ThresholdClass, "GetTime", "()J"));
				} finally {
				}
			}
		}

		static Delegate GetCalculateSessionSum_JHandler ()
		{
			if (cb_CalculateSessionSum_J == null)
				cb_CalculateSessionSum_J = JNINativeWrapper.CreateDelegate ((Func<IntPtr, IntPtr, long, long>) n_CalculateSessionSum_J);
			return cb_CalculateSessionSum_J;
		}

		static Delegate cb_Load;
#pragma warning disable 0169
		/// <summary>
		/// Void callback: after forwarding p0 to ClearSession, nothing is returned to Java.
		/// </summary>
		static void n_ClearSession_J (IntPtr jnienv, IntPtr native__this, long p0)
		{
			global::Com.Platform101xp.Sdk.Internal.Platform101XPUserTiming __this = global::Java.Lang.Object.GetObject<global::Com.Platform101xp.Sdk.Internal.Platform101XPUserTiming> (jnienv, native__this, JniHandleOwnership.DoNotTransfer);
			__this.ClearSession (p0);
		}
#pragma warning restore 0169

		static Delegate GetClearSession_JHandler ()
		{
			// Created once, like the other handlers; the cast fixes the shape to environment,
			// instance and one long, with no result.
			if (cb_ClearSession_J == null)
				cb_ClearSession_J = JNINativeWrapper.CreateDelegate ((Action<IntPtr, IntPtr, long>) n_ClearSession_J);
			return cb_ClearSession_J;
		}

		static IntPtr id_Load;
		static Delegate cb_Save;
#pragma warning disable 0169
		static Delegate GetLoadHandler ()
		{
			if (cb_Load == null)
				cb_Load = JNINativeWrapper.CreateDelegate ((Action<IntPtr, IntPtr>) n_Load);
			return cb_Load;
		}

		/// <summary>
		/// Forwards a Java call to Load on the managed wrapper found for native__this.
		/// </summary>
		static void n_Load (IntPtr jnienv, IntPtr native__this)
		{
			global::Com.Platform101xp.Sdk.Internal.Platform101XPUserTiming __this = global::Java.Lang.Object.GetObject<global::Com.Platform101xp.Sdk.Internal.Platform101XPUserTiming> (jnienv, native__this, JniHandleOwnership.DoNotTransfer);
			__this.Load ();
		}
#pragma warning restore 0169

		static IntPtr id_Save;
		[Register ("Load", "()V", "GetLoadHandler")]
		public virtual unsafe void Load ()
		{
			// "()V" is the signature of a method with no arguments and no result; the ID is cached
			// after the first lookup.
			if (id_Load == IntPtr.Zero)
				id_Load = JNIEnv.GetMethodID (class_ref, "Load", "()V");
			try {

				// Same dispatch choice as the Time getter: virtual for this exact type, nonvirtual
				// through ThresholdClass for subclasses.
				if (GetType () == ThresholdType)
					JNIEnv.CallVoidMethod  (Handle, id_Load);
				else
					JNIEnv.CallNonvirtualVoidMethod  (Handle, ThresholdClass, JNIEnv.GetMethodID (ThresholdClass, "Load", "()V"));
			} finally {
			}
		}

		static IntPtr id_Start;
		static Delegate cb_Stop;
#pragma warning disable 0169
		static Delegate GetSaveHandler ()
		{
			if (cb_Save == null)
				cb_Save = JNINativeWrapper.CreateDelegate ((Action<IntPtr, IntPtr>) n_Save);
			return cb_Save;
		}

		/// <summary>
		/// Forwards a Java call to Save on the managed wrapper.
		/// </summary>
		static void n_Save (IntPtr jnienv, IntPtr native__this)
		{
			global::Com.Platform101xp.Sdk.Internal.Platform101XPUserTiming __this = global::Java.Lang.Object.GetObject<global::Com.Platform101xp.Sdk.Internal.Platform101XPUserTiming> (jnienv, native__this, JniHandleOwnership.DoNotTransfer);
			__this.Save ();
		}
#pragma warning restore 0169

		static IntPtr id_Stop;
		[Register ("Save", "()V", "GetSaveHandler")]
		public virtual unsafe void Save ()
		{
			// Save resolves and caches its own ID, independent of Load's, even though both share
			// the "()V" signature.
			if (id_Save == IntPtr.Zero)
				id_Save = JNIEnv.GetMethodID (class_ref, "Save", "()V");
			try {

				if (GetType () == ThresholdType)
					JNIEnv.CallVoidMethod  (Handle, id_Save);
				else
					JNIEnv.CallNonvirtualVoidMethod  (Handle, ThresholdClass, JNIEnv.GetMethodID (ThresholdClass, "Save", "()V"));
			} finally {
			}
		}

		static Delegate cb_deserializeSessions_Ljava_lang_String_;
		static Delegate cb_Start;
#pragma warning disable 0169
		static Delegate GetStartHandler ()
		{
			if (cb_Start == null)
				cb_Start = JNINativeWrapper.CreateDelegate ((Action<IntPtr, IntPtr>) n_Start);
			return cb_Start;
		}

		/// <summary>
		/// Forwards a Java call to Start on the managed wrapper.
		/// </summary>
		static void n_Start (IntPtr jnienv, IntPtr native__this)
		{
			global::Com.Platform101xp.Sdk.Internal.Platform101XPUserTiming __this = global::Java.Lang.Object.GetObject<global::Com.Platform101xp.Sdk.Internal.Platform101XPUserTiming> (jnienv, native__this, JniHandleOwnership.DoNotTransfer);
			__this.Start ();
		}
#pragma warning restore 0169

		static IntPtr id_deserializeSessions_Ljava_lang_String_;
		static IntPtr id_serializeSessions_Ljava_util_ArrayList_;
		[Register ("Start", "()V", "GetStartHandler")]
		public virtual unsafe void Start ()
		{
			// The Start ID is cached on the first call; nothing here requires Load or any other
			// member to run first.
			if (id_Start == IntPtr.Zero)
				id_Start = JNIEnv.GetMethodID (class_ref, "Start", "()V");
			try {

				if (GetType () == ThresholdType)
					JNIEnv.CallVoidMethod  (Handle, id_Start);
				else
					JNIEnv.CallNonvirtualVoidMethod  (Handle, ThresholdClass, JNIEnv.GetMethodID (ThresholdClass, "Start", "()V"));
			} finally {
			}
		}

#pragma warning disable 0169
		static Delegate GetStopHandler ()
		{
			if (cb_Stop == null)
				cb_Stop = JNINativeWrapper.CreateDelegate ((Action<IntPtr, IntPtr>) n_Stop);
			return cb_Stop;
		}

		/// <summary>
		/// Forwards a Java call to Stop on the managed wrapper.
		/// </summary>
		static void n_Stop (IntPtr jnienv, IntPtr native__this)
		{
			global::Com.Platform101xp.Sdk.Internal.Platform101XPUserTiming __this = global::Java.Lang.Object.GetObject<global::Com.Platform101xp.Sdk.Internal.Platform101XPUserTiming> (jnienv, native__this, JniHandleOwnership.DoNotTransfer);
			__this.Stop ();
		}
#pragma warning restore 0169

		[Register ("Stop", "()V", "GetStopHandler")]
		public virtual unsafe void Stop ()
		{
			// The Stop ID is cached the same way, and the dispatch below follows the same
			// virtual-or-nonvirtual rule.
			if (id_Stop == IntPtr.Zero)
				id_Stop = JNIEnv.GetMethodID (class_ref, "Stop", "()V");
			try {

				if (GetType () == ThresholdType)
					JNIEnv.CallVoidMethod  (Handle, id_Stop);
				else
					JNIEnv.CallNonvirtualVoidMethod  (Handle, ThresholdClass, JNIEnv.GetMethodID (ThresholdClass, "Stop", "()V"));
			} finally {
			}
		}

		static Delegate GetDeserializeSessions_Ljava_lang_String_Handler ()
		{
			if (cb_deserializeSessions_Ljava_lang_String_ == null)
				cb_deserializeSessions_Ljava_lang_String_ = JNINativeWrapper.CreateDelegate ((Func<IntPtr, IntPtr, IntPtr, IntPtr>) n_DeserializeSessions_Ljava_lang_String_);
			return cb_deserializeSessions_Ljava_lang_String_;
		}

		/// <summary>
		/// Takes a Java string and returns a Java list of TimeSession objects. The string handle is
		/// converted to a managed string without taking ownership, then DeserializeSessions is
		/// called. Its result is turned into a new local JNI reference, which is what Java
		/// receives.
		/// </summary>
		static IntPtr n_DeserializeSessions_Ljava_lang_String_ (IntPtr jnienv, IntPtr native__this, IntPtr native_p0)
		{
			global::Com.Platform101xp.Sdk.Internal.Platform101XPUserTiming __this = global::Java.Lang.Object.GetObject<global::Com.Platform101xp.Sdk.Internal.Platform101XPUserTiming> (jnienv, native__this, JniHandleOwnership.DoNotTransfer);
			string p0 = JNIEnv.GetString (native_p0, JniHandleOwnership.DoNotTransfer);
			IntPtr __ret = global::Android.Runtime.JavaList<global::Com.Platform101xp.Sdk.Internal.Platform101XPUserTiming.TimeSession>.ToLocalJniHandle (__this.DeserializeSessions (p0));
			return __ret;
		}

		/// <java-name>
		/// com/platform101xp/sdk/internal/Platform101XPUserTiming$TimeSession
		/// </java-name>
		[global::Android.Runtime.Register ("com/platform101xp/sdk/internal/Platform101XPUserTiming$TimeSession", DoNotGenerateAcw=true)]
		public class TimeSession : global::Java.Lang.Object {
			/// <summary>
			/// TimeSession keeps its own class handle, separate from the outer class's field,
			/// because it binds a different Java class.
			/// </summary>
			internal static IntPtr java_class_handle;

			/// <summary>
			/// Wraps an existing Java TimeSession; the runtime passes the raw reference and its
			/// ownership mode.
			/// </summary>
			protected TimeSession (IntPtr javaReference, JniHandleOwnership transfer)
				: base (javaReference, transfer)
			{
			}

			internal static IntPtr class_ref {
				get {
					// The "$" form is the JNI binary name of a nested Java class.
					return JNIEnv.FindClass ("com/platform101xp/sdk/internal/Platform101XPUserTiming$TimeSession", ref java_class_handle);
				}
			}

			/// <summary>
			/// Makes dispatch in Calculate compare against TimeSession itself, not the outer type.
			/// </summary>
			protected override IntPtr ThresholdClass {
				get { return class_ref; }
			}

			protected override global::System.Type ThresholdType {
				get { return typeof (Platform101XPUserTiming.TimeSession); }
			}

#pragma warning disable 0169
			static Delegate cb_Calculate;
			static IntPtr id_ctor_Lcom_platform101xp_sdk_internal_Platform101XPUserTiming_;
			static IntPtr id_ctor_Lcom_platform101xp_sdk_internal_Platform101XPUserTiming_JJ;
#pragma warning restore 0169

			/// <summary>
			/// Lazily builds and caches the Java-to-managed delegate for Calculate.
			/// </summary>
			static Delegate GetCalculateHandler ()
			{
				if (cb_Calculate == null)
					cb_Calculate = JNINativeWrapper.CreateDelegate ((Func<IntPtr, IntPtr, long>) n_Calculate);
				return cb_Calculate;
			}

			/// <summary>
			/// Resolves the managed TimeSession for native__this and returns its Calculate result
			/// to Java as a long.
			/// </summary>
			static long n_Calculate (IntPtr jnienv, IntPtr native__this)
			{
				global::Com.Platform101xp.Sdk.Internal.Platform101XPUserTiming.TimeSession __this = global::Java.Lang.Object.GetObject<global::Com.Platform101xp.Sdk.Internal.Platform101XPUserTiming.TimeSession> (jnienv, native__this, JniHandleOwnership.DoNotTransfer);
				return __this.Calculate ();
			}

			static IntPtr id_Calculate;
			[Register ("Calculate", "()J", "GetCalculateHandler")]
			public virtual unsafe long Calculate ()
			{
				// "()J" marks Calculate as taking no arguments and returning a long; the ID is
				// cached after the first lookup.
				if (id_Calculate == IntPtr.Zero)
					id_Calculate = JNIEnv.GetMethodID (class_ref, "Calculate", "()J");
				try {

					// A subclass gets the nonvirtual call, so this class's Java implementation
					// runs rather than re-entering an override.
					if (GetType () == ThresholdType)
						return JNIEnv.CallLongMethod  (Handle, id_Calculate);
					else
						return JNIEnv.CallNonvirtualLongMethod  (Handle, ThresholdClass, JNIEnv.GetMethodID (ThresholdClass, "Calculate", "()J"));
				} finally {
				}
			}

		}
	}
}
