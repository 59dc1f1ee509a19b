/*
 * Exposes a Java analytics class and its two nested Java enums to managed Android code through raw
 * JNI calls. Members get the Java class through class_ref and cache each method or field ID in a
 * static that starts at zero, so only the first use pays for the lookup. The static tracking
 * methods turn seven managed strings into local Java strings, call Java, then delete those
 * references. The instance method chooses virtual or nonvirtual dispatch from the managed runtime
 * type, and its connector lets Java reach a managed override. The enum wrappers read and write
 * static enum fields and wrap valueOf and values.
 */
using Com.Chartboost.Sdk.Tracking;
using System;
using System.Security;
using Android.Runtime;

namespace Com.Chartboost.Sdk.Tracking {
    /// <summary>
    /// Binds this managed type to the existing Java class of the same JNI name. DoNotGenerateAcw
    /// stops the build from generating a Java callable wrapper for it, so the Java class itself has
    /// to be present at runtime.
    /// </summary>
    [Register("com/chartboost/sdk/Tracking/CBAnalytics", DoNotGenerateAcw=true)]
    public class CBAnalytics : Java.Lang.Object {
        /// <summary>
        /// Cache for the Java class reference; `new` hides the base field so this class keeps its
        /// own slot. It is zero until the first class_ref read, when FindClass fills it through the
        /// ref argument.
        /// </summary>
        internal  new static IntPtr java_class_handle;
        internal static IntPtr class_ref {
            get {
                // Passing the field by ref lets FindClass resolve the class name once and return
                // the stored handle on later reads.
                return JNIEnv.FindClass ("com/chartboost/sdk/Tracking/CBAnalytics", ref java_class_handle);
            }
        }

        /// <summary>
        /// ThresholdClass and ThresholdType tell the base wrapper, and TrackInAppPurchaseEvent
        /// below, which Java class and which managed type this binding stands for.
        /// </summary>
        protected override IntPtr ThresholdClass {
            get { return class_ref; }
        }

        protected override Type ThresholdType {
            get { return typeof (CBAnalytics); }
        }

        /// <summary>
        /// Wraps an existing Java reference; transfer says whether the wrapper takes over the JNI
        /// handle or leaves it with the caller.
        /// </summary>
        protected CBAnalytics (IntPtr javaReference, JniHandleOwnership transfer) : 
                base (javaReference, transfer)
        {
        }
        
