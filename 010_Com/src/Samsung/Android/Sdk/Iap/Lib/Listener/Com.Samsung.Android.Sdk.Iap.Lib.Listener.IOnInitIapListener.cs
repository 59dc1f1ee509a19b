using System;

namespace Com.Samsung.Android.Sdk.Iap.Lib.Listener {

	// Metadata.xml XPath interface reference: path="/api/package[@name='com.samsung.android.sdk.iap.lib.listener']/interface[@name='OnInitIapListener']"
	[global::Android.Runtime.RegisterAttribute ("com/samsung/android/sdk/iap/lib/listener/OnInitIapListener", "", "Com.Samsung.Android.Sdk.Iap.Lib.Listener.IOnInitIapListenerInvoker")]
	public interface IOnInitIapListener : global::Android.Runtime.IJavaObject, IDisposable {
		
		// Metadata.xml XPath method reference: path="/api/package[@name='com.samsung.android.sdk.iap.lib.listener']/interface[@name='OnInitIapListener']/method[@name='onSucceedInitIap' and count(parameter)=0]"
		[global::Android.Runtime.RegisterAttribute ("onSucceedInitIap", "()V", "GetOnSucceedInitIapHandler:Com.Samsung.Android.Sdk.Iap.Lib.Listener.IOnInitIapListenerInvoker, SamsungIAPHelperBinding")]
		void OnSucceedInitIap ();
	}
}
