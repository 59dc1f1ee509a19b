/*
 * Exposes three Java types to C# through JNI: the PurchaseEvent enum with five constants, the
 * RegistrationEvent enum with three, and the InstallTracking broadcast receiver. Each accessor and
 * method resolves a JNI field or method ID on first use and caches it in a static field, so later
 * calls skip the lookup. Every lookup goes through the type's class_ref property, which caches the
 * Java class in java_class_handle. Values returned from Java arrive as local references, which are
 * handed over with TransferLocalRef so the managed wrapper takes ownership. The only state shared
 * across calls is these cached IDs and class handles.
 */
using System;
using Android.Runtime;

using Java.Interop;


namespace Com.Norlarix.Asotracking
{

	public partial class NorlarixTrackingManager : Java.Lang.Object
	{

		[Register ("com/norlarix/asotracking/NorlarixTrackingManager$PurchaseEvent", DoNotGenerateAcw=true)]
		public sealed partial class PurchaseEvent : global::Java.Lang.Enum
		{
			/// <summary>
			/// Cached JNI field ID for the static EVENT1 constant. It stays zero until Event1 is
			/// first read and is then reused for every later read.
			/// </summary>
			static IntPtr EVENT1_jfieldId;
			/// <summary>
			/// The EVENT2 to EVENT5 IDs follow the same rule, each filled by its own property.
			/// </summary>
			static IntPtr EVENT2_jfieldId;
			static IntPtr EVENT3_jfieldId;
			static IntPtr EVENT4_jfieldId;
			static IntPtr EVENT5_jfieldId;
			/// <summary>
			/// Storage that FindClass fills by reference through class_ref, so the class lookup by
			/// name is done once and the stored handle is returned afterwards.
			/// </summary>
			internal static IntPtr java_class_handle;
			static IntPtr id_valueOf_Ljava_lang_String_;
			/// <summary>
			/// Method ID for the static Java values() method, set on the first call to Values.
			/// </summary>
			static IntPtr id_values;

			// Metadata.xml XPath constructor reference: path="/api/package[@name='com.norlarix.asotracking']/class[@name='NorlarixTrackingManager.PurchaseEvent']/constructor[@name='NorlarixTrackingManager.PurchaseEvent' and count(parameter)=0]"
			internal PurchaseEvent (IntPtr javaReference, JniHandleOwnership transfer) : base (javaReference, transfer)
			{
			}

			/// <summary>
			/// Reads the Java constant EVENT1 and returns it as a managed peer. Because Java enum
			/// constants are singletons, repeated reads refer to the same Java object.
			/// </summary>
			[Register ("EVENT1")]
			public static global::Com.Norlarix.Asotracking.NorlarixTrackingManager.PurchaseEvent Event1 {
				get {
					// Zero means the field ID has not been resolved yet. The lookup by name and by
					// type signature happens only here; a wrong signature would make the JNI
					// lookup fail instead of returning an ID.
					if (EVENT1_jfieldId == IntPtr.Zero)
						EVENT1_jfieldId = JNIEnv.GetStaticFieldID (class_ref, "EVENT1", "Lcom/norlarix/asotracking/NorlarixTrackingManager$PurchaseEvent;");
					// Each read returns a fresh local reference to the constant object.
					IntPtr __ret = JNIEnv.GetStaticObjectField (class_ref, EVENT1_jfieldId);
					// TransferLocalRef gives the local reference to GetObject, which takes it
					// over. It must not be released again here.
					return global::Java.Lang.Object.GetObject<global::Com.Norlarix.Asotracking.NorlarixTrackingManager.PurchaseEvent> (__ret, JniHandleOwnership.TransferLocalRef);
				}
			}

			/// <summary>
			/// Same pattern as Event1 for the EVENT2 constant, with its own cached field ID.
			/// </summary>
			[Register ("EVENT2")]
			public static global::Com.Norlarix.Asotracking.NorlarixTrackingManager.PurchaseEvent Event2 {
				get {
					if (EVENT2_jfieldId == IntPtr.Zero)
						EVENT2_jfieldId = JNIEnv.GetStaticFieldID (class_ref, "EVENT2", "Lcom/norlarix/asotracking/NorlarixTrackingManager$PurchaseEvent;");
					IntPtr __ret = JNIEnv.GetStaticObjectField (class_ref, EVENT2_jfieldId);
					return global::Java.Lang.Object.GetObject<global::Com.Norlarix.Asotracking.NorlarixTrackingManager.PurchaseEvent> (__ret, JniHandleOwnership.TransferLocalRef);
				}
			}

