using System;

namespace Com.Samsung.Android.Sdk.Iap.Lib.Listener {

	// Metadata.xml XPath interface reference: path="/api/package[@name='com.samsung.android.sdk.iap.lib.listener']/interface[@name='OnPaymentListener']"
	[global::Android.Runtime.RegisterAttribute ("com/samsung/android/sdk/iap/lib/listener/OnPaymentListener", "", "Com.Samsung.Android.Sdk.Iap.Lib.Listener.IOnPaymentListenerInvoker")]
	public interface IOnPaymentListener : global::Android.Runtime.IJavaObject, IDisposable {
		
		// Metadata.xml XPath method reference: path="/api/package[@name='com.samsung.android.sdk.iap.lib.listener']/interface[@name='OnPaymentListener']/method[@name='onPayment' and count(parameter)=2 and parameter[1][@type='com.samsung.android.sdk.iap.lib.vo.ErrorVo'] and parameter[2][@type='com.samsung.android.sdk.iap.lib.vo.PurchaseVo']]"
		[global::Android.Runtime.RegisterAttribute ("onPayment", "(Lcom/samsung/android/sdk/iap/lib/vo/ErrorVo;Lcom/samsung/android/sdk/iap/lib/vo/PurchaseVo;)V", "GetOnPayment_Lcom_samsung_android_sdk_iap_lib_vo_ErrorVo_Lcom_samsung_android_sdk_iap_lib_vo_PurchaseVo_Handler:Com.Samsung.Android.Sdk.Iap.Lib.Listener.IOnPaymentListenerInvoker, SamsungIAPHelperBinding")]
		void OnPayment (Com.Samsung.Android.Sdk.Iap.Lib.VO.ErrorVo p0, Com.Samsung.Android.Sdk.Iap.Lib.VO.PurchaseVo p1);
	}
}
