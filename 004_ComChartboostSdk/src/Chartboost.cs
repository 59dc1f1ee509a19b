/*
 * Exposes a Java SDK's static entry class and its nested framework enum to C# through JNI. Every
 * member follows one pattern: on first use it looks up a JNI class reference and a method or field
 * ID and caches them in static fields; it then converts arguments to JNI values, calls into Java
 * against the class reference, releases any temporary local references it created, and wraps
 * returned references as managed objects, strings or arrays. The outer class keeps no instance
 * state of its own, so the cached class reference and IDs are the only state its members share.
 * The nested enum adds accessors for its constants, name and array lookups, and two boolean
 * queries on a constant.
 */
using System;
using Android.Runtime;

namespace Com.Chartboost.Sdk {
    /// <summary>
    /// The attribute ties this managed type to the Java class of that JNI name. DoNotGenerateAcw
    /// makes the runtime use the existing Java class instead of creating a Java-side wrapper for
    /// it.
    /// </summary>
    [Register("com/chartboost/sdk/Chartboost", DoNotGenerateAcw = true)]
    public sealed class Chartboost : global::Java.Lang.Object {
        /// <summary>
        /// The dollar sign is how JNI names a nested class, so this binds the Java enum declared
        /// inside the outer class. Its base type is Java.Lang.Enum, so the usual Java enum rules
        /// for constants, valueOf and values apply.
        /// </summary>
        [Register("com/chartboost/sdk/Chartboost$CBFramework", DoNotGenerateAcw = true)]
        public sealed class CBFramework : global::Java.Lang.Enum {
            /// <summary>
            /// Zero until class_ref is first read. FindClass then stores a class reference here
            /// that later reads reuse, so the lookup by name happens only once.
            /// </summary>
            internal static IntPtr java_class_handle;

            /// <summary>
            /// Every JNI call in the enum goes through this reference, so it must resolve before
            /// any method or field ID can be looked up. If the class cannot be found, the lookup
            /// fails here and no member of the enum can work.
            /// </summary>
            internal static IntPtr class_ref {
                get {
                    return JNIEnv.FindClass ("com/chartboost/sdk/Chartboost$CBFramework", ref java_class_handle);
                }
            }

            /// <summary>
            /// Gives the base object the JNI class this wrapper represents; it returns the same
            /// cached reference the static members use.
            /// </summary>
            protected override IntPtr ThresholdClass {
                get { return class_ref; }
            }

            /// <summary>
            /// Pairs the Java class above with this managed type, so the base object can tell a
            /// plain wrapper from a managed subclass.
            /// </summary>
            protected override global::System.Type ThresholdType {
                get { return typeof (global::Com.Chartboost.Sdk.Chartboost.CBFramework); }
            }

            /// <summary>
            /// Wraps a Java reference that already exists instead of creating a new Java object.
            /// The transfer argument says whether this wrapper takes over the reference, as
            /// GetObject asks with TransferLocalRef. It is internal, so outside code obtains
            /// constants through the static properties, ValueOf or Values.
            /// </summary>
            internal CBFramework(IntPtr javaReference, JniHandleOwnership transfer) : base (javaReference, transfer) { }

            /// <summary>
            /// Cached static method ID for valueOf; IntPtr.Zero means it has not been looked up
            /// yet.
            /// </summary>
            static IntPtr id_valueOf_Ljava_lang_String_;

            [Register("valueOf", "(Ljava/lang/String;)Lcom/chartboost/sdk/Chartboost$CBFramework;", "")]
            public static global::Com.Chartboost.Sdk.Chartboost.CBFramework ValueOf(string p0) {
                // The lookup matches the full JNI signature, one string in and an enum constant
                // out, so a mismatch with the Java method would fail at this point.
                if (id_valueOf_Ljava_lang_String_ == IntPtr.Zero)
                    id_valueOf_Ljava_lang_String_ = JNIEnv.GetStaticMethodID (class_ref, "valueOf", "(Ljava/lang/String;)Lcom/chartboost/sdk/Chartboost$CBFramework;");

                // Creates a Java string as a local reference; it has to stay alive until the call
                // has finished with it.
                IntPtr native_p0 = JNIEnv.NewString(p0);
                // The call returns a local reference to the matching constant, and
                // TransferLocalRef hands that reference to the wrapper, which frees it. As a Java
                // enum method, valueOf throws for a name that matches no constant, and this
                // wrapper does not catch that.
                global::Com.Chartboost.Sdk.Chartboost.CBFramework __ret = Java.Lang.Object.GetObject<global::Com.Chartboost.Sdk.Chartboost.CBFramework>(JNIEnv.CallStaticObjectMethod(class_ref, id_valueOf_Ljava_lang_String_, new JValue(native_p0)), JniHandleOwnership.TransferLocalRef);
                // Frees the temporary string only after the call, because Java reads it during the
                // call; local references are limited, so skipping this leaks one per call.
                JNIEnv.DeleteLocalRef(native_p0);
                return __ret;
            }

            /// <summary>
            /// Cached instance method ID; because this is an instance method, it is found with
            /// GetMethodID and not GetStaticMethodID.
            /// </summary>
            static IntPtr id_doesWrapperUseCustomBackgroundingBehavior;

            [Register("doesWrapperUseCustomBackgroundingBehavior", "()Z", "")]
            public bool DoesWrapperUseCustomBackgroundingBehavior() {
                if (id_doesWrapperUseCustomBackgroundingBehavior == IntPtr.Zero)
                    id_doesWrapperUseCustomBackgroundingBehavior = JNIEnv.GetMethodID (class_ref, "doesWrapperUseCustomBackgroundingBehavior", "()Z");
                // Dispatches on the Java object behind Handle and returns its jboolean as a C#
                // bool.
                return JNIEnv.CallBooleanMethod(Handle, id_doesWrapperUseCustomBackgroundingBehavior);
            }

            static IntPtr id_doesWrapperUseCustomShouldDisplayBehavior;

            [Register("doesWrapperUseCustomShouldDisplayBehavior", "()Z", "")]
            public bool DoesWrapperUseCustomShouldDisplayBehavior() {
                if (id_doesWrapperUseCustomShouldDisplayBehavior == IntPtr.Zero)
                    id_doesWrapperUseCustomShouldDisplayBehavior = JNIEnv.GetMethodID (class_ref, "doesWrapperUseCustomShouldDisplayBehavior", "()Z");
                return JNIEnv.CallBooleanMethod(Handle, id_doesWrapperUseCustomShouldDisplayBehavior);
            }

            /// <summary>
            /// Cached JNI field ID for the static constant field; the getter and setter below share
            /// it, so whichever runs first does the lookup.
            /// </summary>
            static IntPtr CBFrameworkAir_jfieldId;

