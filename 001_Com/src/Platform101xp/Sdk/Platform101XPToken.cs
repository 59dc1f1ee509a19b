/*
 * Binds the SDK's Java token object so C# can read and write its fields, check whether it is
 * expired and receive update callbacks from Java. Each field property caches a JNI field ID in a
 * static on first use, then gets or sets the Java field directly, so a write is seen by Java code
 * sharing the object. IsExpired calls Java isExpired virtually when the object is exactly this
 * type, and non-virtually on the Java class for managed subclasses, so base calls do not loop back
 * into an override. The static n_ methods let Java invoke isExpired and update on a managed
 * subclass. The nested Token holds an id string and a long expires value and has its own
 * isExpired.
 */
using System;
using Android.Runtime;
using Java.Lang;
using Org.Json;

namespace Com.Platform101xp.Sdk
{
    [global::Android.Runtime.RegisterAttribute("com/platform101xp/sdk/Platform101XPToken", DoNotGenerateAcw=true)]
    public partial class Platform101XPToken : Java.Lang.Object
    {
        /// <summary>
        /// Field IDs for the five Java instance fields, resolved lazily by the matching properties;
        /// zero means not yet looked up.
        /// </summary>
        static IntPtr accessToken_jfieldId;
        static IntPtr provider_jfieldId;
        static IntPtr refreshToken_jfieldId;
        static IntPtr socialId_jfieldId;
        static IntPtr userId_jfieldId;
        internal static IntPtr java_class_handle;
        static IntPtr id_ctor_Lorg_json_JSONObject_;
        static Delegate cb_isExpired;
        static IntPtr id_isExpired;
        static IntPtr id_deserialize_Lcom_platform101xp_sdk_api_Platform101XPParameters_;
        static IntPtr id_deserialize_Ljava_lang_String_;
        static IntPtr id_serialize_Lcom_platform101xp_sdk_Platform101XPToken_;
        /// <summary>
        /// Cached delegate for the update callback, built on the first request by its handler
        /// getter.
        /// </summary>
        static Delegate cb_update_Lcom_platform101xp_sdk_Platform101XPToken_;
        static IntPtr id_update_Lcom_platform101xp_sdk_Platform101XPToken_;

        /// <summary>
        /// Used by the runtime to wrap an existing Java token; transfer decides whether this
        /// wrapper takes over the reference.
        /// </summary>
        protected Platform101XPToken(IntPtr javaReference, JniHandleOwnership transfer) : base(javaReference, transfer)
        {
        }

        /// <summary>
        /// The Java field holds a nested Token object, so the getter returns a wrapper over the
        /// Java object rather than a copy of its values.
        /// </summary>
        [global::Android.Runtime.RegisterAttribute("accessToken")]
        public Platform101XPToken.Token AccessToken
        {
            get
            {
                if (accessToken_jfieldId == IntPtr.Zero)
                    accessToken_jfieldId = JNIEnv.GetFieldID(class_ref, "accessToken", "Lcom/platform101xp/sdk/Platform101XPToken$Token;");
                IntPtr value_handle = JNIEnv.GetObjectField(Handle, accessToken_jfieldId);
                // The local reference from GetObjectField is taken over by the new wrapper through
                // TransferLocalRef.
                return Java.Lang.Object.GetObject<Platform101XPToken.Token>(value_handle, JniHandleOwnership.TransferLocalRef);
            }
            set
            {
                if (accessToken_jfieldId == IntPtr.Zero)
                    accessToken_jfieldId = JNIEnv.GetFieldID(class_ref, "accessToken", "Lcom/platform101xp/sdk/Platform101XPToken$Token;");
                // ToLocalJniHandle makes a new local reference to value's Java object; the finally
                // releases it after the field has stored its own reference.
                IntPtr native_value = JNIEnv.ToLocalJniHandle(value);
                try
                {
                    JNIEnv.SetField(Handle, accessToken_jfieldId, native_value);
                }
                finally
                {
                    JNIEnv.DeleteLocalRef(native_value);
                }
            }
        }

