using System;
using System.Text;
using System.Runtime.CompilerServices;
using Android.Runtime;
using Java.Interop;

namespace Com.Chartboost.Sdk {
	/// <summary>
	/// DoNotGenerateAcw means no Java wrapper class is generated for this type; it binds to the
	/// existing Java class, while app subclasses get their own generated wrappers that route Java
	/// calls into the overrides below.
	/// </summary>
	[global::Android.Runtime.Register ("com/chartboost/sdk/ChartboostDelegate", DoNotGenerateAcw=true)]
	public abstract class ChartboostDelegate : global::Java.Lang.Object {
		/// <summary>
		/// Cached global class handle filled in by JNIEnv.FindClass on first use of class_ref;
		/// "new" hides the base class field of the same name.
		/// </summary>
		internal static new IntPtr java_class_handle;
		/// <summary>
		/// Method ID for the Java no-argument constructor, looked up once and reused. Zero means
		/// not yet looked up.
		/// </summary>
		static IntPtr id_ctor;

		/// <summary>
		/// Used when a Java object already exists, for example when Java passes an instance into
		/// managed code; transfer says whether this wrapper takes over the given reference.
		/// </summary>
		protected ChartboostDelegate (IntPtr javaReference, JniHandleOwnership transfer)
			: base (javaReference, transfer)
		{
		}

		/// <summary>
		/// Registered as the Java "()V" constructor so a Java-side construction can be bound to
		/// this managed constructor.
		/// </summary>
		[Register (".ctor", "()V", "")]
		public ChartboostDelegate ()
			: base (IntPtr.Zero, JniHandleOwnership.DoNotTransfer)
		{
			// A nonzero Handle means the peer already exists, typically because Java created the
			// object and is activating the managed side; creating a second Java object here would
			// orphan one of them.
			if (Handle != IntPtr.Zero)
				return;

			// For a subclass, the Java object must be an instance of the subclass's generated
			// wrapper, not of the base Java class; otherwise Java would never dispatch to the
			// managed overrides.
			if (GetType () != typeof (ChartboostDelegate)) {
				// StartCreateInstance returns a local reference, so TransferLocalRef lets the
				// wrapper take ownership of it and convert or release it.
				SetHandle (
						global::Android.Runtime.JNIEnv.StartCreateInstance (GetType (), "()V"), JniHandleOwnership.TransferLocalRef);
				// Runs the Java constructor only after SetHandle, so callbacks made during
				// construction can find this managed instance.
				global::Android.Runtime.JNIEnv.FinishCreateInstance (Handle, "()V");
				// The subclass path is complete; falling through would construct a second Java
				// object.
				return;
			}

			// Reached only when the exact type is ChartboostDelegate, so the base Java class and
			// its constructor are used directly.
			if (id_ctor == IntPtr.Zero)
				id_ctor = JNIEnv.GetMethodID (class_ref, "<init>", "()V");
			SetHandle (
					global::Android.Runtime.JNIEnv.StartCreateInstance (class_ref, id_ctor), JniHandleOwnership.TransferLocalRef);
			// Same order as the subclass path: the handle is bound before the Java constructor
			// runs.
			JNIEnv.FinishCreateInstance (Handle, class_ref, id_ctor);
		}

		/// <summary>
		/// Java class for com/chartboost/sdk/ChartboostDelegate. FindClass caches the result in
		/// java_class_handle, so later reads do not search again.
		/// </summary>
		internal static IntPtr class_ref {
			get {
				return JNIEnv.FindClass ("com/chartboost/sdk/ChartboostDelegate", ref java_class_handle);
			}
		}

		/// <summary>
		/// Java class whose methods this binding declares; used as the target of nonvirtual calls
		/// from subclasses.
		/// </summary>
		protected override IntPtr ThresholdClass {
			get { return class_ref; }
		}

		/// <summary>
		/// Managed type that matches ThresholdClass exactly. Comparing GetType() with it picks
		/// virtual or nonvirtual dispatch in every hook below.
		/// </summary>
		protected override global::System.Type ThresholdType {
			get { return typeof (ChartboostDelegate); }
		}

		/// <summary>
		/// Cached marshaling delegate. Keeping it in a static field keeps it alive for as long as
		/// Java may call through it.
		/// </summary>
		static Delegate cb_didCacheInPlay_Ljava_lang_String_;
#pragma warning disable 0169
		/// <summary>
		/// Found by the name given in the Register attribute on DidCacheInPlay when Java methods
		/// are bound to native code; renaming it breaks that lookup.
		/// </summary>
		static Delegate GetDidCacheInPlay_Ljava_lang_String_Handler ()
		{
			// Created lazily and only once; each later call returns the same delegate.
			if (cb_didCacheInPlay_Ljava_lang_String_ == null)
				cb_didCacheInPlay_Ljava_lang_String_ = JNINativeWrapper.CreateDelegate ((Action<IntPtr, IntPtr, IntPtr>) n_DidCacheInPlay_Ljava_lang_String_);
			return cb_didCacheInPlay_Ljava_lang_String_;
		}

		/// <summary>
		/// Entry point for Java calling didCacheInPlay. jnienv and native__this are supplied by
		/// JNI, and native_p0 is a Java string reference.
		/// </summary>
		static void n_DidCacheInPlay_Ljava_lang_String_ (IntPtr jnienv, IntPtr native__this, IntPtr native_p0)
		{
			// DoNotTransfer because JNI owns the incoming references only for the length of this
			// call; the wrapper must not free them.
			var __this = global::Java.Lang.Object.GetObject<global::Com.Chartboost.Sdk.ChartboostDelegate> (jnienv, native__this, JniHandleOwnership.DoNotTransfer);
			// Copies the Java string into a managed string; a null Java reference gives null.
			string p0 = JNIEnv.GetString (native_p0, JniHandleOwnership.DoNotTransfer);
			// Dispatches to the override, if any, so a subclass receives the Java callback.
			__this.DidCacheInPlay (p0);
		}
#pragma warning restore 0169

		/// <summary>
		/// Method ID for didCacheInPlay on the base Java class, looked up once.
		/// </summary>
		static IntPtr id_didCacheInPlay_Ljava_lang_String_;
		/// <summary>
		/// The signature string must match the Java method exactly, "(Ljava/lang/String;)V" meaning
		/// a String argument and void return; a mismatch fails lookup at bind or call time.
		/// </summary>
		[Register ("didCacheInPlay", "(Ljava/lang/String;)V", "GetDidCacheInPlay_Ljava_lang_String_Handler")]
		public virtual unsafe void DidCacheInPlay (string p0)
		{
			if (id_didCacheInPlay_Ljava_lang_String_ == IntPtr.Zero)
				id_didCacheInPlay_Ljava_lang_String_ = JNIEnv.GetMethodID (class_ref, "didCacheInPlay", "(Ljava/lang/String;)V");
			// Creates a JNI local reference holding a copy of p0 for the duration of the call.
			IntPtr native_p0 = JNIEnv.NewString (p0);
			// For the exact base type, a normal virtual call is correct. For a subclass, a virtual
			// call would dispatch to the subclass's Java wrapper, back into the managed override,
			// and recurse; the nonvirtual call runs only the base Java body.
			if (GetType () == ThresholdType)
				JNIEnv.CallVoidMethod  (Handle, id_didCacheInPlay_Ljava_lang_String_, new JValue (native_p0));
			else
				JNIEnv.CallNonvirtualVoidMethod  (Handle, ThresholdClass, JNIEnv.GetMethodID (ThresholdClass, "didCacheInPlay", "(Ljava/lang/String;)V"), new JValue (native_p0));
			// Frees the local reference made by NewString. Local references are limited per native
			// frame, so leaving them would exhaust the table when hooks are called repeatedly.
			JNIEnv.DeleteLocalRef (native_p0);
		}

		/// <summary>
		/// Same pattern as DidCacheInPlay: cached delegate for the didCacheInterstitial callback.
		/// </summary>
		static Delegate cb_didCacheInterstitial_Ljava_lang_String_;
#pragma warning disable 0169
		static Delegate GetDidCacheInterstitial_Ljava_lang_String_Handler ()
		{
			if (cb_didCacheInterstitial_Ljava_lang_String_ == null)
				cb_didCacheInterstitial_Ljava_lang_String_ = JNINativeWrapper.CreateDelegate ((Action<IntPtr, IntPtr, IntPtr>) n_DidCacheInterstitial_Ljava_lang_String_);
			return cb_didCacheInterstitial_Ljava_lang_String_;
		}

		/// <summary>
		/// Java-to-managed entry for didCacheInterstitial; incoming references are borrowed, not
		/// owned.
		/// </summary>
		static void n_DidCacheInterstitial_Ljava_lang_String_ (IntPtr jnienv, IntPtr native__this, IntPtr native_p0)
		{
			var __this = global::Java.Lang.Object.GetObject<global::Com.Chartboost.Sdk.ChartboostDelegate> (jnienv, native__this, JniHandleOwnership.DoNotTransfer);
			string p0 = JNIEnv.GetString (native_p0, JniHandleOwnership.DoNotTransfer);
			__this.DidCacheInterstitial (p0);
		}
#pragma warning restore 0169

		static IntPtr id_didCacheInterstitial_Ljava_lang_String_;
		/// <summary>
		/// Signature must match the Java declaration of didCacheInterstitial exactly.
		/// </summary>
		[Register ("didCacheInterstitial", "(Ljava/lang/String;)V", "GetDidCacheInterstitial_Ljava_lang_String_Handler")]
		public virtual unsafe void DidCacheInterstitial (string p0)
		{
			if (id_didCacheInterstitial_Ljava_lang_String_ == IntPtr.Zero)
				id_didCacheInterstitial_Ljava_lang_String_ = JNIEnv.GetMethodID (class_ref, "didCacheInterstitial", "(Ljava/lang/String;)V");
			IntPtr native_p0 = JNIEnv.NewString (p0);
			// Nonvirtual for subclasses so that a base call from an override does not loop back
			// into managed code.
			if (GetType () == ThresholdType)
				JNIEnv.CallVoidMethod  (Handle, id_didCacheInterstitial_Ljava_lang_String_, new JValue (native_p0));
			else
				JNIEnv.CallNonvirtualVoidMethod  (Handle, ThresholdClass, JNIEnv.GetMethodID (ThresholdClass, "didCacheInterstitial", "(Ljava/lang/String;)V"), new JValue (native_p0));
			// Releases the string local reference created above.
			JNIEnv.DeleteLocalRef (native_p0);
		}

