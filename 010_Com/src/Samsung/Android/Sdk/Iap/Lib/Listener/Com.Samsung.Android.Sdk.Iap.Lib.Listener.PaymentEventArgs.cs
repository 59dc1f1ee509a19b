/*
 * Holds the two objects from one OnPayment call as read-only properties set once in the
 * constructor: the ErrorVo as P0 and the PurchaseVo as P1.
 */
using System;
using Android.Runtime;

namespace Com.Samsung.Android.Sdk.Iap.Lib.Listener
{
	// event args for Com.Samsung.Android.Sdk.Iap.Lib.Listener.OnPaymentListener.OnPayment(Com.Samsung.Android.Sdk.Iap.Lib.VO.ErrorVo,Com.Samsung.Android.Sdk.Iap.Lib.VO.PurchaseVo)
	public class PaymentEventArgs
		: global::System.EventArgs
	{
		/// <summary>
		/// Neither argument is checked, so a null passed in comes back unchanged through P0 or P1.
		/// </summary>
		public PaymentEventArgs (global::Com.Samsung.Android.Sdk.Iap.Lib.VO.ErrorVo p0, global::Com.Samsung.Android.Sdk.Iap.Lib.VO.PurchaseVo p1)
		{
			this.p0 = p0;
			this.p1 = p1;
		}

		global::Com.Samsung.Android.Sdk.Iap.Lib.VO.ErrorVo p0;
		public global::Com.Samsung.Android.Sdk.Iap.Lib.VO.ErrorVo P0 {
			get { return p0; }
		}

		global::Com.Samsung.Android.Sdk.Iap.Lib.VO.PurchaseVo p1;
		public global::Com.Samsung.Android.Sdk.Iap.Lib.VO.PurchaseVo P1 {
			get { return p1; }
		}
	}
}