        /// <summary>
        /// Method ID for this static tracking call, zero until first use, then reused by every
        /// later call.
        /// </summary>
        static IntPtr id_trackInAppAmazonStorePurchaseEvent_Ljava_lang_String_Ljava_lang_String_Ljava_lang_String_Ljava_lang_String_Ljava_lang_String_Ljava_lang_String_Ljava_lang_String_;
        [Register ("trackInAppAmazonStorePurchaseEvent", "(Ljava/lang/String;Ljava/lang/String;Ljava/lang/String;Ljava/lang/String;Ljava/lang/String;Ljava/lang/String;Ljava/lang/String;)V", "")]
        public static unsafe void TrackInAppAmazonStorePurchaseEvent (string p0, string p1, string p2, string p3, string p4, string p5, string p6)
        {
            // The JNI signature string must match the Java method exactly: seven String parameters
            // and a void return. A mismatch makes the lookup fail on the first call rather than at
            // compile time.
            if (id_trackInAppAmazonStorePurchaseEvent_Ljava_lang_String_Ljava_lang_String_Ljava_lang_String_Ljava_lang_String_Ljava_lang_String_Ljava_lang_String_Ljava_lang_String_ == IntPtr.Zero)
                id_trackInAppAmazonStorePurchaseEvent_Ljava_lang_String_Ljava_lang_String_Ljava_lang_String_Ljava_lang_String_Ljava_lang_String_Ljava_lang_String_Ljava_lang_String_ = JNIEnv.GetStaticMethodID (class_ref, "trackInAppAmazonStorePurchaseEvent", "(Ljava/lang/String;Ljava/lang/String;Ljava/lang/String;Ljava/lang/String;Ljava/lang/String;Ljava/lang/String;Ljava/lang/String;)V");
            // Each managed string becomes a new JNI local reference that this method owns and must
            // release after the call.
            IntPtr native_p0 = JNIEnv.NewString (p0);
            IntPtr native_p1 = JNIEnv.NewString (p1);
            IntPtr native_p2 = JNIEnv.NewString (p2);
            IntPtr native_p3 = JNIEnv.NewString (p3);
            IntPtr native_p4 = JNIEnv.NewString (p4);
            IntPtr native_p5 = JNIEnv.NewString (p5);
            IntPtr native_p6 = JNIEnv.NewString (p6);
            // Arguments go in signature order, p0 through p6, each handle wrapped in a JValue.
            // Because all seven share the String type, swapping two would silently pass values to
            // the wrong Java parameters.
            JNIEnv.CallStaticVoidMethod (class_ref, id_trackInAppAmazonStorePurchaseEvent_Ljava_lang_String_Ljava_lang_String_Ljava_lang_String_Ljava_lang_String_Ljava_lang_String_Ljava_lang_String_Ljava_lang_String_, new JValue (native_p0), new JValue (native_p1), new JValue (native_p2), new JValue (native_p3), new JValue (native_p4), new JValue (native_p5), new JValue (native_p6));
            // Local references otherwise stay alive until the native frame returns, and the JNI
            // local reference table is limited, so repeated calls from one frame could exhaust it.
            // Deleting all seven here leaves no references behind from each call.
            JNIEnv.DeleteLocalRef (native_p0);
            JNIEnv.DeleteLocalRef (native_p1);
            JNIEnv.DeleteLocalRef (native_p2);
            JNIEnv.DeleteLocalRef (native_p3);
            JNIEnv.DeleteLocalRef (native_p4);
            JNIEnv.DeleteLocalRef (native_p5);
            JNIEnv.DeleteLocalRef (native_p6);
        }

        /// <summary>
        /// Same cached-ID pattern as the first store method. This ID is kept separately because it
        /// names a different Java method, even though the signature is the same.
        /// </summary>
        static IntPtr id_trackInAppGooglePlayPurchaseEvent_Ljava_lang_String_Ljava_lang_String_Ljava_lang_String_Ljava_lang_String_Ljava_lang_String_Ljava_lang_String_Ljava_lang_String_;
        [Register ("trackInAppGooglePlayPurchaseEvent", "(Ljava/lang/String;Ljava/lang/String;Ljava/lang/String;Ljava/lang/String;Ljava/lang/String;Ljava/lang/String;Ljava/lang/String;)V", "")]
        public static unsafe void TrackInAppGooglePlayPurchaseEvent (string p0, string p1, string p2, string p3, string p4, string p5, string p6)
        {
            if (id_trackInAppGooglePlayPurchaseEvent_Ljava_lang_String_Ljava_lang_String_Ljava_lang_String_Ljava_lang_String_Ljava_lang_String_Ljava_lang_String_Ljava_lang_String_ == IntPtr.Zero)
                id_trackInAppGooglePlayPurchaseEvent_Ljava_lang_String_Ljava_lang_String_Ljava_lang_String_Ljava_lang_String_Ljava_lang_String_Ljava_lang_String_Ljava_lang_String_ = JNIEnv.GetStaticMethodID (class_ref, "trackInAppGooglePlayPurchaseEvent", "(Ljava/lang/String;Ljava/lang/String;Ljava/lang/String;Ljava/lang/String;Ljava/lang/String;Ljava/lang/String;Ljava/lang/String;)V");
            // As above, seven local string references are created here and released after the
            // call.
            IntPtr native_p0 = JNIEnv.NewString (p0);
            IntPtr native_p1 = JNIEnv.NewString (p1);
            IntPtr native_p2 = JNIEnv.NewString (p2);
            IntPtr native_p3 = JNIEnv.NewString (p3);
            IntPtr native_p4 = JNIEnv.NewString (p4);
            IntPtr native_p5 = JNIEnv.NewString (p5);
            IntPtr native_p6 = JNIEnv.NewString (p6);
            JNIEnv.CallStaticVoidMethod (class_ref, id_trackInAppGooglePlayPurchaseEvent_Ljava_lang_String_Ljava_lang_String_Ljava_lang_String_Ljava_lang_String_Ljava_lang_String_Ljava_lang_String_Ljava_lang_String_, new JValue (native_p0), new JValue (native_p1), new JValue (native_p2), new JValue (native_p3), new JValue (native_p4), new JValue (native_p5), new JValue (native_p6));
            JNIEnv.DeleteLocalRef (native_p0);
            JNIEnv.DeleteLocalRef (native_p1);
            JNIEnv.DeleteLocalRef (native_p2);
            JNIEnv.DeleteLocalRef (native_p3);
            JNIEnv.DeleteLocalRef (native_p4);
            JNIEnv.DeleteLocalRef (native_p5);
            JNIEnv.DeleteLocalRef (native_p6);
        }