		/// <summary>
		/// Cached delegate for didCacheMoreApps.
		/// </summary>
		static Delegate cb_didCacheMoreApps_Ljava_lang_String_;
#pragma warning disable 0169
		static Delegate GetDidCacheMoreApps_Ljava_lang_String_Handler ()
		{
			if (cb_didCacheMoreApps_Ljava_lang_String_ == null)
				cb_didCacheMoreApps_Ljava_lang_String_ = JNINativeWrapper.CreateDelegate ((Action<IntPtr, IntPtr, IntPtr>) n_DidCacheMoreApps_Ljava_lang_String_);
			return cb_didCacheMoreApps_Ljava_lang_String_;
		}

		static void n_DidCacheMoreApps_Ljava_lang_String_ (IntPtr jnienv, IntPtr native__this, IntPtr native_p0)
		{
			var __this = global::Java.Lang.Object.GetObject<global::Com.Chartboost.Sdk.ChartboostDelegate> (jnienv, native__this, JniHandleOwnership.DoNotTransfer);
			string p0 = JNIEnv.GetString (native_p0, JniHandleOwnership.DoNotTransfer);
			__this.DidCacheMoreApps (p0);
		}
#pragma warning restore 0169

		static IntPtr id_didCacheMoreApps_Ljava_lang_String_;
		/// <summary>
		/// Signature must match the Java declaration of didCacheMoreApps.
		/// </summary>
		[Register ("didCacheMoreApps", "(Ljava/lang/String;)V", "GetDidCacheMoreApps_Ljava_lang_String_Handler")]
		public virtual unsafe void DidCacheMoreApps (string p0)
		{
			if (id_didCacheMoreApps_Ljava_lang_String_ == IntPtr.Zero)
				id_didCacheMoreApps_Ljava_lang_String_ = JNIEnv.GetMethodID (class_ref, "didCacheMoreApps", "(Ljava/lang/String;)V");
			IntPtr native_p0 = JNIEnv.NewString (p0);
			// Virtual only for the exact base type; otherwise nonvirtual to avoid recursion
			// through the subclass wrapper.
			if (GetType () == ThresholdType)
				JNIEnv.CallVoidMethod  (Handle, id_didCacheMoreApps_Ljava_lang_String_, new JValue (native_p0));
			else
				JNIEnv.CallNonvirtualVoidMethod  (Handle, ThresholdClass, JNIEnv.GetMethodID (ThresholdClass, "didCacheMoreApps", "(Ljava/lang/String;)V"), new JValue (native_p0));
			JNIEnv.DeleteLocalRef (native_p0);
		}

		/// <summary>
		/// Cached delegate for didCacheRewardedVideo.
		/// </summary>
		static Delegate cb_didCacheRewardedVideo_Ljava_lang_String_;
#pragma warning disable 0169
		static Delegate GetDidCacheRewardedVideo_Ljava_lang_String_Handler ()
		{
			if (cb_didCacheRewardedVideo_Ljava_lang_String_ == null)
				cb_didCacheRewardedVideo_Ljava_lang_String_ = JNINativeWrapper.CreateDelegate ((Action<IntPtr, IntPtr, IntPtr>) n_DidCacheRewardedVideo_Ljava_lang_String_);
			return cb_didCacheRewardedVideo_Ljava_lang_String_;
		}

		static void n_DidCacheRewardedVideo_Ljava_lang_String_ (IntPtr jnienv, IntPtr native__this, IntPtr native_p0)
		{
			var __this = global::Java.Lang.Object.GetObject<global::Com.Chartboost.Sdk.ChartboostDelegate> (jnienv, native__this, JniHandleOwnership.DoNotTransfer);
			string p0 = JNIEnv.GetString (native_p0, JniHandleOwnership.DoNotTransfer);
			__this.DidCacheRewardedVideo (p0);
		}
#pragma warning restore 0169

		static IntPtr id_didCacheRewardedVideo_Ljava_lang_String_;
		/// <summary>
		/// Signature must match the Java declaration of didCacheRewardedVideo.
		/// </summary>
		[Register ("didCacheRewardedVideo", "(Ljava/lang/String;)V", "GetDidCacheRewardedVideo_Ljava_lang_String_Handler")]
		public virtual unsafe void DidCacheRewardedVideo (string p0)
		{
			if (id_didCacheRewardedVideo_Ljava_lang_String_ == IntPtr.Zero)
				id_didCacheRewardedVideo_Ljava_lang_String_ = JNIEnv.GetMethodID (class_ref, "didCacheRewardedVideo", "(Ljava/lang/String;)V");
			IntPtr native_p0 = JNIEnv.NewString (p0);
			if (GetType () == ThresholdType)
				JNIEnv.CallVoidMethod  (Handle, id_didCacheRewardedVideo_Ljava_lang_String_, new JValue (native_p0));
			else
				JNIEnv.CallNonvirtualVoidMethod  (Handle, ThresholdClass, JNIEnv.GetMethodID (ThresholdClass, "didCacheRewardedVideo", "(Ljava/lang/String;)V"), new JValue (native_p0));
			JNIEnv.DeleteLocalRef (native_p0);
		}

		/// <summary>
		/// Cached delegate for didClickInterstitial.
		/// </summary>
		static Delegate cb_didClickInterstitial_Ljava_lang_String_;
#pragma warning disable 0169
		static Delegate GetDidClickInterstitial_Ljava_lang_String_Handler ()
		{
			if (cb_didClickInterstitial_Ljava_lang_String_ == null)
				cb_didClickInterstitial_Ljava_lang_String_ = JNINativeWrapper.CreateDelegate ((Action<IntPtr, IntPtr, IntPtr>) n_DidClickInterstitial_Ljava_lang_String_);
			return cb_didClickInterstitial_Ljava_lang_String_;
		}

		static void n_DidClickInterstitial_Ljava_lang_String_ (IntPtr jnienv, IntPtr native__this, IntPtr native_p0)
		{
			var __this = global::Java.Lang.Object.GetObject<global::Com.Chartboost.Sdk.ChartboostDelegate> (jnienv, native__this, JniHandleOwnership.DoNotTransfer);
			string p0 = JNIEnv.GetString (native_p0, JniHandleOwnership.DoNotTransfer);
			__this.DidClickInterstitial (p0);
		}
#pragma warning restore 0169

		static IntPtr id_didClickInterstitial_Ljava_lang_String_;
		/// <summary>
		/// Signature must match the Java declaration of didClickInterstitial.
		/// </summary>
		[Register ("didClickInterstitial", "(Ljava/lang/String;)V", "GetDidClickInterstitial_Ljava_lang_String_Handler")]
		public virtual unsafe void DidClickInterstitial (string p0)
		{
			if (id_didClickInterstitial_Ljava_lang_String_ == IntPtr.Zero)
				id_didClickInterstitial_Ljava_lang_String_ = JNIEnv.GetMethodID (class_ref, "didClickInterstitial", "(Ljava/lang/String;)V");
			IntPtr native_p0 = JNIEnv.NewString (p0);
			if (GetType () == ThresholdType)
				JNIEnv.CallVoidMethod  (Handle, id_didClickInterstitial_Ljava_lang_String_, new JValue (native_p0));
			else
				JNIEnv.CallNonvirtualVoidMethod  (Handle, ThresholdClass, JNIEnv.GetMethodID (ThresholdClass, "didClickInterstitial", "(Ljava/lang/String;)V"), new JValue (native_p0));
			JNIEnv.DeleteLocalRef (native_p0);
		}

		/// <summary>
		/// Cached delegate for didClickMoreApps.
		/// </summary>
		static Delegate cb_didClickMoreApps_Ljava_lang_String_;
#pragma warning disable 0169
		static Delegate GetDidClickMoreApps_Ljava_lang_String_Handler ()
		{
			if (cb_didClickMoreApps_Ljava_lang_String_ == null)
				cb_didClickMoreApps_Ljava_lang_String_ = JNINativeWrapper.CreateDelegate ((Action<IntPtr, IntPtr, IntPtr>) n_DidClickMoreApps_Ljava_lang_String_);
			return cb_didClickMoreApps_Ljava_lang_String_;
		}

		static void n_DidClickMoreApps_Ljava_lang_String_ (IntPtr jnienv, IntPtr native__this, IntPtr native_p0)
		{
			var __this = global::Java.Lang.Object.GetObject<global::Com.Chartboost.Sdk.ChartboostDelegate> (jnienv, native__this, JniHandleOwnership.DoNotTransfer);
			string p0 = JNIEnv.GetString (native_p0, JniHandleOwnership.DoNotTransfer);
			__this.DidClickMoreApps (p0);
		}
#pragma warning restore 0169

		static IntPtr id_didClickMoreApps_Ljava_lang_String_;
		[Register ("didClickMoreApps", "(Ljava/lang/String;)V", "GetDidClickMoreApps_Ljava_lang_String_Handler")]
		public virtual unsafe void DidClickMoreApps (string p0)
		{
			if (id_didClickMoreApps_Ljava_lang_String_ == IntPtr.Zero)
				id_didClickMoreApps_Ljava_lang_String_ = JNIEnv.GetMethodID (class_ref, "didClickMoreApps", "(Ljava/lang/String;)V");
			IntPtr native_p0 = JNIEnv.NewString (p0);
			if (GetType () == ThresholdType)
				JNIEnv.CallVoidMethod  (Handle, id_didClickMoreApps_Ljava_lang_String_, new JValue (native_p0));
			else
				JNIEnv.CallNonvirtualVoidMethod  (Handle, ThresholdClass, JNIEnv.GetMethodID (ThresholdClass, "didClickMoreApps", "(Ljava/lang/String;)V"), new JValue (native_p0));
			JNIEnv.DeleteLocalRef (native_p0);
		}

		/// <summary>
		/// Cached delegate for didClickRewardedVideo.
		/// </summary>
		static Delegate cb_didClickRewardedVideo_Ljava_lang_String_;
#pragma warning disable 0169
		static Delegate GetDidClickRewardedVideo_Ljava_lang_String_Handler ()
		{
			if (cb_didClickRewardedVideo_Ljava_lang_String_ == null)
				cb_didClickRewardedVideo_Ljava_lang_String_ = JNINativeWrapper.CreateDelegate ((Action<IntPtr, IntPtr, IntPtr>) n_DidClickRewardedVideo_Ljava_lang_String_);
			return cb_didClickRewardedVideo_Ljava_lang_String_;
		}

