/*
 * Exposes a Java tracking object to C# through JNI, in both directions. Each public virtual method
 * looks up and caches the Java method ID, turns C# strings and lists into JNI local references,
 * and calls the Java method. It then deletes those references and returns the result. When a C#
 * subclass overrides one of these methods, the static Get…Handler methods supply cached delegates
 * that Java calls back through. Each n_ method rebuilds C# objects from the raw handles and
 * forwards to the virtual method. The RegisterAttribute on each method ties the Java name and JNI
 * signature to the name of its handler method.
 */
using System;
using Android.Runtime;

namespace MobileAppTracking {
	public partial class MobileAppTracker {


		[Android.Runtime.RegisterAttribute ("measureAction", "(Ljava/lang/String;Ljava/util/List;DLjava/lang/String;Ljava/lang/String;Ljava/lang/String;Ljava/lang/String;)I", "GetMeasureAction_Ljava_lang_String_Ljava_util_List_DLjava_lang_String_Ljava_lang_String_Ljava_lang_String_Ljava_lang_String_Handler")]
		public virtual unsafe int MeasureAction (string p0, global::System.Collections.IList p1, double p2, string p3, string p4, string p5, string p6)
		{
			// The method ID is looked up only on the first call and reused afterwards, because
			// GetMethodID does a lookup by name and signature on every call.
			if (id_measureAction_Ljava_lang_String_Ljava_util_List_DLjava_lang_String_Ljava_lang_String_Ljava_lang_String_Ljava_lang_String_ == IntPtr.Zero)
				id_measureAction_Ljava_lang_String_Ljava_util_List_DLjava_lang_String_Ljava_lang_String_Ljava_lang_String_Ljava_lang_String_ = JNIEnv.GetMethodID (class_ref, "measureAction", "(Ljava/lang/String;Ljava/util/List;DLjava/lang/String;Ljava/lang/String;Ljava/lang/String;Ljava/lang/String;)I");
			// Each reference-type argument becomes a JNI local reference before the call. The
			// double p2 goes by value inside a JValue, so it needs no reference.
			IntPtr native_p0 = JNIEnv.NewString (p0);
			// The C# list becomes a Java list handle that is owned by this method. It is released
			// with the strings once the call returns.
			IntPtr native_p1 = global::Android.Runtime.JavaList.ToLocalJniHandle (p1);
			IntPtr native_p3 = JNIEnv.NewString (p3);
			IntPtr native_p4 = JNIEnv.NewString (p4);
			IntPtr native_p5 = JNIEnv.NewString (p5);
			IntPtr native_p6 = JNIEnv.NewString (p6);
			int __ret;
			// When the object is exactly the bound type, a virtual JNI call is correct. For a C#
			// subclass, the call is made non-virtually on ThresholdClass so it reaches the Java
			// implementation. A virtual call there would be sent back to the C# override and
			// recurse.
			if (GetType () == ThresholdType)
				__ret = JNIEnv.CallIntMethod  (Handle, id_measureAction_Ljava_lang_String_Ljava_util_List_DLjava_lang_String_Ljava_lang_String_Ljava_lang_String_Ljava_lang_String_, new JValue (native_p0), new JValue (native_p1), new JValue (p2), new JValue (native_p3), new JValue (native_p4), new JValue (native_p5), new JValue (native_p6));
			else
				__ret = JNIEnv.CallNonvirtualIntMethod  (Handle, ThresholdClass, JNIEnv.GetMethodID (ThresholdClass, "measureAction", "(Ljava/lang/String;Ljava/util/List;DLjava/lang/String;Ljava/lang/String;Ljava/lang/String;Ljava/lang/String;)I"), new JValue (native_p0), new JValue (native_p1), new JValue (p2), new JValue (native_p3), new JValue (native_p4), new JValue (native_p5), new JValue (native_p6));
			// Local references are freed right after the call, because the JVM allows only a
			// limited number of live local references per native frame. The list handle is freed
			// here as well.
			JNIEnv.DeleteLocalRef (native_p0);
			JNIEnv.DeleteLocalRef (native_p1);
			JNIEnv.DeleteLocalRef (native_p3);
			JNIEnv.DeleteLocalRef (native_p4);
			JNIEnv.DeleteLocalRef (native_p5);
			JNIEnv.DeleteLocalRef (native_p6);
			return __ret;
		}

