/*
 * Shows the daily login reward track, one element per day, and lets the player collect the current
 * day's reward. A small state machine tracks whether a state request or a collect request is
 * pending. Day elements are gathered in the order the skin adds them, and that order is the day
 * index used everywhere. On children created, the panel either draws from data the manager already
 * holds or requests it. While on stage it listens for state-received and collection-failure
 * events: OnDataUpdate marks each day as collected, ready or inactive by the collected count and
 * then returns to idle. Update redraws the countdown only when the whole-second value changes.
 */
using System;
using engine.sound;
using engine.core;
using engine.localization;
using engine.math;
using engine.resource;
using game.dailyloginbonus;
using game.inventory;
using game.messages.inventory;
using game.messages.store;
using game.messages.telemetry;
using game.network;
using game.store;
using game.telemetry;
using game.ui.core;
using game.ui3d.controls;
using game.ui3d.core;
using game.ui3d.store;
using PlayScript;

using PlayScript.DynamicRuntime;
using flash.events;
using flash.utils;
using _root;

namespace game.ui3d.dialogs{
	public class RxDailyLoginBonusPanel : game.ui3d.controls.RxPanel
	{
		protected const int PANEL_STATE_IDLE = 0;
		protected const int PANEL_STATE_WAIT_FOR_INIT = 1;
		protected const int PANEL_STATE_WAIT_FOR_COLLECT = 2;

		protected RxButton m_okButton;
		protected RxButton m_faqButton;

		protected RxTextLabel m_titleLabel;
		protected RxTextLabel m_descriptionLabel;
		/// <summary>
		/// Index in this vector is the day index, so the skin's part order must match the day
		/// order.
		/// </summary>
		protected Vector<RxDailyLoginBonusElement> m_bonusElements = new Vector<RxDailyLoginBonusElement>(0);
		protected RxTextLabel m_timeRemainingLabel;

		protected Delegate m_initializedCallback;

		/// <summary>
		/// IDLE accepts collect clicks; WAIT_FOR_INIT and WAIT_FOR_COLLECT tell OnDataUpdate which
		/// response it is handling.
		/// </summary>
		protected int m_state;

		/// <summary>
		/// Starts at 0, and the countdown label starts hidden. A remaining time of 0 on the first
		/// update therefore returns early and leaves the label hidden.
		/// </summary>
		protected uint m_prevTimeRemaining;

		public RxDailyLoginBonusPanel(string xflFileName="daily_login_bonus", string symbolName=null, bool preloadBitmaps=true, Delegate callback=null) : 
			base(xflFileName, symbolName, preloadBitmaps, 0)
		{
			m_initializedCallback = callback;
			transformCenter = "center";

			m_state = PANEL_STATE_IDLE;
		}
		
		protected override void OnSkinPartAdded(string name, game.ui3d.core.RxUI3DElement element)
		{
			base.OnSkinPartAdded(name, element);

			// Any name containing the substring matches, such as "bonusElement3". A matching part
			// that is not a bonus element is skipped.
			if (_root.String.indexOf(name, "bonusElement") >= 0)
			{
				RxDailyLoginBonusElement bonusElement = element as RxDailyLoginBonusElement;
				if (bonusElement != null)
				{
					m_bonusElements.push(bonusElement);
				}
			}
			else if(name == "titleLabel")
			{
				m_titleLabel = element as RxTextLabel;
				m_titleLabel.SetLocaleId("daily_login_standard_title");
			}
			else if(name == "descriptionLabel")
			{
				m_descriptionLabel = element as RxTextLabel;
				// The day count is passed as the one parameter of the description text.
				m_descriptionLabel.SetLocaleId("daily_login_description", new _root.Array(new object[] { (int)RxDailyLoginBonusManager.BONUS_DAY_COUNT }));
			}
			else if (name == "closeButton")
			{
				m_closeButton = element as RxButton;
				m_closeButton.SetCallback(OnCloseClicked);
			}
			else if (name == "okButton")
			{
				m_okButton = element as RxButton;
				m_okButton.SetLocaleId("LABEL_OK");
				m_okButton.SetCallback(OnOKClicked);
			}
			else if (name == "faqButton")
			{
				m_faqButton = element as RxButton;
				m_faqButton.SetCallback(OnFAQClicked);
				m_faqButton.SetLocaleId("guild_inspect_tab_info");
			}
			else if(name == "timeRemainingLabel")
			{
				m_timeRemainingLabel = element as RxTextLabel;
				m_timeRemainingLabel.visible = false;
			}
		}

		protected override void CleanUpSkinParts()
		{
			// Leaves the update queue joined in OnChildrenCreated when the parts are cleaned up.
			RemoveFromUpdateQueue();
		}
		