		static void n_DidClickRewardedVideo_Ljava_lang_String_ (IntPtr jnienv, IntPtr native__this, IntPtr native_p0)
		{
			var __this = global::Java.Lang.Object.GetObject<global::Com.Chartboost.Sdk.ChartboostDelegate> (jnienv, native__this, JniHandleOwnership.DoNotTransfer);
			string p0 = JNIEnv.GetString (native_p0, JniHandleOwnership.DoNotTransfer);
			__this.DidClickRewardedVideo (p0);
		}
#pragma warning restore 0169

		static IntPtr id_didClickRewardedVideo_Ljava_lang_String_;
		[Register ("didClickRewardedVideo", "(Ljava/lang/String;)V", "GetDidClickRewardedVideo_Ljava_lang_String_Handler")]
		public virtual unsafe void DidClickRewardedVideo (string p0)
		{
			if (id_didClickRewardedVideo_Ljava_lang_String_ == IntPtr.Zero)
				id_didClickRewardedVideo_Ljava_lang_String_ = JNIEnv.GetMethodID (class_ref, "didClickRewardedVideo", "(Ljava/lang/String;)V");
			IntPtr native_p0 = JNIEnv.NewString (p0);
			if (GetType () == ThresholdType)
				JNIEnv.CallVoidMethod  (Handle, id_didClickRewardedVideo_Ljava_lang_String_, new JValue (native_p0));
			else
				JNIEnv.CallNonvirtualVoidMethod  (Handle, ThresholdClass, JNIEnv.GetMethodID (ThresholdClass, "didClickRewardedVideo", "(Ljava/lang/String;)V"), new JValue (native_p0));
			JNIEnv.DeleteLocalRef (native_p0);
		}

		/// <summary>
		/// Cached delegate for didCloseInterstitial.
		/// </summary>
		static Delegate cb_didCloseInterstitial_Ljava_lang_String_;
#pragma warning disable 0169
		static Delegate GetDidCloseInterstitial_Ljava_lang_String_Handler ()
		{
			if (cb_didCloseInterstitial_Ljava_lang_String_ == null)
				cb_didCloseInterstitial_Ljava_lang_String_ = JNINativeWrapper.CreateDelegate ((Action<IntPtr, IntPtr, IntPtr>) n_DidCloseInterstitial_Ljava_lang_String_);
			return cb_didCloseInterstitial_Ljava_lang_String_;
		}

		static void n_DidCloseInterstitial_Ljava_lang_String_ (IntPtr jnienv, IntPtr native__this, IntPtr native_p0)
		{
			var __this = global::Java.Lang.Object.GetObject<global::Com.Chartboost.Sdk.ChartboostDelegate> (jnienv, native__this, JniHandleOwnership.DoNotTransfer);
			string p0 = JNIEnv.GetString (native_p0, JniHandleOwnership.DoNotTransfer);
			__this.DidCloseInterstitial (p0);
		}
#pragma warning restore 0169

		static IntPtr id_didCloseInterstitial_Ljava_lang_String_;
		[Register ("didCloseInterstitial", "(Ljava/lang/String;)V", "GetDidCloseInterstitial_Ljava_lang_String_Handler")]
		public virtual unsafe void DidCloseInterstitial (string p0)
		{
			if (id_didCloseInterstitial_Ljava_lang_String_ == IntPtr.Zero)
				id_didCloseInterstitial_Ljava_lang_String_ = JNIEnv.GetMethodID (class_ref, "didCloseInterstitial", "(Ljava/lang/String;)V");
			IntPtr native_p0 = JNIEnv.NewString (p0);
			if (GetType () == ThresholdType)
				JNIEnv.CallVoidMethod  (Handle, id_didCloseInterstitial_Ljava_lang_String_, new JValue (native_p0));
			else
				JNIEnv.CallNonvirtualVoidMethod  (Handle, ThresholdClass, JNIEnv.GetMethodID (ThresholdClass, "didCloseInterstitial", "(Ljava/lang/String;)V"), new JValue (native_p0));
			JNIEnv.DeleteLocalRef (native_p0);
		}

		/// <summary>
		/// Cached delegate for didCloseMoreApps.
		/// </summary>
		static Delegate cb_didCloseMoreApps_Ljava_lang_String_;
#pragma warning disable 0169
		static Delegate GetDidCloseMoreApps_Ljava_lang_String_Handler ()
		{
			if (cb_didCloseMoreApps_Ljava_lang_String_ == null)
				cb_didCloseMoreApps_Ljava_lang_String_ = JNINativeWrapper.CreateDelegate ((Action<IntPtr, IntPtr, IntPtr>) n_DidCloseMoreApps_Ljava_lang_String_);
			return cb_didCloseMoreApps_Ljava_lang_String_;
		}

		static void n_DidCloseMoreApps_Ljava_lang_String_ (IntPtr jnienv, IntPtr native__this, IntPtr native_p0)
		{
			var __this = global::Java.Lang.Object.GetObject<global::Com.Chartboost.Sdk.ChartboostDelegate> (jnienv, native__this, JniHandleOwnership.DoNotTransfer);
			string p0 = JNIEnv.GetString (native_p0, JniHandleOwnership.DoNotTransfer);
			__this.DidCloseMoreApps (p0);
		}
#pragma warning restore 0169

		static IntPtr id_didCloseMoreApps_Ljava_lang_String_;
		[Register ("didCloseMoreApps", "(Ljava/lang/String;)V", "GetDidCloseMoreApps_Ljava_lang_String_Handler")]
		public virtual unsafe void DidCloseMoreApps (string p0)
		{
			if (id_didCloseMoreApps_Ljava_lang_String_ == IntPtr.Zero)
				id_didCloseMoreApps_Ljava_lang_String_ = JNIEnv.GetMethodID (class_ref, "didCloseMoreApps", "(Ljava/lang/String;)V");
			IntPtr native_p0 = JNIEnv.NewString (p0);
			if (GetType () == ThresholdType)
				JNIEnv.CallVoidMethod  (Handle, id_didCloseMoreApps_Ljava_lang_String_, new JValue (native_p0));
			else
				JNIEnv.CallNonvirtualVoidMethod  (Handle, ThresholdClass, JNIEnv.GetMethodID (ThresholdClass, "didCloseMoreApps", "(Ljava/lang/String;)V"), new JValue (native_p0));
			JNIEnv.DeleteLocalRef (native_p0);
		}

		/// <summary>
		/// Cached delegate for didCloseRewardedVideo.
		/// </summary>
		static Delegate cb_didCloseRewardedVideo_Ljava_lang_String_;
#pragma warning disable 0169
		static Delegate GetDidCloseRewardedVideo_Ljava_lang_String_Handler ()
		{
			if (cb_didCloseRewardedVideo_Ljava_lang_String_ == null)
				cb_didCloseRewardedVideo_Ljava_lang_String_ = JNINativeWrapper.CreateDelegate ((Action<IntPtr, IntPtr, IntPtr>) n_DidCloseRewardedVideo_Ljava_lang_String_);
			return cb_didCloseRewardedVideo_Ljava_lang_String_;
		}

		static void n_DidCloseRewardedVideo_Ljava_lang_String_ (IntPtr jnienv, IntPtr native__this, IntPtr native_p0)
		{
			var __this = global::Java.Lang.Object.GetObject<global::Com.Chartboost.Sdk.ChartboostDelegate> (jnienv, native__this, JniHandleOwnership.DoNotTransfer);
			string p0 = JNIEnv.GetString (native_p0, JniHandleOwnership.DoNotTransfer);
			__this.DidCloseRewardedVideo (p0);
		}
#pragma warning restore 0169

		static IntPtr id_didCloseRewardedVideo_Ljava_lang_String_;
		[Register ("didCloseRewardedVideo", "(Ljava/lang/String;)V", "GetDidCloseRewardedVideo_Ljava_lang_String_Handler")]
		public virtual unsafe void DidCloseRewardedVideo (string p0)
		{
			if (id_didCloseRewardedVideo_Ljava_lang_String_ == IntPtr.Zero)
				id_didCloseRewardedVideo_Ljava_lang_String_ = JNIEnv.GetMethodID (class_ref, "didCloseRewardedVideo", "(Ljava/lang/String;)V");
			IntPtr native_p0 = JNIEnv.NewString (p0);
			if (GetType () == ThresholdType)
				JNIEnv.CallVoidMethod  (Handle, id_didCloseRewardedVideo_Ljava_lang_String_, new JValue (native_p0));
			else
				JNIEnv.CallNonvirtualVoidMethod  (Handle, ThresholdClass, JNIEnv.GetMethodID (ThresholdClass, "didCloseRewardedVideo", "(Ljava/lang/String;)V"), new JValue (native_p0));
			JNIEnv.DeleteLocalRef (native_p0);
		}

		/// <summary>
		/// The delegate type has an extra int parameter because the Java method takes (String,
		/// int).
		/// </summary>
		static Delegate cb_didCompleteRewardedVideo_Ljava_lang_String_I;
#pragma warning disable 0169
		static Delegate GetDidCompleteRewardedVideo_Ljava_lang_String_IHandler ()
		{
			if (cb_didCompleteRewardedVideo_Ljava_lang_String_I == null)
				cb_didCompleteRewardedVideo_Ljava_lang_String_I = JNINativeWrapper.CreateDelegate ((Action<IntPtr, IntPtr, IntPtr, int>) n_DidCompleteRewardedVideo_Ljava_lang_String_I);
			return cb_didCompleteRewardedVideo_Ljava_lang_String_I;
		}

		/// <summary>
		/// p1 arrives as a Java int and needs no conversion or release; only the string is a
		/// reference.
		/// </summary>
		static void n_DidCompleteRewardedVideo_Ljava_lang_String_I (IntPtr jnienv, IntPtr native__this, IntPtr native_p0, int p1)
		{
			var __this = global::Java.Lang.Object.GetObject<global::Com.Chartboost.Sdk.ChartboostDelegate> (jnienv, native__this, JniHandleOwnership.DoNotTransfer);
			string p0 = JNIEnv.GetString (native_p0, JniHandleOwnership.DoNotTransfer);
			__this.DidCompleteRewardedVideo (p0, p1);
		}
#pragma warning restore 0169

