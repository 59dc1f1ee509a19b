/*
 * Exposes the Java class PurchaseVo to managed code as a wrapper whose five string properties each
 * forward to a Java getter and setter through JNI. Class and method handles are looked up on first
 * use and kept in static fields, so later calls skip the lookup. Getters choose between a virtual
 * Java call and a nonvirtual one, depending on whether the running object is exactly this type or
 * a managed subclass. The handlers in the extras region carry calls the other way: when Java
 * invokes a registered accessor on a managed subclass, they find the managed wrapper, run the
 * matching property and convert strings in each direction.
 */
using System;
using Android.Runtime;

namespace Com.Samsung.Android.Sdk.Iap.Lib.VO
{
    [Register("com/samsung/android/sdk/iap/lib/vo/PurchaseVo", DoNotGenerateAcw = true)]
    public partial class PurchaseVo : BaseVo
    {
        /// <summary>
        /// Holds the class handle that JNIEnv.FindClass fills in through its ref parameter; it
        /// stays zero until class_ref is first read.
        /// </summary>
        internal static IntPtr java_class_handle;

        private static IntPtr id_ctor_Ljava_lang_String_;
        /// <summary>
        /// Each of these fields caches the JNI method ID of one Java accessor. Zero means it has
        /// not been looked up yet, and the property that uses it fills it in on first access. A
        /// method ID stays valid while the class is loaded, so one lookup is enough.
        /// </summary>
        private static IntPtr id_getJsonString;
        private static IntPtr id_setJsonString_Ljava_lang_String_;
        private static IntPtr id_getPaymentId;
        private static IntPtr id_setPaymentId_Ljava_lang_String_;
        private static IntPtr id_getPurchaseDate;
        private static IntPtr id_setPurchaseDate_Ljava_lang_String_;
        private static IntPtr id_getPurchaseId;
        private static IntPtr id_setPurchaseId_Ljava_lang_String_;
        private static IntPtr id_getVerifyUrl;
        private static IntPtr id_setVerifyUrl_Ljava_lang_String_;

        /// <summary>
        /// Wraps an existing Java object instead of creating one. The transfer argument tells the
        /// base class whether this wrapper takes over the given reference or leaves it with the
        /// caller.
        /// </summary>
        protected PurchaseVo(IntPtr javaReference, JniHandleOwnership transfer) : base(javaReference, transfer)
        {
        }

        internal static IntPtr class_ref
        {
            // Passing java_class_handle by ref lets FindClass resolve the class once and return
            // the stored handle on later reads.
            get { return JNIEnv.FindClass("com/samsung/android/sdk/iap/lib/vo/PurchaseVo", ref java_class_handle); }
        }

        /// <summary>
        /// The getters compare GetType with ThresholdType and call through ThresholdClass, so a
        /// managed subclass still reaches this Java class's own implementation.
        /// </summary>
        protected override IntPtr ThresholdClass
        {
            get { return class_ref; }
        }

        protected override Type ThresholdType
        {
            get { return typeof(PurchaseVo); }
        }