            [Register("CBFrameworkAir")]
            public static global::Com.Chartboost.Sdk.Chartboost.CBFramework CBFrameworkAir {
                get {
                    if (CBFrameworkAir_jfieldId == IntPtr.Zero)
                        CBFrameworkAir_jfieldId = JNIEnv.GetStaticFieldID (class_ref, "CBFrameworkAir", "Lcom/chartboost/sdk/Chartboost$CBFramework;");
                    // GetStaticObjectField returns a local reference that must be released; the
                    // next line passes it on with TransferLocalRef so the wrapper owns and frees
                    // it.
                    IntPtr __ret = JNIEnv.GetStaticObjectField (class_ref, CBFrameworkAir_jfieldId);
                    // GetObject may hand back an existing managed wrapper for the same Java object
                    // instead of a new one, so compare constants with Equals and not by reference.
                    return Java.Lang.Object.GetObject<global::Com.Chartboost.Sdk.Chartboost.CBFramework> (__ret, JniHandleOwnership.TransferLocalRef);
                }
                set {
                    if (CBFrameworkAir_jfieldId == IntPtr.Zero)
                        CBFrameworkAir_jfieldId = JNIEnv.GetStaticFieldID (class_ref, "CBFrameworkAir", "Lcom/chartboost/sdk/Chartboost$CBFramework;");
                    // Makes a fresh local reference to the value's Java object so the setter owns
                    // a reference it can release after the store.
                    IntPtr native_value = JNIEnv.ToLocalJniHandle (value);
                    // Writes the reference into the Java static field; from then on every getter
                    // above returns whatever object was stored.
                    JNIEnv.SetStaticField (class_ref, CBFrameworkAir_jfieldId, native_value);
                    // Frees the temporary local reference made for the store.
                    JNIEnv.DeleteLocalRef (native_value);
                }
            }

            /// <summary>
            /// Field ID cache for the second constant field, filled lazily by whichever accessor
            /// runs first.
            /// </summary>
            static IntPtr CBFrameworkCocoonJS_jfieldId;

            [Register("CBFrameworkCocoonJS")]
            public static global::Com.Chartboost.Sdk.Chartboost.CBFramework CBFrameworkCocoonJS {
                get {
                    if (CBFrameworkCocoonJS_jfieldId == IntPtr.Zero)
                        CBFrameworkCocoonJS_jfieldId = JNIEnv.GetStaticFieldID (class_ref, "CBFrameworkCocoonJS", "Lcom/chartboost/sdk/Chartboost$CBFramework;");
                    IntPtr __ret = JNIEnv.GetStaticObjectField (class_ref, CBFrameworkCocoonJS_jfieldId);
                    return Java.Lang.Object.GetObject<global::Com.Chartboost.Sdk.Chartboost.CBFramework> (__ret, JniHandleOwnership.TransferLocalRef);
                }
                set {
                    if (CBFrameworkCocoonJS_jfieldId == IntPtr.Zero)
                        CBFrameworkCocoonJS_jfieldId = JNIEnv.GetStaticFieldID (class_ref, "CBFrameworkCocoonJS", "Lcom/chartboost/sdk/Chartboost$CBFramework;");
                    // A local reference is created, stored into the field and deleted, so only the
                    // copy held by the Java field lasts past this setter.
                    IntPtr native_value = JNIEnv.ToLocalJniHandle (value);
                    JNIEnv.SetStaticField (class_ref, CBFrameworkCocoonJS_jfieldId, native_value);
                    JNIEnv.DeleteLocalRef (native_value);
                }
            }

            /// <summary>
            /// Field ID cache for the next constant field, filled lazily like the others.
            /// </summary>
            static IntPtr CBFrameworkCocos2dx_jfieldId;

            [Register("CBFrameworkCocos2dx")]
            public static global::Com.Chartboost.Sdk.Chartboost.CBFramework CBFrameworkCocos2dx {
                get {
                    if (CBFrameworkCocos2dx_jfieldId == IntPtr.Zero)
                        CBFrameworkCocos2dx_jfieldId = JNIEnv.GetStaticFieldID (class_ref, "CBFrameworkCocos2dx", "Lcom/chartboost/sdk/Chartboost$CBFramework;");
                    IntPtr __ret = JNIEnv.GetStaticObjectField (class_ref, CBFrameworkCocos2dx_jfieldId);
                    // The returned local reference passes to the wrapper, which releases it.
                    return Java.Lang.Object.GetObject<global::Com.Chartboost.Sdk.Chartboost.CBFramework> (__ret, JniHandleOwnership.TransferLocalRef);
                }
                set {
                    if (CBFrameworkCocos2dx_jfieldId == IntPtr.Zero)
                        CBFrameworkCocos2dx_jfieldId = JNIEnv.GetStaticFieldID (class_ref, "CBFrameworkCocos2dx", "Lcom/chartboost/sdk/Chartboost$CBFramework;");
                    IntPtr native_value = JNIEnv.ToLocalJniHandle (value);
                    JNIEnv.SetStaticField (class_ref, CBFrameworkCocos2dx_jfieldId, native_value);
                    JNIEnv.DeleteLocalRef (native_value);
                }
            }

            /// <summary>
            /// Field ID cache for the next constant field.
            /// </summary>
            static IntPtr CBFrameworkCordova_jfieldId;

            [Register("CBFrameworkCordova")]
            public static global::Com.Chartboost.Sdk.Chartboost.CBFramework CBFrameworkCordova {
                get {
                    if (CBFrameworkCordova_jfieldId == IntPtr.Zero)
                        CBFrameworkCordova_jfieldId = JNIEnv.GetStaticFieldID (class_ref, "CBFrameworkCordova", "Lcom/chartboost/sdk/Chartboost$CBFramework;");
                    IntPtr __ret = JNIEnv.GetStaticObjectField (class_ref, CBFrameworkCordova_jfieldId);
                    return Java.Lang.Object.GetObject<global::Com.Chartboost.Sdk.Chartboost.CBFramework> (__ret, JniHandleOwnership.TransferLocalRef);
                }
                set {
                    if (CBFrameworkCordova_jfieldId == IntPtr.Zero)
                        CBFrameworkCordova_jfieldId = JNIEnv.GetStaticFieldID (class_ref, "CBFrameworkCordova", "Lcom/chartboost/sdk/Chartboost$CBFramework;");
                    IntPtr native_value = JNIEnv.ToLocalJniHandle (value);
                    JNIEnv.SetStaticField (class_ref, CBFrameworkCordova_jfieldId, native_value);
                    JNIEnv.DeleteLocalRef (native_value);
                }
            }

            /// <summary>
            /// Field ID cache for the next constant field.
            /// </summary>
            static IntPtr CBFrameworkCorona_jfieldId;