		[Android.Runtime.RegisterAttribute ("measurePurchase", "(Ljava/lang/String;IDLjava/lang/String;Ljava/lang/String;Ljava/lang/String;Ljava/lang/String;)I", "GetMeasurePurchase_Ljava_lang_String_IDLjava_lang_String_Ljava_lang_String_Ljava_lang_String_Ljava_lang_String_Handler")]
		public virtual unsafe int MeasurePurchase (string p0, int p1, double p2, string p3, string p4, string p5, string p6)
		{
			// The lookup is cached on the first call, the same way as in MeasureAction.
			if (id_measurePurchase_Ljava_lang_String_IDLjava_lang_String_Ljava_lang_String_Ljava_lang_String_Ljava_lang_String_ == IntPtr.Zero)
				id_measurePurchase_Ljava_lang_String_IDLjava_lang_String_Ljava_lang_String_Ljava_lang_String_Ljava_lang_String_ = JNIEnv.GetMethodID (class_ref, "measurePurchase", "(Ljava/lang/String;IDLjava/lang/String;Ljava/lang/String;Ljava/lang/String;Ljava/lang/String;)I");
			// No conversion is needed for p1 and p2, which go into JValues as an int and a double.
			IntPtr native_p0 = JNIEnv.NewString (p0);
			IntPtr native_p3 = JNIEnv.NewString (p3);
			IntPtr native_p4 = JNIEnv.NewString (p4);
			IntPtr native_p5 = JNIEnv.NewString (p5);
			IntPtr native_p6 = JNIEnv.NewString (p6);
			int __ret;
			// The choice between a virtual and a non-virtual call follows the same rule as in
			// MeasureAction, to avoid recursing into a C# override.
			if (GetType () == ThresholdType)
				__ret = JNIEnv.CallIntMethod  (Handle, id_measurePurchase_Ljava_lang_String_IDLjava_lang_String_Ljava_lang_String_Ljava_lang_String_Ljava_lang_String_, new JValue (native_p0), new JValue (p1), new JValue (p2), new JValue (native_p3), new JValue (native_p4), new JValue (native_p5), new JValue (native_p6));
			else
				__ret = JNIEnv.CallNonvirtualIntMethod  (Handle, ThresholdClass, JNIEnv.GetMethodID (ThresholdClass, "measurePurchase", "(Ljava/lang/String;IDLjava/lang/String;Ljava/lang/String;Ljava/lang/String;Ljava/lang/String;)I"), new JValue (native_p0), new JValue (p1), new JValue (p2), new JValue (native_p3), new JValue (native_p4), new JValue (native_p5), new JValue (native_p6));
			// Exactly the five references created above are deleted. The int and the double were
			// never references.
			JNIEnv.DeleteLocalRef (native_p0);
			JNIEnv.DeleteLocalRef (native_p3);
			JNIEnv.DeleteLocalRef (native_p4);
			JNIEnv.DeleteLocalRef (native_p5);
			JNIEnv.DeleteLocalRef (native_p6);
			return __ret;
		}

		/// <summary>
		/// "()I" means no arguments and an int result, so there are no references to create or
		/// delete.
		/// </summary>
		[Android.Runtime.RegisterAttribute ("measureSession", "()I", "GetMeasureSessionHandler")]
		public virtual unsafe int MeasureSession ()
		{
			// The method ID is looked up once and reused.
			if (id_measureSession == IntPtr.Zero)
				id_measureSession = JNIEnv.GetMethodID (class_ref, "measureSession", "()I");
			// On the subclass path, the method ID is looked up on ThresholdClass on every call and
			// is not cached.
			if (GetType () == ThresholdType)
				return JNIEnv.CallIntMethod  (Handle, id_measureSession);
			else
				return JNIEnv.CallNonvirtualIntMethod  (Handle, ThresholdClass, JNIEnv.GetMethodID (ThresholdClass, "measureSession", "()I"));
		}

		/// <summary>
		/// Z in the signature is a JNI boolean and V means void. The bool goes straight into a
		/// JValue.
		/// </summary>
		[Android.Runtime.RegisterAttribute ("setAllowDuplicates", "(Z)V", "GetSetAllowDuplicates_ZHandler")]
		public virtual unsafe void SetAllowDuplicates (bool p0)
		{
			if (id_setAllowDuplicates_Z == IntPtr.Zero)
				id_setAllowDuplicates_Z = JNIEnv.GetMethodID (class_ref, "setAllowDuplicates", "(Z)V");
			if (GetType () == ThresholdType)
				JNIEnv.CallVoidMethod  (Handle, id_setAllowDuplicates_Z, new JValue (p0));
			else
				JNIEnv.CallNonvirtualVoidMethod  (Handle, ThresholdClass, JNIEnv.GetMethodID (ThresholdClass, "setAllowDuplicates", "(Z)V"), new JValue (p0));
		}