        public virtual string JsonString
        {
            // Ties the setter to the Java name setJsonString and its JNI signature, which takes
            // one String and returns void. It also names
            // GetSetJsonString_Ljava_lang_String_Handler, the method that supplies the callback
            // when Java calls into a managed subclass.
            [Register("setJsonString", "(Ljava/lang/String;)V", "GetSetJsonString_Ljava_lang_String_Handler")]
            set
            {
                // Lazy lookup: the first set resolves the ID against class_ref and stores it, and
                // every later set reuses it.
                if (id_setJsonString_Ljava_lang_String_ == IntPtr.Zero) id_setJsonString_Ljava_lang_String_ = JNIEnv.GetMethodID(class_ref, "setJsonString", "(Ljava/lang/String;)V");
                // The local string reference is owned here and freed once Java has read it.
                IntPtr native_value = JNIEnv.NewString(value);
                try
                {
                    // The JValue carries the Java string handle as the only argument, and Handle
                    // is this wrapper's reference to the Java object.
                    JNIEnv.CallVoidMethod(Handle, id_setJsonString_Ljava_lang_String_, new JValue(native_value));
                }
                finally
                {
                    // This runs even if the Java call throws, so a failing setter still releases
                    // the local reference.
                    JNIEnv.DeleteLocalRef(native_value);
                }
            }
            // The signature ()Ljava/lang/String; means no arguments and a String result.
            [Register("getJsonString", "()Ljava/lang/String;", "GetGetJsonStringHandler")]
            get
            {
                if (id_getJsonString == IntPtr.Zero) id_getJsonString = JNIEnv.GetMethodID(class_ref, "getJsonString", "()Ljava/lang/String;");
                // TransferLocalRef hands the returned local reference to GetString, which converts
                // it and releases it. That is why no DeleteLocalRef appears here, unlike in the
                // setter.
                try
                {
                    // An object that is exactly PurchaseVo takes an ordinary virtual call. For a
                    // managed subclass, a virtual call could dispatch to a Java-side override and
                    // from there back into the managed override. The nonvirtual call pins dispatch
                    // to PurchaseVo's own getJsonString. In that branch the method ID is looked up
                    // on every call and is not taken from the cache.
                    if (GetType() == ThresholdType)
                        return JNIEnv.GetString(JNIEnv.CallObjectMethod(Handle, id_getJsonString), JniHandleOwnership.TransferLocalRef);
                    else
                        return JNIEnv.GetString(JNIEnv.CallNonvirtualObjectMethod(Handle, ThresholdClass, JNIEnv.GetMethodID(ThresholdClass, "getJsonString", "()Ljava/lang/String;")), JniHandleOwnership.TransferLocalRef);
                }
                finally
                {
                }
            }
        }

        /// <summary>
        /// Follows the same pattern as JsonString. The setter builds a Java string, calls
        /// setPaymentId and frees the reference. The getter picks the dispatch path by comparing
        /// GetType with ThresholdType.
        /// </summary>
        public virtual string PaymentId
        {
            [Register("setPaymentId", "(Ljava/lang/String;)V", "GetSetPaymentId_Ljava_lang_String_Handler")]
            set
            {
                // The ID is stored without a lock. Two threads racing here can both do the lookup,
                // and both store the ID that JNI returns for the same method.
                if (id_setPaymentId_Ljava_lang_String_ == IntPtr.Zero) id_setPaymentId_Ljava_lang_String_ = JNIEnv.GetMethodID(class_ref, "setPaymentId", "(Ljava/lang/String;)V");
                // The local string reference is owned here and freed once Java has read it.
                IntPtr native_value = JNIEnv.NewString(value);
                try
                {
                    JNIEnv.CallVoidMethod(Handle, id_setPaymentId_Ljava_lang_String_, new JValue(native_value));
                }
                finally
                {
                    JNIEnv.DeleteLocalRef(native_value);
                }
            }
            [Register("getPaymentId", "()Ljava/lang/String;", "GetGetPaymentIdHandler")]
            get
            {
                if (id_getPaymentId == IntPtr.Zero) id_getPaymentId = JNIEnv.GetMethodID(class_ref, "getPaymentId", "()Ljava/lang/String;");
                try
                {
                    // A plain PurchaseVo instance takes the first branch. An instance of a managed
                    // class that derives from PurchaseVo has GetType() != ThresholdType and takes
                    // the nonvirtual branch.
                    if (GetType() == ThresholdType)
                        return JNIEnv.GetString(JNIEnv.CallObjectMethod(Handle, id_getPaymentId), JniHandleOwnership.TransferLocalRef);
                    else
                        return JNIEnv.GetString(JNIEnv.CallNonvirtualObjectMethod(Handle, ThresholdClass, JNIEnv.GetMethodID(ThresholdClass, "getPaymentId", "()Ljava/lang/String;")), JniHandleOwnership.TransferLocalRef);
                }
                finally
                {
                }
            }
        }

