/*
 * Wraps a Java Android activity class so managed code can use it. Each property reads or writes
 * one Java field of the wrapped object through a JNI field ID. Each method either calls into Java
 * or, through a registered handler, lets Java call a managed override. The class reference, field
 * IDs, method IDs and handler delegates are static, filled on first use and shared by all
 * instances. Constructors either adopt an existing Java handle or create a new Java object, and
 * every member then works on Handle. A small invoker subclass gives the abstract class a concrete
 * type.
 */
using System;
using System.Collections.Generic;
using System.Collections;
using Android.Runtime;
using Java.Interop;

namespace Com.Samsung.Android.Sdk.Iap.Lib.Activity {
	
	[global::Android.Runtime.Register ("com/samsung/android/sdk/iap/lib/activity/BaseActivity", DoNotGenerateAcw=true)]
	public abstract partial class BaseActivity : global::Android.App.Activity {
		
		/// <summary>
		/// JNI field IDs for the six Java fields. Each is looked up by its property on the first
		/// get or set and then reused; IntPtr.Zero means it has not been looked up yet.
		/// </summary>
		static IntPtr mErrorVo_jfieldId;
		static IntPtr mInbox_jfieldId;
		static IntPtr mItemList_jfieldId;
		static IntPtr mPurchaseVo_jfieldId;
		static IntPtr mShowErrorDialog_jfieldId;
		static IntPtr mShowSuccessDialog_jfieldId;
		/// <summary>
		/// Cached class reference, filled by JNIEnv.FindClass through the ref argument. It hides
		/// the base Activity's handle, so lookups in this class resolve against this Java class and
		/// not android.app.Activity.
		/// </summary>
		internal static new IntPtr java_class_handle;
		internal static new IntPtr class_ref {
			get {
				return JNIEnv.FindClass ("com/samsung/android/sdk/iap/lib/activity/BaseActivity", ref java_class_handle);
			}
		}

		/// <summary>
		/// The Java class targeted by non-virtual calls when a managed subclass is the running
		/// type; see the dispatch test in BindIapService.
		/// </summary>
		protected override IntPtr ThresholdClass {
			get { return class_ref; }
		}

		/// <summary>
		/// Each method compares this with GetType(). When they are equal, no managed subclass is
		/// involved, so a plain virtual Java call is safe to make.
		/// </summary>
		protected override global::System.Type ThresholdType {
			get { return typeof (BaseActivity); }
		}

		/// <summary>
		/// Adopts an existing Java object; transfer tells the wrapper whether it takes over the
		/// given reference or leaves it with the caller.
		/// </summary>
		protected BaseActivity (IntPtr javaReference, JniHandleOwnership transfer) : 
				base (javaReference, transfer)
		{
		}

		static IntPtr id_ctor;
		[global::Android.Runtime.Register (".ctor", "()V", "")]
		public BaseActivity () : base (IntPtr.Zero, JniHandleOwnership.DoNotTransfer)
		{
			// A non-zero Handle means the Java object already exists and is attached to this
			// wrapper, so no second Java instance is created.
			if (Handle != IntPtr.Zero)
				return;

			try {
				// For a managed subclass, the Java object is built from the subclass's own
				// registered type, so the subclass's Java peer is instantiated and its overrides
				// are visible from Java.
				if (GetType () != typeof (BaseActivity)) {
					SetHandle (
							JNIEnv.StartCreateInstance (GetType (), "()V"),
							JniHandleOwnership.TransferLocalRef);
					JNIEnv.FinishCreateInstance (Handle, "()V");
					return;
				}

				// The constructor ID is looked up once and then reused by later instances.
				if (id_ctor == IntPtr.Zero)
					id_ctor = JNIEnv.GetMethodID (class_ref, "<init>", "()V");
				// StartCreateInstance returns a local reference, and TransferLocalRef hands it to
				// this wrapper. FinishCreateInstance then runs the Java no-argument constructor on
				// that object.
				SetHandle (
						JNIEnv.StartCreateInstance (class_ref, id_ctor),
						JniHandleOwnership.TransferLocalRef);
				JNIEnv.FinishCreateInstance (Handle, class_ref, id_ctor);
			} finally {
			}
		}

