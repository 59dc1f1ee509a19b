/*
 * Exposes the Java measureAction overloads of the tracker class to C# through JNI, in both
 * directions. For each overload, the public virtual MeasureAction turns C# strings and lists into
 * Java local references and looks up the Java method ID once, caching it. It then invokes the Java
 * method, frees the references it made and returns the int result. The matching n_ method runs the
 * other way: Java reaches it through a delegate that the Get…Handler method builds and caches, and
 * it converts the JNI handles back to managed values before calling the virtual C# method. Each
 * Register attribute ties a public method to its Java name, its JNI signature and its handler
 * name, and static per-overload fields shared by all instances hold the cached delegate and method
 * ID.
 */
using System;
using Android.Runtime;

namespace MobileAppTracking {
	// Metadata.xml XPath class reference: path="/api/package[@name='com.mobileapptracker']/class[@name='MobileAppTracker']"
	public partial class MobileAppTracker : global::Java.Lang.Object {
		/// <summary>
		/// Holds the delegate for the five-argument overload that takes a MATEventItem. It stays
		/// null until the handler getter below first runs, and later calls reuse it.
		/// </summary>
		static Delegate cb_measureAction_Ljava_lang_String_Lcom_mobileapptracker_MATEventItem_DLjava_lang_String_Ljava_lang_String_;
#pragma warning disable 0169
		/// <summary>
		/// Reached only by name, through the third string of the Register attribute on the matching
		/// MeasureAction. No C# code in this class calls it directly, so renaming it without also
		/// changing that string breaks the binding.
		/// </summary>
		static Delegate GetMeasureAction_Ljava_lang_String_Lcom_mobileapptracker_MATEventItem_DLjava_lang_String_Ljava_lang_String_Handler ()
		{
			if (cb_measureAction_Ljava_lang_String_Lcom_mobileapptracker_MATEventItem_DLjava_lang_String_Ljava_lang_String_ == null)
				cb_measureAction_Ljava_lang_String_Lcom_mobileapptracker_MATEventItem_DLjava_lang_String_Ljava_lang_String_ = JNINativeWrapper.CreateDelegate ((Func<IntPtr, IntPtr, IntPtr, IntPtr, double, IntPtr, IntPtr, int>) n_MeasureAction_Ljava_lang_String_Lcom_mobileapptracker_MATEventItem_DLjava_lang_String_Ljava_lang_String_);
			return cb_measureAction_Ljava_lang_String_Lcom_mobileapptracker_MATEventItem_DLjava_lang_String_Ljava_lang_String_;
		}