		static IntPtr id_didCompleteRewardedVideo_Ljava_lang_String_I;
		/// <summary>
		/// "I" in the signature is a Java int, matching the C# int parameter.
		/// </summary>
		[Register ("didCompleteRewardedVideo", "(Ljava/lang/String;I)V", "GetDidCompleteRewardedVideo_Ljava_lang_String_IHandler")]
		public virtual unsafe void DidCompleteRewardedVideo (string p0, int p1)
		{
			if (id_didCompleteRewardedVideo_Ljava_lang_String_I == IntPtr.Zero)
				id_didCompleteRewardedVideo_Ljava_lang_String_I = JNIEnv.GetMethodID (class_ref, "didCompleteRewardedVideo", "(Ljava/lang/String;I)V");
			IntPtr native_p0 = JNIEnv.NewString (p0);
			if (GetType () == ThresholdType)
				JNIEnv.CallVoidMethod  (Handle, id_didCompleteRewardedVideo_Ljava_lang_String_I, new JValue (native_p0), new JValue (p1));
			else
				JNIEnv.CallNonvirtualVoidMethod  (Handle, ThresholdClass, JNIEnv.GetMethodID (ThresholdClass, "didCompleteRewardedVideo", "(Ljava/lang/String;I)V"), new JValue (native_p0), new JValue (p1));
			JNIEnv.DeleteLocalRef (native_p0);
		}

		/// <summary>
		/// Cached delegate for didDismissInterstitial.
		/// </summary>
		static Delegate cb_didDismissInterstitial_Ljava_lang_String_;
#pragma warning disable 0169
		static Delegate GetDidDismissInterstitial_Ljava_lang_String_Handler ()
		{
			if (cb_didDismissInterstitial_Ljava_lang_String_ == null)
				cb_didDismissInterstitial_Ljava_lang_String_ = JNINativeWrapper.CreateDelegate ((Action<IntPtr, IntPtr, IntPtr>) n_DidDismissInterstitial_Ljava_lang_String_);
			return cb_didDismissInterstitial_Ljava_lang_String_;
		}

		static void n_DidDismissInterstitial_Ljava_lang_String_ (IntPtr jnienv, IntPtr native__this, IntPtr native_p0)
		{
			var __this = global::Java.Lang.Object.GetObject<global::Com.Chartboost.Sdk.ChartboostDelegate> (jnienv, native__this, JniHandleOwnership.DoNotTransfer);
			string p0 = JNIEnv.GetString (native_p0, JniHandleOwnership.DoNotTransfer);
			__this.DidDismissInterstitial (p0);
		}
#pragma warning restore 0169

		static IntPtr id_didDismissInterstitial_Ljava_lang_String_;
		[Register ("didDismissInterstitial", "(Ljava/lang/String;)V", "GetDidDismissInterstitial_Ljava_lang_String_Handler")]
		public virtual unsafe void DidDismissInterstitial (string p0)
		{
			if (id_didDismissInterstitial_Ljava_lang_String_ == IntPtr.Zero)
				id_didDismissInterstitial_Ljava_lang_String_ = JNIEnv.GetMethodID (class_ref, "didDismissInterstitial", "(Ljava/lang/String;)V");
			IntPtr native_p0 = JNIEnv.NewString (p0);
			if (GetType () == ThresholdType)
				JNIEnv.CallVoidMethod  (Handle, id_didDismissInterstitial_Ljava_lang_String_, new JValue (native_p0));
			else
				JNIEnv.CallNonvirtualVoidMethod  (Handle, ThresholdClass, JNIEnv.GetMethodID (ThresholdClass, "didDismissInterstitial", "(Ljava/lang/String;)V"), new JValue (native_p0));
			JNIEnv.DeleteLocalRef (native_p0);
		}

		/// <summary>
		/// Cached delegate for didDismissMoreApps.
		/// </summary>
		static Delegate cb_didDismissMoreApps_Ljava_lang_String_;
#pragma warning disable 0169
		static Delegate GetDidDismissMoreApps_Ljava_lang_String_Handler ()
		{
			if (cb_didDismissMoreApps_Ljava_lang_String_ == null)
				cb_didDismissMoreApps_Ljava_lang_String_ = JNINativeWrapper.CreateDelegate ((Action<IntPtr, IntPtr, IntPtr>) n_DidDismissMoreApps_Ljava_lang_String_);
			return cb_didDismissMoreApps_Ljava_lang_String_;
		}

		static void n_DidDismissMoreApps_Ljava_lang_String_ (IntPtr jnienv, IntPtr native__this, IntPtr native_p0)
		{
			var __this = global::Java.Lang.Object.GetObject<global::Com.Chartboost.Sdk.ChartboostDelegate> (jnienv, native__this, JniHandleOwnership.DoNotTransfer);
			string p0 = JNIEnv.GetString (native_p0, JniHandleOwnership.DoNotTransfer);
			__this.DidDismissMoreApps (p0);
		}
#pragma warning restore 0169

		static IntPtr id_didDismissMoreApps_Ljava_lang_String_;
		[Register ("didDismissMoreApps", "(Ljava/lang/String;)V", "GetDidDismissMoreApps_Ljava_lang_String_Handler")]
		public virtual unsafe void DidDismissMoreApps (string p0)
		{
			if (id_didDismissMoreApps_Ljava_lang_String_ == IntPtr.Zero)
				id_didDismissMoreApps_Ljava_lang_String_ = JNIEnv.GetMethodID (class_ref, "didDismissMoreApps", "(Ljava/lang/String;)V");
			IntPtr native_p0 = JNIEnv.NewString (p0);
			if (GetType () == ThresholdType)
				JNIEnv.CallVoidMethod  (Handle, id_didDismissMoreApps_Ljava_lang_String_, new JValue (native_p0));
			else
				JNIEnv.CallNonvirtualVoidMethod  (Handle, ThresholdClass, JNIEnv.GetMethodID (ThresholdClass, "didDismissMoreApps", "(Ljava/lang/String;)V"), new JValue (native_p0));
			JNIEnv.DeleteLocalRef (native_p0);
		}

		/// <summary>
		/// Cached delegate for didDismissRewardedVideo.
		/// </summary>
		static Delegate cb_didDismissRewardedVideo_Ljava_lang_String_;
#pragma warning disable 0169
		static Delegate GetDidDismissRewardedVideo_Ljava_lang_String_Handler ()
		{
			if (cb_didDismissRewardedVideo_Ljava_lang_String_ == null)
				cb_didDismissRewardedVideo_Ljava_lang_String_ = JNINativeWrapper.CreateDelegate ((Action<IntPtr, IntPtr, IntPtr>) n_DidDismissRewardedVideo_Ljava_lang_String_);
			return cb_didDismissRewardedVideo_Ljava_lang_String_;
		}

		static void n_DidDismissRewardedVideo_Ljava_lang_String_ (IntPtr jnienv, IntPtr native__this, IntPtr native_p0)
		{
			var __this = global::Java.Lang.Object.GetObject<global::Com.Chartboost.Sdk.ChartboostDelegate> (jnienv, native__this, JniHandleOwnership.DoNotTransfer);
			string p0 = JNIEnv.GetString (native_p0, JniHandleOwnership.DoNotTransfer);
			__this.DidDismissRewardedVideo (p0);
		}
#pragma warning restore 0169

		static IntPtr id_didDismissRewardedVideo_Ljava_lang_String_;
		[Register ("didDismissRewardedVideo", "(Ljava/lang/String;)V", "GetDidDismissRewardedVideo_Ljava_lang_String_Handler")]
		public virtual unsafe void DidDismissRewardedVideo (string p0)
		{
			if (id_didDismissRewardedVideo_Ljava_lang_String_ == IntPtr.Zero)
				id_didDismissRewardedVideo_Ljava_lang_String_ = JNIEnv.GetMethodID (class_ref, "didDismissRewardedVideo", "(Ljava/lang/String;)V");
			IntPtr native_p0 = JNIEnv.NewString (p0);
			if (GetType () == ThresholdType)
				JNIEnv.CallVoidMethod  (Handle, id_didDismissRewardedVideo_Ljava_lang_String_, new JValue (native_p0));
			else
				JNIEnv.CallNonvirtualVoidMethod  (Handle, ThresholdClass, JNIEnv.GetMethodID (ThresholdClass, "didDismissRewardedVideo", "(Ljava/lang/String;)V"), new JValue (native_p0));
			JNIEnv.DeleteLocalRef (native_p0);
		}

		/// <summary>
		/// Cached delegate for didDisplayInterstitial.
		/// </summary>
		static Delegate cb_didDisplayInterstitial_Ljava_lang_String_;
#pragma warning disable 0169
		static Delegate GetDidDisplayInterstitial_Ljava_lang_String_Handler ()
		{
			if (cb_didDisplayInterstitial_Ljava_lang_String_ == null)
				cb_didDisplayInterstitial_Ljava_lang_String_ = JNINativeWrapper.CreateDelegate ((Action<IntPtr, IntPtr, IntPtr>) n_DidDisplayInterstitial_Ljava_lang_String_);
			return cb_didDisplayInterstitial_Ljava_lang_String_;
		}

		static void n_DidDisplayInterstitial_Ljava_lang_String_ (IntPtr jnienv, IntPtr native__this, IntPtr native_p0)
		{
			var __this = global::Java.Lang.Object.GetObject<global::Com.Chartboost.Sdk.ChartboostDelegate> (jnienv, native__this, JniHandleOwnership.DoNotTransfer);
			string p0 = JNIEnv.GetString (native_p0, JniHandleOwnership.DoNotTransfer);
			__this.DidDisplayInterstitial (p0);
		}
#pragma warning restore 0169

		static IntPtr id_didDisplayInterstitial_Ljava_lang_String_;
		[Register ("didDisplayInterstitial", "(Ljava/lang/String;)V", "GetDidDisplayInterstitial_Ljava_lang_String_Handler")]
		public virtual unsafe void DidDisplayInterstitial (string p0)
		{
			if (id_didDisplayInterstitial_Ljava_lang_String_ == IntPtr.Zero)
				id_didDisplayInterstitial_Ljava_lang_String_ = JNIEnv.GetMethodID (class_ref, "didDisplayInterstitial", "(Ljava/lang/String;)V");
			IntPtr native_p0 = JNIEnv.NewString (p0);
			if (GetType () == ThresholdType)
				JNIEnv.CallVoidMethod  (Handle, id_didDisplayInterstitial_Ljava_lang_String_, new JValue (native_p0));
			else
				JNIEnv.CallNonvirtualVoidMethod  (Handle, ThresholdClass, JNIEnv.GetMethodID (ThresholdClass, "didDisplayInterstitial", "(Ljava/lang/String;)V"), new JValue (native_p0));
			JNIEnv.DeleteLocalRef (native_p0);
		}