        /// <summary>
        /// The purchase date crosses JNI as a String in both directions. No parsing or format check
        /// happens here, so callers get exactly the text the Java object returns.
        /// </summary>
        public virtual string PurchaseDate
        {
            [Register("setPurchaseDate", "(Ljava/lang/String;)V", "GetSetPurchaseDate_Ljava_lang_String_Handler")]
            set
            {
                if (id_setPurchaseDate_Ljava_lang_String_ == IntPtr.Zero) id_setPurchaseDate_Ljava_lang_String_ = JNIEnv.GetMethodID(class_ref, "setPurchaseDate", "(Ljava/lang/String;)V");
                // The local string reference is owned here and freed once Java has read it.
                IntPtr native_value = JNIEnv.NewString(value);
                try
                {
                    JNIEnv.CallVoidMethod(Handle, id_setPurchaseDate_Ljava_lang_String_, new JValue(native_value));
                }
                finally
                {
                    // Freeing the reference keeps repeated sets from using up the JNI local
                    // reference table.
                    JNIEnv.DeleteLocalRef(native_value);
                }
            }
            [Register("getPurchaseDate", "()Ljava/lang/String;", "GetGetPurchaseDateHandler")]
            get
            {
                if (id_getPurchaseDate == IntPtr.Zero) id_getPurchaseDate = JNIEnv.GetMethodID(class_ref, "getPurchaseDate", "()Ljava/lang/String;");
                try
                {
                    // The getter does not cache a managed copy. Each read asks the Java object
                    // again, so it reflects any change made from the Java side.
                    if (GetType() == ThresholdType)
                        return JNIEnv.GetString(JNIEnv.CallObjectMethod(Handle, id_getPurchaseDate), JniHandleOwnership.TransferLocalRef);
                    else
                        return JNIEnv.GetString(JNIEnv.CallNonvirtualObjectMethod(Handle, ThresholdClass, JNIEnv.GetMethodID(ThresholdClass, "getPurchaseDate", "()Ljava/lang/String;")), JniHandleOwnership.TransferLocalRef);
                }
                finally
                {
                }
            }
        }

        /// <summary>
        /// PurchaseId uses the same set/get forwarding as the properties above, only with the
        /// setPurchaseId and getPurchaseId methods.
        /// </summary>
        public virtual string PurchaseId
        {
            [Register("setPurchaseId", "(Ljava/lang/String;)V", "GetSetPurchaseId_Ljava_lang_String_Handler")]
            set
            {
                if (id_setPurchaseId_Ljava_lang_String_ == IntPtr.Zero) id_setPurchaseId_Ljava_lang_String_ = JNIEnv.GetMethodID(class_ref, "setPurchaseId", "(Ljava/lang/String;)V");
                // The local string reference is owned here and freed once Java has read it.
                IntPtr native_value = JNIEnv.NewString(value);
                try
                {
                    JNIEnv.CallVoidMethod(Handle, id_setPurchaseId_Ljava_lang_String_, new JValue(native_value));
                }
                finally
                {
                    JNIEnv.DeleteLocalRef(native_value);
                }
            }
            [Register("getPurchaseId", "()Ljava/lang/String;", "GetGetPurchaseIdHandler")]
            get
            {
                if (id_getPurchaseId == IntPtr.Zero) id_getPurchaseId = JNIEnv.GetMethodID(class_ref, "getPurchaseId", "()Ljava/lang/String;");
                try
                {
                    if (GetType() == ThresholdType)
                        return JNIEnv.GetString(JNIEnv.CallObjectMethod(Handle, id_getPurchaseId), JniHandleOwnership.TransferLocalRef);
                    else
                        return JNIEnv.GetString(JNIEnv.CallNonvirtualObjectMethod(Handle, ThresholdClass, JNIEnv.GetMethodID(ThresholdClass, "getPurchaseId", "()Ljava/lang/String;")), JniHandleOwnership.TransferLocalRef);
                }
                finally
                {
                }
            }
        }

        /// <summary>
        /// VerifyUrl completes the five string properties. Its setter and getter follow the same
        /// lookup, call and release steps.
        /// </summary>
        public virtual string VerifyUrl
        {
            [Register("setVerifyUrl", "(Ljava/lang/String;)V", "GetSetVerifyUrl_Ljava_lang_String_Handler")]
            set
            {
                if (id_setVerifyUrl_Ljava_lang_String_ == IntPtr.Zero) id_setVerifyUrl_Ljava_lang_String_ = JNIEnv.GetMethodID(class_ref, "setVerifyUrl", "(Ljava/lang/String;)V");
                // The local string reference is owned here and freed once Java has read it.
                IntPtr native_value = JNIEnv.NewString(value);
                try
                {
                    JNIEnv.CallVoidMethod(Handle, id_setVerifyUrl_Ljava_lang_String_, new JValue(native_value));
                }
                finally
                {
                    JNIEnv.DeleteLocalRef(native_value);
                }
            }
            [Register("getVerifyUrl", "()Ljava/lang/String;", "GetGetVerifyUrlHandler")]
            get
            {
                if (id_getVerifyUrl == IntPtr.Zero) id_getVerifyUrl = JNIEnv.GetMethodID(class_ref, "getVerifyUrl", "()Ljava/lang/String;");
                try
                {
                    // Both branches hand their result to GetString with TransferLocalRef, so the
                    // returned reference is released on either path.
                    if (GetType() == ThresholdType)
                        return JNIEnv.GetString(JNIEnv.CallObjectMethod(Handle, id_getVerifyUrl), JniHandleOwnership.TransferLocalRef);
                    else
                        return JNIEnv.GetString(JNIEnv.CallNonvirtualObjectMethod(Handle, ThresholdClass, JNIEnv.GetMethodID(ThresholdClass, "getVerifyUrl", "()Ljava/lang/String;")), JniHandleOwnership.TransferLocalRef);
                }
                finally
                {
                }
            }
        }

