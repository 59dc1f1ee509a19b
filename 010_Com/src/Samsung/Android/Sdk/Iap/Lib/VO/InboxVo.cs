/*
 * Binds a Java value class to .NET so that its six string fields can be read and written as C#
 * properties. Each property forwards over JNI to the matching Java getter or setter on the wrapped
 * object. Each property keeps two static method IDs that start at zero and are resolved against
 * class_ref on first use; class_ref itself caches the Java class handle in java_class_handle.
 * Calls also run from Java back into C#: every accessor's Register attribute names a handler
 * method that builds a delegate once to an n_ callback, which dispatches into the overridable C#
 * property. Getters choose a virtual or non-virtual Java call depending on whether the runtime
 * type is exactly InboxVo.
 */
using System;
using System.Text;
using Android.Runtime;

namespace Com.Samsung.Android.Sdk.Iap.Lib.VO 
{
    /// <summary>
    /// Maps this type to its Java class name. DoNotGenerateAcw tells the build not to emit a Java
    /// wrapper class for this type itself, because the Java class already exists on the Java side.
    /// </summary>
    [Register ("com/samsung/android/sdk/iap/lib/vo/InboxVo", DoNotGenerateAcw=true)]
    public class InboxVo : BaseVo
    {
        /// <summary>
        /// Used by the runtime to wrap an existing Java object; transfer says whether this wrapper
        /// takes over ownership of the passed reference or only borrows it.
        /// </summary>
        protected InboxVo (IntPtr javaReference, JniHandleOwnership transfer) : base (javaReference, transfer) {}

        /// <summary>
        /// Zero until class_ref is first read. FindClass fills it through the ref parameter, so the
        /// class lookup happens once per process.
        /// </summary>
        internal static IntPtr java_class_handle;
        internal static IntPtr class_ref {
            get {
                // On the first call this resolves the class by its JNI name and stores the handle
                // in java_class_handle; later calls return the stored handle.
                return JNIEnv.FindClass ("com/samsung/android/sdk/iap/lib/vo/InboxVo", ref java_class_handle);
            }
        }

        /// <summary>
        /// The Java class at which this binding stops. Getters use it as the target of non-virtual
        /// calls when the object is a managed subclass.
        /// </summary>
        protected override IntPtr ThresholdClass {
            get { return InboxVo.class_ref; }
        }

        /// <summary>
        /// Compared with GetType() in every getter to detect whether a C# subclass is in play.
        /// </summary>
        protected override global::System.Type ThresholdType {
            get { return typeof (InboxVo); }
        }

        //
        // Methods
        //
        static IntPtr id_ctor_Ljava_lang_String_;
        /// <summary>
        /// Cached wrapper delegate for the Java-to-C# getJsonString path; it stays null until the
        /// handler is first requested.
        /// </summary>
        static Delegate cb_getJsonString;
        #pragma warning disable 0169
        /// <summary>
        /// Reached only by the name given in the getter's Register attribute, when the runtime
        /// registers native methods for a Java peer of a managed subclass. Nothing in this class
        /// calls it directly.
        /// </summary>
        static Delegate GetGetJsonStringHandler ()
        {
            // Builds the delegate once so that repeated registrations share one instance.
            // CreateDelegate wraps n_GetJsonString for invocation across the JNI boundary.
            if (cb_getJsonString == null)
                cb_getJsonString = JNINativeWrapper.CreateDelegate ((Func<IntPtr, IntPtr, IntPtr>) n_GetJsonString);
            return cb_getJsonString;
        }

        /// <summary>
        /// Entry point when Java calls getJsonString on a peer object. It finds the managed object
        /// behind native__this and reads the virtual property so that a C# override runs, then
        /// returns the result as a new Java string reference.
        /// </summary>
        static IntPtr n_GetJsonString (IntPtr jnienv, IntPtr native__this)
        {
            // DoNotTransfer because native__this belongs to the calling Java frame; the wrapper
            // must not take or free that reference.
            global::Com.Samsung.Android.Sdk.Iap.Lib.VO.InboxVo __this = global::Java.Lang.Object.GetObject<global::Com.Samsung.Android.Sdk.Iap.Lib.VO.InboxVo> (jnienv, native__this, JniHandleOwnership.DoNotTransfer);
            return JNIEnv.NewString (__this.JsonString);
        }
        #pragma warning restore 0169

