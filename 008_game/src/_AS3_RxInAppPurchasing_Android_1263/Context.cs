using System;

using _root;

#if !UNIFIED
	using engine.mobile;
#endif

namespace _AS3_RxInAppPurchasing_Android_1263
{
	/** @private **/
	public class Context : _root.Object
	{
		public Delegate callback;
		public Vector<RxInAppPurchasingOffer> offers;
	}
}
