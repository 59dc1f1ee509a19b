using System;
using Android.Runtime;

namespace RU.OK.Android.Sdk
{
	// Metadata.xml XPath class reference: path="/api/package[@name='ru.ok.android.sdk']/class[@name='AbstractWidgetActivity']"
	/// <summary>
	/// Base of the SDK's widget screens (app invite, app suggest, posting): the subclass names its
	/// widget and the message shown on cancel, and the widget's answer comes back through
	/// ProcessResult or ProcessError.
	/// </summary>
	[global::Android.Runtime.Register ("ru/ok/android/sdk/AbstractWidgetActivity", DoNotGenerateAcw=true)]
	public abstract partial class AbstractWidgetActivity : global::Android.App.Activity {

		internal static IntPtr java_class_handle;
		internal static IntPtr class_ref {
			get {
				return JNIEnv.FindClass ("ru/ok/android/sdk/AbstractWidgetActivity", ref java_class_handle);
			}
		}

		protected override IntPtr ThresholdClass {
			get { return class_ref; }
		}

		protected override global::System.Type ThresholdType {
			get { return typeof (AbstractWidgetActivity); }
		}

		protected AbstractWidgetActivity (IntPtr javaReference, JniHandleOwnership transfer) : base (javaReference, transfer)
		{
		}