		/// <summary>
		/// Java-to-managed entry point. Java passes local references that it owns, so every
		/// conversion uses DoNotTransfer and the managed wrappers neither take over nor delete
		/// those handles. The this handle is mapped to its managed peer and the call is virtual, so
		/// an override in a C# subclass runs.
		/// </summary>
		static int n_MeasureAction_Ljava_lang_String_Lcom_mobileapptracker_MATEventItem_DLjava_lang_String_Ljava_lang_String_ (IntPtr jnienv, IntPtr native__this, IntPtr native_p0, IntPtr native_p1, double p2, IntPtr native_p3, IntPtr native_p4)
		{
			global::MobileAppTracking.MobileAppTracker __this = global::Java.Lang.Object.GetObject<global::MobileAppTracking.MobileAppTracker> (jnienv, native__this, JniHandleOwnership.DoNotTransfer);
			string p0 = JNIEnv.GetString (native_p0, JniHandleOwnership.DoNotTransfer);
			// Unlike the this lookup, this GetObject call takes no JNIEnv pointer. It maps the
			// MATEventItem handle to a managed wrapper, still without taking ownership.
			global::MobileAppTracking.MATEventItem p1 = global::Java.Lang.Object.GetObject<global::MobileAppTracking.MATEventItem> (native_p1, JniHandleOwnership.DoNotTransfer);
			string p3 = JNIEnv.GetString (native_p3, JniHandleOwnership.DoNotTransfer);
			string p4 = JNIEnv.GetString (native_p4, JniHandleOwnership.DoNotTransfer);
			// The managed int goes back to Java unchanged as the jint return value.
			int __ret = __this.MeasureAction (p0, p1, p2, p3, p4);
			return __ret;
		}

#pragma warning restore 0169
		/// <summary>
		/// Cached ID for the five-argument MATEventItem overload, where IntPtr.Zero means it has
		/// not been looked up yet. It is resolved against class_ref and used only on the
		/// virtual-call path below.
		/// </summary>
		static IntPtr id_measureAction_Ljava_lang_String_Lcom_mobileapptracker_MATEventItem_DLjava_lang_String_Ljava_lang_String_;
		// Metadata.xml XPath method reference: path="/api/package[@name='com.mobileapptracker']/class[@name='MobileAppTracker']/method[@name='measureAction' and count(parameter)=5 and parameter[1][@type='java.lang.String'] and parameter[2][@type='com.mobileapptracker.MATEventItem'] and parameter[3][@type='double'] and parameter[4][@type='java.lang.String'] and parameter[5][@type='java.lang.String']]"
		[Register ("measureAction", "(Ljava/lang/String;Lcom/mobileapptracker/MATEventItem;DLjava/lang/String;Ljava/lang/String;)I", "GetMeasureAction_Ljava_lang_String_Lcom_mobileapptracker_MATEventItem_DLjava_lang_String_Ljava_lang_String_Handler")]
		public virtual int MeasureAction (string p0, global::MobileAppTracking.MATEventItem p1, double p2, string p3, string p4)
		{
			// Looked up on the first call and reused afterwards; a JNI method ID stays valid while
			// its class remains loaded.
			if (id_measureAction_Ljava_lang_String_Lcom_mobileapptracker_MATEventItem_DLjava_lang_String_Ljava_lang_String_ == IntPtr.Zero)
				id_measureAction_Ljava_lang_String_Lcom_mobileapptracker_MATEventItem_DLjava_lang_String_Ljava_lang_String_ = JNIEnv.GetMethodID (class_ref, "measureAction", "(Ljava/lang/String;Lcom/mobileapptracker/MATEventItem;DLjava/lang/String;Ljava/lang/String;)I");
			// Each NewString makes a Java string local reference that this method owns and must
			// free. The MATEventItem and the double go into JValue directly without a new
			// reference, so only these three strings are deleted afterwards.
			IntPtr native_p0 = JNIEnv.NewString (p0);
			IntPtr native_p3 = JNIEnv.NewString (p3);
			IntPtr native_p4 = JNIEnv.NewString (p4);
			int __ret;
			// When GetType() equals ThresholdType, a normal virtual JNI call is made. For another
			// managed type, such as a C# subclass overriding this method, Java routes
			// measureAction back into that override. A virtual call from base.MeasureAction would
			// then recurse without end, so the else branch calls ThresholdClass's implementation
			// non-virtually.
			if (GetType () == ThresholdType)
				__ret = JNIEnv.CallIntMethod (Handle, id_measureAction_Ljava_lang_String_Lcom_mobileapptracker_MATEventItem_DLjava_lang_String_Ljava_lang_String_, new JValue (native_p0), new JValue (p1), new JValue (p2), new JValue (native_p3), new JValue (native_p4));
			else
				__ret = JNIEnv.CallNonvirtualIntMethod  (Handle, ThresholdClass, JNIEnv.GetMethodID (ThresholdClass, "measureAction", "(Ljava/lang/String;Lcom/mobileapptracker/MATEventItem;DLjava/lang/String;Ljava/lang/String;)I"), new JValue (native_p0), new JValue (p1), new JValue (p2), new JValue (native_p3), new JValue (native_p4));
			// The JNI local reference table is limited. Freeing right after the call keeps many
			// calls on a thread that never returns to Java from filling it.
			JNIEnv.DeleteLocalRef (native_p0);
			JNIEnv.DeleteLocalRef (native_p3);
			JNIEnv.DeleteLocalRef (native_p4);
			return __ret;
		}

		/// <summary>
		/// Delegate cache for the seven-argument MATEventItem overload; it is separate from the
		/// five-argument cache because each JNI signature needs its own native binding.
		/// </summary>
		static Delegate cb_measureAction_Ljava_lang_String_Lcom_mobileapptracker_MATEventItem_DLjava_lang_String_Ljava_lang_String_Ljava_lang_String_Ljava_lang_String_;
#pragma warning disable 0169
		static Delegate GetMeasureAction_Ljava_lang_String_Lcom_mobileapptracker_MATEventItem_DLjava_lang_String_Ljava_lang_String_Ljava_lang_String_Ljava_lang_String_Handler ()
		{
			// The cast lists nine inputs: JNIEnv, this, String, MATEventItem, double and four
			// Strings. A mismatch with n_'s parameters fails to compile. A mismatch with the JNI
			// signature string in Register is not caught by the compiler and only shows when Java
			// binds or calls the method.
			if (cb_measureAction_Ljava_lang_String_Lcom_mobileapptracker_MATEventItem_DLjava_lang_String_Ljava_lang_String_Ljava_lang_String_Ljava_lang_String_ == null)
				cb_measureAction_Ljava_lang_String_Lcom_mobileapptracker_MATEventItem_DLjava_lang_String_Ljava_lang_String_Ljava_lang_String_Ljava_lang_String_ = JNINativeWrapper.CreateDelegate ((Func<IntPtr, IntPtr, IntPtr, IntPtr, double, IntPtr, IntPtr, IntPtr, IntPtr, int>) n_MeasureAction_Ljava_lang_String_Lcom_mobileapptracker_MATEventItem_DLjava_lang_String_Ljava_lang_String_Ljava_lang_String_Ljava_lang_String_);
			return cb_measureAction_Ljava_lang_String_Lcom_mobileapptracker_MATEventItem_DLjava_lang_String_Ljava_lang_String_Ljava_lang_String_Ljava_lang_String_;
		}