		// Metadata.xml XPath field reference: path="/api/package[@name='com.samsung.android.sdk.iap.lib.activity']/class[@name='BaseActivity']/field[@name='mErrorVo']"
		[global::Android.Runtime.Register ("mErrorVo")]
		protected Com.Samsung.Android.Sdk.Iap.Lib.VO.ErrorVo MErrorVo {
			get {
				// On first use the getter looks up the field ID with the Java type signature. It
				// then reads the field and wraps the returned local reference. TransferLocalRef
				// makes the wrapper responsible for releasing that reference, and a null Java
				// field gives a null result.
				if (mErrorVo_jfieldId == IntPtr.Zero)
					mErrorVo_jfieldId = JNIEnv.GetFieldID (class_ref, "mErrorVo", "Lcom/samsung/android/sdk/iap/lib/vo/ErrorVo;");
				IntPtr __ret = JNIEnv.GetObjectField (Handle, mErrorVo_jfieldId);
				return global::Java.Lang.Object.GetObject<Com.Samsung.Android.Sdk.Iap.Lib.VO.ErrorVo> (__ret, JniHandleOwnership.TransferLocalRef);
			} 
			set {
				if (mErrorVo_jfieldId == IntPtr.Zero)
					mErrorVo_jfieldId = JNIEnv.GetFieldID (class_ref, "mErrorVo", "Lcom/samsung/android/sdk/iap/lib/vo/ErrorVo;");
				// ToLocalJniHandle makes a local reference for the value. The finally deletes it
				// even if SetField throws, because after the store the Java field holds the object
				// by itself.
				IntPtr native_value = JNIEnv.ToLocalJniHandle (value);
				try {
					JNIEnv.SetField (Handle, mErrorVo_jfieldId, native_value);
				} finally {
					JNIEnv.DeleteLocalRef (native_value);
				}
			}
		}
		
		// Metadata.xml XPath field reference: path="/api/package[@name='com.samsung.android.sdk.iap.lib.activity']/class[@name='BaseActivity']/field[@name='mInbox']"
		[global::Android.Runtime.Register ("mInbox")]
		protected IList MInbox {
			get {
				if (mInbox_jfieldId == IntPtr.Zero)
					mInbox_jfieldId = JNIEnv.GetFieldID (class_ref, "mInbox", "Ljava/util/ArrayList;");
				IntPtr __ret = JNIEnv.GetObjectField (Handle, mInbox_jfieldId);
				// The ArrayList field comes back as a non-generic IList over the Java list, with
				// untyped elements. The registered setter handlers further down use typed lists
				// instead.
				return global::Android.Runtime.JavaList.FromJniHandle (__ret, JniHandleOwnership.TransferLocalRef);
			} 
			set {
				if (mInbox_jfieldId == IntPtr.Zero)
					mInbox_jfieldId = JNIEnv.GetFieldID (class_ref, "mInbox", "Ljava/util/ArrayList;");
				// JavaList.ToLocalJniHandle turns the managed list into a local Java list
				// reference. That reference is released in the finally once the field has been
				// set.
				IntPtr native_value = global::Android.Runtime.JavaList.ToLocalJniHandle (value);
				try {
					JNIEnv.SetField (Handle, mInbox_jfieldId, native_value);
				} finally {
					JNIEnv.DeleteLocalRef (native_value);
				}
			}
		}
		
		// Metadata.xml XPath field reference: path="/api/package[@name='com.samsung.android.sdk.iap.lib.activity']/class[@name='BaseActivity']/field[@name='mItemList']"
		[global::Android.Runtime.Register ("mItemList")]
		protected IList MItemList {
			get {
				if (mItemList_jfieldId == IntPtr.Zero)
					mItemList_jfieldId = JNIEnv.GetFieldID (class_ref, "mItemList", "Ljava/util/ArrayList;");
				IntPtr __ret = JNIEnv.GetObjectField (Handle, mItemList_jfieldId);
				// Same read-and-wrap steps as MInbox, applied to the mItemList field.
				return global::Android.Runtime.JavaList.FromJniHandle (__ret, JniHandleOwnership.TransferLocalRef);
			} 
			set {
				if (mItemList_jfieldId == IntPtr.Zero)
					mItemList_jfieldId = JNIEnv.GetFieldID (class_ref, "mItemList", "Ljava/util/ArrayList;");
				IntPtr native_value = global::Android.Runtime.JavaList.ToLocalJniHandle (value);
				try {
					JNIEnv.SetField (Handle, mItemList_jfieldId, native_value);
				} finally {
					JNIEnv.DeleteLocalRef (native_value);
				}
			}
		}
		
