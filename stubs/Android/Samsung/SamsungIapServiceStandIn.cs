// Stand-in for Samsung's in-app purchase service, as the Java VM (Android/Runtime/JNIEnv.cs) holds the library that
// 010_Com binds (com.samsung.android.sdk.iap.lib: SamsungIapHelper and the ErrorVo and ItemVo it answers with). There is
// no Samsung store here: it answers unpaid. Its catalog holds the store console's products (products.csv, as Google
// Play's billing stand-in), the user's inbox no purchase, and a payment fails with the library's common error (no payment
// is made here). Each answer comes at once, on the listener passed in, as the library calls it.
using System;
using Android.Runtime;

namespace Samsung.Iap
{
	static class SamsungIapServiceStandIn
	{
		const string HelperClass = "com/samsung/android/sdk/iap/lib/helper/SamsungIapHelper";
		const string ErrorClass = "com/samsung/android/sdk/iap/lib/vo/ErrorVo";
		const string ItemClass = "com/samsung/android/sdk/iap/lib/vo/ItemVo";
		const string ItemFieldsClass = "com/samsung/android/sdk/iap/lib/vo/BaseVo";
		const string ErrorAndList = "(Lcom/samsung/android/sdk/iap/lib/vo/ErrorVo;Ljava/util/ArrayList;)V";
		const int ErrorNone = 0;
		const int ErrorCommon = -1002;

		sealed class Error
		{
			public int Code;
			public string Text;
		}

		static IntPtr s_helper;

		[System.Runtime.CompilerServices.ModuleInitializer]
		internal static void Register ()
		{
			JNIEnv.AddJavaClass (HelperClass, CallHelper);
			JNIEnv.AddJavaClass (ErrorClass, (self, name, signature, args) => {
				var error = (Error) JNIEnv.PeekValue (self);
				return name == "getErrorCode" ? (object) error.Code : JNIEnv.NewString (error.Text);
			});
			JNIEnv.AddJavaClass (ItemFieldsClass, (self, name, signature, args) => {
				var fields = (string[]) JNIEnv.PeekValue (self); // productId, price, currency
				switch (name) {
				case "getItemId": return JNIEnv.NewString (fields [0]);
				case "getItemPrice": return new Java.Lang.Double (double.Parse (fields [1], System.Globalization.CultureInfo.InvariantCulture)).Handle;
				case "getItemPriceString": return JNIEnv.NewString (fields [1] + " " + fields [2]);
				default: return JNIEnv.NewString (fields [2]); // getCurrencyUnit, getCurrencyCode
				}
			});
		}

		/// <summary>The catalog's items (products.csv), as the ItemVo the library lists.</summary>
		static JavaList Catalog ()
		{
			var items = new JavaList ();
			foreach (string[] product in Xamarin.InAppBilling.InAppBillingServiceStandIn.CatalogProducts ())
				items.Add (JNIEnv.NewLocalValue (ItemClass, product));
			return items;
		}

		static object CallHelper (IntPtr self, string name, string signature, JValue[] args)
		{
			switch (name) {
			case "getInstance": // (context, mode): the app's one helper
				if (s_helper == IntPtr.Zero)
					s_helper = JNIEnv.NewLocalValue (HelperClass, null);
				return s_helper;
			case "getItemList": // (first, last, type, mode, listener, showErrorDialog)
				Answer (args [4].Handle, "onGetItem", ErrorAndList, ErrorNone, "", Catalog ().Handle);
				break;
			case "getItemInboxList": // (first, last, startDate, endDate, listener)
				Answer (args [4].Handle, "onGetItemInbox", ErrorAndList, ErrorNone, "", new JavaList ().Handle);
				break;
			case "startPayment": // (itemId, showSuccessDialog, listener)
				Answer (args [2].Handle, "onPayment", "(Lcom/samsung/android/sdk/iap/lib/vo/ErrorVo;Lcom/samsung/android/sdk/iap/lib/vo/PurchaseVo;)V",
					ErrorCommon, "The payment was not made.", IntPtr.Zero);
				break;
			}
			return null;
		}

		/// <summary>Calls the listener's method with an ErrorVo of code and text, and the result.</summary>
		static void Answer (IntPtr listener, string method, string signature, int code, string text, IntPtr result)
		{
			IntPtr error = JNIEnv.NewLocalValue (ErrorClass, new Error { Code = code, Text = text });
			JNIEnv.CallVoidMethod (listener, JNIEnv.GetMethodID (JNIEnv.GetObjectClass (listener), method, signature), new JValue (error), new JValue (result));
		}
	}
}
