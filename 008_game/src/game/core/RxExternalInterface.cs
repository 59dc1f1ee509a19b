/*
 * Bridges the game and the page that hosts it, using Flash ExternalInterface. Initialize registers
 * static handlers that the page can call by name. Outgoing methods call page functions. For
 * asynchronous requests, the caller's delegate waits in one static slot per request type until the
 * page answers through the matching completion handler, which invokes it once and clears it.
 * Handlers that need the game world are deferred while the game is loading: QueueCommand holds one
 * pending delegate, and OnGameLoaded runs it on RxUI's next MapChangeComplete event.
 */
using _root;
using engine.core;
using engine.resource;
using engine.social;
using flash.net;
using flash.system;
using flash.external;
using game.messages.store;
using game.network;
using game.store;
using game.ui;
using game.ui.core;
using game.ui.events;

using game.ui3d.core;
using game.ui3d.store;
using System;
using PlayScript;
using PlayScript.DynamicRuntime;

namespace game.core
{	
	public class RxExternalInterface : global::_root.Object
	{
		
		/// <summary>
		/// Single pending deferred command, set by QueueCommand and run then cleared by
		/// OnGameLoaded; queueing again before loading finishes replaces the earlier command.
		/// </summary>
		static private global::System.Delegate s_heroInitCallback;
		
		/// <summary>
		/// Arguments applied to the deferred command; null means it is invoked with no arguments.
		/// </summary>
		static private global::_root.Array s_heroInitCallbackParams;
		
		/// <summary>
		/// Caller waiting on submitPurchase. purchaseComplete invokes it with one result object and
		/// then clears it, so a later completion from the page finds null and only logs.
		/// </summary>
		static private global::System.Delegate s_purchaseCallback;
		
		/// <summary>
		/// Set by getPlayerPromotion and consumed once by receivePlayerPromotionObject, or cleared
		/// when the page call throws.
		/// </summary>
		static private global::System.Delegate s_playerPromotionCallback;
		
		/// <summary>
		/// Set by requestFbPublishPermission and consumed once by fbPublishPermissionComplete.
		/// </summary>
		static private global::System.Delegate s_fbPublishPermissionCallback;
		
		/// <summary>
		/// Set by GetFBPermissions and consumed once by onFBPermissionsRequestComplete.
		/// </summary>
		static private global::System.Delegate s_fbPermissionsRequestCallback;
		
		/// <summary>
		/// Set by getFBCurrencyInfo and consumed once by getCurrencyInfoComplete.
		/// </summary>
		static private global::System.Delegate s_fbGetCurrencyInfoCallback;

		/// <summary>
		/// Cached delegates for the handlers registered with ExternalInterface; each is built on
		/// first use and reused afterwards.
		/// </summary>
		private static global::System.Action<string> af_handleVisibilityChanged;

		private static global::System.Action af_noteHideSwf;

		private static global::System.Action af_noteShowSwf;

		private static global::System.Action<string> af_openStore;

		private static global::System.Action af_openInviteFriendsPanel;

		private static global::System.Action af_openAppleAppStorePanel;

		private static global::System.Action af_requestCashin;

		private static global::System.Action af_updateWallet;

		private static global::System.Action<bool, object> af_fbRequestResult;

		private static global::System.Action af_submitIssue;

		private static global::System.Action<string> af_setLocale;

		private static global::System.Action af_requestRetrieveVouchers;

		private static global::System.Action<object> af_purchaseComplete;

		private static global::System.Action<string> af_fbPublishPermissionComplete;

		private static global::System.Action<global::_root.Array> af_onFBPermissionsRequestComplete;

		private static global::System.Action<object> af_receivePlayerPromotionObject;

		private static global::System.Action<object> af_getCurrencyInfoComplete;

		/// <summary>
		/// These wrap the same static methods for the deferred path and are handed to QueueCommand
		/// when a call arrives during loading.
		/// </summary>
		private static global::System.Action af_openInviteFriendsPanel_2;

		private static global::System.Action af_requestCashin_2;

		/// <summary>
		/// Listener added for MapChangeComplete in QueueCommand; OnGameLoaded removes it through
		/// the separately cached af_OnGameLoaded_2, which targets the same static method.
		/// </summary>
		private static global::System.Action<global::game.ui.events.RxUIEvent> af_OnGameLoaded;