        /// <summary>
        /// A string field: reads convert the Java string through GetString, and writes create a
        /// temporary Java string that is released after the set.
        /// </summary>
        [global::Android.Runtime.RegisterAttribute("provider")]
        public string Provider
        {
            get
            {
                if (provider_jfieldId == IntPtr.Zero)
                    provider_jfieldId = JNIEnv.GetFieldID(class_ref, "provider", "Ljava/lang/String;");
                IntPtr value_handle = JNIEnv.GetObjectField(Handle, provider_jfieldId);
                return JNIEnv.GetString(value_handle, JniHandleOwnership.TransferLocalRef);
            }
            set
            {
                if (provider_jfieldId == IntPtr.Zero)
                    provider_jfieldId = JNIEnv.GetFieldID(class_ref, "provider", "Ljava/lang/String;");
                IntPtr native_value = JNIEnv.NewString(value);
                try
                {
                    JNIEnv.SetField(Handle, provider_jfieldId, native_value);
                }
                finally
                {
                    JNIEnv.DeleteLocalRef(native_value);
                }
            }
        }

        /// <summary>
        /// Same Token type as AccessToken but a separate Java field; setting one does not touch the
        /// other.
        /// </summary>
        [global::Android.Runtime.RegisterAttribute("refreshToken")]
        public Platform101XPToken.Token RefreshToken
        {
            get
            {
                if (refreshToken_jfieldId == IntPtr.Zero)
                    refreshToken_jfieldId = JNIEnv.GetFieldID(class_ref, "refreshToken", "Lcom/platform101xp/sdk/Platform101XPToken$Token;");
                IntPtr value_handle = JNIEnv.GetObjectField(Handle, refreshToken_jfieldId);
                return Java.Lang.Object.GetObject<Platform101XPToken.Token>(value_handle, JniHandleOwnership.TransferLocalRef);
            }
            set
            {
                if (refreshToken_jfieldId == IntPtr.Zero)
                    refreshToken_jfieldId = JNIEnv.GetFieldID(class_ref, "refreshToken", "Lcom/platform101xp/sdk/Platform101XPToken$Token;");
                IntPtr native_value = JNIEnv.ToLocalJniHandle(value);
                try
                {
                    JNIEnv.SetField(Handle, refreshToken_jfieldId, native_value);
                }
                finally
                {
                    JNIEnv.DeleteLocalRef(native_value);
                }
            }
        }

        /// <summary>
        /// Same string handling as Provider, applied to the socialId field.
        /// </summary>
        [global::Android.Runtime.RegisterAttribute("socialId")]
        public string SocialId
        {
            get
            {
                if (socialId_jfieldId == IntPtr.Zero)
                    socialId_jfieldId = JNIEnv.GetFieldID(class_ref, "socialId", "Ljava/lang/String;");
                IntPtr value_handle = JNIEnv.GetObjectField(Handle, socialId_jfieldId);
                return JNIEnv.GetString(value_handle, JniHandleOwnership.TransferLocalRef);
            }
            set
            {
                if (socialId_jfieldId == IntPtr.Zero)
                    socialId_jfieldId = JNIEnv.GetFieldID(class_ref, "socialId", "Ljava/lang/String;");
                IntPtr native_value = JNIEnv.NewString(value);
                try
                {
                    JNIEnv.SetField(Handle, socialId_jfieldId, native_value);
                }
                finally
                {
                    JNIEnv.DeleteLocalRef(native_value);
                }
            }
        }

        /// <summary>
        /// Signature "J" is a Java long, which maps directly to the 64-bit C# long.
        /// </summary>
        [global::Android.Runtime.RegisterAttribute("userId")]
        public long UserId
        {
            get
            {
                if (userId_jfieldId == IntPtr.Zero)
                    userId_jfieldId = JNIEnv.GetFieldID(class_ref, "userId", "J");
                return JNIEnv.GetLongField(Handle, userId_jfieldId);
            }
            set
            {
                if (userId_jfieldId == IntPtr.Zero)
                    userId_jfieldId = JNIEnv.GetFieldID(class_ref, "userId", "J");
                JNIEnv.SetField(Handle, userId_jfieldId, value);
            }
        }

