/*
 * Lets managed code read and write the string fields of a Java object through JNI, and lets Java
 * call back into managed overrides of them. Each of the seven string properties has a setter and a
 * getter. The setter turns the managed string into a Java string and calls the Java setter. The
 * getter calls the Java getter and converts the returned reference back. Dump follows the getter
 * pattern for a single string-returning method. The class reference and method IDs are looked up
 * on first use and cached in static fields shared by all instances. For the reverse path, each
 * Get…Handler builds a delegate once for the runtime, so Java calls land in the n_ methods, which
 * find the managed peer and go through the matching property.
 */
using System;
using Android.Runtime;
using Java.Interop;

namespace Com.Samsung.Android.Sdk.Iap.Lib.VO
{
    [global::Android.Runtime.Register("com/samsung/android/sdk/iap/lib/vo/VerificationVo", DoNotGenerateAcw = true)]
    public partial class VerificationVo : global::Java.Lang.Object
    {
        /// <summary>
        /// Starts as IntPtr.Zero, and class_ref fills it on its first call. After that the same
        /// class reference serves every instance and every method-ID lookup in this type.
        /// </summary>
        internal static IntPtr java_class_handle;
        static IntPtr id_ctor_Ljava_lang_String_;
        /// <summary>
        /// Each cb_ field holds the delegate its Get…Handler built on first request. Being static,
        /// it stays referenced for as long as the runtime may hand it to native code, and it is
        /// never rebuilt once set.
        /// </summary>
        static Delegate cb_getItemDesc;
        static Delegate cb_setItemDesc_Ljava_lang_String_;
        /// <summary>
        /// Each id_set… field is IntPtr.Zero until the matching setter first runs. After that it
        /// holds the JNI method ID resolved against class_ref.
        /// </summary>
        static IntPtr id_setItemDesc_Ljava_lang_String_;
        static Delegate cb_getItemId;
        static Delegate cb_setItemId_Ljava_lang_String_;
        static IntPtr id_setItemId_Ljava_lang_String_;
        static Delegate cb_getItemName;
        static Delegate cb_setItemName_Ljava_lang_String_;
        static IntPtr id_setItemName_Ljava_lang_String_;
        static Delegate cb_getPaymentAmount;
        static Delegate cb_setPaymentAmount_Ljava_lang_String_;
        static IntPtr id_setPaymentAmount_Ljava_lang_String_;
        static Delegate cb_getPaymentId;
        static Delegate cb_setPaymentId_Ljava_lang_String_;
        static IntPtr id_setPaymentId_Ljava_lang_String_;
        static Delegate cb_getPurchaseDate;
        static Delegate cb_setPurchaseDate_Ljava_lang_String_;
        static IntPtr id_setPurchaseDate_Ljava_lang_String_;
        static Delegate cb_getStatus;
        static Delegate cb_setStatus_Ljava_lang_String_;
        static IntPtr id_setStatus_Ljava_lang_String_;
        static Delegate cb_dump;

        /// <summary>
        /// Wraps an existing Java object reference rather than creating a new Java object. transfer
        /// tells the base class whether this wrapper takes over javaReference (for example
        /// TransferLocalRef) or leaves it with the caller (DoNotTransfer). The n_ callbacks reach
        /// instances through GetObject, which can use this constructor.
        /// </summary>
        protected VerificationVo (IntPtr javaReference, JniHandleOwnership transfer) : base (javaReference, transfer)
        {
        }

        /// <summary>
        /// Passing java_class_handle by ref lets FindClass do the lookup only while the field is
        /// still zero and store the result there, so later reads return the cached reference. Every
        /// GetMethodID for the property accessors and Dump goes through this.
        /// </summary>
        internal static IntPtr class_ref {
            get {
                return JNIEnv.FindClass ("com/samsung/android/sdk/iap/lib/vo/VerificationVo", ref java_class_handle);
            }
        }

        /// <summary>
        /// The Java class that non-virtual calls are made against when the managed object is a
        /// subclass. Here it is the same class as class_ref.
        /// </summary>
        protected override IntPtr ThresholdClass {
            get { return class_ref; }
        }

        /// <summary>
        /// Always exactly VerificationVo, not the runtime type. The getters and Dump compare
        /// GetType() with it to choose between a virtual and a non-virtual Java call.
        /// </summary>
        protected override global::System.Type ThresholdType {
            get { return typeof (VerificationVo); }
        }

        /// <summary>
        /// Named as the third argument of the Register attribute on the ItemDesc getter. When a
        /// managed subclass's Java peer needs getItemDesc routed to managed code, the runtime calls
        /// this to get the delegate that reaches n_GetItemDesc.
        /// </summary>
        static Delegate GetGetItemDescHandler()
        {
            // JNINativeWrapper.CreateDelegate wraps n_GetItemDesc so a managed exception is
            // handled at the JNI boundary instead of unwinding into Java. The wrapper is built
            // only on the first call.
            if (cb_getItemDesc == null)
                cb_getItemDesc = JNINativeWrapper.CreateDelegate((Func<IntPtr, IntPtr, IntPtr>)n_GetItemDesc);
            return cb_getItemDesc;
        }