        /// <summary>
        /// Holds the connector delegate once it is built, so the runtime gets the same instance on
        /// every registration.
        /// </summary>
        static Delegate cb_trackInAppPurchaseEvent_Ljava_util_EnumMap_Lcom_chartboost_sdk_Tracking_CBAnalytics_CBIAPType_;
#pragma warning disable 0169
        /// <summary>
        /// Connector named by the third argument of the Register attribute on
        /// TrackInAppPurchaseEvent. The runtime looks it up by that name when a managed subclass
        /// overrides the method, which is why the unused-member warning is suppressed around it. It
        /// builds the delegate to n_TrackInAppPurchaseEvent once, through
        /// JNINativeWrapper.CreateDelegate.
        /// </summary>
        static Delegate GetTrackInAppPurchaseEvent_Ljava_util_EnumMap_Lcom_chartboost_sdk_Tracking_CBAnalytics_CBIAPType_Handler ()
        {
            if (cb_trackInAppPurchaseEvent_Ljava_util_EnumMap_Lcom_chartboost_sdk_Tracking_CBAnalytics_CBIAPType_ == null)
                cb_trackInAppPurchaseEvent_Ljava_util_EnumMap_Lcom_chartboost_sdk_Tracking_CBAnalytics_CBIAPType_ = JNINativeWrapper.CreateDelegate ((Action<IntPtr, IntPtr, IntPtr, IntPtr>) n_TrackInAppPurchaseEvent_Ljava_util_EnumMap_Lcom_chartboost_sdk_Tracking_CBAnalytics_CBIAPType_);
            return cb_trackInAppPurchaseEvent_Ljava_util_EnumMap_Lcom_chartboost_sdk_Tracking_CBAnalytics_CBIAPType_;
        }

        /// <summary>
        /// Entry point for Java calling an overridden trackInAppPurchaseEvent. It maps the raw JNI
        /// handles for the receiver and both arguments to managed wrappers, then makes a virtual
        /// managed call so the subclass override runs.
        /// </summary>
        static void n_TrackInAppPurchaseEvent_Ljava_util_EnumMap_Lcom_chartboost_sdk_Tracking_CBAnalytics_CBIAPType_ (IntPtr jnienv, IntPtr native__this, IntPtr native_p0, IntPtr native_p1)
        {
            CBAnalytics __this = GetObject<CBAnalytics> (jnienv, native__this, JniHandleOwnership.DoNotTransfer);
            // DoNotTransfer is used because these references belong to the calling Java frame; the
            // wrappers must not release them.
            Java.Util.EnumMap p0 = GetObject<Java.Util.EnumMap> (native_p0, JniHandleOwnership.DoNotTransfer);
            Com.Chartboost.Sdk.Tracking.CBAnalytics.CBIAPType p1 = GetObject<Com.Chartboost.Sdk.Tracking.CBAnalytics.CBIAPType> (native_p1, JniHandleOwnership.DoNotTransfer);
            __this.TrackInAppPurchaseEvent (p0, p1);
        }
#pragma warning restore 0169