		/// <summary>
		/// Built like SetAllowDuplicates: one boolean argument, no return value, and no local
		/// references.
		/// </summary>
		[Android.Runtime.RegisterAttribute ("setDebugMode", "(Z)V", "GetSetDebugMode_ZHandler")]
		public virtual unsafe void SetDebugMode (bool p0)
		{
			if (id_setDebugMode_Z == IntPtr.Zero)
				id_setDebugMode_Z = JNIEnv.GetMethodID (class_ref, "setDebugMode", "(Z)V");
			if (GetType () == ThresholdType)
				JNIEnv.CallVoidMethod  (Handle, id_setDebugMode_Z, new JValue (p0));
			else
				JNIEnv.CallNonvirtualVoidMethod  (Handle, ThresholdClass, JNIEnv.GetMethodID (ThresholdClass, "setDebugMode", "(Z)V"), new JValue (p0));
		}

		/// <summary>
		/// Takes a string and a boolean. Only the string needs a local reference.
		/// </summary>
		[Android.Runtime.RegisterAttribute ("setGoogleAdvertisingId", "(Ljava/lang/String;Z)V", "GetSetGoogleAdvertisingId_Ljava_lang_String_ZHandler")]
		public virtual unsafe void SetGoogleAdvertisingId (string p0, bool p1)
		{
			if (id_setGoogleAdvertisingId_Ljava_lang_String_Z == IntPtr.Zero)
				id_setGoogleAdvertisingId_Ljava_lang_String_Z = JNIEnv.GetMethodID (class_ref, "setGoogleAdvertisingId", "(Ljava/lang/String;Z)V");
			// A local reference for the string is created here. It must stay alive until after the
			// call below and is deleted afterwards.
			IntPtr native_p0 = JNIEnv.NewString (p0);
			if (GetType () == ThresholdType)
				JNIEnv.CallVoidMethod  (Handle, id_setGoogleAdvertisingId_Ljava_lang_String_Z, new JValue (native_p0), new JValue (p1));
			else
				JNIEnv.CallNonvirtualVoidMethod  (Handle, ThresholdClass, JNIEnv.GetMethodID (ThresholdClass, "setGoogleAdvertisingId", "(Ljava/lang/String;Z)V"), new JValue (native_p0), new JValue (p1));
			// Released once the string is no longer needed, after either branch has run.
			JNIEnv.DeleteLocalRef (native_p0);
		}

		/// <summary>
		/// The argument is a C# object that already wraps a Java object. The JValue carries that
		/// object's existing handle, so no local reference is created here and none is deleted.
		/// </summary>
		[Android.Runtime.RegisterAttribute ("setMATResponse", "(Lcom/mobileapptracker/MATResponse;)V", "GetSetMATResponse_Lcom_mobileapptracker_MATResponse_Handler")]
		public virtual unsafe void SetMATResponse (global::MobileAppTracking.IMATResponse p0)
		{
			if (id_setMATResponse_Lcom_mobileapptracker_MATResponse_ == IntPtr.Zero)
				id_setMATResponse_Lcom_mobileapptracker_MATResponse_ = JNIEnv.GetMethodID (class_ref, "setMATResponse", "(Lcom/mobileapptracker/MATResponse;)V");
			// The choice between a virtual and a non-virtual call matches the other methods.
			if (GetType () == ThresholdType)
				JNIEnv.CallVoidMethod  (Handle, id_setMATResponse_Lcom_mobileapptracker_MATResponse_, new JValue (p0));
			else
				JNIEnv.CallNonvirtualVoidMethod  (Handle, ThresholdClass, JNIEnv.GetMethodID (ThresholdClass, "setMATResponse", "(Lcom/mobileapptracker/MATResponse;)V"), new JValue (p0));
		}

		/// <summary>
		/// The Activity is passed through its existing handle, like the response object in
		/// SetMATResponse, so nothing is freed afterwards.
		/// </summary>
		[Android.Runtime.RegisterAttribute ("setReferralSources", "(Landroid/app/Activity;)V", "GetSetReferralSources_Landroid_app_Activity_Handler")]
		public virtual unsafe void SetReferralSources (global::Android.App.Activity p0)
		{
			if (id_setReferralSources_Landroid_app_Activity_ == IntPtr.Zero)
				id_setReferralSources_Landroid_app_Activity_ = JNIEnv.GetMethodID (class_ref, "setReferralSources", "(Landroid/app/Activity;)V");
			if (GetType () == ThresholdType)
				JNIEnv.CallVoidMethod  (Handle, id_setReferralSources_Landroid_app_Activity_, new JValue (p0));
			else
				JNIEnv.CallNonvirtualVoidMethod  (Handle, ThresholdClass, JNIEnv.GetMethodID (ThresholdClass, "setReferralSources", "(Landroid/app/Activity;)V"), new JValue (p0));
		}

