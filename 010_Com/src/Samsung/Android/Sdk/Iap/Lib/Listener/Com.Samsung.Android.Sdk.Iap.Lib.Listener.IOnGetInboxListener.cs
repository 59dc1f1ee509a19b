using System;

namespace Com.Samsung.Android.Sdk.Iap.Lib.Listener {

	// Metadata.xml XPath interface reference: path="/api/package[@name='com.samsung.android.sdk.iap.lib.listener']/interface[@name='OnGetInboxListener']"
	/// <summary>
	/// Receives the user's past purchases asked for with SamsungIapHelper.GetItemInboxList: the
	/// outcome and the list of purchases, which is null when the request failed.
	/// </summary>
	[global::Android.Runtime.RegisterAttribute ("com/samsung/android/sdk/iap/lib/listener/OnGetInboxListener", "", "Com.Samsung.Android.Sdk.Iap.Lib.Listener.IOnGetInboxListenerInvoker")]
	public interface IOnGetInboxListener : global::Android.Runtime.IJavaObject, IDisposable {

		// Metadata.xml XPath method reference: path="/api/package[@name='com.samsung.android.sdk.iap.lib.listener']/interface[@name='OnGetInboxListener']/method[@name='onGetItemInbox' and count(parameter)=2 and parameter[1][@type='com.samsung.android.sdk.iap.lib.vo.ErrorVo'] and parameter[2][@type='java.util.ArrayList&lt;com.samsung.android.sdk.iap.lib.vo.InboxVo&gt;']]"
		[global::Android.Runtime.RegisterAttribute ("onGetItemInbox", "(Lcom/samsung/android/sdk/iap/lib/vo/ErrorVo;Ljava/util/ArrayList;)V", "GetOnGetItemInbox_Lcom_samsung_android_sdk_iap_lib_vo_ErrorVo_Ljava_util_ArrayList_Handler:Com.Samsung.Android.Sdk.Iap.Lib.Listener.IOnGetInboxListenerInvoker, SamsungIAPHelperBinding")]
		void OnGetItemInbox (Com.Samsung.Android.Sdk.Iap.Lib.VO.ErrorVo p0, global::System.Collections.Generic.IList<Com.Samsung.Android.Sdk.Iap.Lib.VO.InboxVo> p1);
	}
}