        /// <summary>
        /// FindClass fills java_class_handle on the first read, and later reads reuse it.
        /// </summary>
        internal static IntPtr class_ref
        {
            get { return JNIEnv.FindClass("com/platform101xp/sdk/Platform101XPToken", ref java_class_handle); }
        }

        /// <summary>
        /// Compared against GetType() in IsExpired to choose between a virtual and a non-virtual
        /// Java call.
        /// </summary>
        protected override IntPtr ThresholdClass
        {
            get { return class_ref; }
        }

        protected override System.Type ThresholdType
        {
            get { return typeof(Platform101XPToken); }
        }

        /// <summary>
        /// Named in the isExpired registration; it creates the JNI delegate once and reuses it
        /// afterwards.
        /// </summary>
        static Delegate GetIsExpiredHandler()
        {
            if (cb_isExpired == null)
                cb_isExpired = JNINativeWrapper.CreateDelegate(new Func<IntPtr, IntPtr, bool>(n_IsExpired));
            return cb_isExpired;
        }

        /// <summary>
        /// Java reaches this when isExpired is called on a managed subclass; it returns the managed
        /// property's value, and the JNI wrapper marshals it as a Java boolean.
        /// </summary>
        static bool n_IsExpired(IntPtr jnienv, IntPtr native__this)
        {
            Platform101XPToken __this = Java.Lang.Object.GetObject<Platform101XPToken>(jnienv, native__this, JniHandleOwnership.DoNotTransfer);
            return __this.IsExpired;
        }

        public virtual bool IsExpired
        {
            [global::Android.Runtime.RegisterAttribute("isExpired", "()Z", "GetIsExpiredHandler")]
            get
            {
                if (id_isExpired == IntPtr.Zero)
                    id_isExpired = JNIEnv.GetMethodID(class_ref, "isExpired", "()Z");

                // On the exact binding type a normal virtual call is enough, because no managed
                // override can be in the way.
                if (GetType() == ThresholdType)
                    return JNIEnv.CallBooleanMethod(Handle, id_isExpired);

                // Subclass path: the call is pinned to ThresholdClass, and this path looks up the
                // method ID each time without caching it.
                return JNIEnv.CallNonvirtualBooleanMethod(Handle, ThresholdClass, JNIEnv.GetMethodID(ThresholdClass, "isExpired", "()Z"));
            }
        }

        /// <summary>
        /// Builds the update callback delegate on the first request and returns the cached one
        /// after that.
        /// </summary>
        static Delegate GetUpdate_Lcom_platform101xp_sdk_Platform101XPToken_Handler()
        {
            if (cb_update_Lcom_platform101xp_sdk_Platform101XPToken_ == null)
                cb_update_Lcom_platform101xp_sdk_Platform101XPToken_ = JNINativeWrapper.CreateDelegate(new Action<IntPtr, IntPtr, IntPtr>(n_Update_Lcom_platform101xp_sdk_Platform101XPToken_));
            return cb_update_Lcom_platform101xp_sdk_Platform101XPToken_;
        }

        /// <summary>
        /// Both handles are borrowed from Java, so DoNotTransfer leaves ownership there; the
        /// argument is wrapped as a token and passed to this object's Update.
        /// </summary>
        static void n_Update_Lcom_platform101xp_sdk_Platform101XPToken_(IntPtr jnienv, IntPtr native__this, IntPtr native_p0)
        {
            Platform101XPToken __this = Java.Lang.Object.GetObject<Platform101XPToken>(jnienv, native__this, JniHandleOwnership.DoNotTransfer);
            Platform101XPToken p0 = Java.Lang.Object.GetObject<Platform101XPToken>(native_p0, JniHandleOwnership.DoNotTransfer);
            __this.Update(p0);
        }

        /// <summary>
        /// Nested Java class for one token entry; it has its own class handle and caches, which
        /// hide the outer class's fields of the same name.
        /// </summary>
        [global::Android.Runtime.RegisterAttribute("com/platform101xp/sdk/Platform101XPToken$Token", DoNotGenerateAcw=true)]
        public class Token : Java.Lang.Object
        {
            static IntPtr expires_jfieldId;
            static IntPtr id_jfieldId;
            internal static IntPtr java_class_handle;
            static Delegate cb_isExpired;
            static IntPtr id_isExpired;