        /// <summary>
        /// Instance method ID. It is resolved with GetMethodID rather than GetStaticMethodID
        /// because trackInAppPurchaseEvent is called on an object.
        /// </summary>
        static IntPtr id_trackInAppPurchaseEvent_Ljava_util_EnumMap_Lcom_chartboost_sdk_Tracking_CBAnalytics_CBIAPType_;
        [Register ("trackInAppPurchaseEvent", "(Ljava/util/EnumMap;Lcom/chartboost/sdk/Tracking/CBAnalytics$CBIAPType;)V", "GetTrackInAppPurchaseEvent_Ljava_util_EnumMap_Lcom_chartboost_sdk_Tracking_CBAnalytics_CBIAPType_Handler")]
        public virtual unsafe void TrackInAppPurchaseEvent (Java.Util.EnumMap p0, Com.Chartboost.Sdk.Tracking.CBAnalytics.CBIAPType p1)
        {
            if (id_trackInAppPurchaseEvent_Ljava_util_EnumMap_Lcom_chartboost_sdk_Tracking_CBAnalytics_CBIAPType_ == IntPtr.Zero)
                id_trackInAppPurchaseEvent_Ljava_util_EnumMap_Lcom_chartboost_sdk_Tracking_CBAnalytics_CBIAPType_ = JNIEnv.GetMethodID (class_ref, "trackInAppPurchaseEvent", "(Ljava/util/EnumMap;Lcom/chartboost/sdk/Tracking/CBAnalytics$CBIAPType;)V");
            try {

                // An exact CBAnalytics gets a normal virtual JNI call. For a managed subclass, the
                // Java object may route that virtual call back into the managed override, so a
                // subclass calling base.TrackInAppPurchaseEvent would recurse without end. The
                // nonvirtual call instead runs the Java implementation of ThresholdClass directly.
                // This branch looks up the method ID on every call rather than using the cached
                // one.
                if (GetType () == ThresholdType)
                    JNIEnv.CallVoidMethod (this.Handle,  id_trackInAppPurchaseEvent_Ljava_util_EnumMap_Lcom_chartboost_sdk_Tracking_CBAnalytics_CBIAPType_, new JValue (p0), new JValue (p1));
                else
                    JNIEnv.CallNonvirtualVoidMethod  (this.Handle, ThresholdClass, JNIEnv.GetMethodID (ThresholdClass, "trackInAppPurchaseEvent", "(Ljava/util/EnumMap;Lcom/chartboost/sdk/Tracking/CBAnalytics$CBIAPType;)V"), new JValue (p0), new JValue (p1));
            } finally {
            }
        }

        /// <summary>
        /// Wraps a Java enum nested in the analytics class. Each Java constant becomes a static
        /// property that reads the Java static field on demand.
        /// </summary>
        [Register ("com/chartboost/sdk/Tracking/CBAnalytics$CBIAPPurchaseInfo", DoNotGenerateAcw=true)]
        public sealed class CBIAPPurchaseInfo : Java.Lang.Enum {
            /// <summary>
            /// One cached field ID per constant, zero until that property is first read or written.
            /// </summary>
            static IntPtr AMAZON_PURCHASE_TOKEN_jfieldId;
            static IntPtr AMAZON_USER_ID_jfieldId;
            static IntPtr GOOGLE_PURCHASE_DATA_jfieldId;
            static IntPtr GOOGLE_PURCHASE_SIGNATURE_jfieldId;
            static IntPtr PRODUCT_CURRENCY_CODE_jfieldId;
            static IntPtr PRODUCT_DESCRIPTION_jfieldId;
            static IntPtr PRODUCT_ID_jfieldId;
            static IntPtr PRODUCT_PRICE_jfieldId;
            static IntPtr PRODUCT_TITLE_jfieldId;

            internal new static IntPtr java_class_handle;
            internal static IntPtr class_ref {
                get {
                    return JNIEnv.FindClass ("com/chartboost/sdk/Tracking/CBAnalytics$CBIAPPurchaseInfo", ref java_class_handle);
                }
            }

            protected override IntPtr ThresholdClass {
                get { return class_ref; }
            }

            protected override Type ThresholdType {
                get { return typeof (CBIAPPurchaseInfo); }
            }

            internal CBIAPPurchaseInfo (IntPtr javaReference, JniHandleOwnership transfer) : 
                    base (javaReference, transfer)
            {
            }