		/// <summary>
		/// Cached delegate for didDisplayMoreApps.
		/// </summary>
		static Delegate cb_didDisplayMoreApps_Ljava_lang_String_;
#pragma warning disable 0169
		static Delegate GetDidDisplayMoreApps_Ljava_lang_String_Handler ()
		{
			if (cb_didDisplayMoreApps_Ljava_lang_String_ == null)
				cb_didDisplayMoreApps_Ljava_lang_String_ = JNINativeWrapper.CreateDelegate ((Action<IntPtr, IntPtr, IntPtr>) n_DidDisplayMoreApps_Ljava_lang_String_);
			return cb_didDisplayMoreApps_Ljava_lang_String_;
		}

		static void n_DidDisplayMoreApps_Ljava_lang_String_ (IntPtr jnienv, IntPtr native__this, IntPtr native_p0)
		{
			var __this = global::Java.Lang.Object.GetObject<global::Com.Chartboost.Sdk.ChartboostDelegate> (jnienv, native__this, JniHandleOwnership.DoNotTransfer);
			string p0 = JNIEnv.GetString (native_p0, JniHandleOwnership.DoNotTransfer);
			__this.DidDisplayMoreApps (p0);
		}
#pragma warning restore 0169

		static IntPtr id_didDisplayMoreApps_Ljava_lang_String_;
		[Register ("didDisplayMoreApps", "(Ljava/lang/String;)V", "GetDidDisplayMoreApps_Ljava_lang_String_Handler")]
		public virtual unsafe void DidDisplayMoreApps (string p0)
		{
			if (id_didDisplayMoreApps_Ljava_lang_String_ == IntPtr.Zero)
				id_didDisplayMoreApps_Ljava_lang_String_ = JNIEnv.GetMethodID (class_ref, "didDisplayMoreApps", "(Ljava/lang/String;)V");
			IntPtr native_p0 = JNIEnv.NewString (p0);
			if (GetType () == ThresholdType)
				JNIEnv.CallVoidMethod  (Handle, id_didDisplayMoreApps_Ljava_lang_String_, new JValue (native_p0));
			else
				JNIEnv.CallNonvirtualVoidMethod  (Handle, ThresholdClass, JNIEnv.GetMethodID (ThresholdClass, "didDisplayMoreApps", "(Ljava/lang/String;)V"), new JValue (native_p0));
			JNIEnv.DeleteLocalRef (native_p0);
		}

		/// <summary>
		/// Cached delegate for didDisplayRewardedVideo.
		/// </summary>
		static Delegate cb_didDisplayRewardedVideo_Ljava_lang_String_;
#pragma warning disable 0169
		static Delegate GetDidDisplayRewardedVideo_Ljava_lang_String_Handler ()
		{
			if (cb_didDisplayRewardedVideo_Ljava_lang_String_ == null)
				cb_didDisplayRewardedVideo_Ljava_lang_String_ = JNINativeWrapper.CreateDelegate ((Action<IntPtr, IntPtr, IntPtr>) n_DidDisplayRewardedVideo_Ljava_lang_String_);
			return cb_didDisplayRewardedVideo_Ljava_lang_String_;
		}

		static void n_DidDisplayRewardedVideo_Ljava_lang_String_ (IntPtr jnienv, IntPtr native__this, IntPtr native_p0)
		{
			var __this = global::Java.Lang.Object.GetObject<global::Com.Chartboost.Sdk.ChartboostDelegate> (jnienv, native__this, JniHandleOwnership.DoNotTransfer);
			string p0 = JNIEnv.GetString (native_p0, JniHandleOwnership.DoNotTransfer);
			__this.DidDisplayRewardedVideo (p0);
		}
#pragma warning restore 0169

		static IntPtr id_didDisplayRewardedVideo_Ljava_lang_String_;
		[Register ("didDisplayRewardedVideo", "(Ljava/lang/String;)V", "GetDidDisplayRewardedVideo_Ljava_lang_String_Handler")]
		public virtual unsafe void DidDisplayRewardedVideo (string p0)
		{
			if (id_didDisplayRewardedVideo_Ljava_lang_String_ == IntPtr.Zero)
				id_didDisplayRewardedVideo_Ljava_lang_String_ = JNIEnv.GetMethodID (class_ref, "didDisplayRewardedVideo", "(Ljava/lang/String;)V");
			IntPtr native_p0 = JNIEnv.NewString (p0);
			if (GetType () == ThresholdType)
				JNIEnv.CallVoidMethod  (Handle, id_didDisplayRewardedVideo_Ljava_lang_String_, new JValue (native_p0));
			else
				JNIEnv.CallNonvirtualVoidMethod  (Handle, ThresholdClass, JNIEnv.GetMethodID (ThresholdClass, "didDisplayRewardedVideo", "(Ljava/lang/String;)V"), new JValue (native_p0));
			JNIEnv.DeleteLocalRef (native_p0);
		}

		/// <summary>
		/// Delegate takes two reference arguments: the string and the CBImpressionError object.
		/// </summary>
		static Delegate cb_didFailToLoadInPlay_Ljava_lang_String_Lcom_chartboost_sdk_Model_CBError_CBImpressionError_;
#pragma warning disable 0169
		static Delegate GetDidFailToLoadInPlay_Ljava_lang_String_Lcom_chartboost_sdk_Model_CBError_CBImpressionError_Handler ()
		{
			if (cb_didFailToLoadInPlay_Ljava_lang_String_Lcom_chartboost_sdk_Model_CBError_CBImpressionError_ == null)
				cb_didFailToLoadInPlay_Ljava_lang_String_Lcom_chartboost_sdk_Model_CBError_CBImpressionError_ = JNINativeWrapper.CreateDelegate ((Action<IntPtr, IntPtr, IntPtr, IntPtr>) n_DidFailToLoadInPlay_Ljava_lang_String_Lcom_chartboost_sdk_Model_CBError_CBImpressionError_);
			return cb_didFailToLoadInPlay_Ljava_lang_String_Lcom_chartboost_sdk_Model_CBError_CBImpressionError_;
		}

		static void n_DidFailToLoadInPlay_Ljava_lang_String_Lcom_chartboost_sdk_Model_CBError_CBImpressionError_ (IntPtr jnienv, IntPtr native__this, IntPtr native_p0, IntPtr native_p1)
		{
			var __this = global::Java.Lang.Object.GetObject<global::Com.Chartboost.Sdk.ChartboostDelegate> (jnienv, native__this, JniHandleOwnership.DoNotTransfer);
			string p0 = JNIEnv.GetString (native_p0, JniHandleOwnership.DoNotTransfer);
			// Wraps the Java error object in its managed binding type without taking ownership of
			// the borrowed reference.
			global::Com.Chartboost.Sdk.Model.CBError.CBImpressionError p1 = global::Java.Lang.Object.GetObject<global::Com.Chartboost.Sdk.Model.CBError.CBImpressionError> (native_p1, JniHandleOwnership.DoNotTransfer);
			__this.DidFailToLoadInPlay (p0, p1);
		}
#pragma warning restore 0169

		static IntPtr id_didFailToLoadInPlay_Ljava_lang_String_Lcom_chartboost_sdk_Model_CBError_CBImpressionError_;
		/// <summary>
		/// The "$" in the signature names CBImpressionError as a nested class of CBError; it must
		/// match the JVM class name.
		/// </summary>
		[Register ("didFailToLoadInPlay", "(Ljava/lang/String;Lcom/chartboost/sdk/Model/CBError$CBImpressionError;)V", "GetDidFailToLoadInPlay_Ljava_lang_String_Lcom_chartboost_sdk_Model_CBError_CBImpressionError_Handler")]
		public virtual unsafe void DidFailToLoadInPlay (string p0, global::Com.Chartboost.Sdk.Model.CBError.CBImpressionError p1)
		{
			if (id_didFailToLoadInPlay_Ljava_lang_String_Lcom_chartboost_sdk_Model_CBError_CBImpressionError_ == IntPtr.Zero)
				id_didFailToLoadInPlay_Ljava_lang_String_Lcom_chartboost_sdk_Model_CBError_CBImpressionError_ = JNIEnv.GetMethodID (class_ref, "didFailToLoadInPlay", "(Ljava/lang/String;Lcom/chartboost/sdk/Model/CBError$CBImpressionError;)V");
			IntPtr native_p0 = JNIEnv.NewString (p0);
			if (GetType () == ThresholdType)
				JNIEnv.CallVoidMethod  (Handle, id_didFailToLoadInPlay_Ljava_lang_String_Lcom_chartboost_sdk_Model_CBError_CBImpressionError_, new JValue (native_p0), new JValue (p1));
			else
				JNIEnv.CallNonvirtualVoidMethod  (Handle, ThresholdClass, JNIEnv.GetMethodID (ThresholdClass, "didFailToLoadInPlay", "(Ljava/lang/String;Lcom/chartboost/sdk/Model/CBError$CBImpressionError;)V"), new JValue (native_p0), new JValue (p1));
			JNIEnv.DeleteLocalRef (native_p0);
		}

		/// <summary>
		/// Same shape as DidFailToLoadInPlay, for interstitials.
		/// </summary>
		static Delegate cb_didFailToLoadInterstitial_Ljava_lang_String_Lcom_chartboost_sdk_Model_CBError_CBImpressionError_;
#pragma warning disable 0169
		static Delegate GetDidFailToLoadInterstitial_Ljava_lang_String_Lcom_chartboost_sdk_Model_CBError_CBImpressionError_Handler ()
		{
			if (cb_didFailToLoadInterstitial_Ljava_lang_String_Lcom_chartboost_sdk_Model_CBError_CBImpressionError_ == null)
				cb_didFailToLoadInterstitial_Ljava_lang_String_Lcom_chartboost_sdk_Model_CBError_CBImpressionError_ = JNINativeWrapper.CreateDelegate ((Action<IntPtr, IntPtr, IntPtr, IntPtr>) n_DidFailToLoadInterstitial_Ljava_lang_String_Lcom_chartboost_sdk_Model_CBError_CBImpressionError_);
			return cb_didFailToLoadInterstitial_Ljava_lang_String_Lcom_chartboost_sdk_Model_CBError_CBImpressionError_;
		}

		static void n_DidFailToLoadInterstitial_Ljava_lang_String_Lcom_chartboost_sdk_Model_CBError_CBImpressionError_ (IntPtr jnienv, IntPtr native__this, IntPtr native_p0, IntPtr native_p1)
		{
			var __this = global::Java.Lang.Object.GetObject<global::Com.Chartboost.Sdk.ChartboostDelegate> (jnienv, native__this, JniHandleOwnership.DoNotTransfer);
			string p0 = JNIEnv.GetString (native_p0, JniHandleOwnership.DoNotTransfer);
			global::Com.Chartboost.Sdk.Model.CBError.CBImpressionError p1 = global::Java.Lang.Object.GetObject<global::Com.Chartboost.Sdk.Model.CBError.CBImpressionError> (native_p1, JniHandleOwnership.DoNotTransfer);
			__this.DidFailToLoadInterstitial (p0, p1);
		}
#pragma warning restore 0169