        /// <summary>
        /// Java's getItemDesc reaches managed code here. The managed ItemDesc value, including any
        /// subclass override, is returned to Java as a new local string reference.
        /// </summary>
        static IntPtr n_GetItemDesc(IntPtr jnienv, IntPtr native__this)
        {
            // DoNotTransfer because native__this belongs to the calling JNI frame. GetObject
            // returns the existing managed peer for that Java object and does not take ownership
            // of the reference.
            Com.Samsung.Android.Sdk.Iap.Lib.VO.VerificationVo __this = global::Java.Lang.Object.GetObject<Com.Samsung.Android.Sdk.Iap.Lib.VO.VerificationVo>(jnienv, native__this, JniHandleOwnership.DoNotTransfer);
            return JNIEnv.NewString (__this.ItemDesc);
        }

        /// <summary>
        /// Counterpart of GetGetItemDescHandler for the setter. The Register attribute on the
        /// ItemDesc setter names it, and it caches its delegate in
        /// cb_setItemDesc_Ljava_lang_String_.
        /// </summary>
        static Delegate GetSetItemDesc_Ljava_lang_String_Handler()
        {
            if (cb_setItemDesc_Ljava_lang_String_ == null)
                cb_setItemDesc_Ljava_lang_String_ = JNINativeWrapper.CreateDelegate((Action<IntPtr, IntPtr, IntPtr>)n_SetItemDesc_Ljava_lang_String_);
            return cb_setItemDesc_Ljava_lang_String_;
        }

        /// <summary>
        /// Java's setItemDesc reaches managed code here. The string argument is copied into a
        /// managed string without freeing the caller's reference, then assigned through the virtual
        /// property so an override sees it.
        /// </summary>
        static void n_SetItemDesc_Ljava_lang_String_(IntPtr jnienv, IntPtr native__this, IntPtr native_p0)
        {
            Com.Samsung.Android.Sdk.Iap.Lib.VO.VerificationVo __this = global::Java.Lang.Object.GetObject<Com.Samsung.Android.Sdk.Iap.Lib.VO.VerificationVo>(jnienv, native__this, JniHandleOwnership.DoNotTransfer);
            string p0 = JNIEnv.GetString(native_p0, JniHandleOwnership.DoNotTransfer);
            __this.ItemDesc = p0;
        }

        /// <summary>
        /// The setter calls Java setItemDesc and the getter getItemDesc; the n_Set*ItemDesc
        /// callback above assigns through the setter. The same holds for every property below.
        /// </summary>
        public unsafe virtual string ItemDesc {
            // The signature (Ljava/lang/String;)V means one String argument and a void result. It
            // must match the Java method exactly, or the GetMethodID lookup below fails.
            [global::Android.Runtime.Register ("setItemDesc", "(Ljava/lang/String;)V", "GetSetItemDesc_Ljava_lang_String_Handler")]
            set {
                // The lookup runs against class_ref, not ThresholdClass, so the cached ID always
                // belongs to the wrapped Java class whatever the managed subclass is.
                if (id_setItemDesc_Ljava_lang_String_ == IntPtr.Zero)
                    id_setItemDesc_Ljava_lang_String_ = JNIEnv.GetMethodID (class_ref, "setItemDesc", "(Ljava/lang/String;)V");
                // The local string reference is owned here and freed once Java has read it.
                IntPtr native_value = JNIEnv.NewString (value);
                try {
                    // Handle is the Java object reference this wrapper holds. Java reads the
                    // string during this call, which is why the local reference can be dropped
                    // right after.
                    JNIEnv.CallVoidMethod (Handle, id_setItemDesc_Ljava_lang_String_, new JValue (native_value));
                } finally {
                    JNIEnv.DeleteLocalRef (native_value);
                }
            }
            [global::Android.Runtime.Register ("getItemDesc", "()Ljava/lang/String;", "GetGetItemDescHandler")]
            get {
                // The ID is resolved once and reused by every instance for the virtual call path.
                if (id_getItemDesc == IntPtr.Zero)
                    id_getItemDesc = JNIEnv.GetMethodID (class_ref, "getItemDesc", "()Ljava/lang/String;");
                try {
                    // When the object is exactly a VerificationVo, a normal virtual call lets Java
                    // dispatch as usual. For a managed subclass, say one overriding ItemDesc, the
                    // Java peer's getItemDesc would route back through n_GetItemDesc into the
                    // override. A virtual call from the base getter could then loop, so the
                    // non-virtual call runs the base Java implementation instead. That branch
                    // looks up its method ID on every call rather than caching it.
                    // TransferLocalRef lets GetString free the returned reference after converting
                    // it.
                    if (((object) this).GetType () == ThresholdType)
                        return JNIEnv.GetString (JNIEnv.CallObjectMethod  (Handle, id_getItemDesc), JniHandleOwnership.TransferLocalRef);
                    else
                        return JNIEnv.GetString (JNIEnv.CallNonvirtualObjectMethod (Handle, ThresholdClass, JNIEnv.GetMethodID (ThresholdClass, "getItemDesc", "()Ljava/lang/String;")), JniHandleOwnership.TransferLocalRef);
                } finally {
                }
            }
        }