            [Register("CBFrameworkCorona")]
            public static global::Com.Chartboost.Sdk.Chartboost.CBFramework CBFrameworkCorona {
                get {
                    if (CBFrameworkCorona_jfieldId == IntPtr.Zero)
                        CBFrameworkCorona_jfieldId = JNIEnv.GetStaticFieldID (class_ref, "CBFrameworkCorona", "Lcom/chartboost/sdk/Chartboost$CBFramework;");
                    IntPtr __ret = JNIEnv.GetStaticObjectField (class_ref, CBFrameworkCorona_jfieldId);
                    return Java.Lang.Object.GetObject<global::Com.Chartboost.Sdk.Chartboost.CBFramework> (__ret, JniHandleOwnership.TransferLocalRef);
                }
                set {
                    if (CBFrameworkCorona_jfieldId == IntPtr.Zero)
                        CBFrameworkCorona_jfieldId = JNIEnv.GetStaticFieldID (class_ref, "CBFrameworkCorona", "Lcom/chartboost/sdk/Chartboost$CBFramework;");
                    IntPtr native_value = JNIEnv.ToLocalJniHandle (value);
                    JNIEnv.SetStaticField (class_ref, CBFrameworkCorona_jfieldId, native_value);
                    JNIEnv.DeleteLocalRef (native_value);
                }
            }

            /// <summary>
            /// Field ID cache for the next constant field.
            /// </summary>
            static IntPtr CBFrameworkFyber_jfieldId;

            [Register("CBFrameworkFyber")]
            public static global::Com.Chartboost.Sdk.Chartboost.CBFramework CBFrameworkFyber {
                get {
                    if (CBFrameworkFyber_jfieldId == IntPtr.Zero)
                        CBFrameworkFyber_jfieldId = JNIEnv.GetStaticFieldID (class_ref, "CBFrameworkFyber", "Lcom/chartboost/sdk/Chartboost$CBFramework;");
                    IntPtr __ret = JNIEnv.GetStaticObjectField (class_ref, CBFrameworkFyber_jfieldId);
                    return Java.Lang.Object.GetObject<global::Com.Chartboost.Sdk.Chartboost.CBFramework> (__ret, JniHandleOwnership.TransferLocalRef);
                }
                set {
                    if (CBFrameworkFyber_jfieldId == IntPtr.Zero)
                        CBFrameworkFyber_jfieldId = JNIEnv.GetStaticFieldID (class_ref, "CBFrameworkFyber", "Lcom/chartboost/sdk/Chartboost$CBFramework;");
                    IntPtr native_value = JNIEnv.ToLocalJniHandle (value);
                    JNIEnv.SetStaticField (class_ref, CBFrameworkFyber_jfieldId, native_value);
                    JNIEnv.DeleteLocalRef (native_value);
                }
            }

            /// <summary>
            /// Field ID cache for the next constant field.
            /// </summary>
            static IntPtr CBFrameworkGameSalad_jfieldId;

            [Register("CBFrameworkGameSalad")]
            public static global::Com.Chartboost.Sdk.Chartboost.CBFramework CBFrameworkGameSalad {
                get {
                    if (CBFrameworkGameSalad_jfieldId == IntPtr.Zero)
                        CBFrameworkGameSalad_jfieldId = JNIEnv.GetStaticFieldID (class_ref, "CBFrameworkGameSalad", "Lcom/chartboost/sdk/Chartboost$CBFramework;");
                    IntPtr __ret = JNIEnv.GetStaticObjectField (class_ref, CBFrameworkGameSalad_jfieldId);
                    return Java.Lang.Object.GetObject<global::Com.Chartboost.Sdk.Chartboost.CBFramework> (__ret, JniHandleOwnership.TransferLocalRef);
                }
                set {
                    if (CBFrameworkGameSalad_jfieldId == IntPtr.Zero)
                        CBFrameworkGameSalad_jfieldId = JNIEnv.GetStaticFieldID (class_ref, "CBFrameworkGameSalad", "Lcom/chartboost/sdk/Chartboost$CBFramework;");
                    IntPtr native_value = JNIEnv.ToLocalJniHandle (value);
                    JNIEnv.SetStaticField (class_ref, CBFrameworkGameSalad_jfieldId, native_value);
                    JNIEnv.DeleteLocalRef (native_value);
                }
            }

            /// <summary>
            /// Field ID cache for the next constant field.
            /// </summary>
            static IntPtr CBFrameworkMoPub_jfieldId;

            [Register("CBFrameworkMoPub")]
            public static global::Com.Chartboost.Sdk.Chartboost.CBFramework CBFrameworkMoPub {
                get {
                    if (CBFrameworkMoPub_jfieldId == IntPtr.Zero)
                        CBFrameworkMoPub_jfieldId = JNIEnv.GetStaticFieldID (class_ref, "CBFrameworkMoPub", "Lcom/chartboost/sdk/Chartboost$CBFramework;");
                    IntPtr __ret = JNIEnv.GetStaticObjectField (class_ref, CBFrameworkMoPub_jfieldId);
                    return Java.Lang.Object.GetObject<global::Com.Chartboost.Sdk.Chartboost.CBFramework> (__ret, JniHandleOwnership.TransferLocalRef);
                }
                set {
                    if (CBFrameworkMoPub_jfieldId == IntPtr.Zero)
                        CBFrameworkMoPub_jfieldId = JNIEnv.GetStaticFieldID (class_ref, "CBFrameworkMoPub", "Lcom/chartboost/sdk/Chartboost$CBFramework;");
                    IntPtr native_value = JNIEnv.ToLocalJniHandle (value);
                    JNIEnv.SetStaticField (class_ref, CBFrameworkMoPub_jfieldId, native_value);
                    JNIEnv.DeleteLocalRef (native_value);
                }
            }

            /// <summary>
            /// Field ID cache for the next constant field.
            /// </summary>
            static IntPtr CBFrameworkPrime31Unreal_jfieldId;

            [Register("CBFrameworkPrime31Unreal")]
            public static global::Com.Chartboost.Sdk.Chartboost.CBFramework CBFrameworkPrime31Unreal {
                get {
                    if (CBFrameworkPrime31Unreal_jfieldId == IntPtr.Zero)
                        CBFrameworkPrime31Unreal_jfieldId = JNIEnv.GetStaticFieldID (class_ref, "CBFrameworkPrime31Unreal", "Lcom/chartboost/sdk/Chartboost$CBFramework;");
                    IntPtr __ret = JNIEnv.GetStaticObjectField (class_ref, CBFrameworkPrime31Unreal_jfieldId);
                    return Java.Lang.Object.GetObject<global::Com.Chartboost.Sdk.Chartboost.CBFramework> (__ret, JniHandleOwnership.TransferLocalRef);
                }
                set {
                    if (CBFrameworkPrime31Unreal_jfieldId == IntPtr.Zero)
                        CBFrameworkPrime31Unreal_jfieldId = JNIEnv.GetStaticFieldID (class_ref, "CBFrameworkPrime31Unreal", "Lcom/chartboost/sdk/Chartboost$CBFramework;");
                    IntPtr native_value = JNIEnv.ToLocalJniHandle (value);
                    JNIEnv.SetStaticField (class_ref, CBFrameworkPrime31Unreal_jfieldId, native_value);
                    JNIEnv.DeleteLocalRef (native_value);
                }
            }

            /// <summary>
            /// Field ID cache for the last constant field in the enum.
            /// </summary>
            static IntPtr CBFrameworkUnity_jfieldId;