		private static global::System.Action<global::game.ui.events.RxUIEvent> af_OnGameLoaded_2;
		
		public RxExternalInterface ()
		{
		}
		
		/// <summary>
		/// Exposes each incoming handler to the page under the JavaScript name given below. When
		/// ExternalInterface is unavailable it registers nothing, so none of the page-driven
		/// handlers can be reached.
		/// </summary>
		public static void Initialize ()
		{
			if (ExternalInterface.available) 
			{
				// Allows SWFs and scripts from any domain, over HTTP as well as HTTPS, to script
				// into this SWF.
				flash.system.Security.allowDomain("*");
				flash.system.Security.allowInsecureDomain("*");
				
				string name = "handleVisibilityChanged";
				if ((object) af_handleVisibilityChanged == null)
				{
					af_handleVisibilityChanged = new global::System.Action<string>(global::game.core.RxExternalInterface.handleVisibilityChanged);
				}
				ExternalInterface.addCallback(name, (global::System.Delegate) af_handleVisibilityChanged);
				
				string name_1 = "noteHideSwf";
				if ((object) af_noteHideSwf == null)
				{
					af_noteHideSwf = new global::System.Action(global::game.core.RxExternalInterface.noteHideSwf);
				}
				ExternalInterface.addCallback(name_1, (global::System.Delegate) af_noteHideSwf);
				
				string name_2 = "noteShowSwf";
				if ((object) af_noteShowSwf == null)
				{
					af_noteShowSwf = new global::System.Action(global::game.core.RxExternalInterface.noteShowSwf);
				}
				ExternalInterface.addCallback(name_2, (global::System.Delegate) af_noteShowSwf);
			
				string name_3 = "openStore";
				if ((object) af_openStore == null)
				{
					af_openStore = new global::System.Action<string>(global::game.core.RxExternalInterface.openStore);
				}
				ExternalInterface.addCallback(name_3, (global::System.Delegate) af_openStore);
				
				string name_4 = "openInviteFriendsPanel";
				if ((object) af_openInviteFriendsPanel == null)
				{
					af_openInviteFriendsPanel = new global::System.Action(global::game.core.RxExternalInterface.openInviteFriendsPanel);
				}
				ExternalInterface.addCallback(name_4, (global::System.Delegate) af_openInviteFriendsPanel);
				
				string name_5 = "openAppleAppStorePanel";
				if ((object) af_openAppleAppStorePanel == null)
				{
					af_openAppleAppStorePanel = new global::System.Action(global::game.core.RxExternalInterface.openAppleAppStorePanel);
				}
				ExternalInterface.addCallback(name_5, (global::System.Delegate) af_openAppleAppStorePanel);

				string name_7 = "requestCashin";
				if ((object) af_requestCashin == null)
				{
					af_requestCashin = new global::System.Action(global::game.core.RxExternalInterface.requestCashin);
				}
				ExternalInterface.addCallback(name_7, (global::System.Delegate) af_requestCashin);

				string name_8 = "updateWallet";
				if ((object) af_updateWallet == null)
				{
					af_updateWallet = new global::System.Action(global::game.core.RxExternalInterface.updateWallet);
				}
				ExternalInterface.addCallback(name_8, (global::System.Delegate) af_updateWallet);
			
				string name_9 = "fbRequestResult";
				if ((object) af_fbRequestResult == null)
				{
					af_fbRequestResult = new global::System.Action<bool, object>(global::game.core.RxExternalInterface.fbRequestResult);
				}
				ExternalInterface.addCallback(name_9, (global::System.Delegate) af_fbRequestResult);

				string name_10 = "submitIssue";
				if ((object) af_submitIssue == null)
				{
					af_submitIssue = new global::System.Action(global::game.core.RxExternalInterface.submitIssue);
				}
				ExternalInterface.addCallback(name_10, (global::System.Delegate) af_submitIssue);

				string name_12 = "setLocale";
				if ((object) af_setLocale == null)
				{
					af_setLocale = new global::System.Action<string>(global::game.core.RxExternalInterface.setLocale);
				}
				ExternalInterface.addCallback(name_12, (global::System.Delegate) af_setLocale);

				string name_13 = "requestRetrieveVouchers";
				if ((object) af_requestRetrieveVouchers == null)
				{
					af_requestRetrieveVouchers = new global::System.Action(global::game.core.RxExternalInterface.requestRetrieveVouchers);
				}
				ExternalInterface.addCallback(name_13, (global::System.Delegate) af_requestRetrieveVouchers);

				string name_14 = "purchaseComplete";
				if ((object) af_purchaseComplete == null)
				{
					af_purchaseComplete = new global::System.Action<object>(global::game.core.RxExternalInterface.purchaseComplete);
				}
				ExternalInterface.addCallback(name_14, (global::System.Delegate) af_purchaseComplete);
				
				string name_15 = "fbPublishPermissionComplete";
				if ((object) af_fbPublishPermissionComplete == null)
				{
					af_fbPublishPermissionComplete = new global::System.Action<string>(global::game.core.RxExternalInterface.fbPublishPermissionComplete);
				}
				ExternalInterface.addCallback(name_15, (global::System.Delegate) af_fbPublishPermissionComplete);

				// The page-side name is fbPermissionsRequestComplete while the handler is
				// onFBPermissionsRequestComplete; page code calls the former.
				string name_16 = "fbPermissionsRequestComplete";
				if ((object) af_onFBPermissionsRequestComplete == null)
				{
					af_onFBPermissionsRequestComplete = new global::System.Action<global::_root.Array>(global::game.core.RxExternalInterface.onFBPermissionsRequestComplete);
				}
				ExternalInterface.addCallback(name_16, (global::System.Delegate) af_onFBPermissionsRequestComplete);
				
				string name_17 = "receivePlayerPromotionObject";
				if ((object) af_receivePlayerPromotionObject == null)
				{
					af_receivePlayerPromotionObject = new global::System.Action<object>(global::game.core.RxExternalInterface.receivePlayerPromotionObject);
				}
				ExternalInterface.addCallback(name_17, (global::System.Delegate) af_receivePlayerPromotionObject);
				
				string name_18 = "getCurrencyInfoComplete";
				if ((object) af_getCurrencyInfoComplete == null)
				{
					af_getCurrencyInfoComplete = new global::System.Action<object>(global::game.core.RxExternalInterface.getCurrencyInfoComplete);
				}
				ExternalInterface.addCallback(name_18, (global::System.Delegate) af_getCurrencyInfoComplete);
			}
		}
		