        /// <summary>
        /// Declared after the property that uses it. Position makes no difference for a static
        /// field, and it is zero until the first ItemDesc read.
        /// </summary>
        static IntPtr id_getItemDesc;

        /// <summary>
        /// Built on first request and then reused, so the runtime can route Java's getItemId into
        /// n_GetItemId for subclass peers.
        /// </summary>
        static Delegate GetGetItemIdHandler()
        {
            if (cb_getItemId == null)
                cb_getItemId = JNINativeWrapper.CreateDelegate((Func<IntPtr, IntPtr, IntPtr>)n_GetItemId);
            return cb_getItemId;
        }

        /// <summary>
        /// Returns the managed ItemId, including any override, to Java as a fresh local string
        /// reference that the Java caller receives.
        /// </summary>
        static IntPtr n_GetItemId(IntPtr jnienv, IntPtr native__this)
        {
            Com.Samsung.Android.Sdk.Iap.Lib.VO.VerificationVo __this = global::Java.Lang.Object.GetObject<Com.Samsung.Android.Sdk.Iap.Lib.VO.VerificationVo>(jnienv, native__this, JniHandleOwnership.DoNotTransfer);
            return JNIEnv.NewString (__this.ItemId);
        }

        static Delegate GetSetItemId_Ljava_lang_String_Handler()
        {
            if (cb_setItemId_Ljava_lang_String_ == null)
                cb_setItemId_Ljava_lang_String_ = JNINativeWrapper.CreateDelegate((Action<IntPtr, IntPtr, IntPtr>)n_SetItemId_Ljava_lang_String_);
            return cb_setItemId_Ljava_lang_String_;
        }

        /// <summary>
        /// Takes the Java argument without owning it and stores it through the virtual ItemId
        /// setter.
        /// </summary>
        static void n_SetItemId_Ljava_lang_String_(IntPtr jnienv, IntPtr native__this, IntPtr native_p0)
        {
            Com.Samsung.Android.Sdk.Iap.Lib.VO.VerificationVo __this = global::Java.Lang.Object.GetObject<Com.Samsung.Android.Sdk.Iap.Lib.VO.VerificationVo>(jnienv, native__this, JniHandleOwnership.DoNotTransfer);
            string p0 = JNIEnv.GetString(native_p0, JniHandleOwnership.DoNotTransfer);
            __this.ItemId = p0;
        }

        /// <summary>
        /// Same setter and getter structure as ItemDesc, bound to Java's setItemId and getItemId
        /// with the same signatures.
        /// </summary>
        public unsafe virtual string ItemId {
            [global::Android.Runtime.Register ("setItemId", "(Ljava/lang/String;)V", "GetSetItemId_Ljava_lang_String_Handler")]
            set {
                if (id_setItemId_Ljava_lang_String_ == IntPtr.Zero)
                    id_setItemId_Ljava_lang_String_ = JNIEnv.GetMethodID (class_ref, "setItemId", "(Ljava/lang/String;)V");
                // The local string reference is owned here and freed once Java has read it.
                IntPtr native_value = JNIEnv.NewString (value);
                try {
                    JNIEnv.CallVoidMethod (Handle, id_setItemId_Ljava_lang_String_, new JValue (native_value));
                } finally {
                    JNIEnv.DeleteLocalRef (native_value);
                }
            }
            [global::Android.Runtime.Register ("getItemId", "()Ljava/lang/String;", "GetGetItemIdHandler")]
            get {
                if (id_getItemId == IntPtr.Zero)
                    id_getItemId = JNIEnv.GetMethodID (class_ref, "getItemId", "()Ljava/lang/String;");
                try {
                    // A subclass instance takes the non-virtual branch, which calls the Java
                    // getItemId of this class directly and avoids dispatching back into the
                    // override.
                    if (((object) this).GetType () == ThresholdType)
                        return JNIEnv.GetString (JNIEnv.CallObjectMethod  (Handle, id_getItemId), JniHandleOwnership.TransferLocalRef);
                    else
                        return JNIEnv.GetString (JNIEnv.CallNonvirtualObjectMethod (Handle, ThresholdClass, JNIEnv.GetMethodID (ThresholdClass, "getItemId", "()Ljava/lang/String;")), JniHandleOwnership.TransferLocalRef);
                } finally {
                }
            }
        }