            /// <summary>
            /// Shared by every property. It resolves the named static field once, using this enum's
            /// own type as the field signature, and stores the ID back through ref into that
            /// property's slot.
            /// </summary>
            static IntPtr FieldId (ref IntPtr fieldId, string name)
            {
                if (fieldId == IntPtr.Zero)
                    fieldId = JNIEnv.GetStaticFieldID (class_ref, name, "Lcom/chartboost/sdk/Tracking/CBAnalytics$CBIAPPurchaseInfo;");
                return fieldId;
            }

            /// <summary>
            /// TransferLocalRef hands the local reference from GetStaticObjectField to the returned
            /// wrapper, so no DeleteLocalRef is needed here.
            /// </summary>
            static CBIAPPurchaseInfo GetField (ref IntPtr fieldId, string name)
            {
                IntPtr __ret = JNIEnv.GetStaticObjectField (class_ref, FieldId (ref fieldId, name));
                return GetObject<CBIAPPurchaseInfo> (__ret, JniHandleOwnership.TransferLocalRef);
            }

            /// <summary>
            /// The temporary local reference for value is deleted once SetStaticField has stored
            /// it, since the Java field holds its own reference from then on.
            /// </summary>
            static void SetField (ref IntPtr fieldId, string name, CBIAPPurchaseInfo value)
            {
                IntPtr native_value = JNIEnv.ToLocalJniHandle (value);
                JNIEnv.SetStaticField (class_ref, FieldId (ref fieldId, name), native_value);
                JNIEnv.DeleteLocalRef (native_value);
            }

            /// <summary>
            /// Each read goes through JNI again; the property caches only the field ID, not the
            /// constant wrapper.
            /// </summary>
            [Register ("AMAZON_PURCHASE_TOKEN")]
            public static CBIAPPurchaseInfo AmazonPurchaseToken {
                get { return GetField (ref AMAZON_PURCHASE_TOKEN_jfieldId, "AMAZON_PURCHASE_TOKEN"); }
                set { SetField (ref AMAZON_PURCHASE_TOKEN_jfieldId, "AMAZON_PURCHASE_TOKEN", value); }
            }

            [Register ("AMAZON_USER_ID")]
            public static CBIAPPurchaseInfo AmazonUserId {
                get { return GetField (ref AMAZON_USER_ID_jfieldId, "AMAZON_USER_ID"); }
                set { SetField (ref AMAZON_USER_ID_jfieldId, "AMAZON_USER_ID", value); }
            }

            [Register ("GOOGLE_PURCHASE_DATA")]
            public static CBIAPPurchaseInfo GooglePurchaseData {
                get { return GetField (ref GOOGLE_PURCHASE_DATA_jfieldId, "GOOGLE_PURCHASE_DATA"); }
                set { SetField (ref GOOGLE_PURCHASE_DATA_jfieldId, "GOOGLE_PURCHASE_DATA", value); }
            }

            [Register ("GOOGLE_PURCHASE_SIGNATURE")]
            public static CBIAPPurchaseInfo GooglePurchaseSignature {
                get { return GetField (ref GOOGLE_PURCHASE_SIGNATURE_jfieldId, "GOOGLE_PURCHASE_SIGNATURE"); }
                set { SetField (ref GOOGLE_PURCHASE_SIGNATURE_jfieldId, "GOOGLE_PURCHASE_SIGNATURE", value); }
            }

            [Register ("PRODUCT_CURRENCY_CODE")]
            public static CBIAPPurchaseInfo ProductCurrencyCode {
                get { return GetField (ref PRODUCT_CURRENCY_CODE_jfieldId, "PRODUCT_CURRENCY_CODE"); }
                set { SetField (ref PRODUCT_CURRENCY_CODE_jfieldId, "PRODUCT_CURRENCY_CODE", value); }
            }

            [Register ("PRODUCT_DESCRIPTION")]
            public static CBIAPPurchaseInfo ProductDescription {
                get { return GetField (ref PRODUCT_DESCRIPTION_jfieldId, "PRODUCT_DESCRIPTION"); }
                set { SetField (ref PRODUCT_DESCRIPTION_jfieldId, "PRODUCT_DESCRIPTION", value); }
            }