        #region extras

        /// <summary>
        /// Caches the callback delegate used when Java calls getJsonString on a managed subclass.
        /// Keeping it in a static field means only one delegate is made, and it stays referenced
        /// while native code may still call it.
        /// </summary>
        private static Delegate cb_getJsonString;

        /// <summary>
        /// This method is named in the getter's Register attribute. It returns the cached delegate
        /// and creates it on the first request.
        /// </summary>
        private static Delegate GetGetJsonStringHandler()
        {
            if (cb_getJsonString == null)
            {
                // Func<IntPtr, IntPtr, IntPtr> matches the native shape: the JNI environment, the
                // Java this reference, and the string reference that is returned.
                cb_getJsonString = JNINativeWrapper.CreateDelegate(new Func<IntPtr, IntPtr, IntPtr>(n_GetJsonString));
            }
            return cb_getJsonString;
        }

        /// <summary>
        /// Called from Java. It recovers the managed wrapper for native__this, reads JsonString (a
        /// subclass may override it) and returns a new Java string as the method result.
        /// </summary>
        private static IntPtr n_GetJsonString(IntPtr jnienv, IntPtr native__this)
        {
            // Uses DoNotTransfer because the this reference belongs to the Java caller, so the
            // wrapper must not release it.
            var __this = Java.Lang.Object.GetObject<Com.Samsung.Android.Sdk.Iap.Lib.VO.PurchaseVo>(jnienv, native__this, JniHandleOwnership.DoNotTransfer);
            return JNIEnv.NewString(__this.JsonString);
        }

        private static Delegate cb_setJsonString_Ljava_lang_String_;

        private static Delegate GetSetJsonString_Ljava_lang_String_Handler()
        {
            if (cb_setJsonString_Ljava_lang_String_ == null)
            {
                // Action<IntPtr, IntPtr, IntPtr> matches the environment, the this reference and
                // the single String argument, with no result.
                cb_setJsonString_Ljava_lang_String_ = JNINativeWrapper.CreateDelegate(new Action<IntPtr, IntPtr, IntPtr>(n_SetJsonString_Ljava_lang_String_));
            }
            return cb_setJsonString_Ljava_lang_String_;
        }

        /// <summary>
        /// Called from Java for setJsonString. It converts the argument and assigns it through the
        /// managed property, which runs any subclass override.
        /// </summary>
        private static void n_SetJsonString_Ljava_lang_String_(IntPtr jnienv, IntPtr native__this, IntPtr native_p0)
        {
            var __this = Java.Lang.Object.GetObject<Com.Samsung.Android.Sdk.Iap.Lib.VO.PurchaseVo>(jnienv, native__this, JniHandleOwnership.DoNotTransfer);
            // Uses DoNotTransfer because the argument string stays owned by Java; GetString only
            // copies its characters into a managed string.
            string p0 = JNIEnv.GetString(native_p0, JniHandleOwnership.DoNotTransfer);
            __this.JsonString = p0;
        }

        /// <summary>
        /// Works like cb_getJsonString, but for getPaymentId. It is filled once by
        /// GetGetPaymentIdHandler and reused afterward.
        /// </summary>
        private static Delegate cb_getPaymentId;

        private static Delegate GetGetPaymentIdHandler()
        {
            if (cb_getPaymentId == null)
            {
                cb_getPaymentId = JNINativeWrapper.CreateDelegate(new Func<IntPtr, IntPtr, IntPtr>(n_GetPaymentId));
            }
            return cb_getPaymentId;
        }