		static IntPtr id_didFailToLoadInterstitial_Ljava_lang_String_Lcom_chartboost_sdk_Model_CBError_CBImpressionError_;
		/// <summary>
		/// Signature uses the nested-class form CBError$CBImpressionError.
		/// </summary>
		[Register ("didFailToLoadInterstitial", "(Ljava/lang/String;Lcom/chartboost/sdk/Model/CBError$CBImpressionError;)V", "GetDidFailToLoadInterstitial_Ljava_lang_String_Lcom_chartboost_sdk_Model_CBError_CBImpressionError_Handler")]
		public virtual unsafe void DidFailToLoadInterstitial (string p0, global::Com.Chartboost.Sdk.Model.CBError.CBImpressionError p1)
		{
			if (id_didFailToLoadInterstitial_Ljava_lang_String_Lcom_chartboost_sdk_Model_CBError_CBImpressionError_ == IntPtr.Zero)
				id_didFailToLoadInterstitial_Ljava_lang_String_Lcom_chartboost_sdk_Model_CBError_CBImpressionError_ = JNIEnv.GetMethodID (class_ref, "didFailToLoadInterstitial", "(Ljava/lang/String;Lcom/chartboost/sdk/Model/CBError$CBImpressionError;)V");
			IntPtr native_p0 = JNIEnv.NewString (p0);
			if (GetType () == ThresholdType)
				JNIEnv.CallVoidMethod  (Handle, id_didFailToLoadInterstitial_Ljava_lang_String_Lcom_chartboost_sdk_Model_CBError_CBImpressionError_, new JValue (native_p0), new JValue (p1));
			else
				JNIEnv.CallNonvirtualVoidMethod  (Handle, ThresholdClass, JNIEnv.GetMethodID (ThresholdClass, "didFailToLoadInterstitial", "(Ljava/lang/String;Lcom/chartboost/sdk/Model/CBError$CBImpressionError;)V"), new JValue (native_p0), new JValue (p1));
			JNIEnv.DeleteLocalRef (native_p0);
		}

		/// <summary>
		/// Same shape as DidFailToLoadInPlay, for more-apps.
		/// </summary>
		static Delegate cb_didFailToLoadMoreApps_Ljava_lang_String_Lcom_chartboost_sdk_Model_CBError_CBImpressionError_;
#pragma warning disable 0169
		static Delegate GetDidFailToLoadMoreApps_Ljava_lang_String_Lcom_chartboost_sdk_Model_CBError_CBImpressionError_Handler ()
		{
			if (cb_didFailToLoadMoreApps_Ljava_lang_String_Lcom_chartboost_sdk_Model_CBError_CBImpressionError_ == null)
				cb_didFailToLoadMoreApps_Ljava_lang_String_Lcom_chartboost_sdk_Model_CBError_CBImpressionError_ = JNINativeWrapper.CreateDelegate ((Action<IntPtr, IntPtr, IntPtr, IntPtr>) n_DidFailToLoadMoreApps_Ljava_lang_String_Lcom_chartboost_sdk_Model_CBError_CBImpressionError_);
			return cb_didFailToLoadMoreApps_Ljava_lang_String_Lcom_chartboost_sdk_Model_CBError_CBImpressionError_;
		}

		static void n_DidFailToLoadMoreApps_Ljava_lang_String_Lcom_chartboost_sdk_Model_CBError_CBImpressionError_ (IntPtr jnienv, IntPtr native__this, IntPtr native_p0, IntPtr native_p1)
		{
			var __this = global::Java.Lang.Object.GetObject<global::Com.Chartboost.Sdk.ChartboostDelegate> (jnienv, native__this, JniHandleOwnership.DoNotTransfer);
			string p0 = JNIEnv.GetString (native_p0, JniHandleOwnership.DoNotTransfer);
			global::Com.Chartboost.Sdk.Model.CBError.CBImpressionError p1 = global::Java.Lang.Object.GetObject<global::Com.Chartboost.Sdk.Model.CBError.CBImpressionError> (native_p1, JniHandleOwnership.DoNotTransfer);
			__this.DidFailToLoadMoreApps (p0, p1);
		}
#pragma warning restore 0169

		static IntPtr id_didFailToLoadMoreApps_Ljava_lang_String_Lcom_chartboost_sdk_Model_CBError_CBImpressionError_;
		[Register ("didFailToLoadMoreApps", "(Ljava/lang/String;Lcom/chartboost/sdk/Model/CBError$CBImpressionError;)V", "GetDidFailToLoadMoreApps_Ljava_lang_String_Lcom_chartboost_sdk_Model_CBError_CBImpressionError_Handler")]
		public virtual unsafe void DidFailToLoadMoreApps (string p0, global::Com.Chartboost.Sdk.Model.CBError.CBImpressionError p1)
		{
			if (id_didFailToLoadMoreApps_Ljava_lang_String_Lcom_chartboost_sdk_Model_CBError_CBImpressionError_ == IntPtr.Zero)
				id_didFailToLoadMoreApps_Ljava_lang_String_Lcom_chartboost_sdk_Model_CBError_CBImpressionError_ = JNIEnv.GetMethodID (class_ref, "didFailToLoadMoreApps", "(Ljava/lang/String;Lcom/chartboost/sdk/Model/CBError$CBImpressionError;)V");
			IntPtr native_p0 = JNIEnv.NewString (p0);
			if (GetType () == ThresholdType)
				JNIEnv.CallVoidMethod  (Handle, id_didFailToLoadMoreApps_Ljava_lang_String_Lcom_chartboost_sdk_Model_CBError_CBImpressionError_, new JValue (native_p0), new JValue (p1));
			else
				JNIEnv.CallNonvirtualVoidMethod  (Handle, ThresholdClass, JNIEnv.GetMethodID (ThresholdClass, "didFailToLoadMoreApps", "(Ljava/lang/String;Lcom/chartboost/sdk/Model/CBError$CBImpressionError;)V"), new JValue (native_p0), new JValue (p1));
			JNIEnv.DeleteLocalRef (native_p0);
		}

		/// <summary>
		/// Same shape as DidFailToLoadInPlay, for rewarded video.
		/// </summary>
		static Delegate cb_didFailToLoadRewardedVideo_Ljava_lang_String_Lcom_chartboost_sdk_Model_CBError_CBImpressionError_;
#pragma warning disable 0169
		static Delegate GetDidFailToLoadRewardedVideo_Ljava_lang_String_Lcom_chartboost_sdk_Model_CBError_CBImpressionError_Handler ()
		{
			if (cb_didFailToLoadRewardedVideo_Ljava_lang_String_Lcom_chartboost_sdk_Model_CBError_CBImpressionError_ == null)
				cb_didFailToLoadRewardedVideo_Ljava_lang_String_Lcom_chartboost_sdk_Model_CBError_CBImpressionError_ = JNINativeWrapper.CreateDelegate ((Action<IntPtr, IntPtr, IntPtr, IntPtr>) n_DidFailToLoadRewardedVideo_Ljava_lang_String_Lcom_chartboost_sdk_Model_CBError_CBImpressionError_);
			return cb_didFailToLoadRewardedVideo_Ljava_lang_String_Lcom_chartboost_sdk_Model_CBError_CBImpressionError_;
		}

		static void n_DidFailToLoadRewardedVideo_Ljava_lang_String_Lcom_chartboost_sdk_Model_CBError_CBImpressionError_ (IntPtr jnienv, IntPtr native__this, IntPtr native_p0, IntPtr native_p1)
		{
			var __this = global::Java.Lang.Object.GetObject<global::Com.Chartboost.Sdk.ChartboostDelegate> (jnienv, native__this, JniHandleOwnership.DoNotTransfer);
			string p0 = JNIEnv.GetString (native_p0, JniHandleOwnership.DoNotTransfer);
			global::Com.Chartboost.Sdk.Model.CBError.CBImpressionError p1 = global::Java.Lang.Object.GetObject<global::Com.Chartboost.Sdk.Model.CBError.CBImpressionError> (native_p1, JniHandleOwnership.DoNotTransfer);
			__this.DidFailToLoadRewardedVideo (p0, p1);
		}
#pragma warning restore 0169

		static IntPtr id_didFailToLoadRewardedVideo_Ljava_lang_String_Lcom_chartboost_sdk_Model_CBError_CBImpressionError_;
		[Register ("didFailToLoadRewardedVideo", "(Ljava/lang/String;Lcom/chartboost/sdk/Model/CBError$CBImpressionError;)V", "GetDidFailToLoadRewardedVideo_Ljava_lang_String_Lcom_chartboost_sdk_Model_CBError_CBImpressionError_Handler")]
		public virtual unsafe void DidFailToLoadRewardedVideo (string p0, global::Com.Chartboost.Sdk.Model.CBError.CBImpressionError p1)
		{
			if (id_didFailToLoadRewardedVideo_Ljava_lang_String_Lcom_chartboost_sdk_Model_CBError_CBImpressionError_ == IntPtr.Zero)
				id_didFailToLoadRewardedVideo_Ljava_lang_String_Lcom_chartboost_sdk_Model_CBError_CBImpressionError_ = JNIEnv.GetMethodID (class_ref, "didFailToLoadRewardedVideo", "(Ljava/lang/String;Lcom/chartboost/sdk/Model/CBError$CBImpressionError;)V");
			IntPtr native_p0 = JNIEnv.NewString (p0);
			if (GetType () == ThresholdType)
				JNIEnv.CallVoidMethod  (Handle, id_didFailToLoadRewardedVideo_Ljava_lang_String_Lcom_chartboost_sdk_Model_CBError_CBImpressionError_, new JValue (native_p0), new JValue (p1));
			else
				JNIEnv.CallNonvirtualVoidMethod  (Handle, ThresholdClass, JNIEnv.GetMethodID (ThresholdClass, "didFailToLoadRewardedVideo", "(Ljava/lang/String;Lcom/chartboost/sdk/Model/CBError$CBImpressionError;)V"), new JValue (native_p0), new JValue (p1));
			JNIEnv.DeleteLocalRef (native_p0);
		}