		protected override void OnChildrenCreated(bool success)
		{
			base.OnChildrenCreated(success);
			if (success)
			{
				if(m_initializedCallback != null)
				{
					// The optional constructor callback is invoked with no arguments, and only
					// after a successful build.
					m_initializedCallback.DynamicInvoke();
				}

				AddToUpdateQueue();
			}
			
			// This data check runs even when the build failed.
			if (RxDailyLoginBonusManager.instance != null)
			{
				if (RxDailyLoginBonusManager.instance.HasData())
				{
					OnDataUpdate();
				}
				else
				{
					// Setting this state makes the later state-received event draw the full track
					// through the IDLE/INIT branch.
					m_state = PANEL_STATE_WAIT_FOR_INIT;
					RxDailyLoginBonusManager.instance.RequestDailyLoginBonusState();
				}
			}
			else
			{
				RxLog.Error("RxDailyLoginBonusPanel instantiated before required RxDailyLoginBonusManager.");
			}
		}

		protected override void OnAddedToStage()
		{
			base.OnAddedToStage();

			if (RxDailyLoginBonusManager.instance != null)
			{
				// These listeners are paired with removals in OnRemovedFromStage, so manager
				// events are handled only while the panel is on stage.
				RxDailyLoginBonusManager.instance.addEventListener("daily_login_state_received", OnDataUpdate);
				RxDailyLoginBonusManager.instance.addEventListener("daily_login_collection_failure", OnCollectionFailure);
			}

			// telemetry
			string offerId = "daily_login_bonus_panel|" + RxDailyLoginBonusManager.instance.GetRewardSetId();
			string spawnerName = Rx3DDialogManager.instance.GetActivePanelVendorSpawnerName();
			RxTelemetry_UIInfo telemetryData = RxUITelemetry.CreateUITelemetryDataObject2(offerId, spawnerName);
			RxTelemetry.SendUIShowOfferTelemetryEvent(telemetryData);
		}

		protected override void OnRemovedFromStage()
		{
			if (RxDailyLoginBonusManager.instance != null)
			{
				RxDailyLoginBonusManager.instance.removeEventListener("daily_login_state_received", OnDataUpdate);
				RxDailyLoginBonusManager.instance.removeEventListener("daily_login_collection_failure", OnCollectionFailure);
			}
			base.OnRemovedFromStage();
		}

		public override void Update(double deltaTime)
		{
			base.Update(deltaTime); 

			double collectionExpirationTime = RxDailyLoginBonusManager.instance.GetExpirationTime();
			double currentTime = RxDate.Now();
			
			if (m_timeRemainingLabel != null)
			{
				if (RxDate.IsValid(collectionExpirationTime))
				{
					//we count the time in seconds
					uint remainingTime = collectionExpirationTime > currentTime ? (uint)_root.Math.ceil((collectionExpirationTime - currentTime) / 1000) : 0;

					// The label is rebuilt only when the whole-second value changes, not on every
					// frame.
					if (remainingTime == m_prevTimeRemaining)
					{
						return;
					}
					m_prevTimeRemaining = remainingTime;

					if (remainingTime > 0)
					{
						m_timeRemainingLabel.SetLocaleId("daily_login_time_remaining", new _root.Array(RxLocalizedDate.SecondsToLocalizedTimeString(remainingTime, 2, 2, true, 0, 3)));
						m_timeRemainingLabel.visible = true;
					}
					else
					{
						m_timeRemainingLabel.visible = false;
					}
				}
				else
				{
					m_timeRemainingLabel.visible = false;
				}
			}
		}
		
		void OnOKClicked()
		{	
			Hide();
		}
		
		void OnCloseClicked()
		{
			Hide();
		}

		void OnFAQClicked()
		{
			Rx3DDialogManager.instance.ShowFAQDialog("solsticeEventFAQ", "daily_login_bonus_faq_title", "daily_login_bonus_faq_desc");
		}

		public override bool HandleKey(uint keyCode)
		{
			if (keyCode == game.ui.core.RxKeyboardShortcuts.SHORTCUT_DIALOG_ENTER ||
				keyCode == game.ui.core.RxKeyboardShortcuts.SHORTCUT_CLOSE_ALL_WINDOWS)
			{
				Hide(true);
				return true;
			}
			
			return false;
		}

		private void OnCollectClick(RxDailyLoginBonusElement bonusElement)
		{
			// Clicks are ignored while a request is pending, so repeated clicks cannot send a
			// second collect message.
			if (m_state != PANEL_STATE_IDLE)
			{
				return;
			}

			RxLog.Debug("RxDailyLoginBonusPanel::OnCollectClick");

			// check incoming the free inventory items vs current inventory capcacity
			int collectedItemIndex = RxDailyLoginBonusManager.instance.GetNumRewardsCollected();
			Vector<RxItemRecord> items = RxDailyLoginBonusManager.instance.GetRewardItems(collectedItemIndex);
			Vector<RxInventory_ItemDescription> itemsDescriptions = new Vector<RxInventory_ItemDescription>();
			for (int i = 0; i < items.length; ++i)
			{
				if (items[i] != null && items[i].GetInventoryItemDescription() != null)
				{
					itemsDescriptions.push(items[i].GetInventoryItemDescription());
				}
			}
			int capacityNeeded = RxInventoryManager.CalculateCapacityNeededForItems(itemsDescriptions);
			// A needed capacity of 0 means the items fit, so the request is sent.
			if (capacityNeeded == 0)
			{
				bonusElement.ToggleBusyIndicator(true);
				// The state is set before sending so that the response is handled by the
				// WAIT_FOR_COLLECT branch of OnDataUpdate.
				m_state = PANEL_STATE_WAIT_FOR_COLLECT;
				RxDailyLoginBonusManager.instance.SendCollectRewardMessage();

				// play the ui sound
				RxSoundTable.Play("ui", "uiAchievementCollect");
			}
			else 
			{
				// collecting these items will display enough inventory capacity to make room
				// Show the add inventory capacity dialog
				RxStore_OfferInfo dailyLoginInventoryCapacityOffer = RxStore.instance.GetInventoryCapacityOffer(capacityNeeded);
				RxPurchaseManager3D.ShowAddInventoryCapacityDialog(true, capacityNeeded);
			}
		}