        private static IntPtr n_GetPaymentId(IntPtr jnienv, IntPtr native__this)
        {
            var __this = Java.Lang.Object.GetObject<Com.Samsung.Android.Sdk.Iap.Lib.VO.PurchaseVo>(jnienv, native__this, JniHandleOwnership.DoNotTransfer);
            // NewString creates a fresh local reference that Java receives as the return value. It
            // is not deleted here, because Java needs it after this method returns.
            return JNIEnv.NewString(__this.PaymentId);
        }

        private static Delegate cb_setPaymentId_Ljava_lang_String_;

        private static Delegate GetSetPaymentId_Ljava_lang_String_Handler()
        {
            if (cb_setPaymentId_Ljava_lang_String_ == null)
            {
                cb_setPaymentId_Ljava_lang_String_ = JNINativeWrapper.CreateDelegate(new Action<IntPtr, IntPtr, IntPtr>(n_SetPaymentId_Ljava_lang_String_));
            }
            return cb_setPaymentId_Ljava_lang_String_;
        }

        /// <summary>
        /// Called from Java for setPaymentId. It finds the wrapper, copies the string and assigns
        /// the managed property.
        /// </summary>
        private static void n_SetPaymentId_Ljava_lang_String_(IntPtr jnienv, IntPtr native__this, IntPtr native_p0)
        {
            var __this = Java.Lang.Object.GetObject<Com.Samsung.Android.Sdk.Iap.Lib.VO.PurchaseVo>(jnienv, native__this, JniHandleOwnership.DoNotTransfer);
            string p0 = JNIEnv.GetString(native_p0, JniHandleOwnership.DoNotTransfer);
            __this.PaymentId = p0;
        }

        private static Delegate cb_getPurchaseDate;

        private static Delegate GetGetPurchaseDateHandler()
        {
            if (cb_getPurchaseDate == null)
            {
                cb_getPurchaseDate = JNINativeWrapper.CreateDelegate(new Func<IntPtr, IntPtr, IntPtr>(n_GetPurchaseDate));
            }
            return cb_getPurchaseDate;
        }

        /// <summary>
        /// Java-to-managed entry for getPurchaseDate. It follows the same steps as n_GetJsonString:
        /// look up the wrapper, read the property and wrap the result as a Java string.
        /// </summary>
        private static IntPtr n_GetPurchaseDate(IntPtr jnienv, IntPtr native__this)
        {
            var __this = Java.Lang.Object.GetObject<Com.Samsung.Android.Sdk.Iap.Lib.VO.PurchaseVo>(jnienv, native__this, JniHandleOwnership.DoNotTransfer);
            return JNIEnv.NewString(__this.PurchaseDate);
        }

        private static Delegate cb_setPurchaseDate_Ljava_lang_String_;

        private static Delegate GetSetPurchaseDate_Ljava_lang_String_Handler()
        {
            if (cb_setPurchaseDate_Ljava_lang_String_ == null)
            {
                cb_setPurchaseDate_Ljava_lang_String_ = JNINativeWrapper.CreateDelegate(new Action<IntPtr, IntPtr, IntPtr>(n_SetPurchaseDate_Ljava_lang_String_));
            }
            return cb_setPurchaseDate_Ljava_lang_String_;
        }

        /// <summary>
        /// The setter entry for PurchaseDate. Both incoming references stay owned by Java, so
        /// nothing is released here.
        /// </summary>
        private static void n_SetPurchaseDate_Ljava_lang_String_(IntPtr jnienv, IntPtr native__this, IntPtr native_p0)
        {
            var __this = Java.Lang.Object.GetObject<Com.Samsung.Android.Sdk.Iap.Lib.VO.PurchaseVo>(jnienv, native__this, JniHandleOwnership.DoNotTransfer);
            string p0 = JNIEnv.GetString(native_p0, JniHandleOwnership.DoNotTransfer);
            __this.PurchaseDate = p0;
        }

        private static Delegate cb_getPurchaseId;

        private static Delegate GetGetPurchaseIdHandler()
        {
            if (cb_getPurchaseId == null)
            {
                cb_getPurchaseId = JNINativeWrapper.CreateDelegate(new Func<IntPtr, IntPtr, IntPtr>(n_GetPurchaseId));
            }
            return cb_getPurchaseId;
        }