            [Register ("PRODUCT_ID")]
            public static CBIAPPurchaseInfo ProductId {
                get { return GetField (ref PRODUCT_ID_jfieldId, "PRODUCT_ID"); }
                set { SetField (ref PRODUCT_ID_jfieldId, "PRODUCT_ID", value); }
            }

            [Register ("PRODUCT_PRICE")]
            public static CBIAPPurchaseInfo ProductPrice {
                get { return GetField (ref PRODUCT_PRICE_jfieldId, "PRODUCT_PRICE"); }
                set { SetField (ref PRODUCT_PRICE_jfieldId, "PRODUCT_PRICE", value); }
            }

            [Register ("PRODUCT_TITLE")]
            public static CBIAPPurchaseInfo ProductTitle {
                get { return GetField (ref PRODUCT_TITLE_jfieldId, "PRODUCT_TITLE"); }
                set { SetField (ref PRODUCT_TITLE_jfieldId, "PRODUCT_TITLE", value); }
            }

            /// <summary>
            /// Cached ID for the Java enum's static valueOf.
            /// </summary>
            static IntPtr id_valueOf_Ljava_lang_String_;
            [Register ("valueOf", "(Ljava/lang/String;)Lcom/chartboost/sdk/Tracking/CBAnalytics$CBIAPPurchaseInfo;", "")]
            public static CBIAPPurchaseInfo ValueOf (string p0)
            {
                if (id_valueOf_Ljava_lang_String_ == IntPtr.Zero)
                    id_valueOf_Ljava_lang_String_ = JNIEnv.GetStaticMethodID (class_ref, "valueOf", "(Ljava/lang/String;)Lcom/chartboost/sdk/Tracking/CBAnalytics$CBIAPPurchaseInfo;");
                // The name argument is a local reference released after the call, while the
                // result's reference passes to the wrapper. A name that matches no constant makes
                // Java's valueOf throw.
                IntPtr native_p0 = JNIEnv.NewString (p0);
                CBIAPPurchaseInfo __ret = GetObject<CBIAPPurchaseInfo> (JNIEnv.CallStaticObjectMethod (class_ref, id_valueOf_Ljava_lang_String_, new JValue (native_p0)), JniHandleOwnership.TransferLocalRef);
                JNIEnv.DeleteLocalRef (native_p0);
                return __ret;
            }

            /// <summary>
            /// Cached ID for the Java enum's static values method.
            /// </summary>
            static IntPtr id_values;
            [Register ("values", "()[Lcom/chartboost/sdk/Tracking/CBAnalytics$CBIAPPurchaseInfo;", "")]
            public static CBIAPPurchaseInfo[] Values ()
            {
                if (id_values == IntPtr.Zero)
                    id_values = JNIEnv.GetStaticMethodID (class_ref, "values", "()[Lcom/chartboost/sdk/Tracking/CBAnalytics$CBIAPPurchaseInfo;");
                // GetArray copies the Java array into a managed array of wrappers and takes
                // ownership of the array's local reference. Elements follow Java's declaration
                // order.
                return (CBIAPPurchaseInfo[]) JNIEnv.GetArray (JNIEnv.CallStaticObjectMethod (class_ref, id_values), JniHandleOwnership.TransferLocalRef, typeof (CBIAPPurchaseInfo));
            }
        }

        /// <summary>
        /// Same enum-wrapper pattern, with two constants. Instances of this type are the second
        /// argument of TrackInAppPurchaseEvent.
        /// </summary>
        [Register ("com/chartboost/sdk/Tracking/CBAnalytics$CBIAPType", DoNotGenerateAcw=true)]
        public sealed class CBIAPType : Java.Lang.Enum {
            /// <summary>
            /// Field ID caches for the two constants, filled on first access.
            /// </summary>
            static IntPtr AMAZON_jfieldId;
            static IntPtr GOOGLE_PLAY_jfieldId;

            internal new static IntPtr java_class_handle;
            internal static IntPtr class_ref {
                get {
                    return JNIEnv.FindClass ("com/chartboost/sdk/Tracking/CBAnalytics$CBIAPType", ref java_class_handle);
                }
            }