		// Metadata.xml XPath field reference: path="/api/package[@name='com.samsung.android.sdk.iap.lib.activity']/class[@name='BaseActivity']/field[@name='mPurchaseVo']"
		[global::Android.Runtime.Register ("mPurchaseVo")]
		protected Com.Samsung.Android.Sdk.Iap.Lib.VO.PurchaseVo MPurchaseVo {
			get {
				if (mPurchaseVo_jfieldId == IntPtr.Zero)
					mPurchaseVo_jfieldId = JNIEnv.GetFieldID (class_ref, "mPurchaseVo", "Lcom/samsung/android/sdk/iap/lib/vo/PurchaseVo;");
				IntPtr __ret = JNIEnv.GetObjectField (Handle, mPurchaseVo_jfieldId);
				// Same steps as MErrorVo, with the result typed as PurchaseVo.
				return global::Java.Lang.Object.GetObject<Com.Samsung.Android.Sdk.Iap.Lib.VO.PurchaseVo> (__ret, JniHandleOwnership.TransferLocalRef);
			} 
			set {
				if (mPurchaseVo_jfieldId == IntPtr.Zero)
					mPurchaseVo_jfieldId = JNIEnv.GetFieldID (class_ref, "mPurchaseVo", "Lcom/samsung/android/sdk/iap/lib/vo/PurchaseVo;");
				IntPtr native_value = JNIEnv.ToLocalJniHandle (value);
				try {
					JNIEnv.SetField (Handle, mPurchaseVo_jfieldId, native_value);
				} finally {
					JNIEnv.DeleteLocalRef (native_value);
				}
			}
		}
		
		// Metadata.xml XPath field reference: path="/api/package[@name='com.samsung.android.sdk.iap.lib.activity']/class[@name='BaseActivity']/field[@name='mShowErrorDialog']"
		[global::Android.Runtime.Register ("mShowErrorDialog")]
		protected bool MShowErrorDialog {
			get {
				if (mShowErrorDialog_jfieldId == IntPtr.Zero)
					mShowErrorDialog_jfieldId = JNIEnv.GetFieldID (class_ref, "mShowErrorDialog", "Z");
				// The field has the primitive boolean signature "Z", so no object reference is
				// created and nothing needs to be released.
				return JNIEnv.GetBooleanField (Handle, mShowErrorDialog_jfieldId);
			} 
			set {
				if (mShowErrorDialog_jfieldId == IntPtr.Zero)
					mShowErrorDialog_jfieldId = JNIEnv.GetFieldID (class_ref, "mShowErrorDialog", "Z");
				try {
					JNIEnv.SetField (Handle, mShowErrorDialog_jfieldId, value);
				} finally {
				}
			}
		}
		
		// Metadata.xml XPath field reference: path="/api/package[@name='com.samsung.android.sdk.iap.lib.activity']/class[@name='BaseActivity']/field[@name='mShowSuccessDialog']"
		[global::Android.Runtime.Register ("mShowSuccessDialog")]
		protected bool MShowSuccessDialog {
			get {
				if (mShowSuccessDialog_jfieldId == IntPtr.Zero)
					mShowSuccessDialog_jfieldId = JNIEnv.GetFieldID (class_ref, "mShowSuccessDialog", "Z");
				// Same as MShowErrorDialog, for the mShowSuccessDialog field.
				return JNIEnv.GetBooleanField (Handle, mShowSuccessDialog_jfieldId);
			} 
			set {
				if (mShowSuccessDialog_jfieldId == IntPtr.Zero)
					mShowSuccessDialog_jfieldId = JNIEnv.GetFieldID (class_ref, "mShowSuccessDialog", "Z");
				try {
					JNIEnv.SetField (Handle, mShowSuccessDialog_jfieldId, value);
				} finally {
				}
			}
		}
		
		/// <summary>
		/// Cached bridge delegate for Java calls to bindIapService. The Register attribute on
		/// BindIapService names GetBindIapServiceHandler as the method that supplies it, and it is
		/// built only once.
		/// </summary>
		static Delegate cb_bindIapService;
#pragma warning disable 0169
		static Delegate GetBindIapServiceHandler ()
		{
			if (cb_bindIapService == null)
				cb_bindIapService = JNINativeWrapper.CreateDelegate ((Action<IntPtr, IntPtr>) n_BindIapService);
			return cb_bindIapService;
		}