		/// <summary>
		/// Like the load-failure hooks, but the error type is CBClickError.
		/// </summary>
		static Delegate cb_didFailToRecordClick_Ljava_lang_String_Lcom_chartboost_sdk_Model_CBError_CBClickError_;
#pragma warning disable 0169
		static Delegate GetDidFailToRecordClick_Ljava_lang_String_Lcom_chartboost_sdk_Model_CBError_CBClickError_Handler ()
		{
			if (cb_didFailToRecordClick_Ljava_lang_String_Lcom_chartboost_sdk_Model_CBError_CBClickError_ == null)
				cb_didFailToRecordClick_Ljava_lang_String_Lcom_chartboost_sdk_Model_CBError_CBClickError_ = JNINativeWrapper.CreateDelegate ((Action<IntPtr, IntPtr, IntPtr, IntPtr>) n_DidFailToRecordClick_Ljava_lang_String_Lcom_chartboost_sdk_Model_CBError_CBClickError_);
			return cb_didFailToRecordClick_Ljava_lang_String_Lcom_chartboost_sdk_Model_CBError_CBClickError_;
		}

		static void n_DidFailToRecordClick_Ljava_lang_String_Lcom_chartboost_sdk_Model_CBError_CBClickError_ (IntPtr jnienv, IntPtr native__this, IntPtr native_p0, IntPtr native_p1)
		{
			var __this = global::Java.Lang.Object.GetObject<global::Com.Chartboost.Sdk.ChartboostDelegate> (jnienv, native__this, JniHandleOwnership.DoNotTransfer);
			string p0 = JNIEnv.GetString (native_p0, JniHandleOwnership.DoNotTransfer);
			// Borrowed Java reference wrapped as the managed CBClickError binding.
			global::Com.Chartboost.Sdk.Model.CBError.CBClickError p1 = global::Java.Lang.Object.GetObject<global::Com.Chartboost.Sdk.Model.CBError.CBClickError> (native_p1, JniHandleOwnership.DoNotTransfer);
			__this.DidFailToRecordClick (p0, p1);
		}
#pragma warning restore 0169

		static IntPtr id_didFailToRecordClick_Ljava_lang_String_Lcom_chartboost_sdk_Model_CBError_CBClickError_;
		/// <summary>
		/// Signature must name CBError$CBClickError, not the impression error type.
		/// </summary>
		[Register ("didFailToRecordClick", "(Ljava/lang/String;Lcom/chartboost/sdk/Model/CBError$CBClickError;)V", "GetDidFailToRecordClick_Ljava_lang_String_Lcom_chartboost_sdk_Model_CBError_CBClickError_Handler")]
		public virtual unsafe void DidFailToRecordClick (string p0, global::Com.Chartboost.Sdk.Model.CBError.CBClickError p1)
		{
			if (id_didFailToRecordClick_Ljava_lang_String_Lcom_chartboost_sdk_Model_CBError_CBClickError_ == IntPtr.Zero)
				id_didFailToRecordClick_Ljava_lang_String_Lcom_chartboost_sdk_Model_CBError_CBClickError_ = JNIEnv.GetMethodID (class_ref, "didFailToRecordClick", "(Ljava/lang/String;Lcom/chartboost/sdk/Model/CBError$CBClickError;)V");
			IntPtr native_p0 = JNIEnv.NewString (p0);
			if (GetType () == ThresholdType)
				JNIEnv.CallVoidMethod  (Handle, id_didFailToRecordClick_Ljava_lang_String_Lcom_chartboost_sdk_Model_CBError_CBClickError_, new JValue (native_p0), new JValue (p1));
			else
				JNIEnv.CallNonvirtualVoidMethod  (Handle, ThresholdClass, JNIEnv.GetMethodID (ThresholdClass, "didFailToRecordClick", "(Ljava/lang/String;Lcom/chartboost/sdk/Model/CBError$CBClickError;)V"), new JValue (native_p0), new JValue (p1));
			JNIEnv.DeleteLocalRef (native_p0);
		}

		/// <summary>
		/// No-argument callback, so the delegate takes only the JNI environment and the object.
		/// </summary>
		static Delegate cb_didPauseClickForConfirmation;
#pragma warning disable 0169
		static Delegate GetDidPauseClickForConfirmationHandler ()
		{
			if (cb_didPauseClickForConfirmation == null)
				cb_didPauseClickForConfirmation = JNINativeWrapper.CreateDelegate ((Action<IntPtr, IntPtr>) n_DidPauseClickForConfirmation);
			return cb_didPauseClickForConfirmation;
		}

		static void n_DidPauseClickForConfirmation (IntPtr jnienv, IntPtr native__this)
		{
			var __this = global::Java.Lang.Object.GetObject<global::Com.Chartboost.Sdk.ChartboostDelegate> (jnienv, native__this, JniHandleOwnership.DoNotTransfer);
			__this.DidPauseClickForConfirmation ();
		}
#pragma warning restore 0169

		static IntPtr id_didPauseClickForConfirmation;
		[Register ("didPauseClickForConfirmation", "()V", "GetDidPauseClickForConfirmationHandler")]
		public virtual unsafe void DidPauseClickForConfirmation ()
		{
			// There is no argument to convert or free, so this method has no local reference
			// cleanup.
			if (id_didPauseClickForConfirmation == IntPtr.Zero)
				id_didPauseClickForConfirmation = JNIEnv.GetMethodID (class_ref, "didPauseClickForConfirmation", "()V");
			if (GetType () == ThresholdType)
				JNIEnv.CallVoidMethod  (Handle, id_didPauseClickForConfirmation);
			else
				JNIEnv.CallNonvirtualVoidMethod  (Handle, ThresholdClass, JNIEnv.GetMethodID (ThresholdClass, "didPauseClickForConfirmation", "()V"));
		}

		/// <summary>
		/// Func, not Action: this hook returns a boolean result to Java.
		/// </summary>
		static Delegate cb_shouldDisplayInterstitial_Ljava_lang_String_;
#pragma warning disable 0169
		static Delegate GetShouldDisplayInterstitial_Ljava_lang_String_Handler ()
		{
			if (cb_shouldDisplayInterstitial_Ljava_lang_String_ == null)
				cb_shouldDisplayInterstitial_Ljava_lang_String_ = JNINativeWrapper.CreateDelegate ((Func<IntPtr, IntPtr, IntPtr, bool>) n_ShouldDisplayInterstitial_Ljava_lang_String_);
			return cb_shouldDisplayInterstitial_Ljava_lang_String_;
		}

		/// <summary>
		/// The returned bool becomes the Java boolean result of shouldDisplayInterstitial.
		/// </summary>
		static bool n_ShouldDisplayInterstitial_Ljava_lang_String_ (IntPtr jnienv, IntPtr native__this, IntPtr native_p0)
		{
			var __this = global::Java.Lang.Object.GetObject<global::Com.Chartboost.Sdk.ChartboostDelegate> (jnienv, native__this, JniHandleOwnership.DoNotTransfer);
			string p0 = JNIEnv.GetString (native_p0, JniHandleOwnership.DoNotTransfer);
			bool __ret = __this.ShouldDisplayInterstitial (p0);
			return __ret;
		}
#pragma warning restore 0169

		static IntPtr id_shouldDisplayInterstitial_Ljava_lang_String_;
		/// <summary>
		/// "Z" in the signature is the Java boolean return type.
		/// </summary>
		[Register ("shouldDisplayInterstitial", "(Ljava/lang/String;)Z", "GetShouldDisplayInterstitial_Ljava_lang_String_Handler")]
		public virtual unsafe bool ShouldDisplayInterstitial (string p0)
		{
			if (id_shouldDisplayInterstitial_Ljava_lang_String_ == IntPtr.Zero)
				id_shouldDisplayInterstitial_Ljava_lang_String_ = JNIEnv.GetMethodID (class_ref, "shouldDisplayInterstitial", "(Ljava/lang/String;)Z");
			IntPtr native_p0 = JNIEnv.NewString (p0);
			bool __ret;
			// The same virtual and nonvirtual rule applies; the result comes from whichever Java
			// body runs.
			if (GetType () == ThresholdType)
				__ret = JNIEnv.CallBooleanMethod  (Handle, id_shouldDisplayInterstitial_Ljava_lang_String_, new JValue (native_p0));
			else
				__ret = JNIEnv.CallNonvirtualBooleanMethod  (Handle, ThresholdClass, JNIEnv.GetMethodID (ThresholdClass, "shouldDisplayInterstitial", "(Ljava/lang/String;)Z"), new JValue (native_p0));
			// Frees the string before returning so the result is not affected by cleanup order.
			JNIEnv.DeleteLocalRef (native_p0);
			return __ret;
		}

		/// <summary>
		/// Boolean hook for shouldDisplayMoreApps; same pattern as ShouldDisplayInterstitial.
		/// </summary>
		static Delegate cb_shouldDisplayMoreApps_Ljava_lang_String_;
#pragma warning disable 0169
		static Delegate GetShouldDisplayMoreApps_Ljava_lang_String_Handler ()
		{
			if (cb_shouldDisplayMoreApps_Ljava_lang_String_ == null)
				cb_shouldDisplayMoreApps_Ljava_lang_String_ = JNINativeWrapper.CreateDelegate ((Func<IntPtr, IntPtr, IntPtr, bool>) n_ShouldDisplayMoreApps_Ljava_lang_String_);
			return cb_shouldDisplayMoreApps_Ljava_lang_String_;
		}

		static bool n_ShouldDisplayMoreApps_Ljava_lang_String_ (IntPtr jnienv, IntPtr native__this, IntPtr native_p0)
		{
			var __this = global::Java.Lang.Object.GetObject<global::Com.Chartboost.Sdk.ChartboostDelegate> (jnienv, native__this, JniHandleOwnership.DoNotTransfer);
			string p0 = JNIEnv.GetString (native_p0, JniHandleOwnership.DoNotTransfer);
			bool __ret = __this.ShouldDisplayMoreApps (p0);
			return __ret;
		}
#pragma warning restore 0169

		static IntPtr id_shouldDisplayMoreApps_Ljava_lang_String_;
		[Register ("shouldDisplayMoreApps", "(Ljava/lang/String;)Z", "GetShouldDisplayMoreApps_Ljava_lang_String_Handler")]
		public virtual unsafe bool ShouldDisplayMoreApps (string p0)
		{
			if (id_shouldDisplayMoreApps_Ljava_lang_String_ == IntPtr.Zero)
				id_shouldDisplayMoreApps_Ljava_lang_String_ = JNIEnv.GetMethodID (class_ref, "shouldDisplayMoreApps", "(Ljava/lang/String;)Z");
			IntPtr native_p0 = JNIEnv.NewString (p0);
			bool __ret;
			if (GetType () == ThresholdType)
				__ret = JNIEnv.CallBooleanMethod  (Handle, id_shouldDisplayMoreApps_Ljava_lang_String_, new JValue (native_p0));
			else
				__ret = JNIEnv.CallNonvirtualBooleanMethod  (Handle, ThresholdClass, JNIEnv.GetMethodID (ThresholdClass, "shouldDisplayMoreApps", "(Ljava/lang/String;)Z"), new JValue (native_p0));
			JNIEnv.DeleteLocalRef (native_p0);
			return __ret;
		}