        /// <summary>
        /// Delegate cache for the setJsonString callback, with the same once-only pattern as
        /// cb_getJsonString.
        /// </summary>
        static Delegate cb_setJsonString_Ljava_lang_String_;
        #pragma warning disable 0169
        static Delegate GetSetJsonString_Ljava_lang_String_Handler ()
        {
            if (cb_setJsonString_Ljava_lang_String_ == null)
                cb_setJsonString_Ljava_lang_String_ = JNINativeWrapper.CreateDelegate ((Action<IntPtr, IntPtr, IntPtr>) n_SetJsonString_Ljava_lang_String_);
            return cb_setJsonString_Ljava_lang_String_;
        }

        /// <summary>
        /// Java-side setJsonString calls land here. The Java string argument is converted and
        /// assigned through the virtual C# setter.
        /// </summary>
        static void n_SetJsonString_Ljava_lang_String_ (IntPtr jnienv, IntPtr native__this, IntPtr native_p0)
        {
            global::Com.Samsung.Android.Sdk.Iap.Lib.VO.InboxVo __this = global::Java.Lang.Object.GetObject<global::Com.Samsung.Android.Sdk.Iap.Lib.VO.InboxVo> (jnienv, native__this, JniHandleOwnership.DoNotTransfer);
            // Copies the Java string into a managed string while leaving the caller's reference
            // untouched.
            string p0 = JNIEnv.GetString (native_p0, JniHandleOwnership.DoNotTransfer);
            __this.JsonString = p0;
        }
        #pragma warning restore 0169

        /// <summary>
        /// Method ID for getJsonString. Zero means it has not been resolved yet, so the getter
        /// looks it up on first use.
        /// </summary>
        static IntPtr id_getJsonString;
        static IntPtr id_setJsonString_Ljava_lang_String_;
        /// <summary>
        /// Each access crosses JNI, so the value is not stored on the managed side; every read gets
        /// the current Java field value through the Java getter.
        /// </summary>
        public virtual unsafe string JsonString {
            // Metadata.xml XPath method reference: path="/api/package[@name='com.samsung.android.sdk.iap.lib.vo']/class[@name='InboxVo']/method[@name='setJsonString' and count(parameter)=1 and parameter[1][@type='java.lang.String']]"
            [Register ("setJsonString", "(Ljava/lang/String;)V", "GetSetJsonString_Ljava_lang_String_Handler")]
            set {
                // Resolves the setter's method ID once and reuses it; the signature string must
                // match the Java method exactly, or the lookup fails.
                if (id_setJsonString_Ljava_lang_String_ == IntPtr.Zero)
                    id_setJsonString_Ljava_lang_String_ = JNIEnv.GetMethodID (class_ref, "setJsonString", "(Ljava/lang/String;)V");
                // Creates a JNI local reference that holds the Java copy of value; this reference
                // has to be released after the call.
                IntPtr native_value = JNIEnv.NewString (value);
                JNIEnv.CallVoidMethod (Handle, id_setJsonString_Ljava_lang_String_, new JValue (native_value));
                // Frees the local reference right away so that many sets in one native frame do
                // not exhaust the JNI local reference table.
                JNIEnv.DeleteLocalRef (native_value);
            }

            // Metadata.xml XPath method reference: path="/api/package[@name='com.samsung.android.sdk.iap.lib.vo']/class[@name='InboxVo']/method[@name='getJsonString' and count(parameter)=0]"
            [Register ("getJsonString", "()Ljava/lang/String;", "GetGetJsonStringHandler")]
            get {
                if (id_getJsonString == IntPtr.Zero)
                    id_getJsonString = JNIEnv.GetMethodID (class_ref, "getJsonString", "()Ljava/lang/String;");
                try {

                    // If the object is exactly InboxVo, a normal virtual Java call is enough. For
                    // a C# subclass, the call is pinned non-virtually to ThresholdClass so that
                    // the Java base implementation runs instead of a Java override, which would
                    // route back into the managed override. The non-virtual branch looks up the
                    // method ID again on each call instead of using the cache. TransferLocalRef
                    // lets GetString release the returned local reference after copying it.
                    if (GetType () == ThresholdType)
                        return JNIEnv.GetString (JNIEnv.CallObjectMethod  (Handle, id_getJsonString), JniHandleOwnership.TransferLocalRef);
                    else
                        return JNIEnv.GetString (JNIEnv.CallNonvirtualObjectMethod  (Handle, ThresholdClass, JNIEnv.GetMethodID (ThresholdClass, "getJsonString", "()Ljava/lang/String;")), JniHandleOwnership.TransferLocalRef);
                } finally {
                }
            }
        }
        /// <summary>
        /// Cached delegate for the Java-to-C# path of getPaymentId, filled on first request.
        /// </summary>
        static Delegate cb_getPaymentId;
        #pragma warning disable 0169
        /// <summary>
        /// Handler named by the PaymentId getter's Register attribute, used when Java methods are
        /// bound to a managed subclass.
        /// </summary>
        static Delegate GetGetPaymentIdHandler ()
        {
            if (cb_getPaymentId == null)
                cb_getPaymentId = JNINativeWrapper.CreateDelegate ((Func<IntPtr, IntPtr, IntPtr>) n_GetPaymentId);
            return cb_getPaymentId;
        }

