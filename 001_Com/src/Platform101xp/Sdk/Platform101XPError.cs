/*
 * Wraps the Java error object the SDK passes to listeners, so that C# can read its exception, API
 * error and error type through JNI. Each getter resolves its Java method ID once into a static
 * field. If the object is exactly this binding type, the getter makes a normal virtual call. For a
 * managed subclass it makes a non-virtual call pinned to the Java class, so a base call from an
 * override reaches the Java implementation and not the override again. The static n_ methods and
 * their handler getters form the reverse path, through which Java invokes those getters on managed
 * subclasses. The nested ApiError reads and writes two Java fields by field ID, and ErrorType
 * exposes three Java enum constants and values().
 */
using System;
using Android.Runtime;
using Java.Lang;
using Org.Json;

namespace Com.Platform101xp.Sdk
{
    /// <summary>
    /// DoNotGenerateAcw means no Java wrapper class is generated for this type; it binds the
    /// existing Java class named here.
    /// </summary>
    [global::Android.Runtime.RegisterAttribute("com/platform101xp/sdk/Platform101XPError", DoNotGenerateAcw=true)]
    public class Platform101XPError : Java.Lang.Object
    {
        [global::Android.Runtime.RegisterAttribute("CODE_INVALID_REFRESH_TOKEN")]
        public const int CodeInvalidRefreshToken = 11;

        /// <summary>
        /// Cached Java class reference, filled by FindClass through class_ref on first use and
        /// shared by every instance.
        /// </summary>
        internal static IntPtr java_class_handle;
        /// <summary>
        /// Each delegate and method ID below starts as null or zero, meaning not yet resolved, and
        /// is filled the first time it is needed.
        /// </summary>
        static Delegate cb_getException;
        static IntPtr id_getException;
        static Delegate cb_getApiError;
        static IntPtr id_getApiError;
        static Delegate cb_getErrorType;
        static IntPtr id_getErrorType;

        /// <summary>
        /// Used by the runtime to wrap an existing Java object; transfer tells the base class
        /// whether this wrapper takes over the given reference.
        /// </summary>
        protected Platform101XPError(IntPtr javaReference, JniHandleOwnership transfer) : base(javaReference, transfer)
        {
        }

        internal static IntPtr class_ref
        {
            // Passing java_class_handle by ref lets FindClass store the class it finds, so later
            // reads reuse the stored reference instead of searching again.
            get { return JNIEnv.FindClass("com/platform101xp/sdk/Platform101XPError", ref java_class_handle); }
        }

        /// <summary>
        /// ThresholdClass and ThresholdType together let each getter tell whether the runtime
        /// object is exactly this binding type or a managed subclass.
        /// </summary>
        protected override IntPtr ThresholdClass
        {
            get { return class_ref; }
        }

        protected override System.Type ThresholdType
        {
            get { return typeof(Platform101XPError); }
        }

        /// <summary>
        /// Referenced by name from the getException registration; it creates the JNI-callable
        /// delegate once and returns the cached one after that.
        /// </summary>
        static Delegate GetGetExceptionHandler()
        {
            if (cb_getException == null)
                cb_getException = JNINativeWrapper.CreateDelegate(new Func<IntPtr, IntPtr, IntPtr>(n_GetException));
            return cb_getException;
        }

        /// <summary>
        /// Entry point when Java calls getException on a managed subclass: it reads the managed
        /// property and returns a new local JNI reference to the result.
        /// </summary>
        static IntPtr n_GetException(IntPtr jnienv, IntPtr native__this)
        {
            Platform101XPError __this = Java.Lang.Object.GetObject<Platform101XPError>(jnienv, native__this, JniHandleOwnership.DoNotTransfer);
            return JNIEnv.ToLocalJniHandle(__this.Exception);
        }

