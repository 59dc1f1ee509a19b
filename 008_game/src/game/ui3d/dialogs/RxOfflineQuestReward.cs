/*
 * Shows a completed offline quest's reward, parsing a "count itemId" string into an item record
 * displayed in an equipment slot. The string may arrive before or after the slot exists.
 * SetRewardItem fills the slot when it is present; otherwise OnSkinPartAdded parses the stored
 * string when the slot is added. Closing with either button hides the dialog. It then asks the
 * offline progression manager for a pending apprentice level and, if one exists, opens the
 * level-up dialog and clears it. Show and hide use the same scale and fade tweens as the level-up
 * dialog.
 */
using System;

using _root;
using game.ui.core;
using flash.events;
using game.ui3d.controls;
using game.ui3d.core;
using engine.localization;
using game.network;
using game.offlineprogression;
using PlayScript.DynamicRuntime;

using Array = _root.Array;

namespace game.ui3d.dialogs
{
	public class RxOfflineQuestReward : RxPanel
	{
		private RxButton m_okButton;
		private RxTextLabel m_titleField;
		private RxTextLabel m_rewardsField;
		private RxTextLabel m_rewardTitleField;
		private RxTextLabel m_descriptionField;
		private RxEquipmentSlot m_rewardItemSlot;
		/// <summary>
		/// Format is "count itemId" or just "itemId"; for example "3 sword" gives quantity 3,
		/// "sword" gives quantity 1. An empty string means no reward item to show. Set with the
		/// field: a cached layout adds the skin parts inside the base constructor.
		/// </summary>
		protected string m_rewardItemName = string.Empty;
		
		/// <summary>
		/// Invoked once the children have been created successfully.
		/// </summary>
		private Delegate m_initializedCallback;
		
		public RxOfflineQuestReward(string xflFileName = "offline_quests", string symbolName = "rewardDialog", bool preloadBitmaps = true, Delegate callback = null)
			: base(xflFileName, symbolName, preloadBitmaps, 0)
		{
			m_initializedCallback = callback;
		}

		protected override void OnSkinPartAdded(string name, RxUI3DElement element)
		{
			// The base runs first. The named parts below, including the close button, are then
			// claimed here.
			base.OnSkinPartAdded(name, element);
			
			if (name == "titleField")
			{
				m_titleField = element as RxTextLabel;
				m_titleField.SetLocaleId("dialog_offline_progression_reward_collect_title");
			}
			else if (name == "closeButton")
			{
				m_closeButton = element as RxButton;
				m_closeButton.SetCallback(new Action(OnCloseButtonClicked));
			}
			else if (name == "okButton")
			{
				m_okButton = element as RxButton;
				m_okButton.SetLocaleId("LABEL_OK");
				m_okButton.SetCallback(new Action(OnOkButtonClicked));
			}
			else if (name == "descriptionField")
			{
				m_descriptionField = element as RxTextLabel;
				m_descriptionField.SetLocaleId("dialog_offline_progression_reward_collect_quest_complete");
			}
			else if (name == "rewardTitleField")
			{
				m_rewardTitleField = element as RxTextLabel;
				m_rewardTitleField.SetLocaleId("dialog_offline_progression_reward_collect_reward_subtitle");
			}
			else if (name == "rewardsField")
			{
				m_rewardsField = element as RxTextLabel;
				m_rewardsField.SetLocaleId("dialog_offline_progression_reward_collect_tip");
			}
			else if (name == "rewardItemSlot")
			{
				m_rewardItemSlot = element as RxEquipmentSlot;
				m_rewardItemSlot.ConfigureFlags(16933u);
				m_rewardItemSlot.SetAutoLayout(true);
				
				// A reward string set before the slot existed is applied now.
				if (m_rewardItemName != string.Empty && m_rewardItemSlot != null)
				{
					// The string is split on spaces. For "3 sword", args is ["3", "sword"], giving
					// itemId "sword" and count 3; a single token is the id with count 1. Only the
					// first two tokens are read.
					Array args = _root.String.split(m_rewardItemName, " ", int.MaxValue);
					string itemId = string.Empty;
					int count = 1;
					if (args.length > 1)
					{
						itemId = PSConverter.ImplicitToString(args[1]);
						count = PSConverter.ToInt(args[0]);
					}
					else
					{
						itemId = PSConverter.ImplicitToString(args[0]);
					}
					
					RxItemRecord databaseItem = RxItemRecord.CreateFromObject(itemId);
					// The parsed count becomes the record's quantity.
					databaseItem.SetQuantity((uint)count);
					
					m_rewardItemSlot.SetData(databaseItem);
				}
			}
		}
		
