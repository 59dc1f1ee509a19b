/*
 * Wraps the Java activity ru/ok/android/sdk/OkAppInviteActivity, a subclass of
 * AbstractWidgetActivity, so managed code can create it and override its members. Calls from
 * managed code into Java go through cached JNI method IDs, and the property getters choose a
 * virtual or non-virtual call depending on whether the runtime type is this class or a managed
 * subclass. Calls from Java into managed code go the other way: each Get...Handler builds a cached
 * delegate whose n_ method turns JNI handles into managed objects and calls the virtual member.
 * That way, subclass overrides answer Java's calls to getActivityView, getCancelledMessageId,
 * getWidgetId, onCreate, processError and processResult.
 */
using System;
using System.Text;
using Android.Runtime;
using Android.OS;

namespace RU.OK.Android.Sdk
{
	// Metadata.xml XPath class reference: path="/api/package[@name='ru.ok.android.sdk']/class[@name='OkAppInviteActivity']"
	[global::Android.Runtime.Register ("ru/ok/android/sdk/OkAppInviteActivity", DoNotGenerateAcw=true)]
	public partial class OkAppInviteActivity : global::RU.OK.Android.Sdk.AbstractWidgetActivity {
		/// <summary>
		/// Cached reference to this Java class, filled by class_ref on first use.
		/// </summary>
		internal static IntPtr java_class_handle;

		/// <summary>
		/// Wraps an existing Java object. transfer decides whether the wrapper takes ownership of
		/// javaReference.
		/// </summary>
		protected OkAppInviteActivity (IntPtr javaReference, JniHandleOwnership transfer) : base (javaReference, transfer)
		{
		}

		/// <summary>
		/// Cached ID of the Java no-argument constructor, used only when the exact type is
		/// OkAppInviteActivity.
		/// </summary>
		static IntPtr id_ctor;
		// Metadata.xml XPath constructor reference: path="/api/package[@name='ru.ok.android.sdk']/class[@name='OkAppInviteActivity']/constructor[@name='OkAppInviteActivity' and count(parameter)=0]"
		[Register (".ctor", "()V", "")]
		public OkAppInviteActivity () : base (IntPtr.Zero, JniHandleOwnership.DoNotTransfer)
		{
			// If a handle is already set, the Java object already exists, and creating another
			// would give this wrapper a second Java peer.
			if (Handle != IntPtr.Zero)
				return;

			try {
				// For a managed subclass, the Java object must be an instance of that subclass's
				// own Java class. So the runtime type and the ()V signature are used instead of
				// this class's cached constructor ID.
				if (GetType () != typeof (OkAppInviteActivity)) {
					SetHandle (
							global::Android.Runtime.JNIEnv.StartCreateInstance (GetType (), "()V"),
							JniHandleOwnership.TransferLocalRef);
					// Creation happens in two steps. StartCreateInstance allocates the object and
					// SetHandle binds it to this wrapper, then FinishCreateInstance runs the Java
					// constructor, so the wrapper is registered before any Java constructor code
					// executes.
					global::Android.Runtime.JNIEnv.FinishCreateInstance (Handle, "()V");
					return;
				}

				// Exact-type path: the same two-step creation, but using class_ref and the cached
				// id_ctor.
				if (id_ctor == IntPtr.Zero)
					id_ctor = JNIEnv.GetMethodID (class_ref, "<init>", "()V");
				SetHandle (
						global::Android.Runtime.JNIEnv.StartCreateInstance (class_ref, id_ctor),
						JniHandleOwnership.TransferLocalRef);
				JNIEnv.FinishCreateInstance (Handle, class_ref, id_ctor);
			} finally {
			}
		}

		/// <summary>
		/// new hides the base class's class_ref, so lookups in this class resolve against
		/// OkAppInviteActivity rather than AbstractWidgetActivity.
		/// </summary>
		internal static new IntPtr class_ref {
			get {
				return JNIEnv.FindClass ("ru/ok/android/sdk/OkAppInviteActivity", ref java_class_handle);
			}
		}

		/// <summary>
		/// Read by the getters below to choose between virtual and non-virtual calls.
		/// </summary>
		protected override IntPtr ThresholdClass {
			get { return class_ref; }
		}

		protected override global::System.Type ThresholdType {
			get { return typeof (OkAppInviteActivity); }
		}

		static Delegate cb_getActivityView;
#pragma warning disable 0169
		/// <summary>
		/// Reached by name from the Register attribute on ActivityView rather than by a direct
		/// call, which is why warning 0169 is suppressed around it.
		/// </summary>
		static Delegate GetGetActivityViewHandler ()
		{
			if (cb_getActivityView == null)
				cb_getActivityView = JNINativeWrapper.CreateDelegate ((Func<IntPtr, IntPtr, int>) n_GetActivityView);
			return cb_getActivityView;
		}

