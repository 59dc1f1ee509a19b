/*
 * Shows a confirm dialog for a bounty operation and sends the request to the mission manager when
 * the player confirms. SetOperation stores the operation code and mission id, then refreshes the
 * labels once the skin parts exist. OnChildrenCreated replays any values that were set earlier. If
 * the mission row is not ready, the refresh waits for OnMissionRowLoaded, which calls SetOperation
 * again. A confirm click starts the busy indicator, listens for operationResult and sends the
 * request. The matching result either hides the dialog or runs the hide callback.
 */
using System;
using _root;
using game.localization;
using game.ui.utils;
using game.asset;
using game.scene;
using game.quest;
using game.ui.data;
using game.network;
using game.ui3d.controls;
using game.ui3d.core;
using game.ui3d.graphics;

using game.messages.mission;
using game.mission;
using game.store;
namespace game.ui3d.quest
{
	public class RxBountyConfirmDialog : RxPanel
	{
		private RxTextLabel m_titleField;
		private RxTextLabel m_missionTitleField;
		private RxTextLabel m_descriptionField;
		private RxButton m_confirmButton;
		private RxBusyIndicator m_busyIndicator;
		
		private string m_missionId;
		/// <summary>
		/// True from a confirm click until the matching result arrives; callers read it through
		/// WasPurchasedClicked.
		/// </summary>
		private bool m_purchasedClicked;
		private int m_purchaseResult;
		/// <summary>
		/// -1 means no operation is set, and UpdateUIElements does nothing until a real code
		/// arrives; the shown code handles codes 4, 5 and 6.
		/// </summary>
		private int m_operation = -1;
		
		public RxBountyConfirmDialog() : base("bounty_board", "mc/unlockConfirmDialog", false) {}
		
		protected override void RegisterSkinParts()
		{
			DefineSkinPart("titleField", true, delegate(RxTextLabel element)
			{
				m_titleField = element;
			});
			DefineSkinPart("closeButton", true, delegate(RxButton element)
			{
				element.SetCallback(Hide);
			});
			DefineSkinPart("missionTitleField", true, delegate(RxTextLabel element)
			{
				m_missionTitleField = element;
			});
			DefineSkinPart("descriptionField", true, delegate(RxTextLabel element)
			{
				m_descriptionField = element;
			});
			DefineSkinPart("confirmButton", true, delegate(RxButton element)
			{
				m_confirmButton = element;
				m_confirmButton.SetCallback(OnConfirmButtonClicked);
			});
			DefineSkinPart("busyIndicator", true, delegate(RxBusyIndicator element)
			{
				m_busyIndicator = element;
			});
		}
		
		protected override void OnChildrenCreated(bool success)
		{
			base.OnChildrenCreated(success);
			
			if (success)
			{
				// Replays values passed to SetOperation before the skin parts existed, because
				// UpdateUIElements was skipped at that time.
				SetOperation(m_operation, m_missionId);
			}
		}
		
		public virtual void SetOperation(int operation, string missionId)
		{
			m_operation = operation;
			m_missionId = missionId;
			if (m_childrenCreated)
			{
				UpdateUIElements();
			}	
		}
		
		public virtual bool WasPurchasedClicked()
		{
			return m_purchasedClicked;
		}
		
		public virtual int GetOperation()
		{
			return m_operation;
		}
		
		private void UpdateUIElements()
		{
			if (m_missionId == null || m_operation == -1)
			{
				return;
			}
			
			if (m_titleField != null)
			{
				m_titleField.SetLocaleId(GetTitleIdForOperation());
			}
			
			// When this returns true the mission fields are not filled now; OnMissionRowLoaded
			// later calls SetOperation, which reruns this method.
			if (!RxMissionManager.RequestMissionRowIfNeeded(m_missionId, OnMissionRowLoaded))
			{
				if (m_missionTitleField != null)
				{
					string missionTitleId = RxGlobalAssets.s_missionCSV.GetMappedString("uiTitle", m_missionId);
					m_missionTitleField.SetLocaleId(missionTitleId);
				}
				
				if (m_descriptionField != null)
				{
					m_descriptionField.SetLocaleId(GetDescriptionLabelIdForOperation());
				}
				
				if (m_confirmButton != null)
				{
					m_confirmButton.SetLabel(GetButtonLabelForOperation());
					// Operation 4 prices the button from the first item of the schedule's play
					// cost, with that item's inventory image; with no cost it shows 0 and an empty
					// image. Other operations use the store price and currency.
					if (m_operation == 4)
					{
						int price = 0;
						string image = string.Empty;
						RxMission_MissionScheduleData scheduleData = RxMissionManager.instance.GetScheduleDataForMission(m_missionId);
						Vector<RxItemRecord> scheduleCost = RxMissionManager.instance.GetPlayCostForScheduledMission(scheduleData.scheduleId);
						if (scheduleCost != null && scheduleCost.length > 0)
						{
							image = RxItemPackageAsset.GetInventoryImageUrl(scheduleCost[0].GetBaseDefinition(), true, 3);
							price = (int)scheduleCost[0].GetQuantity();
						}
						
						m_confirmButton.SetPriceValue(price, 0, true, image);
					}
					else
					{
						RxStore_PriceInfo price_info = RxMissionManager.GetCostForMissionOperation(m_operation, m_missionId);
						if (price_info != null)
						{
							m_confirmButton.SetPriceValue(price_info.price, price_info.currency);
						}
					}
				}
			}
		}
		