		/// <summary>
		/// Page-triggered; toggles the in-game bug panel and logs the call.
		/// </summary>
		public static void submitIssue ()
		{
			global::game.ui3d.core.Rx3DDialogManager.instance.ToggleBugPanel();
			global::engine.core.RxLog.Info("External Interface Call: submitIssue");
		}

		/// <summary>
		/// While RxUI reports the game is loading, the call is queued with no arguments rather than
		/// dropped. OnGameLoaded reruns this whole method after MapChangeComplete, when the loading
		/// check passes and the refer_a_friend panel opens.
		/// </summary>
		public static void openInviteFriendsPanel ()
		{
			if (global::game.ui.core.RxUI.IsGameLoading() == false) 
			{
				global::game.ui3d.core.Rx3DDialogManager.instance.ShowGamePanel("refer_a_friend");
			}
			else 
			{
				global::engine.core.RxLog.Info("Queueing External Interface Call: openInviteFriendsPanel");
				
				if ((object) af_openInviteFriendsPanel_2 == null)
				{
					af_openInviteFriendsPanel_2 = new global::System.Action(global::game.core.RxExternalInterface.openInviteFriendsPanel);
				}
				QueueCommand(af_openInviteFriendsPanel_2, null, null);
			}
		}
		public static void openAppleAppStorePanel ()
		{
			// Prefers the cross-promo offer looked up in the _itemoffer aisle by telemetry id; the
			// store is opened through RxAppStoreUtils only when no such offer exists.
			RxStore_OfferInfo window = game.store.RxStore.instance.GetOfferByAisleAndTelemetryId("_itemoffer", "ipad_bundle_crosspromo_canvas");
			if (window != null)
			{
				global::game.ui3d.core.Rx3DDialogManager.instance.ToggleCrossPromoDialog(null, window, "_itemoffer");
			}
			else
			{
				RxAppStoreUtils.OpenAppStore("apple_ios");
			}
		}
		/// <summary>
		/// Only logs the requested store type.
		/// </summary>
		public static void openStore (string storeType)
		{
			global::engine.core.RxLog.Info("External Interface Call: openStore " + storeType);
		}
		