		/// <summary>
		/// Runs when Java calls bindIapService. It finds the managed wrapper for the Java object
		/// and calls BindIapService, which may be a managed override. DoNotTransfer is used because
		/// the reference belongs to the JNI call and must not be released here.
		/// </summary>
		static void n_BindIapService (IntPtr jnienv, IntPtr native__this)
		{
			global::Com.Samsung.Android.Sdk.Iap.Lib.Activity.BaseActivity __this = global::Java.Lang.Object.GetObject<global::Com.Samsung.Android.Sdk.Iap.Lib.Activity.BaseActivity> (jnienv, native__this, JniHandleOwnership.DoNotTransfer);
			__this.BindIapService ();
		}
#pragma warning restore 0169

		static IntPtr id_bindIapService;
		// Metadata.xml XPath method reference: path="/api/package[@name='com.samsung.android.sdk.iap.lib.activity']/class[@name='BaseActivity']/method[@name='bindIapService' and count(parameter)=0]"
		[global::Android.Runtime.Register ("bindIapService", "()V", "GetBindIapServiceHandler")]
		public virtual unsafe void BindIapService ()
		{
			// The method ID for the virtual call path is cached after the first lookup.
			if (id_bindIapService == IntPtr.Zero)
				id_bindIapService = JNIEnv.GetMethodID (class_ref, "bindIapService", "()V");
			try {

				// If the runtime type is exactly ThresholdType, a virtual Java call runs whatever
				// the Java object defines. Otherwise a managed subclass is calling base, so a
				// non-virtual call into ThresholdClass runs this class's Java body. A virtual call
				// in that case would reach the managed override again and recurse.
				if (GetType () == ThresholdType)
					JNIEnv.CallVoidMethod  (Handle, id_bindIapService);
				else
					JNIEnv.CallNonvirtualVoidMethod  (Handle, ThresholdClass, JNIEnv.GetMethodID (ThresholdClass, "bindIapService", "()V"));
			} finally {
			}
		}
		
		/// <summary>
		/// Same handler pattern as bindIapService, except that the delegate returns the boolean
		/// from the managed CheckIapPackage to the Java caller.
		/// </summary>
		static Delegate cb_checkIapPackage;
#pragma warning disable 0169
		static Delegate GetCheckIapPackageHandler ()
		{
			if (cb_checkIapPackage == null)
				cb_checkIapPackage = JNINativeWrapper.CreateDelegate ((Func<IntPtr, IntPtr, bool>) n_CheckIapPackage);
			return cb_checkIapPackage;
		}

		static bool n_CheckIapPackage (IntPtr jnienv, IntPtr native__this)
		{
			global::Com.Samsung.Android.Sdk.Iap.Lib.Activity.BaseActivity __this = global::Java.Lang.Object.GetObject<global::Com.Samsung.Android.Sdk.Iap.Lib.Activity.BaseActivity> (jnienv, native__this, JniHandleOwnership.DoNotTransfer);
			// The managed result, which may come from an override, becomes the return value of the
			// Java checkIapPackage call.
			return __this.CheckIapPackage ();
		}
#pragma warning restore 0169

		static IntPtr id_checkIapPackage;
		// Metadata.xml XPath method reference: path="/api/package[@name='com.samsung.android.sdk.iap.lib.activity']/class[@name='BaseActivity']/method[@name='checkIapPackage' and count(parameter)=0]"
		[global::Android.Runtime.Register ("checkIapPackage", "()Z", "GetCheckIapPackageHandler")]
		public virtual unsafe bool CheckIapPackage ()
		{
			if (id_checkIapPackage == IntPtr.Zero)
				id_checkIapPackage = JNIEnv.GetMethodID (class_ref, "checkIapPackage", "()Z");
			try {

				// Uses the same dispatch test as BindIapService, with return signature ()Z. In the
				// subclass branch the method ID is looked up on every call instead of being
				// cached.
				if (GetType () == ThresholdType)
					return JNIEnv.CallBooleanMethod  (Handle, id_checkIapPackage);
				else
					return JNIEnv.CallNonvirtualBooleanMethod  (Handle, ThresholdClass, JNIEnv.GetMethodID (ThresholdClass, "checkIapPackage", "()Z"));
			} finally {
			}
		}
		