        /// <summary>
        /// For example, suppose a C# subclass overrides PaymentId and Java calls getPaymentId on
        /// its peer. The call arrives here and reaches the override. If the override calls
        /// base.PaymentId, GetType() differs from ThresholdType, so the getter makes a non-virtual
        /// call into the Java implementation.
        /// </summary>
        static IntPtr n_GetPaymentId (IntPtr jnienv, IntPtr native__this)
        {
            global::Com.Samsung.Android.Sdk.Iap.Lib.VO.InboxVo __this = global::Java.Lang.Object.GetObject<global::Com.Samsung.Android.Sdk.Iap.Lib.VO.InboxVo> (jnienv, native__this, JniHandleOwnership.DoNotTransfer);
            // The returned string is a new local reference handed to the Java caller, which owns
            // it from here on.
            return JNIEnv.NewString (__this.PaymentId);
        }
        #pragma warning restore 0169

        /// <summary>
        /// Delegate cache for the setPaymentId callback.
        /// </summary>
        static Delegate cb_setPaymentId_Ljava_lang_String_;
        #pragma warning disable 0169
        static Delegate GetSetPaymentId_Ljava_lang_String_Handler ()
        {
            if (cb_setPaymentId_Ljava_lang_String_ == null)
                cb_setPaymentId_Ljava_lang_String_ = JNINativeWrapper.CreateDelegate ((Action<IntPtr, IntPtr, IntPtr>) n_SetPaymentId_Ljava_lang_String_);
            return cb_setPaymentId_Ljava_lang_String_;
        }

        /// <summary>
        /// Converts the incoming Java string and assigns it through the virtual PaymentId setter,
        /// so a C# override sees the value.
        /// </summary>
        static void n_SetPaymentId_Ljava_lang_String_ (IntPtr jnienv, IntPtr native__this, IntPtr native_p0)
        {
            global::Com.Samsung.Android.Sdk.Iap.Lib.VO.InboxVo __this = global::Java.Lang.Object.GetObject<global::Com.Samsung.Android.Sdk.Iap.Lib.VO.InboxVo> (jnienv, native__this, JniHandleOwnership.DoNotTransfer);
            // DoNotTransfer keeps native_p0 owned by the Java caller.
            string p0 = JNIEnv.GetString (native_p0, JniHandleOwnership.DoNotTransfer);
            __this.PaymentId = p0;
        }
        #pragma warning restore 0169

