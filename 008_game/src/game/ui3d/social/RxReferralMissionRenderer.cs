/*
 * Draws one referral milestone in the milestone grid from a mission id. SetData reads the
 * friend-referral count from RxSocial, and the mission's target count, rewards, icon and slot
 * state from RxMissionManager and the mission table. It also fills two progress bars that link
 * this milestone to its neighbours in the ordered refer-friend mission list. The redeem button
 * sends a claim for the slot stored by the last SetData.
 */
namespace game.ui3d.social
{

using game.ui3d.controls;
using game.ui3d.core;
using engine.sound;
using engine.math;
using engine.social;
using game.mission;
using game.network;
using game.asset;
using game.messages.mission;
using game.localization;
using engine.core;
using game.ui.data;
using _root;

public class RxReferralMissionRenderer : RxXFLElement
{
	private RxTextLabel 				m_descriptionLabel;
	private RxTextLabel 				m_quantity;
	private RxBitmap 					m_image;
	private RxButton 					m_redeemButton;
	private RxBitmap 					m_markerOverlay;
	private RxTextLabel 				m_countLabel;
	private RxProgressBar 				m_leftProgressBar;
	private RxProgressBar				m_rightProgressBar;
	private string						m_missionId;
	/// <summary>
	/// Stays at -1 until SetData finds an active mission for the id, then holds that mission's slot
	/// for the claim request.
	/// </summary>
	private int							m_slot = -1;

	public RxReferralMissionRenderer()
	 : base(null, null)
	{
		
	}

	/// <summary>
	/// Named parts are stored. Any other name goes to the base class, which these stored parts
	/// never reach.
	/// </summary>
	override protected void OnSkinPartAdded( string name, RxUI3DElement element)
	{
		if (name == "descriptionLabel")
		{
			m_descriptionLabel = element as RxTextLabel;
		}
		else if (name == "quantityLabel")
		{
			m_quantity = element as RxTextLabel;
		}
		else if (name == "rewardImage")
		{
			m_image = element as RxBitmap;
		}
		else if (name == "redeemButton")
		{
			m_redeemButton = element as RxButton;
			m_redeemButton.SetCallback(OnRedeemButtonClicked);
			m_redeemButton.SetEnabled(false, true);
		}
		else if (name == "markerOverlay")
		{
			m_markerOverlay	= element as RxBitmap;
			m_markerOverlay.visible = false;
		}
		else if (name == "countLabel")
		{
			m_countLabel = element as RxTextLabel;
		}
		else if (name == "leftProgressBar")
		{
			m_leftProgressBar = element as RxProgressBar;
		}
		else if (name == "rightProgressBar")
		{
			m_rightProgressBar = element as RxProgressBar;
		}
		else
		{
			base.OnSkinPartAdded(name, element);
		}
	}

	/// <summary>
	/// Marks the mission as waiting for its completion message. It then disables the button,
	/// relabels it as claimed, starts its spinner, plays the collect sound and sends a
	/// CLAIM_MISSION request for m_slot.
	/// </summary>
	private void OnRedeemButtonClicked()
	{
		RxMissionManager.instance.MarkMissionAsWaitingForCompleteMessage(m_missionId);
		m_redeemButton.SetEnabled(false, true);
		m_redeemButton.SetLocaleId("label_claimed");
		m_redeemButton.ToggleBusyIndicator(true);
		RxSoundTable.Play("ui", "uiAchievementCollect");
		RxMissionManager.SendMissionOperationRequest((uint)RxMissionOperationMessage.Operation.CLAIM_MISSION, m_slot);
	}

	override public void SetData(object value)
	{
		// Anything other than a string id is ignored, and the renderer keeps its previous content.
		if (value is string == false)
		{
			return;
		}

		m_missionId = value as string;
        int numFriendsReferred = (int) RxSocial.instance.GetNumFriendsReferred();
		int count = RxMissionManager.GetTaskCountTargetForMission(m_missionId);

        if (m_redeemButton != null)
        {
            // The button starts disabled on every bind and is enabled further down only for an
            // active mission that is pending completion.
            m_redeemButton.SetEnabled(false, true);
        }

        if (m_descriptionLabel != null)
        {
			m_descriptionLabel.SetLocaleId("refer_friend_count", new Array(count));
        }
        
		if (m_countLabel != null)
        {
			m_countLabel.SetText(count.ToString());
        }
        
        if (m_markerOverlay != null)
        {
			// The marker shows once the referred count reaches this milestone's target; for
			// example, target 10 is marked at 10 or more.
			m_markerOverlay.visible = numFriendsReferred >= count;
        }

        if (m_quantity != null)
        {
			Vector<RxItemRecord> rewards = RxMissionManager.GetRewardsForMission(m_missionId);
			
			if (rewards.length > 0)
			{
				m_quantity.visible = true;
				m_quantity.SetText(RxLocalizationManager.FormatNumber(rewards[0].GetQuantity(), 0));
			}
			else
			{
				m_quantity.visible = false;
			}
        }
        
		// The left bar covers the second half of the gap from the previous target to this one, and
		// the right bar covers the first half of the gap to the next. For example, with targets 5,
		// 10, 20 and 9 referred, the middle renderer's left bar starts at 7.5 with max 2.5 and
		// value 1.5. Its right bar ends at 15 with max 5 and value 0, since 9 - 10 is clamped to
		// 0.
		double leftCount = 0;
		double rightCount = 0;
		Vector<string> missions = RxMissionManager.instance.GetReferFriendMissions(true);
		int index = missions.indexOf(m_missionId);

		if (m_leftProgressBar != null)
		{
			// The first milestone measures from 0; a target of 4 gives a left bar from 2 with max
			// 2.
			if (index > 0)
			{
				leftCount = RxMissionManager.GetTaskCountTargetForMission(missions[index - 1]);
			}
			
			leftCount += (count - leftCount) * 0.5;
			m_leftProgressBar.maxValue = count - leftCount;
			m_leftProgressBar.value = Math.max(0, Math.min(count, numFriendsReferred - leftCount));
		}
		
		if (m_rightProgressBar != null)
		{
			// The last milestone has no next target, so its right bar value is set to 0 and its
			// max is left unchanged.
			if (index >= (double)missions.length - 1)
			{
				m_rightProgressBar.value = 0;
			}
			else
			{
				rightCount = RxMissionManager.GetTaskCountTargetForMission(missions[index + 1]);
				rightCount -= (rightCount - count) * 0.5;
				m_rightProgressBar.maxValue = rightCount - count;
				m_rightProgressBar.value = Math.max(0, Math.min(rightCount, numFriendsReferred - count));
			}
		}

		if (m_image != null)
		{
			m_image.SetUrl(RxGlobalAssets.s_missionCSV.GetMappedString("uiIcon", m_missionId));
		}

		// An active mission enables redeem only in STATE_PENDING_COMPLETION. A mission with no
		// active slot that is already completed just shows the claimed label.
		RxMission_SlotStateUpdateMessage mission = RxMissionManager.instance.GetActiveMission(m_missionId);

		if (mission != null)
		{
			m_slot = mission.slot;

			if (m_redeemButton != null)
			{
				m_redeemButton.SetLocaleId("label_redeem");

				if (mission.state == RxMission_SlotStateUpdateMessage.STATE_PENDING_COMPLETION)
				{
					m_redeemButton.SetEnabled(true, true);
				}
			}
		}
		else if (RxMissionManager.instance.IsMissionCompleted(m_missionId) && m_redeemButton != null)
		{
			m_redeemButton.SetLocaleId("label_claimed");
		}
	}
}

}