		/// <summary>
		/// Handler for Java calls to setErrorVo. It converts the ErrorVo argument to its managed
		/// wrapper and forwards it to SetErrorVo.
		/// </summary>
		static Delegate cb_setErrorVo_Lcom_samsung_android_sdk_iap_lib_vo_ErrorVo_;
#pragma warning disable 0169
		static Delegate GetSetErrorVo_Lcom_samsung_android_sdk_iap_lib_vo_ErrorVo_Handler ()
		{
			if (cb_setErrorVo_Lcom_samsung_android_sdk_iap_lib_vo_ErrorVo_ == null)
				cb_setErrorVo_Lcom_samsung_android_sdk_iap_lib_vo_ErrorVo_ = JNINativeWrapper.CreateDelegate ((Action<IntPtr, IntPtr, IntPtr>) n_SetErrorVo_Lcom_samsung_android_sdk_iap_lib_vo_ErrorVo_);
			return cb_setErrorVo_Lcom_samsung_android_sdk_iap_lib_vo_ErrorVo_;
		}

		static void n_SetErrorVo_Lcom_samsung_android_sdk_iap_lib_vo_ErrorVo_ (IntPtr jnienv, IntPtr native__this, IntPtr native_p0)
		{
			global::Com.Samsung.Android.Sdk.Iap.Lib.Activity.BaseActivity __this = global::Java.Lang.Object.GetObject<global::Com.Samsung.Android.Sdk.Iap.Lib.Activity.BaseActivity> (jnienv, native__this, JniHandleOwnership.DoNotTransfer);
			// DoNotTransfer: the argument reference belongs to the Java caller, so the wrapper
			// must not release it.
			global::Com.Samsung.Android.Sdk.Iap.Lib.VO.ErrorVo p0 = global::Java.Lang.Object.GetObject<global::Com.Samsung.Android.Sdk.Iap.Lib.VO.ErrorVo> (native_p0, JniHandleOwnership.DoNotTransfer);
			__this.SetErrorVo (p0);
		}
#pragma warning restore 0169

		/// <summary>
		/// These method IDs are cached by the setters in BaseActivity.Setters.cs; the handlers
		/// serve Java-to-managed dispatch of the same setters.
		/// </summary>
		static IntPtr id_setErrorVo_Lcom_samsung_android_sdk_iap_lib_vo_ErrorVo_;
		
		/// <summary>
		/// Handler for Java calls to setInbox, built once and cached like the others.
		/// </summary>
		static Delegate cb_setInbox_Ljava_util_ArrayList_;
#pragma warning disable 0169
		static Delegate GetSetInbox_Ljava_util_ArrayList_Handler ()
		{
			if (cb_setInbox_Ljava_util_ArrayList_ == null)
				cb_setInbox_Ljava_util_ArrayList_ = JNINativeWrapper.CreateDelegate ((Action<IntPtr, IntPtr, IntPtr>) n_SetInbox_Ljava_util_ArrayList_);
			return cb_setInbox_Ljava_util_ArrayList_;
		}

		static void n_SetInbox_Ljava_util_ArrayList_ (IntPtr jnienv, IntPtr native__this, IntPtr native_p0)
		{
			global::Com.Samsung.Android.Sdk.Iap.Lib.Activity.BaseActivity __this = global::Java.Lang.Object.GetObject<global::Com.Samsung.Android.Sdk.Iap.Lib.Activity.BaseActivity> (jnienv, native__this, JniHandleOwnership.DoNotTransfer);
			// The Java ArrayList argument is typed as IList<InboxVo> here, unlike the untyped
			// MInbox property, before it is forwarded to SetInbox.
			global::System.Collections.Generic.IList<global::Com.Samsung.Android.Sdk.Iap.Lib.VO.InboxVo> p0 = global::Android.Runtime.JavaList<global::Com.Samsung.Android.Sdk.Iap.Lib.VO.InboxVo>.FromJniHandle (native_p0, JniHandleOwnership.DoNotTransfer);
			__this.SetInbox (p0);
		}
#pragma warning restore 0169

		static IntPtr id_setInbox_Ljava_util_ArrayList_;
		
		/// <summary>
		/// Handler for Java calls to setItemList. It works like the setInbox handler.
		/// </summary>
		static Delegate cb_setItemList_Ljava_util_ArrayList_;
#pragma warning disable 0169
		static Delegate GetSetItemList_Ljava_util_ArrayList_Handler ()
		{
			if (cb_setItemList_Ljava_util_ArrayList_ == null)
				cb_setItemList_Ljava_util_ArrayList_ = JNINativeWrapper.CreateDelegate ((Action<IntPtr, IntPtr, IntPtr>) n_SetItemList_Ljava_util_ArrayList_);
			return cb_setItemList_Ljava_util_ArrayList_;
		}