		/// <summary>
		/// The signature lists four Strings and a boolean and returns a String. This is the only
		/// method here whose result is an object reference.
		/// </summary>
		[Android.Runtime.RegisterAttribute ("setTracking", "(Ljava/lang/String;Ljava/lang/String;Ljava/lang/String;Ljava/lang/String;Z)Ljava/lang/String;", "GetSetTracking_Ljava_lang_String_Ljava_lang_String_Ljava_lang_String_Ljava_lang_String_ZHandler")]
		public virtual unsafe string SetTracking (string p0, string p1, string p2, string p3, bool p4)
		{
			if (id_setTracking_Ljava_lang_String_Ljava_lang_String_Ljava_lang_String_Ljava_lang_String_Z == IntPtr.Zero)
				id_setTracking_Ljava_lang_String_Ljava_lang_String_Ljava_lang_String_Ljava_lang_String_Z = JNIEnv.GetMethodID (class_ref, "setTracking", "(Ljava/lang/String;Ljava/lang/String;Ljava/lang/String;Ljava/lang/String;Z)Ljava/lang/String;");
			// Each of the four string arguments gets a local reference. The bool p4 goes by value.
			IntPtr native_p0 = JNIEnv.NewString (p0);
			IntPtr native_p1 = JNIEnv.NewString (p1);
			IntPtr native_p2 = JNIEnv.NewString (p2);
			IntPtr native_p3 = JNIEnv.NewString (p3);
			string __ret;
			// GetString with TransferLocalRef takes ownership of the returned Java string's local
			// reference and releases it after converting it to a C# string. That is why the result
			// is not passed to DeleteLocalRef below.
			if (GetType () == ThresholdType)
				__ret =  JNIEnv.GetString (JNIEnv.CallObjectMethod (Handle, id_setTracking_Ljava_lang_String_Ljava_lang_String_Ljava_lang_String_Ljava_lang_String_Z, new JValue (native_p0), new JValue (native_p1), new JValue (native_p2), new JValue (native_p3), new JValue (p4)), JniHandleOwnership.TransferLocalRef);
			else
				__ret =  JNIEnv.GetString (JNIEnv.CallNonvirtualObjectMethod (Handle, ThresholdClass, JNIEnv.GetMethodID (ThresholdClass, "setTracking", "(Ljava/lang/String;Ljava/lang/String;Ljava/lang/String;Ljava/lang/String;Z)Ljava/lang/String;"), new JValue (native_p0), new JValue (native_p1), new JValue (native_p2), new JValue (native_p3), new JValue (p4)), JniHandleOwnership.TransferLocalRef);
			// Only the four argument references are deleted here. The result's reference was
			// already released by GetString.
			JNIEnv.DeleteLocalRef (native_p0);
			JNIEnv.DeleteLocalRef (native_p1);
			JNIEnv.DeleteLocalRef (native_p2);
			JNIEnv.DeleteLocalRef (native_p3);
			return __ret;
		}

		/// <summary>
		/// Takes one string argument and returns nothing. The string gets a local reference that is
		/// freed after the call.
		/// </summary>
		[Android.Runtime.RegisterAttribute ("setTwitterUserId", "(Ljava/lang/String;)V", "GetSetTwitterUserId_Ljava_lang_String_Handler")]
		public virtual unsafe void SetTwitterUserId (string p0)
		{
			if (id_setTwitterUserId_Ljava_lang_String_ == IntPtr.Zero)
				id_setTwitterUserId_Ljava_lang_String_ = JNIEnv.GetMethodID (class_ref, "setTwitterUserId", "(Ljava/lang/String;)V");
			IntPtr native_p0 = JNIEnv.NewString (p0);
			if (GetType () == ThresholdType)
				JNIEnv.CallVoidMethod  (Handle, id_setTwitterUserId_Ljava_lang_String_, new JValue (native_p0));
			else
				JNIEnv.CallNonvirtualVoidMethod  (Handle, ThresholdClass, JNIEnv.GetMethodID (ThresholdClass, "setTwitterUserId", "(Ljava/lang/String;)V"), new JValue (native_p0));
			JNIEnv.DeleteLocalRef (native_p0);
		}

