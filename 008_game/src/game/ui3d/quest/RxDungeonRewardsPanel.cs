/*
 * Shows a finished dungeon's rewards and which bonus objectives were completed, and records when
 * the player collects. SetMissionId stores the id and the failure state. If the skin parts are not
 * ready, it queues itself to run again once they are. UpdateView then fills the main reward grid,
 * greying it on failure, and fills the bonus grid. WasConfirmed and GetMissionIndex let the caller
 * read the outcome after the panel hides.
 */
using System;
using _root;
using game.ui3d.controls;
using game.ui3d.core;
using game.ui3d.graphics;
using game.network;
using game.ui.utils;
using game.ui3d.graphics.utils;
using game.messages.mission;
using game.mission;
using Array = _root.Array;
namespace game.ui3d.quest
{
	public class RxDungeonRewardsPanel : RxPanel
	{
		protected RxTextLabel m_titleField;
		protected RxDataGrid m_bonusRewardList;
		protected RxDataGrid m_mainRewardList;
		/// <summary>
		/// Set by both the main and the bonus reward labels, so it holds whichever label was added
		/// last; UpdateView centers the main list under it.
		/// </summary>
		protected RxTextLabel m_rewardTitleField;
		protected RxTextLabel m_failField;
		
		protected string m_missionId;
		protected bool m_missionFailed;
		
		private int m_missionIndex;
		private bool m_confirmed;
		
		public RxDungeonRewardsPanel(string xflFileName = null, string symbolName = null, bool preloadBitmaps = false) : base(xflFileName, symbolName, preloadBitmaps)
		{
		}
		
		override protected void OnSkinPartAdded(string name, RxUI3DElement element)
		{
			if (name == "titleField")
			{
				m_titleField = element as RxTextLabel;
				m_titleField.SetLocaleId("dungeon_reward_panel_title");
			}
			else if (name == "mainObjectiveRewardsLabel")
			{
				m_rewardTitleField = element as RxTextLabel;
				m_rewardTitleField.SetLocaleId("dungeon_reward_main_title");
			}
			else if (name == "bonusObjectiveRewardsLabel")
			{
				m_rewardTitleField = element as RxTextLabel;
				m_rewardTitleField.SetLocaleId("dungeon_reward_bonus_title");
				m_rewardTitleField.visible = false;
			}
			else if (name == "bonusRewardList")
			{
				m_bonusRewardList = element as RxDataGrid;
			}
			else if (name == "closeButton")
			{
				m_closeButton = element as RxButton;
				m_closeButton.SetLocaleId("dungeon_reward_collect_button");
				m_closeButton.SetCallback(OnCloseButtonClicked);
			}
			else if (name == "mainRewardList")
			{
				m_mainRewardList = element as RxDataGrid;
				// Each reward cell is configured by ConfigureEquipmentSlot.
				m_mainRewardList.SetCellClassInitializer(ConfigureEquipmentSlot);
				m_mainRewardList.SetClippingEnabled(false);
			}
			else if (name == "failField")
			{
				m_failField = element as RxTextLabel;
				m_failField.SetLocaleId("dungeon_reward_panel_failed");
			}
		}
		
		private void ConfigureEquipmentSlot(RxUI3DElement cell, int childIndex)
		{
			RxEquipmentSlot equipmentSlot = cell as RxEquipmentSlot;
			if (equipmentSlot != null)
			{
				equipmentSlot.ConfigureFlags(17189u);
				// The tooltip is anchored to the right of the slot.
				equipmentSlot.SetTooltip(null, "right", null, null, null);
			}
		}
		
		public virtual void SetMissionId(string missionId)
		{
			// The argument is packed up front so the init callback can replay this same call
			// later.
			Array doInternalCallback = PlayScript.Support.CreateArgumentsArray(new Action<string>(SetMissionId), new object[] { missionId });
			
			m_missionId = missionId;
			// Mission state 4 is treated as failed, which greys the main rewards and shows the
			// fail field.
			m_missionFailed = RxMissionManager.instance.GetStateForMission(m_missionId) == 4;
			if (m_childrenCreated)
			{
				UpdateView();
			}
			else
			{
				AddInternalInitCallback(new Action<string>(SetMissionId), doInternalCallback);
			}
		}
		
		public virtual bool WasConfirmed()
		{
			return m_confirmed;
		}
		
		public virtual int GetMissionIndex()
		{
			// Looks up the mission's slot again on every call.
			return RxMissionManager.instance.GetSlotForMission(m_missionId);
		}
		
		public virtual bool IsShareButtonToggled()
		{
			return false;
		}
		
		private void UpdateView()
		{
			int missionSlot = RxMissionManager.instance.GetSlotForMission(m_missionId);
			string missionScheduleId = RxMissionManager.instance.GetSlotScheduleId(missionSlot);
			Vector<RxItemRecord> itemCollection = RxMissionManager.GetRewardsForMission(m_missionId, missionScheduleId);
			
			if (m_mainRewardList != null)
			{
				if (m_missionFailed)
				{
					// Failure greys the list with the dark transform, the black and white filter
					// and 0.6 alpha.
					m_mainRewardList.SetColorTransform(RxUIColorUtils.DARK_TRANSFORM);
					m_mainRewardList.AddColorMatrix(RxColorMatrixConstants.BLACK_AND_WHITE_FILTER);
					m_mainRewardList.alpha = 0.6;
				}
				else
				{
					m_mainRewardList.SetColorTransform(null);
					m_mainRewardList.RemoveColorMatrix(RxColorMatrixConstants.BLACK_AND_WHITE_FILTER);
				}
				
				
				if (itemCollection != null)
				{
					m_mainRewardList.UpdateDataProviderWithSource(itemCollection);
					// Centers the list under the reward label. Example: label x 100, label width
					// 300 and list width 200 give x 150.
					m_mainRewardList.x = m_rewardTitleField.x + (int)((m_rewardTitleField.width - m_mainRewardList.width) * 0.5);
				}
			}
			
			//Get and show the completed bonus objectives for this mission
			if(m_bonusRewardList != null)
			{
				Array activeBonusQuests = new Array();
				Array bonusObjectives = RxMissionManager.instance.GetBonusObjectivesArrayForMission(m_missionId);
				
				Vector<string> completedBonusObjectives = RxMissionManager.instance.GetCompletedQuests(m_missionId);
				// Keeps the bonus objectives found among the completed quests, in bonus objective
				// order. Example: bonus a, b, c with completed c, a shows a, c.
				foreach (string questMissionId in bonusObjectives)
				{
					if (completedBonusObjectives.indexOf(questMissionId) != -1)
					{
						activeBonusQuests.push(questMissionId);
					}
				}
				
				m_bonusRewardList.UpdateDataProviderWithSource(activeBonusQuests);
			}
			if(m_failField != null)
			{
				m_failField.visible = m_missionFailed;
			}
		}
		
		override protected void LayoutChildren()
		{
			if (m_mainRewardList != null)
			{
				// Layout centers the list across the panel width, not under the reward label.
				m_mainRewardList.x = (width - m_mainRewardList.width) * 0.5;
			}
		}
		
		
		private void OnCloseButtonClicked()
		{
			// Set before hiding, so a hide handler that reads WasConfirmed sees true.
			m_confirmed = true;
			Hide(true);
		}
	}
}
