/*
 * Carries the single integer from an OnBindIapFinished call; P0 returns exactly the value given to
 * the constructor and has no setter.
 */
using System;
using Android.Runtime;

namespace Com.Samsung.Android.Sdk.Iap.Lib.Listener
{
	// event args for Com.Samsung.Android.Sdk.Iap.Lib.Listener.OnIapBindListener.OnBindIapFinished(System.Int32)
	public class IapBindEventArgs
		: global::System.EventArgs
	{
		public IapBindEventArgs (int p0)
		{
			this.p0 = p0;
		}

		int p0;
		public int P0 {
			get { return p0; }
		}
	}
}