        /// <summary>
        /// Resolved on the first ItemId read and then shared by all instances.
        /// </summary>
        static IntPtr id_getItemId;

        /// <summary>
        /// Supplies the delegate that connects Java's getItemName on a subclass peer to
        /// n_GetItemName.
        /// </summary>
        static Delegate GetGetItemNameHandler()
        {
            if (cb_getItemName == null)
                cb_getItemName = JNINativeWrapper.CreateDelegate((Func<IntPtr, IntPtr, IntPtr>)n_GetItemName);
            return cb_getItemName;
        }

        /// <summary>
        /// Reads ItemName from the managed peer found for native__this and hands a new Java string
        /// back to Java.
        /// </summary>
        static IntPtr n_GetItemName(IntPtr jnienv, IntPtr native__this)
        {
            Com.Samsung.Android.Sdk.Iap.Lib.VO.VerificationVo __this = global::Java.Lang.Object.GetObject<Com.Samsung.Android.Sdk.Iap.Lib.VO.VerificationVo>(jnienv, native__this, JniHandleOwnership.DoNotTransfer);
            return JNIEnv.NewString (__this.ItemName);
        }

        static Delegate GetSetItemName_Ljava_lang_String_Handler()
        {
            if (cb_setItemName_Ljava_lang_String_ == null)
                cb_setItemName_Ljava_lang_String_ = JNINativeWrapper.CreateDelegate((Action<IntPtr, IntPtr, IntPtr>)n_SetItemName_Ljava_lang_String_);
            return cb_setItemName_Ljava_lang_String_;
        }

        /// <summary>
        /// Converts the incoming Java string without taking ownership and assigns it through
        /// ItemName, so subclass overrides take part.
        /// </summary>
        static void n_SetItemName_Ljava_lang_String_(IntPtr jnienv, IntPtr native__this, IntPtr native_p0)
        {
            Com.Samsung.Android.Sdk.Iap.Lib.VO.VerificationVo __this = global::Java.Lang.Object.GetObject<Com.Samsung.Android.Sdk.Iap.Lib.VO.VerificationVo>(jnienv, native__this, JniHandleOwnership.DoNotTransfer);
            string p0 = JNIEnv.GetString(native_p0, JniHandleOwnership.DoNotTransfer);
            __this.ItemName = p0;
        }

        /// <summary>
        /// Bound to Java's setItemName and getItemName. Values pass through as strings unchanged in
        /// both directions.
        /// </summary>
        public unsafe virtual string ItemName {
            [global::Android.Runtime.Register ("setItemName", "(Ljava/lang/String;)V", "GetSetItemName_Ljava_lang_String_Handler")]
            set {
                if (id_setItemName_Ljava_lang_String_ == IntPtr.Zero)
                    id_setItemName_Ljava_lang_String_ = JNIEnv.GetMethodID (class_ref, "setItemName", "(Ljava/lang/String;)V");
                // The local string reference is owned here and freed once Java has read it.
                IntPtr native_value = JNIEnv.NewString (value);
                try {
                    JNIEnv.CallVoidMethod (Handle, id_setItemName_Ljava_lang_String_, new JValue (native_value));
                } finally {
                    JNIEnv.DeleteLocalRef (native_value);
                }
            }
            [global::Android.Runtime.Register ("getItemName", "()Ljava/lang/String;", "GetGetItemNameHandler")]
            get {
                if (id_getItemName == IntPtr.Zero)
                    id_getItemName = JNIEnv.GetMethodID (class_ref, "getItemName", "()Ljava/lang/String;");
                try {
                    // Runtime type equal to ThresholdType takes the cached virtual call. Any
                    // subclass takes the non-virtual call against ThresholdClass with a fresh
                    // method-ID lookup.
                    if (((object) this).GetType () == ThresholdType)
                        return JNIEnv.GetString (JNIEnv.CallObjectMethod  (Handle, id_getItemName), JniHandleOwnership.TransferLocalRef);
                    else
                        return JNIEnv.GetString (JNIEnv.CallNonvirtualObjectMethod (Handle, ThresholdClass, JNIEnv.GetMethodID (ThresholdClass, "getItemName", "()Ljava/lang/String;")), JniHandleOwnership.TransferLocalRef);
                } finally {
                }
            }
        }

        /// <summary>
        /// Zero until the first ItemName read.
        /// </summary>
        static IntPtr id_getItemName;

        /// <summary>
        /// Returns the cached delegate that routes Java's getPaymentAmount to n_GetPaymentAmount,
        /// building it only on the first call.
        /// </summary>
        static Delegate GetGetPaymentAmountHandler()
        {
            if (cb_getPaymentAmount == null)
                cb_getPaymentAmount = JNINativeWrapper.CreateDelegate((Func<IntPtr, IntPtr, IntPtr>)n_GetPaymentAmount);
            return cb_getPaymentAmount;
        }

