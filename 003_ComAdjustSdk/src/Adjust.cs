/*
 * Exposes the static methods of the Java class com.adjust.sdk.Adjust to C#. Each method looks up
 * its JNI method ID once and caches it in a static field. It then turns strings and dictionaries
 * into local JNI references, makes the static call on the class reference from class_ref, and
 * deletes those local references afterwards. No instance method is bound, so objects of this class
 * only ever come from the runtime wrapping a Java reference.
 */
using System;
using System.Collections.Generic;
using Android.Runtime;

namespace Com.Adjust.Sdk
{
	// Metadata.xml XPath class reference: path="/api/package[@name='com.adjust.sdk']/class[@name='Adjust']"
	/// <summary>
	/// Binding for the SDK's static entry class: the launch with the app token, events and revenue.
	/// </summary>
	[global::Android.Runtime.Register ("com/adjust/sdk/Adjust", DoNotGenerateAcw=true)]
	public class Adjust : global::Java.Lang.Object
	{
		/// <summary>
		/// Global reference to the Java class, filled by the first FindClass call through class_ref
		/// and reused by every later one.
		/// </summary>
		internal static IntPtr java_class_handle;
		internal static IntPtr class_ref {
			get {
				return JNIEnv.FindClass ("com/adjust/sdk/Adjust", ref java_class_handle);
			}
		}

		/// <summary>
		/// The runtime compares ThresholdType with an object's actual type to choose between
		/// virtual and nonvirtual Java calls; both point at Adjust itself here.
		/// </summary>
		protected override IntPtr ThresholdClass {
			get { return class_ref; }
		}

		protected override global::System.Type ThresholdType {
			get { return typeof (Adjust); }
		}

		/// <summary>
		/// Lets the runtime build a managed peer around a Java reference it already holds.
		/// </summary>
		protected Adjust (IntPtr javaReference, JniHandleOwnership transfer)
			: base (javaReference, transfer)
		{
		}

		static IntPtr id_appDidLaunch_Landroid_app_Activity_Ljava_lang_String_Ljava_lang_String_Ljava_lang_String_Z;

		// Metadata.xml XPath method reference: path="/api/package[@name='com.adjust.sdk']/class[@name='Adjust']/method[@name='appDidLaunch' and count(parameter)=5]"
		[Register ("appDidLaunch", "(Landroid/app/Activity;Ljava/lang/String;Ljava/lang/String;Ljava/lang/String;Z)V", "")]
		public static void AppDidLaunch (global::Android.App.Activity p0, string p1, string p2, string p3, bool p4)
		{
			// The ID is looked up on the first call only. The signature string must match the Java
			// method exactly (an Activity, three strings, a boolean, void return), or the lookup
			// fails. Two threads racing here both store the same ID.
			if (id_appDidLaunch_Landroid_app_Activity_Ljava_lang_String_Ljava_lang_String_Ljava_lang_String_Z == IntPtr.Zero)
				id_appDidLaunch_Landroid_app_Activity_Ljava_lang_String_Ljava_lang_String_Ljava_lang_String_Z = JNIEnv.GetStaticMethodID (class_ref, "appDidLaunch", "(Landroid/app/Activity;Ljava/lang/String;Ljava/lang/String;Ljava/lang/String;Z)V");
			// Each string becomes a new local reference that Java reads during the call.
			IntPtr native_p1 = JNIEnv.NewString (p1);
			IntPtr native_p2 = JNIEnv.NewString (p2);
			IntPtr native_p3 = JNIEnv.NewString (p3);
			JNIEnv.CallStaticVoidMethod  (class_ref, id_appDidLaunch_Landroid_app_Activity_Ljava_lang_String_Ljava_lang_String_Ljava_lang_String_Z, new JValue (p0), new JValue (native_p1), new JValue (native_p2), new JValue (native_p3), new JValue (p4));
			// Released only after the call returns, because Java uses them until then; otherwise
			// each call would leave three more entries in the thread's local reference table.
			JNIEnv.DeleteLocalRef (native_p1);
			JNIEnv.DeleteLocalRef (native_p2);
			JNIEnv.DeleteLocalRef (native_p3);
		}