		/// <summary>
		/// Parameters are numbered by their Java position, so the double stays p2 and the strings
		/// are p3 to p6. The conversions are independent of each other, so their order here has no
		/// effect.
		/// </summary>
		static int n_MeasureAction_Ljava_lang_String_Lcom_mobileapptracker_MATEventItem_DLjava_lang_String_Ljava_lang_String_Ljava_lang_String_Ljava_lang_String_ (IntPtr jnienv, IntPtr native__this, IntPtr native_p0, IntPtr native_p1, double p2, IntPtr native_p3, IntPtr native_p4, IntPtr native_p5, IntPtr native_p6)
		{
			global::MobileAppTracking.MobileAppTracker __this = global::Java.Lang.Object.GetObject<global::MobileAppTracking.MobileAppTracker> (jnienv, native__this, JniHandleOwnership.DoNotTransfer);
			string p0 = JNIEnv.GetString (native_p0, JniHandleOwnership.DoNotTransfer);
			global::MobileAppTracking.MATEventItem p1 = global::Java.Lang.Object.GetObject<global::MobileAppTracking.MATEventItem> (native_p1, JniHandleOwnership.DoNotTransfer);
			string p3 = JNIEnv.GetString (native_p3, JniHandleOwnership.DoNotTransfer);
			string p4 = JNIEnv.GetString (native_p4, JniHandleOwnership.DoNotTransfer);
			string p5 = JNIEnv.GetString (native_p5, JniHandleOwnership.DoNotTransfer);
			string p6 = JNIEnv.GetString (native_p6, JniHandleOwnership.DoNotTransfer);
			int __ret = __this.MeasureAction (p0, p1, p2, p3, p4, p5, p6);
			return __ret;
		}

#pragma warning restore 0169
		/// <summary>
		/// Holds its own method ID because the seven-argument JNI signature resolves to a different
		/// method than the five-argument one.
		/// </summary>
		static IntPtr id_measureAction_Ljava_lang_String_Lcom_mobileapptracker_MATEventItem_DLjava_lang_String_Ljava_lang_String_Ljava_lang_String_Ljava_lang_String_;
		// Metadata.xml XPath method reference: path="/api/package[@name='com.mobileapptracker']/class[@name='MobileAppTracker']/method[@name='measureAction' and count(parameter)=7 and parameter[1][@type='java.lang.String'] and parameter[2][@type='com.mobileapptracker.MATEventItem'] and parameter[3][@type='double'] and parameter[4][@type='java.lang.String'] and parameter[5][@type='java.lang.String'] and parameter[6][@type='java.lang.String'] and parameter[7][@type='java.lang.String']]"
		[Register ("measureAction", "(Ljava/lang/String;Lcom/mobileapptracker/MATEventItem;DLjava/lang/String;Ljava/lang/String;Ljava/lang/String;Ljava/lang/String;)I", "GetMeasureAction_Ljava_lang_String_Lcom_mobileapptracker_MATEventItem_DLjava_lang_String_Ljava_lang_String_Ljava_lang_String_Ljava_lang_String_Handler")]
		public virtual int MeasureAction (string p0, global::MobileAppTracking.MATEventItem p1, double p2, string p3, string p4, string p5, string p6)
		{
			if (id_measureAction_Ljava_lang_String_Lcom_mobileapptracker_MATEventItem_DLjava_lang_String_Ljava_lang_String_Ljava_lang_String_Ljava_lang_String_ == IntPtr.Zero)
				id_measureAction_Ljava_lang_String_Lcom_mobileapptracker_MATEventItem_DLjava_lang_String_Ljava_lang_String_Ljava_lang_String_Ljava_lang_String_ = JNIEnv.GetMethodID (class_ref, "measureAction", "(Ljava/lang/String;Lcom/mobileapptracker/MATEventItem;DLjava/lang/String;Ljava/lang/String;Ljava/lang/String;Ljava/lang/String;)I");
			// Five strings become five Java local references here. Adding a string parameter needs
			// both a NewString here and a DeleteLocalRef below.
			IntPtr native_p0 = JNIEnv.NewString (p0);
			IntPtr native_p3 = JNIEnv.NewString (p3);
			IntPtr native_p4 = JNIEnv.NewString (p4);
			IntPtr native_p5 = JNIEnv.NewString (p5);
			IntPtr native_p6 = JNIEnv.NewString (p6);
			int __ret;
			// The same dispatch rule as the five-argument overload: a virtual call for
			// ThresholdType itself and a non-virtual call for other managed types, so a subclass's
			// base call reaches Java's implementation instead of looping back.
			if (GetType () == ThresholdType)
				__ret = JNIEnv.CallIntMethod (Handle, id_measureAction_Ljava_lang_String_Lcom_mobileapptracker_MATEventItem_DLjava_lang_String_Ljava_lang_String_Ljava_lang_String_Ljava_lang_String_, new JValue (native_p0), new JValue (p1), new JValue (p2), new JValue (native_p3), new JValue (native_p4), new JValue (native_p5), new JValue (native_p6));
			else
				__ret = JNIEnv.CallNonvirtualIntMethod  (Handle, ThresholdClass, JNIEnv.GetMethodID (ThresholdClass, "measureAction", "(Ljava/lang/String;Lcom/mobileapptracker/MATEventItem;DLjava/lang/String;Ljava/lang/String;Ljava/lang/String;Ljava/lang/String;)I"), new JValue (native_p0), new JValue (p1), new JValue (p2), new JValue (native_p3), new JValue (native_p4), new JValue (native_p5), new JValue (native_p6));
			// These five deletions pair one to one with the five NewString calls above. The
			// MATEventItem handle belongs to its managed wrapper and is not freed here.
			JNIEnv.DeleteLocalRef (native_p0);
			JNIEnv.DeleteLocalRef (native_p3);
			JNIEnv.DeleteLocalRef (native_p4);
			JNIEnv.DeleteLocalRef (native_p5);
			JNIEnv.DeleteLocalRef (native_p6);
			return __ret;
		}