            [Register("CBFrameworkUnity")]
            public static global::Com.Chartboost.Sdk.Chartboost.CBFramework CBFrameworkUnity {
                get {
                    if (CBFrameworkUnity_jfieldId == IntPtr.Zero)
                        CBFrameworkUnity_jfieldId = JNIEnv.GetStaticFieldID (class_ref, "CBFrameworkUnity", "Lcom/chartboost/sdk/Chartboost$CBFramework;");
                    IntPtr __ret = JNIEnv.GetStaticObjectField (class_ref, CBFrameworkUnity_jfieldId);
                    return Java.Lang.Object.GetObject<global::Com.Chartboost.Sdk.Chartboost.CBFramework> (__ret, JniHandleOwnership.TransferLocalRef);
                }
                set {
                    if (CBFrameworkUnity_jfieldId == IntPtr.Zero)
                        CBFrameworkUnity_jfieldId = JNIEnv.GetStaticFieldID (class_ref, "CBFrameworkUnity", "Lcom/chartboost/sdk/Chartboost$CBFramework;");
                    IntPtr native_value = JNIEnv.ToLocalJniHandle (value);
                    JNIEnv.SetStaticField (class_ref, CBFrameworkUnity_jfieldId, native_value);
                    JNIEnv.DeleteLocalRef (native_value);
                }
            }

            /// <summary>
            /// Cached static method ID for values.
            /// </summary>
            static IntPtr id_values;

            [Register("values", "()[Lcom/chartboost/sdk/Chartboost$CBFramework;", "")]
            public static global::Com.Chartboost.Sdk.Chartboost.CBFramework[] Values() {
                if (id_values == IntPtr.Zero)
                    id_values = JNIEnv.GetStaticMethodID (class_ref, "values", "()[Lcom/chartboost/sdk/Chartboost$CBFramework;");
                // The Java call returns a local reference to a Java array. GetArray copies its
                // elements into a managed CBFramework array, wrapping each one, and
                // TransferLocalRef releases the array reference afterwards.
                return (CBFramework[])JNIEnv.GetArray(JNIEnv.CallStaticObjectMethod(class_ref, id_values), JniHandleOwnership.TransferLocalRef, typeof(CBFramework));
            }
        }

        /// <summary>
        /// JNI form of the outer class name, with slashes for package separators; class_ref uses it
        /// for the lookup.
        /// </summary>
        const string typeName = "com/chartboost/sdk/Chartboost";

        /// <summary>
        /// Cached class reference for the outer class, zero until class_ref first resolves it; it
        /// is separate from the enum's own handle.
        /// </summary>
        internal static IntPtr java_class_handle;

        /// <summary>
        /// Every static call on the outer class passes this reference, so the class is resolved
        /// once and then reused by every member below.
        /// </summary>
        internal static IntPtr class_ref {
            get {
                return JNIEnv.FindClass (typeName, ref java_class_handle);
            }
        }

        /// <summary>
        /// Reports the outer Java class to the base object, sharing the cached reference with the
        /// static members.
        /// </summary>
        protected override IntPtr ThresholdClass {
            get { return class_ref; }
        }

        /// <summary>
        /// Managed type paired with the Java class above.
        /// </summary>
        protected override global::System.Type ThresholdType {
            get { return typeof (Chartboost); }
        }

        /// <summary>
        /// Only wraps Java references that already exist; no member here creates a Java instance,
        /// since every call below is static.
        /// </summary>
        internal Chartboost(IntPtr javaReference, JniHandleOwnership transfer) : base (javaReference, transfer) { }

        /// <summary>
        /// Each overload of a Java method needs its own ID field, because GetStaticMethodID
        /// resolves by name and full signature together.
        /// </summary>
        static IntPtr id_a;

        [Register("a", "()V", "")]
        protected static void A() {
            if (id_a == IntPtr.Zero)
                id_a = JNIEnv.GetStaticMethodID (class_ref, "a", "()V");
            JNIEnv.CallStaticVoidMethod(class_ref, id_a);
        }

        static IntPtr id_a_Landroid_app_Activity_;

        [Register("a", "(Landroid/app/Activity;)V", "")]
        protected static void A(global::Android.App.Activity p0) {
            if (id_a_Landroid_app_Activity_ == IntPtr.Zero)
                id_a_Landroid_app_Activity_ = JNIEnv.GetStaticMethodID (class_ref, "a", "(Landroid/app/Activity;)V");
            // The activity is passed through its existing handle, so no extra local reference is
            // made and none is freed.
            JNIEnv.CallStaticVoidMethod(class_ref, id_a_Landroid_app_Activity_, new JValue(p0));
        }

        static IntPtr id_a_Lcom_chartboost_sdk_CBImpressionActivity_;

        [Register("a", "(Lcom/chartboost/sdk/CBImpressionActivity;)V", "")]
        protected static void A(global::Com.Chartboost.Sdk.CBImpressionActivity p0) {
            if (id_a_Lcom_chartboost_sdk_CBImpressionActivity_ == IntPtr.Zero)
                id_a_Lcom_chartboost_sdk_CBImpressionActivity_ = JNIEnv.GetStaticMethodID (class_ref, "a", "(Lcom/chartboost/sdk/CBImpressionActivity;)V");
            JNIEnv.CallStaticVoidMethod(class_ref, id_a_Lcom_chartboost_sdk_CBImpressionActivity_, new JValue(p0));
        }

        static IntPtr id_a_Ljava_lang_Runnable_;

        [Register("a", "(Ljava/lang/Runnable;)V", "")]
        protected static void A(global::Java.Lang.IRunnable p0) {
            if (id_a_Ljava_lang_Runnable_ == IntPtr.Zero)
                id_a_Ljava_lang_Runnable_ = JNIEnv.GetStaticMethodID (class_ref, "a", "(Ljava/lang/Runnable;)V");
            JNIEnv.CallStaticVoidMethod(class_ref, id_a_Ljava_lang_Runnable_, new JValue(p0));
        }

        static IntPtr id_b;

        [Register("b", "()V", "")]
        protected static void B() {
            if (id_b == IntPtr.Zero)
                id_b = JNIEnv.GetStaticMethodID (class_ref, "b", "()V");
            JNIEnv.CallStaticVoidMethod(class_ref, id_b);
        }

        static IntPtr id_b_Landroid_app_Activity_;

        [Register("b", "(Landroid/app/Activity;)V", "")]
        protected static void B(global::Android.App.Activity p0) {
            if (id_b_Landroid_app_Activity_ == IntPtr.Zero)
                id_b_Landroid_app_Activity_ = JNIEnv.GetStaticMethodID (class_ref, "b", "(Landroid/app/Activity;)V");
            JNIEnv.CallStaticVoidMethod(class_ref, id_b_Landroid_app_Activity_, new JValue(p0));
        }

        static IntPtr id_c;

        [Register("c", "()V", "")]
        protected static void C() {
            if (id_c == IntPtr.Zero)
                id_c = JNIEnv.GetStaticMethodID (class_ref, "c", "()V");
            JNIEnv.CallStaticVoidMethod(class_ref, id_c);
        }

        static IntPtr id_cacheInterstitial_Ljava_lang_String_;