		static IntPtr id_trackEvent_Ljava_lang_String_;

		[Register ("trackEvent", "(Ljava/lang/String;)V", "")]
		public static void TrackEvent (string p0)
		{
			if (id_trackEvent_Ljava_lang_String_ == IntPtr.Zero)
				id_trackEvent_Ljava_lang_String_ = JNIEnv.GetStaticMethodID (class_ref, "trackEvent", "(Ljava/lang/String;)V");
			IntPtr native_p0 = JNIEnv.NewString (p0);
			JNIEnv.CallStaticVoidMethod  (class_ref, id_trackEvent_Ljava_lang_String_, new JValue (native_p0));
			JNIEnv.DeleteLocalRef (native_p0);
		}

		static IntPtr id_trackEvent_Ljava_lang_String_Ljava_util_Map_;

		[Register ("trackEvent", "(Ljava/lang/String;Ljava/util/Map;)V", "")]
		public static void TrackEvent (string p0, global::System.Collections.Generic.IDictionary<string, string> p1)
		{
			if (id_trackEvent_Ljava_lang_String_Ljava_util_Map_ == IntPtr.Zero)
				id_trackEvent_Ljava_lang_String_Ljava_util_Map_ = JNIEnv.GetStaticMethodID (class_ref, "trackEvent", "(Ljava/lang/String;Ljava/util/Map;)V");
			IntPtr native_p0 = JNIEnv.NewString (p0);
			// Turns the dictionary into a local reference to a java.util.Map, which the Java
			// method receives as its second argument.
			IntPtr native_p1 = global::Android.Runtime.JavaDictionary<string, string>.ToLocalJniHandle (p1);
			JNIEnv.CallStaticVoidMethod  (class_ref, id_trackEvent_Ljava_lang_String_Ljava_util_Map_, new JValue (native_p0), new JValue (native_p1));
			JNIEnv.DeleteLocalRef (native_p0);
			JNIEnv.DeleteLocalRef (native_p1);
		}

		static IntPtr id_trackRevenue_D;

		[Register ("trackRevenue", "(D)V", "")]
		public static void TrackRevenue (double p0)
		{
			if (id_trackRevenue_D == IntPtr.Zero)
				id_trackRevenue_D = JNIEnv.GetStaticMethodID (class_ref, "trackRevenue", "(D)V");
			// A double goes across as a plain JValue, so no local reference is made and none needs
			// deleting.
			JNIEnv.CallStaticVoidMethod  (class_ref, id_trackRevenue_D, new JValue (p0));
		}

		static IntPtr id_trackRevenue_DLjava_lang_String_Ljava_util_Map_;

		[Register ("trackRevenue", "(DLjava/lang/String;Ljava/util/Map;)V", "")]
		public static void TrackRevenue (double p0, string p1, global::System.Collections.Generic.IDictionary<string, string> p2)
		{
			if (id_trackRevenue_DLjava_lang_String_Ljava_util_Map_ == IntPtr.Zero)
				id_trackRevenue_DLjava_lang_String_Ljava_util_Map_ = JNIEnv.GetStaticMethodID (class_ref, "trackRevenue", "(DLjava/lang/String;Ljava/util/Map;)V");
			IntPtr native_p1 = JNIEnv.NewString (p1);
			// Same conversion as in the two-argument TrackEvent; both references are deleted once
			// the call is back.
			IntPtr native_p2 = global::Android.Runtime.JavaDictionary<string, string>.ToLocalJniHandle (p2);
			JNIEnv.CallStaticVoidMethod  (class_ref, id_trackRevenue_DLjava_lang_String_Ljava_util_Map_, new JValue (p0), new JValue (native_p1), new JValue (native_p2));
			JNIEnv.DeleteLocalRef (native_p1);
			JNIEnv.DeleteLocalRef (native_p2);
		}
	}
}