			/// <summary>
			/// Same pattern for EVENT3.
			/// </summary>
			[Register ("EVENT3")]
			public static global::Com.Norlarix.Asotracking.NorlarixTrackingManager.PurchaseEvent Event3 {
				get {
					if (EVENT3_jfieldId == IntPtr.Zero)
						EVENT3_jfieldId = JNIEnv.GetStaticFieldID (class_ref, "EVENT3", "Lcom/norlarix/asotracking/NorlarixTrackingManager$PurchaseEvent;");
					IntPtr __ret = JNIEnv.GetStaticObjectField (class_ref, EVENT3_jfieldId);
					return global::Java.Lang.Object.GetObject<global::Com.Norlarix.Asotracking.NorlarixTrackingManager.PurchaseEvent> (__ret, JniHandleOwnership.TransferLocalRef);
				}
			}

			/// <summary>
			/// Same pattern for EVENT4.
			/// </summary>
			[Register ("EVENT4")]
			public static global::Com.Norlarix.Asotracking.NorlarixTrackingManager.PurchaseEvent Event4 {
				get {
					if (EVENT4_jfieldId == IntPtr.Zero)
						EVENT4_jfieldId = JNIEnv.GetStaticFieldID (class_ref, "EVENT4", "Lcom/norlarix/asotracking/NorlarixTrackingManager$PurchaseEvent;");
					IntPtr __ret = JNIEnv.GetStaticObjectField (class_ref, EVENT4_jfieldId);
					return global::Java.Lang.Object.GetObject<global::Com.Norlarix.Asotracking.NorlarixTrackingManager.PurchaseEvent> (__ret, JniHandleOwnership.TransferLocalRef);
				}
			}

			/// <summary>
			/// Same pattern for EVENT5.
			/// </summary>
			[Register ("EVENT5")]
			public static global::Com.Norlarix.Asotracking.NorlarixTrackingManager.PurchaseEvent Event5 {
				get {
					if (EVENT5_jfieldId == IntPtr.Zero)
						EVENT5_jfieldId = JNIEnv.GetStaticFieldID (class_ref, "EVENT5", "Lcom/norlarix/asotracking/NorlarixTrackingManager$PurchaseEvent;");
					IntPtr __ret = JNIEnv.GetStaticObjectField (class_ref, EVENT5_jfieldId);
					return global::Java.Lang.Object.GetObject<global::Com.Norlarix.Asotracking.NorlarixTrackingManager.PurchaseEvent> (__ret, JniHandleOwnership.TransferLocalRef);
				}
			}

			/// <summary>
			/// Resolves the nested Java class by its JNI name, using a $ separator for the inner
			/// class. Every field and method lookup in this type depends on this property.
			/// </summary>
			internal static IntPtr class_ref {
				get {
					return JNIEnv.FindClass ("com/norlarix/asotracking/NorlarixTrackingManager$PurchaseEvent", ref java_class_handle);
				}
			}

			/// <summary>
			/// ThresholdClass and ThresholdType report the Java class and managed type that this
			/// wrapper covers. The Java.Lang.Object base uses them when it resolves members for
			/// this peer.
			/// </summary>
			protected override IntPtr ThresholdClass {
				get { return class_ref; }
			}

			protected override global::System.Type ThresholdType {
				get { return typeof (PurchaseEvent); }
			}

			/// <summary>
			/// Calls Java's static values(), which builds a new array of all constants in
			/// declaration order. That array is then converted into a managed array of peers.
			/// </summary>
			[Register ("values", "()[Lcom/norlarix/asotracking/NorlarixTrackingManager$PurchaseEvent;", "")]
			public static global::Com.Norlarix.Asotracking.NorlarixTrackingManager.PurchaseEvent[] Values ()
			{
				// The method ID is resolved only on the first call.
				if (id_values == IntPtr.Zero)
					id_values = JNIEnv.GetStaticMethodID (class_ref, "values", "()[Lcom/norlarix/asotracking/NorlarixTrackingManager$PurchaseEvent;");
				try {
					// GetArray takes ownership of the returned array reference and wraps each
					// element as PurchaseEvent. If Java returned a null array, the cast result is
					// null.
					return (global::Com.Norlarix.Asotracking.NorlarixTrackingManager.PurchaseEvent[]) JNIEnv.GetArray (JNIEnv.CallStaticObjectMethod (class_ref, id_values), JniHandleOwnership.TransferLocalRef, typeof (global::Com.Norlarix.Asotracking.NorlarixTrackingManager.PurchaseEvent));
				} finally {
				}
			}
		}