		/// <summary>
		/// Delegate cache for the three-argument overload, which takes a String, a double and a
		/// String and has no event item.
		/// </summary>
		static Delegate cb_measureAction_Ljava_lang_String_DLjava_lang_String_;
#pragma warning disable 0169
		static Delegate GetMeasureAction_Ljava_lang_String_DLjava_lang_String_Handler ()
		{
			// The cast maps "(Ljava/lang/String;DLjava/lang/String;)I" to IntPtr, double, IntPtr
			// returning int, after the JNIEnv and this pointers. Primitives such as the double
			// arrive by value; only object arguments arrive as handles.
			if (cb_measureAction_Ljava_lang_String_DLjava_lang_String_ == null)
				cb_measureAction_Ljava_lang_String_DLjava_lang_String_ = JNINativeWrapper.CreateDelegate ((Func<IntPtr, IntPtr, IntPtr, double, IntPtr, int>) n_MeasureAction_Ljava_lang_String_DLjava_lang_String_);
			return cb_measureAction_Ljava_lang_String_DLjava_lang_String_;
		}

		/// <summary>
		/// The double p1 needs no conversion; only the two string handles are turned into managed
		/// strings before the virtual call.
		/// </summary>
		static int n_MeasureAction_Ljava_lang_String_DLjava_lang_String_ (IntPtr jnienv, IntPtr native__this, IntPtr native_p0, double p1, IntPtr native_p2)
		{
			global::MobileAppTracking.MobileAppTracker __this = global::Java.Lang.Object.GetObject<global::MobileAppTracking.MobileAppTracker> (jnienv, native__this, JniHandleOwnership.DoNotTransfer);
			string p0 = JNIEnv.GetString (native_p0, JniHandleOwnership.DoNotTransfer);
			string p2 = JNIEnv.GetString (native_p2, JniHandleOwnership.DoNotTransfer);
			int __ret = __this.MeasureAction (p0, p1, p2);
			return __ret;
		}

#pragma warning restore 0169
		/// <summary>
		/// Cache for the three-argument method ID, filled from class_ref on first use.
		/// </summary>
		static IntPtr id_measureAction_Ljava_lang_String_DLjava_lang_String_;
		// Metadata.xml XPath method reference: path="/api/package[@name='com.mobileapptracker']/class[@name='MobileAppTracker']/method[@name='measureAction' and count(parameter)=3 and parameter[1][@type='java.lang.String'] and parameter[2][@type='double'] and parameter[3][@type='java.lang.String']]"
		[Register ("measureAction", "(Ljava/lang/String;DLjava/lang/String;)I", "GetMeasureAction_Ljava_lang_String_DLjava_lang_String_Handler")]
		public virtual int MeasureAction (string p0, double p1, string p2)
		{
			if (id_measureAction_Ljava_lang_String_DLjava_lang_String_ == IntPtr.Zero)
				id_measureAction_Ljava_lang_String_DLjava_lang_String_ = JNIEnv.GetMethodID (class_ref, "measureAction", "(Ljava/lang/String;DLjava/lang/String;)I");
			// Two string local references are created here and released after the call. p1 is
			// wrapped in a JValue directly.
			IntPtr native_p0 = JNIEnv.NewString (p0);
			IntPtr native_p2 = JNIEnv.NewString (p2);
			int __ret;
			// Both branches return the Java method's int unchanged. The branch only decides
			// whether Java may pick an overriding implementation.
			if (GetType () == ThresholdType)
				__ret = JNIEnv.CallIntMethod (Handle, id_measureAction_Ljava_lang_String_DLjava_lang_String_, new JValue (native_p0), new JValue (p1), new JValue (native_p2));
			else
				__ret = JNIEnv.CallNonvirtualIntMethod  (Handle, ThresholdClass, JNIEnv.GetMethodID (ThresholdClass, "measureAction", "(Ljava/lang/String;DLjava/lang/String;)I"), new JValue (native_p0), new JValue (p1), new JValue (native_p2));
			// The two deletions match the two NewString calls; the double held no reference.
			JNIEnv.DeleteLocalRef (native_p0);
			JNIEnv.DeleteLocalRef (native_p2);
			return __ret;
		}

		/// <summary>
		/// Delegate cache for the four-argument overload: a String, a double and two Strings.
		/// </summary>
		static Delegate cb_measureAction_Ljava_lang_String_DLjava_lang_String_Ljava_lang_String_;
#pragma warning disable 0169
		static Delegate GetMeasureAction_Ljava_lang_String_DLjava_lang_String_Ljava_lang_String_Handler ()
		{
			if (cb_measureAction_Ljava_lang_String_DLjava_lang_String_Ljava_lang_String_ == null)
				cb_measureAction_Ljava_lang_String_DLjava_lang_String_Ljava_lang_String_ = JNINativeWrapper.CreateDelegate ((Func<IntPtr, IntPtr, IntPtr, double, IntPtr, IntPtr, int>) n_MeasureAction_Ljava_lang_String_DLjava_lang_String_Ljava_lang_String_);
			return cb_measureAction_Ljava_lang_String_DLjava_lang_String_Ljava_lang_String_;
		}

