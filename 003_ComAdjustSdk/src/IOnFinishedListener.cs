using System;
using Android.Runtime;

namespace Com.Adjust.Sdk {
	// Metadata.xml XPath interface reference: path="/api/package[@name='com.adjust.sdk']/interface[@name='OnFinishedListener']"
	/// <summary>
	/// Called by the Adjust SDK when a tracking request has been answered. A Java implementation
	/// is wrapped by IOnFinishedListenerInvoker; a C# one goes through IOnFinishedListenerImplementor.
	/// </summary>
	[Register ("com/adjust/sdk/OnFinishedListener", "", "Com.Adjust.Sdk.IOnFinishedListenerInvoker")]
	public partial interface IOnFinishedListener : IJavaObject {

		// Metadata.xml XPath method reference: path="/api/package[@name='com.adjust.sdk']/interface[@name='OnFinishedListener']/method[@name='onFinishedTracking' and count(parameter)=1 and parameter[1][@type='com.adjust.sdk.ResponseData']]"
		[Register ("onFinishedTracking", "(Lcom/adjust/sdk/ResponseData;)V", "GetOnFinishedTracking_Lcom_adjust_sdk_ResponseData_Handler:Com.Adjust.Sdk.IOnFinishedListenerInvoker, AdjustSdk")]
		void OnFinishedTracking (Com.Adjust.Sdk.ResponseData p0);
	}
}