        [Register("cacheInterstitial", "(Ljava/lang/String;)V", "")]
        public static void CacheInterstitial(string p0) {
            if (id_cacheInterstitial_Ljava_lang_String_ == IntPtr.Zero)
                id_cacheInterstitial_Ljava_lang_String_ = JNIEnv.GetStaticMethodID (class_ref, "cacheInterstitial", "(Ljava/lang/String;)V");
            // Converts the string to a Java string held as a local reference; the reference is
            // deleted right after the call so repeated calls do not pile up local references.
            IntPtr native_p0 = JNIEnv.NewString(p0);
            JNIEnv.CallStaticVoidMethod(class_ref, id_cacheInterstitial_Ljava_lang_String_, new JValue(native_p0));
            JNIEnv.DeleteLocalRef(native_p0);
        }

        static IntPtr id_cacheMoreApps_Ljava_lang_String_;

        [Register("cacheMoreApps", "(Ljava/lang/String;)V", "")]
        public static void CacheMoreApps(string p0) {
            if (id_cacheMoreApps_Ljava_lang_String_ == IntPtr.Zero)
                id_cacheMoreApps_Ljava_lang_String_ = JNIEnv.GetStaticMethodID (class_ref, "cacheMoreApps", "(Ljava/lang/String;)V");
            IntPtr native_p0 = JNIEnv.NewString(p0);
            JNIEnv.CallStaticVoidMethod(class_ref, id_cacheMoreApps_Ljava_lang_String_, new JValue(native_p0));
            JNIEnv.DeleteLocalRef(native_p0);
        }

        static IntPtr id_cacheRewardedVideo_Ljava_lang_String_;

        [Register("cacheRewardedVideo", "(Ljava/lang/String;)V", "")]
        public static void CacheRewardedVideo(string p0) {
            if (id_cacheRewardedVideo_Ljava_lang_String_ == IntPtr.Zero)
                id_cacheRewardedVideo_Ljava_lang_String_ = JNIEnv.GetStaticMethodID (class_ref, "cacheRewardedVideo", "(Ljava/lang/String;)V");
            IntPtr native_p0 = JNIEnv.NewString(p0);
            JNIEnv.CallStaticVoidMethod(class_ref, id_cacheRewardedVideo_Ljava_lang_String_, new JValue(native_p0));
            JNIEnv.DeleteLocalRef(native_p0);
        }

        static IntPtr id_clearCache;

        [Register("clearCache", "()V", "")]
        public static void ClearCache() {
            if (id_clearCache == IntPtr.Zero)
                id_clearCache = JNIEnv.GetStaticMethodID (class_ref, "clearCache", "()V");
            JNIEnv.CallStaticVoidMethod(class_ref, id_clearCache);
        }

        static IntPtr id_createSurfaceView_Landroid_app_Activity_;

        [Register("createSurfaceView", "(Landroid/app/Activity;)V", "")]
        public static void CreateSurfaceView(global::Android.App.Activity p0) {
            if (id_createSurfaceView_Landroid_app_Activity_ == IntPtr.Zero)
                id_createSurfaceView_Landroid_app_Activity_ = JNIEnv.GetStaticMethodID (class_ref, "createSurfaceView", "(Landroid/app/Activity;)V");
            JNIEnv.CallStaticVoidMethod(class_ref, id_createSurfaceView_Landroid_app_Activity_, new JValue(p0));
        }

        static IntPtr id_d;

        [Register("d", "()Z", "")]
        protected static bool D() {
            if (id_d == IntPtr.Zero)
                id_d = JNIEnv.GetStaticMethodID (class_ref, "d", "()Z");
            return JNIEnv.CallStaticBooleanMethod(class_ref, id_d);
        }

        static IntPtr id_didPassAgeGate_Z;

        [Register("didPassAgeGate", "(Z)V", "")]
        public static void DidPassAgeGate(bool p0) {
            if (id_didPassAgeGate_Z == IntPtr.Zero)
                id_didPassAgeGate_Z = JNIEnv.GetStaticMethodID (class_ref, "didPassAgeGate", "(Z)V");
            JNIEnv.CallStaticVoidMethod(class_ref, id_didPassAgeGate_Z, new JValue(p0));
        }

        static IntPtr id_e;

        [Register("e", "()Landroid/app/Activity;", "")]
        protected static global::Android.App.Activity E() {
            if (id_e == IntPtr.Zero)
                id_e = JNIEnv.GetStaticMethodID (class_ref, "e", "()Landroid/app/Activity;");
            return Java.Lang.Object.GetObject<global::Android.App.Activity>(JNIEnv.CallStaticObjectMethod(class_ref, id_e), JniHandleOwnership.TransferLocalRef);
        }

        static IntPtr id_f;

        [Register("f", "()V", "")]
        protected static void F() {
            if (id_f == IntPtr.Zero)
                id_f = JNIEnv.GetStaticMethodID (class_ref, "f", "()V");
            JNIEnv.CallStaticVoidMethod(class_ref, id_f);
        }

        static IntPtr id_hasInterstitial_Ljava_lang_String_;

        [Register("hasInterstitial", "(Ljava/lang/String;)Z", "")]
        public static bool HasInterstitial(string p0) {
            if (id_hasInterstitial_Ljava_lang_String_ == IntPtr.Zero)
                id_hasInterstitial_Ljava_lang_String_ = JNIEnv.GetStaticMethodID (class_ref, "hasInterstitial", "(Ljava/lang/String;)Z");
            IntPtr native_p0 = JNIEnv.NewString(p0);
            // The result is kept in a local so the temporary string can be deleted before
            // returning; returning straight from the call would skip the cleanup.
            bool __ret = JNIEnv.CallStaticBooleanMethod(class_ref, id_hasInterstitial_Ljava_lang_String_, new JValue(native_p0));
            JNIEnv.DeleteLocalRef(native_p0);
            return __ret;
        }

        static IntPtr id_hasMoreApps_Ljava_lang_String_;

        [Register("hasMoreApps", "(Ljava/lang/String;)Z", "")]
        public static bool HasMoreApps(string p0) {
            if (id_hasMoreApps_Ljava_lang_String_ == IntPtr.Zero)
                id_hasMoreApps_Ljava_lang_String_ = JNIEnv.GetStaticMethodID (class_ref, "hasMoreApps", "(Ljava/lang/String;)Z");
            IntPtr native_p0 = JNIEnv.NewString(p0);
            bool __ret = JNIEnv.CallStaticBooleanMethod(class_ref, id_hasMoreApps_Ljava_lang_String_, new JValue(native_p0));
            JNIEnv.DeleteLocalRef(native_p0);
            return __ret;
        }

        static IntPtr id_hasRewardedVideo_Ljava_lang_String_;

        [Register("hasRewardedVideo", "(Ljava/lang/String;)Z", "")]
        public static bool HasRewardedVideo(string p0) {
            if (id_hasRewardedVideo_Ljava_lang_String_ == IntPtr.Zero)
                id_hasRewardedVideo_Ljava_lang_String_ = JNIEnv.GetStaticMethodID (class_ref, "hasRewardedVideo", "(Ljava/lang/String;)Z");
            IntPtr native_p0 = JNIEnv.NewString(p0);
            bool __ret = JNIEnv.CallStaticBooleanMethod(class_ref, id_hasRewardedVideo_Ljava_lang_String_, new JValue(native_p0));
            JNIEnv.DeleteLocalRef(native_p0);
            return __ret;
        }