		/// <summary>
		/// Converts three string handles, leaves the double as it is, and dispatches to the C#
		/// override if the object has one.
		/// </summary>
		static int n_MeasureAction_Ljava_lang_String_DLjava_lang_String_Ljava_lang_String_ (IntPtr jnienv, IntPtr native__this, IntPtr native_p0, double p1, IntPtr native_p2, IntPtr native_p3)
		{
			global::MobileAppTracking.MobileAppTracker __this = global::Java.Lang.Object.GetObject<global::MobileAppTracking.MobileAppTracker> (jnienv, native__this, JniHandleOwnership.DoNotTransfer);
			string p0 = JNIEnv.GetString (native_p0, JniHandleOwnership.DoNotTransfer);
			string p2 = JNIEnv.GetString (native_p2, JniHandleOwnership.DoNotTransfer);
			string p3 = JNIEnv.GetString (native_p3, JniHandleOwnership.DoNotTransfer);
			int __ret = __this.MeasureAction (p0, p1, p2, p3);
			return __ret;
		}

#pragma warning restore 0169
		/// <summary>
		/// Method ID cache for the four-argument signature; IntPtr.Zero triggers the lookup.
		/// </summary>
		static IntPtr id_measureAction_Ljava_lang_String_DLjava_lang_String_Ljava_lang_String_;
		// Metadata.xml XPath method reference: path="/api/package[@name='com.mobileapptracker']/class[@name='MobileAppTracker']/method[@name='measureAction' and count(parameter)=4 and parameter[1][@type='java.lang.String'] and parameter[2][@type='double'] and parameter[3][@type='java.lang.String'] and parameter[4][@type='java.lang.String']]"
		[Register ("measureAction", "(Ljava/lang/String;DLjava/lang/String;Ljava/lang/String;)I", "GetMeasureAction_Ljava_lang_String_DLjava_lang_String_Ljava_lang_String_Handler")]
		public virtual int MeasureAction (string p0, double p1, string p2, string p3)
		{
			if (id_measureAction_Ljava_lang_String_DLjava_lang_String_Ljava_lang_String_ == IntPtr.Zero)
				id_measureAction_Ljava_lang_String_DLjava_lang_String_Ljava_lang_String_ = JNIEnv.GetMethodID (class_ref, "measureAction", "(Ljava/lang/String;DLjava/lang/String;Ljava/lang/String;)I");
			// Three string references are made here and freed after the call, whatever branch
			// runs.
			IntPtr native_p0 = JNIEnv.NewString (p0);
			IntPtr native_p2 = JNIEnv.NewString (p2);
			IntPtr native_p3 = JNIEnv.NewString (p3);
			int __ret;
			// A C# subclass that overrides this overload and calls base lands in the else branch,
			// so Java's own implementation runs instead of re-entering the override.
			if (GetType () == ThresholdType)
				__ret = JNIEnv.CallIntMethod (Handle, id_measureAction_Ljava_lang_String_DLjava_lang_String_Ljava_lang_String_, new JValue (native_p0), new JValue (p1), new JValue (native_p2), new JValue (native_p3));
			else
				__ret = JNIEnv.CallNonvirtualIntMethod  (Handle, ThresholdClass, JNIEnv.GetMethodID (ThresholdClass, "measureAction", "(Ljava/lang/String;DLjava/lang/String;Ljava/lang/String;)I"), new JValue (native_p0), new JValue (p1), new JValue (native_p2), new JValue (native_p3));
			JNIEnv.DeleteLocalRef (native_p0);
			JNIEnv.DeleteLocalRef (native_p2);
			JNIEnv.DeleteLocalRef (native_p3);
			return __ret;
		}

		/// <summary>
		/// Delegate cache for the six-argument overload: a String, a double and four Strings.
		/// </summary>
		static Delegate cb_measureAction_Ljava_lang_String_DLjava_lang_String_Ljava_lang_String_Ljava_lang_String_Ljava_lang_String_;
#pragma warning disable 0169
		static Delegate GetMeasureAction_Ljava_lang_String_DLjava_lang_String_Ljava_lang_String_Ljava_lang_String_Ljava_lang_String_Handler ()
		{
			if (cb_measureAction_Ljava_lang_String_DLjava_lang_String_Ljava_lang_String_Ljava_lang_String_Ljava_lang_String_ == null)
				cb_measureAction_Ljava_lang_String_DLjava_lang_String_Ljava_lang_String_Ljava_lang_String_Ljava_lang_String_ = JNINativeWrapper.CreateDelegate ((Func<IntPtr, IntPtr, IntPtr, double, IntPtr, IntPtr, IntPtr, IntPtr, int>) n_MeasureAction_Ljava_lang_String_DLjava_lang_String_Ljava_lang_String_Ljava_lang_String_Ljava_lang_String_);
			return cb_measureAction_Ljava_lang_String_DLjava_lang_String_Ljava_lang_String_Ljava_lang_String_Ljava_lang_String_;
		}