        public virtual Java.Lang.Exception Exception
        {
            [global::Android.Runtime.RegisterAttribute("getException", "()Ljava/lang/Exception;", "GetGetExceptionHandler")]
            get
            {
                if (id_getException == IntPtr.Zero)
                    id_getException = JNIEnv.GetMethodID(class_ref, "getException", "()Ljava/lang/Exception;");

                // Exact type: a normal virtual call; the local reference it returns is handed to
                // GetObject with TransferLocalRef, so the wrapper takes it over.
                if (GetType() == ThresholdType)
                    return Java.Lang.Object.GetObject<Java.Lang.Exception>(JNIEnv.CallObjectMethod(Handle, id_getException), JniHandleOwnership.TransferLocalRef);

                // Subclass case: non-virtual call on ThresholdClass; this path looks up the method
                // ID again on every call rather than using id_getException.
                return Java.Lang.Object.GetObject<Java.Lang.Exception>(JNIEnv.CallNonvirtualObjectMethod(Handle, ThresholdClass, JNIEnv.GetMethodID(ThresholdClass, "getException", "()Ljava/lang/Exception;")), JniHandleOwnership.TransferLocalRef);
            }
        }

        static Delegate GetGetApiErrorHandler()
        {
            if (cb_getApiError == null)
                cb_getApiError = JNINativeWrapper.CreateDelegate(new Func<IntPtr, IntPtr, IntPtr>(n_GetApiError));
            return cb_getApiError;
        }

        static IntPtr n_GetApiError(IntPtr jnienv, IntPtr native__this)
        {
            Platform101XPError __this = Java.Lang.Object.GetObject<Platform101XPError>(jnienv, native__this, JniHandleOwnership.DoNotTransfer);
            return JNIEnv.ToLocalJniHandle(__this.GetApiError());
        }

        /// <summary>
        /// Maps GetApiError to Java getApiError and names GetGetApiErrorHandler as the callback
        /// source, for the same dual dispatch as Exception.
        /// </summary>
        [global::Android.Runtime.RegisterAttribute("getApiError", "()Lcom/platform101xp/sdk/Platform101XPError$ApiError;", "GetGetApiErrorHandler")]
        public virtual Platform101XPError.ApiError GetApiError()
        {
            if (id_getApiError == IntPtr.Zero)
                id_getApiError = JNIEnv.GetMethodID(class_ref, "getApiError", "()Lcom/platform101xp/sdk/Platform101XPError$ApiError;");

            // When called on this exact type, the JNI call is virtual, and the result becomes an
            // ApiError wrapper that takes over the returned local reference.
            if (GetType() == ThresholdType)
                return Java.Lang.Object.GetObject<Platform101XPError.ApiError>(JNIEnv.CallObjectMethod(Handle, id_getApiError), JniHandleOwnership.TransferLocalRef);

            return Java.Lang.Object.GetObject<Platform101XPError.ApiError>(JNIEnv.CallNonvirtualObjectMethod(Handle, ThresholdClass, JNIEnv.GetMethodID(ThresholdClass, "getApiError", "()Lcom/platform101xp/sdk/Platform101XPError$ApiError;")), JniHandleOwnership.TransferLocalRef);
        }

        static Delegate GetGetErrorTypeHandler()
        {
            if (cb_getErrorType == null)
                cb_getErrorType = JNINativeWrapper.CreateDelegate(new Func<IntPtr, IntPtr, IntPtr>(n_GetErrorType));
            return cb_getErrorType;
        }

        static IntPtr n_GetErrorType(IntPtr jnienv, IntPtr native__this)
        {
            Platform101XPError __this = Java.Lang.Object.GetObject<Platform101XPError>(jnienv, native__this, JniHandleOwnership.DoNotTransfer);
            return JNIEnv.ToLocalJniHandle(__this.GetErrorType());
        }