		/// <summary>
		/// Mirrors openInviteFriendsPanel with the branches swapped. During loading it queues
		/// itself to rerun after MapChangeComplete, otherwise it opens the buy-platinum dialog with
		/// false.
		/// </summary>
		public static void requestCashin ()
		{
			if (global::game.ui.core.RxUI.IsGameLoading() == true) 
			{
				global::engine.core.RxLog.Info("Queueing External Interface Call: requestCashin");

				if ((object) af_requestCashin_2 == null)
				{
					af_requestCashin_2 = new global::System.Action(global::game.core.RxExternalInterface.requestCashin);
				}
				QueueCommand(af_requestCashin_2, null, "Loading Store...");
			}
			else 
			{
				global::engine.core.RxLog.Info("External Interface Call: requestCashin");
				RxPurchaseManager3D.ShowBuyPlatinumDialog(false);
			}
		}
		
		/// <summary>
		/// Page callback for the friend-request dialog: it closes the add-friends panel first, then
		/// forwards the success flag and raw response to RxSocial.
		/// </summary>
		public static void fbRequestResult (bool success, object response)
		{
			global::engine.core.RxLog.Info("Received facebook's send friend request dialog callback");
			global::game.ui3d.core.Rx3DDialogManager.instance.OnAddFriendsPanelClosed(null);
			RxSocial.instance.OnSendGameInviteRequestResult(success, response);
		}
		
		public static void noteHideSwf ()
		{
			// Tells the simulation the SWF is hidden; noteShowSwf undoes this with false.
			RxSimulation.OnSwfHide(true);
			global::engine.core.RxLog.Info("External Interface Call: noteHideSwf: Hiding swf");
		}
		
		/// <summary>
		/// When the SWF is visible again, the paywall and dialog manager are notified before the
		/// simulation is told it is no longer hidden.
		/// </summary>
		public static void noteShowSwf ()
		{
			global::game.store.RxPaywall.OnShowSwf();
			global::game.ui3d.core.Rx3DDialogManager.instance.OnShowSwf();
			RxSimulation.OnSwfHide(false);
			global::engine.core.RxLog.Info("External Interface Call: noteShowSwf: Restoring swf visibility");
			// A purchase still waiting here is resolved through purchaseComplete(null), so the
			// caller gets the default result: success true, canceled false, code -1.
			if (s_purchaseCallback != null)
			{
				purchaseComplete(null);
			}
		}
	
		public static void updateWallet ()
		{
		}

		public static void handleVisibilityChanged (string value)
		{
			if (value == "visible") 
			{

			}
		}

		/// <summary>
		/// Locale change pushed from the page; the game-to-page direction is
		/// NotifyPlatformLocaleChanged.
		/// </summary>
		public static void setLocale (string localeId)
		{
			global::engine.core.RxLog.Info("Locale changed from frame: " + localeId);
			global::game.localization.RxLocalizationManager.SetLocale(localeId);
		}
		
		/// <summary>
		/// Invokes the waiting getPlayerPromotion caller once with the page's result, then clears
		/// the slot whether or not a caller was waiting.
		/// </summary>
		public static void receivePlayerPromotionObject (object result)
		{
			global::engine.core.RxLog.Info("RxExternalInterface::receivePlayerPromotionObject()", new global::_root.Object(){{"result", result}});
			if (s_playerPromotionCallback != null)
			{
				// The dynamic invoke site is created on first use and reused; the same lazy
				// pattern backs every Site field in this class.
				if ((object) PlayerPromotionReceivedSites.Site0 == null)
				{
					PlayerPromotionReceivedSites.Site0 = new global::PlayScript.DynamicRuntime.PSInvoke(1);
				}
				PlayerPromotionReceivedSites.Site0.InvokeAction1<object>((object) s_playerPromotionCallback, result);
			}
			s_playerPromotionCallback = null;
		}
		
		public static void requestRetrieveVouchers ()
		{
			global::engine.core.RxLog.Info("External Interface Call: requestRetrieveVouchers: Sending message");
			// Asks RxStore to fetch the store from the server again, passing false and true.
			RxStore.instance.RetrieveStoreFromServer(false, true);
		}
		