        /// <summary>
        /// Getter and setter IDs are cached separately because they belong to two distinct Java
        /// methods with different signatures.
        /// </summary>
        static IntPtr id_getPaymentId;
        static IntPtr id_setPaymentId_Ljava_lang_String_;
        public virtual unsafe string PaymentId {
            // Metadata.xml XPath method reference: path="/api/package[@name='com.samsung.android.sdk.iap.lib.vo']/class[@name='InboxVo']/method[@name='setPaymentId' and count(parameter)=1 and parameter[1][@type='java.lang.String']]"
            [Register ("setPaymentId", "(Ljava/lang/String;)V", "GetSetPaymentId_Ljava_lang_String_Handler")]
            set {
                // Lazy resolution is repeated on each set until the ID becomes non-zero, which
                // happens after the first successful lookup.
                if (id_setPaymentId_Ljava_lang_String_ == IntPtr.Zero)
                    id_setPaymentId_Ljava_lang_String_ = JNIEnv.GetMethodID (class_ref, "setPaymentId", "(Ljava/lang/String;)V");
                // The managed string is copied into a Java string for the duration of the call.
                IntPtr native_value = JNIEnv.NewString (value);
                JNIEnv.CallVoidMethod (Handle, id_setPaymentId_Ljava_lang_String_, new JValue (native_value));
                // Releases the temporary Java string; the Java object keeps its own reference to
                // the string if it stores it.
                JNIEnv.DeleteLocalRef (native_value);
            }

            // Metadata.xml XPath method reference: path="/api/package[@name='com.samsung.android.sdk.iap.lib.vo']/class[@name='InboxVo']/method[@name='getPaymentId' and count(parameter)=0]"
            [Register ("getPaymentId", "()Ljava/lang/String;", "GetGetPaymentIdHandler")]
            get {
                if (id_getPaymentId == IntPtr.Zero)
                    id_getPaymentId = JNIEnv.GetMethodID (class_ref, "getPaymentId", "()Ljava/lang/String;");
                try {

                    // Same choice as in the other getters: a virtual call for exact instances and
                    // a non-virtual call against ThresholdClass for subclasses, so that Java does
                    // not call back into the managed override.
                    if (GetType () == ThresholdType)
                        return JNIEnv.GetString (JNIEnv.CallObjectMethod  (Handle, id_getPaymentId), JniHandleOwnership.TransferLocalRef);
                    else
                        return JNIEnv.GetString (JNIEnv.CallNonvirtualObjectMethod  (Handle, ThresholdClass, JNIEnv.GetMethodID (ThresholdClass, "getPaymentId", "()Ljava/lang/String;")), JniHandleOwnership.TransferLocalRef);
                } finally {
                }
            }
        }
        /// <summary>
        /// Cached delegate for the getPurchaseDate callback; it is null until first needed.
        /// </summary>
        static Delegate cb_getPurchaseDate;
        #pragma warning disable 0169
        /// <summary>
        /// Looked up by name from the PurchaseDate getter's Register attribute.
        /// </summary>
        static Delegate GetGetPurchaseDateHandler ()
        {
            if (cb_getPurchaseDate == null)
                cb_getPurchaseDate = JNINativeWrapper.CreateDelegate ((Func<IntPtr, IntPtr, IntPtr>) n_GetPurchaseDate);
            return cb_getPurchaseDate;
        }

        /// <summary>
        /// Reads PurchaseDate through the managed virtual property and hands the result back to
        /// Java as a fresh string reference.
        /// </summary>
        static IntPtr n_GetPurchaseDate (IntPtr jnienv, IntPtr native__this)
        {
            global::Com.Samsung.Android.Sdk.Iap.Lib.VO.InboxVo __this = global::Java.Lang.Object.GetObject<global::Com.Samsung.Android.Sdk.Iap.Lib.VO.InboxVo> (jnienv, native__this, JniHandleOwnership.DoNotTransfer);
            return JNIEnv.NewString (__this.PurchaseDate);
        }
        #pragma warning restore 0169

        /// <summary>
        /// Delegate cache for the setPurchaseDate callback.
        /// </summary>
        static Delegate cb_setPurchaseDate_Ljava_lang_String_;
        #pragma warning disable 0169
        static Delegate GetSetPurchaseDate_Ljava_lang_String_Handler ()
        {
            if (cb_setPurchaseDate_Ljava_lang_String_ == null)
                cb_setPurchaseDate_Ljava_lang_String_ = JNINativeWrapper.CreateDelegate ((Action<IntPtr, IntPtr, IntPtr>) n_SetPurchaseDate_Ljava_lang_String_);
            return cb_setPurchaseDate_Ljava_lang_String_;
        }

        /// <summary>
        /// PurchaseDate is carried as a string in both directions; no date parsing or formatting
        /// happens in this binding.
        /// </summary>
        static void n_SetPurchaseDate_Ljava_lang_String_ (IntPtr jnienv, IntPtr native__this, IntPtr native_p0)
        {
            global::Com.Samsung.Android.Sdk.Iap.Lib.VO.InboxVo __this = global::Java.Lang.Object.GetObject<global::Com.Samsung.Android.Sdk.Iap.Lib.VO.InboxVo> (jnienv, native__this, JniHandleOwnership.DoNotTransfer);
            string p0 = JNIEnv.GetString (native_p0, JniHandleOwnership.DoNotTransfer);
            __this.PurchaseDate = p0;
        }
        #pragma warning restore 0169