		private void ToggleBusyState(bool value, bool showConfirmButton = true)
		{
			if (m_busyIndicator != null)
			{
				if (value)
				{
					if (m_operation == 5)
					{
						m_busyIndicator.SetLabelId("Unlocking mission...");
					}
					else if (m_operation == 6)
					{
						m_busyIndicator.SetLabelId("Finishing mission...");
					}
					else if (m_operation == 4)
					{
						m_busyIndicator.SetLabelId("Starting mission...");
					}
					
					m_busyIndicator.Start();
				}
				else
				{
					m_busyIndicator.Stop();
				}
			}
			
			if (m_confirmButton != null)
			{
				// While busy, the button is hidden; afterwards it shows only if showConfirmButton
				// is true. Example: a result of 0 passes false, so the button stays hidden as the
				// dialog closes.
				m_confirmButton.visible = value ? false : showConfirmButton;
			}
		}
		
		private string GetTitleIdForOperation()
		{
			switch (m_operation)
			{
			case 4:
				return "bounty_confirm_bounty_available";
			case 5:
				return "bounty_confirm_unlock_dialog_title";
			case 6:
				return "bounty_confirm_finish_dialog_title";
			}
			return null;
		}
		
		private string GetButtonLabelForOperation()
		{
			switch (m_operation)
			{
				case 4:
					return "ACCEPT BOUNTY:";
				case 5:
					return RxLocalizationManager.GetStringByName("button_label_unlock_bounty");
				case 6:
					return RxLocalizationManager.GetStringByName("button_label_finish_bounty");
			}
			return null;
		}
		
		private string GetDescriptionLabelIdForOperation()
		{
			switch (m_operation)
			{
				case 4:
					return "dialog_message_activate_bounty";
				case 5:
					return "dialog_message_unlock_bounty_confirm";
				case 6:
					return "dialog_message_finish_bounty_confirm";
			}
			return null;
		}
		
		private void OnConfirmButtonClicked()
		{
			ToggleBusyState(true);
			m_purchasedClicked = true;
			// The listener is registered before the request is sent; OnRemovedFromStage removes
			// it.
			RxMissionManager.instance.addEventListener("operationResult", new Action<RxMissionEvent>(OnMissionResultReceived));
			// The request carries the operation code and the mission's slot, not its id.
			RxMissionManager.SendMissionOperationRequest((uint)m_operation, RxMissionManager.instance.GetSlotForMission(m_missionId));
		}
		
		private void OnMissionResultReceived(RxMissionEvent @event)
		{
			// Results for other operations or missions are ignored, so the busy state lasts until
			// the matching one arrives.
			if (@event.operation == m_operation && @event.missionId == m_missionId)
			{
				ToggleBusyState(false, (@event.result != 0));
				
				// Result 0 hides the dialog through Hide(true); any other result keeps the button
				// visible and runs the hide callback instead.
				if (@event.result == 0)
				{
					Hide(true);
				}
				else
				{
					ExecuteHideCallback();
				}
				
				m_purchasedClicked = false;
			}
		}
		
		private void OnMissionRowLoaded(string nameSpace, string name)
		{
			if (m_missionId == name)	//If for some reason we received the callback for a mission we don't care about, ignore it
			{
				SetOperation(m_operation, m_missionId);
			}
		}
		
		override protected void OnRemovedFromStage()
		{
			base.OnRemovedFromStage();
			RxMissionManager.instance.removeEventListener("operationResult", new Action<RxMissionEvent>(OnMissionResultReceived));
		}
	}
}