		/// <summary>
		/// Resolves a pending submitPurchase. A null result, as sent by noteShowSwf, becomes an
		/// object with success true, canceled false and code -1, so the callback always receives a
		/// non-null object. The slot is cleared afterwards, so only the first completion reaches
		/// the caller.
		/// </summary>
		public static void purchaseComplete (object result)
		{
			global::engine.core.RxLog.Info("RxExternalInterface::purchaseComplete()", new global::_root.Object(){{"result", result}});
			if (result == null)
			{
				result = new global::_root.Object(){{"success", true}, {"canceled", false}, {"code", -1}};
			}
			if (s_purchaseCallback != null)
			{
				if ((object) PurchaseCompleteSites.Site0 == null)
				{
					PurchaseCompleteSites.Site0 = new global::PlayScript.DynamicRuntime.PSInvoke(1);
				}
				PurchaseCompleteSites.Site0.InvokeAction1<object>((object) s_purchaseCallback, result);
			}
			s_purchaseCallback = null;
		}
		
		/// <summary>
		/// Delivers the page's access token to the requestFbPublishPermission caller as its only
		/// argument, then clears the slot.
		/// </summary>
		public static void fbPublishPermissionComplete (string accessToken)
		{
			global::engine.core.RxLog.Info("RxExternalInterface::fbPublishPermissionComplete()", new global::_root.Object(){{"accessToken", accessToken}});
			if (s_fbPublishPermissionCallback != null)
			{
				if ((object) PublishPermissionCompleteSites.Site0 == null)
				{
					PublishPermissionCompleteSites.Site0 = new global::PlayScript.DynamicRuntime.PSInvoke(1);
				}
				PublishPermissionCompleteSites.Site0.InvokeAction1<string>((object) s_fbPublishPermissionCallback, accessToken);
			}
			s_fbPublishPermissionCallback = null;
		}
		
		/// <summary>
		/// Passes the permissions array to the GetFBPermissions caller once, then clears the slot.
		/// </summary>
		public static void onFBPermissionsRequestComplete (global::_root.Array permissions)
		{
			global::engine.core.RxLog.Info("RxExternalInterface::onFBPermissionsRequestComplete()", new global::_root.Object(){{"permissions", permissions}});
			if (s_fbPermissionsRequestCallback != null)
			{
				if ((object) PermissionsRequestCompleteSites.Site0 == null)
				{
					PermissionsRequestCompleteSites.Site0 = new global::PlayScript.DynamicRuntime.PSInvoke(1);
				}
				PermissionsRequestCompleteSites.Site0.InvokeAction1<global::_root.Array>((object) s_fbPermissionsRequestCallback, permissions);
			}
			s_fbPermissionsRequestCallback = null;
		}
		
		/// <summary>
		/// Passes the currency info to the getFBCurrencyInfo caller once, then clears the slot; the
		/// object is also given to the logger as its data argument.
		/// </summary>
		public static void getCurrencyInfoComplete (object currencyInfo)
		{
			global::engine.core.RxLog.Info("RxExternalInterface::getCurrencyInfoComplete()", currencyInfo);
			if (s_fbGetCurrencyInfoCallback != null)
			{
				if ((object) CurrencyInfoCompleteSites.Site0 == null)
				{
					CurrencyInfoCompleteSites.Site0 = new global::PlayScript.DynamicRuntime.PSInvoke(1);
				}
				CurrencyInfoCompleteSites.Site0.InvokeAction1<object>((object) s_fbGetCurrencyInfoCallback, currencyInfo);
			}
			s_fbGetCurrencyInfoCallback = null;
		}
		
		/// <summary>
		/// Calls the page's doCashin and ignores its result; does nothing without
		/// ExternalInterface.
		/// </summary>
		public static void doCashin ()
		{
			if (ExternalInterface.available) 
			{
				global::engine.core.RxLog.Info("External Interface Call: doCashin");
				ExternalInterface.call("doCashin");
			}
		}
		
		/// <summary>
		/// Calls the page's launchInviteFriends and ignores its result; does nothing without
		/// ExternalInterface.
		/// </summary>
		public static void launchInviteFriends ()
		{
			if (ExternalInterface.available) 
			{
				global::engine.core.RxLog.Info("External Interface Call: launchInviteFriends");
				ExternalInterface.call("launchInviteFriends");
			}
		}
	