		/// <summary>
		/// Takes no arguments and returns void. The body only caches the ID and dispatches.
		/// </summary>
		[Android.Runtime.RegisterAttribute ("setUseAndroidIdMd5", "()V", "GetSetUseAndroidIdMd5Handler")]
		public virtual unsafe void SetUseAndroidIdMd5 ()
		{
			if (id_setUseAndroidIdMd5 == IntPtr.Zero)
				id_setUseAndroidIdMd5 = JNIEnv.GetMethodID (class_ref, "setUseAndroidIdMd5", "()V");
			if (GetType () == ThresholdType)
				JNIEnv.CallVoidMethod  (Handle, id_setUseAndroidIdMd5);
			else
				JNIEnv.CallNonvirtualVoidMethod  (Handle, ThresholdClass, JNIEnv.GetMethodID (ThresholdClass, "setUseAndroidIdMd5", "()V"));
		}

#pragma warning disable 0169
		/// <summary>
		/// Called from Java when the Java method reaches a C# override. The first two parameters
		/// are the JNI environment and the Java this. The rest mirror the Java signature, with
		/// strings and the list arriving as raw handles.
		/// </summary>
		static int n_MeasureAction_Ljava_lang_String_Ljava_util_List_DLjava_lang_String_Ljava_lang_String_Ljava_lang_String_Ljava_lang_String_ (IntPtr jnienv, IntPtr native__this, IntPtr native_p0, IntPtr native_p1, double p2, IntPtr native_p3, IntPtr native_p4, IntPtr native_p5, IntPtr native_p6)
		{
			// DoNotTransfer is used because the JVM owns the reference for this callback. The
			// lookup returns the C# object tied to that Java instance without taking over the
			// handle.
			global::MobileAppTracking.MobileAppTracker __this = global::Java.Lang.Object.GetObject<global::MobileAppTracking.MobileAppTracker> (jnienv, native__this, JniHandleOwnership.DoNotTransfer);
			// Each Java string is copied into a C# string. The handle stays owned by the caller.
			string p0 = JNIEnv.GetString (native_p0, JniHandleOwnership.DoNotTransfer);
			// The Java list is wrapped as a C# IList without taking ownership of its handle.
			global::System.Collections.IList p1 = global::Android.Runtime.JavaList.FromJniHandle (native_p1, JniHandleOwnership.DoNotTransfer);
			string p3 = JNIEnv.GetString (native_p3, JniHandleOwnership.DoNotTransfer);
			string p4 = JNIEnv.GetString (native_p4, JniHandleOwnership.DoNotTransfer);
			string p5 = JNIEnv.GetString (native_p5, JniHandleOwnership.DoNotTransfer);
			string p6 = JNIEnv.GetString (native_p6, JniHandleOwnership.DoNotTransfer);
			// Calls the virtual method, so a subclass override runs. Its int result goes straight
			// back to Java.
			int __ret = __this.MeasureAction (p0, p1, p2, p3, p4, p5, p6);
			return __ret;
		}
#pragma warning restore 0169

#pragma warning disable 0169
		/// <summary>
		/// Builds the callback delegate once and stores it in a static field. Every later request
		/// gets the same delegate, and the field keeps it reachable.
		/// </summary>
		static Delegate GetMeasurePurchase_Ljava_lang_String_IDLjava_lang_String_Ljava_lang_String_Ljava_lang_String_Ljava_lang_String_Handler ()
		{
			// In the Func type, the first two IntPtrs are the environment and this. Next come the
			// seven Java arguments (IntPtr, int, double, and four IntPtr), and the last int is the
			// return type.
			if (cb_measurePurchase_Ljava_lang_String_IDLjava_lang_String_Ljava_lang_String_Ljava_lang_String_Ljava_lang_String_ == null)
				cb_measurePurchase_Ljava_lang_String_IDLjava_lang_String_Ljava_lang_String_Ljava_lang_String_Ljava_lang_String_ = JNINativeWrapper.CreateDelegate ((Func<IntPtr, IntPtr, IntPtr, int, double, IntPtr, IntPtr, IntPtr, IntPtr, int>) n_MeasurePurchase_Ljava_lang_String_IDLjava_lang_String_Ljava_lang_String_Ljava_lang_String_Ljava_lang_String_);
			return cb_measurePurchase_Ljava_lang_String_IDLjava_lang_String_Ljava_lang_String_Ljava_lang_String_Ljava_lang_String_;
		}

