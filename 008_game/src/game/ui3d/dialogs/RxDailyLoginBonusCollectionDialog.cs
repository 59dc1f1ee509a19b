/*
 * Shows the confirmation after a daily login reward is collected. As skin parts arrive, the labels
 * get fixed locale ids, and the second and third texts, the countdown and the next-reward element
 * start hidden. Once children exist, the dialog reads the daily login manager singleton and shows
 * the reward just collected. If the set is still running, it also shows the next reward with its
 * countdown. If the last collection day equals BONUS_DAY_COUNT, it shows the restart text and
 * joins the update queue. Update then counts down to the manager's expiration time, and on expiry
 * it switches the text and leaves the queue. The OK and close buttons and the enter and close-all
 * shortcuts all hide the dialog.
 */
using System;
using engine.core;
using engine.localization;
using engine.math;
using engine.resource;
using PlayScript;

using PlayScript.DynamicRuntime;
using flash.display;
using flash.events;
using flash.geom;
using game.dailyloginbonus;
using game.network;
using game.ui3d.controls;
using game.ui3d.core;
using _root;

namespace game.ui3d.dialogs{
	public class RxDailyLoginBonusCollectionDialog : game.ui3d.controls.RxPanel
	{
		protected RxButton m_okButton;

		protected RxTextLabel m_titleLabel;
		protected RxTextLabel m_text1Label;
		protected RxTextLabel m_text2Label;
		protected RxTextLabel m_text3Label;
		protected RxTextLabel m_timeRemainingLabel;

		protected RxDailyLoginBonusElement m_bonusElementCollected;
		protected RxDailyLoginBonusElement m_bonusElementNext;

		public RxDailyLoginBonusCollectionDialog(string xflFileName="daily_login_bonus", string symbolName="collectionDialog", bool preloadBitmaps=true, Delegate callback=null) : 
			base(xflFileName, symbolName, preloadBitmaps, 0)
		{
			transformCenter = "center";
		}
		
		protected override void OnSkinPartAdded(string name, game.ui3d.core.RxUI3DElement element)
		{
			base.OnSkinPartAdded(name, element);
			
			if(name == "titleLabel")
			{
				m_titleLabel = element as RxTextLabel;
				m_titleLabel.SetLocaleId("daily_login_collection_title");

			}
			else if(name == "text1Label")
			{
				m_text1Label = element as RxTextLabel;
				m_text1Label.SetLocaleId("daily_login_collection_text1");
			}
			else if(name == "text2Label")
			{
				m_text2Label = element as RxTextLabel;
				m_text2Label.SetLocaleId("daily_login_collection_text2");
				m_text2Label.visible = false;
			}
			else if(name == "text3Label")
			{
				m_text3Label = element as RxTextLabel;
				m_text3Label.SetLocaleId("daily_login_collection_text3a");
				m_text3Label.visible = false;
			}
			else if(name == "timeRemainingLabel")
			{
				m_timeRemainingLabel = element as RxTextLabel;
				m_timeRemainingLabel.visible = false;
			}
			else if(name == "bonusElementCollected")
			{
				m_bonusElementCollected = element as RxDailyLoginBonusElement;
			}
			else if(name == "bonusElementNext")
			{
				m_bonusElementNext = element as RxDailyLoginBonusElement;
				m_bonusElementNext.visible = false;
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
		}
		
		protected override void OnChildrenCreated(bool success)
		{
			base.OnChildrenCreated(success);

			if (RxDailyLoginBonusManager.instance != null)
			{
				// This is a count of collected rewards, so the reward just taken sits at count −
				// 1. After 3 collections, index 2 is shown as collected and index 3 is the next
				// one.
				int lastCollectedIndex = RxDailyLoginBonusManager.instance.GetNumRewardsCollected();
				int lastCollectionDay = RxDailyLoginBonusManager.instance.GetLastCollectionDay();
				Vector<RxItemRecord> rewardItems = RxDailyLoginBonusManager.instance.GetRewardItems(lastCollectedIndex - 1);
				double nextCollectionTime = RxDailyLoginBonusManager.instance.GetNextCollectionTime();

				// Only the first item of a day's reward list is displayed.
				if (m_bonusElementCollected != null && rewardItems != null && rewardItems[0] != null)
				{
					m_bonusElementCollected.SetData(rewardItems[0]);
				}

				// Both the day and the collected count must be below BONUS_DAY_COUNT for a next
				// reward to exist. If only the count has reached it and the day is below it,
				// neither branch runs and only the collected reward is shown.
				if (lastCollectionDay < (int)(RxDailyLoginBonusManager.BONUS_DAY_COUNT) &&
					lastCollectedIndex < (int)(RxDailyLoginBonusManager.BONUS_DAY_COUNT))
				{	
					Vector<RxItemRecord> nextRewardItems = RxDailyLoginBonusManager.instance.GetRewardItems(lastCollectedIndex);
					if (m_bonusElementNext != null && nextRewardItems != null && nextRewardItems[0] != null)
					{
						m_bonusElementNext.SetData(nextRewardItems[0]);
						m_bonusElementNext.visible = true;
						if (m_text2Label != null)
						{
							m_text2Label.visible = true;
						}

						//then coundown to highlight the item
						if (nextCollectionTime > 0)
						{
							// A null callback makes the element show the countdown without a
							// collect handler. The countdown starts only when the unlock time is
							// positive.
							m_bonusElementNext.SetReadyForCollection(null, nextCollectionTime);
						}
					}
				}
				else if(lastCollectionDay == (int)(RxDailyLoginBonusManager.BONUS_DAY_COUNT))
				{
					// Consider the bonus set complete
					// Tell user the set will restart in N days
					m_text3Label.SetLocaleId("daily_login_collection_text3a");
					m_text3Label.visible = true;
					// This is the only place this class joins the update queue, so Update runs
					// only after a completed set.
					AddToUpdateQueue();
				}
			}
			else
			{
				RxLog.Error("RxDailyLoginBonusPanel instantiated before required RxDailyLoginBonusManager.");
			}
		}
		
		public override void Update(double deltaTime)
		{
			base.Update(deltaTime);

			double currentTime = RxDate.Now();
			double reinstateTime = RxDailyLoginBonusManager.instance.GetExpirationTime();
	
			if(currentTime < reinstateTime)
			{
				// Milliseconds are rounded up to whole seconds: 1,500 ms left shows as 2 s. The
				// label never reaches 0 here, because expiry takes the other branch.
				double remainingTime = _root.Math.ceil((reinstateTime - currentTime)/1000.0);
				m_timeRemainingLabel.SetText(RxLocalizedDate.SecondsFormattedWithPreset((int)remainingTime, 11));
				m_timeRemainingLabel.visible = true;
			}
			else
			{
				// On expiry the restart text changes to its second form and the countdown is
				// hidden. Leaving the queue makes this switch happen once.
				m_text3Label.SetLocaleId("daily_login_collection_text3b");
				m_timeRemainingLabel.visible = false;
				RemoveFromUpdateQueue();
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

		public override bool HandleKey(uint keyCode)
		{
			// The dialog-enter and close-all shortcuts both close the dialog and report the key as
			// handled; any other key reports unhandled.
			if (keyCode == game.ui.core.RxKeyboardShortcuts.SHORTCUT_DIALOG_ENTER ||
				keyCode == game.ui.core.RxKeyboardShortcuts.SHORTCUT_CLOSE_ALL_WINDOWS)
			{
				Hide(true);
				return true;
			}
			
			return false;
		}
	}
}