        static IntPtr id_onBackPressed;

        [Register("onBackPressed", "()Z", "")]
        public static bool OnBackPressed() {
            if (id_onBackPressed == IntPtr.Zero)
                id_onBackPressed = JNIEnv.GetStaticMethodID (class_ref, "onBackPressed", "()Z");
            return JNIEnv.CallStaticBooleanMethod(class_ref, id_onBackPressed);
        }

        static IntPtr id_onCreate_Landroid_app_Activity_;

        [Register("onCreate", "(Landroid/app/Activity;)V", "")]
        public static void OnCreate(global::Android.App.Activity p0) {
            if (id_onCreate_Landroid_app_Activity_ == IntPtr.Zero)
                id_onCreate_Landroid_app_Activity_ = JNIEnv.GetStaticMethodID (class_ref, "onCreate", "(Landroid/app/Activity;)V");
            JNIEnv.CallStaticVoidMethod(class_ref, id_onCreate_Landroid_app_Activity_, new JValue(p0));
        }

        static IntPtr id_onDestroy_Landroid_app_Activity_;

        [Register("onDestroy", "(Landroid/app/Activity;)V", "")]
        public static void OnDestroy(global::Android.App.Activity p0) {
            if (id_onDestroy_Landroid_app_Activity_ == IntPtr.Zero)
                id_onDestroy_Landroid_app_Activity_ = JNIEnv.GetStaticMethodID (class_ref, "onDestroy", "(Landroid/app/Activity;)V");
            JNIEnv.CallStaticVoidMethod(class_ref, id_onDestroy_Landroid_app_Activity_, new JValue(p0));
        }

        static IntPtr id_onPause_Landroid_app_Activity_;

        [Register("onPause", "(Landroid/app/Activity;)V", "")]
        public static void OnPause(global::Android.App.Activity p0) {
            if (id_onPause_Landroid_app_Activity_ == IntPtr.Zero)
                id_onPause_Landroid_app_Activity_ = JNIEnv.GetStaticMethodID (class_ref, "onPause", "(Landroid/app/Activity;)V");
            JNIEnv.CallStaticVoidMethod(class_ref, id_onPause_Landroid_app_Activity_, new JValue(p0));
        }

        static IntPtr id_onResume_Landroid_app_Activity_;

        [Register("onResume", "(Landroid/app/Activity;)V", "")]
        public static void OnResume(global::Android.App.Activity p0) {
            if (id_onResume_Landroid_app_Activity_ == IntPtr.Zero)
                id_onResume_Landroid_app_Activity_ = JNIEnv.GetStaticMethodID (class_ref, "onResume", "(Landroid/app/Activity;)V");
            JNIEnv.CallStaticVoidMethod(class_ref, id_onResume_Landroid_app_Activity_, new JValue(p0));
        }

        static IntPtr id_onStart_Landroid_app_Activity_;

        [Register("onStart", "(Landroid/app/Activity;)V", "")]
        public static void OnStart(global::Android.App.Activity p0) {
            if (id_onStart_Landroid_app_Activity_ == IntPtr.Zero)
                id_onStart_Landroid_app_Activity_ = JNIEnv.GetStaticMethodID (class_ref, "onStart", "(Landroid/app/Activity;)V");
            JNIEnv.CallStaticVoidMethod(class_ref, id_onStart_Landroid_app_Activity_, new JValue(p0));
        }

        static IntPtr id_onStop_Landroid_app_Activity_;

        [Register("onStop", "(Landroid/app/Activity;)V", "")]
        public static void OnStop(global::Android.App.Activity p0) {
            if (id_onStop_Landroid_app_Activity_ == IntPtr.Zero)
                id_onStop_Landroid_app_Activity_ = JNIEnv.GetStaticMethodID (class_ref, "onStop", "(Landroid/app/Activity;)V");
            JNIEnv.CallStaticVoidMethod(class_ref, id_onStop_Landroid_app_Activity_, new JValue(p0));
        }

        static IntPtr id_setDelegate_Lcom_chartboost_sdk_ChartboostDelegate_;

        [Register("setDelegate", "(Lcom/chartboost/sdk/ChartboostDelegate;)V", "")]
        public static void SetDelegate(global::Com.Chartboost.Sdk.ChartboostDelegate p0) {
            if (id_setDelegate_Lcom_chartboost_sdk_ChartboostDelegate_ == IntPtr.Zero)
                id_setDelegate_Lcom_chartboost_sdk_ChartboostDelegate_ = JNIEnv.GetStaticMethodID (class_ref, "setDelegate", "(Lcom/chartboost/sdk/ChartboostDelegate;)V");
            JNIEnv.CallStaticVoidMethod(class_ref, id_setDelegate_Lcom_chartboost_sdk_ChartboostDelegate_, new JValue(p0));
        }

        static IntPtr id_setFramework_Lcom_chartboost_sdk_Chartboost_CBFramework_;

        [Register("setFramework", "(Lcom/chartboost/sdk/Chartboost$CBFramework;)V", "")]
        public static void SetFramework(global::Com.Chartboost.Sdk.Chartboost.CBFramework p0) {
            if (id_setFramework_Lcom_chartboost_sdk_Chartboost_CBFramework_ == IntPtr.Zero)
                id_setFramework_Lcom_chartboost_sdk_Chartboost_CBFramework_ = JNIEnv.GetStaticMethodID (class_ref, "setFramework", "(Lcom/chartboost/sdk/Chartboost$CBFramework;)V");
            JNIEnv.CallStaticVoidMethod(class_ref, id_setFramework_Lcom_chartboost_sdk_Chartboost_CBFramework_, new JValue(p0));
        }

        static IntPtr id_setShouldDisplayLoadingViewForMoreApps_Z;

        [Register("setShouldDisplayLoadingViewForMoreApps", "(Z)V", "")]
        public static void SetShouldDisplayLoadingViewForMoreApps(bool p0) {
            if (id_setShouldDisplayLoadingViewForMoreApps_Z == IntPtr.Zero)
                id_setShouldDisplayLoadingViewForMoreApps_Z = JNIEnv.GetStaticMethodID (class_ref, "setShouldDisplayLoadingViewForMoreApps", "(Z)V");
            JNIEnv.CallStaticVoidMethod(class_ref, id_setShouldDisplayLoadingViewForMoreApps_Z, new JValue(p0));
        }

        static IntPtr id_setShouldPauseClickForConfirmation_Z;

        [Register("setShouldPauseClickForConfirmation", "(Z)V", "")]
        public static void SetShouldPauseClickForConfirmation(bool p0) {
            if (id_setShouldPauseClickForConfirmation_Z == IntPtr.Zero)
                id_setShouldPauseClickForConfirmation_Z = JNIEnv.GetStaticMethodID (class_ref, "setShouldPauseClickForConfirmation", "(Z)V");
            JNIEnv.CallStaticVoidMethod(class_ref, id_setShouldPauseClickForConfirmation_Z, new JValue(p0));
        }

