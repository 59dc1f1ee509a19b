using System;

namespace Com.Samsung.Android.Sdk.Iap.Lib.Listener {

	// Metadata.xml XPath interface reference: path="/api/package[@name='com.samsung.android.sdk.iap.lib.listener']/interface[@name='OnGetItemListener']"
	/// <summary>
	/// Receives the store's catalog asked for with SamsungIapHelper.GetItemList: the outcome and
	/// the list of items, which is null when the request failed.
	/// </summary>
	[global::Android.Runtime.RegisterAttribute ("com/samsung/android/sdk/iap/lib/listener/OnGetItemListener", "", "Com.Samsung.Android.Sdk.Iap.Lib.Listener.IOnGetItemListenerInvoker")]
	public interface IOnGetItemListener : global::Android.Runtime.IJavaObject, IDisposable {

		// Metadata.xml XPath method reference: path="/api/package[@name='com.samsung.android.sdk.iap.lib.listener']/interface[@name='OnGetItemListener']/method[@name='onGetItem' and count(parameter)=2 and parameter[1][@type='com.samsung.android.sdk.iap.lib.vo.ErrorVo'] and parameter[2][@type='java.util.ArrayList&lt;com.samsung.android.sdk.iap.lib.vo.ItemVo&gt;']]"
		[global::Android.Runtime.RegisterAttribute ("onGetItem", "(Lcom/samsung/android/sdk/iap/lib/vo/ErrorVo;Ljava/util/ArrayList;)V", "GetOnGetItem_Lcom_samsung_android_sdk_iap_lib_vo_ErrorVo_Ljava_util_ArrayList_Handler:Com.Samsung.Android.Sdk.Iap.Lib.Listener.IOnGetItemListenerInvoker, SamsungIAPHelperBinding")]
		void OnGetItem (Com.Samsung.Android.Sdk.Iap.Lib.VO.ErrorVo p0, global::System.Collections.Generic.IList<Com.Samsung.Android.Sdk.Iap.Lib.VO.ItemVo> p1);
	}
}
