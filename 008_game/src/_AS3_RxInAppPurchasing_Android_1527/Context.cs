/*
 * Pairs a callback delegate with a vector of in-app purchasing offers, so both travel together as
 * one object.
 */
using System;
using PlayScript;
using engine.localization;
using engine.mobile;
using game.asset;
using game.constants;
using game.core;
using game.data;
using game.ui.core;
using game.ui3d.controls;
using game.ui3d.dialogs;
using PlayScript.DynamicRuntime;

namespace _AS3_RxInAppPurchasing_Android_1527

{
	public class Context : _root.Object
	{
		public Delegate callback;

		public _root.Vector<RxInAppPurchasingOffer> offers;

		public Context() : base()
		{
		}
	}
}
