/*
 * Forwards each of the four setters to the Java method of the same name on the wrapped activity
 * through JNI. Each resolves its method id once from class_ref and caches it. When the object is
 * exactly BaseActivity the call is virtual; otherwise a nonvirtual call on ThresholdClass reaches
 * the Java implementation directly, looking its id up on every call. The two list setters first
 * turn the managed list into a Java list reference and free it afterwards, while the error and
 * purchase setters pass the Java object itself.
 */
using System;
using System.Collections.Generic;
using Android.Runtime;

namespace Com.Samsung.Android.Sdk.Iap.Lib.Activity {

	/// <summary>
	/// The setters through which the store's answer is handed to the activity (the error, the
	/// inbox, the item list, the purchase). The Java callbacks for them are n_Set... in
	/// BaseActivity.cs.
	/// </summary>
	public abstract partial class BaseActivity {

		// Metadata.xml XPath method reference: path="/api/package[@name='com.samsung.android.sdk.iap.lib.activity']/class[@name='BaseActivity']/method[@name='setErrorVo' and count(parameter)=1 and parameter[1][@type='com.samsung.android.sdk.iap.lib.vo.ErrorVo']]"
		[global::Android.Runtime.Register ("setErrorVo", "(Lcom/samsung/android/sdk/iap/lib/vo/ErrorVo;)V", "GetSetErrorVo_Lcom_samsung_android_sdk_iap_lib_vo_ErrorVo_Handler")]
		public virtual unsafe void SetErrorVo (global::Com.Samsung.Android.Sdk.Iap.Lib.VO.ErrorVo p0)
		{
			// The lookup uses the name and JNI signature from the Register attribute; a zero id
			// means not yet resolved, so the first call pays for it and later calls reuse it.
			if (id_setErrorVo_Lcom_samsung_android_sdk_iap_lib_vo_ErrorVo_ == IntPtr.Zero)
				id_setErrorVo_Lcom_samsung_android_sdk_iap_lib_vo_ErrorVo_ = JNIEnv.GetMethodID (class_ref, "setErrorVo", "(Lcom/samsung/android/sdk/iap/lib/vo/ErrorVo;)V");
			// The finally block is empty because p0 goes across by its existing handle and no
			// local reference is created here.
			try {
				// Nonvirtual for a managed subclass, so an override calling base does not loop.
				if (GetType () == ThresholdType)
					JNIEnv.CallVoidMethod (Handle, id_setErrorVo_Lcom_samsung_android_sdk_iap_lib_vo_ErrorVo_, new JValue (p0));
				else
					JNIEnv.CallNonvirtualVoidMethod (Handle, ThresholdClass, JNIEnv.GetMethodID (ThresholdClass, "setErrorVo", "(Lcom/samsung/android/sdk/iap/lib/vo/ErrorVo;)V"), new JValue (p0));
			} finally {
			}
		}

		// Metadata.xml XPath method reference: path="/api/package[@name='com.samsung.android.sdk.iap.lib.activity']/class[@name='BaseActivity']/method[@name='setInbox' and count(parameter)=1 and parameter[1][@type='java.util.ArrayList&lt;com.samsung.android.sdk.iap.lib.vo.InboxVo&gt;']]"
		[global::Android.Runtime.Register ("setInbox", "(Ljava/util/ArrayList;)V", "GetSetInbox_Ljava_util_ArrayList_Handler")]
		public virtual unsafe void SetInbox (IList<global::Com.Samsung.Android.Sdk.Iap.Lib.VO.InboxVo> p0)
		{
			if (id_setInbox_Ljava_util_ArrayList_ == IntPtr.Zero)
				id_setInbox_Ljava_util_ArrayList_ = JNIEnv.GetMethodID (class_ref, "setInbox", "(Ljava/util/ArrayList;)V");
			// The list goes to Java as a new local list reference, released after the call.
			IntPtr native_p0 = global::Android.Runtime.JavaList<global::Com.Samsung.Android.Sdk.Iap.Lib.VO.InboxVo>.ToLocalJniHandle (p0);
			try {
				// Both branches receive native_p0, the Java list, rather than the managed IList,
				// which JNI cannot pass.
				if (GetType () == ThresholdType)
					JNIEnv.CallVoidMethod (Handle, id_setInbox_Ljava_util_ArrayList_, new JValue (native_p0));
				else
					JNIEnv.CallNonvirtualVoidMethod (Handle, ThresholdClass, JNIEnv.GetMethodID (ThresholdClass, "setInbox", "(Ljava/util/ArrayList;)V"), new JValue (native_p0));
			} finally {
				// Freed in finally so the local reference is released even when the Java call
				// throws, instead of piling up until the native frame returns.
				JNIEnv.DeleteLocalRef (native_p0);
			}
		}

