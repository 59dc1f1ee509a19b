using System;
using Android.Runtime;

namespace RU.OK.Android.Sdk
{
	// Metadata.xml XPath interface reference: path="/api/package[@name='ru.ok.android.sdk']/interface[@name='OkListener']"
	/// <summary>
	/// Receives the outcome of an Odnoklassniki request: the JSON answer on success, the error text
	/// otherwise. A Java implementation is wrapped by IOkListenerInvoker; C# code subscribes through
	/// the Odnoklassniki.Success and Error events, which share one IOkListenerImplementor.
	/// </summary>
	[Register ("ru/ok/android/sdk/OkListener", "", "RU.OK.Android.Sdk.IOkListenerInvoker")]
	public partial interface IOkListener : IJavaObject {

		// Metadata.xml XPath method reference: path="/api/package[@name='ru.ok.android.sdk']/interface[@name='OkListener']/method[@name='onError' and count(parameter)=1 and parameter[1][@type='java.lang.String']]"
		[Register ("onError", "(Ljava/lang/String;)V", "GetOnError_Ljava_lang_String_Handler:RU.OK.Android.Sdk.IOkListenerInvoker, OdnoklassnikiAndroidSdk")]
		void OnError (string p0);

		// Metadata.xml XPath method reference: path="/api/package[@name='ru.ok.android.sdk']/interface[@name='OkListener']/method[@name='onSuccess' and count(parameter)=1 and parameter[1][@type='org.json.JSONObject']]"
		[Register ("onSuccess", "(Lorg/json/JSONObject;)V", "GetOnSuccess_Lorg_json_JSONObject_Handler:RU.OK.Android.Sdk.IOkListenerInvoker, OdnoklassnikiAndroidSdk")]
		void OnSuccess (global::Org.Json.JSONObject p0);
	}

	[global::Android.Runtime.Register ("ru/ok/android/sdk/OkListener", DoNotGenerateAcw=true)]
	internal class IOkListenerInvoker : global::Java.Lang.Object, IOkListener {

		static IntPtr java_class_ref = JNIEnv.FindClass ("ru/ok/android/sdk/OkListener");
		IntPtr class_ref;

		public static IOkListener GetObject (IntPtr handle, JniHandleOwnership transfer)
		{
			return global::Java.Lang.Object.GetObject<IOkListener> (handle, transfer);
		}

		/// <summary>
		/// Runs before the base constructor, so a handle of another Java type is rejected before
		/// any wrapper takes it over.
		/// </summary>
		static IntPtr Validate (IntPtr handle)
		{
			if (!JNIEnv.IsInstanceOf (handle, java_class_ref))
				throw new InvalidCastException (string.Format ("Unable to convert instance of type '{0}' to type '{1}'.",
							JNIEnv.GetClassNameFromInstance (handle), "ru.ok.android.sdk.OkListener"));
			return handle;
		}

		protected override void Dispose (bool disposing)
		{
			if (this.class_ref != IntPtr.Zero)
				JNIEnv.DeleteGlobalRef (this.class_ref);
			this.class_ref = IntPtr.Zero;
			base.Dispose (disposing);
		}

		public IOkListenerInvoker (IntPtr handle, JniHandleOwnership transfer) : base (Validate (handle), transfer)
		{
			// The object's own class is pinned with a global reference; the local one is only
			// valid during this call.
			IntPtr local_ref = JNIEnv.GetObjectClass (Handle);
			this.class_ref = JNIEnv.NewGlobalRef (local_ref);
			JNIEnv.DeleteLocalRef (local_ref);
		}

		protected override IntPtr ThresholdClass {
			get { return class_ref; }
		}

		protected override global::System.Type ThresholdType {
			get { return typeof (IOkListenerInvoker); }
		}

		static Delegate cb_onError_Ljava_lang_String_;
#pragma warning disable 0169
		static Delegate GetOnError_Ljava_lang_String_Handler ()
		{
			if (cb_onError_Ljava_lang_String_ == null)
				cb_onError_Ljava_lang_String_ = JNINativeWrapper.CreateDelegate ((Action<IntPtr, IntPtr, IntPtr>) n_OnError_Ljava_lang_String_);
			return cb_onError_Ljava_lang_String_;
		}

		static void n_OnError_Ljava_lang_String_ (IntPtr jnienv, IntPtr native__this, IntPtr native_p0)
		{
			global::RU.OK.Android.Sdk.IOkListener __this = global::Java.Lang.Object.GetObject<global::RU.OK.Android.Sdk.IOkListener> (jnienv, native__this, JniHandleOwnership.DoNotTransfer);
			string p0 = JNIEnv.GetString (native_p0, JniHandleOwnership.DoNotTransfer);
			__this.OnError (p0);
		}
#pragma warning restore 0169