            protected override IntPtr ThresholdClass {
                get { return class_ref; }
            }

            protected override Type ThresholdType {
                get { return typeof (CBIAPType); }
            }

            internal CBIAPType (IntPtr javaReference, JniHandleOwnership transfer) : 
                    base (javaReference, transfer)
            {
            }

            /// <summary>
            /// Works like the other FieldId, but the field signature names this enum type; reusing
            /// the other enum's signature would make the lookups fail.
            /// </summary>
            static IntPtr FieldId (ref IntPtr fieldId, string name)
            {
                if (fieldId == IntPtr.Zero)
                    fieldId = JNIEnv.GetStaticFieldID (class_ref, name, "Lcom/chartboost/sdk/Tracking/CBAnalytics$CBIAPType;");
                return fieldId;
            }

            /// <summary>
            /// The returned wrapper owns the local reference from the field read.
            /// </summary>
            static CBIAPType GetField (ref IntPtr fieldId, string name)
            {
                IntPtr __ret = JNIEnv.GetStaticObjectField (class_ref, FieldId (ref fieldId, name));
                return GetObject<CBIAPType> (__ret, JniHandleOwnership.TransferLocalRef);
            }

            /// <summary>
            /// The local handle for value lives only across the SetStaticField call.
            /// </summary>
            static void SetField (ref IntPtr fieldId, string name, CBIAPType value)
            {
                IntPtr native_value = JNIEnv.ToLocalJniHandle (value);
                JNIEnv.SetStaticField (class_ref, FieldId (ref fieldId, name), native_value);
                JNIEnv.DeleteLocalRef (native_value);
            }

            /// <summary>
            /// Each access rereads the Java field through the shared GetField helper.
            /// </summary>
            [Register ("AMAZON")]
            public static CBIAPType Amazon {
                get { return GetField (ref AMAZON_jfieldId, "AMAZON"); }
                set { SetField (ref AMAZON_jfieldId, "AMAZON", value); }
            }

            [Register ("GOOGLE_PLAY")]
            public static CBIAPType GooglePlay {
                get { return GetField (ref GOOGLE_PLAY_jfieldId, "GOOGLE_PLAY"); }
                set { SetField (ref GOOGLE_PLAY_jfieldId, "GOOGLE_PLAY", value); }
            }

            static IntPtr id_valueOf_Ljava_lang_String_;
            [Register ("valueOf", "(Ljava/lang/String;)Lcom/chartboost/sdk/Tracking/CBAnalytics$CBIAPType;", "")]
            public static CBIAPType ValueOf (string p0)
            {
                // Resolves valueOf for this enum class. Its return signature differs from the
                // other enum's, so the two IDs are not interchangeable.
                if (id_valueOf_Ljava_lang_String_ == IntPtr.Zero)
                    id_valueOf_Ljava_lang_String_ = JNIEnv.GetStaticMethodID (class_ref, "valueOf", "(Ljava/lang/String;)Lcom/chartboost/sdk/Tracking/CBAnalytics$CBIAPType;");
                IntPtr native_p0 = JNIEnv.NewString (p0);
                CBIAPType __ret = GetObject<CBIAPType> (JNIEnv.CallStaticObjectMethod (class_ref, id_valueOf_Ljava_lang_String_, new JValue (native_p0)), JniHandleOwnership.TransferLocalRef);
                JNIEnv.DeleteLocalRef (native_p0);
                return __ret;
            }

            static IntPtr id_values;
            [Register ("values", "()[Lcom/chartboost/sdk/Tracking/CBAnalytics$CBIAPType;", "")]
            public static CBIAPType[] Values ()
            {
                if (id_values == IntPtr.Zero)
                    id_values = JNIEnv.GetStaticMethodID (class_ref, "values", "()[Lcom/chartboost/sdk/Tracking/CBAnalytics$CBIAPType;");
                // Converts the Java array from values into a managed CBIAPType array, one wrapper
                // per constant.
                return (CBIAPType[]) JNIEnv.GetArray (JNIEnv.CallStaticObjectMethod (class_ref, id_values), JniHandleOwnership.TransferLocalRef, typeof (CBIAPType));
            }
        }
    }
}