		/// <summary>
		/// Each of the five string handles is converted with DoNotTransfer, so Java still frees
		/// them when the native call returns.
		/// </summary>
		static int n_MeasureAction_Ljava_lang_String_DLjava_lang_String_Ljava_lang_String_Ljava_lang_String_Ljava_lang_String_ (IntPtr jnienv, IntPtr native__this, IntPtr native_p0, double p1, IntPtr native_p2, IntPtr native_p3, IntPtr native_p4, IntPtr native_p5)
		{
			global::MobileAppTracking.MobileAppTracker __this = global::Java.Lang.Object.GetObject<global::MobileAppTracking.MobileAppTracker> (jnienv, native__this, JniHandleOwnership.DoNotTransfer);
			string p0 = JNIEnv.GetString (native_p0, JniHandleOwnership.DoNotTransfer);
			string p2 = JNIEnv.GetString (native_p2, JniHandleOwnership.DoNotTransfer);
			string p3 = JNIEnv.GetString (native_p3, JniHandleOwnership.DoNotTransfer);
			string p4 = JNIEnv.GetString (native_p4, JniHandleOwnership.DoNotTransfer);
			string p5 = JNIEnv.GetString (native_p5, JniHandleOwnership.DoNotTransfer);
			int __ret = __this.MeasureAction (p0, p1, p2, p3, p4, p5);
			return __ret;
		}

#pragma warning restore 0169
		/// <summary>
		/// Method ID cache for the six-argument signature, shared by all instances.
		/// </summary>
		static IntPtr id_measureAction_Ljava_lang_String_DLjava_lang_String_Ljava_lang_String_Ljava_lang_String_Ljava_lang_String_;
		// Metadata.xml XPath method reference: path="/api/package[@name='com.mobileapptracker']/class[@name='MobileAppTracker']/method[@name='measureAction' and count(parameter)=6 and parameter[1][@type='java.lang.String'] and parameter[2][@type='double'] and parameter[3][@type='java.lang.String'] and parameter[4][@type='java.lang.String'] and parameter[5][@type='java.lang.String'] and parameter[6][@type='java.lang.String']]"
		[Register ("measureAction", "(Ljava/lang/String;DLjava/lang/String;Ljava/lang/String;Ljava/lang/String;Ljava/lang/String;)I", "GetMeasureAction_Ljava_lang_String_DLjava_lang_String_Ljava_lang_String_Ljava_lang_String_Ljava_lang_String_Handler")]
		public virtual int MeasureAction (string p0, double p1, string p2, string p3, string p4, string p5)
		{
			if (id_measureAction_Ljava_lang_String_DLjava_lang_String_Ljava_lang_String_Ljava_lang_String_Ljava_lang_String_ == IntPtr.Zero)
				id_measureAction_Ljava_lang_String_DLjava_lang_String_Ljava_lang_String_Ljava_lang_String_Ljava_lang_String_ = JNIEnv.GetMethodID (class_ref, "measureAction", "(Ljava/lang/String;DLjava/lang/String;Ljava/lang/String;Ljava/lang/String;Ljava/lang/String;)I");
			// Five local references are created; the five DeleteLocalRef calls after the call
			// release exactly these.
			IntPtr native_p0 = JNIEnv.NewString (p0);
			IntPtr native_p2 = JNIEnv.NewString (p2);
			IntPtr native_p3 = JNIEnv.NewString (p3);
			IntPtr native_p4 = JNIEnv.NewString (p4);
			IntPtr native_p5 = JNIEnv.NewString (p5);
			int __ret;
			// The same ThresholdType test picks a virtual call for the binding type and a
			// non-virtual one on ThresholdClass otherwise.
			if (GetType () == ThresholdType)
				__ret = JNIEnv.CallIntMethod (Handle, id_measureAction_Ljava_lang_String_DLjava_lang_String_Ljava_lang_String_Ljava_lang_String_Ljava_lang_String_, new JValue (native_p0), new JValue (p1), new JValue (native_p2), new JValue (native_p3), new JValue (native_p4), new JValue (native_p5));
			else
				__ret = JNIEnv.CallNonvirtualIntMethod  (Handle, ThresholdClass, JNIEnv.GetMethodID (ThresholdClass, "measureAction", "(Ljava/lang/String;DLjava/lang/String;Ljava/lang/String;Ljava/lang/String;Ljava/lang/String;)I"), new JValue (native_p0), new JValue (p1), new JValue (native_p2), new JValue (native_p3), new JValue (native_p4), new JValue (native_p5));
			// Frees the five strings; leaving any out would hold a slot in the thread's local
			// reference table until control returns to Java.
			JNIEnv.DeleteLocalRef (native_p0);
			JNIEnv.DeleteLocalRef (native_p2);
			JNIEnv.DeleteLocalRef (native_p3);
			JNIEnv.DeleteLocalRef (native_p4);
			JNIEnv.DeleteLocalRef (native_p5);
			return __ret;
		}

		/// <summary>
		/// Delegate cache for the two-argument overload that takes a String and a java.util.List.
		/// </summary>
		static Delegate cb_measureAction_Ljava_lang_String_Ljava_util_List_;
#pragma warning disable 0169
		static Delegate GetMeasureAction_Ljava_lang_String_Ljava_util_List_Handler ()
		{
			if (cb_measureAction_Ljava_lang_String_Ljava_util_List_ == null)
				cb_measureAction_Ljava_lang_String_Ljava_util_List_ = JNINativeWrapper.CreateDelegate ((Func<IntPtr, IntPtr, IntPtr, IntPtr, int>) n_MeasureAction_Ljava_lang_String_Ljava_util_List_);
			return cb_measureAction_Ljava_lang_String_Ljava_util_List_;
		}