        /// <summary>
        /// The amount crosses JNI as a string. Whatever text the managed property returns is what
        /// Java receives, with no numeric conversion.
        /// </summary>
        static IntPtr n_GetPaymentAmount(IntPtr jnienv, IntPtr native__this)
        {
            Com.Samsung.Android.Sdk.Iap.Lib.VO.VerificationVo __this = global::Java.Lang.Object.GetObject<Com.Samsung.Android.Sdk.Iap.Lib.VO.VerificationVo>(jnienv, native__this, JniHandleOwnership.DoNotTransfer);
            return JNIEnv.NewString (__this.PaymentAmount);
        }

        static Delegate GetSetPaymentAmount_Ljava_lang_String_Handler()
        {
            if (cb_setPaymentAmount_Ljava_lang_String_ == null)
                cb_setPaymentAmount_Ljava_lang_String_ = JNINativeWrapper.CreateDelegate((Action<IntPtr, IntPtr, IntPtr>)n_SetPaymentAmount_Ljava_lang_String_);
            return cb_setPaymentAmount_Ljava_lang_String_;
        }

        /// <summary>
        /// Stores Java's argument through PaymentAmount as text. Nothing here parses or checks it
        /// as a number.
        /// </summary>
        static void n_SetPaymentAmount_Ljava_lang_String_(IntPtr jnienv, IntPtr native__this, IntPtr native_p0)
        {
            Com.Samsung.Android.Sdk.Iap.Lib.VO.VerificationVo __this = global::Java.Lang.Object.GetObject<Com.Samsung.Android.Sdk.Iap.Lib.VO.VerificationVo>(jnienv, native__this, JniHandleOwnership.DoNotTransfer);
            string p0 = JNIEnv.GetString(native_p0, JniHandleOwnership.DoNotTransfer);
            __this.PaymentAmount = p0;
        }

        /// <summary>
        /// Carries the payment amount as a Java String on both the get and set paths, matching the
        /// (Ljava/lang/String;)V and ()Ljava/lang/String; signatures.
        /// </summary>
        public unsafe virtual string PaymentAmount {
            [global::Android.Runtime.Register ("setPaymentAmount", "(Ljava/lang/String;)V", "GetSetPaymentAmount_Ljava_lang_String_Handler")]
            set {
                if (id_setPaymentAmount_Ljava_lang_String_ == IntPtr.Zero)
                    id_setPaymentAmount_Ljava_lang_String_ = JNIEnv.GetMethodID (class_ref, "setPaymentAmount", "(Ljava/lang/String;)V");
                // The local string reference is owned here and freed once Java has read it.
                IntPtr native_value = JNIEnv.NewString (value);
                try {
                    JNIEnv.CallVoidMethod (Handle, id_setPaymentAmount_Ljava_lang_String_, new JValue (native_value));
                } finally {
                    JNIEnv.DeleteLocalRef (native_value);
                }
            }
            [global::Android.Runtime.Register ("getPaymentAmount", "()Ljava/lang/String;", "GetGetPaymentAmountHandler")]
            get {
                if (id_getPaymentAmount == IntPtr.Zero)
                    id_getPaymentAmount = JNIEnv.GetMethodID (class_ref, "getPaymentAmount", "()Ljava/lang/String;");
                try {
                    // The same virtual or non-virtual choice as the other getters, so a subclass
                    // overriding PaymentAmount can still reach the Java value through base.
                    if (((object) this).GetType () == ThresholdType)
                        return JNIEnv.GetString (JNIEnv.CallObjectMethod  (Handle, id_getPaymentAmount), JniHandleOwnership.TransferLocalRef);
                    else
                        return JNIEnv.GetString (JNIEnv.CallNonvirtualObjectMethod (Handle, ThresholdClass, JNIEnv.GetMethodID (ThresholdClass, "getPaymentAmount", "()Ljava/lang/String;")), JniHandleOwnership.TransferLocalRef);
                } finally {
                }
            }
        }

        /// <summary>
        /// Method ID for getPaymentAmount, cached after the first read.
        /// </summary>
        static IntPtr id_getPaymentAmount;

        /// <summary>
        /// Builds the callback delegate for Java's getPaymentId on first use and keeps it in
        /// cb_getPaymentId.
        /// </summary>
        static Delegate GetGetPaymentIdHandler()
        {
            if (cb_getPaymentId == null)
                cb_getPaymentId = JNINativeWrapper.CreateDelegate((Func<IntPtr, IntPtr, IntPtr>)n_GetPaymentId);
            return cb_getPaymentId;
        }