		[Register ("com/norlarix/asotracking/NorlarixTrackingManager$RegistrationEvent", DoNotGenerateAcw=true)]
		public sealed partial class RegistrationEvent : global::Java.Lang.Enum
		{
			/// <summary>
			/// Same layout as in PurchaseEvent, but with three constants, EVENT1 to EVENT3, each
			/// with its own cached field ID.
			/// </summary>
			static IntPtr EVENT1_jfieldId;
			static IntPtr EVENT2_jfieldId;
			static IntPtr EVENT3_jfieldId;
			internal static IntPtr java_class_handle;
			static IntPtr id_valueOf_Ljava_lang_String_;
			static IntPtr id_values;

			// Metadata.xml XPath constructor reference: path="/api/package[@name='com.norlarix.asotracking']/class[@name='NorlarixTrackingManager.RegistrationEvent']/constructor[@name='NorlarixTrackingManager.RegistrationEvent' and count(parameter)=0]"
			internal RegistrationEvent (IntPtr javaReference, JniHandleOwnership transfer) : base (javaReference, transfer)
			{
			}

			/// <summary>
			/// Returns the Java constant EVENT1 of RegistrationEvent. It is resolved and wrapped
			/// the same way as the purchase constants.
			/// </summary>
			[Register ("EVENT1")]
			public static global::Com.Norlarix.Asotracking.NorlarixTrackingManager.RegistrationEvent Event1 {
				get {
					if (EVENT1_jfieldId == IntPtr.Zero)
						EVENT1_jfieldId = JNIEnv.GetStaticFieldID (class_ref, "EVENT1", "Lcom/norlarix/asotracking/NorlarixTrackingManager$RegistrationEvent;");
					IntPtr __ret = JNIEnv.GetStaticObjectField (class_ref, EVENT1_jfieldId);
					return global::Java.Lang.Object.GetObject<global::Com.Norlarix.Asotracking.NorlarixTrackingManager.RegistrationEvent> (__ret, JniHandleOwnership.TransferLocalRef);
				}
			}

			/// <summary>
			/// Same pattern for EVENT2.
			/// </summary>
			[Register ("EVENT2")]
			public static global::Com.Norlarix.Asotracking.NorlarixTrackingManager.RegistrationEvent Event2 {
				get {
					if (EVENT2_jfieldId == IntPtr.Zero)
						EVENT2_jfieldId = JNIEnv.GetStaticFieldID (class_ref, "EVENT2", "Lcom/norlarix/asotracking/NorlarixTrackingManager$RegistrationEvent;");
					IntPtr __ret = JNIEnv.GetStaticObjectField (class_ref, EVENT2_jfieldId);
					return global::Java.Lang.Object.GetObject<global::Com.Norlarix.Asotracking.NorlarixTrackingManager.RegistrationEvent> (__ret, JniHandleOwnership.TransferLocalRef);
				}
			}

			/// <summary>
			/// Same pattern for EVENT3.
			/// </summary>
			[Register ("EVENT3")]
			public static global::Com.Norlarix.Asotracking.NorlarixTrackingManager.RegistrationEvent Event3 {
				get {
					if (EVENT3_jfieldId == IntPtr.Zero)
						EVENT3_jfieldId = JNIEnv.GetStaticFieldID (class_ref, "EVENT3", "Lcom/norlarix/asotracking/NorlarixTrackingManager$RegistrationEvent;");
					IntPtr __ret = JNIEnv.GetStaticObjectField (class_ref, EVENT3_jfieldId);
					return global::Java.Lang.Object.GetObject<global::Com.Norlarix.Asotracking.NorlarixTrackingManager.RegistrationEvent> (__ret, JniHandleOwnership.TransferLocalRef);
				}
			}

			/// <summary>
			/// Caches the RegistrationEvent class handle in this type's own java_class_handle. That
			/// handle is separate from the one PurchaseEvent uses.
			/// </summary>
			internal static IntPtr class_ref {
				get {
					return JNIEnv.FindClass ("com/norlarix/asotracking/NorlarixTrackingManager$RegistrationEvent", ref java_class_handle);
				}
			}

			protected override IntPtr ThresholdClass {
				get { return class_ref; }
			}

			protected override global::System.Type ThresholdType {
				get { return typeof (RegistrationEvent); }
			}

			/// <summary>
			/// Returns all three RegistrationEvent constants in declaration order, as a new managed
			/// array on each call.
			/// </summary>
			[Register ("values", "()[Lcom/norlarix/asotracking/NorlarixTrackingManager$RegistrationEvent;", "")]
			public static global::Com.Norlarix.Asotracking.NorlarixTrackingManager.RegistrationEvent[] Values ()
			{
				if (id_values == IntPtr.Zero)
					id_values = JNIEnv.GetStaticMethodID (class_ref, "values", "()[Lcom/norlarix/asotracking/NorlarixTrackingManager$RegistrationEvent;");
				try {
					// As in PurchaseEvent.Values, the array reference is transferred to GetArray,
					// and each element is wrapped as RegistrationEvent.
					return (global::Com.Norlarix.Asotracking.NorlarixTrackingManager.RegistrationEvent[]) JNIEnv.GetArray (JNIEnv.CallStaticObjectMethod (class_ref, id_values), JniHandleOwnership.TransferLocalRef, typeof (global::Com.Norlarix.Asotracking.NorlarixTrackingManager.RegistrationEvent));
				} finally {
				}
			}
		}
	}