        /// <summary>
        /// Both IDs stay zero until the matching accessor runs for the first time.
        /// </summary>
        static IntPtr id_getPurchaseDate;
        static IntPtr id_setPurchaseDate_Ljava_lang_String_;
        public virtual unsafe string PurchaseDate {
            // Metadata.xml XPath method reference: path="/api/package[@name='com.samsung.android.sdk.iap.lib.vo']/class[@name='InboxVo']/method[@name='setPurchaseDate' and count(parameter)=1 and parameter[1][@type='java.lang.String']]"
            [Register ("setPurchaseDate", "(Ljava/lang/String;)V", "GetSetPurchaseDate_Ljava_lang_String_Handler")]
            set {
                // The JNI signature "(Ljava/lang/String;)V" means one String parameter and a void
                // return; the Java method must have exactly that shape.
                if (id_setPurchaseDate_Ljava_lang_String_ == IntPtr.Zero)
                    id_setPurchaseDate_Ljava_lang_String_ = JNIEnv.GetMethodID (class_ref, "setPurchaseDate", "(Ljava/lang/String;)V");
                IntPtr native_value = JNIEnv.NewString (value);
                JNIEnv.CallVoidMethod (Handle, id_setPurchaseDate_Ljava_lang_String_, new JValue (native_value));
                // Drops the temporary reference created for the argument after the Java setter
                // returns.
                JNIEnv.DeleteLocalRef (native_value);
            }

            // Metadata.xml XPath method reference: path="/api/package[@name='com.samsung.android.sdk.iap.lib.vo']/class[@name='InboxVo']/method[@name='getPurchaseDate' and count(parameter)=0]"
            [Register ("getPurchaseDate", "()Ljava/lang/String;", "GetGetPurchaseDateHandler")]
            get {
                // The getter signature "()Ljava/lang/String;" means no parameters and a String
                // return.
                if (id_getPurchaseDate == IntPtr.Zero)
                    id_getPurchaseDate = JNIEnv.GetMethodID (class_ref, "getPurchaseDate", "()Ljava/lang/String;");
                try {

                    // The type test is made on each access, so a subclass always takes the
                    // non-virtual path.
                    if (GetType () == ThresholdType)
                        return JNIEnv.GetString (JNIEnv.CallObjectMethod  (Handle, id_getPurchaseDate), JniHandleOwnership.TransferLocalRef);
                    else
                        return JNIEnv.GetString (JNIEnv.CallNonvirtualObjectMethod  (Handle, ThresholdClass, JNIEnv.GetMethodID (ThresholdClass, "getPurchaseDate", "()Ljava/lang/String;")), JniHandleOwnership.TransferLocalRef);
                } finally {
                }
            }
        }
        /// <summary>
        /// Cached delegate for the getPurchaseId callback.
        /// </summary>
        static Delegate cb_getPurchaseId;
        #pragma warning disable 0169
        /// <summary>
        /// Builds the wrapped delegate to n_GetPurchaseId on first request and returns the same one
        /// afterwards.
        /// </summary>
        static Delegate GetGetPurchaseIdHandler ()
        {
            if (cb_getPurchaseId == null)
                cb_getPurchaseId = JNINativeWrapper.CreateDelegate ((Func<IntPtr, IntPtr, IntPtr>) n_GetPurchaseId);
            return cb_getPurchaseId;
        }

        /// <summary>
        /// Bridges a Java getPurchaseId call to the managed PurchaseId property of the object
        /// behind native__this.
        /// </summary>
        static IntPtr n_GetPurchaseId (IntPtr jnienv, IntPtr native__this)
        {
            global::Com.Samsung.Android.Sdk.Iap.Lib.VO.InboxVo __this = global::Java.Lang.Object.GetObject<global::Com.Samsung.Android.Sdk.Iap.Lib.VO.InboxVo> (jnienv, native__this, JniHandleOwnership.DoNotTransfer);
            return JNIEnv.NewString (__this.PurchaseId);
        }
        #pragma warning restore 0169

        /// <summary>
        /// Delegate cache for the setPurchaseId callback.
        /// </summary>
        static Delegate cb_setPurchaseId_Ljava_lang_String_;
        #pragma warning disable 0169
        static Delegate GetSetPurchaseId_Ljava_lang_String_Handler ()
        {
            if (cb_setPurchaseId_Ljava_lang_String_ == null)
                cb_setPurchaseId_Ljava_lang_String_ = JNINativeWrapper.CreateDelegate ((Action<IntPtr, IntPtr, IntPtr>) n_SetPurchaseId_Ljava_lang_String_);
            return cb_setPurchaseId_Ljava_lang_String_;
        }

        /// <summary>
        /// Bridges a Java setPurchaseId call to the managed PurchaseId setter.
        /// </summary>
        static void n_SetPurchaseId_Ljava_lang_String_ (IntPtr jnienv, IntPtr native__this, IntPtr native_p0)
        {
            global::Com.Samsung.Android.Sdk.Iap.Lib.VO.InboxVo __this = global::Java.Lang.Object.GetObject<global::Com.Samsung.Android.Sdk.Iap.Lib.VO.InboxVo> (jnienv, native__this, JniHandleOwnership.DoNotTransfer);
            // The managed copy lives independently of the Java argument once it is converted.
            string p0 = JNIEnv.GetString (native_p0, JniHandleOwnership.DoNotTransfer);
            __this.PurchaseId = p0;
        }
        #pragma warning restore 0169