        /// <summary>
        /// Serves getPurchaseId for managed subclasses by reading PurchaseId and converting it into
        /// a new Java string.
        /// </summary>
        private static IntPtr n_GetPurchaseId(IntPtr jnienv, IntPtr native__this)
        {
            var __this = Java.Lang.Object.GetObject<Com.Samsung.Android.Sdk.Iap.Lib.VO.PurchaseVo>(jnienv, native__this, JniHandleOwnership.DoNotTransfer);
            return JNIEnv.NewString(__this.PurchaseId);
        }

        private static Delegate cb_setPurchaseId_Ljava_lang_String_;

        private static Delegate GetSetPurchaseId_Ljava_lang_String_Handler()
        {
            if (cb_setPurchaseId_Ljava_lang_String_ == null)
            {
                cb_setPurchaseId_Ljava_lang_String_ = JNINativeWrapper.CreateDelegate(new Action<IntPtr, IntPtr, IntPtr>(n_SetPurchaseId_Ljava_lang_String_));
            }
            return cb_setPurchaseId_Ljava_lang_String_;
        }

        /// <summary>
        /// Copies the Java argument into a managed string before assigning it, so the property
        /// never holds a raw JNI handle.
        /// </summary>
        private static void n_SetPurchaseId_Ljava_lang_String_(IntPtr jnienv, IntPtr native__this, IntPtr native_p0)
        {
            var __this = Java.Lang.Object.GetObject<Com.Samsung.Android.Sdk.Iap.Lib.VO.PurchaseVo>(jnienv, native__this, JniHandleOwnership.DoNotTransfer);
            string p0 = JNIEnv.GetString(native_p0, JniHandleOwnership.DoNotTransfer);
            __this.PurchaseId = p0;
        }

        /// <summary>
        /// The last cached delegate pair serves VerifyUrl. Like the others, each delegate is
        /// created on first request and then reused.
        /// </summary>
        private static Delegate cb_getVerifyUrl;

        private static Delegate GetGetVerifyUrlHandler()
        {
            if (cb_getVerifyUrl == null)
            {
                cb_getVerifyUrl = JNINativeWrapper.CreateDelegate(new Func<IntPtr, IntPtr, IntPtr>(n_GetVerifyUrl));
            }
            return cb_getVerifyUrl;
        }

        /// <summary>
        /// Returns the managed VerifyUrl to Java as a new local string reference created by
        /// NewString.
        /// </summary>
        private static IntPtr n_GetVerifyUrl(IntPtr jnienv, IntPtr native__this)
        {
            var __this = Java.Lang.Object.GetObject<Com.Samsung.Android.Sdk.Iap.Lib.VO.PurchaseVo>(jnienv, native__this, JniHandleOwnership.DoNotTransfer);
            return JNIEnv.NewString(__this.VerifyUrl);
        }

        private static Delegate cb_setVerifyUrl_Ljava_lang_String_;

        private static Delegate GetSetVerifyUrl_Ljava_lang_String_Handler()
        {
            if (cb_setVerifyUrl_Ljava_lang_String_ == null)
            {
                cb_setVerifyUrl_Ljava_lang_String_ = JNINativeWrapper.CreateDelegate(new Action<IntPtr, IntPtr, IntPtr>(n_SetVerifyUrl_Ljava_lang_String_));
            }
            return cb_setVerifyUrl_Ljava_lang_String_;
        }

        /// <summary>
        /// Called from Java for setVerifyUrl. The wrapper lookup and the argument conversion both
        /// leave the Java-owned references alone.
        /// </summary>
        private static void n_SetVerifyUrl_Ljava_lang_String_(IntPtr jnienv, IntPtr native__this, IntPtr native_p0)
        {
            var __this = Java.Lang.Object.GetObject<Com.Samsung.Android.Sdk.Iap.Lib.VO.PurchaseVo>(jnienv, native__this, JniHandleOwnership.DoNotTransfer);
            string p0 = JNIEnv.GetString(native_p0, JniHandleOwnership.DoNotTransfer);
            // The assignment goes through the virtual property, so a subclass override of
            // VerifyUrl runs, not only the base setter.
            __this.VerifyUrl = p0;
        }

        #endregion
    }
}