		/// <summary>
		/// Callback for MeasurePurchase. The int p1 and double p2 arrive as plain values, while the
		/// strings arrive as handles.
		/// </summary>
		static int n_MeasurePurchase_Ljava_lang_String_IDLjava_lang_String_Ljava_lang_String_Ljava_lang_String_Ljava_lang_String_ (IntPtr jnienv, IntPtr native__this, IntPtr native_p0, int p1, double p2, IntPtr native_p3, IntPtr native_p4, IntPtr native_p5, IntPtr native_p6)
		{
			global::MobileAppTracking.MobileAppTracker __this = global::Java.Lang.Object.GetObject<global::MobileAppTracking.MobileAppTracker> (jnienv, native__this, JniHandleOwnership.DoNotTransfer);
			string p0 = JNIEnv.GetString (native_p0, JniHandleOwnership.DoNotTransfer);
			string p3 = JNIEnv.GetString (native_p3, JniHandleOwnership.DoNotTransfer);
			string p4 = JNIEnv.GetString (native_p4, JniHandleOwnership.DoNotTransfer);
			string p5 = JNIEnv.GetString (native_p5, JniHandleOwnership.DoNotTransfer);
			string p6 = JNIEnv.GetString (native_p6, JniHandleOwnership.DoNotTransfer);
			// Forwards to the virtual MeasurePurchase, so an override in a subclass is the code
			// that runs.
			int __ret = __this.MeasurePurchase (p0, p1, p2, p3, p4, p5, p6);
			return __ret;
		}
#pragma warning restore 0169

#pragma warning disable 0169
		/// <summary>
		/// Caches the delegate for the callback that has no arguments. Func&lt;IntPtr, IntPtr,
		/// int&gt; is the environment, this, and the int result.
		/// </summary>
		static Delegate GetMeasureSessionHandler ()
		{
			if (cb_measureSession == null)
				cb_measureSession = JNINativeWrapper.CreateDelegate ((Func<IntPtr, IntPtr, int>) n_MeasureSession);
			return cb_measureSession;
		}

		/// <summary>
		/// Finds the C# object for the Java this and returns its MeasureSession result to Java.
		/// </summary>
		static int n_MeasureSession (IntPtr jnienv, IntPtr native__this)
		{
			global::MobileAppTracking.MobileAppTracker __this = global::Java.Lang.Object.GetObject<global::MobileAppTracking.MobileAppTracker> (jnienv, native__this, JniHandleOwnership.DoNotTransfer);
			return __this.MeasureSession ();
		}
#pragma warning restore 0169

#pragma warning disable 0169
		/// <summary>
		/// Action is used because the Java method returns void. The bool is the Z argument.
		/// </summary>
		static Delegate GetSetAllowDuplicates_ZHandler ()
		{
			if (cb_setAllowDuplicates_Z == null)
				cb_setAllowDuplicates_Z = JNINativeWrapper.CreateDelegate ((Action<IntPtr, IntPtr, bool>) n_SetAllowDuplicates_Z);
			return cb_setAllowDuplicates_Z;
		}

		/// <summary>
		/// Receives the boolean directly and forwards it to the virtual setter.
		/// </summary>
		static void n_SetAllowDuplicates_Z (IntPtr jnienv, IntPtr native__this, bool p0)
		{
			global::MobileAppTracking.MobileAppTracker __this = global::Java.Lang.Object.GetObject<global::MobileAppTracking.MobileAppTracker> (jnienv, native__this, JniHandleOwnership.DoNotTransfer);
			__this.SetAllowDuplicates (p0);
		}
#pragma warning restore 0169

#pragma warning disable 0169
		/// <summary>
		/// Caches the delegate in the same way as GetSetAllowDuplicates_ZHandler.
		/// </summary>
		static Delegate GetSetDebugMode_ZHandler ()
		{
			if (cb_setDebugMode_Z == null)
				cb_setDebugMode_Z = JNINativeWrapper.CreateDelegate ((Action<IntPtr, IntPtr, bool>) n_SetDebugMode_Z);
			return cb_setDebugMode_Z;
		}

		/// <summary>
		/// Forwards the boolean to the virtual SetDebugMode on the C# object for the Java this.
		/// </summary>
		static void n_SetDebugMode_Z (IntPtr jnienv, IntPtr native__this, bool p0)
		{
			global::MobileAppTracking.MobileAppTracker __this = global::Java.Lang.Object.GetObject<global::MobileAppTracking.MobileAppTracker> (jnienv, native__this, JniHandleOwnership.DoNotTransfer);
			__this.SetDebugMode (p0);
		}
#pragma warning restore 0169

#pragma warning disable 0169
		/// <summary>
		/// The delegate takes the environment, this, a string handle, and a bool, in that order,
		/// matching "(Ljava/lang/String;Z)V".
		/// </summary>
		static Delegate GetSetGoogleAdvertisingId_Ljava_lang_String_ZHandler ()
		{
			if (cb_setGoogleAdvertisingId_Ljava_lang_String_Z == null)
				cb_setGoogleAdvertisingId_Ljava_lang_String_Z = JNINativeWrapper.CreateDelegate ((Action<IntPtr, IntPtr, IntPtr, bool>) n_SetGoogleAdvertisingId_Ljava_lang_String_Z);
			return cb_setGoogleAdvertisingId_Ljava_lang_String_Z;
		}

