/*
 * Dungeon version of the event activation dialog. It provides the dungeon locale ids and panel id,
 * a fixed mission description, and a check that shows the token label. Buy requests open the
 * dungeon cost or token purchase dialogs.
 */
using game.ui.core;
using game.inventory;
using game.ui3d.core;
using PlayScript;
using _root;
using game.network;
using game.mission;
using game.ui3d.store;
using game.specialevents;

namespace game.ui3d.quest
{
	public class RxActivateDungeonDialog : RxActivateEventDialog
	{
		public RxActivateDungeonDialog() : base("dungeons", "mc/bountyPartyConfirm")
		{
		}
		
		override protected /*override*/ /*function*/ string  GetTitleFieldLocaleId() {return "dungeon_activate_dialog_title";}
		override protected /*override*/ /*function*/ string  GetLabelFieldLocaleId() {return "dialog_dungeon_tokens_owned";}
		override protected /*override*/ /*function*/ string  GetRewardTitleFieldLocaleId() {return "dialog_dungeon_rewards";}
		override protected /*override*/ /*function*/ string  GetPlayButtonLocaleId() {return "label_activate_dungeon_play";}

		/// <summary>
		/// Shows the label only when the mission has a slot (-1 means none) and the first play cost
		/// of that slot's scheduled mission is a token. This method never hides the label.
		/// </summary>
		override protected /*override*/ /*function*/ void CheckLabelFieldVisibility()
		{
			int slot = RxMissionManager.instance.GetSlotForMission(m_missionId);
			
			if (slot != -1)
			{
				string scheduledId = RxMissionManager.instance.GetSlotScheduleId(slot);
				Vector<RxItemRecord> playCostArray = RxMissionManager.instance.GetPlayCostForScheduledMission(scheduledId, false);
				
				if (playCostArray != null && 0 < playCostArray.length && playCostArray[0].IsToken())
				{
					m_labelField.visible = true;
				}
			}
		}
		
		/// <summary>
		/// The token record is ignored; the description is always the same dungeon message.
		/// </summary>
		override protected /*override*/ /*function*/ void    SetMissionDescriptionField(RxItemRecord bountyTokenRecord)
		{
			if (m_missionDescriptionField != null)
			{
				m_missionDescriptionField.SetLocaleId("dungeon_activate_mission_message");
			}
		}
		override protected /*override*/ /*function*/ string  GetBusyIndicatorLocaleId() {return "dungeon_busy_indicator_label";}
		/// <summary>
		/// The whole cost array goes to the dungeon cost dialog, whatever kind of item comes first.
		/// </summary>
		override protected /*override*/ /*function*/ void    ShowBuyDialog                (Vector<RxItemRecord> playCostArray)
		{
			RxPurchaseManager3D.ShowBuyDungeonCostItemDialog(playCostArray);
		}
		
		override protected /*override*/ /*function*/ void    OnBuyTokenButtonClicked      (string tokenName)
		{
			RxPurchaseManager3D.ShowBuyDungeonTokensDialog(tokenName, false);
		}
		override protected /*override*/ /*function*/ string  GetPanelId() {return "activatedungeondialog";}
	}
}