		static IntPtr id_ctor;
		// Metadata.xml XPath constructor reference: path="/api/package[@name='ru.ok.android.sdk']/class[@name='AbstractWidgetActivity']/constructor[@name='AbstractWidgetActivity' and count(parameter)=0]"
		[Register (".ctor", "()V", "")]
		public AbstractWidgetActivity () : base (IntPtr.Zero, JniHandleOwnership.DoNotTransfer)
		{
			if (Handle != IntPtr.Zero)
				return;

			try {
				// A managed subclass gets a Java peer of its own type so Java reaches its
				// overrides of the abstract members.
				if (GetType () != typeof (AbstractWidgetActivity)) {
					SetHandle (
							global::Android.Runtime.JNIEnv.StartCreateInstance (GetType (), "()V"),
							JniHandleOwnership.TransferLocalRef);
					global::Android.Runtime.JNIEnv.FinishCreateInstance (Handle, "()V");
					return;
				}

				if (id_ctor == IntPtr.Zero)
					id_ctor = JNIEnv.GetMethodID (class_ref, "<init>", "()V");
				SetHandle (
						global::Android.Runtime.JNIEnv.StartCreateInstance (class_ref, id_ctor),
						JniHandleOwnership.TransferLocalRef);
				JNIEnv.FinishCreateInstance (Handle, class_ref, id_ctor);
			} finally {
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

		static int n_GetCancelledMessageId (IntPtr jnienv, IntPtr native__this)
		{
			global::RU.OK.Android.Sdk.AbstractWidgetActivity __this = global::Java.Lang.Object.GetObject<global::RU.OK.Android.Sdk.AbstractWidgetActivity> (jnienv, native__this, JniHandleOwnership.DoNotTransfer);
			return __this.CancelledMessageId;
		}
#pragma warning restore 0169

		/// <summary>
		/// Resource id of the message shown when the user cancels the widget.
		/// </summary>
		protected abstract int CancelledMessageId {
			// Metadata.xml XPath method reference: path="/api/package[@name='ru.ok.android.sdk']/class[@name='AbstractWidgetActivity']/method[@name='getCancelledMessageId' and count(parameter)=0]"
			[Register ("getCancelledMessageId", "()I", "GetGetCancelledMessageIdHandler")] get;
		}

		static Delegate cb_getWidgetId;
#pragma warning disable 0169
		static Delegate GetGetWidgetIdHandler ()
		{
			if (cb_getWidgetId == null)
				cb_getWidgetId = JNINativeWrapper.CreateDelegate ((Func<IntPtr, IntPtr, IntPtr>) n_GetWidgetId);
			return cb_getWidgetId;
		}

		static IntPtr n_GetWidgetId (IntPtr jnienv, IntPtr native__this)
		{
			global::RU.OK.Android.Sdk.AbstractWidgetActivity __this = global::Java.Lang.Object.GetObject<global::RU.OK.Android.Sdk.AbstractWidgetActivity> (jnienv, native__this, JniHandleOwnership.DoNotTransfer);
			return JNIEnv.NewString (__this.WidgetId);
		}
#pragma warning restore 0169

		/// <summary>
		/// The name of the widget the screen opens.
		/// </summary>
		protected abstract string WidgetId {
			// Metadata.xml XPath method reference: path="/api/package[@name='ru.ok.android.sdk']/class[@name='AbstractWidgetActivity']/method[@name='getWidgetId' and count(parameter)=0]"
			[Register ("getWidgetId", "()Ljava/lang/String;", "GetGetWidgetIdHandler")] get;
		}

		static IntPtr id_processError_Ljava_lang_String_;
		// Metadata.xml XPath method reference: path="/api/package[@name='ru.ok.android.sdk']/class[@name='AbstractWidgetActivity']/method[@name='processError' and count(parameter)=1 and parameter[1][@type='java.lang.String']]"
		[Register ("processError", "(Ljava/lang/String;)V", "GetProcessError_Ljava_lang_String_Handler")]
		protected virtual unsafe void ProcessError (string p0)
		{
			if (id_processError_Ljava_lang_String_ == IntPtr.Zero)
				id_processError_Ljava_lang_String_ = JNIEnv.GetMethodID (class_ref, "processError", "(Ljava/lang/String;)V");
			IntPtr native_p0 = JNIEnv.NewString (p0);
			try {
				// Nonvirtual for a managed subclass, so an override calling base does not come
				// back into itself.
				if (GetType () == ThresholdType)
					JNIEnv.CallVoidMethod (Handle, id_processError_Ljava_lang_String_, new JValue (native_p0));
				else
					JNIEnv.CallNonvirtualVoidMethod (Handle, ThresholdClass, JNIEnv.GetMethodID (ThresholdClass, "processError", "(Ljava/lang/String;)V"), new JValue (native_p0));
			} finally {
				JNIEnv.DeleteLocalRef (native_p0);
			}
		}

		static IntPtr id_processResult_Ljava_lang_String_;
		// Metadata.xml XPath method reference: path="/api/package[@name='ru.ok.android.sdk']/class[@name='AbstractWidgetActivity']/method[@name='processResult' and count(parameter)=1 and parameter[1][@type='java.lang.String']]"
		[Register ("processResult", "(Ljava/lang/String;)V", "GetProcessResult_Ljava_lang_String_Handler")]
		protected virtual unsafe void ProcessResult (string p0)
		{
			if (id_processResult_Ljava_lang_String_ == IntPtr.Zero)
				id_processResult_Ljava_lang_String_ = JNIEnv.GetMethodID (class_ref, "processResult", "(Ljava/lang/String;)V");
			IntPtr native_p0 = JNIEnv.NewString (p0);
			try {
				if (GetType () == ThresholdType)
					JNIEnv.CallVoidMethod (Handle, id_processResult_Ljava_lang_String_, new JValue (native_p0));
				else
					JNIEnv.CallNonvirtualVoidMethod (Handle, ThresholdClass, JNIEnv.GetMethodID (ThresholdClass, "processResult", "(Ljava/lang/String;)V"), new JValue (native_p0));
			} finally {
				JNIEnv.DeleteLocalRef (native_p0);
			}
		}
	}

	// Metadata.xml XPath class reference: path="/api/package[@name='ru.ok.android.sdk']/class[@name='AbstractWidgetActivity']"
	[global::Android.Runtime.Register ("ru/ok/android/sdk/AbstractWidgetActivity", DoNotGenerateAcw=true)]
	internal partial class AbstractWidgetActivityInvoker : AbstractWidgetActivity {

		/// <summary>
		/// Wraps a Java widget screen whose own class has no binding; the abstract members then
		/// call the Java ones.
		/// </summary>
		public AbstractWidgetActivityInvoker (IntPtr handle, JniHandleOwnership transfer) : base (handle, transfer) {}

		protected override global::System.Type ThresholdType {
			get { return typeof (AbstractWidgetActivityInvoker); }
		}

		static IntPtr id_getCancelledMessageId;
		protected override unsafe int CancelledMessageId {
			[Register ("getCancelledMessageId", "()I", "GetGetCancelledMessageIdHandler")]
			get {
				if (id_getCancelledMessageId == IntPtr.Zero)
					id_getCancelledMessageId = JNIEnv.GetMethodID (class_ref, "getCancelledMessageId", "()I");
				try {
					return JNIEnv.CallIntMethod (Handle, id_getCancelledMessageId);
				} finally {
				}
			}
		}

		static IntPtr id_getWidgetId;
		protected override unsafe string WidgetId {
			[Register ("getWidgetId", "()Ljava/lang/String;", "GetGetWidgetIdHandler")]
			get {
				if (id_getWidgetId == IntPtr.Zero)
					id_getWidgetId = JNIEnv.GetMethodID (class_ref, "getWidgetId", "()Ljava/lang/String;");
				try {
					return JNIEnv.GetString (JNIEnv.CallObjectMethod (Handle, id_getWidgetId), JniHandleOwnership.TransferLocalRef);
				} finally {
				}
			}
		}
	}
}