		/// <summary>
		/// Stores the name for a slot added later, and fills the slot now if it already exists,
		/// using the same parsing as OnSkinPartAdded.
		/// </summary>
		public virtual void SetRewardItem(string itemName)
		{
			m_rewardItemName = itemName;
			
			if (m_rewardItemSlot != null)
			{
				Array args = _root.String.split(m_rewardItemName, " ", int.MaxValue);
				string itemId = string.Empty;
				int count = 1;
				if (args.length > 1)
				{
					itemId = PSConverter.ImplicitToString(args[1]);
					count = PSConverter.ToInt(args[0]);
				}
				else
				{
					itemId = PSConverter.ImplicitToString(args[0]);
				}
				
				RxItemRecord databaseItem = RxItemRecord.CreateFromObject(itemId);
				databaseItem.SetQuantity((uint)count);
				
				m_rewardItemSlot.SetData(databaseItem);
			}
		}
		
		protected override void OnChildrenCreated(bool success)
		{
			base.OnChildrenCreated(success);
			
			if (success)
			{
				if (m_initializedCallback != null)
				{
					m_initializedCallback.DynamicInvoke();
				}
				RxUI.AddElementToUpdateQueue(this);
			}
		}

		// EVENTS *****
		protected virtual void OnIconLoaded(Event @event)
		{
		}
		
		private void OnCloseButtonClicked()
		{
			Hide();
			
			// Both buttons close the same way, so a level-up earned with this quest appears right
			// after the reward.
			TryToDisplayApprenticeLevelUp();
		}
		
		private void OnOkButtonClicked()
		{
			Hide();
			
			TryToDisplayApprenticeLevelUp();
		}
		
		private void TryToDisplayApprenticeLevelUp()
		{
			// Check if we leveled up and display that new level here.
			int newLevel = RxOfflineProgressionManager.instance.GetNewApprenticeLevel();
			// -1 means no pending level-up. Clearing after showing means the same level-up is not
			// shown again.
			if (newLevel != -1)
			{
				Rx3DDialogManager.instance.ShowOfflineProgressionLevelUpDialog(newLevel);
				RxOfflineProgressionManager.instance.ClearApprenticeLevelUp();
			}
		}
		
		protected override void RunShowAnimation()
		{
			// Before initialization there is nothing to animate, so no tween starts.
			if (IsInitialized() == false)
			{
				return;
			}
			
			// Starting values for the tween, which over 0.4 seconds brings opacity and scale to 1
			// with a back ease-out.
			alpha = 0;
			scaleX = 0.7;
			scaleY = 0.7;
			
			engine.tween.Tween.to(	this,
								  0.4,
								Object_fn.Object(
									new string[] { "autoAlpha", "scaleX", "scaleY", "ease", "onComplete" },
									new object[] {
										1,
										1,
										1,
										new Func<double, double, double, double, double, double>(engine.tween.easing.Back.easeOut),
										new Action(OnShowAnimationComplete)
									}));
		}
		
		protected override void RunHideAnimation()
		{
			// Over 0.4 seconds, shrinks to 60% and fades to 0 with a back ease-in, then calls
			// OnHideAnimationComplete.
			engine.tween.Tween.to(	this,
								  0.4,
								Object_fn.Object(
									new string[] { "scaleX", "scaleY", "alpha", "ease", "onComplete" },
									new object[] {
										0.6,
										0.6,
										0,
										new Func<double, double, double, double, double, double>(engine.tween.easing.Back.easeIn),
										new Action(OnHideAnimationComplete)
									}));
		}
	}
}
