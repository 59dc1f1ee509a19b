using System;

namespace Com.Samsung.Android.Sdk.Iap.Lib.Listener {

	// Metadata.xml XPath interface reference: path="/api/package[@name='com.samsung.android.sdk.iap.lib.listener']/interface[@name='OnIapBindListener']"
	[global::Android.Runtime.RegisterAttribute ("com/samsung/android/sdk/iap/lib/listener/OnIapBindListener", "", "Com.Samsung.Android.Sdk.Iap.Lib.Listener.IOnIapBindListenerInvoker")]
	public interface IOnIapBindListener : global::Android.Runtime.IJavaObject, IDisposable {
		
		// Metadata.xml XPath method reference: path="/api/package[@name='com.samsung.android.sdk.iap.lib.listener']/interface[@name='OnIapBindListener']/method[@name='onBindIapFinished' and count(parameter)=1 and parameter[1][@type='int']]"
		[global::Android.Runtime.RegisterAttribute ("onBindIapFinished", "(I)V", "GetOnBindIapFinished_IHandler:Com.Samsung.Android.Sdk.Iap.Lib.Listener.IOnIapBindListenerInvoker, SamsungIAPHelperBinding")]
		void OnBindIapFinished (int p0);
	}
}
