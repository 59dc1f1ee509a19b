/*
 * Tracks in a static flag whether the paywall is open and reports its transitions. Repeated opens
 * or closes do nothing. On non-mobile targets with the mouse shield requested, opening and closing
 * show or hide the JavaScript frame and notify the game event dispatcher. Opening also sends store
 * event 1 with whether in-app purchasing is disabled.
 */
using System;
using game.core;
using game.ui.core;
using _root;
using Object = _root.Object;
using engine.core;


namespace game.store
{
	public class RxPaywall : Object
	{
		public RxPaywall()
		{
		}

		public static bool IsPaywallOpen()
		{
			return s_paywallOpen;
		}

		public static void PaywallOpened(bool displayMouseShield = true)
		{
			if (s_paywallOpen)
				return;

			RxLog.Info("Paywall opened");

			if (!RxTarget.IsMobile())
			{
				if (displayMouseShield)
				{
					RxGameEventDispatcher.instance.OnJavaScriptFrameOpened();
					RxUI.OnShowJavascriptFrame();
					RxUI.SetFullScreen(false);
				}
			}

			s_paywallOpen = true;

			RxStore.instance.SendPaywallEventMessage(1u, engine.mobile.RxInAppPurchasing.instance.IsDisabled());
		}

		public static void PaywallClosed(bool displayMouseShield = true)
		{
			if (!s_paywallOpen)
				return;

			if (!RxTarget.IsMobile())
			{
				if (displayMouseShield)
				{
					RxUI.OnHideJavascriptFrame(false);
					RxGameEventDispatcher.instance.OnJavaScriptFrameClosed();
				}
			}

			RxLog.Info("Paywall closed");
			s_paywallOpen = false;
		}

		/// <summary>
		/// Showing the SWF again closes any open paywall, with the default mouse-shield handling.
		/// </summary>
		public static void OnShowSwf()
		{
			if (s_paywallOpen)
			{
				PaywallClosed();
			}
		}

		public static void UpdateWallet()
		{
			RxStore.instance.SendPaywallEventMessage(2u, false);
		}

		private static bool s_paywallOpen;
	}
}