		/// <summary>
		/// Reached when Java calls measureAction(String, List) on an object whose managed type
		/// overrides it.
		/// </summary>
		static int n_MeasureAction_Ljava_lang_String_Ljava_util_List_ (IntPtr jnienv, IntPtr native__this, IntPtr native_p0, IntPtr native_p1)
		{
			global::MobileAppTracking.MobileAppTracker __this = global::Java.Lang.Object.GetObject<global::MobileAppTracking.MobileAppTracker> (jnienv, native__this, JniHandleOwnership.DoNotTransfer);
			string p0 = JNIEnv.GetString (native_p0, JniHandleOwnership.DoNotTransfer);
			// JavaList.FromJniHandle gives a managed IList for the Java list. DoNotTransfer leaves
			// the incoming local reference owned by the Java caller.
			global::System.Collections.IList p1 = global::Android.Runtime.JavaList.FromJniHandle (native_p1, JniHandleOwnership.DoNotTransfer);
			int __ret = __this.MeasureAction (p0, p1);
			return __ret;
		}

#pragma warning restore 0169
		/// <summary>
		/// Method ID cache for the String and List signature.
		/// </summary>
		static IntPtr id_measureAction_Ljava_lang_String_Ljava_util_List_;
		// Metadata.xml XPath method reference: path="/api/package[@name='com.mobileapptracker']/class[@name='MobileAppTracker']/method[@name='measureAction' and count(parameter)=2 and parameter[1][@type='java.lang.String'] and parameter[2][@type='java.util.List']]"
		[Register ("measureAction", "(Ljava/lang/String;Ljava/util/List;)I", "GetMeasureAction_Ljava_lang_String_Ljava_util_List_Handler")]
		public virtual int MeasureAction (string p0, global::System.Collections.IList p1)
		{
			if (id_measureAction_Ljava_lang_String_Ljava_util_List_ == IntPtr.Zero)
				id_measureAction_Ljava_lang_String_Ljava_util_List_ = JNIEnv.GetMethodID (class_ref, "measureAction", "(Ljava/lang/String;Ljava/util/List;)I");
			IntPtr native_p0 = JNIEnv.NewString (p0);
			// ToLocalJniHandle returns a local reference for the managed list, which is why
			// native_p1 is freed below alongside the string.
			IntPtr native_p1 = global::Android.Runtime.JavaList.ToLocalJniHandle (p1);
			int __ret;
			// p1's converted handle is passed as native_p1, not as the managed IList, so Java
			// receives a java.util.List reference.
			if (GetType () == ThresholdType)
				__ret = JNIEnv.CallIntMethod (Handle, id_measureAction_Ljava_lang_String_Ljava_util_List_, new JValue (native_p0), new JValue (native_p1));
			else
				__ret = JNIEnv.CallNonvirtualIntMethod  (Handle, ThresholdClass, JNIEnv.GetMethodID (ThresholdClass, "measureAction", "(Ljava/lang/String;Ljava/util/List;)I"), new JValue (native_p0), new JValue (native_p1));
			JNIEnv.DeleteLocalRef (native_p0);
			// Frees the list reference made above, in addition to the string.
			JNIEnv.DeleteLocalRef (native_p1);
			return __ret;
		}

		/// <summary>
		/// Delegate cache for the five-argument list overload: String, List, double, String,
		/// String.
		/// </summary>
		static Delegate cb_measureAction_Ljava_lang_String_Ljava_util_List_DLjava_lang_String_Ljava_lang_String_;
#pragma warning disable 0169
		static Delegate GetMeasureAction_Ljava_lang_String_Ljava_util_List_DLjava_lang_String_Ljava_lang_String_Handler ()
		{
			if (cb_measureAction_Ljava_lang_String_Ljava_util_List_DLjava_lang_String_Ljava_lang_String_ == null)
				cb_measureAction_Ljava_lang_String_Ljava_util_List_DLjava_lang_String_Ljava_lang_String_ = JNINativeWrapper.CreateDelegate ((Func<IntPtr, IntPtr, IntPtr, IntPtr, double, IntPtr, IntPtr, int>) n_MeasureAction_Ljava_lang_String_Ljava_util_List_DLjava_lang_String_Ljava_lang_String_);
			return cb_measureAction_Ljava_lang_String_Ljava_util_List_DLjava_lang_String_Ljava_lang_String_;
		}