		// Metadata.xml XPath method reference: path="/api/package[@name='com.samsung.android.sdk.iap.lib.activity']/class[@name='BaseActivity']/method[@name='setItemList' and count(parameter)=1 and parameter[1][@type='java.util.ArrayList&lt;com.samsung.android.sdk.iap.lib.vo.ItemVo&gt;']]"
		[global::Android.Runtime.Register ("setItemList", "(Ljava/util/ArrayList;)V", "GetSetItemList_Ljava_util_ArrayList_Handler")]
		public virtual unsafe void SetItemList (IList<global::Com.Samsung.Android.Sdk.Iap.Lib.VO.ItemVo> p0)
		{
			if (id_setItemList_Ljava_util_ArrayList_ == IntPtr.Zero)
				id_setItemList_Ljava_util_ArrayList_ = JNIEnv.GetMethodID (class_ref, "setItemList", "(Ljava/util/ArrayList;)V");
			// Same conversion as SetInbox, for ItemVo elements; the ArrayList signature carries no
			// element type, so both methods have the same JNI shape.
			IntPtr native_p0 = global::Android.Runtime.JavaList<global::Com.Samsung.Android.Sdk.Iap.Lib.VO.ItemVo>.ToLocalJniHandle (p0);
			try {
				if (GetType () == ThresholdType)
					JNIEnv.CallVoidMethod (Handle, id_setItemList_Ljava_util_ArrayList_, new JValue (native_p0));
				else
					JNIEnv.CallNonvirtualVoidMethod (Handle, ThresholdClass, JNIEnv.GetMethodID (ThresholdClass, "setItemList", "(Ljava/util/ArrayList;)V"), new JValue (native_p0));
			} finally {
				JNIEnv.DeleteLocalRef (native_p0);
			}
		}

		// Metadata.xml XPath method reference: path="/api/package[@name='com.samsung.android.sdk.iap.lib.activity']/class[@name='BaseActivity']/method[@name='setPurchaseVo' and count(parameter)=1 and parameter[1][@type='com.samsung.android.sdk.iap.lib.vo.PurchaseVo']]"
		[global::Android.Runtime.Register ("setPurchaseVo", "(Lcom/samsung/android/sdk/iap/lib/vo/PurchaseVo;)V", "GetSetPurchaseVo_Lcom_samsung_android_sdk_iap_lib_vo_PurchaseVo_Handler")]
		public virtual unsafe void SetPurchaseVo (global::Com.Samsung.Android.Sdk.Iap.Lib.VO.PurchaseVo p0)
		{
			// Like SetErrorVo: the PurchaseVo goes across by its own handle, so nothing needs
			// freeing.
			if (id_setPurchaseVo_Lcom_samsung_android_sdk_iap_lib_vo_PurchaseVo_ == IntPtr.Zero)
				id_setPurchaseVo_Lcom_samsung_android_sdk_iap_lib_vo_PurchaseVo_ = JNIEnv.GetMethodID (class_ref, "setPurchaseVo", "(Lcom/samsung/android/sdk/iap/lib/vo/PurchaseVo;)V");
			try {
				if (GetType () == ThresholdType)
					JNIEnv.CallVoidMethod (Handle, id_setPurchaseVo_Lcom_samsung_android_sdk_iap_lib_vo_PurchaseVo_, new JValue (p0));
				else
					JNIEnv.CallNonvirtualVoidMethod (Handle, ThresholdClass, JNIEnv.GetMethodID (ThresholdClass, "setPurchaseVo", "(Lcom/samsung/android/sdk/iap/lib/vo/PurchaseVo;)V"), new JValue (p0));
			} finally {
			}
		}
	}
}