		/// <summary>
		/// Java calls this through the handler delegate. It returns the managed ActivityView, so a
		/// subclass override supplies the value Java receives.
		/// </summary>
		static int n_GetActivityView (IntPtr jnienv, IntPtr native__this)
		{
			global::RU.OK.Android.Sdk.OkAppInviteActivity __this = global::Java.Lang.Object.GetObject<global::RU.OK.Android.Sdk.OkAppInviteActivity> (jnienv, native__this, JniHandleOwnership.DoNotTransfer);
			return __this.ActivityView;
		}
#pragma warning restore 0169

		static IntPtr id_getActivityView;
		/// <summary>
		/// Cached method ID for getActivityView, used only on the exact-type path.
		/// </summary>
		protected virtual unsafe int ActivityView {
			// Metadata.xml XPath method reference: path="/api/package[@name='ru.ok.android.sdk']/class[@name='OkAppInviteActivity']/method[@name='getActivityView' and count(parameter)=0]"
			[Register ("getActivityView", "()I", "GetGetActivityViewHandler")]
			get {
				if (id_getActivityView == IntPtr.Zero)
					id_getActivityView = JNIEnv.GetMethodID (class_ref, "getActivityView", "()I");
				try {
					// For an object whose type is exactly OkAppInviteActivity, a normal virtual
					// call is made. For a managed subclass such as MyActivity, GetType() differs
					// from ThresholdType. A virtual call there would route back through the
					// handler into the override and recurse, so a non-virtual call runs this
					// class's Java code instead, looking up its method ID on each call.
					if (GetType () == ThresholdType)
						return JNIEnv.CallIntMethod  (Handle, id_getActivityView);
					else
						return JNIEnv.CallNonvirtualIntMethod  (Handle, ThresholdClass, JNIEnv.GetMethodID (ThresholdClass, "getActivityView", "()I"));
				} finally {
				}
			}
		}

		static Delegate cb_getCancelledMessageId;
#pragma warning disable 0169
		static Delegate GetGetCancelledMessageIdHandler ()
		{
			if (cb_getCancelledMessageId == null)
				cb_getCancelledMessageId = JNINativeWrapper.CreateDelegate ((Func<IntPtr, IntPtr, int>) n_GetCancelledMessageId);
			return cb_getCancelledMessageId;
		}

		/// <summary>
		/// Returns the managed CancelledMessageId to Java, so an override in a subclass takes
		/// effect.
		/// </summary>
		static int n_GetCancelledMessageId (IntPtr jnienv, IntPtr native__this)
		{
			global::RU.OK.Android.Sdk.OkAppInviteActivity __this = global::Java.Lang.Object.GetObject<global::RU.OK.Android.Sdk.OkAppInviteActivity> (jnienv, native__this, JniHandleOwnership.DoNotTransfer);
			return __this.CancelledMessageId;
		}
#pragma warning restore 0169

		static IntPtr id_getCancelledMessageId;
		protected override unsafe int CancelledMessageId {
			// Metadata.xml XPath method reference: path="/api/package[@name='ru.ok.android.sdk']/class[@name='OkAppInviteActivity']/method[@name='getCancelledMessageId' and count(parameter)=0]"
			[Register ("getCancelledMessageId", "()I", "GetGetCancelledMessageIdHandler")]
			get {
				if (id_getCancelledMessageId == IntPtr.Zero)
					id_getCancelledMessageId = JNIEnv.GetMethodID (class_ref, "getCancelledMessageId", "()I");
				try {
					// Same exact-type versus subclass dispatch as ActivityView.
					if (GetType () == ThresholdType)
						return JNIEnv.CallIntMethod  (Handle, id_getCancelledMessageId);
					else
						return JNIEnv.CallNonvirtualIntMethod  (Handle, ThresholdClass, JNIEnv.GetMethodID (ThresholdClass, "getCancelledMessageId", "()I"));
				} finally {
				}
			}
		}

		static Delegate cb_getWidgetId;
#pragma warning disable 0169
		static Delegate GetGetWidgetIdHandler ()
		{
			if (cb_getWidgetId == null)
				cb_getWidgetId = JNINativeWrapper.CreateDelegate ((Func<IntPtr, IntPtr, IntPtr>) n_GetWidgetId);
			return cb_getWidgetId;
		}

		/// <summary>
		/// Returns a new Java string local reference built from the managed WidgetId. As the return
		/// value, it passes to the Java caller.
		/// </summary>
		static IntPtr n_GetWidgetId (IntPtr jnienv, IntPtr native__this)
		{
			global::RU.OK.Android.Sdk.OkAppInviteActivity __this = global::Java.Lang.Object.GetObject<global::RU.OK.Android.Sdk.OkAppInviteActivity> (jnienv, native__this, JniHandleOwnership.DoNotTransfer);
			return JNIEnv.NewString (__this.WidgetId);
		}
#pragma warning restore 0169