		/// <summary>
		/// Delegates to RxMainMobile.SetRefresh.
		/// </summary>
		public static void RefreshBrowser (string desiredRegion = null)
		{
			RxMainMobile.SetRefresh();
		}
		
		/// <summary>
		/// Calls the page's setLocale with two arguments: the locale and false.
		/// </summary>
		public static void NotifyPlatformLocaleChanged (string locale)
		{
			if (ExternalInterface.available) 
			{
				string name = "setLocale";
				global::engine.core.RxLog.Info("Notifying platform that locale changed to " + locale);
				
				ExternalInterface.call(name, new global::_root.Array(){locale, false});
			}
		}

		/// <summary>
		/// Forwards the message and the recipients string unchanged to the page function of the
		/// same name.
		/// </summary>
		public static void sendFbRequestToRecipients(string message, string recipients)
		{
			if (ExternalInterface.available) 
			{
				string name = "sendFbRequestToRecipients";
				engine.core.RxLog.Info("External Interface Call: sendFbRequestToRecipients.  message: " + message + ", recipients: " + recipients);
				
				ExternalInterface.call(name, new global::_root.Array(){message, recipients});
			}
		}

		/// <summary>
		/// Tells the page the tutorial has finished; no arguments are sent and the result is not
		/// read.
		/// </summary>
		public static void calrerioTutorialCompleted()
		{
			if (ExternalInterface.available) 
			{
				engine.core.RxLog.Info("External Interface Call: calrerioTutorialCompleted");
				ExternalInterface.call("calrerioTutorialCompleted");
			}
		}
		
		/// <summary>
		/// The purchase goes to the page only when ExternalInterface is available and the
		/// evtevel_channel launch parameter is fb, rg, kg or ag. The callback then waits for
		/// purchaseComplete or noteShowSwf. For any other channel, including an absent parameter,
		/// the callback is called at once with success false, canceled false and code 2.
		/// </summary>
		public static void submitPurchase (string offerId, global::System.Delegate callback)
		{
			string channel = global::engine.core.RxLaunchParameters.GetString("evtevel_channel");
			global::engine.core.RxLog.Info("RxExternalInterface::submitPurchase()", new global::_root.Object(){{"offerId", offerId}, {"channel", channel}});
			if (ExternalInterface.available && (channel == "fb" || channel == "rg" || channel == "kg" || channel == "ag"))
			{
				// A second submitPurchase before completion replaces this callback, so only the
				// latest caller is answered.
				s_purchaseCallback = callback;
				object result = ExternalInterface.call("submitPurchase", new global::_root.Array(){offerId});
				global::engine.core.RxLog.Info("RxExternalInterface::submitPurchase() - result: " + PSConverter.ImplicitToString(result));
			}
			else 
			{
				if (callback != null)
				{
					if ((object) SubmitPurchaseSites.Site0 == null)
					{
						SubmitPurchaseSites.Site0 = new global::PlayScript.DynamicRuntime.PSInvoke(1);
					}
					SubmitPurchaseSites.Site0.InvokeAction1<object>((object) callback, new global::_root.Object(){{"success", false}, {"reason", "External Interface Not Available"}, {"canceled", false}, {"code", 2u}});
				}
			}
		}
		
		/// <summary>
		/// Promotions are requested only on the fb channel; on other channels the callback receives
		/// null at once. If the page call throws, the callback also receives null and the slot is
		/// cleared; otherwise the answer arrives later through receivePlayerPromotionObject.
		/// </summary>
		public static void getPlayerPromotion (global::System.Delegate callback)
		{
			string channel = global::engine.core.RxLaunchParameters.GetString("evtevel_channel");
			global::engine.core.RxLog.Info("RxExternalInterface::getPlayerPromotion()", new global::_root.Object(){{"channel", channel}});
			if (ExternalInterface.available && channel == "fb") 
			{
				s_playerPromotionCallback = callback;
				try
				{
					object result = ExternalInterface.call("getPlayerPromotion");
					global::engine.core.RxLog.Info("RxExternalInterface::getPlayerPromotion() - result: " + PSConverter.ImplicitToString(result));
				}
				catch(global::System.Exception _exception)
				{
					global::_root.Error exception = global::PlayScript.Support.ConvertException(_exception);
					global::engine.core.RxLog.Warning("RxExternalInterface::getPlayerPromotion() - error thrown");
					if (callback != null)
					{
						if ((object) PlayerPromotionRequestSites.Site0 == null)
						{
							PlayerPromotionRequestSites.Site0 = new global::PlayScript.DynamicRuntime.PSInvoke(1);
						}
						PlayerPromotionRequestSites.Site0.InvokeAction1<object>((object) callback, null);
					}
					s_playerPromotionCallback = null;
				}
			}
			else
			{
				if (callback != null)
				{
					if ((object) PlayerPromotionRequestSites.Site1 == null)
					{
						PlayerPromotionRequestSites.Site1 = new global::PlayScript.DynamicRuntime.PSInvoke(1);
					}
					PlayerPromotionRequestSites.Site1.InvokeAction1<object>((object) callback, null);
				}
			}
		}
		
