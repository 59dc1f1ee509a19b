/*
 * Web store variant that marks the paywall as opened, then hands the purchase to the external
 * interface.
 */
using System;
using _root;
using engine.core;
using game.core;
using game.store;
using playscript.utils;
using flash.events;
using game.messages.inAppPurchasing;
using game.ui3d.dialogs;
using game.network;
using flash.external;
namespace engine.mobile {
	public class RxInAppPurchasing_Web: RxInAppPurchasing {
		public RxInAppPurchasing_Web() {
		}
		
		protected override void SubmitPurchase(string offerId, Delegate callback) {
			RxPaywall.PaywallOpened(true);
			RxExternalInterface.submitPurchase(offerId, callback);
		}
	}
}