		static IntPtr id_getWidgetId;
		protected override unsafe string WidgetId {
			// Metadata.xml XPath method reference: path="/api/package[@name='ru.ok.android.sdk']/class[@name='OkAppInviteActivity']/method[@name='getWidgetId' and count(parameter)=0]"
			[Register ("getWidgetId", "()Ljava/lang/String;", "GetGetWidgetIdHandler")]
			get {
				if (id_getWidgetId == IntPtr.Zero)
					id_getWidgetId = JNIEnv.GetMethodID (class_ref, "getWidgetId", "()Ljava/lang/String;");
				try {
					// Both branches take the returned local reference and let GetString convert it
					// and release it.
					if (GetType () == ThresholdType)
						return JNIEnv.GetString (JNIEnv.CallObjectMethod  (Handle, id_getWidgetId), JniHandleOwnership.TransferLocalRef);
					else
						return JNIEnv.GetString (JNIEnv.CallNonvirtualObjectMethod  (Handle, ThresholdClass, JNIEnv.GetMethodID (ThresholdClass, "getWidgetId", "()Ljava/lang/String;")), JniHandleOwnership.TransferLocalRef);
				} finally {
				}
			}
		}

		static Delegate cb_onCreate_Landroid_os_Bundle_;
		static IntPtr id_onCreate_Landroid_os_Bundle_;
#pragma warning disable 0169
		static Delegate GetOnCreate_Landroid_os_Bundle_Handler ()
		{
			if (cb_onCreate_Landroid_os_Bundle_ == null)
				cb_onCreate_Landroid_os_Bundle_ = JNINativeWrapper.CreateDelegate ((Action<IntPtr, IntPtr, IntPtr>) n_OnCreate_Landroid_os_Bundle_);
			return cb_onCreate_Landroid_os_Bundle_;
		}

		/// <summary>
		/// Java's onCreate arrives here. The Bundle handle is wrapped without taking ownership and
		/// passed to the managed OnCreate.
		/// </summary>
		static void n_OnCreate_Landroid_os_Bundle_ (IntPtr jnienv, IntPtr native__this, IntPtr native_p0)
		{
			global::RU.OK.Android.Sdk.OkAppInviteActivity __this = global::Java.Lang.Object.GetObject<global::RU.OK.Android.Sdk.OkAppInviteActivity> (jnienv, native__this, JniHandleOwnership.DoNotTransfer);
			global::Android.OS.Bundle p0 = global::Java.Lang.Object.GetObject<global::Android.OS.Bundle> (native_p0, JniHandleOwnership.DoNotTransfer);
			__this.OnCreate (p0);
		}
#pragma warning restore 0169

		static Delegate cb_processError_Ljava_lang_String_;
		static IntPtr id_processError_Ljava_lang_String_;
#pragma warning disable 0169
		static Delegate GetProcessError_Ljava_lang_String_Handler ()
		{
			if (cb_processError_Ljava_lang_String_ == null)
				cb_processError_Ljava_lang_String_ = JNINativeWrapper.CreateDelegate ((Action<IntPtr, IntPtr, IntPtr>) n_ProcessError_Ljava_lang_String_);
			return cb_processError_Ljava_lang_String_;
		}

		/// <summary>
		/// Converts the Java string argument without taking ownership and calls the managed
		/// ProcessError.
		/// </summary>
		static void n_ProcessError_Ljava_lang_String_ (IntPtr jnienv, IntPtr native__this, IntPtr native_p0)
		{
			global::RU.OK.Android.Sdk.OkAppInviteActivity __this = global::Java.Lang.Object.GetObject<global::RU.OK.Android.Sdk.OkAppInviteActivity> (jnienv, native__this, JniHandleOwnership.DoNotTransfer);
			string p0 = JNIEnv.GetString (native_p0, JniHandleOwnership.DoNotTransfer);
			__this.ProcessError (p0);
		}
#pragma warning restore 0169

		static Delegate cb_processResult_Ljava_lang_String_;
		static IntPtr id_processResult_Ljava_lang_String_;
#pragma warning disable 0169
		static Delegate GetProcessResult_Ljava_lang_String_Handler ()
		{
			if (cb_processResult_Ljava_lang_String_ == null)
				cb_processResult_Ljava_lang_String_ = JNINativeWrapper.CreateDelegate ((Action<IntPtr, IntPtr, IntPtr>) n_ProcessResult_Ljava_lang_String_);
			return cb_processResult_Ljava_lang_String_;
		}

		/// <summary>
		/// Same as the error path, but forwards the string to the managed ProcessResult.
		/// </summary>
		static void n_ProcessResult_Ljava_lang_String_ (IntPtr jnienv, IntPtr native__this, IntPtr native_p0)
		{
			global::RU.OK.Android.Sdk.OkAppInviteActivity __this = global::Java.Lang.Object.GetObject<global::RU.OK.Android.Sdk.OkAppInviteActivity> (jnienv, native__this, JniHandleOwnership.DoNotTransfer);
			string p0 = JNIEnv.GetString (native_p0, JniHandleOwnership.DoNotTransfer);
			__this.ProcessResult (p0);
		}
#pragma warning restore 0169
	}
}