		/// <summary>
		/// Converts the string and list handles to managed values; the double p2 passes through,
		/// and the virtual call reaches any C# override.
		/// </summary>
		static int n_MeasureAction_Ljava_lang_String_Ljava_util_List_DLjava_lang_String_Ljava_lang_String_ (IntPtr jnienv, IntPtr native__this, IntPtr native_p0, IntPtr native_p1, double p2, IntPtr native_p3, IntPtr native_p4)
		{
			global::MobileAppTracking.MobileAppTracker __this = global::Java.Lang.Object.GetObject<global::MobileAppTracking.MobileAppTracker> (jnienv, native__this, JniHandleOwnership.DoNotTransfer);
			string p0 = JNIEnv.GetString (native_p0, JniHandleOwnership.DoNotTransfer);
			global::System.Collections.IList p1 = global::Android.Runtime.JavaList.FromJniHandle (native_p1, JniHandleOwnership.DoNotTransfer);
			string p3 = JNIEnv.GetString (native_p3, JniHandleOwnership.DoNotTransfer);
			string p4 = JNIEnv.GetString (native_p4, JniHandleOwnership.DoNotTransfer);
			int __ret = __this.MeasureAction (p0, p1, p2, p3, p4);
			return __ret;
		}

#pragma warning restore 0169
		/// <summary>
		/// Method ID cache for the String, List, double, String, String signature.
		/// </summary>
		static IntPtr id_measureAction_Ljava_lang_String_Ljava_util_List_DLjava_lang_String_Ljava_lang_String_;
		// Metadata.xml XPath method reference: path="/api/package[@name='com.mobileapptracker']/class[@name='MobileAppTracker']/method[@name='measureAction' and count(parameter)=5 and parameter[1][@type='java.lang.String'] and parameter[2][@type='java.util.List'] and parameter[3][@type='double'] and parameter[4][@type='java.lang.String'] and parameter[5][@type='java.lang.String']]"
		[Register ("measureAction", "(Ljava/lang/String;Ljava/util/List;DLjava/lang/String;Ljava/lang/String;)I", "GetMeasureAction_Ljava_lang_String_Ljava_util_List_DLjava_lang_String_Ljava_lang_String_Handler")]
		public virtual int MeasureAction (string p0, global::System.Collections.IList p1, double p2, string p3, string p4)
		{
			if (id_measureAction_Ljava_lang_String_Ljava_util_List_DLjava_lang_String_Ljava_lang_String_ == IntPtr.Zero)
				id_measureAction_Ljava_lang_String_Ljava_util_List_DLjava_lang_String_Ljava_lang_String_ = JNIEnv.GetMethodID (class_ref, "measureAction", "(Ljava/lang/String;Ljava/util/List;DLjava/lang/String;Ljava/lang/String;)I");
			// Four local references are made here, three strings and one list, and each is deleted
			// after the call.
			IntPtr native_p0 = JNIEnv.NewString (p0);
			IntPtr native_p1 = global::Android.Runtime.JavaList.ToLocalJniHandle (p1);
			IntPtr native_p3 = JNIEnv.NewString (p3);
			IntPtr native_p4 = JNIEnv.NewString (p4);
			int __ret;
			// The same dispatch rule as the shorter list overload: a virtual call for
			// ThresholdType itself and a non-virtual call on ThresholdClass for other managed
			// types.
			if (GetType () == ThresholdType)
				__ret = JNIEnv.CallIntMethod (Handle, id_measureAction_Ljava_lang_String_Ljava_util_List_DLjava_lang_String_Ljava_lang_String_, new JValue (native_p0), new JValue (native_p1), new JValue (p2), new JValue (native_p3), new JValue (native_p4));
			else
				__ret = JNIEnv.CallNonvirtualIntMethod  (Handle, ThresholdClass, JNIEnv.GetMethodID (ThresholdClass, "measureAction", "(Ljava/lang/String;Ljava/util/List;DLjava/lang/String;Ljava/lang/String;)I"), new JValue (native_p0), new JValue (native_p1), new JValue (p2), new JValue (native_p3), new JValue (native_p4));
			// All four references made above are freed in turn; the double needs no cleanup.
			JNIEnv.DeleteLocalRef (native_p0);
			JNIEnv.DeleteLocalRef (native_p1);
			JNIEnv.DeleteLocalRef (native_p3);
			JNIEnv.DeleteLocalRef (native_p4);
			return __ret;
		}

		/// <summary>
		/// Delegate cache for the seven-argument list overload: String, List, double and four
		/// Strings.
		/// </summary>
		static Delegate cb_measureAction_Ljava_lang_String_Ljava_util_List_DLjava_lang_String_Ljava_lang_String_Ljava_lang_String_Ljava_lang_String_;
#pragma warning disable 0169
		static Delegate GetMeasureAction_Ljava_lang_String_Ljava_util_List_DLjava_lang_String_Ljava_lang_String_Ljava_lang_String_Ljava_lang_String_Handler ()
		{
			// Nine Func inputs: JNIEnv, this, String, List, double and four Strings, returning
			// int. They must match the n_ method that the cast names, in the same order.
			if (cb_measureAction_Ljava_lang_String_Ljava_util_List_DLjava_lang_String_Ljava_lang_String_Ljava_lang_String_Ljava_lang_String_ == null)
				cb_measureAction_Ljava_lang_String_Ljava_util_List_DLjava_lang_String_Ljava_lang_String_Ljava_lang_String_Ljava_lang_String_ = JNINativeWrapper.CreateDelegate ((Func<IntPtr, IntPtr, IntPtr, IntPtr, double, IntPtr, IntPtr, IntPtr, IntPtr, int>) n_MeasureAction_Ljava_lang_String_Ljava_util_List_DLjava_lang_String_Ljava_lang_String_Ljava_lang_String_Ljava_lang_String_);
			return cb_measureAction_Ljava_lang_String_Ljava_util_List_DLjava_lang_String_Ljava_lang_String_Ljava_lang_String_Ljava_lang_String_;
		}
#pragma warning restore 0169
	}
}
