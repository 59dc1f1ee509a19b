using System;
using PlayScript.Dynamic;
using _root;
using _as3;

#if !UNIFIED
	using _as3;
	using engine.mobile;
	using game.main;
	using engine.analytic;
#endif

#line 1 "mobile/mono/engine/mobile/inapppurchasing/initializers/android/RxInAppPurchasing_Android.cs"
namespace _AS3_RxInAppPurchasing_Android_1263
{
	/** @private **/
	public class Context : _root.Object
	{
		public Delegate callback;
		public Vector<RxInAppPurchasingOffer> offers;
	}
}