		/// <summary>
		/// Unlike submitPurchase, the callback is stored before the availability check and no
		/// channel is checked. If the page call throws, the callback gets two arguments, null and
		/// an error string, while fbPublishPermissionComplete passes one, so callers must accept
		/// both shapes.
		/// </summary>
		public static void requestFbPublishPermission (global::System.Delegate callback)
		{
			s_fbPublishPermissionCallback = callback;
			if (ExternalInterface.available) 
			{
				try
				{
					object result = ExternalInterface.call("requestFbPublishPermission", new global::_root.Array(){false});
					global::engine.core.RxLog.Info("RxExternalInterface::requestFbPublishPermission(false) - result: " + PSConverter.ImplicitToString(result));
				}
				catch(global::System.Exception _exception)
				{
					global::_root.Error exception = global::PlayScript.Support.ConvertException(_exception);
					if (callback != null)
					{
						if ((object) PublishPermissionRequestSites.Site0 == null)
						{
							PublishPermissionRequestSites.Site0 = new global::PlayScript.DynamicRuntime.PSInvoke(2);
						}
						PublishPermissionRequestSites.Site0.InvokeAction2<object, string>((object) callback, null, "External Function: 'requestFbPublishPermission' not available");
						s_fbPublishPermissionCallback = null;
					}
				}
			}
		}
		
		/// <summary>
		/// Same protocol as requestFbPublishPermission: the slot is set first, the page answers
		/// through onFBPermissionsRequestComplete, and a throwing call reports null plus an error
		/// string.
		/// </summary>
		public static void GetFBPermissions (global::System.Delegate callback)
		{
			s_fbPermissionsRequestCallback = callback;
			if (ExternalInterface.available) 
			{
				try
				{
					object result = ExternalInterface.call("getFBPermissions");
					global::engine.core.RxLog.Info("RxExternalInterface::getFBPermissions() - result: " + PSConverter.ImplicitToString(result));
				}
				catch(global::System.Exception _exception)
				{
					global::_root.Error exception = global::PlayScript.Support.ConvertException(_exception);
					if (callback != null)
					{
						if ((object) PermissionsRequestSites.Site0 == null)
						{
							PermissionsRequestSites.Site0 = new global::PlayScript.DynamicRuntime.PSInvoke(2);
						}
						PermissionsRequestSites.Site0.InvokeAction2<object, string>((object) callback, null, "External Function: 'getFBPermissions' not available");
						s_fbPermissionsRequestCallback = null;
					}
				}
			}
		}
		
		/// <summary>
		/// Same protocol for currency info; the page function is getCurrencyInfo and its answer
		/// arrives through getCurrencyInfoComplete.
		/// </summary>
		public static void getFBCurrencyInfo (global::System.Delegate callback)
		{
			s_fbGetCurrencyInfoCallback = callback;
			if (ExternalInterface.available) 
			{
				try
				{
					object result = ExternalInterface.call("getCurrencyInfo");
					global::engine.core.RxLog.Info("RxExternalInterface::getFBCurrencyInfo() - result: " + PSConverter.ImplicitToString(result));
				}
				catch(global::System.Exception _exception)
				{
					global::_root.Error exception = global::PlayScript.Support.ConvertException(_exception);
					if (callback != null)
					{
						if ((object) CurrencyInfoRequestSites.Site0 == null)
						{
							CurrencyInfoRequestSites.Site0 = new global::PlayScript.DynamicRuntime.PSInvoke(2);
						}
						CurrencyInfoRequestSites.Site0.InvokeAction2<object, string>((object) callback, null, "External Function: 'getFBCurrencyInfo' not available");
						s_fbGetCurrencyInfoCallback = null;
					}
				}
			}
		}
		