		/// <summary>
		/// Converts the string handle without taking ownership, then forwards both values.
		/// </summary>
		static void n_SetGoogleAdvertisingId_Ljava_lang_String_Z (IntPtr jnienv, IntPtr native__this, IntPtr native_p0, bool p1)
		{
			global::MobileAppTracking.MobileAppTracker __this = global::Java.Lang.Object.GetObject<global::MobileAppTracking.MobileAppTracker> (jnienv, native__this, JniHandleOwnership.DoNotTransfer);
			string p0 = JNIEnv.GetString (native_p0, JniHandleOwnership.DoNotTransfer);
			__this.SetGoogleAdvertisingId (p0, p1);
		}
#pragma warning restore 0169

#pragma warning disable 0169
		/// <summary>
		/// Both delegate arguments after this are handles. The Java response object arrives as an
		/// IntPtr.
		/// </summary>
		static Delegate GetSetMATResponse_Lcom_mobileapptracker_MATResponse_Handler ()
		{
			if (cb_setMATResponse_Lcom_mobileapptracker_MATResponse_ == null)
				cb_setMATResponse_Lcom_mobileapptracker_MATResponse_ = JNINativeWrapper.CreateDelegate ((Action<IntPtr, IntPtr, IntPtr>) n_SetMATResponse_Lcom_mobileapptracker_MATResponse_);
			return cb_setMATResponse_Lcom_mobileapptracker_MATResponse_;
		}

		/// <summary>
		/// Callback for SetMATResponse. The response object is rebuilt as a C# object before it is
		/// forwarded.
		/// </summary>
		static void n_SetMATResponse_Lcom_mobileapptracker_MATResponse_ (IntPtr jnienv, IntPtr native__this, IntPtr native_p0)
		{
			global::MobileAppTracking.MobileAppTracker __this = global::Java.Lang.Object.GetObject<global::MobileAppTracking.MobileAppTracker> (jnienv, native__this, JniHandleOwnership.DoNotTransfer);
			// The Java response object is wrapped as IMATResponse without taking over its handle.
			global::MobileAppTracking.IMATResponse p0 = global::Java.Lang.Object.GetObject<global::MobileAppTracking.IMATResponse> (native_p0, JniHandleOwnership.DoNotTransfer);
			__this.SetMATResponse (p0);
		}
#pragma warning restore 0169

#pragma warning disable 0169
		/// <summary>
		/// Caches the delegate for the callback that receives an Activity.
		/// </summary>
		static Delegate GetSetReferralSources_Landroid_app_Activity_Handler ()
		{
			if (cb_setReferralSources_Landroid_app_Activity_ == null)
				cb_setReferralSources_Landroid_app_Activity_ = JNINativeWrapper.CreateDelegate ((Action<IntPtr, IntPtr, IntPtr>) n_SetReferralSources_Landroid_app_Activity_);
			return cb_setReferralSources_Landroid_app_Activity_;
		}

		/// <summary>
		/// Callback for SetReferralSources. It turns the Activity handle back into a C# Activity.
		/// </summary>
		static void n_SetReferralSources_Landroid_app_Activity_ (IntPtr jnienv, IntPtr native__this, IntPtr native_p0)
		{
			global::MobileAppTracking.MobileAppTracker __this = global::Java.Lang.Object.GetObject<global::MobileAppTracking.MobileAppTracker> (jnienv, native__this, JniHandleOwnership.DoNotTransfer);
			// The JVM keeps ownership of the Activity reference during the callback, hence
			// DoNotTransfer.
			global::Android.App.Activity p0 = global::Java.Lang.Object.GetObject<global::Android.App.Activity> (native_p0, JniHandleOwnership.DoNotTransfer);
			__this.SetReferralSources (p0);
		}
#pragma warning restore 0169

#pragma warning disable 0169
		/// <summary>
		/// The last type argument is IntPtr because the Java method returns a String, which must go
		/// back to Java as a handle.
		/// </summary>
		static Delegate GetSetTracking_Ljava_lang_String_Ljava_lang_String_Ljava_lang_String_Ljava_lang_String_ZHandler ()
		{
			if (cb_setTracking_Ljava_lang_String_Ljava_lang_String_Ljava_lang_String_Ljava_lang_String_Z == null)
				cb_setTracking_Ljava_lang_String_Ljava_lang_String_Ljava_lang_String_Ljava_lang_String_Z = JNINativeWrapper.CreateDelegate ((Func<IntPtr, IntPtr, IntPtr, IntPtr, IntPtr, IntPtr, bool, IntPtr>) n_SetTracking_Ljava_lang_String_Ljava_lang_String_Ljava_lang_String_Ljava_lang_String_Z);
			return cb_setTracking_Ljava_lang_String_Ljava_lang_String_Ljava_lang_String_Ljava_lang_String_Z;
		}