		IntPtr id_onError_Ljava_lang_String_;
		public unsafe void OnError (string p0)
		{
			if (id_onError_Ljava_lang_String_ == IntPtr.Zero)
				id_onError_Ljava_lang_String_ = JNIEnv.GetMethodID (class_ref, "onError", "(Ljava/lang/String;)V");
			IntPtr native_p0 = JNIEnv.NewString (p0);
			JNIEnv.CallVoidMethod (Handle, id_onError_Ljava_lang_String_, new JValue (native_p0));
			JNIEnv.DeleteLocalRef (native_p0);
		}

		static Delegate cb_onSuccess_Lorg_json_JSONObject_;
#pragma warning disable 0169
		static Delegate GetOnSuccess_Lorg_json_JSONObject_Handler ()
		{
			if (cb_onSuccess_Lorg_json_JSONObject_ == null)
				cb_onSuccess_Lorg_json_JSONObject_ = JNINativeWrapper.CreateDelegate ((Action<IntPtr, IntPtr, IntPtr>) n_OnSuccess_Lorg_json_JSONObject_);
			return cb_onSuccess_Lorg_json_JSONObject_;
		}

		static void n_OnSuccess_Lorg_json_JSONObject_ (IntPtr jnienv, IntPtr native__this, IntPtr native_p0)
		{
			global::RU.OK.Android.Sdk.IOkListener __this = global::Java.Lang.Object.GetObject<global::RU.OK.Android.Sdk.IOkListener> (jnienv, native__this, JniHandleOwnership.DoNotTransfer);
			global::Org.Json.JSONObject p0 = global::Java.Lang.Object.GetObject<global::Org.Json.JSONObject> (native_p0, JniHandleOwnership.DoNotTransfer);
			__this.OnSuccess (p0);
		}
#pragma warning restore 0169

		IntPtr id_onSuccess_Lorg_json_JSONObject_;
		public unsafe void OnSuccess (global::Org.Json.JSONObject p0)
		{
			if (id_onSuccess_Lorg_json_JSONObject_ == IntPtr.Zero)
				id_onSuccess_Lorg_json_JSONObject_ = JNIEnv.GetMethodID (class_ref, "onSuccess", "(Lorg/json/JSONObject;)V");
			JNIEnv.CallVoidMethod (Handle, id_onSuccess_Lorg_json_JSONObject_, new JValue (p0));
		}
	}

	// event args for ru.ok.android.sdk.OkListener.onError
	public partial class ErrorEventArgs : global::System.EventArgs {

		public ErrorEventArgs (string p0)
		{
			this.p0 = p0;
		}

		string p0;
		public string P0 {
			get { return p0; }
		}
	}

	// event args for ru.ok.android.sdk.OkListener.onSuccess
	public partial class SuccessEventArgs : global::System.EventArgs {

		public SuccessEventArgs (global::Org.Json.JSONObject p0)
		{
			this.p0 = p0;
		}

		global::Org.Json.JSONObject p0;
		public global::Org.Json.JSONObject P0 {
			get { return p0; }
		}
	}

	/// <summary>
	/// The Java listener behind Odnoklassniki's Success and Error events: one object carries both
	/// handler lists, and each Java callback raises the matching one with the Odnoklassniki object
	/// as sender.
	/// </summary>
	[global::Android.Runtime.Register ("mono/ru/ok/android/sdk/OkListenerImplementor")]
	internal sealed partial class IOkListenerImplementor : global::Java.Lang.Object, IOkListener {

		object sender;

		public IOkListenerImplementor (object sender)
			: base (
				global::Android.Runtime.JNIEnv.StartCreateInstance ("mono/ru/ok/android/sdk/OkListenerImplementor", "()V"),
				JniHandleOwnership.TransferLocalRef)
		{
			global::Android.Runtime.JNIEnv.FinishCreateInstance (((global::Java.Lang.Object) this).Handle, "()V");
			this.sender = sender;
		}

#pragma warning disable 0649
		public EventHandler<ErrorEventArgs> OnErrorHandler;
#pragma warning restore 0649

		public void OnError (string p0)
		{
			// Read once, so a handler removed meanwhile cannot make this a null call.
			var __h = OnErrorHandler;
			if (__h != null)
				__h (sender, new ErrorEventArgs (p0));
		}

#pragma warning disable 0649
		public EventHandler<SuccessEventArgs> OnSuccessHandler;
#pragma warning restore 0649

		public void OnSuccess (global::Org.Json.JSONObject p0)
		{
			var __h = OnSuccessHandler;
			if (__h != null)
				__h (sender, new SuccessEventArgs (p0));
		}

		/// <summary>
		/// True once neither event has a handler left, so the listener can be taken off the Java
		/// object.
		/// </summary>
		internal static bool __IsEmpty (IOkListenerImplementor value)
		{
			return value.OnErrorHandler == null && value.OnSuccessHandler == null;
		}
	}
}