        static IntPtr id_setShouldPrefetchVideoContent_Z;

        [Register("setShouldPrefetchVideoContent", "(Z)V", "")]
        public static void SetShouldPrefetchVideoContent(bool p0) {
            if (id_setShouldPrefetchVideoContent_Z == IntPtr.Zero)
                id_setShouldPrefetchVideoContent_Z = JNIEnv.GetStaticMethodID (class_ref, "setShouldPrefetchVideoContent", "(Z)V");
            JNIEnv.CallStaticVoidMethod(class_ref, id_setShouldPrefetchVideoContent_Z, new JValue(p0));
        }

        static IntPtr id_setShouldRequestInterstitialsInFirstSession_Z;

        [Register("setShouldRequestInterstitialsInFirstSession", "(Z)V", "")]
        public static void SetShouldRequestInterstitialsInFirstSession(bool p0) {
            if (id_setShouldRequestInterstitialsInFirstSession_Z == IntPtr.Zero)
                id_setShouldRequestInterstitialsInFirstSession_Z = JNIEnv.GetStaticMethodID (class_ref, "setShouldRequestInterstitialsInFirstSession", "(Z)V");
            JNIEnv.CallStaticVoidMethod(class_ref, id_setShouldRequestInterstitialsInFirstSession_Z, new JValue(p0));
        }

        static IntPtr id_showInterstitial_Ljava_lang_String_;

        [Register("showInterstitial", "(Ljava/lang/String;)V", "")]
        public static void ShowInterstitial(string p0) {
            if (id_showInterstitial_Ljava_lang_String_ == IntPtr.Zero)
                id_showInterstitial_Ljava_lang_String_ = JNIEnv.GetStaticMethodID (class_ref, "showInterstitial", "(Ljava/lang/String;)V");
            IntPtr native_p0 = JNIEnv.NewString(p0);
            JNIEnv.CallStaticVoidMethod(class_ref, id_showInterstitial_Ljava_lang_String_, new JValue(native_p0));
            JNIEnv.DeleteLocalRef(native_p0);
        }

        static IntPtr id_showMoreApps_Ljava_lang_String_;

        [Register("showMoreApps", "(Ljava/lang/String;)V", "")]
        public static void ShowMoreApps(string p0) {
            if (id_showMoreApps_Ljava_lang_String_ == IntPtr.Zero)
                id_showMoreApps_Ljava_lang_String_ = JNIEnv.GetStaticMethodID (class_ref, "showMoreApps", "(Ljava/lang/String;)V");
            IntPtr native_p0 = JNIEnv.NewString(p0);
            JNIEnv.CallStaticVoidMethod(class_ref, id_showMoreApps_Ljava_lang_String_, new JValue(native_p0));
            JNIEnv.DeleteLocalRef(native_p0);
        }

        static IntPtr id_showRewardedVideo_Ljava_lang_String_;

        [Register("showRewardedVideo", "(Ljava/lang/String;)V", "")]
        public static void ShowRewardedVideo(string p0) {
            if (id_showRewardedVideo_Ljava_lang_String_ == IntPtr.Zero)
                id_showRewardedVideo_Ljava_lang_String_ = JNIEnv.GetStaticMethodID (class_ref, "showRewardedVideo", "(Ljava/lang/String;)V");
            IntPtr native_p0 = JNIEnv.NewString(p0);
            JNIEnv.CallStaticVoidMethod(class_ref, id_showRewardedVideo_Ljava_lang_String_, new JValue(native_p0));
            JNIEnv.DeleteLocalRef(native_p0);
        }

        static IntPtr id_startWithAppId_Landroid_app_Activity_Ljava_lang_String_Ljava_lang_String_;

        [Register("startWithAppId", "(Landroid/app/Activity;Ljava/lang/String;Ljava/lang/String;)V", "")]
        public static void StartWithAppId(global::Android.App.Activity p0, string p1, string p2) {
            if (id_startWithAppId_Landroid_app_Activity_Ljava_lang_String_Ljava_lang_String_ == IntPtr.Zero)
                id_startWithAppId_Landroid_app_Activity_Ljava_lang_String_Ljava_lang_String_ = JNIEnv.GetStaticMethodID (class_ref, "startWithAppId", "(Landroid/app/Activity;Ljava/lang/String;Ljava/lang/String;)V");
            // Both strings are converted before the call because JNI needs every argument as a
            // value up front.
            IntPtr native_p1 = JNIEnv.NewString(p1);
            IntPtr native_p2 = JNIEnv.NewString(p2);
            JNIEnv.CallStaticVoidMethod(class_ref, id_startWithAppId_Landroid_app_Activity_Ljava_lang_String_Ljava_lang_String_, new JValue(p0), new JValue(native_p1), new JValue(native_p2));
            // Both temporary strings are freed after the call; the activity handle was never
            // created here, so it is not deleted.
            JNIEnv.DeleteLocalRef(native_p1);
            JNIEnv.DeleteLocalRef(native_p2);
        }

        /// <summary>
        /// The getter and setter bind two separate Java methods, so each keeps its own cached ID.
        /// </summary>
        static IntPtr id_getAutoCacheAds;
        static IntPtr id_setAutoCacheAds_Z;

        /// <summary>
        /// Groups the Java getAutoCacheAds and setAutoCacheAds static methods into one C# property;
        /// each accessor looks up only its own method.
        /// </summary>
        public static bool AutoCacheAds {
            [Register("getAutoCacheAds", "()Z", "GetGetAutoCacheAdsHandler")]
            get {
                if (id_getAutoCacheAds == IntPtr.Zero)
                    id_getAutoCacheAds = JNIEnv.GetStaticMethodID (class_ref, "getAutoCacheAds", "()Z");
                return JNIEnv.CallStaticBooleanMethod (class_ref, id_getAutoCacheAds);
            }
            [Register ("setAutoCacheAds", "(Z)V", "GetSetAutoCacheAds_ZHandler")]
            set {
                if (id_setAutoCacheAds_Z == IntPtr.Zero)
                    id_setAutoCacheAds_Z = JNIEnv.GetStaticMethodID (class_ref, "setAutoCacheAds", "(Z)V");
                JNIEnv.CallStaticVoidMethod (class_ref, id_setAutoCacheAds_Z, new JValue (value));
            }
        }

        /// <summary>
        /// Separate cached IDs for the Java getter and setter of the custom ID.
        /// </summary>
        static IntPtr id_getCustomId;
        static IntPtr id_setCustomId_Ljava_lang_String_;