        /// <summary>
        /// Method IDs belong to the Java class, so one static copy serves every instance.
        /// </summary>
        static IntPtr id_getPurchaseId;
        static IntPtr id_setPurchaseId_Ljava_lang_String_;
        public virtual unsafe string PurchaseId {
            // Metadata.xml XPath method reference: path="/api/package[@name='com.samsung.android.sdk.iap.lib.vo']/class[@name='InboxVo']/method[@name='setPurchaseId' and count(parameter)=1 and parameter[1][@type='java.lang.String']]"
            [Register ("setPurchaseId", "(Ljava/lang/String;)V", "GetSetPurchaseId_Ljava_lang_String_Handler")]
            set {
                // Resolved against class_ref, not ThresholdClass; both refer to the same Java
                // class here.
                if (id_setPurchaseId_Ljava_lang_String_ == IntPtr.Zero)
                    id_setPurchaseId_Ljava_lang_String_ = JNIEnv.GetMethodID (class_ref, "setPurchaseId", "(Ljava/lang/String;)V");
                IntPtr native_value = JNIEnv.NewString (value);
                // A virtual Java call on the wrapped object's Handle with the converted string as
                // its only argument.
                JNIEnv.CallVoidMethod (Handle, id_setPurchaseId_Ljava_lang_String_, new JValue (native_value));
                JNIEnv.DeleteLocalRef (native_value);
            }

            // Metadata.xml XPath method reference: path="/api/package[@name='com.samsung.android.sdk.iap.lib.vo']/class[@name='InboxVo']/method[@name='getPurchaseId' and count(parameter)=0]"
            [Register ("getPurchaseId", "()Ljava/lang/String;", "GetGetPurchaseIdHandler")]
            get {
                if (id_getPurchaseId == IntPtr.Zero)
                    id_getPurchaseId = JNIEnv.GetMethodID (class_ref, "getPurchaseId", "()Ljava/lang/String;");
                try {

                    // TransferLocalRef on either branch means the Java result is converted and its
                    // local reference released in one step.
                    if (GetType () == ThresholdType)
                        return JNIEnv.GetString (JNIEnv.CallObjectMethod  (Handle, id_getPurchaseId), JniHandleOwnership.TransferLocalRef);
                    else
                        return JNIEnv.GetString (JNIEnv.CallNonvirtualObjectMethod  (Handle, ThresholdClass, JNIEnv.GetMethodID (ThresholdClass, "getPurchaseId", "()Ljava/lang/String;")), JniHandleOwnership.TransferLocalRef);
                } finally {
                }
            }
        }
        /// <summary>
        /// Cached delegate for the getSubscriptionEndDate callback.
        /// </summary>
        static Delegate cb_getSubscriptionEndDate;
        #pragma warning disable 0169
        /// <summary>
        /// Handler named in the SubscriptionEndDate getter's Register attribute.
        /// </summary>
        static Delegate GetGetSubscriptionEndDateHandler ()
        {
            if (cb_getSubscriptionEndDate == null)
                cb_getSubscriptionEndDate = JNINativeWrapper.CreateDelegate ((Func<IntPtr, IntPtr, IntPtr>) n_GetSubscriptionEndDate);
            return cb_getSubscriptionEndDate;
        }

        /// <summary>
        /// Returns the managed SubscriptionEndDate value to Java as a new string reference.
        /// </summary>
        static IntPtr n_GetSubscriptionEndDate (IntPtr jnienv, IntPtr native__this)
        {
            global::Com.Samsung.Android.Sdk.Iap.Lib.VO.InboxVo __this = global::Java.Lang.Object.GetObject<global::Com.Samsung.Android.Sdk.Iap.Lib.VO.InboxVo> (jnienv, native__this, JniHandleOwnership.DoNotTransfer);
            return JNIEnv.NewString (__this.SubscriptionEndDate);
        }
        #pragma warning restore 0169