	// Metadata.xml XPath class reference: path="/api/package[@name='com.norlarix.asotracking']/class[@name='InstallTracking']"
	[global::Android.Runtime.Register ("com/norlarix/asotracking/InstallTracking", DoNotGenerateAcw=true)]
	public sealed partial class InstallTracking : global::Android.Content.BroadcastReceiver
	{
		/// <summary>
		/// Cached class handle for InstallTracking. The constructor and onReceive method IDs below
		/// are likewise resolved on first use.
		/// </summary>
		internal static IntPtr java_class_handle;
		static IntPtr id_ctor;
		static IntPtr id_onReceive_Landroid_content_Context_Landroid_content_Intent_;

		/// <summary>
		/// Wraps an existing Java receiver object. The transfer argument decides whether this peer
		/// takes ownership of the reference.
		/// </summary>
		internal InstallTracking (IntPtr javaReference, JniHandleOwnership transfer) : base (javaReference, transfer)
		{
		}

		// Metadata.xml XPath constructor reference: path="/api/package[@name='com.norlarix.asotracking']/class[@name='InstallTracking']/constructor[@name='InstallTracking' and count(parameter)=0]"
		[Register (".ctor", "()V", "")]
		public InstallTracking () : base (IntPtr.Zero, JniHandleOwnership.DoNotTransfer)
		{
			// A nonzero handle means a Java object is already bound to this peer. Going on would
			// create a second Java instance and drop the first.
			if (Handle != IntPtr.Zero)
				return;

			try {
				if (GetType () != typeof (InstallTracking)) {
					SetHandle (
							global::Android.Runtime.JNIEnv.StartCreateInstance (GetType (), "()V"),
							JniHandleOwnership.TransferLocalRef);
					global::Android.Runtime.JNIEnv.FinishCreateInstance (Handle, "()V");
					return;
				}

				// Resolves the no-argument Java constructor once.
				if (id_ctor == IntPtr.Zero)
					id_ctor = JNIEnv.GetMethodID (class_ref, "<init>", "()V");
				// StartCreateInstance allocates the Java object, and SetHandle takes over its
				// local reference. FinishCreateInstance then runs the constructor. Binding the
				// handle before the constructor runs lets callbacks during construction find this
				// peer.
				SetHandle (
						global::Android.Runtime.JNIEnv.StartCreateInstance (class_ref, id_ctor),
						JniHandleOwnership.TransferLocalRef);
				JNIEnv.FinishCreateInstance (Handle, class_ref, id_ctor);
			} finally {
			}
		}

		internal static IntPtr class_ref {
			get {
				return JNIEnv.FindClass ("com/norlarix/asotracking/InstallTracking", ref java_class_handle);
			}
		}

		protected override IntPtr ThresholdClass {
			get { return class_ref; }
		}

		protected override global::System.Type ThresholdType {
			get { return typeof (InstallTracking); }
		}

		// Metadata.xml XPath method reference: path="/api/package[@name='com.norlarix.asotracking']/class[@name='InstallTracking']/method[@name='onReceive' and count(parameter)=2 and parameter[1][@type='android.content.Context'] and parameter[2][@type='android.content.Intent']]"
		[Register ("onReceive", "(Landroid/content/Context;Landroid/content/Intent;)V", "")]
		public override unsafe void OnReceive (global::Android.Content.Context p0, global::Android.Content.Intent p1)
		{
			// The class is sealed, so no managed subclass can override this and the plain virtual
			// call always reaches the Java receiver.
			if (id_onReceive_Landroid_content_Context_Landroid_content_Intent_ == IntPtr.Zero)
				id_onReceive_Landroid_content_Context_Landroid_content_Intent_ = JNIEnv.GetMethodID (class_ref, "onReceive", "(Landroid/content/Context;Landroid/content/Intent;)V");
			try {
				// Each JValue carries the handle of its argument; a null context or intent is
				// passed to Java as a null reference.
				JNIEnv.CallVoidMethod (Handle, id_onReceive_Landroid_content_Context_Landroid_content_Intent_, new JValue (p0), new JValue (p1));
			} finally {
			}
		}
	}
}