            protected Token(IntPtr javaReference, JniHandleOwnership transfer) : base(javaReference, transfer)
            {
            }

            /// <summary>
            /// Signature "J": the Java long is read and written as a C# long with no conversion.
            /// </summary>
            [global::Android.Runtime.RegisterAttribute("expires")]
            public long Expires
            {
                get
                {
                    if (expires_jfieldId == IntPtr.Zero)
                        expires_jfieldId = JNIEnv.GetFieldID(class_ref, "expires", "J");
                    return JNIEnv.GetLongField(Handle, expires_jfieldId);
                }
                set
                {
                    if (expires_jfieldId == IntPtr.Zero)
                        expires_jfieldId = JNIEnv.GetFieldID(class_ref, "expires", "J");
                    JNIEnv.SetField(Handle, expires_jfieldId, value);
                }
            }

            /// <summary>
            /// Reads convert the Java string; writes create a temporary Java string that the
            /// finally releases after SetField.
            /// </summary>
            [global::Android.Runtime.RegisterAttribute("id")]
            public string Id
            {
                get
                {
                    if (id_jfieldId == IntPtr.Zero)
                        id_jfieldId = JNIEnv.GetFieldID(class_ref, "id", "Ljava/lang/String;");
                    IntPtr value_handle = JNIEnv.GetObjectField(Handle, id_jfieldId);
                    return JNIEnv.GetString(value_handle, JniHandleOwnership.TransferLocalRef);
                }
                set
                {
                    if (id_jfieldId == IntPtr.Zero)
                        id_jfieldId = JNIEnv.GetFieldID(class_ref, "id", "Ljava/lang/String;");
                    IntPtr native_value = JNIEnv.NewString(value);
                    try
                    {
                        JNIEnv.SetField(Handle, id_jfieldId, native_value);
                    }
                    finally
                    {
                        JNIEnv.DeleteLocalRef(native_value);
                    }
                }
            }

            internal static IntPtr class_ref
            {
                // Resolves the nested $Token class, separate from the outer token's class
                // reference.
                get { return JNIEnv.FindClass("com/platform101xp/sdk/Platform101XPToken$Token", ref java_class_handle); }
            }

            protected override IntPtr ThresholdClass
            {
                get { return class_ref; }
            }

            protected override System.Type ThresholdType
            {
                get { return typeof(Platform101XPToken.Token); }
            }

            /// <summary>
            /// Token's own isExpired callback delegate, separate from the outer token's
            /// cb_isExpired.
            /// </summary>
            static Delegate GetIsExpiredHandler()
            {
                if (cb_isExpired == null)
                    cb_isExpired = JNINativeWrapper.CreateDelegate(new Func<IntPtr, IntPtr, bool>(n_IsExpired));
                return cb_isExpired;
            }

            /// <summary>
            /// Entry point when Java calls isExpired on a managed Token subclass; it returns that
            /// object's IsExpired.
            /// </summary>
            static bool n_IsExpired(IntPtr jnienv, IntPtr native__this)
            {
                Platform101XPToken.Token __this = Java.Lang.Object.GetObject<Platform101XPToken.Token>(jnienv, native__this, JniHandleOwnership.DoNotTransfer);
                return __this.IsExpired;
            }

            public virtual bool IsExpired
            {
                [global::Android.Runtime.RegisterAttribute("isExpired", "()Z", "GetIsExpiredHandler")]
                get
                {
                    if (id_isExpired == IntPtr.Zero)
                        id_isExpired = JNIEnv.GetMethodID(class_ref, "isExpired", "()Z");

                    // Exact Token type: a virtual Java call; for a subclass the call below is
                    // pinned to the Token class, and its method ID is looked up again each time.
                    if (GetType() == ThresholdType)
                        return JNIEnv.CallBooleanMethod(Handle, id_isExpired);

                    return JNIEnv.CallNonvirtualBooleanMethod(Handle, ThresholdClass, JNIEnv.GetMethodID(ThresholdClass, "isExpired", "()Z"));
                }
            }
        }
    }
}