        /// <summary>
        /// Same pattern for getErrorType; the returned Java enum constant is wrapped as the nested
        /// ErrorType.
        /// </summary>
        [global::Android.Runtime.RegisterAttribute("getErrorType", "()Lcom/platform101xp/sdk/Platform101XPError$ErrorType;", "GetGetErrorTypeHandler")]
        public virtual Platform101XPError.ErrorType GetErrorType()
        {
            if (id_getErrorType == IntPtr.Zero)
                id_getErrorType = JNIEnv.GetMethodID(class_ref, "getErrorType", "()Lcom/platform101xp/sdk/Platform101XPError$ErrorType;");

            if (GetType() == ThresholdType)
                return Java.Lang.Object.GetObject<Platform101XPError.ErrorType>(JNIEnv.CallObjectMethod(Handle, id_getErrorType), JniHandleOwnership.TransferLocalRef);

            return Java.Lang.Object.GetObject<Platform101XPError.ErrorType>(JNIEnv.CallNonvirtualObjectMethod(Handle, ThresholdClass, JNIEnv.GetMethodID(ThresholdClass, "getErrorType", "()Lcom/platform101xp/sdk/Platform101XPError$ErrorType;")), JniHandleOwnership.TransferLocalRef);
        }

        /// <summary>
        /// Plain Java data holder: its properties read and write Java fields directly, so changes
        /// are seen by any Java code holding the same object.
        /// </summary>
        [global::Android.Runtime.RegisterAttribute("com/platform101xp/sdk/Platform101XPError$ApiError", DoNotGenerateAcw=true)]
        public class ApiError : Java.Lang.Object
        {
            static IntPtr code_jfieldId;
            static IntPtr message_jfieldId;
            /// <summary>
            /// This nested class has its own java_class_handle and class_ref, which hide the outer
            /// ones, so field lookups use the ApiError class.
            /// </summary>
            internal static IntPtr java_class_handle;

            protected ApiError(IntPtr javaReference, JniHandleOwnership transfer) : base(javaReference, transfer)
            {
            }

            [global::Android.Runtime.RegisterAttribute("code")]
            public int Code
            {
                get
                {
                    // Field signature "I" is a Java int, which maps directly to the C# int with no
                    // conversion.
                    if (code_jfieldId == IntPtr.Zero)
                        code_jfieldId = JNIEnv.GetFieldID(class_ref, "code", "I");
                    return JNIEnv.GetIntField(Handle, code_jfieldId);
                }
                set
                {
                    if (code_jfieldId == IntPtr.Zero)
                        code_jfieldId = JNIEnv.GetFieldID(class_ref, "code", "I");
                    JNIEnv.SetField(Handle, code_jfieldId, value);
                }
            }

            [global::Android.Runtime.RegisterAttribute("message")]
            public string Message
            {
                get
                {
                    if (message_jfieldId == IntPtr.Zero)
                        message_jfieldId = JNIEnv.GetFieldID(class_ref, "message", "Ljava/lang/String;");
                    // GetObjectField returns a local reference; GetString converts it to a C#
                    // string and, with TransferLocalRef, takes that reference over.
                    IntPtr value_handle = JNIEnv.GetObjectField(Handle, message_jfieldId);
                    return JNIEnv.GetString(value_handle, JniHandleOwnership.TransferLocalRef);
                }
                set
                {
                    if (message_jfieldId == IntPtr.Zero)
                        message_jfieldId = JNIEnv.GetFieldID(class_ref, "message", "Ljava/lang/String;");
                    // NewString creates a Java string as a local reference; the finally releases
                    // it whether or not SetField throws, once the field holds its own reference.
                    IntPtr native_value = JNIEnv.NewString(value);
                    try
                    {
                        JNIEnv.SetField(Handle, message_jfieldId, native_value);
                    }
                    finally
                    {
                        JNIEnv.DeleteLocalRef(native_value);
                    }
                }
            }

            internal static IntPtr class_ref
            {
                get { return JNIEnv.FindClass("com/platform101xp/sdk/Platform101XPError$ApiError", ref java_class_handle); }
            }

            protected override IntPtr ThresholdClass
            {
                get { return class_ref; }
            }

            protected override System.Type ThresholdType
            {
                get { return typeof(Platform101XPError.ApiError); }
            }
        }