		/// <summary>
		/// Boolean hook for shouldDisplayRewardedVideo.
		/// </summary>
		static Delegate cb_shouldDisplayRewardedVideo_Ljava_lang_String_;
#pragma warning disable 0169
		static Delegate GetShouldDisplayRewardedVideo_Ljava_lang_String_Handler ()
		{
			if (cb_shouldDisplayRewardedVideo_Ljava_lang_String_ == null)
				cb_shouldDisplayRewardedVideo_Ljava_lang_String_ = JNINativeWrapper.CreateDelegate ((Func<IntPtr, IntPtr, IntPtr, bool>) n_ShouldDisplayRewardedVideo_Ljava_lang_String_);
			return cb_shouldDisplayRewardedVideo_Ljava_lang_String_;
		}

		static bool n_ShouldDisplayRewardedVideo_Ljava_lang_String_ (IntPtr jnienv, IntPtr native__this, IntPtr native_p0)
		{
			var __this = global::Java.Lang.Object.GetObject<global::Com.Chartboost.Sdk.ChartboostDelegate> (jnienv, native__this, JniHandleOwnership.DoNotTransfer);
			string p0 = JNIEnv.GetString (native_p0, JniHandleOwnership.DoNotTransfer);
			bool __ret = __this.ShouldDisplayRewardedVideo (p0);
			return __ret;
		}
#pragma warning restore 0169

		static IntPtr id_shouldDisplayRewardedVideo_Ljava_lang_String_;
		[Register ("shouldDisplayRewardedVideo", "(Ljava/lang/String;)Z", "GetShouldDisplayRewardedVideo_Ljava_lang_String_Handler")]
		public virtual unsafe bool ShouldDisplayRewardedVideo (string p0)
		{
			if (id_shouldDisplayRewardedVideo_Ljava_lang_String_ == IntPtr.Zero)
				id_shouldDisplayRewardedVideo_Ljava_lang_String_ = JNIEnv.GetMethodID (class_ref, "shouldDisplayRewardedVideo", "(Ljava/lang/String;)Z");
			IntPtr native_p0 = JNIEnv.NewString (p0);
			bool __ret;
			if (GetType () == ThresholdType)
				__ret = JNIEnv.CallBooleanMethod  (Handle, id_shouldDisplayRewardedVideo_Ljava_lang_String_, new JValue (native_p0));
			else
				__ret = JNIEnv.CallNonvirtualBooleanMethod  (Handle, ThresholdClass, JNIEnv.GetMethodID (ThresholdClass, "shouldDisplayRewardedVideo", "(Ljava/lang/String;)Z"), new JValue (native_p0));
			JNIEnv.DeleteLocalRef (native_p0);
			return __ret;
		}

		/// <summary>
		/// Boolean hook for shouldRequestInterstitial.
		/// </summary>
		static Delegate cb_shouldRequestInterstitial_Ljava_lang_String_;
#pragma warning disable 0169
		static Delegate GetShouldRequestInterstitial_Ljava_lang_String_Handler ()
		{
			if (cb_shouldRequestInterstitial_Ljava_lang_String_ == null)
				cb_shouldRequestInterstitial_Ljava_lang_String_ = JNINativeWrapper.CreateDelegate ((Func<IntPtr, IntPtr, IntPtr, bool>) n_ShouldRequestInterstitial_Ljava_lang_String_);
			return cb_shouldRequestInterstitial_Ljava_lang_String_;
		}

		static bool n_ShouldRequestInterstitial_Ljava_lang_String_ (IntPtr jnienv, IntPtr native__this, IntPtr native_p0)
		{
			var __this = global::Java.Lang.Object.GetObject<global::Com.Chartboost.Sdk.ChartboostDelegate> (jnienv, native__this, JniHandleOwnership.DoNotTransfer);
			string p0 = JNIEnv.GetString (native_p0, JniHandleOwnership.DoNotTransfer);
			bool __ret = __this.ShouldRequestInterstitial (p0);
			return __ret;
		}
#pragma warning restore 0169

		static IntPtr id_shouldRequestInterstitial_Ljava_lang_String_;
		[Register ("shouldRequestInterstitial", "(Ljava/lang/String;)Z", "GetShouldRequestInterstitial_Ljava_lang_String_Handler")]
		public virtual unsafe bool ShouldRequestInterstitial (string p0)
		{
			if (id_shouldRequestInterstitial_Ljava_lang_String_ == IntPtr.Zero)
				id_shouldRequestInterstitial_Ljava_lang_String_ = JNIEnv.GetMethodID (class_ref, "shouldRequestInterstitial", "(Ljava/lang/String;)Z");
			IntPtr native_p0 = JNIEnv.NewString (p0);
			bool __ret;
			if (GetType () == ThresholdType)
				__ret = JNIEnv.CallBooleanMethod  (Handle, id_shouldRequestInterstitial_Ljava_lang_String_, new JValue (native_p0));
			else
				__ret = JNIEnv.CallNonvirtualBooleanMethod  (Handle, ThresholdClass, JNIEnv.GetMethodID (ThresholdClass, "shouldRequestInterstitial", "(Ljava/lang/String;)Z"), new JValue (native_p0));
			JNIEnv.DeleteLocalRef (native_p0);
			return __ret;
		}

		/// <summary>
		/// Boolean hook for shouldRequestMoreApps.
		/// </summary>
		static Delegate cb_shouldRequestMoreApps_Ljava_lang_String_;
#pragma warning disable 0169
		static Delegate GetShouldRequestMoreApps_Ljava_lang_String_Handler ()
		{
			if (cb_shouldRequestMoreApps_Ljava_lang_String_ == null)
				cb_shouldRequestMoreApps_Ljava_lang_String_ = JNINativeWrapper.CreateDelegate ((Func<IntPtr, IntPtr, IntPtr, bool>) n_ShouldRequestMoreApps_Ljava_lang_String_);
			return cb_shouldRequestMoreApps_Ljava_lang_String_;
		}

		static bool n_ShouldRequestMoreApps_Ljava_lang_String_ (IntPtr jnienv, IntPtr native__this, IntPtr native_p0)
		{
			var __this = global::Java.Lang.Object.GetObject<global::Com.Chartboost.Sdk.ChartboostDelegate> (jnienv, native__this, JniHandleOwnership.DoNotTransfer);
			string p0 = JNIEnv.GetString (native_p0, JniHandleOwnership.DoNotTransfer);
			bool __ret = __this.ShouldRequestMoreApps (p0);
			return __ret;
		}
#pragma warning restore 0169

		static IntPtr id_shouldRequestMoreApps_Ljava_lang_String_;
		[Register ("shouldRequestMoreApps", "(Ljava/lang/String;)Z", "GetShouldRequestMoreApps_Ljava_lang_String_Handler")]
		public virtual unsafe bool ShouldRequestMoreApps (string p0)
		{
			if (id_shouldRequestMoreApps_Ljava_lang_String_ == IntPtr.Zero)
				id_shouldRequestMoreApps_Ljava_lang_String_ = JNIEnv.GetMethodID (class_ref, "shouldRequestMoreApps", "(Ljava/lang/String;)Z");
			IntPtr native_p0 = JNIEnv.NewString (p0);
			bool __ret;
			if (GetType () == ThresholdType)
				__ret = JNIEnv.CallBooleanMethod  (Handle, id_shouldRequestMoreApps_Ljava_lang_String_, new JValue (native_p0));
			else
				__ret = JNIEnv.CallNonvirtualBooleanMethod  (Handle, ThresholdClass, JNIEnv.GetMethodID (ThresholdClass, "shouldRequestMoreApps", "(Ljava/lang/String;)Z"), new JValue (native_p0));
			JNIEnv.DeleteLocalRef (native_p0);
			return __ret;
		}

		/// <summary>
		/// Cached delegate for willDisplayVideo, a void callback with a single string argument.
		/// </summary>
		static Delegate cb_willDisplayVideo_Ljava_lang_String_;
#pragma warning disable 0169
		static Delegate GetWillDisplayVideo_Ljava_lang_String_Handler ()
		{
			if (cb_willDisplayVideo_Ljava_lang_String_ == null)
				cb_willDisplayVideo_Ljava_lang_String_ = JNINativeWrapper.CreateDelegate ((Action<IntPtr, IntPtr, IntPtr>) n_WillDisplayVideo_Ljava_lang_String_);
			return cb_willDisplayVideo_Ljava_lang_String_;
		}

		static void n_WillDisplayVideo_Ljava_lang_String_ (IntPtr jnienv, IntPtr native__this, IntPtr native_p0)
		{
			var __this = global::Java.Lang.Object.GetObject<global::Com.Chartboost.Sdk.ChartboostDelegate> (jnienv, native__this, JniHandleOwnership.DoNotTransfer);
			string p0 = JNIEnv.GetString (native_p0, JniHandleOwnership.DoNotTransfer);
			__this.WillDisplayVideo (p0);
		}
#pragma warning restore 0169

		static IntPtr id_willDisplayVideo_Ljava_lang_String_;
		[Register ("willDisplayVideo", "(Ljava/lang/String;)V", "GetWillDisplayVideo_Ljava_lang_String_Handler")]
		public virtual unsafe void WillDisplayVideo (string p0)
		{
			if (id_willDisplayVideo_Ljava_lang_String_ == IntPtr.Zero)
				id_willDisplayVideo_Ljava_lang_String_ = JNIEnv.GetMethodID (class_ref, "willDisplayVideo", "(Ljava/lang/String;)V");
			IntPtr native_p0 = JNIEnv.NewString (p0);
			// Nonvirtual for subclasses so that base calls from overrides do not recurse.
			if (GetType () == ThresholdType)
				JNIEnv.CallVoidMethod  (Handle, id_willDisplayVideo_Ljava_lang_String_, new JValue (native_p0));
			else
				JNIEnv.CallNonvirtualVoidMethod  (Handle, ThresholdClass, JNIEnv.GetMethodID (ThresholdClass, "willDisplayVideo", "(Ljava/lang/String;)V"), new JValue (native_p0));
			JNIEnv.DeleteLocalRef (native_p0);
		}
	}
}
