/*
 * Bounty-board version of the event activation dialog. It supplies the bounty locale ids and panel
 * id, and puts the bounty token's display name into the description and label fields. It also
 * sends buy requests to a purchase flow chosen by the kind of play-cost item.
 */
using System;
using game.inventory;
using game.ui3d.core;
using PlayScript;
using _root;
using game.network;
using game.mission;
using game.ui3d.store;
using game.ui3d.panels;
using game.specialevents;

namespace game.ui3d.quest
{
	public class RxActivateBountyDialog : RxActivateEventDialog
	{
		public RxActivateBountyDialog() : base("bounty_board", "mc/bountyPartyConfirm")
		{
		}
		
		override protected /*override*/ /*function*/ string  GetTitleFieldLocaleId() {return "bounty_activate_dialog_title";}
		override protected /*override*/ /*function*/ string  GetLabelFieldLocaleId() {return "dialog_bounty_tokens_owned";}
		override protected /*override*/ /*function*/ string  GetRewardTitleFieldLocaleId() {return "dialog_bounty_rewards";}
		override protected /*override*/ /*function*/ string  GetPlayButtonLocaleId() {return "label_activate_bounty_play";}
		/// <summary>
		/// The description is set only when both the field and the token record exist; the token's
		/// display name fills the message's parameter.
		/// </summary>
		override protected /*override*/ /*function*/ void    SetMissionDescriptionField(RxItemRecord bountyTokenRecord)
		{
			if (m_missionDescriptionField != null && bountyTokenRecord != null)
			{
				if (bountyTokenRecord != null)
				{
					m_missionDescriptionField.visible = true;
					m_missionDescriptionField.SetLocaleId("bounty_activate_mission_message",
						Array_fn.Array((object)new string[] { RxInventoryUtils.GetItemDisplayName(bountyTokenRecord.GetBaseDefinition(), 2, false) }));
				}
				else
				{
					m_missionDescriptionField.visible = false;
				}
			}
		}
		
		/// <summary>
		/// Hides the label when there is no token record, and otherwise shows the owned-items
		/// message with the token's name.
		/// </summary>
		override protected /*override*/ /*function*/ void SetLabelField              (RxItemRecord bountyTokenRecord)
		{
			if (m_labelField != null)
			{
				if (bountyTokenRecord != null)
				{
					m_labelField.visible = true;
					m_labelField.SetLocaleId("dialog_items_owned", Array_fn.Array((object)new string[] { RxInventoryUtils.GetItemDisplayName(bountyTokenRecord.GetBaseDefinition(), 2, false) }));
				}
				else
				{
					m_labelField.visible = false;
				}
			}
		}
		
		override protected /*override*/ /*function*/ string  GetBusyIndicatorLocaleId() {return "bounty_busy_indicator_label";}
		/// <summary>
		/// Only the first cost entry picks the flow. Event currencies, found by the events manager
		/// or by the three listed ids, open the shop on the "events" tab. "metaEventEnergy" opens
		/// the energy dialog. Anything else, including a null or empty cost array, goes to the
		/// bounty cost dialog with the whole array.
		/// </summary>
		override protected /*override*/ /*function*/ void    ShowBuyDialog                (Vector<RxItemRecord> playCostArray)
		{
			RxItemRecord buyCostItemRecord = playCostArray != null && 0 < playCostArray.length ? playCostArray[0] : null;
			
			if (buyCostItemRecord != null && 
				(RxSpecialEventsManager.instance.IsEventCurrency(buyCostItemRecord.GetBaseDefinition()) || 
				buyCostItemRecord.GetBaseDefinition() == "special_event_currency_goldbar" ||
				buyCostItemRecord.GetBaseDefinition() == "special_event_currency_bonus_entry" ||
				buyCostItemRecord.GetBaseDefinition() == "special_event_currency_skillrune_entry"))

			{
				RxPurchaseManager3D.ShowBuyItemInShopDialog(buyCostItemRecord.GetBaseDefinition(), "events", string.Empty);
			}

			else if (buyCostItemRecord != null && buyCostItemRecord.GetBaseDefinition() == "metaEventEnergy")
			{
				RxPurchaseManager3D.ShowBuyMetaEventEnergyDialog(false);
			}
			else
			{
				RxPurchaseManager3D.ShowBuyBountyCostItemDialog(playCostArray);
			}
		}
		override protected /*override*/ /*function*/ void    OnBuyTokenButtonClicked      (string tokenName)
		{
			// Passes 9 as the shop's back state when any modal dialog is open, otherwise -1.
			int backState = Rx3DDialogManager.instance.GetNumModalDialogs() != 0 ? 9 : -1;
			RxShopPanel.ToggleShop(false, "events", "hud_event_currency", backState);
		}
		override protected /*override*/ /*function*/ string  GetPanelId() {return "activatebountydialog";}
	}
}