		/// <summary>
		/// Callback for SetTracking. Four strings are converted, p4 is passed as is, and the string
		/// result is returned as a handle.
		/// </summary>
		static IntPtr n_SetTracking_Ljava_lang_String_Ljava_lang_String_Ljava_lang_String_Ljava_lang_String_Z (IntPtr jnienv, IntPtr native__this, IntPtr native_p0, IntPtr native_p1, IntPtr native_p2, IntPtr native_p3, bool p4)
		{
			global::MobileAppTracking.MobileAppTracker __this = global::Java.Lang.Object.GetObject<global::MobileAppTracking.MobileAppTracker> (jnienv, native__this, JniHandleOwnership.DoNotTransfer);
			string p0 = JNIEnv.GetString (native_p0, JniHandleOwnership.DoNotTransfer);
			string p1 = JNIEnv.GetString (native_p1, JniHandleOwnership.DoNotTransfer);
			string p2 = JNIEnv.GetString (native_p2, JniHandleOwnership.DoNotTransfer);
			string p3 = JNIEnv.GetString (native_p3, JniHandleOwnership.DoNotTransfer);
			// The C# result becomes a new Java string. Its local reference is handed to Java as
			// the return value instead of being deleted here.
			IntPtr __ret = JNIEnv.NewString (__this.SetTracking (p0, p1, p2, p3, p4));
			return __ret;
		}
#pragma warning restore 0169

#pragma warning disable 0169
		/// <summary>
		/// Caches the delegate for the callback with one string argument.
		/// </summary>
		static Delegate GetSetTwitterUserId_Ljava_lang_String_Handler ()
		{
			if (cb_setTwitterUserId_Ljava_lang_String_ == null)
				cb_setTwitterUserId_Ljava_lang_String_ = JNINativeWrapper.CreateDelegate ((Action<IntPtr, IntPtr, IntPtr>) n_SetTwitterUserId_Ljava_lang_String_);
			return cb_setTwitterUserId_Ljava_lang_String_;
		}

		/// <summary>
		/// Converts the string handle and forwards it to the virtual SetTwitterUserId.
		/// </summary>
		static void n_SetTwitterUserId_Ljava_lang_String_ (IntPtr jnienv, IntPtr native__this, IntPtr native_p0)
		{
			global::MobileAppTracking.MobileAppTracker __this = global::Java.Lang.Object.GetObject<global::MobileAppTracking.MobileAppTracker> (jnienv, native__this, JniHandleOwnership.DoNotTransfer);
			string p0 = JNIEnv.GetString (native_p0, JniHandleOwnership.DoNotTransfer);
			__this.SetTwitterUserId (p0);
		}
#pragma warning restore 0169

#pragma warning disable 0169
		/// <summary>
		/// Caches the delegate for the callback with no arguments and no result.
		/// </summary>
		static Delegate GetSetUseAndroidIdMd5Handler ()
		{
			if (cb_setUseAndroidIdMd5 == null)
				cb_setUseAndroidIdMd5 = JNINativeWrapper.CreateDelegate ((Action<IntPtr, IntPtr>) n_SetUseAndroidIdMd5);
			return cb_setUseAndroidIdMd5;
		}

		/// <summary>
		/// Finds the C# object and calls SetUseAndroidIdMd5, so an override runs.
		/// </summary>
		static void n_SetUseAndroidIdMd5 (IntPtr jnienv, IntPtr native__this)
		{
			global::MobileAppTracking.MobileAppTracker __this = global::Java.Lang.Object.GetObject<global::MobileAppTracking.MobileAppTracker> (jnienv, native__this, JniHandleOwnership.DoNotTransfer);
			__this.SetUseAndroidIdMd5 ();
		}
#pragma warning restore 0169

#pragma warning disable 0169
		/// <summary>
		/// Same caching pattern as the Md5 handler, for the Sha1 callback.
		/// </summary>
		static Delegate GetSetUseAndroidIdSha1Handler ()
		{
			if (cb_setUseAndroidIdSha1 == null)
				cb_setUseAndroidIdSha1 = JNINativeWrapper.CreateDelegate ((Action<IntPtr, IntPtr>) n_SetUseAndroidIdSha1);
			return cb_setUseAndroidIdSha1;
		}

		/// <summary>
		/// Finds the C# object for the Java this and calls its SetUseAndroidIdSha1.
		/// </summary>
		static void n_SetUseAndroidIdSha1 (IntPtr jnienv, IntPtr native__this)
		{
			global::MobileAppTracking.MobileAppTracker __this = global::Java.Lang.Object.GetObject<global::MobileAppTracking.MobileAppTracker> (jnienv, native__this, JniHandleOwnership.DoNotTransfer);
			__this.SetUseAndroidIdSha1 ();
		}
#pragma warning restore 0169
	}
}