        /// <summary>
        /// Property over the Java getCustomId and setCustomId static methods, converting strings
        /// both ways.
        /// </summary>
        public static string CustomId {
            [Register("getCustomId", "()Ljava/lang/String;", "GetGetCustomIdHandler")]
            get {
                if (id_getCustomId == IntPtr.Zero)
                    id_getCustomId = JNIEnv.GetStaticMethodID (class_ref, "getCustomId", "()Ljava/lang/String;");
                // GetString copies the returned Java string into a C# string and, through
                // TransferLocalRef, releases the local reference.
                return JNIEnv.GetString (JNIEnv.CallStaticObjectMethod (class_ref, id_getCustomId), JniHandleOwnership.TransferLocalRef);
            }
            [Register ("setCustomId", "(Ljava/lang/String;)V", "GetSetCustomId_Ljava_lang_String_Handler")]
            set {
                if (id_setCustomId_Ljava_lang_String_ == IntPtr.Zero)
                    id_setCustomId_Ljava_lang_String_ = JNIEnv.GetStaticMethodID (class_ref, "setCustomId", "(Ljava/lang/String;)V");
                // The setter builds a temporary Java string, passes it and deletes it once the
                // call returns.
                IntPtr native_value = JNIEnv.NewString (value);
                JNIEnv.CallStaticVoidMethod (class_ref, id_setCustomId_Ljava_lang_String_, new JValue (native_value));
                JNIEnv.DeleteLocalRef (native_value);
            }
        }

        static IntPtr id_getHostActivity;

        /// <summary>
        /// Read-only property over the Java getHostActivity method. It is protected, so it is
        /// reachable only from inside this class.
        /// </summary>
        protected static global::Android.App.Activity HostActivity {
            [Register("getHostActivity", "()Landroid/app/Activity;", "GetGetHostActivityHandler")]
            get {
                if (id_getHostActivity == IntPtr.Zero)
                    id_getHostActivity = JNIEnv.GetStaticMethodID (class_ref, "getHostActivity", "()Landroid/app/Activity;");
                // Wraps the returned activity reference, taking ownership of the local reference.
                return global::Java.Lang.Object.GetObject<global::Android.App.Activity> (JNIEnv.CallStaticObjectMethod (class_ref, id_getHostActivity), JniHandleOwnership.TransferLocalRef);
            }
        }

        /// <summary>
        /// Cached IDs for the Java getter and setter of the activity flag.
        /// </summary>
        static IntPtr id_getImpressionsUseActivities;
        static IntPtr id_setImpressionsUseActivities_Z;

        /// <summary>
        /// Boolean property backed by two Java static methods; a read always asks Java, so it
        /// reflects the latest set.
        /// </summary>
        public static bool ImpressionsUseActivities {
            [Register("getImpressionsUseActivities", "()Z", "GetGetImpressionsUseActivitiesHandler")]
            get {
                if (id_getImpressionsUseActivities == IntPtr.Zero)
                    id_getImpressionsUseActivities = JNIEnv.GetStaticMethodID (class_ref, "getImpressionsUseActivities", "()Z");
                return JNIEnv.CallStaticBooleanMethod (class_ref, id_getImpressionsUseActivities);
            }
            [Register ("setImpressionsUseActivities", "(Z)V", "GetSetImpressionsUseActivities_ZHandler")]
            set {
                if (id_setImpressionsUseActivities_Z == IntPtr.Zero)
                    id_setImpressionsUseActivities_Z = JNIEnv.GetStaticMethodID (class_ref, "setImpressionsUseActivities", "(Z)V");
                JNIEnv.CallStaticVoidMethod (class_ref, id_setImpressionsUseActivities_Z, new JValue (value));
            }
        }

        static IntPtr id_isAnyViewVisible;

        /// <summary>
        /// Read-only boolean property over the Java isAnyViewVisible method; there is no setter.
        /// </summary>
        public static bool IsAnyViewVisible {
            [Register("isAnyViewVisible", "()Z", "GetIsAnyViewVisibleHandler")]
            get {
                if (id_isAnyViewVisible == IntPtr.Zero)
                    id_isAnyViewVisible = JNIEnv.GetStaticMethodID (class_ref, "isAnyViewVisible", "()Z");
                return JNIEnv.CallStaticBooleanMethod (class_ref, id_isAnyViewVisible);
            }
        }

        /// <summary>
        /// Cached IDs for the logging level getter and setter.
        /// </summary>
        static IntPtr id_getLoggingLevel;
        static IntPtr id_setLoggingLevel_Lcom_chartboost_sdk_Libraries_CBLogging_Level_;

        /// <summary>
        /// Property whose value is a Java enum from the SDK's logging library, passed and returned
        /// as object references rather than numbers.
        /// </summary>
        public static global::Com.Chartboost.Sdk.Libraries.CBLogging.Level LoggingLevel {
            [Register("getLoggingLevel", "()Lcom/chartboost/sdk/Libraries/CBLogging$Level;", "GetGetLoggingLevelHandler")]
            get {
                if (id_getLoggingLevel == IntPtr.Zero)
                    id_getLoggingLevel = JNIEnv.GetStaticMethodID (class_ref, "getLoggingLevel", "()Lcom/chartboost/sdk/Libraries/CBLogging$Level;");
                // Wraps the returned level constant, taking over the local reference that came
                // back from Java.
                return global::Java.Lang.Object.GetObject<global::Com.Chartboost.Sdk.Libraries.CBLogging.Level> (JNIEnv.CallStaticObjectMethod (class_ref, id_getLoggingLevel), JniHandleOwnership.TransferLocalRef);
            }
            [Register ("setLoggingLevel", "(Lcom/chartboost/sdk/Libraries/CBLogging$Level;)V", "GetSetLoggingLevel_Lcom_chartboost_sdk_Libraries_CBLogging_Level_Handler")]
            set {
                if (id_setLoggingLevel_Lcom_chartboost_sdk_Libraries_CBLogging_Level_ == IntPtr.Zero)
                    id_setLoggingLevel_Lcom_chartboost_sdk_Libraries_CBLogging_Level_ = JNIEnv.GetStaticMethodID (class_ref, "setLoggingLevel", "(Lcom/chartboost/sdk/Libraries/CBLogging$Level;)V");
                // Passes the level constant's handle directly, so no reference is created or
                // deleted.
                JNIEnv.CallStaticVoidMethod (class_ref, id_setLoggingLevel_Lcom_chartboost_sdk_Libraries_CBLogging_Level_, new JValue (value));
            }
        }

        static IntPtr id_getValidContext;

        /// <summary>
        /// Protected read-only property over the Java getValidContext method; the result is wrapped
        /// as a Context, the type its signature declares.
        /// </summary>
        protected static global::Android.Content.Context ValidContext {
            [Register("getValidContext", "()Landroid/content/Context;", "GetGetValidContextHandler")]
            get {
                if (id_getValidContext == IntPtr.Zero)
                    id_getValidContext = JNIEnv.GetStaticMethodID (class_ref, "getValidContext", "()Landroid/content/Context;");
                // Wraps the returned context reference with TransferLocalRef, so the wrapper owns
                // and releases it.
                return global::Java.Lang.Object.GetObject<global::Android.Content.Context> (JNIEnv.CallStaticObjectMethod (class_ref, id_getValidContext), JniHandleOwnership.TransferLocalRef);
            }
        }
    }
}
