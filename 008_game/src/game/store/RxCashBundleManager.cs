/*
 * Keeps the cash bundles most recently announced by the transaction server and lets store code
 * look them up by id. The constructor registers the static instance and subscribes to the server's
 * available-bundles message. Each such message replaces both the id list and the id-to-bundle
 * dictionary, and clears the purchase-in-progress flag. Lookups choose the store-specific mobile
 * offer id from the launch parameters and return a bundle only when that id is usable. Delete
 * removes the subscription.
 */
using System;
using game.core;
using game.network;
using game.messages.inAppPurchasing;
using game.data;
using String = System.String;
using engine.core;
using flash.utils;
using _root;
using PlayScript;
using game.ui.core;
using game.ui3d.core;
using Array = _root.Array;


namespace game.store
{
	public class RxCashBundleManager : flash.events.EventDispatcher
	{
		public RxCashBundleManager()
		{
			// The most recently constructed manager becomes the static instance; the listener is
			// added last so both collections exist before a message can arrive.
			s_instance = this;
			m_activeBundlesData = new flash.utils.Dictionary();
			m_activeBundlesList = new Array();
			AddTransactionServerListeners();
		}

		//
		// Properties
		//
		public virtual bool purchaseInProgress
		{
			get
			{
				return m_purchaseInProgress;
			}
			set
			{
				m_purchaseInProgress = value;
			}
		}
		public static RxCashBundleManager instance
		{
			get
			{
				return s_instance;
			}
		}

		//
		// Methods
		//
		public virtual void AddTransactionServerListeners()
		{
			RxTransactionServer.instance.AddListener((UInt32)(25675u), OnAvailableCashBundlesReceived);
		}

		/// <summary>
		/// Undoes the subscription made in AddTransactionServerListeners; the static instance is
		/// left set.
		/// </summary>
		public virtual void Delete()
		{
			RxTransactionServer.instance.RemoveListener((UInt32)(25675u), OnAvailableCashBundlesReceived);
		}

		/// <summary>
		/// Yields null when the launch parameter names no active bundle, or names one without a
		/// usable offer id, as GetBundle decides.
		/// </summary>
		public virtual RxCashBundle GetPromotionalCashBundle()
		{
			String flashSaleGPBundle = RxLaunchParameters.GetString("promotionalCashBundles");
			RxCashBundle foundBundle = GetBundle(flashSaleGPBundle);

			return foundBundle;
		}

		public virtual void OnAvailableCashBundlesReceived(RxInAppPurchasing_AvailableCashBundles msg)
		{
			// Splicing with uint.MaxValue empties the list in place, so an Array already returned
			// by GetActiveBundleIds sees the new ids, while the dictionary is replaced outright.
			m_activeBundlesList.splice(0, uint.MaxValue);
			m_activeBundlesData = new flash.utils.Dictionary();

			for (int i = 0; i < msg.availableBundles.length; ++i)
			{
				RxCashBundle cashBundle = msg.availableBundles[i];

				m_activeBundlesList.push(cashBundle.bundleId);
				m_activeBundlesData[cashBundle.bundleId] = cashBundle;
			}

			if (RxLaunchParameters.GetBoolean("flashSaleTester"))
			{
				if (RxUI3DStage.instance != null && RxUI3DStage.instance.GetHud() != null)
				{
					RxUI3DStage.instance.GetHud().RefreshCashBundleDebugButtons();
				}
			}
            // The flag starts true in its initializer, so a purchase counts as in progress until
            // the first bundle list arrives.
            m_purchaseInProgress = false;
		}

		public virtual Array GetActiveBundleIds()
		{
			return m_activeBundlesList;
		}

		public virtual Vector<RxCashBundle> GetActiveBundles()
		{
			Vector<RxCashBundle> activeBundles = new Vector<RxCashBundle>();

			// Order follows dictionary enumeration, not the server order kept in
			// m_activeBundlesList.
			foreach (var item in m_activeBundlesData)
			{
				RxCashBundle cashBundle = (RxCashBundle)item.Value;
				activeBundles.push(cashBundle);
			}

			return activeBundles;
		}

		public virtual RxCashBundle GetBundle(String bundleId)
		{
			if (m_activeBundlesList.indexOf(bundleId, 0) != -1)
			{
				string mobileOfferId = GetMobileOfferIdFromBundleId(bundleId);

				// A bundle whose offer id is null, empty or begins with "null" counts as
				// unavailable; for example "null_offer" makes this return null.
				if (mobileOfferId == null || mobileOfferId == String.Empty || String.indexOf(mobileOfferId, "null", 0) == 0)
				{
					return null;
				}

				RxCashBundle cashBundle = (RxCashBundle)m_activeBundlesData[bundleId];
				return cashBundle;
			}

			return null;
		}

		public virtual String GetMobileOfferIdFromBundleId(String bundleId)
		{
			if (m_activeBundlesList.indexOf(bundleId, 0) != -1)
			{
				RxCashBundle cashBundle = (RxCashBundle)m_activeBundlesData[bundleId];

				// Samsung store builds use the Samsung offer id, and every other store type gets
				// the GP one.
				if (RxLaunchParameters.GetString("android_store_type") == "samsung")
				{
					return cashBundle.mobileOfferSamsung;
				}
				else
				{
					return cashBundle.mobileOfferGP;
				}
			}

			return null;
		}

		//
		// Fields
		//
		private bool m_bundleInformationReceived;
		private flash.utils.Dictionary m_activeBundlesData;
		private Array m_activeBundlesList;
		private bool m_purchaseInProgress = true;
		private static RxCashBundleManager s_instance;
	}
}