        /// <summary>
        /// Delegate cache for the setSubscriptionEndDate callback.
        /// </summary>
        static Delegate cb_setSubscriptionEndDate_Ljava_lang_String_;
        #pragma warning disable 0169
        static Delegate GetSetSubscriptionEndDate_Ljava_lang_String_Handler ()
        {
            if (cb_setSubscriptionEndDate_Ljava_lang_String_ == null)
                cb_setSubscriptionEndDate_Ljava_lang_String_ = JNINativeWrapper.CreateDelegate ((Action<IntPtr, IntPtr, IntPtr>) n_SetSubscriptionEndDate_Ljava_lang_String_);
            return cb_setSubscriptionEndDate_Ljava_lang_String_;
        }

        /// <summary>
        /// Assigns the Java-supplied value through the virtual SubscriptionEndDate setter.
        /// </summary>
        static void n_SetSubscriptionEndDate_Ljava_lang_String_ (IntPtr jnienv, IntPtr native__this, IntPtr native_p0)
        {
            global::Com.Samsung.Android.Sdk.Iap.Lib.VO.InboxVo __this = global::Java.Lang.Object.GetObject<global::Com.Samsung.Android.Sdk.Iap.Lib.VO.InboxVo> (jnienv, native__this, JniHandleOwnership.DoNotTransfer);
            string p0 = JNIEnv.GetString (native_p0, JniHandleOwnership.DoNotTransfer);
            __this.SubscriptionEndDate = p0;
        }
        #pragma warning restore 0169

        /// <summary>
        /// Lazily filled IDs for getSubscriptionEndDate and setSubscriptionEndDate.
        /// </summary>
        static IntPtr id_getSubscriptionEndDate;
        static IntPtr id_setSubscriptionEndDate_Ljava_lang_String_;
        /// <summary>
        /// Like PurchaseDate, the end date is exposed only as a string, exactly as the Java getter
        /// returns it.
        /// </summary>
        public virtual unsafe string SubscriptionEndDate {
            // Metadata.xml XPath method reference: path="/api/package[@name='com.samsung.android.sdk.iap.lib.vo']/class[@name='InboxVo']/method[@name='setSubscriptionEndDate' and count(parameter)=1 and parameter[1][@type='java.lang.String']]"
            [Register ("setSubscriptionEndDate", "(Ljava/lang/String;)V", "GetSetSubscriptionEndDate_Ljava_lang_String_Handler")]
            set {
                if (id_setSubscriptionEndDate_Ljava_lang_String_ == IntPtr.Zero)
                    id_setSubscriptionEndDate_Ljava_lang_String_ = JNIEnv.GetMethodID (class_ref, "setSubscriptionEndDate", "(Ljava/lang/String;)V");
                // The argument must be turned into a Java string before CallVoidMethod can pass it
                // as a JValue.
                IntPtr native_value = JNIEnv.NewString (value);
                JNIEnv.CallVoidMethod (Handle, id_setSubscriptionEndDate_Ljava_lang_String_, new JValue (native_value));
                // Frees the argument reference once the call completes.
                JNIEnv.DeleteLocalRef (native_value);
            }

            // Metadata.xml XPath method reference: path="/api/package[@name='com.samsung.android.sdk.iap.lib.vo']/class[@name='InboxVo']/method[@name='getSubscriptionEndDate' and count(parameter)=0]"
            [Register ("getSubscriptionEndDate", "()Ljava/lang/String;", "GetGetSubscriptionEndDateHandler")]
            get {
                // Resolves getSubscriptionEndDate once for the virtual path.
                if (id_getSubscriptionEndDate == IntPtr.Zero)
                    id_getSubscriptionEndDate = JNIEnv.GetMethodID (class_ref, "getSubscriptionEndDate", "()Ljava/lang/String;");
                try {

                    // Subclass instances take the non-virtual branch against ThresholdClass.
                    if (GetType () == ThresholdType)
                        return JNIEnv.GetString (JNIEnv.CallObjectMethod  (Handle, id_getSubscriptionEndDate), JniHandleOwnership.TransferLocalRef);
                    else
                        return JNIEnv.GetString (JNIEnv.CallNonvirtualObjectMethod  (Handle, ThresholdClass, JNIEnv.GetMethodID (ThresholdClass, "getSubscriptionEndDate", "()Ljava/lang/String;")), JniHandleOwnership.TransferLocalRef);
                } finally {
                }
            }
        }
        /// <summary>
        /// Cached delegate for the getType callback. The property is named Type and is separate
        /// from GetType(), which the getters use for the subclass test.
        /// </summary>
        static Delegate cb_getType;
        #pragma warning disable 0169
        /// <summary>
        /// Handler named in the Type getter's Register attribute.
        /// </summary>
        static Delegate GetGetTypeHandler ()
        {
            if (cb_getType == null)
                cb_getType = JNINativeWrapper.CreateDelegate ((Func<IntPtr, IntPtr, IntPtr>) n_GetType);
            return cb_getType;
        }

