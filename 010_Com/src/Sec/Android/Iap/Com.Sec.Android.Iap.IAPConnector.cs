using System;

namespace Com.Sec.Android.Iap {

	// Metadata.xml XPath interface reference: path="/api/package[@name='com.sec.android.iap']/interface[@name='IAPConnector']"
	[global::Android.Runtime.RegisterAttribute ("com/sec/android/iap/IAPConnector", "", "Com.Sec.Android.Iap.IAPConnectorInvoker")]
	public interface IAPConnector : global::Android.OS.IInterface, global::Android.Runtime.IJavaObject, IDisposable {
		
		// Metadata.xml XPath method reference: path="/api/package[@name='com.sec.android.iap']/interface[@name='IAPConnector']/method[@name='getItemList' and count(parameter)=6 and parameter[1][@type='int'] and parameter[2][@type='java.lang.String'] and parameter[3][@type='java.lang.String'] and parameter[4][@type='int'] and parameter[5][@type='int'] and parameter[6][@type='java.lang.String']]"
		[global::Android.Runtime.RegisterAttribute ("getItemList", "(ILjava/lang/String;Ljava/lang/String;IILjava/lang/String;)Landroid/os/Bundle;", "GetGetItemList_ILjava_lang_String_Ljava_lang_String_IILjava_lang_String_Handler:Com.Sec.Android.Iap.IAPConnectorInvoker, SamsungIAPHelperBinding")]
		global::Android.OS.Bundle GetItemList (int p0, string p1, string p2, int p3, int p4, string p5);

		// Metadata.xml XPath method reference: path="/api/package[@name='com.sec.android.iap']/interface[@name='IAPConnector']/method[@name='getItemsInbox2' and count(parameter)=2 and parameter[1][@type='java.lang.String'] and parameter[2][@type='java.lang.String']]"
		[global::Android.Runtime.RegisterAttribute ("getItemsInbox2", "(Ljava/lang/String;Ljava/lang/String;)Landroid/os/Bundle;", "GetGetItemsInbox2_Ljava_lang_String_Ljava_lang_String_Handler:Com.Sec.Android.Iap.IAPConnectorInvoker, SamsungIAPHelperBinding")]
		global::Android.OS.Bundle GetItemsInbox2 (string p0, string p1);

		// Metadata.xml XPath method reference: path="/api/package[@name='com.sec.android.iap']/interface[@name='IAPConnector']/method[@name='getItemsInbox' and count(parameter)=6 and parameter[1][@type='java.lang.String'] and parameter[2][@type='java.lang.String'] and parameter[3][@type='int'] and parameter[4][@type='int'] and parameter[5][@type='java.lang.String'] and parameter[6][@type='java.lang.String']]"
		[global::Android.Runtime.RegisterAttribute ("getItemsInbox", "(Ljava/lang/String;Ljava/lang/String;IILjava/lang/String;Ljava/lang/String;)Landroid/os/Bundle;", "GetGetItemsInbox_Ljava_lang_String_Ljava_lang_String_IILjava_lang_String_Ljava_lang_String_Handler:Com.Sec.Android.Iap.IAPConnectorInvoker, SamsungIAPHelperBinding")]
		global::Android.OS.Bundle GetItemsInbox (string p0, string p1, int p2, int p3, string p4, string p5);

		// Metadata.xml XPath method reference: path="/api/package[@name='com.sec.android.iap']/interface[@name='IAPConnector']/method[@name='init' and count(parameter)=1 and parameter[1][@type='int']]"
		[global::Android.Runtime.RegisterAttribute ("init", "(I)Landroid/os/Bundle;", "GetInit_IHandler:Com.Sec.Android.Iap.IAPConnectorInvoker, SamsungIAPHelperBinding")]
		global::Android.OS.Bundle Init (int p0);

		// Metadata.xml XPath method reference: path="/api/package[@name='com.sec.android.iap']/interface[@name='IAPConnector']/method[@name='requestCmd' and count(parameter)=2 and parameter[1][@type='com.sec.android.iap.IAPServiceCallback'] and parameter[2][@type='android.os.Bundle']]"
		[global::Android.Runtime.RegisterAttribute ("requestCmd", "(Lcom/sec/android/iap/IAPServiceCallback;Landroid/os/Bundle;)Z", "GetRequestCmd_Lcom_sec_android_iap_IAPServiceCallback_Landroid_os_Bundle_Handler:Com.Sec.Android.Iap.IAPConnectorInvoker, SamsungIAPHelperBinding")]
		bool RequestCmd (global::Com.Sec.Android.Iap.IAPServiceCallback p0, global::Android.OS.Bundle p1);

		// Metadata.xml XPath method reference: path="/api/package[@name='com.sec.android.iap']/interface[@name='IAPConnector']/method[@name='unregisterCallback' and count(parameter)=1 and parameter[1][@type='com.sec.android.iap.IAPServiceCallback']]"
		[global::Android.Runtime.RegisterAttribute ("unregisterCallback", "(Lcom/sec/android/iap/IAPServiceCallback;)Z", "GetUnregisterCallback_Lcom_sec_android_iap_IAPServiceCallback_Handler:Com.Sec.Android.Iap.IAPConnectorInvoker, SamsungIAPHelperBinding")]
		bool UnregisterCallback (global::Com.Sec.Android.Iap.IAPServiceCallback p0);
	}
}