		private void OnCollectionFailure(flash.events.Event e = null)
		{ 
			int i;
			RxDailyLoginBonusElement bonusElement;

			// Clears the busy indicator on every day element that a collect click may have set.
			for(i=0; i<(int)RxDailyLoginBonusManager.BONUS_DAY_COUNT; i++)
			{
				bonusElement = m_bonusElements[i] as RxDailyLoginBonusElement;
				bonusElement.ToggleBusyIndicator(false);
			}

			m_state = PANEL_STATE_IDLE;
			// The failure code becomes part of the message id: code 3 gives
			// "daily_login_bonus_error_code_3".
			string errorMessage = "daily_login_bonus_error_code_"+RxDailyLoginBonusManager.instance.GetLastFailureCode();
			RxClientError.OnGenericError("daily_login_bonus_error_title", "daily_login_bonus_error_message", false, errorMessage);
		}

		private void OnDataUpdate(flash.events.Event e = null)
		{
			int currentRewardIndex = RxDailyLoginBonusManager.instance.GetNumRewardsCollected();
			RxDailyLoginBonusElement bonusElement;
			int i;

			double collectionUnlockTime = RxDailyLoginBonusManager.instance.GetNextCollectionTime();

			switch(m_state)
			{
				case PANEL_STATE_WAIT_FOR_COLLECT:
					RxLog.Debug("RxDailyLoginBonusPanel::OnDataUpdate COLLECT");

					// After a collect, the collection dialog opens and the day states are
					// re-marked. Item data and visibility are left as they were.
					RxDailyLoginBonusManager.instance.ShowCollectionDialog();

					i=0;
					for(; i<RxDailyLoginBonusManager.BONUS_DAY_COUNT; ++i)
					{
						bonusElement = m_bonusElements[i] as RxDailyLoginBonusElement;
						if (bonusElement != null)
						{
							// With 3 collected, days 0–2 are marked collected. Day 3 is ready when
							// the unlock time is positive and inactive otherwise, and later days
							// are inactive.
							if ((uint)i < currentRewardIndex)
							{
								bonusElement.SetCollected();
							}
							else if ((uint)i == currentRewardIndex && collectionUnlockTime > 0)
							{
								bonusElement.SetReadyForCollection(OnCollectClick, collectionUnlockTime);
							}
							else
							{
								bonusElement.SetInactive();
							}
						}
					}
					break;

				case PANEL_STATE_IDLE:
				case PANEL_STATE_WAIT_FOR_INIT:
					RxLog.Debug("RxDailyLoginBonusPanel::OnDataUpdate IDLE/INIT");
					i=0;

					for(; i<RxDailyLoginBonusManager.BONUS_DAY_COUNT; ++i)
					{
						Vector<RxItemRecord> items = RxDailyLoginBonusManager.instance.GetRewardItems(i);
						bonusElement = m_bonusElements[i] as RxDailyLoginBonusElement;
						if (bonusElement != null)
						{
							// The special highlight is applied before the item check, so it is set
							// even on a day that is then hidden.
							int specialRewardType = RxDailyLoginBonusManager.instance.GetSpecialRewardType(i);
							bonusElement.SetSpecialHighlight(specialRewardType);

							// A day with no first item is made inactive and hidden.
							if (items != null && items[0] != null)
							{
								bonusElement.SetData(items[0]);
								bonusElement.ToggleBusyIndicator(false);

								if ((uint)i < currentRewardIndex)
								{
									bonusElement.SetCollected();
								}
								else if ((uint)i == currentRewardIndex && collectionUnlockTime > 0)
								{
									bonusElement.SetReadyForCollection(OnCollectClick, collectionUnlockTime);
								}
								else
								{
									bonusElement.SetInactive();
								}

								bonusElement.visible = true;
							}
							else
							{
								bonusElement.SetInactive();
								bonusElement.visible = false;
							}
						}
					}
					break;
			}

			// Every data update ends in IDLE, which re-enables collect clicks after a collect
			// response.
			m_state = PANEL_STATE_IDLE;
		}
	}
}