        /// <summary>
        /// Reads the managed Type property, not GetType(), and returns it to Java as a string.
        /// </summary>
        static IntPtr n_GetType (IntPtr jnienv, IntPtr native__this)
        {
            global::Com.Samsung.Android.Sdk.Iap.Lib.VO.InboxVo __this = global::Java.Lang.Object.GetObject<global::Com.Samsung.Android.Sdk.Iap.Lib.VO.InboxVo> (jnienv, native__this, JniHandleOwnership.DoNotTransfer);
            return JNIEnv.NewString (__this.Type);
        }
        #pragma warning restore 0169

        /// <summary>
        /// Delegate cache for the setType callback.
        /// </summary>
        static Delegate cb_setType_Ljava_lang_String_;
        #pragma warning disable 0169
        static Delegate GetSetType_Ljava_lang_String_Handler ()
        {
            if (cb_setType_Ljava_lang_String_ == null)
                cb_setType_Ljava_lang_String_ = JNINativeWrapper.CreateDelegate ((Action<IntPtr, IntPtr, IntPtr>) n_SetType_Ljava_lang_String_);
            return cb_setType_Ljava_lang_String_;
        }

        /// <summary>
        /// Assigns the Java argument through the virtual Type setter.
        /// </summary>
        static void n_SetType_Ljava_lang_String_ (IntPtr jnienv, IntPtr native__this, IntPtr native_p0)
        {
            global::Com.Samsung.Android.Sdk.Iap.Lib.VO.InboxVo __this = global::Java.Lang.Object.GetObject<global::Com.Samsung.Android.Sdk.Iap.Lib.VO.InboxVo> (jnienv, native__this, JniHandleOwnership.DoNotTransfer);
            string p0 = JNIEnv.GetString (native_p0, JniHandleOwnership.DoNotTransfer);
            __this.Type = p0;
        }
        #pragma warning restore 0169

        /// <summary>
        /// Zero until the Type getter first resolves getType.
        /// </summary>
        static IntPtr id_getType;
        static IntPtr id_setType_Ljava_lang_String_;
        /// <summary>
        /// A Java string field, unrelated to System.Type. Inside this class, GetType() still refers
        /// to the inherited object method.
        /// </summary>
        public virtual unsafe string Type {
            // Metadata.xml XPath method reference: path="/api/package[@name='com.samsung.android.sdk.iap.lib.vo']/class[@name='InboxVo']/method[@name='setType' and count(parameter)=1 and parameter[1][@type='java.lang.String']]"
            [Register ("setType", "(Ljava/lang/String;)V", "GetSetType_Ljava_lang_String_Handler")]
            set {
                // Resolves setType once; later sets reuse the stored ID.
                if (id_setType_Ljava_lang_String_ == IntPtr.Zero)
                    id_setType_Ljava_lang_String_ = JNIEnv.GetMethodID (class_ref, "setType", "(Ljava/lang/String;)V");
                IntPtr native_value = JNIEnv.NewString (value);
                JNIEnv.CallVoidMethod (Handle, id_setType_Ljava_lang_String_, new JValue (native_value));
                // Releases the temporary Java string after the setter returns.
                JNIEnv.DeleteLocalRef (native_value);
            }

            // Metadata.xml XPath method reference: path="/api/package[@name='com.samsung.android.sdk.iap.lib.vo']/class[@name='InboxVo']/method[@name='getType' and count(parameter)=0]"
            [Register ("getType", "()Ljava/lang/String;", "GetGetTypeHandler")]
            get {
                // Resolves getType once for the exact-type path.
                if (id_getType == IntPtr.Zero)
                    id_getType = JNIEnv.GetMethodID (class_ref, "getType", "()Ljava/lang/String;");
                try {

                    // Here GetType() is the object method, so the comparison tests the runtime
                    // class and does not read the Type property.
                    if (GetType () == ThresholdType)
                        return JNIEnv.GetString (JNIEnv.CallObjectMethod  (Handle, id_getType), JniHandleOwnership.TransferLocalRef);
                    else
                        return JNIEnv.GetString (JNIEnv.CallNonvirtualObjectMethod  (Handle, ThresholdClass, JNIEnv.GetMethodID (ThresholdClass, "getType", "()Ljava/lang/String;")), JniHandleOwnership.TransferLocalRef);
                } finally {
                }
            }
        }
    }
}