        /// <summary>
        /// Entry from Java for getPaymentId. It reads the managed property and returns a new local
        /// Java string.
        /// </summary>
        static IntPtr n_GetPaymentId(IntPtr jnienv, IntPtr native__this)
        {
            Com.Samsung.Android.Sdk.Iap.Lib.VO.VerificationVo __this = global::Java.Lang.Object.GetObject<Com.Samsung.Android.Sdk.Iap.Lib.VO.VerificationVo>(jnienv, native__this, JniHandleOwnership.DoNotTransfer);
            return JNIEnv.NewString (__this.PaymentId);
        }

        static Delegate GetSetPaymentId_Ljava_lang_String_Handler()
        {
            if (cb_setPaymentId_Ljava_lang_String_ == null)
                cb_setPaymentId_Ljava_lang_String_ = JNINativeWrapper.CreateDelegate((Action<IntPtr, IntPtr, IntPtr>)n_SetPaymentId_Ljava_lang_String_);
            return cb_setPaymentId_Ljava_lang_String_;
        }

        /// <summary>
        /// Entry from Java for setPaymentId. It copies the argument and assigns it through the
        /// PaymentId property.
        /// </summary>
        static void n_SetPaymentId_Ljava_lang_String_(IntPtr jnienv, IntPtr native__this, IntPtr native_p0)
        {
            Com.Samsung.Android.Sdk.Iap.Lib.VO.VerificationVo __this = global::Java.Lang.Object.GetObject<Com.Samsung.Android.Sdk.Iap.Lib.VO.VerificationVo>(jnienv, native__this, JniHandleOwnership.DoNotTransfer);
            string p0 = JNIEnv.GetString(native_p0, JniHandleOwnership.DoNotTransfer);
            __this.PaymentId = p0;
        }

        /// <summary>
        /// Bound to Java's setPaymentId and getPaymentId with one String argument and a String
        /// result.
        /// </summary>
        public unsafe virtual string PaymentId {
            [global::Android.Runtime.Register ("setPaymentId", "(Ljava/lang/String;)V", "GetSetPaymentId_Ljava_lang_String_Handler")]
            set {
                if (id_setPaymentId_Ljava_lang_String_ == IntPtr.Zero)
                    id_setPaymentId_Ljava_lang_String_ = JNIEnv.GetMethodID (class_ref, "setPaymentId", "(Ljava/lang/String;)V");
                // The local string reference is owned here and freed once Java has read it.
                IntPtr native_value = JNIEnv.NewString (value);
                try {
                    JNIEnv.CallVoidMethod (Handle, id_setPaymentId_Ljava_lang_String_, new JValue (native_value));
                } finally {
                    JNIEnv.DeleteLocalRef (native_value);
                }
            }
            [global::Android.Runtime.Register ("getPaymentId", "()Ljava/lang/String;", "GetGetPaymentIdHandler")]
            get {
                if (id_getPaymentId == IntPtr.Zero)
                    id_getPaymentId = JNIEnv.GetMethodID (class_ref, "getPaymentId", "()Ljava/lang/String;");
                try {
                    // A plain VerificationVo takes the virtual branch. A subclass goes non-virtual
                    // to reach the Java getPaymentId without re-entering managed code.
                    if (((object) this).GetType () == ThresholdType)
                        return JNIEnv.GetString (JNIEnv.CallObjectMethod  (Handle, id_getPaymentId), JniHandleOwnership.TransferLocalRef);
                    else
                        return JNIEnv.GetString (JNIEnv.CallNonvirtualObjectMethod (Handle, ThresholdClass, JNIEnv.GetMethodID (ThresholdClass, "getPaymentId", "()Ljava/lang/String;")), JniHandleOwnership.TransferLocalRef);
                } finally {
                }
            }
        }

        /// <summary>
        /// Zero until the first PaymentId read, then reused.
        /// </summary>
        static IntPtr id_getPaymentId;

        /// <summary>
        /// Delegate source for Java's getPurchaseDate on subclass peers, created once.
        /// </summary>
        static Delegate GetGetPurchaseDateHandler()
        {
            if (cb_getPurchaseDate == null)
                cb_getPurchaseDate = JNINativeWrapper.CreateDelegate((Func<IntPtr, IntPtr, IntPtr>)n_GetPurchaseDate);
            return cb_getPurchaseDate;
        }

        /// <summary>
        /// The date crosses JNI as a string, so Java receives the managed text as-is with no date
        /// parsing.
        /// </summary>
        static IntPtr n_GetPurchaseDate(IntPtr jnienv, IntPtr native__this)
        {
            Com.Samsung.Android.Sdk.Iap.Lib.VO.VerificationVo __this = global::Java.Lang.Object.GetObject<Com.Samsung.Android.Sdk.Iap.Lib.VO.VerificationVo>(jnienv, native__this, JniHandleOwnership.DoNotTransfer);
            return JNIEnv.NewString (__this.PurchaseDate);
        }

