using System;
using Android.Runtime;

namespace Com.Samsung.Android.Sdk.Iap.Lib.VO
{
    /// <summary>
    /// Binds the Java base of the store's value objects (ItemVo, PurchaseVo, InboxVo): the fields
    /// every item record carries, its id, its price as a number and as the store's display
    /// string, and the currency. The values are read from the Java object on each access.
    /// </summary>
    [Register("com/samsung/android/sdk/iap/lib/vo/BaseVo", DoNotGenerateAcw = true)]
    public partial class BaseVo : global::Java.Lang.Object
    {
        internal static IntPtr java_class_handle;

        private static IntPtr id_getItemId;
        private static IntPtr id_getItemPrice;
        private static IntPtr id_getItemPriceString;
        private static IntPtr id_getCurrencyUnit;
        private static IntPtr id_getCurrencyCode;

        /// <summary>
        /// The runtime uses this constructor when it wraps an existing Java instance; transfer
        /// decides whether this wrapper takes over the JNI reference.
        /// </summary>
        protected BaseVo(IntPtr javaReference, JniHandleOwnership transfer) : base(javaReference, transfer)
        {
        }

        internal static IntPtr class_ref
        {
            get { return JNIEnv.FindClass("com/samsung/android/sdk/iap/lib/vo/BaseVo", ref java_class_handle); }
        }

        protected override IntPtr ThresholdClass
        {
            get { return class_ref; }
        }

        protected override Type ThresholdType
        {
            get { return typeof(BaseVo); }
        }

        public virtual string ItemId
        {
            [Register("getItemId", "()Ljava/lang/String;", "GetGetItemIdHandler")]
            get
            {
                if (id_getItemId == IntPtr.Zero) id_getItemId = JNIEnv.GetMethodID(class_ref, "getItemId", "()Ljava/lang/String;");
                try
                {
                    // A managed subclass takes the nonvirtual branch, so an override reading base
                    // does not come back into itself.
                    if (GetType() == ThresholdType)
                        return JNIEnv.GetString(JNIEnv.CallObjectMethod(Handle, id_getItemId), JniHandleOwnership.TransferLocalRef);
                    else
                        return JNIEnv.GetString(JNIEnv.CallNonvirtualObjectMethod(Handle, ThresholdClass, JNIEnv.GetMethodID(ThresholdClass, "getItemId", "()Ljava/lang/String;")), JniHandleOwnership.TransferLocalRef);
                }
                finally
                {
                }
            }
        }

        /// <summary>
        /// The price as a boxed Java double (java.lang.Double), null when the record has none.
        /// </summary>
        public virtual global::Java.Lang.Double ItemPrice
        {
            [Register("getItemPrice", "()Ljava/lang/Double;", "GetGetItemPriceHandler")]
            get
            {
                if (id_getItemPrice == IntPtr.Zero) id_getItemPrice = JNIEnv.GetMethodID(class_ref, "getItemPrice", "()Ljava/lang/Double;");
                try
                {
                    if (GetType() == ThresholdType)
                        return Java.Lang.Object.GetObject<global::Java.Lang.Double>(JNIEnv.CallObjectMethod(Handle, id_getItemPrice), JniHandleOwnership.TransferLocalRef);
                    else
                        return Java.Lang.Object.GetObject<global::Java.Lang.Double>(JNIEnv.CallNonvirtualObjectMethod(Handle, ThresholdClass, JNIEnv.GetMethodID(ThresholdClass, "getItemPrice", "()Ljava/lang/Double;")), JniHandleOwnership.TransferLocalRef);
                }
                finally
                {
                }
            }
        }

        /// <summary>
        /// The price as the store formats it for display, with its currency sign.
        /// </summary>
        public virtual string ItemPriceString
        {
            [Register("getItemPriceString", "()Ljava/lang/String;", "GetGetItemPriceStringHandler")]
            get
            {
                if (id_getItemPriceString == IntPtr.Zero) id_getItemPriceString = JNIEnv.GetMethodID(class_ref, "getItemPriceString", "()Ljava/lang/String;");
                try
                {
                    if (GetType() == ThresholdType)
                        return JNIEnv.GetString(JNIEnv.CallObjectMethod(Handle, id_getItemPriceString), JniHandleOwnership.TransferLocalRef);
                    else
                        return JNIEnv.GetString(JNIEnv.CallNonvirtualObjectMethod(Handle, ThresholdClass, JNIEnv.GetMethodID(ThresholdClass, "getItemPriceString", "()Ljava/lang/String;")), JniHandleOwnership.TransferLocalRef);
                }
                finally
                {
                }
            }
        }

        public virtual string CurrencyUnit
        {
            [Register("getCurrencyUnit", "()Ljava/lang/String;", "GetGetCurrencyUnitHandler")]
            get
            {
                if (id_getCurrencyUnit == IntPtr.Zero) id_getCurrencyUnit = JNIEnv.GetMethodID(class_ref, "getCurrencyUnit", "()Ljava/lang/String;");
                try
                {
                    if (GetType() == ThresholdType)
                        return JNIEnv.GetString(JNIEnv.CallObjectMethod(Handle, id_getCurrencyUnit), JniHandleOwnership.TransferLocalRef);
                    else
                        return JNIEnv.GetString(JNIEnv.CallNonvirtualObjectMethod(Handle, ThresholdClass, JNIEnv.GetMethodID(ThresholdClass, "getCurrencyUnit", "()Ljava/lang/String;")), JniHandleOwnership.TransferLocalRef);
                }
                finally
                {
                }
            }
        }

        public virtual string CurrencyCode
        {
            [Register("getCurrencyCode", "()Ljava/lang/String;", "GetGetCurrencyCodeHandler")]
            get
            {
                if (id_getCurrencyCode == IntPtr.Zero) id_getCurrencyCode = JNIEnv.GetMethodID(class_ref, "getCurrencyCode", "()Ljava/lang/String;");
                try
                {
                    if (GetType() == ThresholdType)
                        return JNIEnv.GetString(JNIEnv.CallObjectMethod(Handle, id_getCurrencyCode), JniHandleOwnership.TransferLocalRef);
                    else
                        return JNIEnv.GetString(JNIEnv.CallNonvirtualObjectMethod(Handle, ThresholdClass, JNIEnv.GetMethodID(ThresholdClass, "getCurrencyCode", "()Ljava/lang/String;")), JniHandleOwnership.TransferLocalRef);
                }
                finally
                {
                }
            }
        }
    }
}