        /// <summary>
        /// Sealed wrapper over the Java enum; the internal constructor limits creation to binding
        /// code that has a Java handle.
        /// </summary>
        [global::Android.Runtime.RegisterAttribute("com/platform101xp/sdk/Platform101XPError$ErrorType", DoNotGenerateAcw=true)]
        public sealed class ErrorType : Java.Lang.Enum
        {
            static IntPtr ERROR_API_jfieldId;
            static IntPtr ERROR_CANCELED_jfieldId;
            static IntPtr ERROR_EXCEPTION_jfieldId;
            internal static IntPtr java_class_handle;
            static IntPtr id_values;

            internal ErrorType(IntPtr javaReference, JniHandleOwnership transfer) : base(javaReference, transfer)
            {
            }

            [global::Android.Runtime.RegisterAttribute("ERROR_API")]
            public static Platform101XPError.ErrorType ErrorApi
            {
                get
                {
                    // Each read fetches the Java static field afresh and wraps the returned local
                    // reference; only the field ID is cached, not the wrapper.
                    if (ERROR_API_jfieldId == IntPtr.Zero)
                        ERROR_API_jfieldId = JNIEnv.GetStaticFieldID(class_ref, "ERROR_API", "Lcom/platform101xp/sdk/Platform101XPError$ErrorType;");
                    IntPtr value_handle = JNIEnv.GetStaticObjectField(class_ref, ERROR_API_jfieldId);
                    return Java.Lang.Object.GetObject<Platform101XPError.ErrorType>(value_handle, JniHandleOwnership.TransferLocalRef);
                }
            }

            [global::Android.Runtime.RegisterAttribute("ERROR_CANCELED")]
            public static Platform101XPError.ErrorType ErrorCanceled
            {
                get
                {
                    if (ERROR_CANCELED_jfieldId == IntPtr.Zero)
                        ERROR_CANCELED_jfieldId = JNIEnv.GetStaticFieldID(class_ref, "ERROR_CANCELED", "Lcom/platform101xp/sdk/Platform101XPError$ErrorType;");
                    IntPtr value_handle = JNIEnv.GetStaticObjectField(class_ref, ERROR_CANCELED_jfieldId);
                    return Java.Lang.Object.GetObject<Platform101XPError.ErrorType>(value_handle, JniHandleOwnership.TransferLocalRef);
                }
            }

            [global::Android.Runtime.RegisterAttribute("ERROR_EXCEPTION")]
            public static Platform101XPError.ErrorType ErrorException
            {
                get
                {
                    if (ERROR_EXCEPTION_jfieldId == IntPtr.Zero)
                        ERROR_EXCEPTION_jfieldId = JNIEnv.GetStaticFieldID(class_ref, "ERROR_EXCEPTION", "Lcom/platform101xp/sdk/Platform101XPError$ErrorType;");
                    IntPtr value_handle = JNIEnv.GetStaticObjectField(class_ref, ERROR_EXCEPTION_jfieldId);
                    return Java.Lang.Object.GetObject<Platform101XPError.ErrorType>(value_handle, JniHandleOwnership.TransferLocalRef);
                }
            }

            internal static IntPtr class_ref
            {
                get { return JNIEnv.FindClass("com/platform101xp/sdk/Platform101XPError$ErrorType", ref java_class_handle); }
            }

            protected override IntPtr ThresholdClass
            {
                get { return class_ref; }
            }

            protected override System.Type ThresholdType
            {
                get { return typeof(Platform101XPError.ErrorType); }
            }

            /// <summary>
            /// Calls the enum's static values() and converts the returned Java array into a managed
            /// ErrorType array, taking over the array's local reference.
            /// </summary>
            [global::Android.Runtime.RegisterAttribute("values", "()[Lcom/platform101xp/sdk/Platform101XPError$ErrorType;", "")]
            public static Platform101XPError.ErrorType[] Values()
            {
                if (id_values == IntPtr.Zero)
                    id_values = JNIEnv.GetStaticMethodID(class_ref, "values", "()[Lcom/platform101xp/sdk/Platform101XPError$ErrorType;");
                return (Platform101XPError.ErrorType[])JNIEnv.GetArray(JNIEnv.CallStaticObjectMethod(class_ref, id_values), JniHandleOwnership.TransferLocalRef, typeof(Platform101XPError.ErrorType));
            }
        }
    }
}