        static Delegate GetSetPurchaseDate_Ljava_lang_String_Handler()
        {
            if (cb_setPurchaseDate_Ljava_lang_String_ == null)
                cb_setPurchaseDate_Ljava_lang_String_ = JNINativeWrapper.CreateDelegate((Action<IntPtr, IntPtr, IntPtr>)n_SetPurchaseDate_Ljava_lang_String_);
            return cb_setPurchaseDate_Ljava_lang_String_;
        }

        /// <summary>
        /// Copies Java's argument into a managed string and assigns it to PurchaseDate without
        /// interpreting it as a date.
        /// </summary>
        static void n_SetPurchaseDate_Ljava_lang_String_(IntPtr jnienv, IntPtr native__this, IntPtr native_p0)
        {
            Com.Samsung.Android.Sdk.Iap.Lib.VO.VerificationVo __this = global::Java.Lang.Object.GetObject<Com.Samsung.Android.Sdk.Iap.Lib.VO.VerificationVo>(jnienv, native__this, JniHandleOwnership.DoNotTransfer);
            string p0 = JNIEnv.GetString(native_p0, JniHandleOwnership.DoNotTransfer);
            __this.PurchaseDate = p0;
        }

        /// <summary>
        /// Carries the purchase date as a Java String. Any formatting or parsing is left to
        /// callers.
        /// </summary>
        public unsafe virtual string PurchaseDate {
            [global::Android.Runtime.Register ("setPurchaseDate", "(Ljava/lang/String;)V", "GetSetPurchaseDate_Ljava_lang_String_Handler")]
            set {
                if (id_setPurchaseDate_Ljava_lang_String_ == IntPtr.Zero)
                    id_setPurchaseDate_Ljava_lang_String_ = JNIEnv.GetMethodID (class_ref, "setPurchaseDate", "(Ljava/lang/String;)V");
                // The local string reference is owned here and freed once Java has read it.
                IntPtr native_value = JNIEnv.NewString (value);
                try {
                    JNIEnv.CallVoidMethod (Handle, id_setPurchaseDate_Ljava_lang_String_, new JValue (native_value));
                } finally {
                    JNIEnv.DeleteLocalRef (native_value);
                }
            }
            [global::Android.Runtime.Register ("getPurchaseDate", "()Ljava/lang/String;", "GetGetPurchaseDateHandler")]
            get {
                if (id_getPurchaseDate == IntPtr.Zero)
                    id_getPurchaseDate = JNIEnv.GetMethodID (class_ref, "getPurchaseDate", "()Ljava/lang/String;");
                try {
                    // The non-virtual branch for subclasses resolves getPurchaseDate against
                    // ThresholdClass on each call.
                    if (((object) this).GetType () == ThresholdType)
                        return JNIEnv.GetString (JNIEnv.CallObjectMethod  (Handle, id_getPurchaseDate), JniHandleOwnership.TransferLocalRef);
                    else
                        return JNIEnv.GetString (JNIEnv.CallNonvirtualObjectMethod (Handle, ThresholdClass, JNIEnv.GetMethodID (ThresholdClass, "getPurchaseDate", "()Ljava/lang/String;")), JniHandleOwnership.TransferLocalRef);
                } finally {
                }
            }
        }

        /// <summary>
        /// Cached ID for getPurchaseDate, filled on the first read.
        /// </summary>
        static IntPtr id_getPurchaseDate;

        /// <summary>
        /// Creates the delegate for Java's getStatus callback once and returns the cached one
        /// afterwards.
        /// </summary>
        static Delegate GetGetStatusHandler()
        {
            if (cb_getStatus == null)
                cb_getStatus = JNINativeWrapper.CreateDelegate((Func<IntPtr, IntPtr, IntPtr>)n_GetStatus);
            return cb_getStatus;
        }

        /// <summary>
        /// Java's getStatus on a subclass peer returns whatever the managed Status property yields,
        /// wrapped as a new Java string.
        /// </summary>
        static IntPtr n_GetStatus(IntPtr jnienv, IntPtr native__this)
        {
            Com.Samsung.Android.Sdk.Iap.Lib.VO.VerificationVo __this = global::Java.Lang.Object.GetObject<Com.Samsung.Android.Sdk.Iap.Lib.VO.VerificationVo>(jnienv, native__this, JniHandleOwnership.DoNotTransfer);
            return JNIEnv.NewString (__this.Status);
        }

        static Delegate GetSetStatus_Ljava_lang_String_Handler()
        {
            if (cb_setStatus_Ljava_lang_String_ == null)
                cb_setStatus_Ljava_lang_String_ = JNINativeWrapper.CreateDelegate((Action<IntPtr, IntPtr, IntPtr>)n_SetStatus_Ljava_lang_String_);
            return cb_setStatus_Ljava_lang_String_;
        }