		/// <summary>
		/// Subscribes OnGameLoaded to RxUI's MapChangeComplete event and stores the command and its
		/// arguments in the single pending slot.
		/// </summary>
		private static void QueueCommand (global::System.Delegate callback, global::_root.Array callbackParams, string message)
		{
			string name = "MapChangeComplete";
			if ((object) af_OnGameLoaded == null)
			{
				af_OnGameLoaded = new global::System.Action<global::game.ui.events.RxUIEvent>(global::game.core.RxExternalInterface.OnGameLoaded);
			}
			RxUI.addEventListener(name, (global::System.Delegate) af_OnGameLoaded);
			s_heroInitCallback = callback;
			s_heroInitCallbackParams = callbackParams;
		}
		
		/// <summary>
		/// It unsubscribes first so later map changes do not rerun it. It then calls the stored
		/// delegate with the stored array as arguments through Function.apply, or with no arguments
		/// when there is no array, and clears both slots.
		/// </summary>
		private static void OnGameLoaded (global::game.ui.events.RxUIEvent @event)
		{
			global::engine.core.RxLog.Info("Running queued external interface call");
			string name = "MapChangeComplete";
			if ((object) af_OnGameLoaded_2 == null)
			{
				af_OnGameLoaded_2 = new global::System.Action<global::game.ui.events.RxUIEvent>(global::game.core.RxExternalInterface.OnGameLoaded);
			}
			RxUI.removeEventListener(name, (global::System.Delegate) af_OnGameLoaded_2);
			if (s_heroInitCallback != null)
			{
				if (s_heroInitCallbackParams != null)
				{
					Function.apply((dynamic) s_heroInitCallback, null, (dynamic) s_heroInitCallbackParams);
				}
				else 
				{
					if ((object) QueuedCommandSites.Site0 == null)
					{
						QueuedCommandSites.Site0 = new global::PlayScript.DynamicRuntime.PSInvoke(0);
					}
					QueuedCommandSites.Site0.InvokeAction0((object) s_heroInitCallback);
				}
			}
			s_heroInitCallback = null;
			s_heroInitCallbackParams = null;
		}
		static RxExternalInterface ()
		{
		}
		/// <summary>
		/// Holders for dynamic invoke sites, one class per calling method. Each Site field stays
		/// null until first needed, and the count passed to PSInvoke matches the arity of the
		/// Invoke call made through it.
		/// </summary>
		private static class PermissionsRequestSites
		{
			public static global::PlayScript.DynamicRuntime.PSInvoke Site0;
		}

		private static class QueuedCommandSites
		{
			public static global::PlayScript.DynamicRuntime.PSInvoke Site0;
		}

		private static class PublishPermissionCompleteSites
		{
			public static global::PlayScript.DynamicRuntime.PSInvoke Site0;
		}

		private static class CurrencyInfoCompleteSites
		{
			public static global::PlayScript.DynamicRuntime.PSInvoke Site0;
		}

		private static class CurrencyInfoRequestSites
		{
			public static global::PlayScript.DynamicRuntime.PSInvoke Site0;
		}

		/// <summary>
		/// Site0 serves the exception path of getPlayerPromotion and Site1 the non-fb path.
		/// </summary>
		private static class PlayerPromotionRequestSites
		{
			public static global::PlayScript.DynamicRuntime.PSInvoke Site0;

			public static global::PlayScript.DynamicRuntime.PSInvoke Site1;
		}

		private static class PermissionsRequestCompleteSites
		{
			public static global::PlayScript.DynamicRuntime.PSInvoke Site0;
		}

		private static class PurchaseCompleteSites
		{
			public static global::PlayScript.DynamicRuntime.PSInvoke Site0;
		}

		private static class PlayerPromotionReceivedSites
		{
			public static global::PlayScript.DynamicRuntime.PSInvoke Site0;
		}

		private static class PublishPermissionRequestSites
		{
			public static global::PlayScript.DynamicRuntime.PSInvoke Site0;
		}

		private static class SubmitPurchaseSites
		{
			public static global::PlayScript.DynamicRuntime.PSInvoke Site0;
		}
	}
}