		static void n_SetItemList_Ljava_util_ArrayList_ (IntPtr jnienv, IntPtr native__this, IntPtr native_p0)
		{
			global::Com.Samsung.Android.Sdk.Iap.Lib.Activity.BaseActivity __this = global::Java.Lang.Object.GetObject<global::Com.Samsung.Android.Sdk.Iap.Lib.Activity.BaseActivity> (jnienv, native__this, JniHandleOwnership.DoNotTransfer);
			// The list argument is typed as IList<ItemVo>; DoNotTransfer leaves the reference with
			// the Java caller.
			global::System.Collections.Generic.IList<global::Com.Samsung.Android.Sdk.Iap.Lib.VO.ItemVo> p0 = global::Android.Runtime.JavaList<global::Com.Samsung.Android.Sdk.Iap.Lib.VO.ItemVo>.FromJniHandle (native_p0, JniHandleOwnership.DoNotTransfer);
			__this.SetItemList (p0);
		}
#pragma warning restore 0169

		static IntPtr id_setItemList_Ljava_util_ArrayList_;
		
		/// <summary>
		/// Handler for Java calls to setPurchaseVo. It wraps the argument as PurchaseVo and
		/// forwards it to SetPurchaseVo.
		/// </summary>
		static Delegate cb_setPurchaseVo_Lcom_samsung_android_sdk_iap_lib_vo_PurchaseVo_;
#pragma warning disable 0169
		static Delegate GetSetPurchaseVo_Lcom_samsung_android_sdk_iap_lib_vo_PurchaseVo_Handler ()
		{
			if (cb_setPurchaseVo_Lcom_samsung_android_sdk_iap_lib_vo_PurchaseVo_ == null)
				cb_setPurchaseVo_Lcom_samsung_android_sdk_iap_lib_vo_PurchaseVo_ = JNINativeWrapper.CreateDelegate ((Action<IntPtr, IntPtr, IntPtr>) n_SetPurchaseVo_Lcom_samsung_android_sdk_iap_lib_vo_PurchaseVo_);
			return cb_setPurchaseVo_Lcom_samsung_android_sdk_iap_lib_vo_PurchaseVo_;
		}

		static void n_SetPurchaseVo_Lcom_samsung_android_sdk_iap_lib_vo_PurchaseVo_ (IntPtr jnienv, IntPtr native__this, IntPtr native_p0)
		{
			global::Com.Samsung.Android.Sdk.Iap.Lib.Activity.BaseActivity __this = global::Java.Lang.Object.GetObject<global::Com.Samsung.Android.Sdk.Iap.Lib.Activity.BaseActivity> (jnienv, native__this, JniHandleOwnership.DoNotTransfer);
			global::Com.Samsung.Android.Sdk.Iap.Lib.VO.PurchaseVo p0 = global::Java.Lang.Object.GetObject<global::Com.Samsung.Android.Sdk.Iap.Lib.VO.PurchaseVo> (native_p0, JniHandleOwnership.DoNotTransfer);
			__this.SetPurchaseVo (p0);
		}
#pragma warning restore 0169

		static IntPtr id_setPurchaseVo_Lcom_samsung_android_sdk_iap_lib_vo_PurchaseVo_;
		
	}

	// Metadata.xml XPath class reference: path="/api/package[@name='com.samsung.android.sdk.iap.lib.activity']/class[@name='BaseActivity']"
	[global::Android.Runtime.Register ("com/samsung/android/sdk/iap/lib/activity/BaseActivity", DoNotGenerateAcw=true)]
	internal class BaseActivityInvoker : BaseActivity {

		/// <summary>
		/// Wraps an existing Java object for which no managed subclass exists. BaseActivity is
		/// abstract, so a concrete type is needed to hold such a handle.
		/// </summary>
		public BaseActivityInvoker (IntPtr handle, JniHandleOwnership transfer) : base (handle, transfer) {
		}

		/// <summary>
		/// Returning the invoker's own type makes GetType() == ThresholdType true, so inherited
		/// methods take the virtual Java call path.
		/// </summary>
		protected override global::System.Type ThresholdType {
			get { return typeof (BaseActivityInvoker); }
		}
	}
}