        /// <summary>
        /// Assigns Java's string argument through the virtual Status setter after converting it
        /// without ownership.
        /// </summary>
        static void n_SetStatus_Ljava_lang_String_(IntPtr jnienv, IntPtr native__this, IntPtr native_p0)
        {
            Com.Samsung.Android.Sdk.Iap.Lib.VO.VerificationVo __this = global::Java.Lang.Object.GetObject<Com.Samsung.Android.Sdk.Iap.Lib.VO.VerificationVo>(jnienv, native__this, JniHandleOwnership.DoNotTransfer);
            string p0 = JNIEnv.GetString(native_p0, JniHandleOwnership.DoNotTransfer);
            __this.Status = p0;
        }

        /// <summary>
        /// Status is a free-form String on the Java side. No set of allowed values is enforced in
        /// either accessor.
        /// </summary>
        public unsafe virtual string Status {
            [global::Android.Runtime.Register ("setStatus", "(Ljava/lang/String;)V", "GetSetStatus_Ljava_lang_String_Handler")]
            set {
                if (id_setStatus_Ljava_lang_String_ == IntPtr.Zero)
                    id_setStatus_Ljava_lang_String_ = JNIEnv.GetMethodID (class_ref, "setStatus", "(Ljava/lang/String;)V");
                // The local string reference is owned here and freed once Java has read it.
                IntPtr native_value = JNIEnv.NewString (value);
                try {
                    JNIEnv.CallVoidMethod (Handle, id_setStatus_Ljava_lang_String_, new JValue (native_value));
                } finally {
                    JNIEnv.DeleteLocalRef (native_value);
                }
            }
            [global::Android.Runtime.Register ("getStatus", "()Ljava/lang/String;", "GetGetStatusHandler")]
            get {
                if (id_getStatus == IntPtr.Zero)
                    id_getStatus = JNIEnv.GetMethodID (class_ref, "getStatus", "()Ljava/lang/String;");
                try {
                    // Same dispatch split as the other getters. For example, a subclass overriding
                    // Status that calls base.Status lands in the Java getStatus directly.
                    if (((object) this).GetType () == ThresholdType)
                        return JNIEnv.GetString (JNIEnv.CallObjectMethod  (Handle, id_getStatus), JniHandleOwnership.TransferLocalRef);
                    else
                        return JNIEnv.GetString (JNIEnv.CallNonvirtualObjectMethod (Handle, ThresholdClass, JNIEnv.GetMethodID (ThresholdClass, "getStatus", "()Ljava/lang/String;")), JniHandleOwnership.TransferLocalRef);
                } finally {
                }
            }
        }

        /// <summary>
        /// Zero until Status is first read.
        /// </summary>
        static IntPtr id_getStatus;

        /// <summary>
        /// Supplies the delegate for Java's dump callback, built only on the first call.
        /// </summary>
        static Delegate GetDumpHandler()
        {
            if (cb_dump == null)
                cb_dump = JNINativeWrapper.CreateDelegate((Func<IntPtr, IntPtr, IntPtr>)n_Dump);
            return cb_dump;
        }

        /// <summary>
        /// Java's dump on a subclass peer returns the managed Dump() result, including any
        /// override, as a new Java string.
        /// </summary>
        static IntPtr n_Dump(IntPtr jnienv, IntPtr native__this)
        {
            Com.Samsung.Android.Sdk.Iap.Lib.VO.VerificationVo __this = global::Java.Lang.Object.GetObject<Com.Samsung.Android.Sdk.Iap.Lib.VO.VerificationVo>(jnienv, native__this, JniHandleOwnership.DoNotTransfer);
            return JNIEnv.NewString (__this.Dump ());
        }

        /// <summary>
        /// The signature ()Ljava/lang/String; means no arguments and a String result. The Register
        /// attribute names GetDumpHandler for the reverse path.
        /// </summary>
        [global::Android.Runtime.Register ("dump", "()Ljava/lang/String;", "GetDumpHandler")]
        public unsafe virtual string Dump ()
        {
            if (id_dump == IntPtr.Zero)
                id_dump = JNIEnv.GetMethodID (class_ref, "dump", "()Ljava/lang/String;");
            try {
                // Follows the getter pattern: a cached virtual call for an exact VerificationVo, a
                // per-call non-virtual lookup for subclasses, and TransferLocalRef so the returned
                // reference is freed after conversion.
                if (((object) this).GetType () == ThresholdType)
                    return JNIEnv.GetString (JNIEnv.CallObjectMethod  (Handle, id_dump), JniHandleOwnership.TransferLocalRef);
                else
                    return JNIEnv.GetString (JNIEnv.CallNonvirtualObjectMethod (Handle, ThresholdClass, JNIEnv.GetMethodID (ThresholdClass, "dump", "()Ljava/lang/String;")), JniHandleOwnership.TransferLocalRef);
            } finally {
            }
        }

        /// <summary>
        /// Method ID for dump, resolved against class_ref on the first Dump call and shared by all
        /// instances.
        /// </summary>
        static IntPtr id_dump;
    }
}
